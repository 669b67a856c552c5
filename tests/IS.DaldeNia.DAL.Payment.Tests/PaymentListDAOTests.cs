/*
 * Exercises the payment list DAOs against a database seeded in the constructor. Each test builds a
 * DAO over a new UnitOfWork(false), queries it and checks ids, counts and money values worked out
 * from the seeded rows. The constructor adds entities through Add, then patches columns with raw
 * SQL through Rows.ExecuteQuery. Those patches set presentation dates, the old KBK of the action
 * type, and the OperationSet rows that paid actions point to by Operation_Id. Payments of person
 * 100 at the first inspectorate drive most of the expected residues, together with the tractor and
 * trailer actions paid from the march document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Payment;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Payment.Interfaces;
using IS.DaldeNia.Platform.Core.Data;
using Xunit;

namespace IS.DaldeNia.DAL.Payment.Tests
{
    using Payment = IS.DaldeNia.Platform.Core.Data.Payment;

    /// <summary>
    /// The lists read from the database's views and functions.
    /// </summary>
    public class PaymentListDAOTests : Database
    {
        private readonly Inspectorate first, second;
        private readonly PaymentGroup duty;
        private readonly PaidActionType registration;
        /// <summary>
        /// Three known payments of person 100. march and february share number "1" and sum 500,
        /// which the matching-payment lookup relies on.
        /// </summary>
        private readonly KnownPayment march, lateMarch, february;
        /// <summary>
        /// Both use the registration type. tractor costs 300 and is paid 200 from march, while
        /// trailer costs 100 and is paid in full, so only tractor keeps a residue of 100.
        /// </summary>
        private readonly PaidAction tractor, trailer;
        private readonly Payment tractorPayment;

        public PaymentListDAOTests()
        {
            first = Add(new Inspectorate { Code = 1 });
            second = Add(new Inspectorate { Code = 2 });
            var ivanov = Add(new Person { Number = 100, Fullname = "Иванов Иван" });
            var oneil = Add(new Person { Number = 200, Fullname = "О'Нил Шон" });
            Add(new Person { Number = 300, Fullname = "Петров Пётр" });
            duty = Add(new PaymentGroup { Name = "Госпошлина" });
            var fines = Add(new PaymentGroup { Name = "Штрафы" });
            var dutyKbk = Add(new KBK { Code = "18210807", PaymentGroup = duty });
            var fineKbk = Add(new KBK { Code = "18811630", PaymentGroup = fines });
            var okato = Add(new OKATO { Code = "111" });
            march = Add(new KnownPayment { Number = "1", MoneySum = 500m, PaymentDate = new DateTime(2026, 3, 5), Person = ivanov, Inspectorate = first, KBK = dutyKbk, PaymentGroup = duty, OKATO = okato });
            lateMarch = Add(new KnownPayment { Number = "2", MoneySum = 200m, PaymentDate = new DateTime(2026, 3, 20), Person = ivanov, Inspectorate = first, KBK = fineKbk, PaymentGroup = fines, OKATO = okato });
            february = Add(new KnownPayment { Number = "1", MoneySum = 500m, PaymentDate = new DateTime(2026, 2, 1), Person = ivanov, Inspectorate = first, KBK = dutyKbk, PaymentGroup = duty, OKATO = okato });
            // Unknown payment with no KBK and no payment date. It yields the null-KBK
            // remaining-money row of 100 and is the fourth document of person 100.
            Add(new UnknownPayment { Number = "3", MoneySum = 100m, Person = ivanov, Inspectorate = first, AdjustmentPayment = new AdjustmentPayment { PaymentGroup = duty } });
            // Belongs to person 200 at the second inspectorate, so searches filtered by the first
            // inspectorate leave it out.
            Add(new KnownPayment { Number = "4", MoneySum = 50m, PaymentDate = new DateTime(2026, 3, 6), Person = oneil, Inspectorate = second, OKATO = okato });
            // Presentation dates are written by SQL after the entities are saved. march is
            // presented on 10 March and lateMarch on 2 April, which the presentation-period filter
            // separates.
            Rows.ExecuteQuery<int>("UPDATE PaymentDocumentSet SET DatePresentation = {0} WHERE Id = {1}", new DateTime(2026, 3, 10), march.Id);
            Rows.ExecuteQuery<int>("UPDATE PaymentDocumentSet SET DatePresentation = {0} WHERE Id = {1}", new DateTime(2026, 4, 2), lateMarch.Id);

            registration = Add(new PaidActionType { Code = "01", Name = "Регистрация", KBK = "18210807", PaymentGroup_Id = duty.Id });
            // Sets the old KBK on every action type row so lookups by the old code can be checked.
            Rows.ExecuteQuery<int>("UPDATE PaidActionTypeSet SET OldKBK = '18210801'");
            // Operation 1 is stamped at 10:00 on 6 March, and operation 2 falls before March.
            Operation(1, "Регистрация трактора", new DateTime(2026, 3, 6, 10, 0, 0));
            Operation(2, "Регистрация прицепа", new DateTime(2026, 1, 10));
            // Operation_Id refers to the OperationSet rows inserted just above.
            tractor = Add(new PaidAction { InternalPaidActionType = registration, Operation_Id = 1, Price = 300m });
            trailer = Add(new PaidAction { InternalPaidActionType = registration, Operation_Id = 2, Price = 100m });
            tractorPayment = Add(new Payment { Price = 200m, PaidAction = tractor, PaymentDocument = march });
            Add(new Payment { Price = 100m, PaidAction = trailer, PaymentDocument = march });
        }

        /// <summary>
        /// Inserts an OperationSet row with the given id, name and date. Person 100, inspectorate
        /// code 1, the car columns and the inspector are fixed. The helper does not stop the same
        /// id from being inserted twice, which one test relies on.
        /// </summary>
        private void Operation(long id, string name, DateTime date)
        {
            Rows.ExecuteQuery<int>("INSERT INTO OperationSet (Id, Name, OperationDate, PersonNumber, InspectorateCode, GrzCar, MarkName, CarName, OperationInspectorFullName) " +
                "VALUES ({0}, {1}, {2}, 100, 1, '1234АВ', 'МТЗ', 'Беларус', 'Сидоров')", id, name, date);
        }

        /// <summary>
        /// Sorts ids ascending so lists compare equal whatever order a DAO returns them in.
        /// </summary>
        private static long[] Ids(IEnumerable<long> ids)
        {
            return ids.OrderBy(x => x).ToArray();
        }

        [Fact]
        public void ClaimCheckRegisterListsByDateAndDeletes()
        {
            // Added late-first, so the expected early-then-late order shows that GetAll sorts by
            // OperationDate rather than by insertion.
            var late = Add(new ClaimCheck { OperationDate = new DateTime(2026, 5, 1) });
            var early = Add(new ClaimCheck { OperationDate = new DateTime(2026, 4, 1) });
            var dao = new ClaimCheckViewDAO(new UnitOfWork(false));

            Assert.Equal(new[] { early.Id, late.Id }, dao.GetAll().Select(x => x.Id));
            dao.DeleteAndCommit(early.Id);
            // A fresh UnitOfWork reads the committed state after DeleteAndCommit.
            Assert.Equal(late.Id, new ClaimCheckViewDAO(new UnitOfWork(false)).GetAll().Single().Id);
        }

        [Fact]
        public void PayerSearch()
        {
            var dao = new AllPersonViewNewDAO(new UnitOfWork(false));

            // Name matching is expected to ignore surrounding spaces and letter case, and to
            // accept an apostrophe in the name.
            Assert.Equal(100, dao.GetList(new AllPersonQueryParam { Name = " Иван " }).Single().Number);
            Assert.Equal(100, dao.GetList(new AllPersonQueryParam { Name = "иван" }).Single().Number);
            Assert.Equal(200, dao.GetList(new AllPersonQueryParam { Name = "О'Нил" }).Single().Number);
            // An empty query parameter returns all three persons, including Петров, who has no
            // payments.
            Assert.Equal(3, dao.GetList(new AllPersonQueryParam()).Count);
            // With OnlyWithPayments and the first inspectorate only person 100 remains, since
            // person 200 paid at the second inspectorate. Without the inspectorate filter both
            // payers count.
            Assert.Equal(100, dao.GetList(new AllPersonQueryParam { OnlyWithPayments = true, InspectorateId = first.Id }).Single().Number);
            Assert.Equal(2, dao.GetList(new AllPersonQueryParam { OnlyWithPayments = true }).Count);
            // A query parameter of another type is rejected with a plain Exception carrying this
            // message.
            var error = Assert.Throws<Exception>(() => dao.GetList(new PaymentDocumentQueryParam()));
            Assert.Equal("Ошибка получения данных по плательщикам:", error.Message);
        }

        [Fact]
        public void RemainingMoneyPerGroupAndKbkWithAndWithoutPaidActions()
        {
            var dao = new PaymentMoneyRemienseViewNewDAO(new UnitOfWork(false));
            // Two unsaved paid actions of the registration type, 150 and 50, stand for the
            // operation being prepared.
            var paidActions = new List<PaidAction>
            {
                new PaidAction { InternalPaidActionType = registration, Price = 150m },
                new PaidAction { InternalPaidActionType = registration, Price = 50m },
            };

            var rows = dao.GetList(new PaymentMoneyRemienseQueryParam { PersonNumber = 100, InspectorateId = first.Id, PaidActions = paidActions });
            var dutyRow = rows.Single(x => x.KBK == "18210807");
            // 700 is march's residue of 200 (500 minus the 200 and 100 payments) plus february's
            // untouched 500. SumOnOperation is 150 + 50 from the passed actions whose type carries
            // this KBK.
            Assert.Equal(700m, dutyRow.Remiense);
            Assert.Equal(duty.Id, dutyRow.PaymentGroup_Id);
            Assert.Equal(200m, dutyRow.SumOnOperation);
            // lateMarch's 200 sits under the fines KBK, and the KBK-less unknown payment forms its
            // own row of 100.
            Assert.Equal(200m, rows.Single(x => x.KBK == "18811630").Remiense);
            Assert.Equal(100m, rows.Single(x => x.KBK == null).Remiense);

            // Without paid actions the same three rows return with a SumOnOperation of zero.
            var without = dao.GetList(new PaymentMoneyRemienseQueryParam { PersonNumber = 100, InspectorateId = first.Id });
            Assert.Equal(3, without.Count);
            Assert.All(without, x => Assert.Equal(0m, x.SumOnOperation));
        }

        [Fact]
        public void PaymentDocumentLists()
        {
            var dao = new PaymentDocumentViewNewDAO(new UnitOfWork(false));

            // Person 100 has four documents: the three known payments and the unknown one.
            Assert.Equal(4, dao.GetList(new PaymentDocumentQueryParam { IsQueryByPerson = true, PersonNumber = 100 }).Count);
            // OnlyWithResidue keeps the three known payments and drops the unknown one. march has
            // 500 minus 300 paid out, leaving 200.
            var withResidue = dao.GetList(new PaymentDocumentQueryParam { IsQueryByPerson = true, PersonNumber = 100, OnlyWithResidue = true });
            Assert.Equal(Ids(new[] { march.Id, lateMarch.Id, february.Id }), Ids(withResidue.Select(x => x.Id)));
            Assert.Equal(200m, withResidue.Single(x => x.Id == march.Id).Residue);

            // Both payment-date bounds are inclusive, since payments on 5 and 20 March are both
            // returned.
            var inMarch = new PaymentDocumentQueryParam { InspectorateId = first.Id, DatePaymentFrom = new DateTime(2026, 3, 5), DatePaymentTo = new DateTime(2026, 3, 20), Name = "Иванов" };
            Assert.Equal(Ids(new[] { march.Id, lateMarch.Id }), Ids(dao.GetList(inMarch).Select(x => x.Id)));
            // Adding presentation dates from 10 to 31 March drops lateMarch, which was presented
            // on 2 April.
            inMarch.DatePresentationFrom = new DateTime(2026, 3, 10);
            inMarch.DatePresentationTo = new DateTime(2026, 3, 31);
            Assert.Equal(march.Id, dao.GetList(inMarch).Single().Id);
            inMarch.Name = "Петров";
            Assert.Empty(dao.GetList(inMarch));
            // With no filters all five seeded documents of both persons are listed.
            Assert.Equal(5, dao.GetList(new PaymentDocumentQueryParam()).Count);

            IPaymentDocumentViewNewDAO same = dao;
            // Looks for other documents of person 100 with number "1" and sum 500, leaving out the
            // document whose id is passed. Only february matches.
            Assert.Equal(february.Id, same.GetEquelsPaymentByPersonNumber(100, "1", 500m, march.Id).Single().Id);
        }

        [Fact]
        public void PaidActionsWithResidueByPersonAndKbk()
        {
            var dao = new PaidActionViewDAO(new UnitOfWork(false));

            // Tractor costs 300 with 200 paid, leaving a residue of 100. Trailer is fully paid and
            // is not listed.
            var byKbk = dao.Get(100, "18210807").Single();
            Assert.Equal(tractor.Id, byKbk.Id);
            Assert.Equal(100m, byKbk.Residue);
            // The old KBK set on the action type finds the same action.
            Assert.Equal(tractor.Id, dao.Get(100, "18210801").Single().Id);

            // Inserts a second OperationSet row with id 1. Once the operation id is ambiguous, Get
            // is expected to throw InvalidOperationException.
            Operation(1, "Регистрация трактора (повтор)", new DateTime(2026, 3, 6));
            Assert.Throws<InvalidOperationException>(() => dao.Get(100, "18210807"));
        }

        [Fact]
        public void PaidActionsOfPaymentsDocumentsAndPeriods()
        {
            var dao = new PaidActionViewDAO(new UnitOfWork(false));

            // The action text starts with the operation name followed by a comma.
            Assert.StartsWith("Регистрация трактора,", dao.GetAction(new Payment { Id = tractorPayment.Id }));
            var unitOfWork = new UnitOfWork(false);
            // The payment is added to the DbSet but never saved, so it has no stored row and
            // GetAction returns null.
            var unsaved = unitOfWork.DbSet<Payment>().Add(new Payment { Price = 1m, PaidAction = new PaidAction() });
            Assert.Null(new PaidActionViewDAO(unitOfWork).GetAction(unsaved));
            var onDocument = dao.GetPaidActionViewOnDocument(march.Id);
            Assert.Equal(Ids(new[] { tractor.Id, trailer.Id }), Ids(onDocument.Select(x => x.Id)));
            Assert.All(onDocument, x => Assert.Equal(march.Id, x.PaymentDocument_Id));

            // The tractor operation at 10:00 on 6 March counts in a period ending on 6 March, so
            // the end date covers that whole day. The January trailer operation is outside the
            // period.
            var march2026 = dao.GetPersonPaidActions(null, 100, new DateTime(2026, 3, 1), new DateTime(2026, 3, 6));
            Assert.Equal(200m, march2026.Single().SumPayment);
            // A first argument of 1 keeps the row and 2 matches nothing. The seeded operations all
            // carry inspectorate code 1.
            Assert.Single(dao.GetPersonPaidActions(1, 100, new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            Assert.Empty(dao.GetPersonPaidActions(2, 100, new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            // Before 1 March only the trailer payment of 100 exists, on an operation dated 10
            // January.
            Assert.Equal(100m, dao.GetSumBeforePeriod(null, 100, new DateTime(2026, 3, 1)));
            Assert.Equal(0m, dao.GetSumBeforePeriod(2, 100, new DateTime(2026, 3, 1)));
        }

        [Fact]
        public void PaymentViewsOfDocument()
        {
            var views = new PaymentViewDAO(new UnitOfWork(false)).GetPaymentViewByPaymentDocumentId(march.Id);

            var view = views.Single(x => x.Id == tractorPayment.Id);
            // march carries exactly two payments, for the tractor and the trailer.
            Assert.Equal(2, views.Count);
            Assert.Equal("01", view.Code);
            Assert.Equal("Регистрация", view.Name);
            Assert.Equal(200m, view.Price);
            // Action joins the operation name and its date and time with two spaces between them.
            Assert.Equal("Регистрация трактора  06.03.2026 10:00:00", view.Action);
            // Plate and inspector come from the fixed columns of the Operation helper.
            Assert.Equal("1234АВ", view.GrzCar);
            Assert.Equal("Сидоров", view.InspectorName);
        }

        [Fact]
        public void DutiesReportOfOkatoInPeriod()
        {
            // Filters by the first inspectorate, OKATO "111" and payment dates from 1 February to
            // 5 March inclusive, so lateMarch on 20 March is left out.
            var report = new PaymentDutiesReportDAO(new UnitOfWork(false)).GetReport(first.Id, new DateTime(2026, 2, 1), new DateTime(2026, 3, 5), "111");

            // Rows come back in payment-date order, february before march.
            Assert.Equal(new[] { february.Id, march.Id }, report.Select(x => x.Id));
            Assert.Equal("1", report[0].DocNumber);
        }
    }
}
