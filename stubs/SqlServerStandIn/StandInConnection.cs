// SQL Server stand-in: a connection and transaction that wrap SQLite's; LIKE ignores the case of every letter, as SQL Server's collation does.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class StandInConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public StandInConnection(string connectionString)
        {
            Inner.ConnectionString = connectionString;
            Inner.StateChange += (sender, e) => OnStateChange(e);
            Inner.CreateFunction("MONTH", (string date) => date == null ? (int?)null : Date(date).Month);
            Inner.CreateFunction("YEAR", (string date) => date == null ? (int?)null : Date(date).Year);
            // SQL Server's [ ] and [^ ] sets in a pattern are matched as literal text here, since
            // Regex.Escape escapes the opening bracket.
            Inner.CreateFunction("like", (string pattern, string text) => pattern == null || text == null ? (bool?)null
                : Regex.IsMatch(text, "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline));
        }

        private static DateTime Date(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public override string Database
        {
            // A fixed name, unlike SqlConnection, which reports the current database.
            get { return "DaldeNia"; }
        }

        public override string DataSource
        {
            get { return Inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return Inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return Inner.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return StandInProviderFactory.Instance; }
        }

        /// <summary>
        /// Ignores the name; SqlConnection switches to the given database.
        /// </summary>
        public override void ChangeDatabase(string databaseName)
        {
        }

        public override void Open()
        {
            Inner.Open();
            Schema.EnsureCreated(Inner);
        }

        public override void Close()
        {
            Inner.Close();
        }

        /// <summary>
        /// The isolation level is ignored, unlike SqlConnection, which starts the transaction at
        /// the requested level.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new StandInTransaction(this, Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection _connection;
        internal readonly SqliteTransaction Inner;

        public StandInTransaction(StandInConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return Inner.IsolationLevel; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
