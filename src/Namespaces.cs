// Пространства имен, на которые ссылаются файлы модуля, без собственных типов в нем

namespace IS.DaldeNia.Core.Data.Interfaces.Repositories.PaymentRepositories
{
}

namespace IS.DaldeNia.Core.Data.Domain.Common
{
}

namespace IS.DaldeNia.Core.Data.Domain.NSI
{
}

namespace IS.DaldeNia.DAL.NSI
{
}
