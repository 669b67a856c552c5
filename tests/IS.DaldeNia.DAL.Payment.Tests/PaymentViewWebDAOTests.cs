/*
 * Checks the in-memory filtering and sorting of PaymentViewWebDAO.GetFilteredAndOrderData on a
 * fixed list of four payment views, without seeded database rows. Searches are keyed by property
 * name and typed through a name-to-type map. The sort falls back to a default expression when none
 * is given.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data.View;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using Xunit;

namespace IS.DaldeNia.DAL.Payment.Tests
{
    public class PaymentViewWebDAOTests
    {
        private static readonly List<PaymentView> Views = new List<PaymentView>
        {
            new PaymentView { Id = 1, Name = "Регистрация трактора", Price = 100m },
            new PaymentView { Id = 2, Name = "РЕГИСТРАЦИЯ прицепа", Price = 250m },
            new PaymentView { Id = 3, Name = "Регистрация комбайна", Price = 100m },
            new PaymentView { Id = 4, Name = "Осмотр", Price = 100m },
        };

        private static List<PaymentView> Filter(string sortBy, string defaultSortBy, Dictionary<string, SearchItem> searchBy, Dictionary<string, string> searchByType)
        {
            return new PaymentViewWebDAO(new UnitOfWork(false)).GetFilteredAndOrderData(Views, sortBy, defaultSortBy, searchBy, searchByType);
        }

        [Fact]
        public void FiltersTextIgnoringCaseAndTypedValuesThenSortsDescending()
        {
            // Name matches регистрация ignoring case (views 1, 2 and 3), and Price equals 100 as a
            // decimal (views 1, 3 and 4). Only 1 and 3 meet both conditions, sorted by Id
            // descending.
            var result = Filter("Id desc", "Name",
                new Dictionary<string, SearchItem> { { "Name", new SearchItem { Value = "регистрация" } }, { "Price", new SearchItem { Value = "100.00" } } },
                new Dictionary<string, string> { { "Name", "System.String" }, { "Price", "System.Decimal" } });

            Assert.Equal(new long[] { 3, 1 }, result.Select(x => x.Id));
        }

        [Fact]
        public void SortsByDefaultWhenSortByIsEmpty()
        {
            // An empty sortBy falls back to Price desc, putting the 250 view first. With no
            // searches all four views are kept.
            var result = Filter("", "Price desc", new Dictionary<string, SearchItem>(), new Dictionary<string, string>());

            Assert.Equal(2, result.First().Id);
            Assert.Equal(4, result.Count);
        }
    }
}
