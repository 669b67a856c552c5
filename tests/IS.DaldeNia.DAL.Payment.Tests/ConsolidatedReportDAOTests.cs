/*
 * Checks the consolidated reports of PaymentReportDAO by writing rows straight into the report
 * tables and comparing the DAO's results with sums worked out from those rows. xUnit builds a new
 * instance for every test, so the constructor's four inspectorates and Current.RegionCode 89 are
 * set up fresh each time. Rows go in through Row, or through Rows.ExecuteQuery when a table has no
 * Inspectorate_Id/OperationDate pair or needs several rows at once.
 */
using System;
using System.Linq;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.DAL.Payment.Tests
{
    /// <summary>
    /// Consolidated reports over two inspectorates of region 89 (and one of region 36, and the Code 0 one), this year beside last year.
    /// </summary>
    public class ConsolidatedReportDAOTests : Database
    {
        /// <summary>
        /// The period is March 2026. ThisYear falls inside it, and LastYear is the same day one
        /// year earlier, so a value can be shown to land in a this-year column or a last-year
        /// column.
        /// </summary>
        private static readonly DateTime Begin = new DateTime(2026, 3, 1), End = new DateTime(2026, 3, 31), ThisYear = new DateTime(2026, 3, 15), LastYear = new DateTime(2025, 3, 15);

        /// <summary>
        /// The DAO has its own unit of work with autoCommit off, separate from the one the rows are
        /// written through.
        /// </summary>
        private readonly PaymentReportDAO dao = new PaymentReportDAO(new UnitOfWork(false));
        private readonly Inspectorate a, b, c, zero;

        public ConsolidatedReportDAOTests()
        {
            a = Add(new Inspectorate { Code = 1, ShortInspectorateName = "А", RegionCode = 89, PenaltyPlan = 1000m, GostaxPlan = 500m });
            b = Add(new Inspectorate { Code = 2, ShortInspectorateName = "Б", RegionCode = 89 });
            c = Add(new Inspectorate { Code = 3, ShortInspectorateName = "В", RegionCode = 36 });
            zero = Add(new Inspectorate { Code = 0, ShortInspectorateName = "Все", RegionCode = 89 });
            Current.RegionCode = 89;
        }

        private void Row(string table, long inspectorate, DateTime date, string columns, params object[] values)
        {
            // Placeholders start at {2} because {0} and {1} are taken by the inspectorate and the
            // date. For example, two values give "{2}, {3}".
            var placeholders = string.Join(", ", values.Select((x, i) => "{" + (i + 2) + "}"));
            Rows.ExecuteQuery<int>("INSERT INTO " + table + " (Inspectorate_Id, OperationDate, " + columns + ") VALUES ({0}, {1}, " + placeholders + ")",
                new object[] { inspectorate, date }.Concat(values).ToArray());
        }

        [Fact]
        public void ConsolidatedMedium()
        {
            // For A this year, CarsApkCount is expected to be 1 + 1 = 2. The single last-year row
            // is expected to give CarsLastYearCount 5 + 1 = 6, which is its APK and physical
            // counts added together.
            Row("ReportMediumCarByOwnerGroupSet", a.Id, ThisYear, "CarsApkCount, CarsPhysicalCount", 1, 2);
            Row("ReportMediumCarByOwnerGroupSet", a.Id, ThisYear, "CarsApkCount, CarsPhysicalCount", 1, 0);
            Row("ReportMediumCarByOwnerGroupSet", a.Id, LastYear, "CarsApkCount, CarsPhysicalCount", 5, 1);
            Row("ReportMediumCarRegistrationNewOldSet", a.Id, ThisYear, "RegistrationNewCount, RegistrationOldCount", 3, 4);
            Row("ReportMediumOperationSet", a.Id, LastYear, "DeregistrationCount, WriteOffCount, CertificateCount", 1, 2, 3);
            Row("ReportMediumOperationSet", a.Id, ThisYear, "PenaltySum, CertificateCount", 12.5m, 6);
            Row("ReportMediumKCHSet", a.Id, ThisYear, "CheckupShownCount, CheckupDoneApkCount", 7, 2);
            // Two other-region rows are added, but only the one with region code 36 is expected to
            // count, giving CheckupDoneOtherRegionCount 4. The row with code 89 matches
            // Current.RegionCode, and its 9 must not appear.
            Row("ReportMediumKCHOtherRegionSet", a.Id, ThisYear, "CarRegionCode, CheckupDoneOtherRegionCount", "36", 4);
            Row("ReportMediumKCHOtherRegionSet", a.Id, ThisYear, "CarRegionCode, CheckupDoneOtherRegionCount", "89", 9);

            var row = dao.ReportConsolidatedMedium(a.Id, Begin, End).Single();
            Assert.Equal("А", row.InspectorateName);
            Assert.Equal(1000m, row.PenaltyPlan);
            Assert.Equal(2, row.CarsApkCount);
            Assert.Equal(6, row.CarsLastYearCount);
            Assert.Equal(3, row.RegistrationNewCount);
            Assert.Equal(3, row.RegistrationLastYearCount);
            Assert.Equal(3, row.CertificateLastYearCount);
            Assert.Equal(12.5m, row.PenaltySum);
            Assert.Equal(7, row.CheckupShownCount);
            Assert.Equal(4, row.CheckupDoneOtherRegionCount);

            // When the fourth argument names only "fnReportMediumOperation", RegistrationNewCount
            // is expected to be 0, even though a registration row of 3 exists.
            Assert.Equal(0, dao.ReportConsolidatedMedium(a.Id, Begin, End, "fnReportMediumOperation").Single().RegistrationNewCount);
            // With no inspectorate and region 89, the report is expected to list A and B only,
            // leaving out the code-0 inspectorate and C of region 36. B has no rows and gets 0,
            // not null.
            var region = dao.ReportConsolidatedMedium(null, Begin, End, regionCode: 89);
            Assert.Equal(new[] { "А", "Б" }, region.Select(x => x.InspectorateName));
            Assert.Equal(0, region[1].CarsApkCount);
        }

        [Fact]
        public void ReferenceMaterial()
        {
            Row("ReportMediumCarByOwnerGroupSet", a.Id, LastYear, "CarsJuridicalCount", 4);
            Row("ReportPersonCreateSet", b.Id, ThisYear, "PhysicalCount, JuridicalCount", 2, 1);
            // The car count up to the end of the period is expected to be 10 + 1 = 11. Last year's
            // count is only the 2020 row, which gives 10. TrailerCount 3 is kept out of both.
            Row("ReportCarRegistrationByInspectorateSet", a.Id, new DateTime(2020, 1, 1), "CarCount, TrailerCount", 10, 3);
            Row("ReportCarRegistrationByInspectorateSet", a.Id, new DateTime(2026, 1, 1), "CarCount, TrailerCount", 1, 0);
            Row("ReportAttractionSet", a.Id, ThisYear, "AttractionsTotalCount", 5);
            // Two examinee rows for A are expected to add up to ExamineeCount 2 + 3 = 5.
            Row("GetExamineeExamByInspectorateSet", a.Id, ThisYear, "ExamineeCount", 2);
            Row("GetExamineeExamByInspectorateSet", a.Id, ThisYear, "ExamineeCount", 3);
            Row("ReportWorkOnLineSet", a.Id, LastYear, "WorkOnLineCount", 8);

            var rows = dao.ReportReferenceMaterial(Begin, End, 89);
            Assert.Equal(new[] { a.Id, b.Id }, rows.Select(x => x.Inspectorate_Id.Value));
            Assert.Equal(4, rows[0].CarsLastYearJuridicalCount);
            Assert.Equal(11, rows[0].CarNotTrailerCount);
            Assert.Equal(10, rows[0].LastYearCarNotTrailerCount);
            Assert.Equal(5, rows[0].AttractionsTotalCount);
            Assert.Equal(5, rows[0].ExamineeCount);
            Assert.Equal(8, rows[0].LastYearWorkOnLineCount);
            Assert.Equal(2, rows[1].PhysicalCount);
        }

        [Fact]
        public void ReferenceMaterialDaltanixForOneInspectorateAndForAll()
        {
            // These rows are keyed by inspectorate code, not by Id. Code 1 has 2 + 3 = 5 this year
            // and 9 last year, and code 2 has 4.
            Rows.ExecuteQuery<int>("INSERT INTO GetEPGUStatementByInspectorateSet (OperationDate, InspectorateCode, ExamineeCount) VALUES ({0}, 1, 2), ({0}, 1, 3), ({0}, 2, 4), ({1}, 1, 9)", ThisYear, LastYear);
            Row("ReportMediumOperationSet", b.Id, ThisYear, "CertificateChangeCount", 6);
            Row("AdministrativeViolationSet", a.Id, ThisYear, "Paid", 150m);

            // For inspectorate A, one row is expected for each of codes 1, 2 and 3. Only A's
            // figures are filled, though: code 2 shows 0 examinees and 0 certificate changes
            // although it has 4 and 6.
            var one = dao.ReportReferenceMaterialDaltanix(a, Begin, End);
            Assert.Equal(new long?[] { 1, 2, 3 }, one.Select(x => x.Inspectorate));
            Assert.Equal(5, one[0].ExamineeCount);
            Assert.Equal(9, one[0].LastYearExamineeCount);
            Assert.Equal(150m, one[0].FinesPaidSum);
            Assert.Equal(0, one[1].ExamineeCount);
            Assert.Equal(0, one[1].CertificateChangeCount);

            // Passing the code-0 inspectorate is expected to fill every row, so code 2 now shows 4
            // examinees and 6 certificate changes.
            var all = dao.ReportReferenceMaterialDaltanix(zero, Begin, End);
            Assert.Equal(4, all[1].ExamineeCount);
            Assert.Equal(6, all[1].CertificateChangeCount);
        }

        [Fact]
        public void ConsolidatedJnao()
        {
            // Payment positions 1, 2 and 3 are expected to become Tax 100, GosTax 20 and
            // OperationSum 3. Position 1 of last year becomes TaxLastYear 7.
            Rows.ExecuteQuery<int>("INSERT INTO ReportPaymentSDSet (Inspectorate_Id, PaymentDate, PositionNumber, PaymentSum) VALUES ({0}, {1}, 1, 100), ({0}, {1}, 2, 20), ({0}, {1}, 3, 3), ({0}, {2}, 1, 7)", a.Id, ThisYear, LastYear);
            // Both this-year registration rows count whatever their IsReregistration flag, giving
            // RegistrationNewCount 2 + 3 = 5. The last-year row gives 1.
            Row("ReportCarRegistrationSubSet", a.Id, ThisYear, "IsReregistration, TotalCount", false, 2);
            Row("ReportCarRegistrationSubSet", a.Id, ThisYear, "IsReregistration, TotalCount", true, 3);
            Row("ReportCarRegistrationSubSet", a.Id, LastYear, "IsReregistration, TotalCount", true, 1);
            Row("ReportWorkOnLineSet", a.Id, ThisYear, "InspectorateCode, RaidCount", 1, 4);
            // Of the two temporary registrations, only the one with IsCheckup true is expected to
            // count, giving CheckupDoneOtherRegionCount 1.
            Row("TempRegistrationSet", a.Id, ThisYear, "IsCheckup", true);
            Row("TempRegistrationSet", a.Id, ThisYear, "IsCheckup", false);

            var rows = dao.ReportConsolidatedJNAO(null, Begin, End, 89);
            Assert.Equal(new[] { "А", "Б" }, rows.Select(x => x.InspectorateName));
            var row = rows[0];
            Assert.Equal(100m, row.Tax);
            Assert.Equal(20m, row.GosTax);
            Assert.Equal(3m, row.OperationSum);
            Assert.Equal(7m, row.TaxLastYear);
            Assert.Equal(5, row.RegistrationNewCount);
            Assert.Equal(1, row.RegistrationNewLastYearCount);
            Assert.Equal(4, row.RaidCount);
            Assert.Equal(1, row.CheckupDoneOtherRegionCount);
            // B has no payments and is expected to show a tax of 0, not null.
            Assert.Equal(0m, rows[1].Tax);
        }

        [Fact]
        public void ConsolidatedKhmaoPhysicalAndJuridicalApartAndTotals()
        {
            // Physical and juridical rows are expected to go to separate Ph/Jr columns: 4 and 1
            // registrations, and 2 and 1 transit rows. CertificateTotalCount 2 + 3 = 5 and FineSum
            // 10 + 5 = 15 combine both kinds.
            Row("ReportMediumOperationKHMAOSet", a.Id, LastYear, "IsPhysical, RegistrationCount, CertificateTotalCount, FineSum", true, 4, 2, 10m);
            Row("ReportMediumOperationKHMAOSet", a.Id, LastYear, "IsPhysical, RegistrationCount, CertificateTotalCount, FineSum", false, 1, 3, 5m);
            Row("ReportMediumKHMAOGetTransitSet", a.Id, LastYear, "IsPhysical", true);
            Row("ReportMediumKHMAOGetTransitSet", a.Id, LastYear, "IsPhysical", true);
            Row("ReportMediumKHMAOGetTransitSet", a.Id, LastYear, "IsPhysical", false);
            Row("ReportMediumKHMAOTaxiLicenseReturnedSet", a.Id, LastYear, "Inspectorate_Id", a.Id);

            var rows = dao.ReportConsolidatedKHMAO(null, Begin, End, 89);
            // Unlike the medium report, this list is expected to include the code-0 inspectorate.
            // B, which has no rows, is expected to keep CertificateTotalCount null rather than 0.
            Assert.Equal(new[] { "А", "Б", "Все" }, rows.Select(x => x.InspectorateName));
            var row = rows[0];
            Assert.Equal(4, row.RegistrationCountPh);
            Assert.Equal(1, row.RegistrationCountJr);
            Assert.Equal(2, row.DeregistrationWithTransitCountPh);
            Assert.Equal(1, row.DeregistrationWithTransitCountJr);
            Assert.Equal(5, row.CertificateTotalCount);
            Assert.Equal(15m, row.FineSum);
            Assert.Equal(1, row.TaxiLicenseReturnedCount);
            Assert.Null(rows[1].CertificateTotalCount);
        }

        [Fact]
        public void CarAnalysisWithZeroRowsForInspectoratesWithoutCars()
        {
            Row("GetConsolidatedReportAnalisationCarCountSet", b.Id, ThisYear, "TotalCount, RegistrationCount", 5, 2);
            Row("GetConsolidatedReportAnalisationCarSet", b.Id, ThisYear, "TotalCount, ReregistrationCount", 6, 1);
            Row("ReportCarByInspectorate36Set", c.Id, new DateTime(2020, 1, 1), "CarCount", 7);
            Row("ReportCarByInspectorate36Set", c.Id, new DateTime(2026, 4, 1), "CarCount", 99);

            // A has no car rows but is still expected to get a row, with TotalCount 0. B's row
            // carries its name and its RegistrationCount of 2.
            var counts = dao.GetConsolidatedReportAnalisationCarCounts(Begin, End, 89);
            Assert.Equal(new[] { a.Id, b.Id }, counts.Select(x => x.Id));
            Assert.Equal(0, counts[0].TotalCount);
            Assert.Equal("Б", counts[1].ShortPrintName);
            Assert.Equal(2, counts[1].RegistrationCount);
            Assert.Equal(1, dao.GetConsolidatedReportAnalisationCar(Begin, End, 89)[1].ReregistrationCount);
            // Asked for region 36, the report is expected to list A, B and C. C's TotalCount is
            // expected to be 7 from the 2020 row, while the April 2026 row of 99, which falls
            // after End, is left out.
            var total36 = dao.GetTotalCountsFor36(Begin, End, 36);
            Assert.Equal(new[] { a.Id, b.Id, c.Id }, total36.Select(x => x.Id));
            Assert.Equal(7, total36[2].TotalCount);
            Assert.Equal(0, total36[0].TotalCount);
        }

        [Fact]
        public void CompareYears()
        {
            Row("GetConsolidationReportCompareYearsSet", a.Id, ThisYear, "TotalCount, CheckupCount, TotalCount36", 10, 3, 1);
            Row("GetConsolidationReportCompareYearsSet", a.Id, LastYear, "TotalCount, CheckupCount", 4, 5);
            Rows.ExecuteQuery<int>("INSERT INTO ReportOperationSet (Inspectorate_Id, OperationDate, GroupNumber, RowNumber, OperationCount, OperationSum, Tax) VALUES ({0}, {1}, 1, 1, 2, 100, 10), ({0}, {1}, 4, 1, 2, 900, 90), ({0}, {1}, 11, 1, 6, 0, 0), ({0}, {2}, 1, 1, 1, 40, 4)", a.Id, ThisYear, LastYear);
            Rows.ExecuteQuery<int>("INSERT INTO ReportOperationSet (Inspectorate_Id, OperationDate, GroupNumber, RowNumber, OperationCount, OperationSum, Penalty, Tax) VALUES ({0}, {1}, 11, 7, 3, 10, 3, 1)", a.Id, ThisYear);

            var result = dao.GetConsolidationReportCompareYears(Begin, End, 89);
            // The result is expected to have one row for each of the region's two inspectorates
            // and 31 columns. In row 0, columns 0 to 4 are expected to be code 1, the name, last
            // year's TotalCount 4, this year's 10, and their difference 10 - 4 = 6.
            Assert.Equal(2, result.GetLength(0));
            Assert.Equal(31, result.GetLength(1));
            Assert.Equal(new object[] { 1, "А", 4, 10, 6m }, new[] { result[0, 0], result[0, 1], result[0, 2], result[0, 3], result[0, 4] });
            // Column 10 is expected to be the checkup difference, 3 - 5 = -2. Column 11 is
            // expected to be last year's group-1 operation sum of 40, and column 30 this year's
            // TotalCount36 of 1.
            Assert.Equal(-2m, result[0, 10]);
            Assert.Equal(40m, result[0, 11]);
            Assert.Equal(110m, result[0, 12]);
            Assert.Equal(7m, result[0, 16]);
            Assert.Equal(0m, result[0, 21]);
            Assert.Equal(6, result[0, 24]);
            Assert.Equal(1, result[0, 30]);
            // B has no rows and is expected to show 0, not null.
            Assert.Equal(0, result[1, 3]);
        }

        [Fact]
        public void ConsolidatedShort()
        {
            // A has 8 cars and 2 checkups, so ProccentChechup is expected to be 2 / 8 = 25. B has
            // 2 APK and 1 checked, giving 50. A has 0 APK and is expected to get 0.
            Row("KCH1ForShortReportSet", a.Id, ThisYear, "AllCar, AllCheckup, AllAPK, APKCheckup", 8, 2, 0, 0);
            Row("KCH1ForShortReportSet", b.Id, ThisYear, "AllCar, AllCheckup, AllAPK, APKCheckup", 4, 1, 2, 1);
            Row("GetConsolidatedReportAnalisationCarSet", a.Id, ThisYear, "RegistrationCount, DeregistrationWriteOffCount", 3, 1);
            // Of the two leasing rows, only the one inside the period is expected to count, giving
            // LeasingCount 1.
            Row("LeasingSet", a.Id, ThisYear, "Inspectorate_Id", a.Id);
            Row("LeasingSet", a.Id, LastYear, "Inspectorate_Id", a.Id);
            // Operation groups are expected to map to columns: group 5 row 0 gives MorgaggeCount
            // 2, group 6 row 0 gives GaveCertificateCount 3, and group 6 row 2 gives
            // ChangeCertificateCount 1.
            Rows.ExecuteQuery<int>("INSERT INTO ReportOperationSet (Inspectorate_Id, OperationDate, GroupNumber, RowNumber, OperationCount) VALUES ({0}, {1}, 5, 0, 2), ({0}, {1}, 6, 0, 3), ({0}, {1}, 6, 2, 1)", a.Id, ThisYear);

            var rows = dao.GetConsolidatedReportShort(null, Begin, End, 89);
            var row = rows.Single(x => x.Id == a.Id);
            var withoutOperations = rows.Single(x => x.Id == b.Id);
            Assert.Equal(0, withoutOperations.GaveCertificateCount);
            Assert.Equal(50m, withoutOperations.ProccentChechupAPK);
            Assert.Equal(3, row.RegistrationCount);
            Assert.Equal(1, row.DeregistrationWriteOffCount);
            Assert.Equal(1, row.LeasingCount);
            Assert.Equal(2, row.MorgaggeCount);
            Assert.Equal(3, row.GaveCertificateCount);
            Assert.Equal(1, row.ChangeCertificateCount);
            Assert.Equal(25m, row.ProccentChechup);
            Assert.Equal(0m, row.ProccentChechupAPK);
        }

        [Fact]
        public void AnalyticsOfAccountingCertificatesCheckupsAndRegistrations()
        {
            Row("ReportMediumCarByOwnerGroupSet", a.Id, LastYear, "CarsPhysicalCount", 3);
            Row("ReportMediumOperationSet", a.Id, LastYear, "CertificateCount, CertificateChangeCount", 2, 1);
            Row("ReportMediumCarRegistrationNewOldSet", a.Id, LastYear, "RegistrationNewCount", 4);
            Row("ReportMediumKCHSet", a.Id, LastYear, "CheckupDoneCount", 5);

            // With no inspectorate and no region, the report is expected to list A, B and C across
            // regions, without the code-0 inspectorate. B has no rows and gets 0.
            var accounting = dao.AccountingAndCertificatesForAnalytics(null, Begin, End);
            Assert.Equal(new[] { "А", "Б", "В" }, accounting.Select(x => x.InspectorateName));
            Assert.Equal(3, accounting[0].CarsPhysicalCount);
            Assert.Equal(2, accounting[0].CertificateCount);
            Assert.Equal(0, accounting[1].CertificateCount);
            // A's last-year rows of 4 registrations and 5 checkups are expected to appear in the
            // single row for A.
            var checkups = dao.CheckupsAndRegistrationsForAnalytics(a.Id, Begin, End).Single();
            Assert.Equal(4, checkups.RegistrationNewCount);
            Assert.Equal(5, checkups.CheckupDoneCount);
        }
    }
}
