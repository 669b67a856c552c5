using System;
using System.Linq;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Payment.Interface;
using IS.DaldeNia.Platform.Core.Data;
using Xunit;

namespace IS.DaldeNia.DAL.Payment.Tests
{
    public class OkatoDAOTests : Database
    {
        private readonly Inspectorate first, second;
        /// <summary>
        /// a is active and default in the first inspectorate, b is active in the first, c is
        /// inactive in the second, and d is active with no inspectorate. The expectations below
        /// follow from this mix.
        /// </summary>
        private readonly OKATO a, b, c, d;

        public OkatoDAOTests()
        {
            first = Add(new Inspectorate { Code = 1, ShortInspectorateName = "Первая" });
            second = Add(new Inspectorate { Code = 2, ShortInspectorateName = "Вторая" });
            a = Add(new OKATO { Code = "111", Inspectorate = first, IsActive = true, IsDefault = true });
            b = Add(new OKATO { Code = "222", Inspectorate = first, IsActive = true });
            c = Add(new OKATO { Code = "333", Inspectorate = second });
            d = Add(new OKATO { Code = "444", IsActive = true });
        }

        private static long[] Ids(System.Collections.Generic.IEnumerable<OKATO> items)
        {
            return items.Select(x => x.Id).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void ReadsTheDictionary()
        {
            var dao = new OkatoDAO(new UnitOfWork(false));

            // Get() leaves out the inactive c, while Get(false) includes c with its inspectorate
            // loaded.
            Assert.Equal(Ids(new[] { a, b, d }), Ids(dao.Get()));
            Assert.Equal("Вторая", dao.Get(false).Single(x => x.Id == c.Id).Inspectorate.ShortInspectorateName);
            Assert.Equal(Ids(new[] { a, b }), Ids(dao.GetByInspectorateId(first.Id)));
            // The second inspectorate owns only the inactive c, so the empty result shows that
            // inactive codes are filtered out here.
            Assert.Empty(dao.GetByInspectorateId(second.Id));
            Assert.Equal(a.Id, dao.GetDefaultByInspectorateId(first.Id).Single().Id);
            Assert.Equal(b.Id, dao.GetOKATOOnCode("222", first.Id).Id);
            Assert.Null(dao.GetOKATOOnCode("222", second.Id));
            // Code 444 matches d and the second inspectorate matches c, so both OR variants return
            // c and d, with the inactive c included.
            Assert.Equal(Ids(new[] { c, d }), Ids(dao.GetByCodeOrInspectorateId("444", second.Id)));
            Assert.Equal(Ids(new[] { c, d }), Ids(dao.GetByInspectorateIdOrCode("444", second.Id)));
            // Get(false) has already loaded inspectorates into this context, yet no row comes back
            // with one. The fresh-context read then shows that Inspectorate_Id still holds c's
            // inspectorate.
            Assert.All(dao.GetAllWithotInspectorate(), x => Assert.Null(x.Inspectorate));
            var withoutInspectorate = new OkatoDAO(new UnitOfWork(false)).GetAllWithotInspectorate();
            Assert.Equal(Ids(new[] { a, b, c, d }), Ids(withoutInspectorate));
            Assert.All(withoutInspectorate, x => Assert.Null(x.Inspectorate));
            Assert.Equal(second.Id, withoutInspectorate.Single(x => x.Id == c.Id).Inspectorate_Id);
        }

        [Fact]
        public void CountsKnownPaymentsWithTheCode()
        {
            Add(new KnownPayment { Number = "1", OKATO = a });
            Add(new KnownPayment { Number = "2", OKATO = b });

            Assert.Equal(1, new OkatoDAO(new UnitOfWork(false)).GetCountPayments(a.Id));
        }

        [Fact]
        public void DeactivatesAndUnsetsDefaults()
        {
            var unitOfWork = new UnitOfWork(false);
            var dao = new OkatoDAO(unitOfWork);
            dao.DeactivateAndCommit(b.Id);
            dao.SetNotDefaultAllOKATO(b.Id, first.Id);
            // Both calls share one context and this save persists them. a losing its default shows
            // that SetNotDefaultAllOKATO clears other codes of the first inspectorate, not only b.
            unitOfWork.SaveChanges();

            var saved = new OkatoDAO(new UnitOfWork(false)).Get(false);
            Assert.False(saved.Single(x => x.Id == b.Id).IsActive);
            Assert.False(saved.Single(x => x.Id == a.Id).IsDefault);
            Assert.Throws<ApplicationException>(() => dao.DeactivateAndCommit(999));
        }

        [Fact]
        public void FindsTheSiteDefaultWithAndWithoutInspectorateAndExcludedId()
        {
            var common1 = Add(new OKATO { Code = "501", IsDefaultForSite = true });
            var common2 = Add(new OKATO { Code = "502", IsDefaultForSite = true });
            var own1 = Add(new OKATO { Code = "601", Inspectorate = first, IsDefaultForSite = true });
            var own2 = Add(new OKATO { Code = "602", Inspectorate = first, IsDefaultForSite = true });
            IOkatoDAO dao = new OkatoDAO(new UnitOfWork(false));

            // There are two site defaults without an inspectorate and two in the first
            // inspectorate. Either code of a pair may come back, and an excluded id leaves the
            // other one. The second inspectorate has none, so it gets null rather than a common
            // code.
            Assert.Contains(dao.FindDefaultForSite(null, null).Id, new[] { common1.Id, common2.Id });
            Assert.Equal(common2.Id, dao.FindDefaultForSite(common1.Id, null).Id);
            Assert.Contains(dao.FindDefaultForSite(null, first.Id).Id, new[] { own1.Id, own2.Id });
            Assert.Equal(own1.Id, dao.FindDefaultForSite(own2.Id, first.Id).Id);
            Assert.Null(dao.FindDefaultForSite(null, second.Id));
        }
    }
}
