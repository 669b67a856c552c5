/*
 * Builds the SQL for the payment documents view in one of two modes, chosen by the query
 * parameters. One mode returns a single person's payments from fnGetPaymentByPerson. The other
 * reads vwAllPayment filtered by inspectorate, payment and presentation date ranges, and payer
 * name. The class also finds other payments of a person that have the same number and sum. Any
 * exception raised while the main query is built is rethrown with the payments error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Payment;
using IS.DaldeNia.Core.Data.Interfaces.Repositories.PaymentRepositories;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Payment.Interfaces;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common.DAL.Abstract;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaymentDocumentViewNewDAO : AbstractViewDAO<PersonPaymentView>, IPaymentDocumentViewNewDAO
    {
        public PaymentDocumentViewNewDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        protected string errorMassage { get { return "Ошибка получения данных по платежам:"; } }

        protected override string GetMainQueryString(BaseQueryParam param)
        {
            try
            {
                if (!(param is PaymentDocumentQueryParam))
                    throw new Exception("Параметры не являются PaymentDocumentQueryParam.");

                PaymentDocumentQueryParam p = (PaymentDocumentQueryParam)param;

                // Only an explicit true selects the per-person query; false and null both go to
                // the general query.
                if (p.IsQueryByPerson == true)
                    return GetPaymentDocumentsByPersonQuery(p.PersonNumber, p.OnlyWithResidue);

                return GetPaymentDocumentsQuery(p.InspectorateId, p.DatePaymentFrom, p.DatePaymentTo, p.DatePresentationFrom, p.DatePresentationTo, p.Name);
            }
            catch (Exception ex)
            {
                throw new Exception(errorMassage, ex);
            }
        }

        protected string GetPaymentDocumentsByPersonQuery(long? personNumber, bool? onlyWithResidue)
        {
            string query = @"SELECT * FROM fnGetPaymentByPerson({0})";

            // When onlyWithResidue is true, the query keeps only payments with a positive Residue
            // and KnownOrUnknown = 1.
            if (onlyWithResidue == true)
                query += " WHERE Residue > 0 AND KnownOrUnknown = 1";

            return _unitOfWork.BuildQueryString(query, personNumber);
        }

        protected string GetPaymentDocumentsQuery(long? inspectorateId, DateTime? datePaymentFrom, DateTime? datePaymentTo, DateTime? datePresentationFrom, DateTime? datePresentationTo, string name)
        {
            // The inspectorate placeholder appears twice, so a null inspectorateId matches every
            // row and a value limits the rows to that inspectorate.
            string query = @"SELECT * FROM vwAllPayment WHERE ({0} IS NULL OR Inspectorate_Id={0})";
            if (datePaymentFrom != null)
            {
                // Dates go into the text as yyyyMMdd literals rather than as placeholders. Each
                // bound is added only when it is given, and every bound is inclusive.
                query += string.Format(" AND DatePay >= '{0:yyyyMMdd}'", datePaymentFrom);
            }

            if (datePaymentTo != null)
            {
                query += string.Format(" AND DatePay <= '{0:yyyyMMdd}'", datePaymentTo);
            }

            if (datePresentationFrom != null)
            {
                query += string.Format(" AND DatePresentation >= '{0:yyyyMMdd}'", datePresentationFrom);
            }

            if (datePresentationTo != null)
            {
                query += string.Format(" AND DatePresentation <= '{0:yyyyMMdd}'", datePresentationTo);
            }

            if (!string.IsNullOrWhiteSpace(name))
                query += " AND PersonFullName LIKE '%" + name.Trim().Replace("'", "''") + "%'";

            return _unitOfWork.BuildQueryString(query, inspectorateId);
        }

        public List<PersonPaymentView> GetEquelsPaymentByPersonNumber(long personNumber, string number, decimal sum, long id)
        {
            // The helper below builds the query fully, so it runs through
            // ExecuteQueryWithoutBuildQuery.
            return _unitOfWork.ExecuteQueryWithoutBuildQuery<PersonPaymentView>(GetEquelsPaymentByPersonNumberQuery(personNumber, number, sum, id)).ToList();
        }

        protected string GetEquelsPaymentByPersonNumberQuery(long personNumber, string number, decimal sum, long id)
        {
            // Matches the person's payments that have the same Number and MoneySum and excludes
            // the given id; for id 7, only rows other than 7 qualify.
            return _unitOfWork.BuildQueryString(@"SELECT * FROM fnGetPaymentByPerson({0}) WHERE Number = {1} AND MoneySum = {2} AND Id <> {3}", personNumber, number, sum, id);
        }
    }
}
