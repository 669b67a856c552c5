/*
 * Returns the duties payment report from fnReportDutiesBash for an inspectorate, an OKATO code and
 * a date range, sorted by payment date, document number and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data.Domain.Reports.PaymentReports;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaymentDutiesReportDAO : AbstractDAO
    {
        public PaymentDutiesReportDAO(UnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public List<ReportPaymentDutiesView> GetReport(long? inspectorate_Id, DateTime? beginDate, DateTime? endDate, string okatoCode)
        {
            // Both date bounds pass through DateHelper.StartOfDay and EndOfDay before they reach
            // the query.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);

            // The function takes its arguments as inspectorate, okatoCode, begin, end, which is
            // not the order of this method's parameters.
            return _unitOfWork.ExecuteQuery<ReportPaymentDutiesView>("SELECT * FROM dbo.fnReportDutiesBash ({0}, {1}, {2}, {3}) ORDER BY DatePay, DocNumber, Id", inspectorate_Id, okatoCode, beginDate, endDate).ToList();
        }
    }
}
