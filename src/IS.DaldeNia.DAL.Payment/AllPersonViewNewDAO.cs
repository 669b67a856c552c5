/*
 * Builds the SQL text for the payer list view. The base view DAO asks for the main query, which
 * calls fnGetPayer with three filter values and can narrow the result by name.
 */
using System;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Payment;
using IS.DaldeNia.Core.Data.Interfaces.Repositories.PaymentRepositories;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common.DAL.Abstract;

namespace IS.DaldeNia.DAL.Payment
{
    public class AllPersonViewNewDAO : AbstractViewDAO<AllPersonView>
    {
        public AllPersonViewNewDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        protected string errorMassage { get { return "Ошибка получения данных по плательщикам:"; } }

        protected override string GetMainQueryString(BaseQueryParam param)
        {
            try
            {
                // The exception thrown here is also caught below, so the caller gets the payer
                // error message with this exception as its inner exception.
                if (!(param is AllPersonQueryParam))
                    throw new Exception("Параметры не являются AllPersonQueryParam.");

                AllPersonQueryParam p = (AllPersonQueryParam)param;

                string query = "SELECT * FROM [fnGetPayer]({0}, {1}, {2})";

                if (!string.IsNullOrWhiteSpace(p.Name))
                    query += " WHERE FullName LIKE '%" + p.Name.Trim().Replace("'", "''") + "%'";

                // The argument order must match the fnGetPayer placeholders {0}, {1} and {2}.
                return _unitOfWork.BuildQueryString(query, p.OnlyWithPayments, p.InspectorateId, p.GisGmpVersion);
            }
            catch (Exception ex)
            {
                throw new Exception(errorMassage, ex);
            }
        }
    }
}
