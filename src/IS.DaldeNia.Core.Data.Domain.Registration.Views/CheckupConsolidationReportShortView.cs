/*
 * Flat per-inspectorate row of optional counts and two percentages, with no behavior.
 */
namespace IS.DaldeNia.Core.Data.Domain.Registration.Views
{
    /// <summary>
    /// Строка краткого консолидированного отчета по инспекции
    /// </summary>
    public class CheckupConsolidationReportShortView
    {
        public long Id { get; set; }
        public int? AllCar { get; set; }
        public int? AllAPK { get; set; }
        public int? AllCheckup { get; set; }
        public int? APKCheckup { get; set; }
        public int? RegistrationCount { get; set; }
        public int? ReregistrationCount { get; set; }
        public int? DeregistrationChangeOwnerCount { get; set; }
        public int? DeregistrationWriteOffCount { get; set; }
        public int? LeasingCount { get; set; }
        public int? MorgaggeCount { get; set; }
        public int? GaveCertificateCount { get; set; }
        public int? ChangeCertificateCount { get; set; }
        /// <summary>
        /// The two percentages are stored, not computed here from the counts above, so they need
        /// not agree with, say, AllCheckup 25 against AllCar 100.
        /// </summary>
        public decimal? ProccentChechup { get; set; }
        public decimal? ProccentChechupAPK { get; set; }
    }
}
