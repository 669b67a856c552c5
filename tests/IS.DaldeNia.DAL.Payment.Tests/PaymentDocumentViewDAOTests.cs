/*
 * Tests the view queries for payers, documents and remaining money. Several methods also read the
 * static Current settings, which some tests set and Dispose resets. The paid actions stay in
 * memory and are passed straight to the remaining-money methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.DAL.Payment.Tests
{
    using Payment = IS.DaldeNia.Platform.Core.Data.Payment;

    /// <summary>
    /// A person's and an inspectorate's payment documents: Иванов's in two inspectorates (one partly paid, one closed), a firm's, and a person without any.
    /// </summary>
    public class PaymentDocumentViewDAOTests : Database, IDisposable
    {
        private readonly Inspectorate first, second;
        private readonly PhysicalPerson ivanov;
        private readonly JuridicalPerson romashka;
        private readonly Person petrov;
        private readonly PaymentGroup duty;
        /// <summary>
        /// march and february are 500 each and share number 1. elsewhere is 80 in the second
        /// inspectorate, closed is 40, and fine is 200 under another group and KBK. unknown is 100
        /// and firms is 50.
        /// </summary>
        private readonly KnownPayment march, february, elsewhere, closed, fine, firms;
        private readonly UnknownPayment unknown;
        private readonly List<PaidAction> paidActions;

        public PaymentDocumentViewDAOTests()
        {
            first = Add(new Inspectorate { Code = 1 });
            second = Add(new Inspectorate { Code = 2 });
            ivanov = Add(new PhysicalPerson { Number = 100, Fullname = "Иванов Иван", FullAddress = "Салехард", Surname = "Иванов", Firstname = "Иван", Middlename = "Петрович" });
            romashka = Add(new JuridicalPerson { Number = 200, Fullname = "ООО Ромашка", FullAddress = "Надым", Name = "ООО «Ромашка»" });
            petrov = Add(new Person { Number = 300, Fullname = "Петров Пётр" });
            duty = Add(new PaymentGroup { Name = "Госпошлина" });
            var fines = Add(new PaymentGroup { Name = "Штрафы" });
            var dutyKbk = Add(new KBK { Code = "18210807", PaymentGroup = duty });
            var fineKbk = Add(new KBK { Code = "18811630", PaymentGroup = fines });
            var okato = Add(new OKATO { Code = "111" });
            march = Add(new KnownPayment { Number = "1", MoneySum = 500m, PaymentDate = new DateTime(2026, 3, 5), Person = ivanov, Inspectorate = first, KBK = dutyKbk, PaymentGroup = duty, OKATO = okato });
            february = Add(new KnownPayment { Number = "1", MoneySum = 500m, PaymentDate = new DateTime(2026, 2, 1), Person = ivanov, Inspectorate = first, KBK = dutyKbk, PaymentGroup = duty, OKATO = okato });
            elsewhere = Add(new KnownPayment { Number = "2", MoneySum = 80m, PaymentDate = new DateTime(2026, 3, 6), Person = ivanov, Inspectorate = second, KBK = dutyKbk, PaymentGroup = duty, OKATO = okato });
            closed = Add(new KnownPayment { Number = "5", MoneySum = 40m, PaymentDate = new DateTime(2026, 3, 7), Person = ivanov, Inspectorate = first, KBK = dutyKbk, PaymentGroup = duty, OKATO = okato });
            fine = Add(new KnownPayment { Number = "3", MoneySum = 200m, PaymentDate = new DateTime(2026, 3, 20), Person = ivanov, Inspectorate = first, KBK = fineKbk, PaymentGroup = fines, OKATO = okato });
            unknown = Add(new UnknownPayment { Number = "4", MoneySum = 100m, Person = ivanov, Inspectorate = first, AdjustmentPayment = new AdjustmentPayment { PaymentGroup = duty } });
            firms = Add(new KnownPayment { Number = "6", MoneySum = 50m, PaymentDate = new DateTime(2026, 3, 6), Person = romashka, Inspectorate = second, OKATO = okato });
            Add(new Payment { Price = 300m, PaymentDocument = march });
            // IsClosed and DatePresentation are set with SQL after insert. The tests rely on
            // closed being closed and on march having a presentation date of day 10.
            Rows.ExecuteQuery<int>("UPDATE PaymentDocumentSet SET IsClosed = 1 WHERE Id = {0}", closed.Id);
            Rows.ExecuteQuery<int>("UPDATE PaymentDocumentSet SET DatePresentation = {0} WHERE Id = {1}", new DateTime(2026, 3, 10), march.Id);

            // These actions are never saved. Both carry the duty KBK, so their 150 and 50 make up
            // the 200 on-operation sum for that KBK.
            var registration = new PaidActionType { KBK = "18210807", PaymentGroup_Id = duty.Id };
            paidActions = new List<PaidAction> { new PaidAction { InternalPaidActionType = registration, Price = 150m }, new PaidAction { InternalPaidActionType = registration, Price = 50m } };
        }

        public void Dispose()
        {
            Current.Inspectorate_Id = null;
            Current.IsOnlineClient = false;
            Current.SelectedPersonInPersonDataForm = null;
        }

        private static PaymentDocumentViewDAO Dao()
        {
            return new PaymentDocumentViewDAO(new UnitOfWork(false));
        }

        private static long[] Ids(IEnumerable<long> ids)
        {
            return ids.OrderBy(x => x).ToArray();
        }

        [Fact]
        public void Payers()
        {
            var dao = Dao();

            // With true, only persons who have documents are listed. The first inspectorate yields
            // just the physical person, no inspectorate adds the juridical one after it, and false
            // brings in the person without documents for a count of 3.
            var inFirst = dao.GetAllPerson(true, first.Id).Single();
            Assert.Equal(new object[] { 100L, "Иванов Иван", "Салехард" }, new object[] { inFirst.Number, inFirst.FullName, inFirst.Address });
            Assert.Equal(new[] { "Иванов Иван", "ООО Ромашка" }, dao.GetAllPerson(true, null).Select(x => x.FullName));
            Assert.Equal(3, dao.GetAllPerson(false, null).Count);
            Assert.Equal("Надым", dao.GetAllPersonView(romashka.Id).Address);

            var person = dao.GetPerson(ivanov.Id);
            Assert.Equal(new object[] { ivanov.Id, "Иванов Иван", "Салехард", 100L }, new object[] { person.Id, person.FullName, person.Address, person.Number });
            // Once a selected person is set in Current, GetPerson returns that person's values
            // instead of the requested one's.
            Current.SelectedPersonInPersonDataForm = new SelectedPerson { Id = 7, Name = "Выбранный", Address = "Тазовский", Number = 9 };
            var selected = dao.GetPerson(ivanov.Id);
            Assert.Equal(new object[] { 7L, "Выбранный", "Тазовский", 9L }, new object[] { selected.Id, selected.FullName, selected.Address, selected.Number });

            // A physical person's name joins surname, first name and middle name. A juridical
            // person's name uses Name, not Fullname. A plain Person gives an empty string even
            // though its Fullname is set.
            Assert.Equal("Иванов Иван Петрович", dao.FullName(ivanov.Id));
            Assert.Equal("ООО «Ромашка»", dao.FullName(romashka.Id));
            Assert.Equal("", dao.FullName(petrov.Id));
        }

        [Fact]
        public void RemainingMoney()
        {
            Current.Inspectorate_Id = first.Id;
            var dao = Dao();

            // In the first inspectorate, the null KBK has 100 from the unknown payment. The duty
            // KBK has 740 = 200 left on march + 500 of february + 40 of closed, with 200 from the
            // actions. The fine KBK has 200. The 80 in the second inspectorate is absent.
            var remaining = dao.GetAllRemiense(100, paidActions);
            Assert.Equal(new[] { ":100:0", "18210807:740:200", "18811630:200:0" },
                remaining.Select(x => x.KBK + ":" + x.Remiense.Value.ToString("0") + ":" + x.SumOnOperation.Value.ToString("0")).OrderBy(x => x));

            int count;
            // The filter is a SQL fragment and the sort is an ORDER BY expression. Dropping the
            // null KBK leaves 740 and 200. Sorted descending, the page at index 1 with size 1 is
            // the fine row, and count is the filtered total.
            var page = dao.GetAllRemienseWithPaging(100, first.Id, paidActions, 1, 1, " AND KBK IS NOT NULL", "Remiense DESC", out count);
            Assert.Equal(2, count);
            Assert.Equal("18811630", page.Single().KBK);
            Assert.Equal(200m, page.Single().Remiense);
            // Index 0 gives the top row, the duty KBK with its 200 on operation. Without the
            // filter, all 3 rows count.
            Assert.Equal(200m, dao.GetAllRemienseWithPaging(100, first.Id, paidActions, 0, 1, "", "Remiense DESC", out count).Single().SumOnOperation);
            Assert.Equal(3, count);

            var kbks = new List<string> { "18210807", " ", "18811630" };
            // 700 is march's 200 plus february's 500. The closed 40 and the fine KBK of the other
            // group are left out. An empty list, or a list of only blanks, gives 0.
            Assert.Equal(700m, dao.GetResidueOnPersonNumber(duty.Id, 100, kbks, first.Id));
            Assert.Equal(0m, dao.GetResidueOnPersonNumber(duty.Id, 100, new List<string>(), first.Id));
            Assert.Equal(0m, dao.GetResidueOnPersonNumber(duty.Id, 100, new List<string> { " " }, first.Id));
            // Setting option 160 to 1 alone keeps 700. With IsOnlineClient also true, the second
            // inspectorate's 80 is added for 780.
            var option = new RegionOptionDAO(Rows).Get(160);
            option.ValueData = "1";
            Rows.SaveChanges();
            Assert.Equal(700m, dao.GetResidueOnPersonNumber(duty.Id, 100, kbks, first.Id));
            Current.IsOnlineClient = true;
            Assert.Equal(780m, dao.GetResidueOnPersonNumber(duty.Id, 100, kbks, first.Id));
        }

        [Fact]
        public void PersonsDocuments()
        {
            var dao = Dao();

            var documents = dao.GetAllByPersonNumber(100);
            // These are all six of the person's documents across both inspectorates, closed and
            // unknown included.
            Assert.Equal(Ids(new[] { march.Id, february.Id, elsewhere.Id, closed.Id, fine.Id, unknown.Id }), Ids(documents.Select(x => x.Id)));
            Assert.All(documents, x => Assert.Equal("Иванов Иван", x.Person.Fullname));

            var views = dao.GetAllPaymentByPersonNumber(100);
            Assert.Equal(6, views.Count);
            var marchView = views.Single(x => x.Id == march.Id);
            // The view has residue 200 (500 − 300), 1 for a known payment, the OKATO code and the
            // group name.
            Assert.Equal(new object[] { 200m, 1, "111", "Госпошлина" }, new object[] { marchView.Residue, marchView.KnownOrUnknown, marchView.Okato, marchView.TypePayment });
            Assert.True(views.Single(x => x.Id == closed.Id).IsClosed);
            // Only known payments are listed, largest sum first. The expected order keeps march
            // before february on their 500 tie.
            Assert.Equal(new[] { march.Id, february.Id, fine.Id, elsewhere.Id, closed.Id },
                dao.GetAllPaymentByPersonNumber(100, "MoneySum DESC", " AND KnownOrUnknown = 1").Select(x => x.Id));

            int count;
            // By ascending sum the rows are 40, 80, 100, 200, 500, 500. The arguments 2 and 2
            // select the third and fourth rows, while count stays at the full 6.
            Assert.Equal(new[] { unknown.Id, fine.Id }, dao.GetWithPagingForPerson(100, 2, 2, "MoneySum", out count).Select(x => x.Id));
            Assert.Equal(6, count);

            // This matches on number and sum. Passing march's id excludes it, which leaves
            // february.
            Assert.Equal(february.Id, dao.GetEquelsPaymentByPersonNumber(100, "1", 500m, march.Id).Single().Id);
            Assert.Equal(2, dao.GetEquelsPaymentByPersonNumber(100, "1", 500m).Count);
            // The exact match also takes date, KBK and OKATO. Number 2 finds nothing, while number
            // 0 still finds february, whose number is 1, so 0 is expected not to restrict the
            // number.
            Assert.Equal(march.Id, dao.GetEqualPaymentByPersonNumber(100, "1", 500m, new DateTime(2026, 3, 5), "18210807", "111"));
            Assert.Null(dao.GetEqualPaymentByPersonNumber(100, "2", 500m, new DateTime(2026, 3, 5), "18210807", "111"));
            Assert.Equal(february.Id, dao.GetEqualPaymentByPersonNumber(100, "0", 500m, new DateTime(2026, 2, 1), "18210807", "111"));
        }

        [Fact]
        public void AllDocuments()
        {
            var dao = Dao();
            var ofFirst = Ids(new[] { march.Id, february.Id, closed.Id, fine.Id, unknown.Id });

            Assert.Equal(ofFirst, Ids(dao.GetAllPayment(first.Id, null, null, null, null).Select(x => x.Id)));
            Assert.Equal(7, dao.GetAllPayment(null, null, null, null, null).Count);
            // Payment dates from day 5 to day 7 include both ends and skip the unknown payment,
            // which is given no date.
            Assert.Equal(Ids(new[] { march.Id, elsewhere.Id, closed.Id, firms.Id }), Ids(dao.GetAllPayment(null, new DateTime(2026, 3, 5), new DateTime(2026, 3, 7), null, null).Select(x => x.Id)));
            // The last pair of arguments filters on presentation date, which only march has.
            Assert.Equal(march.Id, dao.GetAllPayment(null, null, null, new DateTime(2026, 3, 10), new DateTime(2026, 3, 10)).Single().Id);

            // The padded lower-case search text still finds the physical person's documents, so it
            // is expected to be trimmed and matched regardless of case.
            Assert.Equal(ofFirst, Ids(dao.GetPaymentDocumentsWithPaging(first.Id, null, null, null, null, " иванов ").Select(x => x.Id)));
            Assert.Equal(firms.Id, dao.GetPaymentDocumentsWithPaging(null, new DateTime(2026, 3, 1), null, null, null, "ромашка").Single().Id);
            Assert.Empty(dao.GetPaymentDocumentsWithPaging(second.Id, null, null, null, null, "петров"));

            var byId = dao.GetById(march.Id);
            Assert.Equal(new object[] { 500m, "Иванов Иван", new DateTime(2026, 3, 5) }, new object[] { byId.MoneySum, byId.PersonFullName, byId.DatePay });
            Assert.Equal(Ids(new[] { march.Id, february.Id }), Ids(dao.GetPaymentsByNumber("1").Select(x => x.Id)));
        }
    }
}
