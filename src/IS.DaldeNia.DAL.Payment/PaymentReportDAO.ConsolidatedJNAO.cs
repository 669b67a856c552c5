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

         public List<ReportConsolidatedJNAOView> ReportConsolidatedJNAO(long? inspectorate_Id, DateTime beginDate, DateTime endDate, byte regionCode)
         {
             beginDate = DateHelper.StartOfDay(beginDate);
             endDate = DateHelper.EndOfDay(endDate);
             DateTime beginLastYearDate = beginDate.AddYears(-1);
             DateTime endLastYearDate = endDate.AddYears(-1);

             var rows = new List<ReportConsolidatedJNAOView>();
             var inspectorates = new List<Inspectorate>();

             if (!inspectorate_Id.HasValue)
             {
                 inspectorates = new InspectorateDAO(new UnitOfWork(false)).GetAllWithoutZeroInspectorate(regionCode);
             }
             else
             {
                 inspectorates.Add(new InspectorateDAO(new UnitOfWork(false)).GetById(inspectorate_Id.Value));
             }

             var report1data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", inspectorate_Id, beginDate, endDate).ToList();
             var report11data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();

             //Взвешивание + Нарушения  
             var report2data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, RaidCount, WorkOnLineCount, ViolationCount  FROM fnReportWorkOnLine({0},{1},{2}) order by InspectorateCode", inspectorate_Id, beginDate, endDate).ToList();
             var report12data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, RaidCount, WorkOnLineCount, ViolationCount  FROM fnReportWorkOnLine({0},{1},{2}) order by InspectorateCode", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();
            
             // количество зарег-ых ТС по  группе эксплуатации
             var report3data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT *  FROM dbo.fnReportMediumOperation ({0}, {1}, {2})", inspectorate_Id, beginDate, endDate).ToList();
             var report13data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT *  FROM dbo.fnReportMediumOperation ({0}, {1}, {2})", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();

             // количество зарег-ых ТС  кабин-под (кузова, челюсти )
             var report4data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})", inspectorate_Id, beginDate, endDate).ToList();
             var report14data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();

             // ТО вне области
             var report5data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, Count(Id) CheckupDoneOtherRegionCount FROM vwTempRegistration WHERE Inspectorate_Id = ISNULL({0}, Inspectorate_Id) AND OperationDate BETWEEN ISNULL({1}, OperationDate) AND ISNULL({2}, OperationDate) AND IsCheckup=1 GROUP BY Inspectorate_Id", inspectorate_Id, beginDate, endDate).ToList();
             var report15data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, Count(Id) CheckupDoneOtherRegionCount FROM vwTempRegistration WHERE Inspectorate_Id = ISNULL({0}, Inspectorate_Id) AND OperationDate BETWEEN ISNULL({1}, OperationDate) AND ISNULL({2}, OperationDate) AND IsCheckup=1 GROUP BY Inspectorate_Id", inspectorate_Id, beginLastYearDate, endLastYearDate).ToList();

             // Административ правонарушения
             var report6data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, Count(Id) as AdministrativeViolationCount FROM vwAdministrativeViolation WHERE OperationDate BETWEEN {0} and {1} GROUP BY Inspectorate_Id", beginDate, endDate).ToList();
             var report16data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT Inspectorate_Id, Count(Id) as AdministrativeViolationCount FROM vwAdministrativeViolation WHERE OperationDate BETWEEN {0} and {1} GROUP BY Inspectorate_Id", beginLastYearDate, endLastYearDate).ToList();   

             foreach (var item in inspectorates)
             {
                 // взыскано начислений
                 var reportdata = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportPaymentSD ({0}, {1}, {2}) ORDER BY PositionNumber", item.Id, beginDate, endDate).ToList();
                 var report17data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT * FROM dbo.fnReportPaymentSD ({0}, {1}, {2}) ORDER BY PositionNumber", item.Id, beginLastYearDate, endLastYearDate).ToList();

                 var report1 = report1data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report11 = report11data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report2 = report2data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report12 = report12data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report3 = report3data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report13 = report13data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report4 = report4data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report14 = report14data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report5 = report5data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report15 = report15data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report6 = report6data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();
                 var report16 = report16data.Where(x => x.Inspectorate_Id == item.Id).FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // количество ГРНЗ, зареганых в отчетном периоде
                 var direction3data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT ISNULL(SUM(TotalCount), 0) RegistrationNewCount FROM fnReportCarRegistrationSub ({0}, {1}, {2}) WHERE IsReregistration = 0", item.Id, beginDate, endDate).ToList();
                 var direction3 = direction3data.FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // количество ГРНЗ, перегистрированных в отчетном периоде
                 var direction4data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT ISNULL(SUM(TotalCount), 0) ReRegistrationCount FROM fnReportCarRegistrationSub ({0}, {1}, {2}) WHERE IsReregistration = 1", item.Id, beginDate, endDate).ToList();
                 var direction4 = direction4data.FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // количество ГРНЗ, зареганых в пред-ем отчетном периоде
                 var direction13data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT ISNULL(SUM(TotalCount), 0) RegistrationNewCount FROM fnReportCarRegistrationSub ({0}, {1}, {2}) WHERE IsReregistration = 0", item.Id, beginLastYearDate, endLastYearDate).ToList();
                 var direction13 = direction13data.FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 // количество ГРНЗ, перегистрированных в пред-ем отчетном периоде
                 var direction14data = _unitOfWork.ExecuteQuery<ReportConsolidatedJNAOView>("SELECT ISNULL(SUM(TotalCount), 0) ReRegistrationCount FROM fnReportCarRegistrationSub ({0}, {1}, {2}) WHERE IsReregistration = 1", item.Id, beginLastYearDate, endLastYearDate).ToList();
                 var direction14 = direction14data.FirstOrDefault() ?? new ReportConsolidatedJNAOView();

                 var report = new ReportConsolidatedJNAOView()
                 {
                     Inspectorate_Id = item.Id,
                     InspectorateName = item.ShortInspectorateName,

                     // Взвешивание
                     RaidCount = report2.RaidCount ?? 0,
                     RaidLastYearCount = report12.RaidCount ?? 0,

                     // Нарушения
                     WorkOnLineCount = report2.WorkOnLineCount ?? 0,
                     WorkOnLineLastYearCount = report12.WorkOnLineCount ?? 0,

                     ViolationCount = report2.ViolationCount ?? 0,
                     ViolationLastYearCount = report12.ViolationCount ?? 0,

                     AdministrativeViolationCount = report6.AdministrativeViolationCount ?? 0,
                     AdministrativeViolationLastYearCount = report16.AdministrativeViolationCount ?? 0,

                     PenaltySum = report3.PenaltySum ?? 0,
                     PenaltyLastYearSum = report13.PenaltySum ?? 0,

                     PrescriptionCount = report3.PrescriptionCount ?? 0,
                     PrescriptionLastYearCount = report13.PrescriptionCount ?? 0,

                     CertificateCount = report3.CertificateCount ?? 0,
                     CertificateLastYearCount = report13.CertificateCount ?? 0,

                     CertificateChangeCount = report3.CertificateChangeCount ?? 0,
                     CertificateChangeLastYearCount = report13.CertificateChangeCount ?? 0,

                     DeregistrationCount = report3.DeregistrationCount ?? 0,
                     DeregistrationLastYearCount = report13.DeregistrationCount ?? 0,

                     WriteOffCount = report3.WriteOffCount ?? 0,
                     WriteOffLastYearCount = report13.WriteOffCount ?? 0,

                     // Регистрации
                     RegistrationNewCount = (direction3.RegistrationNewCount ?? 0) + (direction4.ReRegistrationCount ?? 0),
                     RegistrationNewLastYearCount = (direction13.RegistrationNewCount ?? 0) + (direction14.ReRegistrationCount ?? 0),

                     CarsApkCount = report1.CarsApkCount,
                     CarsJuridicalCount = report1.CarsJuridicalCount,
                     CarsPhysicalCount = report1.CarsPhysicalCount,
                     CarsLastYearCount = (report11.CarsApkCount ?? 0) + (report11.CarsJuridicalCount ?? 0) + (report11.CarsPhysicalCount ?? 0),

                     CheckupDoneApkCount = report4.CheckupDoneApkCount ?? 0,
                     CheckupDoneJuridicalCount = report4.CheckupDoneJuridicalCount ?? 0,
                     CheckupDonePhysicalCount = report4.CheckupDonePhysicalCount ?? 0,
                     CheckupDoneOtherRegionCount = report5.CheckupDoneOtherRegionCount ?? 0,

                     CheckupDoneLastYearApkCount = report14.CheckupDoneApkCount ?? 0,
                     CheckupDoneLastYearJuridicalCount = report14.CheckupDoneJuridicalCount ?? 0,
                     CheckupDoneLastYearPhysicalCount = report14.CheckupDonePhysicalCount ?? 0,
                     CheckupDoneLastYearOtherRegionCount = report15.CheckupDoneOtherRegionCount ?? 0,

                     Tax = reportdata.Where(x => x.Code == "Свод СБ").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     GosTax = reportdata.Where(x => x.Code == "Свод ГП").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     OperationSum = reportdata.Where(x => x.Code == "Свод Ш").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     TaxLastYear = report17data.Where(x => x.Code == "Свод СБ").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     GosTaxLastYear = report17data.Where(x => x.Code == "Свод ГП").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                     OperationLastYearSum = report17data.Where(x => x.Code == "Свод Ш").FirstOrDefault().PeriodPaymentSum ?? 0.00M,
                 };

                 rows.Add(report);
             }

             return rows;
         }

         #endregion
     }
}
