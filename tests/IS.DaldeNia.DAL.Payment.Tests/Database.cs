using System;
using System.Data.Entity;
using System.IO;
using System.Runtime.CompilerServices;
using IS.DaldeNia.DAL.Common;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IS.DaldeNia.DAL.Payment.Tests
{
    /// <summary>
    /// Each test on a fresh database file of the SQL Server stand-in; Add puts rows in as the host does.
    /// </summary>
    public abstract class Database
    {
        /// <summary>
        /// Runs once before any test, so every context opened later uses StandInConfiguration.
        /// </summary>
        [ModuleInitializer]
        internal static void RegisterStandIn()
        {
            DbConfiguration.SetConfiguration(new StandInConfiguration());
        }

        protected readonly UnitOfWork Rows;

        protected Database()
        {
            // xUnit builds one instance per test, so each test gets its own file. The variable is
            // process-wide, which is why parallel runs are disabled above.
            Environment.SetEnvironmentVariable(StandInConnectionFactory.FileSetting, Path.Combine(Path.GetTempPath(), "daldenia-" + Guid.NewGuid() + ".db"));
            Rows = new UnitOfWork(false);
        }

        /// <summary>
        /// Saves at once so the row and any new objects it references get their Ids before the test
        /// uses them.
        /// </summary>
        protected T Add<T>(T row) where T : class
        {
            Rows.DbSet<T>().Add(row);
            Rows.SaveChanges();
            return row;
        }
    }
}
