/*
 * Holds five flat row types that report queries fill, four of them carrying an inspectorate key
 * and one keyed by group and row number. None has behavior, constructors or validation, and every
 * property is an auto-property, so each value is null, or 0 for the two non-nullable ints, until
 * something sets it. Counts are int? and money amounts decimal?, so null stays distinct from zero.
 * Many figures come in current and last-year pairs, but nothing in these classes computes, checks
 * or links one field from another. None of these types is among the entities DaldeNiaContext
 * registers.
 */
namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Строка сводного отчета по инспекции
    /// </summary>
    public class ReportMediumView
    {
        /// <summary>
        /// Nullable, so a row may carry no inspectorate. Code that indexes rows by this key must
        /// handle that case, since reading .Value of a null long? throws InvalidOperationException.
        /// </summary>
        public long? Inspectorate_Id { get; set; }
        public string InspectorateName { get; set; }
        /// <summary>
        /// Plan amounts sit beside the actual PenaltySum and GostaxSum further down, but no
        /// percentage is computed here. A caller dividing, for example, PenaltySum 150 by
        /// PenaltyPlan 0 gets a DivideByZeroException from decimal division, while a null operand
        /// just yields null.
        /// </summary>
        public decimal? PenaltyPlan { get; set; }
        public decimal? GostaxPlan { get; set; }
        /// <summary>
        /// The three car counts are separate values with no stored total in this class. Adding them
        /// with lifted operators propagates null: 10 + null + 5 gives null, not 15, so a total
        /// needs ?? 0 on each term.
        /// </summary>
        public int? CarsApkCount { get; set; }
        public int? CarsJuridicalCount { get; set; }
        public int? CarsPhysicalCount { get; set; }
        /// <summary>
        /// Unlike the current figures, last year has both a total (CarsLastYearCount) and the three
        /// split counts, and nothing here keeps the total equal to their sum.
        /// </summary>
        public int? CarsLastYearCount { get; set; }
        public int? CarsLastYearApkCount { get; set; }
        public int? CarsLastYearJuridicalCount { get; set; }
        public int? CarsLastYearPhysicalCount { get; set; }
        public int? RegistrationNewCount { get; set; }
        public int? RegistrationOldCount { get; set; }
        public int? DeregistrationCount { get; set; }
        public int? WriteOffCount { get; set; }
        public int? RegistrationNewLastYearCount { get; set; }
        public int? WriteOffLastYearCount { get; set; }
        public int? RegistrationLastYearCount { get; set; }
        /// <summary>
        /// CertificateCount and CertificateChangeCount have last-year twins below,
        /// CertificateNationalCount has none, and CertificateIssueLastYearCount has no
        /// current-period twin.
        /// </summary>
        public int? CertificateCount { get; set; }
        public int? CertificateNationalCount { get; set; }
        public int? CertificateChangeCount { get; set; }
        public int? CertificateLastYearCount { get; set; }
        public int? CertificateIssueLastYearCount { get; set; }
        public int? CertificateChangeLastYearCount { get; set; }
        public int? MortgageCount { get; set; }
        public int? AdministrativeViolationCount { get; set; }
        public int? AdministrativeViolationLastYearCount { get; set; }
        public int? PrescriptionCount { get; set; }
        /// <summary>
        /// PenaltySum and CanceledPenaltySum are stored side by side, and nothing subtracts one
        /// from the other. A net figure, such as 500 minus 120 giving 380, has to be derived by the
        /// caller.
        /// </summary>
        public decimal? PenaltySum { get; set; }
        public decimal? CanceledPenaltySum { get; set; }
        public decimal? GostaxSum { get; set; }
        /// <summary>
        /// Shown, not-done and done checkup counts come in two blocks, one without and one with the
        /// OtherRegion suffix, and nothing checks that shown equals done plus not done.
        /// </summary>
        public int? CheckupShownCount { get; set; }
        public int? CheckupNotDoneCount { get; set; }
        public int? CheckupDoneCount { get; set; }
        public int? CheckupShownOtherRegionCount { get; set; }
        public int? CheckupNotDoneOtherRegionCount { get; set; }
        public int? CheckupDoneOtherRegionCount { get; set; }
        /// <summary>
        /// The done-checkup split mirrors the car split above, with the same null-propagation
        /// caveat when totalling, and CheckupDoneLastYearCount is a separate stored total.
        /// </summary>
        public int? CheckupDoneApkCount { get; set; }
        public int? CheckupDoneJuridicalCount { get; set; }
        public int? CheckupDonePhysicalCount { get; set; }
        public int? CheckupDoneLastYearCount { get; set; }
        public int? CheckupDoneLastYearApkCount { get; set; }
        public int? CheckupDoneLastYearJuridicalCount { get; set; }
        public int? CheckupDoneLastYearPhysicalCount { get; set; }
    }

    /// <summary>
    /// Строка справочного материала по инспекции
    /// </summary>
    public class ReferenceMaterialView
    {
        public long? Inspectorate_Id { get; set; }
        public string InspectorateName { get; set; }
        /// <summary>
        /// A second nullable long next to Inspectorate_Id, with no navigation or mapping tying the
        /// two, so code must not assume they hold the same value.
        /// </summary>
        public long? Inspectorate { get; set; }
        public decimal? PenaltyPlan { get; set; }
        public decimal? GostaxPlan { get; set; }
        public int? CarsApkCount { get; set; }
        public int? CarsJuridicalCount { get; set; }
        public int? CarsPhysicalCount { get; set; }
        /// <summary>
        /// Only the last-year split car counts appear here; unlike ReportMediumView, there is no
        /// CarsLastYearCount total.
        /// </summary>
        public int? CarsLastYearApkCount { get; set; }
        public int? CarsLastYearJuridicalCount { get; set; }
        public int? CarsLastYearPhysicalCount { get; set; }
        public int? PhysicalCount { get; set; }
        public int? JuridicalCount { get; set; }
        public int? LastYearPhysicalCount { get; set; }
        public int? LastYearJuridicalCount { get; set; }
        /// <summary>
        /// Car counts are split by trailer and not-trailer, with deregistration variants and
        /// last-year twins. These are eight independent values, and none is derived from another
        /// here.
        /// </summary>
        public int? CarNotTrailerCount { get; set; }
        public int? CarTrailerCount { get; set; }
        public int? LastYearCarNotTrailerCount { get; set; }
        public int? LastYearCarTrailerCount { get; set; }
        public int? CarNotTrailerDeregistrationCount { get; set; }
        public int? CarTrailerDeregistrationCount { get; set; }
        public int? LastYearCarNotTrailerDeregistrationCount { get; set; }
        public int? LastYearCarTrailerDeregistrationCount { get; set; }
        public int? RegistrationNewCount { get; set; }
        public int? RegistrationOldCount { get; set; }
        public int? DeregistrationCount { get; set; }
        public int? WriteOffCount { get; set; }
        /// <summary>
        /// Last-year fields in this class put LastYear first (LastYearRegistrationNewCount), while
        /// ReportMediumView puts it inside the name (RegistrationNewLastYearCount). Code that
        /// copies values between the two row types by property name will not match these fields.
        /// </summary>
        public int? LastYearRegistrationNewCount { get; set; }
        public int? LastYearRegistrationOldCount { get; set; }
        public int? LastYearDeregistrationCount { get; set; }
        public int? LastYearWriteOffCount { get; set; }
        public int? AttractionsTotalCount { get; set; }
        public int? LastYearAttractionsTotalCount { get; set; }
        public int? CheckupDoneApkCount { get; set; }
        public int? CheckupDoneJuridicalCount { get; set; }
        public int? CheckupDonePhysicalCount { get; set; }
        public int? LastYearCheckupDoneApkCount { get; set; }
        public int? LastYearCheckupDoneJuridicalCount { get; set; }
        public int? LastYearCheckupDonePhysicalCount { get; set; }
        public int? AdministrativeViolationCount { get; set; }
        public int? LastYearAdministrativeViolationCount { get; set; }
        /// <summary>
        /// PenaltySum and FinesPaidSum are separate fields, as are GostaxSum and GostaxReceivedSum,
        /// each with a last-year twin. Any ratio between them, such as 80 / 100 giving 0.8, is left
        /// to the caller.
        /// </summary>
        public decimal? PenaltySum { get; set; }
        public decimal? GostaxSum { get; set; }
        public decimal? LastYearPenaltySum { get; set; }
        public decimal? LastYearGostaxSum { get; set; }
        public decimal? FinesPaidSum { get; set; }
        public decimal? LastYearFinesPaidSum { get; set; }
        public decimal? GostaxReceivedSum { get; set; }
        public decimal? LastYearGostaxReceivedSum { get; set; }
        public int? ExamineeCount { get; set; }
        public int? LastYearExamineeCount { get; set; }
        public int? CertificateCount { get; set; }
        public int? CertificateChangeCount { get; set; }
        public int? LastYearCertificateCount { get; set; }
        public int? LastYearCertificateChangeCount { get; set; }
        public int? WorkOnLineCount { get; set; }
        public int? LastYearWorkOnLineCount { get; set; }
        /// <summary>
        /// These two counters have no LastYear twin in this class.
        /// </summary>
        public int? CertificateNationalCount { get; set; }
        public int? CertificateChangeInTimeCount { get; set; }
    }

    /// <summary>
    /// Строка консолидированного отчета (ЯНАО) по инспекции
    /// </summary>
    public class ReportConsolidatedJNAOView
    {
        public long? Inspectorate_Id { get; set; }
        public string InspectorateName { get; set; }
        /// <summary>
        /// InspectorateCode is a separate nullable value beside Inspectorate_Id, and nothing here
        /// derives one from the other.
        /// </summary>
        public long? InspectorateCode { get; set; }
        /// <summary>
        /// Each figure from RaidCount through RegistrationNewLastYearCount comes as a current and
        /// last-year pair, and the two values in a pair are independent.
        /// </summary>
        public int? RaidCount { get; set; }
        public int? RaidLastYearCount { get; set; }
        public int? WorkOnLineCount { get; set; }
        public int? WorkOnLineLastYearCount { get; set; }
        public int? ViolationCount { get; set; }
        public int? ViolationLastYearCount { get; set; }
        public int? AdministrativeViolationCount { get; set; }
        public int? AdministrativeViolationLastYearCount { get; set; }
        public decimal? PenaltySum { get; set; }
        public decimal? PenaltyLastYearSum { get; set; }
        public int? PrescriptionCount { get; set; }
        public int? PrescriptionLastYearCount { get; set; }
        public int? CertificateCount { get; set; }
        public int? CertificateLastYearCount { get; set; }
        public int? CertificateChangeCount { get; set; }
        public int? CertificateChangeLastYearCount { get; set; }
        public int? DeregistrationCount { get; set; }
        public int? DeregistrationLastYearCount { get; set; }
        public int? WriteOffCount { get; set; }
        public int? WriteOffLastYearCount { get; set; }
        public int? RegistrationNewCount { get; set; }
        public int? RegistrationNewLastYearCount { get; set; }
        /// <summary>
        /// ReRegistrationCount has no last-year twin. CarsLastYearCount is a single total set
        /// against three current split counts, so a year-over-year comparison needs the current
        /// counts summed first, for example 4 + 6 + 10 = 20 against last year's total.
        /// </summary>
        public int? ReRegistrationCount { get; set; }
        public int? CarsApkCount { get; set; }
        public int? CarsJuridicalCount { get; set; }
        public int? CarsPhysicalCount { get; set; }
        public int? CarsLastYearCount { get; set; }
        public int? CheckupDoneApkCount { get; set; }
        public int? CheckupDoneJuridicalCount { get; set; }
        public int? CheckupDonePhysicalCount { get; set; }
        public int? CheckupDoneOtherRegionCount { get; set; }
        public int? CheckupDoneLastYearApkCount { get; set; }
        public int? CheckupDoneLastYearJuridicalCount { get; set; }
        public int? CheckupDoneLastYearPhysicalCount { get; set; }
        public int? CheckupDoneLastYearOtherRegionCount { get; set; }
        /// <summary>
        /// Tax, GosTax and OperationSum have last-year twins, and nothing here keeps OperationSum
        /// equal to any sum of the others.
        /// </summary>
        public decimal? Tax { get; set; }
        public decimal? GosTax { get; set; }
        public decimal? OperationSum { get; set; }
        public decimal? TaxLastYear { get; set; }
        public decimal? GosTaxLastYear { get; set; }
        public decimal? OperationLastYearSum { get; set; }
        /// <summary>
        /// PositionNumber, Code and PeriodPaymentSum have the same names and types as in
        /// ReportPaymentSDView, so a row of that kind can be copied into these three fields
        /// property by property.
        /// </summary>
        public int? PositionNumber { get; set; }
        public string Code { get; set; }
        public decimal? PeriodPaymentSum { get; set; }
    }

    /// <summary>
    /// Строка консолидированного отчета (ХМАО) по инспекции: физические (Ph) и юридические (Jr) лица и их сумма
    /// </summary>
    public class ReportConsolidatedKHMAOView
    {
        public long? Inspectorate_Id { get; set; }
        public string InspectorateName { get; set; }
        /// <summary>
        /// Nothing in the class fills these unsuffixed fields from the Ph and Jr blocks. For
        /// example, RegistrationCountPh 3 and RegistrationCountJr 2 do not set RegistrationCount to
        /// 5.
        /// </summary>
        public int? RegistrationCount { get; set; }
        public int? DeregistrationCount { get; set; }
        public int? DeregistrationWithTransitCount { get; set; }
        public int? CheckupCount { get; set; }
        public int? AdmissionTicketCount { get; set; }
        public int? TempRegistrationCount { get; set; }
        public int? CertificateTotalCount { get; set; }
        public int? ProtocolCount { get; set; }
        public int? PrescriptionCount { get; set; }
        /// <summary>
        /// Each group of protocol and prescription counts is followed by its fine amount as
        /// decimal?: once plain, once with AT and once with Taxi in the name. The same three groups
        /// repeat in the Ph and Jr blocks.
        /// </summary>
        public decimal? FineSum { get; set; }
        public int? ProtocolATCount { get; set; }
        public int? PrescriptionATCount { get; set; }
        public decimal? FineATSum { get; set; }
        public int? ProtocolTaxiCount { get; set; }
        public int? PrescriptionTaxiCount { get; set; }
        public decimal? FineTaxiSum { get; set; }
        public int? AttractionRegistrationCount { get; set; }
        public int? AttractionDeregistrationCount { get; set; }
        public int? AttractionChangeCount { get; set; }
        public int? AdmissionTicketATCount { get; set; }
        public int? CheckupATCount { get; set; }
        public int? PsmToTradeOrgCount { get; set; }
        public int? TaxiLicenseCount { get; set; }
        public int? PsmDataChangeCount { get; set; }
        public int? AggregateCertificateCount { get; set; }
        /// <summary>
        /// The Ph block repeats the 25 unsuffixed fields in the same order, and the Jr block below
        /// does the same.
        /// </summary>
        public int? RegistrationCountPh { get; set; }
        public int? DeregistrationCountPh { get; set; }
        public int? DeregistrationWithTransitCountPh { get; set; }
        public int? CheckupCountPh { get; set; }
        public int? AdmissionTicketCountPh { get; set; }
        public int? TempRegistrationCountPh { get; set; }
        public int? CertificateTotalCountPh { get; set; }
        public int? ProtocolCountPh { get; set; }
        public int? PrescriptionCountPh { get; set; }
        public decimal? FineSumPh { get; set; }
        public int? ProtocolATCountPh { get; set; }
        public int? PrescriptionATCountPh { get; set; }
        public decimal? FineATSumPh { get; set; }
        public int? ProtocolTaxiCountPh { get; set; }
        public int? PrescriptionTaxiCountPh { get; set; }
        public decimal? FineTaxiSumPh { get; set; }
        public int? AttractionRegistrationCountPh { get; set; }
        public int? AttractionDeregistrationCountPh { get; set; }
        public int? AttractionChangeCountPh { get; set; }
        public int? AdmissionTicketATCountPh { get; set; }
        public int? CheckupATCountPh { get; set; }
        public int? PsmToTradeOrgCountPh { get; set; }
        public int? TaxiLicenseCountPh { get; set; }
        public int? PsmDataChangeCountPh { get; set; }
        public int? AggregateCertificateCountPh { get; set; }
        public int? RegistrationCountJr { get; set; }
        public int? DeregistrationCountJr { get; set; }
        public int? DeregistrationWithTransitCountJr { get; set; }
        public int? CheckupCountJr { get; set; }
        public int? AdmissionTicketCountJr { get; set; }
        public int? TempRegistrationCountJr { get; set; }
        public int? CertificateTotalCountJr { get; set; }
        public int? ProtocolCountJr { get; set; }
        public int? PrescriptionCountJr { get; set; }
        public decimal? FineSumJr { get; set; }
        public int? ProtocolATCountJr { get; set; }
        public int? PrescriptionATCountJr { get; set; }
        public decimal? FineATSumJr { get; set; }
        public int? ProtocolTaxiCountJr { get; set; }
        public int? PrescriptionTaxiCountJr { get; set; }
        public decimal? FineTaxiSumJr { get; set; }
        public int? AttractionRegistrationCountJr { get; set; }
        public int? AttractionDeregistrationCountJr { get; set; }
        public int? AttractionChangeCountJr { get; set; }
        public int? AdmissionTicketATCountJr { get; set; }
        public int? CheckupATCountJr { get; set; }
        public int? PsmToTradeOrgCountJr { get; set; }
        public int? TaxiLicenseCountJr { get; set; }
        public int? PsmDataChangeCountJr { get; set; }
        public int? AggregateCertificateCountJr { get; set; }
        /// <summary>
        /// TaxiLicenseReturnedCount is the only figure with no Ph or Jr variant.
        /// </summary>
        public int? TaxiLicenseReturnedCount { get; set; }
    }

    /// <summary>
    /// Строка отчета по операциям
    /// </summary>
    public class ReportOperationView
    {
        /// <summary>
        /// GroupNumber and RowNumber are non-nullable, unlike the other fields in this class, and
        /// share their names and types with ReportServiceOperationView. If EF materializes this row
        /// from a NULL column it throws rather than storing 0, while a row built in code without
        /// setting them holds 0.
        /// </summary>
        public int GroupNumber { get; set; }
        public int RowNumber { get; set; }
        /// <summary>
        /// Null here is kept apart from 0, and summing across rows with lifted operators turns the
        /// total null if any row is null.
        /// </summary>
        public int? OperationCount { get; set; }
        public decimal? OperationSum { get; set; }
        public decimal? Penalty { get; set; }
        public decimal? Tax { get; set; }
        public decimal? GosTax { get; set; }
        /// <summary>
        /// Code is a free string, and nothing here ties it to the KBK or OKATO entities the context
        /// maps.
        /// </summary>
        public string Code { get; set; }
    }
}
