using System;

namespace IS.DaldeNia.Core.Data.Domain.Payment.Views
{
    /// <summary>
    /// Квитанция проверки требования в реестре (vwClaimCheck)
    /// </summary>
    public class ClaimCheckView
    {
        public long Id { get; set; }
        public DateTime OperationDate { get; set; }
    }

    /// <summary>
    /// Регистрационные действия с машинами по инспекции
    /// </summary>
    public class ConsolidatedReportAnalisationCarView
    {
        public long Id { get; set; }
        public string ShortPrintName { get; set; }
        public int? TotalCount { get; set; }
        public int? TotalCount36 { get; set; }
        public int? RegistrationCount { get; set; }
        public int? NewRegistrationCount { get; set; }
        public int? ReregistrationCount { get; set; }
        public int? DeregistrationCount { get; set; }
        public int? DeregistrationChangeOwnerCount { get; set; }
        public int? DeregistrationWriteOffCount { get; set; }
        public int? TempRegistration { get; set; }
        public int? CheckupCount { get; set; }
    }

    /// <summary>
    /// Строка отчета по операциям для веб-сервиса
    /// </summary>
    public class ReportServiceOperationView
    {
        public int GroupNumber { get; set; }
        public int RowNumber { get; set; }
    }

    /// <summary>
    /// Строка отчета о суммах платежей по КБК
    /// </summary>
    public class ReportOperationKbkView
    {
        public string Code { get; set; }
        public string PaymentGroup { get; set; }
        public string KbkNote { get; set; }
    }

    /// <summary>
    /// Строка реестра оплаты государственных услуг
    /// </summary>
    public class ReportPaymentGPView
    {
        public int? RowType { get; set; }
        public string PersonName { get; set; }
        public DateTime? PaymentDate { get; set; }
    }

    /// <summary>
    /// Строка реестра оплаты государственных услуг в системах
    /// </summary>
    public class ReportPaymentGPCurrentDistView
    {
        public int? RowType { get; set; }
        public string PersonName { get; set; }
        public DateTime? PaymentDate { get; set; }
    }

    /// <summary>
    /// Строка детализации платежей по недропользованию
    /// </summary>
    public class ReportPaymentNVView
    {
        public int? RowType { get; set; }
        public string PersonName { get; set; }
        public DateTime? PaymentDate { get; set; }
    }

    /// <summary>
    /// Строка реестра оплаты государственных услуг по инспекциям
    /// </summary>
    public class ReportPaymentGPUView
    {
        public int? RowType { get; set; }
        public long? InspectorateCodeForOrder { get; set; }
        public int? PositionNumber { get; set; }
    }

    /// <summary>
    /// Строка детализации платежей по недропользованию по инспекциям
    /// </summary>
    public class ReportPaymentNVUView
    {
        public int? RowType { get; set; }
        public long? InspectorateCodeForOrder { get; set; }
        public int? PositionNumber { get; set; }
    }

    /// <summary>
    /// Строка реестра оплаты по позициям
    /// </summary>
    public class ReportPaymentSDView
    {
        public int? PositionNumber { get; set; }
        public long? InspectorateCode { get; set; }
        public string Code { get; set; }
        public decimal? PeriodPaymentSum { get; set; }
    }

    /// <summary>
    /// Строка реестра плательщиков
    /// </summary>
    public class ReportPaymentPayerView
    {
        public int? RowType { get; set; }
        public string PersonName { get; set; }
        public string PersonAddress { get; set; }
    }

    /// <summary>
    /// Строка реестра КБК
    /// </summary>
    public class ReportPaymentKBKView
    {
        public int? RowType { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Осмотры за месяц по группе субъектов: план, факт, бланки, госпошлина
    /// </summary>
    public class CheckupDiagramViewConsolidatedReport
    {
        public int? TractorsAndOther { get; set; }
        public int? Trailer { get; set; }
        public int? ForageAgricalturalMachines { get; set; }
        public int? GrainAgricalturalMachines { get; set; }
        public int? OtherAgricalturalMachines { get; set; }
        public int? TractorsAndOtherFact { get; set; }
        public int? TrailerFact { get; set; }
        public int? ForageAgricalturalMachinesFact { get; set; }
        public int? GrainAgricalturalMachinesFact { get; set; }
        public int? OtherAgricalturalMachinesFact { get; set; }
        public int? CountBlanksTractorsAndOther { get; set; }
        public int? CountBlanksTrailer { get; set; }
        public int? CountBlanksForageAgricalturalMachines { get; set; }
        public int? CountBlanksGrainAgricalturalMachines { get; set; }
        public int? CountBlanksOtherAgricalturalMachines { get; set; }
        public decimal? GosTaxTractorsAndOther { get; set; }
        public decimal? GosTaxTrailer { get; set; }
        public decimal? GosTaxForageAgricalturalMachines { get; set; }
        public decimal? GosTaxGrainAgricalturalMachines { get; set; }
        public decimal? GosTaxOtherAgricalturalMachines { get; set; }
        public int PersonGroup_Id { get; set; }
        public int Month { get; set; }
    }

    /// <summary>
    /// Начисления за месяц (год)
    /// </summary>
    public class ReportPaymentSDMonthView
    {
        public int? Month { get; set; }
        public int? Year { get; set; }
        public decimal? PeriodPaymentSum { get; set; }
    }

    /// <summary>
    /// Количество операций по ОКОПФ
    /// </summary>
    public class ReportOperationOkopfView
    {
        public string Name { get; set; }
        public int? OperationCount { get; set; }
    }

    /// <summary>
    /// Сумма начислений по ОКОПФ
    /// </summary>
    public class ReportAccrualOkopfView
    {
        public string Name { get; set; }
        public decimal? AccrualSum { get; set; }
    }

    /// <summary>
    /// Операция субъекта
    /// </summary>
    public class ReportOperationByPersonView
    {
        public long? InspectorateCode { get; set; }
        public string PersonName { get; set; }
        public long? PersonNumber { get; set; }
        public string OperationName { get; set; }
        public DateTime? OperationDate { get; set; }
    }

    /// <summary>
    /// Ведомость выполнения объемов осмотров: план и факт
    /// </summary>
    public class DER20_1View
    {
        public string Name { get; set; }
        public int? Plan { get; set; }
        public int? Fact { get; set; }
    }

    /// <summary>
    /// Количество налогоплательщиков транспортного налога
    /// </summary>
    public class DER20_2View
    {
        public string Name { get; set; }
        public int? Count { get; set; }
    }

    /// <summary>
    /// Затраты инспекций
    /// </summary>
    public class DER20_3View
    {
        public string Name { get; set; }
        public decimal? Sum { get; set; }
    }

    /// <summary>
    /// Распределение дефектов, обнаруженных при осмотрах
    /// </summary>
    public class DER20_4View
    {
        public string Name { get; set; }
        public int? Count { get; set; }
    }

    /// <summary>
    /// Остатки количества ТС
    /// </summary>
    public class DER20_5View
    {
        public string Name { get; set; }
        public int? Count { get; set; }
    }
}
