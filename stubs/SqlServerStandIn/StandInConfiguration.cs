// SQL Server stand-in: EF6 configuration that runs the project's SQL Server model on SQLite.
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;

namespace SqlServerStandIn
{
    /// <summary>
    /// Registers the stand-in's provider and its default connection factory.
    /// The host calls DbConfiguration.SetConfiguration(new StandInConfiguration()) before the first context.
    /// </summary>
    public class StandInConfiguration : DbConfiguration
    {
        public const string InvariantName = "SqlServerStandIn";

        public StandInConfiguration()
        {
            SetProviderFactory(InvariantName, StandInProviderFactory.Instance);
            SetProviderServices(InvariantName, StandInProviderServices.Instance);
            SetDefaultConnectionFactory(new StandInConnectionFactory());
        }
    }

    /// <summary>
    /// Gives every database name the SQLite file named by the DALDENIA_SQLITE_FILE setting
    /// (DaldeNia.db in the working folder when unset).
    /// </summary>
    public class StandInConnectionFactory : IDbConnectionFactory
    {
        public const string FileSetting = "DALDENIA_SQLITE_FILE";

        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            var file = Environment.GetEnvironmentVariable(FileSetting);
            if (string.IsNullOrEmpty(file))
                file = Path.Combine(Directory.GetCurrentDirectory(), "DaldeNia.db");
            return new StandInConnection("Data Source=" + file);
        }
    }
}
