// SQL Server stand-in: provider factory and services; EF6's own SQL Server generator writes the T-SQL.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;

namespace SqlServerStandIn
{
    public class StandInProviderFactory : DbProviderFactory
    {
        public static readonly StandInProviderFactory Instance = new StandInProviderFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection(null);
        }

        public override DbCommand CreateCommand()
        {
            return new StandInCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new Microsoft.Data.Sqlite.SqliteParameter();
        }
    }

    public class StandInProviderServices : DbProviderServices
    {
        public static readonly StandInProviderServices Instance = new StandInProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // Always reports the 2008 manifest, while SqlProviderServices derives the token from
            // the connected server's version.
            return "2008";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlProviderServices.Instance.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new StandInCommandDefinition(SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree));
        }
    }

    /// <summary>
    /// Copies the SQL Server command's text and parameters into a stand-in command.
    /// </summary>
    public class StandInCommandDefinition : DbCommandDefinition
    {
        private readonly DbCommandDefinition _sqlServer;

        public StandInCommandDefinition(DbCommandDefinition sqlServer)
        {
            _sqlServer = sqlServer;
        }

        public override DbCommand CreateCommand()
        {
            var source = _sqlServer.CreateCommand();
            var command = new StandInCommand { CommandText = source.CommandText };
            foreach (DbParameter p in source.Parameters)
            {
                // Only name, direction and value are copied; the DbType, Size and Precision of the
                // SQL Server parameter are dropped.
                var copy = command.CreateParameter();
                copy.ParameterName = p.ParameterName;
                copy.Direction = p.Direction;
                copy.Value = p.Value;
                command.Parameters.Add(copy);
            }
            return command;
        }
    }
}
