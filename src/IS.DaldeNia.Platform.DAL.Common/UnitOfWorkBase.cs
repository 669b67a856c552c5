/*
 * Wraps one EF6 DbContext for the DAOs: typed sets, saving, and raw SQL that is either sent with
 * parameters or has its values formatted in as T-SQL literals. AutoCommit is only stored here, for
 * callers to read, and no method of this class saves on its own.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Единица работы над одним контекстом EF6
    /// </summary>
    public abstract class UnitOfWorkBase
    {
        protected UnitOfWorkBase(DbContext context, bool autoCommit)
        {
            Context = context;
            AutoCommit = autoCommit;
        }

        internal DbContext Context { get; private set; }

        /// <summary>
        /// Сохранять изменения сразу после добавления и удаления
        /// </summary>
        public bool AutoCommit { get; private set; }

        public DbSet<T> DbSet<T>() where T : class
        {
            return Context.Set<T>();
        }

        public int SaveChanges()
        {
            return Context.SaveChanges();
        }

        /// <summary>
        /// Выполнить запрос; {0}, {1}... становятся параметрами. Команда, не возвращающая строк (не SELECT), выполняется с пустым результатом
        /// </summary>
        public List<T> ExecuteQuery<T>(string sql, params object[] args)
        {
            // Text that does not start with SELECT or WITH, ignoring leading whitespace and case,
            // runs as a command and gives an empty list. This is why the tests can call
            // ExecuteQuery<int> with an INSERT and ignore the result.
            if (!Regex.IsMatch(sql, @"^\s*(SELECT|WITH)\b", RegexOptions.IgnoreCase))
            {
                Context.Database.ExecuteSqlCommand(sql, args);
                return new List<T>();
            }
            return Context.Database.SqlQuery<T>(sql, args).ToList();
        }

        /// <summary>
        /// Выполнить уже построенный запрос
        /// </summary>
        public List<T> ExecuteQueryWithoutBuildQuery<T>(string sql)
        {
            return Context.Database.SqlQuery<T>(sql).ToList();
        }

        /// <summary>
        /// Подставить в запрос значения в виде литералов T-SQL
        /// </summary>
        public string BuildQueryString(string sql, params object[] args)
        {
            // Each argument is turned into a literal before formatting, so a string it's becomes
            // N'it''s', and null becomes NULL without quotes.
            return string.Format(CultureInfo.InvariantCulture, sql, args.Select(ToSqlLiteral).ToArray());
        }

        private static object ToSqlLiteral(object value)
        {
            if (value == null || value is DBNull)
                return "NULL";
            if (value is string || value is char)
                return "N'" + value.ToString().Replace("'", "''") + "'";
            // Dates keep millisecond precision, for example 15 March 2026 at noon becomes
            // '20260315 12:00:00.000'. Any finer ticks are dropped.
            if (value is DateTime)
                return "'" + ((DateTime)value).ToString("yyyyMMdd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            if (value is bool)
                return (bool)value ? "1" : "0";
            if (value is Guid)
                return "'" + value + "'";
            // An enum is written as its underlying integer, not its name. Numbers use the
            // invariant culture, so a decimal 12.5 stays 12.5 and never becomes 12,5.
            if (value is Enum)
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
