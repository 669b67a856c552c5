/*
 * Builds a per-inspectorate comparison report: each row holds current-period counts and sums next
 * to the same figures for the period one year earlier. The rows come from the inspectorate list,
 * which is the only step filtered by region. It then runs a series of table-valued SQL functions
 * through the shared unit of work, each once for the current window and once for the shifted
 * window, keeping the results in memory. A final pass copies each function's columns into the
 * matching inspectorate row by Inspectorate_Id, and turns missing rows and nulls into zero.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using DateHelper = IS.DaldeNia.Platform.Common.DateHelper;

namespace IS.DaldeNia.DAL.Payment
{
    public partial class PaymentReportDAO : AbstractDAO
    {
        /// <summary>
        /// Returns one ReferenceMaterialView per inspectorate, in the order the inspectorate query
        /// returns them. The view type carries both plan figures and every counter, so the function
        /// results below are read into the same type and then copied across. A null regionCode is
        /// passed on as is to the inspectorate lookup.
        /// </summary>
        public List<ReferenceMaterialView> ReportReferenceMaterial(System.DateTime beginDate, System.DateTime endDate, byte? regionCode = null)
        {
            // The bounds pass through DateHelper before the one-year shift, so the last-year
            // bounds inherit the same adjustment and both windows cover matching spans.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);
            // DateTime.AddYears keeps the time of day, and a leap-day bound moves to the last day
            // of February in the prior year. Both windows therefore stay aligned except around
            // leap days.
            var lastYearBeginDate = beginDate.AddYears(-1);
            var lastYearEndDate = endDate.AddYears(-1);
            

            // The result list is seeded only from inspectorates. A function row whose
            // Inspectorate_Id is not in this list is never copied into the report, so the region
            // filter applied here is what limits the output.
            var result = new List<ReferenceMaterialView>();
            // The inspectorate lookup runs on its own new UnitOfWork rather than on _unitOfWork.
            // regionCode reaches only this call, while every function query below gets null as its
            // first argument.
            var inspectorates = new InspectorateDAO(new Common.UnitOfWork(false)).GetAllWithoutZeroInspectorate(regionCode);
            foreach (var item in inspectorates)
            {
                // Only identity, name and the two plan figures are set here. All counters are
                // filled in the merge loop further down.
                result.Add(new ReferenceMaterialView()
                           {
                               Inspectorate_Id = item.Id,
                               InspectorateName = item.ShortInspectorateName,
                               PenaltyPlan = item.PenaltyPlan,
                               GostaxPlan = item.GostaxPlan
                           });
            }
            // Current-window query. The three placeholders receive null, beginDate and endDate in
            // that order. The rows are materialized with ToList, so the many lookups in the loop
            // scan an in-memory list instead of re-running the query.
            var carsByOwnerGroupResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                    "SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})",
                    null, beginDate, endDate).ToList();

            // Same function as above over the shifted window. Its columns land in the CarsLastYear
            // properties instead of the current ones.
            var lastYearCarsByOwnerGroupResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                  "SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})",
                                  null, lastYearBeginDate, lastYearEndDate).ToList();

            // Supplies the PhysicalCount and JuridicalCount columns for the current window. The
            // next query supplies the same columns for the last-year window.
            var physicalLegalResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                   "SELECT * FROM dbo.fnReportPersonCreate ({0}, {1}, {2})",
                   null, beginDate, endDate).ToList();

            var lastYearPhysicalLegalResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                     "SELECT * FROM dbo.fnReportPersonCreate ({0}, {1}, {2})",
                                     null, lastYearBeginDate, lastYearEndDate).ToList();


            // Unlike the range queries, this function gets null for both the first and second
            // arguments and only the end bound. Its figures therefore depend on endDate alone and
            // not on beginDate. The aliases rename Id, CarCount and TrailerCount so they bind to
            // Inspectorate_Id and the car/trailer registration properties.
            var carResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                            "SELECT Id as Inspectorate_Id, CarCount as CarNotTrailerCount, TrailerCount as CarTrailerCount FROM dbo.fnReportCarRegistrationByInspectorate ({0}, {1}, {2})",
                                                            null, null, endDate).ToList();

            var lastYearCarResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                           "SELECT Id as Inspectorate_Id, CarCount as CarNotTrailerCount, TrailerCount as CarTrailerCount FROM dbo.fnReportCarRegistrationByInspectorate ({0}, {1}, {2})",
                                                           null, null, lastYearEndDate).ToList();


            // Reads the same Id, CarCount and TrailerCount column names as the registration
            // function, but aliases them to the deregistration properties, so the two results
            // never overwrite each other's fields. Like the registration query, it uses only the
            // end bound.
            var deregistrationResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                           "SELECT Id as Inspectorate_Id, CarCount as CarNotTrailerDeregistrationCount, TrailerCount as CarTrailerDeregistrationCount FROM dbo.fnReportCarDeregistrationByInspectorate ({0}, {1}, {2})",
                                                           null, null, endDate).ToList();

            var lastYearderegistrationResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                           "SELECT Id as Inspectorate_Id, CarCount as CarNotTrailerDeregistrationCount, TrailerCount as CarTrailerDeregistrationCount FROM dbo.fnReportCarDeregistrationByInspectorate ({0}, {1}, {2})",
                                                          null, null, lastYearEndDate).ToList();

            // Also called with only the end bound, so the attraction totals change with endDate
            // but not with beginDate.
            var attractionResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                    "SELECT * FROM dbo.fnReportAttraction ({0}, {1}, {2})",
                                                    null, null, endDate
                                                    ).ToList();
            var lastYearAttractionResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                    "SELECT * FROM dbo.fnReportAttraction ({0}, {1}, {2})",
                                                    null, null, lastYearEndDate
                                                    ).ToList();

            // Range query for the RegistrationNewCount and RegistrationOldCount columns. Its
            // last-year counterpart is issued a few statements later.
            var registrationResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                            "SELECT * FROM dbo.fnReportMediumCarRegistrationNewOld ({0}, {1}, {2})",
                                                            null, beginDate, endDate).ToList();

            // A single function returns many columns here: deregistration, write-off,
            // administrative violation, penalty and state-duty sums, and certificate counts. The
            // merge loop reads all of them from this one result row.
            var operationResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                            "SELECT * FROM dbo.fnReportMediumOperation ({0}, {1}, {2})",
                            null, beginDate, endDate).ToList();

            var lastYearRegistrationResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                            "SELECT * FROM dbo.fnReportMediumCarRegistrationNewOld ({0}, {1}, {2})",
                                                            null, lastYearBeginDate, lastYearEndDate).ToList();

            var lastYearOperationResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                            "SELECT * FROM dbo.fnReportMediumOperation ({0}, {1}, {2})",
                            null, lastYearBeginDate, lastYearEndDate).ToList();

            // Check-up counts split into the Apk, Juridical and Physical columns for both windows.
            var checkupDoneResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                            "SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})",
                            null, beginDate, endDate).ToList();

            var checkupDoneLastYearResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                            "SELECT * FROM dbo.fnReportMediumKCH ({0}, {1}, {2})",
                            null, lastYearBeginDate, lastYearEndDate).ToList();

            // Only Inspectorate_Id and ExamineeCount are selected, so every other property on
            // these rows keeps its default value.
            var examinResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                   "SELECT Inspectorate_Id, ExamineeCount FROM dbo.fnGetExamineeExamByInspectorate ({0}, {1}, {2})",
                                                   null, beginDate, endDate).ToList();

            var lastYearExaminResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                   "SELECT Inspectorate_Id, ExamineeCount FROM dbo.fnGetExamineeExamByInspectorate ({0}, {1}, {2})",
                                                   null, lastYearBeginDate, lastYearEndDate).ToList();

            // Selects only Inspectorate_Id and WorkOnLineCount, for the current and the shifted
            // window.
            var workOnLineResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                   "SELECT Inspectorate_Id, WorkOnLineCount FROM dbo.fnReportWorkOnLine ({0}, {1}, {2})",
                                                   null, beginDate, endDate).ToList();

            var lastYearWorkOnLineResult = _unitOfWork.ExecuteQuery<ReferenceMaterialView>(
                                                   "SELECT Inspectorate_Id, WorkOnLineCount FROM dbo.fnReportWorkOnLine ({0}, {1}, {2})",
                                                   null, lastYearBeginDate, lastYearEndDate).ToList();



            // Each inspectorate row is filled in place. For every result list it searches linearly
            // for a row with the same Inspectorate_Id, so the cost grows with the number of
            // inspectorates times the rows returned.
            foreach (var item in result)
            {
                
                // FirstOrDefault takes only the first matching row, so any later duplicates for
                // the same inspectorate are ignored. When nothing matches, a fresh empty view
                // stands in, and its unset properties fall through to the zero defaults below.
                var carsByOwnerGroupResultItem = carsByOwnerGroupResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearCarsByOwnerGroupResultItem = lastYearCarsByOwnerGroupResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var physicalLegalResultItem = physicalLegalResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearPhysicalLegalResultItem = lastYearPhysicalLegalResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                
                // The registration, deregistration and attraction lookups use the snapshot lists
                // that were built from endDate or lastYearEndDate only.
                var newCarResult = carResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearCarResultItem = lastYearCarResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                
                var newDeregistrationResult =  deregistrationResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearDeregistrationResultItem =   lastYearderegistrationResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var attractionResultItem = attractionResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearAttractionResultItem = lastYearAttractionResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                
                var registrationResultItem = registrationResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearRegistrationResultItem = lastYearRegistrationResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var operationResultItem = operationResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearOperationResultItem = lastYearOperationResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var checkupDoneResultItem = checkupDoneResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var checkupDoneLastYearResultItem = checkupDoneLastYearResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var examinResultItem = examinResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearExaminItem = lastYearExaminResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
               
                var workOnLineResultItem = workOnLineResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();
                var lastYearWorkOnLineItem = lastYearWorkOnLineResult.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReferenceMaterialView();

                // Every assignment uses ?? 0, so a missing inspectorate row and a NULL column both
                // show up as 0. The report cannot tell the two apart from a real zero.
                item.CarsApkCount = carsByOwnerGroupResultItem.CarsApkCount ?? 0;
                item.CarsJuridicalCount = carsByOwnerGroupResultItem.CarsJuridicalCount ?? 0;
                item.CarsPhysicalCount = carsByOwnerGroupResultItem.CarsPhysicalCount ?? 0;

                item.CarsLastYearApkCount = lastYearCarsByOwnerGroupResultItem.CarsApkCount ?? 0;
                item.CarsLastYearJuridicalCount = lastYearCarsByOwnerGroupResultItem.CarsJuridicalCount ?? 0;
                item.CarsLastYearPhysicalCount = lastYearCarsByOwnerGroupResultItem.CarsPhysicalCount ?? 0;

                item.PhysicalCount = physicalLegalResultItem.PhysicalCount ?? 0;
                item.JuridicalCount = physicalLegalResultItem.JuridicalCount ?? 0;

                item.LastYearPhysicalCount = lastYearPhysicalLegalResultItem.PhysicalCount ?? 0;
                item.LastYearJuridicalCount = lastYearPhysicalLegalResultItem.JuridicalCount ?? 0;

                // Reads the CarNotTrailerCount and CarTrailerCount values that came from the
                // aliased CarCount and TrailerCount columns of the registration function.
                item.CarNotTrailerCount = newCarResult.CarNotTrailerCount ?? 0;
                item.CarTrailerCount = newCarResult.CarTrailerCount ?? 0;

                item.LastYearCarNotTrailerCount = lastYearCarResultItem.CarNotTrailerCount ?? 0;
                item.LastYearCarTrailerCount = lastYearCarResultItem.CarTrailerCount ?? 0;

                item.CarNotTrailerDeregistrationCount = newDeregistrationResult.CarNotTrailerDeregistrationCount ?? 0;
                item.CarTrailerDeregistrationCount = newDeregistrationResult.CarTrailerDeregistrationCount ?? 0;

                item.LastYearCarNotTrailerDeregistrationCount = lastYearDeregistrationResultItem.CarNotTrailerDeregistrationCount ?? 0;
                item.LastYearCarTrailerDeregistrationCount = lastYearDeregistrationResultItem.CarTrailerDeregistrationCount ?? 0;

                item.RegistrationNewCount = registrationResultItem.RegistrationNewCount ?? 0;
                item.RegistrationOldCount = registrationResultItem.RegistrationOldCount ?? 0;

                // operationResultItem feeds DeregistrationCount and WriteOffCount here and several
                // more fields below. If its row is missing, all of those fields become 0 together.
                item.DeregistrationCount = operationResultItem.DeregistrationCount ?? 0;
                item.WriteOffCount = operationResultItem.WriteOffCount ?? 0;

                item.LastYearRegistrationNewCount = lastYearRegistrationResultItem.RegistrationNewCount ?? 0;
                item.LastYearRegistrationOldCount = lastYearRegistrationResultItem.RegistrationOldCount ?? 0;

                item.LastYearDeregistrationCount = lastYearOperationResultItem.DeregistrationCount ?? 0;
                item.LastYearWriteOffCount = lastYearOperationResultItem.WriteOffCount ?? 0;

                item.AttractionsTotalCount = attractionResultItem.AttractionsTotalCount ?? 0;
                item.LastYearAttractionsTotalCount = lastYearAttractionResultItem.AttractionsTotalCount ?? 0;

                item.CheckupDoneApkCount = checkupDoneResultItem.CheckupDoneApkCount ?? 0;
                item.CheckupDoneJuridicalCount = checkupDoneResultItem.CheckupDoneJuridicalCount ?? 0;
                item.CheckupDonePhysicalCount = checkupDoneResultItem.CheckupDonePhysicalCount ?? 0;

                item.LastYearCheckupDoneApkCount = checkupDoneLastYearResultItem.CheckupDoneApkCount ?? 0;
                item.LastYearCheckupDoneJuridicalCount = checkupDoneLastYearResultItem.CheckupDoneJuridicalCount ?? 0;
                item.LastYearCheckupDonePhysicalCount = checkupDoneLastYearResultItem.CheckupDonePhysicalCount ?? 0;

                // Administrative violations come from the operation function and not from a
                // separate query, just like the penalty, duty and certificate figures.
                item.AdministrativeViolationCount = operationResultItem.AdministrativeViolationCount ?? 0;
                item.LastYearAdministrativeViolationCount = lastYearOperationResultItem.AdministrativeViolationCount ?? 0;

                // These sums are assigned from the same nullable-or-zero pattern as the counts. An
                // inspectorate with no operation row reports 0 against its PenaltyPlan and
                // GostaxPlan.
                item.PenaltySum = operationResultItem.PenaltySum ?? 0;
                item.GostaxSum = operationResultItem.GostaxSum ?? 0;
                item.LastYearPenaltySum = lastYearOperationResultItem.PenaltySum ?? 0;
                item.LastYearGostaxSum = lastYearOperationResultItem.GostaxSum ?? 0;

                item.ExamineeCount = examinResultItem.ExamineeCount ?? 0;
                item.LastYearExamineeCount = lastYearExaminItem.ExamineeCount ?? 0;

                // Certificate and certificate-change counts are taken for both windows from the
                // two operation result rows.
                item.CertificateCount = operationResultItem.CertificateCount ?? 0;
                item.CertificateChangeCount = operationResultItem.CertificateChangeCount ?? 0;
                item.LastYearCertificateCount = lastYearOperationResultItem.CertificateCount ?? 0;
                item.LastYearCertificateChangeCount = lastYearOperationResultItem.CertificateChangeCount ?? 0;

                item.WorkOnLineCount = workOnLineResultItem.WorkOnLineCount ?? 0;
                item.LastYearWorkOnLineCount = lastYearWorkOnLineItem.WorkOnLineCount ?? 0;

                // The national and change-in-time certificate counts are filled only for the
                // current window. No last-year values are assigned for them here.
                item.CertificateNationalCount = operationResultItem.CertificateNationalCount ?? 0;

                item.CertificateChangeInTimeCount = operationResultItem.CertificateChangeInTimeCount ?? 0;
            }
            // The same list that was seeded from inspectorates is returned, now with every counter
            // set to a value or to 0.
            return result;
        }
    }
    
}
