using IS.DaldeNia.Core.Data.Context;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Common
{
    /// <summary>
    /// Единица работы над базой данных DaldeNia
    /// </summary>
    public class UnitOfWork : UnitOfWorkBase
    {
        public UnitOfWork(bool autoCommit = true)
            : base(new DaldeNiaContext(), autoCommit)
        {
        }
    }
}
