using System;

namespace IS.DaldeNia.Core.Data.Domain.Reports.PaymentReports
{
    /// <summary>
    /// Строка отчета по пошлинам (fnReportDutiesBash)
    /// </summary>
    public class ReportPaymentDutiesView
    {
        public long Id { get; set; }
        public DateTime? DatePay { get; set; }
        public string DocNumber { get; set; }
    }
}
