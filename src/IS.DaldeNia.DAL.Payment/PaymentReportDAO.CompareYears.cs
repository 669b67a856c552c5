/*
 * Builds a year-over-year comparison table per inspectorate of a region, as a two-dimensional
 * object array. Aggregate counts come from one query function run once for the requested period
 * and once for the same period a year earlier. Operation sums come from two
 * ReportOperationConsolidated calls per inspectorate. Each metric fills three adjacent columns:
 * last year, current year, and current minus last.
 */
using System;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Domain.Payment.Views;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public partial class PaymentReportDAO : AbstractDAO
    {
        /// <summary>
        /// Returns one row per inspectorate from GetAllWithoutZeroInspectorate, in that call's
        /// order, with 31 columns. An empty inspectorate list yields a zero-row array.
        /// </summary>
        public object[,] GetConsolidationReportCompareYears(
            DateTime beginDate, DateTime endDate, byte regionCode)
        {
            // The bounds are normalized through DateHelper before use, so the time of day on the
            // incoming dates does not affect the result.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);

            // The comparison window is the same calendar span moved back one year with
            // AddYears(-1). A 29 February bound becomes 28 February in the earlier year.
            var begindateLastYear = DateHelper.StartOfDay(beginDate).AddYears(-1);
            var enddateLastYear = DateHelper.EndOfDay(endDate).AddYears(-1);

            // These inspectorates set the rows and their order. Inspectorates found only in the
            // query results get no row.
            var inspectorates =  new InspectorateDAO(this._unitOfWork).GetAllWithoutZeroInspectorate(regionCode);
            // Both lists are materialized with ToList, so the loop below searches them in memory.
            // SingleOrDefault there throws if a list holds two rows with the same Id.
            var listCurrent = _unitOfWork.ExecuteQuery<ConsolidatedReportAnalisationCarView>($"SELECT * FROM {fnNameGetConsolidationReportCompareYears} ({{0}}, {{1}})",
                beginDate, endDate, new DateTime(endDate.Year,12,31)).ToList();
            var listPrevious = _unitOfWork.ExecuteQuery<ConsolidatedReportAnalisationCarView>($"SELECT * FROM {fnNameGetConsolidationReportCompareYears} ({{0}}, {{1}})",
                begindateLastYear, enddateLastYear, new DateTime(enddateLastYear.Year, 12, 31)).ToList();

            // Column 0 is a 1-based row number and column 1 is the short name. Columns 2 to 28
            // hold nine (previous, current, difference) triples. Columns 29 and 30 hold previous
            // and current TotalCount36, with no difference column.
            object[,] result = new object[inspectorates.Count,31];
            int i = 0;
            foreach (var inspectorate in inspectorates)
            {
                // i is the zero-based row index and is advanced at the end of each pass.
                result[i, 0] = i + 1;
                result[i, 1] = inspectorate.ShortInspectorateName;
                // An inspectorate with no row in a list is reported as 0 rather than left null.
                // The difference columns depend on this.
                result[i, 2] = listPrevious.SingleOrDefault(x => x.Id == inspectorate.Id) != null ? listPrevious.SingleOrDefault(x => x.Id == inspectorate.Id).TotalCount : 0;
                result[i, 3] = listCurrent.SingleOrDefault(x => x.Id == inspectorate.Id) != null ? listCurrent.SingleOrDefault(x => x.Id == inspectorate.Id).TotalCount : 0;
                // Both cells are boxed values, so they are converted to decimal before
                // subtracting. For example, previous 120 and current 150 give 30, and previous 40
                // with no current row gives -40.
                result[i, 4] = Convert.ToDecimal(result[i, 3]) - Convert.ToDecimal(result[i, 2]);
                result[i, 5] = listPrevious.SingleOrDefault(x => x.Id == inspectorate.Id) != null ? listPrevious.SingleOrDefault(x => x.Id == inspectorate.Id).RegistrationCount : 0;
                result[i, 6] = listCurrent.SingleOrDefault(x => x.Id == inspectorate.Id) != null ? listCurrent.SingleOrDefault(x => x.Id == inspectorate.Id).RegistrationCount : 0;
                result[i, 7] = Convert.ToDecimal(result[i, 6]) - Convert.ToDecimal(result[i, 5]);
                result[i, 8] = listPrevious.SingleOrDefault(x => x.Id == inspectorate.Id) != null ? listPrevious.SingleOrDefault(x => x.Id == inspectorate.Id).CheckupCount : 0;
                result[i, 9] = listCurrent.SingleOrDefault(x => x.Id == inspectorate.Id) != null ? listCurrent.SingleOrDefault(x => x.Id == inspectorate.Id).CheckupCount : 0;
                result[i, 10] = Convert.ToDecimal(result[i, 9]) - Convert.ToDecimal(result[i, 8]);

                // Per-inspectorate detail rows for each period, queried separately for each
                // inspectorate.
                var reportLastYear = ReportOperationConsolidated(inspectorate.Id, begindateLastYear, enddateLastYear);
                var reportCurrent = ReportOperationConsolidated(inspectorate.Id, beginDate, endDate);
                // Takes the numbered rows of every group except 4 and 8. Groups 4 and 8 contribute
                // only their row 0. The same filter is applied to OperationSum, Tax and GosTax, so
                // those three columns cover the same rows.
                result[i, 11] = reportLastYear.Where(x => x.RowNumber != 0 && !(x.GroupNumber == 4 || x.GroupNumber == 8) 
                                                    || x.RowNumber == 0 && (x.GroupNumber == 4 || x.GroupNumber == 8)).Sum(x => x.OperationSum);
                result[i, 12] = reportCurrent.Where(x => x.RowNumber != 0 && !(x.GroupNumber == 4 || x.GroupNumber == 8)
                                                    || x.RowNumber == 0 && (x.GroupNumber == 4 || x.GroupNumber == 8)).Sum(x => x.OperationSum);
                result[i, 13] = Convert.ToDecimal(result[i, 12]) - Convert.ToDecimal(result[i, 11]);
                result[i, 14] = reportLastYear.Where(x => x.RowNumber != 0 && !(x.GroupNumber == 4 || x.GroupNumber == 8)
                                                    || x.RowNumber == 0 && (x.GroupNumber == 4 || x.GroupNumber == 8)).Sum(x => x.Tax);
                result[i, 15] = reportCurrent.Where(x => x.RowNumber != 0 && !(x.GroupNumber == 4 || x.GroupNumber == 8)
                                                    || x.RowNumber == 0 && (x.GroupNumber == 4 || x.GroupNumber == 8)).Sum(x => x.Tax);
                result[i, 16] = Convert.ToDecimal(result[i, 15]) - Convert.ToDecimal(result[i, 14]);
                result[i, 17] = reportLastYear.Where(x => x.RowNumber != 0 && !(x.GroupNumber == 4 || x.GroupNumber == 8)
                                                    || x.RowNumber == 0 && (x.GroupNumber == 4 || x.GroupNumber == 8)).Sum(x => x.GosTax);
                result[i, 18] = reportCurrent.Where(x => x.RowNumber != 0 && !(x.GroupNumber == 4 || x.GroupNumber == 8)
                                                    || x.RowNumber == 0 && (x.GroupNumber == 4 || x.GroupNumber == 8)).Sum(x => x.GosTax);
                result[i, 19] = Convert.ToDecimal(result[i, 18]) - Convert.ToDecimal(result[i, 17]);
                // Penalty uses the same filter, except that group 11 counts only rows 1 to 5 and
                // 21. Group 11's row 0 is left out.
                result[i, 20] = reportLastYear.Where(x => x.RowNumber != 0 && !(x.GroupNumber == 4 || x.GroupNumber == 8 || x.GroupNumber == 11)
                                                    || x.RowNumber == 0 && (x.GroupNumber == 4 || x.GroupNumber == 8) 
                                                    || x.GroupNumber == 11 && (x.RowNumber == 1 || x.RowNumber == 2 || x.RowNumber == 3 || x.RowNumber == 4 || x.RowNumber == 5 || x.RowNumber == 21)).Sum(x => x.Penalty);
                result[i, 21] = reportCurrent.Where(x => x.RowNumber != 0 && !(x.GroupNumber == 4 || x.GroupNumber == 8 || x.GroupNumber == 11)
                                                    || x.RowNumber == 0 && (x.GroupNumber == 4 || x.GroupNumber == 8)
                                                    || x.GroupNumber == 11 && (x.RowNumber == 1 || x.RowNumber == 2 || x.RowNumber == 3 || x.RowNumber == 4 || x.RowNumber == 5 || x.RowNumber == 21)).Sum(x => x.Penalty);
                result[i, 22] = Convert.ToDecimal(result[i, 21]) - Convert.ToDecimal(result[i, 20]);
                // Counts operations only in group 11 rows 1 to 5 and 21, the same rows that
                // contribute to the penalty columns.
                result[i, 23] = reportLastYear.Where(x => x.GroupNumber == 11 && (x.RowNumber == 1 || x.RowNumber == 2 || x.RowNumber == 3 || x.RowNumber == 4 || x.RowNumber == 5 || x.RowNumber == 21)).Sum(x => x.OperationCount);
                result[i, 24] = reportCurrent.Where(x => x.GroupNumber == 11 && (x.RowNumber == 1 || x.RowNumber == 2 || x.RowNumber == 3 || x.RowNumber == 4 || x.RowNumber == 5 || x.RowNumber == 21)).Sum(x => x.OperationCount);
                result[i, 25] = Convert.ToDecimal(result[i, 24]) - Convert.ToDecimal(result[i, 23]);
                // Counts operations in rows 1 and 2 of groups 6 and 7 plus row 0 of group 8.
                result[i, 26] = reportLastYear.Where(x => x.GroupNumber == 6 && x.RowNumber == 1
                                                    || x.GroupNumber == 7 && x.RowNumber == 1
                                                    || x.GroupNumber == 6 && x.RowNumber == 2
                                                    || x.GroupNumber == 7 && x.RowNumber == 2
                                                    || x.GroupNumber == 8 && x.RowNumber == 0).Sum(x => x.OperationCount);
                result[i, 27] = reportCurrent.Where(x => x.GroupNumber == 6 && x.RowNumber == 1
                                                    || x.GroupNumber == 7 && x.RowNumber == 1
                                                    || x.GroupNumber == 6 && x.RowNumber == 2
                                                    || x.GroupNumber == 7 && x.RowNumber == 2
                                                    || x.GroupNumber == 8 && x.RowNumber == 0).Sum(x => x.OperationCount);
                result[i, 28] = Convert.ToDecimal(result[i, 27]) - Convert.ToDecimal(result[i, 26]);
                // TotalCount36 comes from the query-function lists, not from the detail report.
                result[i, 29] = listPrevious.SingleOrDefault(x => x.Id == inspectorate.Id) != null ? listPrevious.SingleOrDefault(x => x.Id == inspectorate.Id).TotalCount36 : 0;
                result[i, 30] = listCurrent.SingleOrDefault(x => x.Id == inspectorate.Id) != null ? listCurrent.SingleOrDefault(x => x.Id == inspectorate.Id).TotalCount36 : 0;
                i++;
            }

            // Rows are in inspectorate order, and there is no totals row.
            return result;
        }
    }
}
