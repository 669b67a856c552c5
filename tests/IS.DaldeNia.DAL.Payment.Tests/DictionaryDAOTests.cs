/*
 * Tests the BIC dictionary DAO and the claim-check date query on the new database that each test
 * gets from Database. Reads go through a new UnitOfWork, so they show what was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using Xunit;

namespace IS.DaldeNia.DAL.Payment.Tests
{
    public class DictionaryDAOTests : Database
    {
        [Fact]
        public void BicDictionary()
        {
            var dao = new BicDAO(new UnitOfWork(false));
            dao.AddAll(new List<BIC> { new BIC { Code = "044525225", Name = "Сбербанк" }, new BIC { Code = "044525593", Name = "Альфа-Банк" } });

            // A second DAO on its own context counts the rows, which shows that AddAll saved both
            // rows.
            Assert.Equal(2, new BicDAO(new UnitOfWork(false)).GetAll().Count);
            Assert.Equal("Альфа-Банк", dao.GetBankByCode("044525593"));
            Assert.Null(dao.GetBankByCode("000000000"));
            dao.ClearAll();
            Assert.Empty(new BicDAO(new UnitOfWork(false)).GetAll());
        }

        [Fact]
        public void ClaimChecksByDateRangeIncludingBounds()
        {
            foreach (var day in new[] { 1, 10, 20, 21 })
                Add(new ClaimCheck { OperationDate = new DateTime(2026, 3, day) });

            // With checks on days 1, 10, 20 and 21 and a range of 10 to 20, only 10 and 20 come
            // back, so both bounds are inclusive.
            var found = new ClaimCheckDAO(new UnitOfWork(false)).GetByDateRange(new DateTime(2026, 3, 10), new DateTime(2026, 3, 20));

            Assert.Equal(new[] { 10, 20 }, found.Select(x => x.OperationDate.Day).OrderBy(x => x));
        }
    }
}
