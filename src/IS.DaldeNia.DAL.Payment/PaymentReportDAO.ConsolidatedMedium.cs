/*
 * Builds a consolidated per-inspectorate report for a date range by combining each inspectorate's
 * plan figures with counts read from SQL table-valued functions for that range and for the same
 * range one year earlier. ReportConsolidatedMedium first picks the inspectorates and seeds one
 * ReportMediumView per inspectorate. It then runs nine queries per inspectorate through the
 * class's _unitOfWork and copies their first rows into each view, turning missing values into
 * zero. The registration query uses a function name chosen by the caller, while the other
 * functions are fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public partial class PaymentReportDAO: AbstractDAO
    {
        /// <summary>
        /// Returns one view per selected inspectorate. A null inspectorate_Id means all
        /// inspectorates, optionally narrowed by regionCode; a value means only that inspectorate,
        /// and regionCode is then not used.
        /// </summary>
        public List<ReportMediumView> ReportConsolidatedMedium(long? inspectorate_Id, DateTime beginDate, DateTime endDate,
            string functionName = "fnReportMediumCarRegistrationNewOld", byte? regionCode = null)
        {
            var inspectorateDAO = new InspectorateDAO(new UnitOfWork(autoCommit: false));
            // Both bounds are replaced before the last-year range is derived from them, so the
            // current and last-year ranges get the same adjustment.
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();
            // AddYears clamps invalid days, so a range starting on 29 February 2024 starts on 28
            // February 2023 for the comparison year.
            var lastYearBeginDate = beginDate.AddYears(-1);
            var lastYearEndDate = endDate.AddYears(-1);
            // Wraps the function name as a bracket-delimited SQL Server identifier and doubles any
            // closing bracket, so a name containing "]" cannot end the identifier early. The name
            // is spliced into the query text, while the id and dates are passed as query
            // arguments.
            var quotedFunctionName = "[" + (functionName ?? string.Empty).Replace("]", "]]") + "]";
            var rmViews = new List<ReportMediumView>();
            var inspectorateList = new List<Inspectorate>();
            if (!inspectorate_Id.HasValue)
            {
                inspectorateList = inspectorateDAO.GetAllWithoutZeroInspectorate(regionCode: regionCode);
            }
            else
            {
                inspectorateList.Add(inspectorateDAO.GetById(inspectorate_Id.Value));
            }
            foreach (var o in inspectorateList)
            {
                // Only the identity and plan fields are set here; the counts are filled in by the
                // second loop.
                var rmv1 = new ReportMediumView
                {
                    Inspectorate_Id = o.Id,
                    InspectorateName = o.ShortInspectorateName,
                    PenaltyPlan = o.PenaltyPlan,
                    GostaxPlan = o.GostaxPlan,
                };
                rmViews.Add(rmv1);
            }
            // Modifies the views already held in rmViews in place, so the list returned at the end
            // carries the counts.
            foreach (var item in rmViews)
            {
                // Each query keeps only its first row. When the function returns no rows, an empty
                // view stands in, and the ?? 0 fallbacks below turn all of its counts into zero.
                var consolidatedCars = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", item.Inspectorate_Id, beginDate, endDate).ToList().FirstOrDefault() ?? new ReportMediumView();
                var consolidatedLastYearCars = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", item.Inspectorate_Id, lastYearBeginDate, lastYearEndDate).ToList().FirstOrDefault() ?? new ReportMediumView();
                // The same chosen function is queried for the current range here and for the
                // last-year range on the next line.
                var consolidatedRegCar = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo." + quotedFunctionName + " ({0}, {1}, {2})", item.Inspectorate_Id, beginDate, endDate, functionName).ToList().FirstOrDefault() ?? new ReportMediumView();
                var consolidatedLastYearRegCar = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo." + quotedFunctionName + " ({0}, {1}, {2})", item.Inspectorate_Id, lastYearBeginDate, lastYearEndDate).ToList().FirstOrDefault() ?? new ReportMediumView();
                var consolidatedOperation = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo.fnReportMediumOperation ({0}, {1}, {2})", item.Inspectorate_Id, beginDate, endDate).ToList().FirstOrDefault() ?? new ReportMediumView();
                var consolidatedLastYearOperation = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo.fnReportMediumOperation ({0}, {1}, {2})", item.Inspectorate_Id, lastYearBeginDate, lastYearEndDate).ToList().FirstOrDefault() ?? new ReportMediumView();
                var consolidatedKCH = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})", item.Inspectorate_Id, beginDate, endDate).ToList().FirstOrDefault() ?? new ReportMediumView();
                var consolidatedLastYearKCH = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})", item.Inspectorate_Id, lastYearBeginDate, lastYearEndDate).ToList().FirstOrDefault() ?? new ReportMediumView();
                // Other-region checkup counts are queried only for the current range and take the
                // current region code, converted to a string, as a fourth argument.
                var consolidatedOtherRegionKCH = _unitOfWork.ExecuteQuery<ReportMediumView>("SELECT * FROM dbo.fnReportMediumKCHOtherRegion ({0}, {1}, {2}, {3})", item.Inspectorate_Id, beginDate, endDate, Current.RegionCode.ToString()).ToList().FirstOrDefault() ?? new ReportMediumView();
                item.CarsApkCount = consolidatedCars.CarsApkCount ?? 0;
                item.CarsJuridicalCount = consolidatedCars.CarsJuridicalCount ?? 0;
                item.CarsPhysicalCount = consolidatedCars.CarsPhysicalCount ?? 0;
                // The last-year car total adds the three owner groups, treating nulls as zero: Apk
                // 5, Juridical null and Physical 7 give 12.
                item.CarsLastYearCount = (consolidatedLastYearCars.CarsApkCount ?? 0) + (consolidatedLastYearCars.CarsJuridicalCount ?? 0) + (consolidatedLastYearCars.CarsPhysicalCount ?? 0);
                item.CarsLastYearApkCount = consolidatedLastYearCars.CarsApkCount ?? 0;
                item.CarsLastYearJuridicalCount = consolidatedLastYearCars.CarsJuridicalCount ?? 0;
                item.CarsLastYearPhysicalCount = consolidatedLastYearCars.CarsPhysicalCount ?? 0;
                item.RegistrationNewCount = consolidatedRegCar.RegistrationNewCount ?? 0;
                item.RegistrationOldCount = consolidatedRegCar.RegistrationOldCount ?? 0;
                item.DeregistrationCount = consolidatedOperation.DeregistrationCount ?? 0;
                item.WriteOffCount = consolidatedOperation.WriteOffCount ?? 0;
                item.RegistrationNewLastYearCount = consolidatedLastYearRegCar.RegistrationNewCount ?? 0;
                item.WriteOffLastYearCount = consolidatedLastYearOperation.WriteOffCount ?? 0;
                // Combines the new and old registrations from the registration function with the
                // deregistrations and write-offs from the operation function. For example, 10 + 4
                // + null + 2 gives 16.
                item.RegistrationLastYearCount = (consolidatedLastYearRegCar.RegistrationNewCount ?? 0)
                    + (consolidatedLastYearRegCar.RegistrationOldCount ?? 0)
                    + (consolidatedLastYearOperation.DeregistrationCount ?? 0)
                    + (consolidatedLastYearOperation.WriteOffCount ?? 0);
                item.CertificateCount = consolidatedOperation.CertificateCount ?? 0;
                item.CertificateNationalCount = consolidatedOperation.CertificateNationalCount ?? 0;
                item.CertificateChangeCount = consolidatedOperation.CertificateChangeCount ?? 0;
                // Adds issued and changed certificates only; the national certificate count has no
                // last-year counterpart.
                item.CertificateLastYearCount = (consolidatedLastYearOperation.CertificateCount ?? 0) + (consolidatedLastYearOperation.CertificateChangeCount ?? 0);
                item.CertificateIssueLastYearCount = consolidatedLastYearOperation.CertificateCount ?? 0;
                item.CertificateChangeLastYearCount = consolidatedLastYearOperation.CertificateChangeCount ?? 0;
                item.MortgageCount = consolidatedOperation.MortgageCount ?? 0;
                item.AdministrativeViolationCount = consolidatedOperation.AdministrativeViolationCount ?? 0;
                item.AdministrativeViolationLastYearCount = consolidatedLastYearOperation.AdministrativeViolationCount ?? 0;
                item.PrescriptionCount = consolidatedOperation.PrescriptionCount ?? 0;
                item.PenaltySum = consolidatedOperation.PenaltySum ?? 0;
                item.CanceledPenaltySum = consolidatedOperation.CanceledPenaltySum ?? 0;
                item.GostaxSum = consolidatedOperation.GostaxSum ?? 0;
                item.CheckupShownCount = consolidatedKCH.CheckupShownCount ?? 0;
                item.CheckupNotDoneCount = consolidatedKCH.CheckupNotDoneCount ?? 0;
                item.CheckupShownOtherRegionCount = consolidatedOtherRegionKCH.CheckupShownOtherRegionCount ?? 0;
                item.CheckupNotDoneOtherRegionCount = consolidatedOtherRegionKCH.CheckupNotDoneOtherRegionCount ?? 0;
                item.CheckupDoneOtherRegionCount = consolidatedOtherRegionKCH.CheckupDoneOtherRegionCount ?? 0;
                item.CheckupDoneApkCount = consolidatedKCH.CheckupDoneApkCount ?? 0;
                item.CheckupDoneJuridicalCount = consolidatedKCH.CheckupDoneJuridicalCount ?? 0;
                item.CheckupDonePhysicalCount = consolidatedKCH.CheckupDonePhysicalCount ?? 0;
                // Same pattern as the car total: the three checkup groups are summed, with missing
                // values counted as zero.
                item.CheckupDoneLastYearCount = (consolidatedLastYearKCH.CheckupDoneApkCount ?? 0) + (consolidatedLastYearKCH.CheckupDoneJuridicalCount ?? 0) + (consolidatedLastYearKCH.CheckupDonePhysicalCount ?? 0);
                item.CheckupDoneLastYearApkCount = consolidatedLastYearKCH.CheckupDoneApkCount ?? 0;
                item.CheckupDoneLastYearJuridicalCount = consolidatedLastYearKCH.CheckupDoneJuridicalCount ?? 0;
                item.CheckupDoneLastYearPhysicalCount = consolidatedLastYearKCH.CheckupDonePhysicalCount ?? 0;
            }
            // The order follows the order in which the inspectorate DAO returned the
            // inspectorates.
            return rmViews;
        }
    }
}
