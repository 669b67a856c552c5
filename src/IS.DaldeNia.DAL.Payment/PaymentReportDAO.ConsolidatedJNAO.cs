/*
 * Builds a per-inspectorate consolidated report that sets a reporting period beside the same
 * period one year earlier. The method first fixes both date windows. It then resolves which
 * inspectorates to report on: either all those returned for the region or the single one
 * requested. Weighing, operation, checkup, out-of-region checkup and administrative violation
 * figures are loaded once per window for all inspectorates and matched later by Inspectorate_Id.
 * Payment and registration figures are queried inside the loop, separately for each inspectorate.
 * Each resolved inspectorate yields one ReportConsolidatedJNAOView row, and most missing values
 * become zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.NSI;

namespace IS.DaldeNia.DAL.Payment
{
     public partial class PaymentReportDAO : AbstractDAO
     {
         #region Консолидированный отчет ЦСТГР

         /// <summary>
         /// A null inspectorate_Id means all inspectorates that GetAllWithoutZeroInspectorate
         /// returns for regionCode, and regionCode is used only for that lookup. The bulk SQL
         /// queries receive inspectorate_Id exactly as given, so a null id is passed to each
         /// inspectorate-scoped function.
         /// </summary>
         public List<ReportConsolidatedJNAOView> ReportConsolidatedJNAO(long? inspectorate_Id, DateTime beginDate, DateTime endDate, byte regionCode)
         {
             // Both bounds go through DateHelper first, so the prior-year window derived below is
             // shifted from the normalized values rather than from the raw arguments.
             beginDate = DateHelper.StartOfDay(beginDate);
             endDate = DateHelper.EndOfDay(endDate);
             // The comparison window is the same span one calendar year back. DateTime.AddYears
             // moves 29 February to 28 February, so a leap-day bound lands on the last day of
             // February of the previous year.
             DateTime beginLastYearDate = beginDate.AddYears(-1);
             DateTime endLastYearDate = endDate.AddYears(-1);

             var rows = new List<ReportConsolidatedJNAOView>();
             var inspectorates = new List<Inspectorate>();

             // The inspectorate list comes from a separate InspectorateDAO on its own new
             // UnitOfWork, not from the _unitOfWork that runs the report queries below.
             if (!inspectorate_Id.HasValue)
             {
                 inspectorates = new InspectorateDAO(new UnitOfWork(false)).GetAllWithoutZeroInspectorate(regionCode);
             }
             else
             {
                 inspectorates.Add(new InspectorateDAO(new UnitOfWork(false)).GetById(inspectorate_Id.Value));
             }

             // Each source below is queried twice with identical SQL, once per window, so the
             // current and prior-year lists have the same shape. Each list holds rows for every
             // matching inspectorate at once, and the loop later picks the right row in memory by
             // Inspectorate_Id.
             var carsByOwnerGroupData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", inspectorate_Id, beginDate, endDate).ToList();
             var carsByOwnerGroupLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();

             //Взвешивание + Нарушения  
             var workOnLineData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, RaidCount, WorkOnLineCount, ViolationCount  FROM fnReportWorkOnLine({0},{1},{2}) order by InspectorateCode", inspectorate_Id, beginDate, endDate).ToList();
             var workOnLineLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, RaidCount, WorkOnLineCount, ViolationCount  FROM fnReportWorkOnLine({0},{1},{2}) order by InspectorateCode", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();
            
             // количество зарег-ых ТС по  группе эксплуатации
             var operationData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT *  FROM dbo.fnReportMediumOperation ({0}, {1}, {2})", inspectorate_Id, beginDate, endDate).ToList();
             var operationLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT *  FROM dbo.fnReportMediumOperation ({0}, {1}, {2})", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();

             // количество зарег-ых ТС  кабин-под (кузова, челюсти )
             var checkupData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})", inspectorate_Id, beginDate, endDate).ToList();
             var checkupLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();

             // ТО вне области
             var checkupOtherRegionData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, Count(Id) CheckupDoneOtherRegionCount FROM vwTempRegistration WHERE Inspectorate_Id = ISNULL({0}, Inspectorate_Id) AND OperationDate BETWEEN ISNULL({1}, OperationDate) AND ISNULL({2}, OperationDate) AND IsCheckup=1 GROUP BY Inspectorate_Id", inspectorate_Id, beginDate, endDate).ToList();
             var checkupOtherRegionLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, Count(Id) CheckupDoneOtherRegionCount FROM vwTempRegistration WHERE Inspectorate_Id = ISNULL({0}, Inspectorate_Id) AND OperationDate BETWEEN ISNULL({1}, OperationDate) AND ISNULL({2}, OperationDate) AND IsCheckup=1 GROUP BY Inspectorate_Id", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();

             // Административ правонарушения
             var administrativeViolationData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, Count(Id) as AdministrativeViolationCount FROM vwAdministrativeViolation WHERE OperationDate BETWEEN {0} and {1} GROUP BY Inspectorate_Id", beginDate, endDate).ToList();
             var administrativeViolationLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, Count(Id) as AdministrativeViolationCount FROM vwAdministrativeViolation WHERE OperationDate BETWEEN {0} and {1} GROUP BY Inspectorate_Id", beginLastYearDate, endLastYearDate).ToList();   

             // The loop keeps the order of the inspectorates list and runs six more queries per
             // inspectorate, two for payments and four for registrations. Report cost therefore
             // grows with the number of inspectorates.
             foreach (var item in inspectorates)
             {
                 // взыскано начислений
                 var paymentData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportPaymentSD ({0}, {1}, {2}) ORDER BY PositionNumber", item.Id, beginDate, endDate).ToList();
                 // In the row built below, Tax, GosTax and OperationSum take PeriodPaymentSum from
                 // the rows whose Code is "Свод СБ", "Свод ГП" and "Свод Ш" respectively, and a
                 // null sum becomes 0.00. The LastYear sums are read the same way from this
                 // prior-year list.
                 var paymentLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportPaymentSD ({0}, {1}, {2}) ORDER BY PositionNumber", item.Id, beginLastYearDate, endLastYearDate).ToList();

                 // When a bulk list has no row for this inspectorate, a new empty view stands in.
                 // Its nullable counts stay null, and the ?? 0 in the initializer turns them into
                 // zero. If several rows share the Id, FirstOrDefault takes the first one.
                 var carsByOwnerGroup = carsByOwnerGroupData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 // The current-year owner-group counts are copied into the row as they come. The
                 // prior-year ones are added into a single CarsLastYearCount with each missing
                 // group counted as 0; for example 40 + 25 + 300 gives 365.
                 var carsByOwnerGroupLastYear = carsByOwnerGroupLastYearData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var workOnLine = workOnLineData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var workOnLineLastYear = workOnLineLastYearData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var operation = operationData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var operationLastYear = operationLastYearData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var checkup = checkupData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var checkupLastYear = checkupLastYearData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var checkupOtherRegion = checkupOtherRegionData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var checkupOtherRegionLastYear = checkupOtherRegionLastYearData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var administrativeViolation = administrativeViolationData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var administrativeViolationLastYear = administrativeViolationLastYearData.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // количество ГРНЗ, зареганых в отчетном периоде
                 var registrationNewData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT ISNULL(SUM(TotalCount), 0) RegistrationNewCount FROM fnReportCarRegistrationSub ({0}, {1}, {2}) WHERE IsReregistration = 0", item.Id, beginDate, endDate).ToList();
                 var registrationNew = registrationNewData.FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // количество ГРНЗ, перегистрированных в отчетном периоде
                 var reregistrationData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT ISNULL(SUM(TotalCount), 0) ReRegistrationCount FROM fnReportCarRegistrationSub ({0}, {1}, {2}) WHERE IsReregistration = 1", item.Id, beginDate, endDate).ToList();
                 var reregistration = reregistrationData.FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // количество ГРНЗ, зареганых в пред-ем отчетном периоде
                 var registrationNewLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT ISNULL(SUM(TotalCount), 0) RegistrationNewCount FROM fnReportCarRegistrationSub ({0}, {1}, {2}) WHERE IsReregistration = 0", item.Id, beginLastYearDate, endLastYearDate).ToList();
                 var registrationNewLastYear = registrationNewLastYearData.FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // количество ГРНЗ, перегистрированных в пред-ем отчетном периоде
                 var reregistrationLastYearData = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT ISNULL(SUM(TotalCount), 0) ReRegistrationCount FROM fnReportCarRegistrationSub ({0}, {1}, {2}) WHERE IsReregistration = 1", item.Id, beginLastYearDate, endLastYearDate).ToList();
                 var reregistrationLastYear = reregistrationLastYearData.FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // Each field pairs a current value with its LastYear counterpart from the same
                 // source run over the prior-year window. RegistrationNewCount adds new
                 // registrations and reregistrations, so 12 new plus 5 reregistered gives 17, and
                 // the prior-year total is built the same way.
                 var report = new ReportConsolidatedJNAOView()
                 {
                     Inspectorate_Id = item.Id,
                     InspectorateName = item.ShortInspectorateName,

                     // Взвешивание
                     RaidCount = workOnLine.RaidCount ?? 0,
                     RaidLastYearCount = workOnLineLastYear.RaidCount ?? 0,

                     // Нарушения
                     WorkOnLineCount = workOnLine.WorkOnLineCount ?? 0,
                     WorkOnLineLastYearCount = workOnLineLastYear.WorkOnLineCount ?? 0,

                     ViolationCount = workOnLine.ViolationCount ?? 0,
                     ViolationLastYearCount = workOnLineLastYear.ViolationCount ?? 0,

                     AdministrativeViolationCount = administrativeViolation.AdministrativeViolationCount ?? 0,
                     AdministrativeViolationLastYearCount = administrativeViolationLastYear.AdministrativeViolationCount ?? 0,

                     PenaltySum = operation.PenaltySum ?? 0,
                     PenaltyLastYearSum = operationLastYear.PenaltySum ?? 0,

                     PrescriptionCount = operation.PrescriptionCount ?? 0,
                     PrescriptionLastYearCount = operationLastYear.PrescriptionCount ?? 0,

                     CertificateCount = operation.CertificateCount ?? 0,
                     CertificateLastYearCount = operationLastYear.CertificateCount ?? 0,

                     CertificateChangeCount = operation.CertificateChangeCount ?? 0,
                     CertificateChangeLastYearCount = operationLastYear.CertificateChangeCount ?? 0,

                     DeregistrationCount = operation.DeregistrationCount ?? 0,
                     DeregistrationLastYearCount = operationLastYear.DeregistrationCount ?? 0,

                     WriteOffCount = operation.WriteOffCount ?? 0,
                     WriteOffLastYearCount = operationLastYear.WriteOffCount ?? 0,

                     // Регистрации
                     RegistrationNewCount = (registrationNew.RegistrationNewCount ?? 0) + (reregistration.ReRegistrationCount ?? 0),
                     RegistrationNewLastYearCount = (registrationNewLastYear.RegistrationNewCount ?? 0) + (reregistrationLastYear.ReRegistrationCount ?? 0),

                     CarsApkCount = carsByOwnerGroup.CarsApkCount,
                     CarsJuridicalCount = carsByOwnerGroup.CarsJuridicalCount,
                     CarsPhysicalCount = carsByOwnerGroup.CarsPhysicalCount,
                     CarsLastYearCount = (carsByOwnerGroupLastYear.CarsApkCount ?? 0) + (carsByOwnerGroupLastYear.CarsJuridicalCount ?? 0) + (carsByOwnerGroupLastYear.CarsPhysicalCount ?? 0),

                     CheckupDoneApkCount = checkup.CheckupDoneApkCount ?? 0,
                     CheckupDoneJuridicalCount = checkup.CheckupDoneJuridicalCount ?? 0,
                     CheckupDonePhysicalCount = checkup.CheckupDonePhysicalCount ?? 0,
                     CheckupDoneOtherRegionCount = checkupOtherRegion.CheckupDoneOtherRegionCount ?? 0,

                     CheckupDoneLastYearApkCount = checkupLastYear.CheckupDoneApkCount ?? 0,
                     CheckupDoneLastYearJuridicalCount = checkupLastYear.CheckupDoneJuridicalCount ?? 0,
                     CheckupDoneLastYearPhysicalCount = checkupLastYear.CheckupDonePhysicalCount ?? 0,
                     CheckupDoneLastYearOtherRegionCount = checkupOtherRegionLastYear.CheckupDoneOtherRegionCount ?? 0,

                     Tax = paymentData.Where(x => x.Code == "Свод СБ").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     GosTax = paymentData.Where(x => x.Code == "Свод ГП").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     OperationSum = paymentData.Where(x => x.Code == "Свод Ш").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     TaxLastYear = paymentLastYearData.Where(x => x.Code == "Свод СБ").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     GosTaxLastYear = paymentLastYearData.Where(x => x.Code == "Свод ГП").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     OperationLastYearSum = paymentLastYearData.Where(x => x.Code == "Свод Ш").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                 };

                 rows.Add(report);
             }

             // The list holds one row per resolved inspectorate, in the same order; when no
             // inspectorates are found it is empty.
             return rows;
         }

         #endregion
     }
}
