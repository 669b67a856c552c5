/*
 * Tests the DAOs for known, unknown and adjustment payments, payment documents and payment groups
 * over one fixture. The fixture holds two inspectorates, two persons, a group with one KBK and one
 * OKATO. It also holds a fully linked known payment, a sparse one for the other person, an unknown
 * payment that carries an adjustment, and two Payment rows that tie money to documents. Each DAO
 * gets a new UnitOfWork, so related entities in the assertions come from the database, not from
 * the fixture's tracked objects.
 */
using System;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Payment.Interfaces;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.DAL.Payment.Tests
{
    using Payment = IS.DaldeNia.Platform.Core.Data.Payment;

    /// <summary>
    /// Known, unknown and adjustment payments and payment documents.
    /// </summary>
    public class PaymentDocumentDAOTests : Database
    {
        private readonly Inspectorate first, second;
        private readonly Person person, other;
        private readonly PaymentGroup group;
        private readonly OKATO okato;
        private readonly KnownPayment known;
        private readonly UnknownPayment unknown;
        private readonly PaidAction action;
        private readonly Payment payment;

        public PaymentDocumentDAOTests()
        {
            first = Add(new Inspectorate { Code = 1 });
            second = Add(new Inspectorate { Code = 2 });
            person = Add(new Person { Number = 100, Region = new Region { Name = "Север" } });
            other = Add(new Person { Number = 200 });
            group = Add(new PaymentGroup { Name = "Госпошлина" });
            okato = Add(new OKATO { Code = "111", IsActive = true });
            var kbk = Add(new KBK { Code = "18210807", PaymentGroup = group });
            known = Add(new KnownPayment
            {
                Number = "П-1", MoneySum = 500m, Person = person, Inspectorate = first, KBK = kbk, OKATO = okato, PaymentGroup = group,
                GISGMPBankIdentity = "BANK", GISGMPPaymentId = "UIN-1", PguId = "PGU-1",
                PaymentDocumentType = new PaymentDocumentType { ShortName = "п/п" }
            });
            // This known payment belongs to the other person in the second inspectorate and uses a
            // different UIN. The duplicate, UIN and other-inspectorate checks rely on it.
            Add(new KnownPayment { Number = "П-2", Person = other, Inspectorate = second, GISGMPPaymentId = "UIN-2" });
            unknown = Add(new UnknownPayment
            {
                Number = "Н-1", Person = person, Inspectorate = first,
                AdjustmentPayment = new AdjustmentPayment { OKATOAdjustment = okato, PaymentGroup = group }
            });
            action = Add(new PaidAction { Operation_Id = 77, Price = 300m });
            // The 300 payment links the paid action to the known document. The 50 payment below
            // has no action and belongs to the unknown document.
            payment = Add(new Payment { Price = 300m, PaidAction = action, PaymentDocument = known });
            Add(new Payment { Price = 50m, PaymentDocument = unknown });
        }

        [Fact]
        public void KnownPaymentsByPersonAndById()
        {
            var dao = new KnownPaymentDAO(new UnitOfWork(false));

            // Single succeeds because only the known payment comes back, not the same person's
            // unknown payment.
            var byPerson = dao.GetAllByPerson(person.Id).Single();
            Assert.Equal("18210807", byPerson.KBK.Code);
            Assert.Equal("Север", byPerson.Person.Region.Name);
            var byId = dao.GetById(known.Id);
            Assert.Equal("111", byId.OKATO.Code);
            Assert.Equal(300m, byId.Payment.Single().Price);
        }

        [Fact]
        public void KnownPaymentUinDuplicateCheck()
        {
            var dao = new KnownPaymentDAO(new UnitOfWork(false));

            // Both calls use the same bank and UIN. The owner's person number 100 gives true and
            // the other person's 200 gives false, so the check is made per person.
            Assert.True(dao.IsExistsEqualGISGMPPayment("BANK", "UIN-1", 100));
            Assert.False(dao.IsExistsEqualGISGMPPayment("BANK", "UIN-1", 200));
        }

        [Fact]
        public void UnknownPaymentWithAdjustmentAndItsDelete()
        {
            var unitOfWork = new UnitOfWork(false);
            var dao = new UnknownPaymentDAO(unitOfWork);

            var read = dao.GetById(unknown.Id);
            Assert.Equal("111", read.AdjustmentPayment.OKATOAdjustment.Code);
            Assert.Equal("Госпошлина", read.AdjustmentPayment.PaymentGroup.Name);
            Assert.Equal(50m, read.Payment.Single().Price);
            Assert.NotNull(new UnknownPaymentDAO(new UnitOfWork(false)).GetByIdForJS(unknown.Id).AdjustmentPayment);

            // The adjustment id is taken before the delete. After saving, the adjustment is gone
            // as well and no unknown payment remains.
            var adjustmentId = read.AdjustmentPayment.Id;
            dao.Delete(unknown.Id);
            unitOfWork.SaveChanges();

            var adjustments = new AdjustmentPaymentDAO(new UnitOfWork(false));
            Assert.False(adjustments.Exists(adjustmentId));
            Assert.Empty(new UnitOfWork(false).DbSet<UnknownPayment>().ToList());
        }

        [Fact]
        public void AdjustmentPaymentExists()
        {
            var dao = new AdjustmentPaymentDAO(new UnitOfWork(false));

            // The base context finds the one adjustment that was created with the unknown payment.
            Assert.True(dao.Exists(Rows.DbSet<AdjustmentPayment>().Single().Id));
            Assert.False(dao.Exists(999));
        }

        [Fact]
        public void PaymentDocumentLookups()
        {
            var dao = new PaymentDocumentDAO(new UnitOfWork(false));
            IPaymentDocumentDAO byUin = dao;

            Assert.Equal(300m, dao.GetByView(new PersonPaymentView { Id = known.Id }).Payment.Single().Price);
            // Get takes the paid action's id and returns the document that its payment points to.
            Assert.Equal(known.Id, dao.Get(action.Id).Id);
            var onPayment = dao.GetOnPayment(payment.Id);
            Assert.Equal("П-1", onPayment.Number);
            Assert.Equal("п/п", onPayment.PaymentDocumentType.ShortName);
            // A payment id that does not exist yields null.
            Assert.Null(dao.GetOnPayment(999));
            Assert.Equal(1, byUin.CountPaymentsByGisGmpPaymentId("UIN-1"));
            Assert.Equal(known.Id, byUin.PaymentsByGisGmpPaymentId("UIN-1").Id);
            Assert.True(dao.IsExistPaymentDocumnetOnGISGMPId("UIN-2"));
            // A second document with UIN-2 keeps the check true, so it allows several matches.
            // UIN-3 has no match.
            Add(new KnownPayment { Number = "П-3", Person = other, Inspectorate = second, GISGMPPaymentId = "UIN-2" });
            Assert.True(dao.IsExistPaymentDocumnetOnGISGMPId("UIN-2"));
            Assert.False(dao.IsExistPaymentDocumnetOnGISGMPId("UIN-3"));
            // 77 is the paid action's Operation_Id, which leads through its payment to the known
            // document.
            var onOperation = dao.GetOnOperation(77).Single();
            Assert.Equal(500m, onOperation.MoneySum);
            Assert.Equal("п/п", onOperation.PaymentDocumentType.ShortName);
            Assert.Equal(known.Id, dao.GetByPguId("PGU-1").Single().Id);
        }

        [Fact]
        public void PaymentAddedByAnotherInspectorate()
        {
            var dao = new PaymentDocumentDAO(new UnitOfWork(false));

            // Current.Inspectorate_Id is static and must be set before the call. The person's
            // documents are all in the first inspectorate, and the other person's only in the
            // second.
            Current.Inspectorate_Id = first.Id;
            Assert.False(dao.HavePaymentAddedOtherInspectorate(person.Id));
            Assert.True(dao.HavePaymentAddedOtherInspectorate(other.Id));
        }

        [Fact]
        public void PaymentGroupOfKbkAndGroupsWithKbk()
        {
            var dao = new PaymentGroupDAO(new UnitOfWork(false));

            // A KBK code resolves to its group and an unknown code to null. GetAll loads each
            // group's KBK list.
            Assert.Equal(group.Id, dao.GetGroupOnKBK("18210807").Id);
            Assert.Null(dao.GetGroupOnKBK("000"));
            Assert.Equal("18210807", dao.GetAll().Single().KBK.Single().Code);
        }
    }
}
