// SQL Server stand-in: turns the T-SQL that EF6 and the DAOs write into SQLite, and creates the database
// from the project's schema script (Schema/DaldeNia.sql beside the program).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class TSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        public static string Translate(string sql)
        {
            sql = ExpandFunctions(sql);
            // SQLite takes an empty IN list, SQL Server refuses it
            if (Regex.IsMatch(sql, @"\bIN\s*\(\s*\)", Options))
                throw new SqliteException("Incorrect syntax near ')'.", 102);
            sql = Regex.Replace(sql, @"\[DaldeNia\]\.|\[dbo\]\.|\bdbo\.|(\bWITH\s*)?\(NOLOCK\)", "", Options);
            sql = Regex.Replace(sql, @"\bINSERT\s+\[", "INSERT INTO [", Options);
            sql = Regex.Replace(sql, @"\bDELETE\s+\[", "DELETE FROM [", Options);
            if (Regex.IsMatch(sql, @"^\s*INSERT\b", Options))
                sql = Regex.Replace(sql, @"\r?\n(?=SELECT\b)", ";\n", Options);
            sql = Regex.Replace(sql, @"\bscope_identity\(\)", "last_insert_rowid()", Options);
            // SQLite's changes() counts only the rows of the last INSERT, UPDATE or DELETE, while
            // SQL Server's @@ROWCOUNT is also set by a SELECT.
            sql = Regex.Replace(sql, @"@@ROWCOUNT", "changes()", Options);
            sql = Regex.Replace(sql, @"(?<![\w\]'])N'", "'");
            // T-SQL joins strings with +, SQLite with ||: a + beside a string literal (literals themselves are skipped)
            sql = Regex.Replace(sql, @"'[^']*'|(?<='\s*)\+|\+(?=\s*')", m => m.Value == "+" ? "||" : m.Value);
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", Options);
            sql = Regex.Replace(sql, @"\bTRUNCATE\s+TABLE\b", "DELETE FROM", Options);
            sql = Regex.Replace(sql, @"(<=|>=|<|>)\s*'(\d{8})( \d\d:\d\d:\d\d(\.\d{1,3})?)?'", m =>
                m.Groups[1].Value + " '" + DateTime.ParseExact(m.Groups[2].Value + (m.Groups[3].Success ? m.Groups[3].Value : " 00:00:00"),
                    new[] { "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.f", "yyyyMMdd HH:mm:ss.ff", "yyyyMMdd HH:mm:ss.fff" }, CultureInfo.InvariantCulture, DateTimeStyles.None)
                    .ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'");
            return TopToLimit(sql);
        }

        /// <summary>
        /// SELECT TOP (n) ... becomes SELECT ... LIMIT n, the LIMIT at the end of that SELECT.
        /// </summary>
        private static string TopToLimit(string sql)
        {
            Match m;
            // Only the parenthesised form TOP (n) is rewritten. SQL Server also accepts TOP n
            // without parentheses, and the stub leaves that form as it is.
            while ((m = Regex.Match(sql, @"\bSELECT\s+(DISTINCT\s+)?TOP\s*\(\s*(\d+)\s*\)", Options)).Success)
            {
                var end = EndOfExpression(sql, m.Index + m.Length, ';');
                sql = sql.Substring(0, m.Index) + "SELECT " + m.Groups[1].Value + sql.Substring(m.Index + m.Length, end - m.Index - m.Length)
                    + " LIMIT " + m.Groups[2].Value + sql.Substring(end);
            }
            return sql;
        }

        /// <summary>
        /// Index of the first ')' that closes an enclosing parenthesis, or of stop at depth 0, or the end.
        /// </summary>
        private static int EndOfExpression(string sql, int start, char stop)
        {
            var depth = 0;
            for (var i = start; i < sql.Length; i++)
            {
                var c = sql[i];
                if (c == '\'' || c == '[')
                {
                    var close = c == '[' ? ']' : '\'';
                    i = sql.IndexOf(close, i + 1);
                    if (i < 0)
                        return sql.Length;
                }
                else if (c == '(')
                    depth++;
                else if (c == ')' && depth-- == 0)
                    return i;
                else if (c == stop && depth == 0)
                    return i;
            }
            return sql.Length;
        }

        /// <summary>
        /// Replaces each call of a table-valued function of the schema by its body, with the arguments in place of its parameters.
        /// </summary>
        public static string ExpandFunctions(string sql)
        {
            var functions = Schema.Functions;
            for (var pass = 0; pass < 10; pass++)
            {
                var expanded = false;
                var call = new Regex(@"(?<![\w@.])(\[?dbo\]?\.)?\[?(\w+)\]?\s*\(", Options);
                for (var m = call.Match(sql); m.Success; m = call.Match(sql, m.Index + 1))
                {
                    Schema.Function function;
                    if (!functions.TryGetValue(m.Groups[2].Value, out function))
                        continue;

                    var argsStart = m.Index + m.Length;
                    var argsEnd = EndOfExpression(sql, argsStart, '\0');
                    var args = SplitArguments(sql.Substring(argsStart, argsEnd - argsStart));
                    var body = Regex.Replace(function.Body, @"@(\w+)\b", p =>
                    {
                        var index = function.Parameters.FindIndex(x => x.Equals(p.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                        return index < 0 ? p.Value : "(" + (index < args.Count ? args[index] : "NULL") + ")";
                    });
                    sql = sql.Substring(0, m.Index) + "(" + body + ")" + sql.Substring(argsEnd + 1);
                    expanded = true;
                }
                if (!expanded)
                    break;
            }
            return sql;
        }

        private static List<string> SplitArguments(string text)
        {
            var args = new List<string>();
            var start = 0;
            while (start <= text.Length && text.Trim().Length > 0)
            {
                var end = EndOfExpression(text, start, ',');
                args.Add(text.Substring(start, end - start).Trim());
                start = end + 1;
            }
            return args;
        }
    }

    /// <summary>
    /// The project's schema script: its tables and views are created in an empty database file,
    /// its inline table-valued functions are kept for expansion.
    /// </summary>
    public static class Schema
    {
        public class Function
        {
            public List<string> Parameters;
            public string Body;
        }

        public static string ScriptPath = Path.Combine(AppContext.BaseDirectory, "Schema", "DaldeNia.sql");

        private static List<string> _batches;
        private static Dictionary<string, Function> _functions;

        private static List<string> Batches
        {
            get
            {
                return _batches ?? (_batches = Regex.Split(Regex.Replace(File.ReadAllText(ScriptPath), @"^\s*--.*$", "", RegexOptions.Multiline), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
                    .Where(x => x.Trim().Length > 0).ToList());
            }
        }

        private static readonly Regex CreateFunction = new Regex(
            @"^\s*CREATE\s+FUNCTION\s+(\[?dbo\]?\.)?\[?(\w+)\]?\s*\((.*?)\)\s*RETURNS\s+TABLE\s+AS\s+RETURN\s*\((.*)\)\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public static Dictionary<string, Function> Functions
        {
            get
            {
                if (_functions == null)
                {
                    var functions = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);
                    foreach (var batch in Batches)
                    {
                        var m = CreateFunction.Match(batch);
                        if (m.Success)
                            functions[m.Groups[2].Value] = new Function
                            {
                                Parameters = Regex.Matches(m.Groups[3].Value, @"@(\w+)").Cast<Match>().Select(x => x.Groups[1].Value).ToList(),
                                Body = m.Groups[4].Value
                            };
                    }
                    _functions = functions;
                }
                return _functions;
            }
        }

        public static void EnsureCreated(SqliteConnection connection)
        {
            using (var check = connection.CreateCommand())
            {
                check.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'";
                if ((long)check.ExecuteScalar() > 0)
                    return;
            }
            foreach (var batch in Batches.Where(x => !CreateFunction.IsMatch(x)))
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = Regex.Replace(TSql.Translate(batch),
                        @"\w+\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s*(NOT\s+NULL\s+)?PRIMARY\s+KEY", "INTEGER PRIMARY KEY", RegexOptions.IgnoreCase);
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
