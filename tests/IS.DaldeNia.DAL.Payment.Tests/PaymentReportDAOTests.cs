/*
 * Exercises PaymentReportDAO by inserting rows straight into the report tables with raw SQL and
 * checking what each report method returns for March 2026. Rows dated Inside fall within Begin to
 * End, while rows dated Outside, the day after End, must be left out. Rows of other inspectorates,
 * groups, positions or years check that each argument filters. Expected numbers are totals or
 * orderings traced from the inserted values, so changing a seed row means recomputing the
 * assertions that follow it.
 */
using System;
using System.Linq;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.DAL.Payment.Tests
{
    /// <summary>
    /// Operation, payment-register, checkup-diagram, DER20, OKOPF and by-person reports.
    /// </summary>
    public class PaymentReportDAOTests : Database
    {
        /// <summary>
        /// Inside is midday within the period, and Outside is the first day after End.
        /// </summary>
        private static readonly DateTime Begin = new DateTime(2026, 3, 1), End = new DateTime(2026, 3, 31), Inside = new DateTime(2026, 3, 15, 12, 0, 0), Outside = new DateTime(2026, 4, 1);

        private readonly PaymentReportDAO dao = new PaymentReportDAO(new UnitOfWork(false));

        private void Sql(string sql, params object[] args)
        {
            Rows.ExecuteQuery<int>(sql, args);
        }

        /// <summary>
        /// Inserts a ReportOperationSet row whose Penalty, Tax and GosTax are fixed at 1, 2 and 3.
        /// A summed GosTax therefore shows how many rows were merged.
        /// </summary>
        private void Operation(long inspectorate, DateTime date, int personType, int group, int row, int count, decimal sum)
        {
            Sql("INSERT INTO ReportOperationSet (Inspectorate_Id, OperationDate, PersonType, GroupNumber, RowNumber, OperationCount, OperationSum, Penalty, Tax, GosTax) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, 1, 2, 3)",
                inspectorate, date, personType, group, row, count, sum);
        }

        /// <summary>
        /// Inserts a checkup row for inspectorate 1. IsTempRegistration may be null.
        /// </summary>
        private void Checkup(DateTime date, bool? tempRegistration, bool otherInspectorate)
        {
            Sql("INSERT INTO CheckupOperationSet (Inspectorate_Id, OperationDate, IsTempRegistration, IsCheckupForOtherInsp) VALUES (1, {0}, {1}, {2})", date, tempRegistration, otherInspectorate);
        }

        [Fact]
        public void OperationReportDiagramForm()
        {
            Operation(1, Inside, 1, 1, 2, 2, 100m);
            Operation(1, Inside, 1, 2, 2, 3, 50m);
            Operation(1, Inside, 1, 3, 1, 1, 10m);
            Operation(1, Inside, 1, 12, 1, 9, 9m);
            Operation(1, Inside, 1, 5, 0, 7, 7m);
            Operation(1, Inside, 1, 4, 0, 8, 8m);
            // The Outside row and the inspectorate 2 row each carry a count of 100, so either
            // leaking into the report would show in the totals.
            Operation(1, Outside, 1, 1, 2, 100, 100m);
            Operation(2, Inside, 1, 1, 2, 100, 100m);
            // Four in-period checkups for inspectorate 1, plus one outside the period.
            Checkup(Inside, true, false);
            Checkup(Inside, false, false);
            Checkup(Inside, null, false);
            Checkup(Inside, null, true);
            Checkup(Outside, true, false);

            var report = dao.ReportOperationMain(1, Begin, End, isDiagramm: true);

            // In the diagram form the cells with counts are 1/2, 2/2, 3/1, 4/0, 5/0 and 13/0.
            // Group 12 does not appear under its own number.
            Assert.Equal(new[] { "1/2", "2/2", "3/1", "4/0", "5/0", "13/0" }, report.Where(x => x.OperationCount > 0).Select(x => x.GroupNumber + "/" + x.RowNumber));
            // Group 5 expects count 5 = 2 + 3 and sum 150 = 100 + 50 from groups 1 and 2, with
            // GosTax 6 from their two 3s. It does not use the seeded group 5 row of 7.
            var ordinary = report.Single(x => x.GroupNumber == 5);
            Assert.Equal(5, ordinary.OperationCount);
            Assert.Equal(150m, ordinary.OperationSum);
            Assert.Equal(6m, ordinary.GosTax);
            // Groups 4 and 13 expect 2 and 1, unlike the seeded counts of 8 and 9. The checkup
            // rows are the other input seeded in this test.
            Assert.Equal(2, report.Single(x => x.GroupNumber == 4).OperationCount);
            Assert.Equal(1, report.Single(x => x.GroupNumber == 13).OperationCount);
        }

        [Fact]
        public void OperationReportPlainFormAndConsolidated()
        {
            Operation(1, Inside, 1, 1, 1, 1, 10m);
            Operation(1, Inside, 2, 1, 1, 2, 20m);
            Operation(1, Inside, 2, 12, 1, 3, 30m);
            Operation(2, Inside, 2, 1, 1, 4, 40m);

            // With personType 2 only the group 1 row of count 2 is counted. The group 12 row of
            // count 3 and the inspectorate 2 row are left out of the plain form.
            Assert.Equal(2, dao.ReportOperationMain(1, Begin, End, personType: 2).Sum(x => x.OperationCount));
            var main = dao.ReportOperationMain(1, Begin, End);
            // The plain form has 19 rows here and, without a person type, totals 1 + 2 = 3.
            Assert.Equal(19, main.Count);
            Assert.Equal(3, main.Sum(x => x.OperationCount));
            // Consolidated over all inspectorates for person type 2. The 6 is 2 + 4 from both
            // inspectorates' group 1 rows, and the 3 comes from the group 12 row. The group 6, row
            // 2 cell is present with a zero sum.
            var consolidated = dao.ReportOperationConsolidated(null, Begin, End, 2);
            Assert.Equal(new[] { 6, 3 }, consolidated.Where(x => x.OperationCount > 0).Select(x => x.OperationCount.Value));
            Assert.Equal(0m, consolidated.Single(x => x.GroupNumber == 6 && x.RowNumber == 2).OperationSum);
        }

        [Fact]
        public void OperationReportsForWebApiKbkAndInspectorates()
        {
            Sql("INSERT INTO ReportOperationWebApiServiceSet (Inspectorate_Id, OperationDate, GroupNumber, RowNumber) VALUES (1, {0}, 2, 1), (2, {0}, 1, 3), (1, {0}, 1, 3), (1, {1}, 0, 0)", Inside, Outside);
            Sql("INSERT INTO ReportOperationKbkSet (OperationDate, Code, PaymentGroup, KbkNote) VALUES ({0}, 'B', 'X', 'n'), ({0}, 'A', 'Y', 'n'), ({0}, 'A', 'X', 'n'), ({1}, '0', 'X', 'n')", Inside, Outside);
            Sql("INSERT INTO ReportOperationInspectorateSet (OperationDate, Code, GroupNumber, RowNumber, OperationCount) VALUES ({0}, '20', 1, 1, 2), ({0}, '10', 1, 1, 3), ({0}, '10', 1, 1, 4), ({1}, '05', 1, 1, 5)", Inside, Outside);

            // The in-period 1/3 rows of inspectorates 1 and 2 give one entry, and entries are
            // ordered by group then row. The 0/0 row is outside the period.
            Assert.Equal(new[] { "1/3", "2/1" }, dao.ReportOperationForWebApi(Begin, End).Select(x => x.GroupNumber + "/" + x.RowNumber));
            // KBK rows are ordered by code, then by payment group.
            Assert.Equal(new[] { "AX", "AY", "BX" }, dao.ReportOperationKbk(Begin, End).Select(x => x.Code + x.PaymentGroup));
            // Rows are summed by code, giving 3 + 4 = 7 for code 10, and ordered by code.
            Assert.Equal(new[] { "10:7", "20:2" }, dao.ReportOperationInspectorate(Begin, End).Select(x => x.Code + ":" + x.OperationCount));
        }

        [Fact]
        public void PaymentRegistersFilterByTheirArgumentsInTheirOrder()
        {
            // Only the first three rows match group 5, OKATO 7 and KBK "K" within the period. The
            // others differ in KBK, group or date.
            Sql("INSERT INTO ReportPaymentGPSet (Inspectorate_Id, PaymentDate, PaymentGroup_Id, OKATO_Id, KBK, RowType, PersonName) VALUES (1, {0}, 5, 7, 'K', 2, 'Б'), (1, {0}, 5, 7, 'K', 1, 'В'), (1, {0}, 5, 7, 'K', 2, 'А'), (1, {0}, 5, 7, 'Z', 1, 'Г'), (1, {0}, 6, 7, 'K', 1, 'Д'), (1, {1}, 5, 7, 'K', 1, 'Е')", Inside, Outside);
            Sql("INSERT INTO ReportPaymentGPCurrentDistSet (Inspectorate_Id, PaymentDate, PaymentGroup_Id, OKATO_Id, RowType, PersonName) VALUES (1, {0}, 5, 7, 1, 'Б'), (1, {0}, 5, 7, 1, 'А'), (1, {0}, 5, 8, 1, 'В')", Inside);
            Sql("INSERT INTO ReportPaymentNVSet (Inspectorate_Id, PaymentDate, RowType, PersonName) VALUES (1, {0}, 1, 'Б'), (1, {1}, 1, 'А'), (2, {0}, 0, 'В')", Inside, Outside);
            Sql("INSERT INTO ReportPaymentGPUSet (PaymentDate, PaymentGroup_Id, RowType, InspectorateCodeForOrder, PositionNumber) VALUES ({0}, 5, 1, 20, 1), ({0}, 5, 1, 10, 2), ({0}, 6, 0, 5, 1)", Inside);
            Sql("INSERT INTO ReportPaymentNVUSet (PaymentDate, RowType, InspectorateCodeForOrder, PositionNumber) VALUES ({0}, 1, 10, 2), ({0}, 1, 10, 1), ({1}, 0, 1, 1)", Inside, Outside);
            Sql("INSERT INTO ReportPaymentSDSet (Inspectorate_Id, PaymentDate, PositionNumber, PaymentSum) VALUES (1, {0}, 2, 100), (1, {0}, 2, 50), (2, {0}, 2, 7), (1, {1}, 1, 9)", Inside, Outside);
            Sql("INSERT INTO ReportPaymentSDByInspectorateSet (Inspectorate_Id, InspectorateCode, PaymentDate, PositionNumber, PaymentSum) VALUES (2, 20, {0}, 1, 5), (1, 10, {0}, 1, 3), (1, 10, {0}, 1, 4), (3, 30, {0}, 2, 1), (1, 10, {1}, 1, 9)", Inside, Outside);
            Sql("INSERT INTO ReportPaymentPayerSet (Inspectorate_Id, PaymentDate, PaymentGroup_Id, PersonType, RowType, PersonName, PersonAddress) VALUES (1, {0}, 5, 1, 1, 'А', 'Б'), (1, {0}, 5, 1, 1, 'А', 'А'), (1, {0}, 5, 2, 1, 'В', 'В')", Inside);
            Sql("INSERT INTO ReportPaymentKBKSet (Inspectorate_Id, PaymentDate, PaymentGroup_Id, RowType, Name) VALUES (1, {0}, 5, 1, 'Б'), (1, {0}, 5, 0, 'В'), (1, {0}, 6, 0, 'А')", Inside);

            // Sorted by RowType, then PersonName: В (type 1) comes before А and Б (type 2).
            Assert.Equal("ВАБ", string.Concat(dao.ReportPaymentGP(1, Begin, End, 5, 7, "K").Select(x => x.PersonName)));
            // The OKATO 8 row is excluded, and names are sorted.
            Assert.Equal("АБ", string.Concat(dao.ReportPaymentGPCurrentDist(1, Begin, End, 5, 7).Select(x => x.PersonName)));
            // The Outside row and the inspectorate 2 row are excluded.
            Assert.Equal("Б", string.Concat(dao.ReportPaymentNV(1, Begin, End).Select(x => x.PersonName)));
            // Ordered by InspectorateCodeForOrder, with the group 6 row excluded.
            Assert.Equal(new long?[] { 10, 20 }, dao.ReportPaymentGPU(Begin, End, 5).Select(x => x.InspectorateCodeForOrder));
            // Ordered by PositionNumber, with the Outside row excluded.
            Assert.Equal(new int?[] { 1, 2 }, dao.ReportPaymentNVU(Begin, End).Select(x => x.PositionNumber));
            // Positions 1 to 3 all appear with these labels, and positions without rows get a zero
            // sum. Position 2 adds 100 + 50 for inspectorate 1.
            Assert.Equal(new[] { "1 Свод СБ 0", "2 Свод ГП 150", "3 Свод Ш 0" }, dao.ReportPaymentSD(1, Begin, End).Select(x => x.PositionNumber + " " + x.Code + " " + x.PeriodPaymentSum.Value.ToString("0")));
            // A null inspectorate adds inspectorate 2's 7, giving 157.
            Assert.Equal(157m, dao.ReportPaymentSD(null, Begin, End)[1].PeriodPaymentSum);
            // Position 1 per inspectorate code gives 3 + 4 = 7 for code 10 and 5 for code 20. Code
            // 30 is position 2, and the 9 is outside the period.
            Assert.Equal(new[] { "10:7", "20:5" }, dao.ReportPaymentSDByInspectorate(null, Begin, End, 1).Select(x => x.InspectorateCode + ":" + x.PeriodPaymentSum.Value.ToString("0")));
            // Inspectorate 1 keeps only code 10.
            Assert.Equal(7m, dao.ReportPaymentSDByInspectorate(1, Begin, End, 1).Single().PeriodPaymentSum);
            // Person type 1 rows are ordered by name, then address.
            Assert.Equal("АА АБ", string.Join(" ", dao.ReportPaymentPayer(1, Begin, End, 5, 1).Select(x => x.PersonName + x.PersonAddress)));
            // RowType 0 comes before 1, and group 6 is excluded.
            Assert.Equal("ВБ", string.Concat(dao.ReportPaymentKBK(null, Begin, End, 5).Select(x => x.Name)));
        }

        [Fact]
        public void PaymentSumsByMonthAndYear()
        {
            // Inspectorate 1 at position 0 has 10 and 5 in March and 7 in April. The position 1
            // and inspectorate 2 rows must be skipped.
            Sql("INSERT INTO ReportPaymentSDByMonthSet (Inspectorate_Id, CurrentMonth, PositionNumber, PaymentSum) VALUES (1, {0}, 0, 10), (1, {0}, 0, 5), (1, {0}, 1, 99), (2, {0}, 0, 99), (1, {1}, 0, 7)", new DateTime(2026, 3, 1), Outside);
            Sql("INSERT INTO ReportPaymentSDByYearSet (Inspectorate_Id, CurrentYear, PositionNumber, PaymentSum) VALUES (1, {0}, 1, 20), (1, {1}, 1, 30)", new DateTime(2025, 1, 1), new DateTime(2026, 1, 1));

            // The range to 30 April takes in the April row, giving sums of 15 and 7.
            var month = dao.ReportPaymentSDByMonth(1, Begin, new DateTime(2026, 4, 30), 0).OrderBy(x => x.Month).ToList();
            Assert.Equal(new[] { "3.2026:15", "4.2026:7" }, month.Select(x => x.Month + "." + x.Year + ":" + x.PeriodPaymentSum.Value.ToString("0")));
            // Both yearly rows fall between 1 January 2025 and End.
            var year = dao.ReportPaymentSDByYear(1, new DateTime(2025, 1, 1), End, 1);
            Assert.Equal(new int?[] { 2025, 2026 }, year.Select(x => x.Year).OrderBy(x => x));
        }

        [Fact]
        public void CheckupDiagramByMonthsPeriodAndRegion36()
        {
            // For inspectorate 1, January has two group 1 rows (2 + 3, GosTaxTrailer 100 + 50) and
            // one group 2 row. February has a group 1 row plus inspectorate 2's group 2 row.
            Sql("INSERT INTO CheckupDiagramSet (Inspectorate_Id, CheckupDate, PersonGroup_Id, TractorsAndOther, GosTaxTrailer) VALUES (1, {0}, 1, 2, 100), (1, {0}, 1, 3, 50), (1, {0}, 2, 4, 0), (1, {1}, 1, 5, 0), (2, {1}, 2, 9, 0)",
                new DateTime(2026, 1, 10), new DateTime(2026, 2, 10));
            Sql("INSERT INTO CheckupDiagram36Set (Inspectorate_Id, CheckupDate, PersonGroup_Id, TractorsAndOther) VALUES (1, {0}, 2, 36)", new DateTime(2026, 1, 10));

            // The year form has 24 rows, 12 months × 2 person groups, including months with no
            // data.
            var year = dao.GetCheckupDiagram(2026, 1);
            Assert.Equal(24, year.Count);
            var january = year.Single(x => x.Month == 1 && x.PersonGroup_Id == 1);
            Assert.Equal(5, january.TractorsAndOther);
            Assert.Equal(150m, january.GosTaxTrailer);
            // February group 2 of inspectorate 1 is 0, because the 9 belongs to inspectorate 2.
            Assert.Equal(0, year.Single(x => x.Month == 2 && x.PersonGroup_Id == 2).TractorsAndOther);
            Assert.Equal(new[] { 1, 2 }, year.Where(x => x.Month == 3).Select(x => x.PersonGroup_Id).OrderBy(x => x));
            // The period overload with a null inspectorate returns February's two groups, one from
            // each inspectorate.
            Assert.Equal(2, dao.GetCheckupDiagram(new DateTime(2026, 2, 1), new DateTime(2026, 2, 28), null).Count);

            // Region 36 switches the DAO to the CheckupDiagram36Set data. The finally resets the
            // code even if the assertion fails.
            Current.RegionCode = 36;
            try
            {
                Assert.Equal(36, dao.GetCheckupDiagram(new DateTime(2026, 1, 1), new DateTime(2026, 1, 31), 1).Single().TractorsAndOther);
            }
            finally
            {
                Current.RegionCode = 0;
            }
        }

        [Fact]
        public void Der20StatementsOfAYear()
        {
            // The two 2026 rows are summed per name, giving Plan 10 + 5 = 15 and Fact 4 + 1 = 5.
            // The 2025 row is excluded.
            Sql("INSERT INTO DER20_1Set (Year, Name, [Plan], Fact) VALUES (2026, 'Трактора', 10, 4), (2026, 'Трактора', 5, 1), (2025, 'Трактора', 99, 99)");
            Sql("INSERT INTO DER20_2Set (Year, Name, [Count]) VALUES (2026, 'Юл', 3), (2025, 'Юл', 9)");
            Sql("INSERT INTO DER20_3Set (Year, Name, [Sum]) VALUES (2026, 'Труд', 12.5)");
            Sql("INSERT INTO DER20_4Set (Year, Name, [Count]) VALUES (2026, 'Тормоза', 2)");
            Sql("INSERT INTO DER20_5Set (Year, Name, [Count]) VALUES (2026, 'Трактора', 7)");

            var first = dao.ReportOperationDER20_1(2026).Single();
            Assert.Equal(15, first.Plan);
            Assert.Equal(5, first.Fact);
            Assert.Equal(3, dao.ReportOperationDER20_2(2026).Single().Count);
            Assert.Equal(12.5m, dao.ReportOperationDER20_3(2026).Single().Sum);
            Assert.Equal(2, dao.ReportOperationDER20_4(2026).Single().Count);
            Assert.Equal(7, dao.ReportOperationDER20_5(2026).Single().Count);
            // A year with no rows gives an empty list.
            Assert.Empty(dao.ReportOperationDER20_5(2024));
        }

        [Fact]
        public void OkopfAndByPersonReports()
        {
            Sql("INSERT INTO ReportOperationOkopfSet (Inspectorate_Id, OperationDate, Name, OperationCount) VALUES (1, {0}, 'ООО', 2), (1, {0}, 'ООО', 3), (1, {0}, 'АО', 1), (2, {0}, 'ИП', 1)", Inside);
            Sql("INSERT INTO ReportAccrualOkopfSet (Inspectorate_Id, OperationDate, Name, AccrualSum) VALUES (1, {0}, 'ООО', 10.5), (1, {1}, 'ООО', 99)", Inside, Outside);
            Sql("INSERT INTO ReportOperationByPersonSet (Inspectorate_Id, OperationType_Id, OperationDate, InspectorateCode, PersonName, PersonNumber, OperationName) VALUES (1, 3, {0}, 1, 'Б', 2, 'Осмотр'), (1, 3, {0}, 1, 'А', 1, 'Осмотр'), (1, 4, {0}, 1, 'В', 3, 'Учет')", Inside);
            Sql("INSERT INTO ReportOperationByPersonInnKbkSet (Inspectorate_Id, OperationType_Id, OperationDate, InspectorateCode, PersonName, PersonNumber, OperationName) VALUES (1, 3, {0}, 1, 'Г', 4, 'Осмотр'), (1, 3, {1}, 1, 'Д', 5, 'Осмотр')", Inside, Outside);

            // ООО rows are summed, 2 + 3 = 5, and ordered by name. Inspectorate 2 is excluded.
            Assert.Equal(new[] { "АО:1", "ООО:5" }, dao.ReportOperationRegionOkopf(1, Begin, End).Select(x => x.Name + ":" + x.OperationCount));
            // With a null inspectorate, only the in-period 10.5 remains.
            Assert.Equal(10.5m, dao.ReportAccrualRegionOkopf(null, Begin, End).Single().AccrualSum);
            // Operation type 3 rows are ordered by person name, and type 4 is excluded.
            Assert.Equal("АБ", string.Concat(dao.ReportOperationByPerson(1, 3, Begin, End).Select(x => x.PersonName)));
            // All filters null return all three rows.
            Assert.Equal(3, dao.ReportOperationByPerson(null, null, null, null).Count);
            // The Outside row is excluded.
            Assert.Equal("Г", dao.ReportOperationByPersonWithInnKbk(1, 3, Begin, End).Single().PersonName);
        }
    }
}
