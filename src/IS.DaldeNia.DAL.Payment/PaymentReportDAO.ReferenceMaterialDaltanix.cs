/*
 * Builds a comparison report with one row per inspectorate, setting each figure for the requested
 * period beside the same figure for the matching period one year earlier. The method first fills
 * the result list from the inspectorate directory, which fixes the row set and order. It then runs
 * each database function or inline query twice through _unitOfWork, once per period, and buffers
 * every result with ToList. A final loop matches the buffered rows to each inspectorate and copies
 * their values, turning any missing row or null column into zero.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

#endregion

namespace IS.DaldeNia.DAL.Payment
{
    public partial class PaymentReportDAO : AbstractDAO
    {
        /// <summary>
        /// Returns the inspectorate list enriched with current and last-year figures; an
        /// inspectorate whose Code is 0 means no filter, so every query runs across all
        /// inspectorates.
        /// </summary>
        public List<ReferenceMaterialView> ReportReferenceMaterialDaltanix(Inspectorate inspectorate, DateTime beginDate, DateTime endDate)
        {

            // расчетная дата на начало и конец периода с 23:59:59 смещением на год назад
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);
            // Both bounds shift back by exactly one calendar year, so the comparison window keeps
            // the same length and time of day; AddYears turns a leap day into the 28th of February
            // of the previous year.
            DateTime beginDateBefore = beginDate.AddYears(-1);
            DateTime endDateBefore = endDate.AddYears(-1);
            // A zero code becomes a null Id, and the inline queries below use ISNULL({0},
            // Inspectorate_Id) so that null matches every inspectorate. With a real Id, those
            // queries return only that inspectorate, and every other row in the result keeps zero
            // for those figures.
            var inspectorateId = inspectorate.Code == 0 ? (long?)null : inspectorate.Id;
            // The examinee function filters by inspectorate code rather than Id, so it gets its
            // own nullable filter value built with the same zero rule.
            var inspectorateCode = inspectorate.Code == 0 ? (long?)null : inspectorate.Code;
            // Rows are seeded from the inspectorate directory and never from query results, so an
            // inspectorate with no data still appears, and data for an inspectorate absent from
            // the directory is dropped.
            var result = new List<ReferenceMaterialView>();

            //ПЕРЕЧЕНЬ ИНСПЕКЦИЙ
            foreach (var x in new InspectorateDAO(new IS.DaldeNia.DAL.Common.UnitOfWork(false)).GetAllWithoutZeroInspectorate(null))
                result.Add(new ReferenceMaterialView { Inspectorate_Id = x.Id, InspectorateName = x.ShortInspectorateName, Inspectorate = x.Code, PenaltyPlan = x.PenaltyPlan, GostaxPlan = x.GostaxPlan });

            // Every query is materialised with ToList before the merge loop, so each one reaches
            // the database exactly once instead of once per inspectorate.
            var reportMediumCarByOwnerGroups = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", inspectorateId, beginDate, endDate).ToList();
            var reportMediumCarByOwnerGroupsLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", inspectorateId, beginDateBefore, endDateBefore).ToList();

            var reportPersonCreates = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportPersonCreate ({0}, {1}, {2})", inspectorateId, beginDate, endDate).ToList();
            var reportPersonCreateLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportPersonCreate ({0}, {1}, {2})", inspectorateId, beginDateBefore, endDateBefore).ToList();

            // Registration counts pass null as the start date and only the end date, so both years
            // take counts as of a single moment rather than over the period; the aliases map the
            // function's Id, CarCount and TrailerCount onto the view's properties.
            var reportCarRegistrations = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Id as Inspectorate_Id, CarCount as CarNotTrailerCount, TrailerCount as CarTrailerCount FROM dbo.fnReportCarRegistrationByInspectorate ({0}, {1}, {2})", inspectorateId, null, endDate).ToList();
            var reportCarRegistrationLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Id as Inspectorate_Id, CarCount as CarNotTrailerCount, TrailerCount as CarTrailerCount FROM dbo.fnReportCarRegistrationByInspectorate ({0}, {1}, {2})", inspectorateId, null, endDateBefore).ToList();

            // Deregistrations follow the same as-of-end-date pattern, aliased onto separate
            // properties so they don't collide with the registration counts.
            var reportCarDeregistrations = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Id as Inspectorate_Id, CarCount as CarNotTrailerDeregistrationCount, TrailerCount as CarTrailerDeregistrationCount FROM dbo.fnReportCarDeregistrationByInspectorate ({0}, {1}, {2})", inspectorateId, null, endDate).ToList();
            var reportCarDeregistrationLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Id as Inspectorate_Id, CarCount as CarNotTrailerDeregistrationCount, TrailerCount as CarTrailerDeregistrationCount FROM dbo.fnReportCarDeregistrationByInspectorate ({0}, {1}, {2})", inspectorateId, null, endDateBefore).ToList();

            // Attractions are also counted up to the end date only, with a null start date.
            var reportAttractions = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportAttraction ({0}, {1}, {2})", inspectorateId, null, endDate).ToList();
            var reportAttractionLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportAttraction ({0}, {1}, {2})", inspectorateId, null, endDateBefore).ToList();

            // New-or-old registrations and the general operation figures use the full current
            // window; their last-year counterparts run further down.
            var reportMediumCarRegistrationNewOlds = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportMediumCarRegistrationNewOld ({0}, {1}, {2})", inspectorateId, beginDate, endDate).ToList();
            // One operation row per inspectorate supplies several unrelated figures in the loop:
            // deregistrations, write-offs, violations, penalty and state-duty sums, and
            // certificate counts.
            var reportMediumOperations = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportMediumOperation ({0}, {1}, {2})", inspectorateId, beginDate, endDate).ToList();

            // Paid fines are summed per inspectorate straight from the view. BETWEEN includes both
            // ends, which is why endDate was moved to the end of its day before this point.
            var reportFinesPaidSums = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Inspectorate_Id, SUM(Paid) as FinesPaidSum from vwAdministrativeViolation where Inspectorate_Id = ISNULL({0}, Inspectorate_Id) and OperationDate BETWEEN {1} AND {2} GROUP BY Inspectorate_Id ORDER BY Inspectorate_Id", inspectorateId, beginDate, endDate).ToList();
            // The last-year sum is aliased straight to LastYearFinesPaidSum, so the loop reads
            // that property from this result and not FinesPaidSum.
            var reportLastYearFinesPaidSums = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Inspectorate_Id, SUM(Paid) as LastYearFinesPaidSum from vwAdministrativeViolation where Inspectorate_Id = ISNULL({0}, Inspectorate_Id) and OperationDate BETWEEN {1} AND {2} GROUP BY Inspectorate_Id ORDER BY Inspectorate_Id", inspectorateId, beginDateBefore, endDateBefore).ToList();

            // Last-year versions of the two current-period queries above, run with the shifted
            // bounds.
            var reportMediumCarRegistrationNewOldLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportMediumCarRegistrationNewOld ({0}, {1}, {2})", inspectorateId, beginDateBefore, endDateBefore).ToList();
            var reportMediumOperationLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportMediumOperation ({0}, {1}, {2})", inspectorateId, beginDateBefore, endDateBefore).ToList();

            // The checkup figures come split by the same three owner groups as the
            // car-by-owner-group counts.
            var reportMediumKCHs = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})", inspectorateId, beginDate, endDate).ToList();
            var reportMediumKCHLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})", inspectorateId, beginDateBefore, endDateBefore).ToList();

            // This query filters by code and returns the Inspectorate code column, not
            // Inspectorate_Id, and it can yield several rows for one inspectorate; the loop
            // therefore matches on code and adds them up.
            var reportEPGUStatementByInspectorates = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Inspectorate, ExamineeCount FROM dbo.fnGetEPGUStatementByInspectorate ({0}, {1}, {2}) order by Inspectorate", inspectorateCode, beginDate, endDate).ToList();
            var reportEPGUStatementByInspectorateLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Inspectorate, ExamineeCount FROM dbo.fnGetEPGUStatementByInspectorate ({0}, {1}, {2}) order by Inspectorate", inspectorateCode, beginDateBefore, endDateBefore).ToList();
            // Only Inspectorate_Id and WorkOnLineCount are selected, so every other property of
            // these rows stays at its default.
            var reportWorkOnLines = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Inspectorate_Id, WorkOnLineCount FROM dbo.fnReportWorkOnLine ({0}, {1}, {2})", inspectorateId, beginDate, endDate).ToList();
            var reportWorkOnLineLastYears = _unitOfWork.ExecuteQuery<ReferenceMaterialView>("SELECT Inspectorate_Id, WorkOnLineCount FROM dbo.fnReportWorkOnLine ({0}, {1}, {2})", inspectorateId, beginDateBefore, endDateBefore).ToList();

            // Received state duty is summed over payment documents joined to known payments,
            // unknown payments and their adjustments. Because of the LEFT JOINs, a missing group
            // is null, and a null comparison is never true. A row therefore counts only when at
            // least one of the known-payment group or the adjustment group is present and differs
            // from 1.
            var reportGostaxReceivedSums = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(@"SELECT Inspectorate_Id, SUM(MoneySum) as GostaxReceivedSum FROM PaymentDocumentSet pd 
                LEFT JOIN PaymentDocumentSet_KnownPayment kp (NOLOCK) ON kp.Id = pd.Id
                LEFT JOIN PaymentDocumentSet_UnknownPayment up (NOLOCK) ON up.Id = pd.Id
                LEFT JOIN AdjustmentPaymentSet ap (NOLOCK) ON ap.UnknownPayment_Id = up.Id
                LEFT JOIN PaymentGroupSet pgs on pgs.Id = kp.PaymentGroup_Id
                WHERE pd.Inspectorate_Id = ISNULL({0}, pd.Inspectorate_Id) and (kp.PaymentGroup_Id <> 1 or ap.PaymentGroup_Id <> 1) and PaymentDate BETWEEN {1} AND {2}
                GROUP BY Inspectorate_Id", inspectorateId, beginDate, endDate).ToList();
            // Same query over the shifted window. It keeps the alias GostaxReceivedSum, so the
            // loop reads that property even for the last-year value.
            var reportLastYearGostaxReceivedSums = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(@"SELECT Inspectorate_Id, SUM(MoneySum) as GostaxReceivedSum FROM PaymentDocumentSet pd 
                LEFT JOIN PaymentDocumentSet_KnownPayment kp (NOLOCK) ON kp.Id = pd.Id
                LEFT JOIN PaymentDocumentSet_UnknownPayment up (NOLOCK) ON up.Id = pd.Id
                LEFT JOIN AdjustmentPaymentSet ap (NOLOCK) ON ap.UnknownPayment_Id = up.Id
                LEFT JOIN PaymentGroupSet pgs on pgs.Id = kp.PaymentGroup_Id
                WHERE pd.Inspectorate_Id = ISNULL({0}, pd.Inspectorate_Id) and (kp.PaymentGroup_Id <> 1 or ap.PaymentGroup_Id <> 1) and PaymentDate BETWEEN {1} AND {2}
                GROUP BY Inspectorate_Id", inspectorateId, beginDateBefore, endDateBefore).ToList();

            // Each directory row is filled in place, so the list returned below is the same list
            // seeded above.
            foreach (var item in result)
            {
                // Rows are matched by Inspectorate_Id with a linear scan, and FirstOrDefault takes
                // the first match if a query returns duplicates. When no row matches, an empty
                // view is used, so every later ?? 0 produces zero instead of throwing on null.
                var reportMediumCarByOwnerGroup = reportMediumCarByOwnerGroups.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportMediumCarByOwnerGroupLastYear = reportMediumCarByOwnerGroupsLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportPersonCreate = reportPersonCreates.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportPersonCreateLastYear = reportPersonCreateLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportCarRegistration = reportCarRegistrations.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportCarRegistrationLastYear = reportCarRegistrationLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportCarDeregistration = reportCarDeregistrations.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportCarDeregistrationLastYear = reportCarDeregistrationLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportAttraction = reportAttractions.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportAttractionLastYear = reportAttractionLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportMediumCarRegistrationNewOld = reportMediumCarRegistrationNewOlds.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportMediumOperation = reportMediumOperations.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportFinesPaidSum = reportFinesPaidSums.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportLastYearFinesPaidSum = reportLastYearFinesPaidSums.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportMediumCarRegistrationNewOldLastYear = reportMediumCarRegistrationNewOldLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportMediumOperationLastYear = reportMediumOperationLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportMediumKCH = reportMediumKCHs.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportMediumKCHLastYear = reportMediumKCHLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                // Examinee rows are matched by code, not Id. DefaultIfEmpty turns no match into a
                // sequence holding one null, and Where never returns null, so the ?? fallback
                // never applies and the null check in the summing loop is what handles an
                // inspectorate without data.
                var reportEPGUStatementByInspectorate = reportEPGUStatementByInspectorates.Where(x => x.Inspectorate == item.Inspectorate).DefaultIfEmpty() ?? new List<ReferenceMaterialView>();
                var reportEPGUStatementByInspectorateLastYear = reportEPGUStatementByInspectorateLastYears.Where(x => x.Inspectorate == item.Inspectorate).DefaultIfEmpty() ?? new List<ReferenceMaterialView>();
                var reportWorkOnLine = reportWorkOnLines.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportWorkOnLineLastYear = reportWorkOnLineLastYears.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportLastYearGostaxReceivedSum = reportLastYearGostaxReceivedSums.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var reportGostaxReceivedSum = reportGostaxReceivedSums.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                // Every figure from here on is copied with ?? 0, so the report shows zero for any
                // inspectorate or column the source left empty.
                item.CarsApkCount = reportMediumCarByOwnerGroup.CarsApkCount ?? 0;
                item.CarsJuridicalCount = reportMediumCarByOwnerGroup.CarsJuridicalCount ?? 0;
                item.CarsPhysicalCount = reportMediumCarByOwnerGroup.CarsPhysicalCount ?? 0;
                item.CarsLastYearApkCount = reportMediumCarByOwnerGroupLastYear.CarsApkCount ?? 0;
                item.CarsLastYearJuridicalCount = reportMediumCarByOwnerGroupLastYear.CarsJuridicalCount ?? 0;
                item.CarsLastYearPhysicalCount = reportMediumCarByOwnerGroupLastYear.CarsPhysicalCount ?? 0;
                item.PhysicalCount = reportPersonCreate.PhysicalCount ?? 0;
                item.JuridicalCount = reportPersonCreate.JuridicalCount ?? 0;
                item.LastYearPhysicalCount = reportPersonCreateLastYear.PhysicalCount ?? 0;
                item.LastYearJuridicalCount = reportPersonCreateLastYear.JuridicalCount ?? 0;
                // These are the as-of-end-date counts from the registration query, not counts for
                // the period.
                item.CarNotTrailerCount = reportCarRegistration.CarNotTrailerCount ?? 0;
                item.CarTrailerCount = reportCarRegistration.CarTrailerCount ?? 0;
                item.LastYearCarNotTrailerCount = reportCarRegistrationLastYear.CarNotTrailerCount ?? 0;
                item.LastYearCarTrailerCount = reportCarRegistrationLastYear.CarTrailerCount ?? 0;
                item.CarNotTrailerDeregistrationCount = reportCarDeregistration.CarNotTrailerDeregistrationCount ?? 0;
                item.CarTrailerDeregistrationCount = reportCarDeregistration.CarTrailerDeregistrationCount ?? 0;
                item.LastYearCarNotTrailerDeregistrationCount = reportCarDeregistrationLastYear.CarNotTrailerDeregistrationCount ?? 0;
                item.LastYearCarTrailerDeregistrationCount = reportCarDeregistrationLastYear.CarTrailerDeregistrationCount ?? 0;
                item.RegistrationNewCount = reportMediumCarRegistrationNewOld.RegistrationNewCount ?? 0;
                item.RegistrationOldCount = reportMediumCarRegistrationNewOld.RegistrationOldCount ?? 0;
                // Deregistrations and write-offs come from the operation result, not from the
                // deregistration query, whose values fill the separate DeregistrationCount
                // properties above.
                item.DeregistrationCount = reportMediumOperation.DeregistrationCount ?? 0;
                item.WriteOffCount = reportMediumOperation.WriteOffCount ?? 0;
                item.LastYearRegistrationNewCount = reportMediumCarRegistrationNewOldLastYear.RegistrationNewCount ?? 0;
                item.LastYearRegistrationOldCount = reportMediumCarRegistrationNewOldLastYear.RegistrationOldCount ?? 0;
                item.LastYearDeregistrationCount = reportMediumOperationLastYear.DeregistrationCount ?? 0;
                item.LastYearWriteOffCount = reportMediumOperationLastYear.WriteOffCount ?? 0;
                item.AttractionsTotalCount = reportAttraction.AttractionsTotalCount ?? 0;
                item.LastYearAttractionsTotalCount = reportAttractionLastYear.AttractionsTotalCount ?? 0;
                // The checkup result feeds three owner-group counts for each period, in the same
                // order as the car counts at the top of the loop.
                item.CheckupDoneApkCount = reportMediumKCH.CheckupDoneApkCount ?? 0;
                item.CheckupDoneJuridicalCount = reportMediumKCH.CheckupDoneJuridicalCount ?? 0;
                item.CheckupDonePhysicalCount = reportMediumKCH.CheckupDonePhysicalCount ?? 0;
                item.LastYearCheckupDoneApkCount = reportMediumKCHLastYear.CheckupDoneApkCount ?? 0;
                item.LastYearCheckupDoneJuridicalCount = reportMediumKCHLastYear.CheckupDoneJuridicalCount ?? 0;
                item.LastYearCheckupDonePhysicalCount = reportMediumKCHLastYear.CheckupDonePhysicalCount ?? 0;
                // Violation counts and the penalty and state-duty sums reuse the operation rows
                // already looked up, so they share that lookup's zero fallback.
                item.AdministrativeViolationCount = reportMediumOperation.AdministrativeViolationCount ?? 0;
                item.LastYearAdministrativeViolationCount = reportMediumOperationLastYear.AdministrativeViolationCount ?? 0;
                item.PenaltySum = reportMediumOperation.PenaltySum ?? 0;
                item.GostaxSum = reportMediumOperation.GostaxSum ?? 0;
                item.LastYearPenaltySum = reportMediumOperationLastYear.PenaltySum ?? 0;
                item.LastYearGostaxSum = reportMediumOperationLastYear.GostaxSum ?? 0;
                // Paid fines come from the inline view query and stay separate from PenaltySum,
                // which comes from the operation function.
                item.FinesPaidSum = reportFinesPaidSum.FinesPaidSum ?? 0;
                item.LastYearFinesPaidSum = reportLastYearFinesPaidSum.LastYearFinesPaidSum ?? 0;
                item.GostaxReceivedSum = reportGostaxReceivedSum.GostaxReceivedSum ?? 0;
                // The property name differs from the target here because the last-year query kept
                // the current-period alias.
                item.LastYearGostaxReceivedSum = reportLastYearGostaxReceivedSum.GostaxReceivedSum ?? 0;
                // Reset before adding, then sum every matched row, skipping the single null that
                // DefaultIfEmpty inserts. For example, two rows with 3 and 5 give 8, and no rows
                // give 0.
                item.ExamineeCount = 0;
                foreach (var k in reportEPGUStatementByInspectorate)
                    if (k != null) item.ExamineeCount += k.ExamineeCount;
                // Same summing for the shifted window, again started from zero so no earlier value
                // carries into the total.
                item.LastYearExamineeCount = 0;
                foreach (var k in reportEPGUStatementByInspectorateLastYear)
                    if (k != null) item.LastYearExamineeCount += k.ExamineeCount;
                // Certificate issue and change counts come from the operation rows for both
                // periods.
                item.CertificateCount = reportMediumOperation.CertificateCount ?? 0;
                item.CertificateChangeCount = reportMediumOperation.CertificateChangeCount ?? 0;
                item.LastYearCertificateCount = reportMediumOperationLastYear.CertificateCount ?? 0;
                item.LastYearCertificateChangeCount = reportMediumOperationLastYear.CertificateChangeCount ?? 0;
                // Work-on-line counts use the Id match like most figures, unlike the examinee
                // counts above.
                item.WorkOnLineCount = reportWorkOnLine.WorkOnLineCount ?? 0;
                item.LastYearWorkOnLineCount = reportWorkOnLineLastYear.WorkOnLineCount ?? 0;
                // These two certificate figures are filled only for the current period; no
                // last-year values are set for them.
                item.CertificateNationalCount = reportMediumOperation.CertificateNationalCount ?? 0;
                item.CertificateChangeInTimeCount = reportMediumOperation.CertificateChangeInTimeCount ?? 0;
            }

            // Rows come back in the order given by the inspectorate directory, one per
            // inspectorate that directory returned, whatever the filter.
            return result;
        }

    }
}
