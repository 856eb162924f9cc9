// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: what every class of the
// stand-in shares — turning a Jet connection string into an SQLite one, and Access SQL into SQLite SQL with the
// `@name` markers bound by position as OLE DB binds them.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Jet
{
    internal static class JetStore
    {
        /// <summary>
        /// Takes `Data Source` and `Jet OLEDB:Database password` from a Jet string such as
        /// "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\data\desk.mdb;Jet OLEDB:Database password=pw"
        /// and gives the SQLite string for the same file. The password is named only when it is not
        /// empty. With failIfMissing a missing file is an error, as it is for Jet, instead of being
        /// created empty.
        /// </summary>
        public static string ToSQLiteConnectionString(string jetConnectionString, bool failIfMissing)
        {
            DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
            jet.ConnectionString = jetConnectionString ?? string.Empty;
            object dataSource;
            if (!jet.TryGetValue("Data Source", out dataSource) || string.IsNullOrEmpty(dataSource as string))
            {
                throw new ArgumentException("The connection string names no Data Source: " + jetConnectionString);
            }
            object password;
            jet.TryGetValue("Jet OLEDB:Database password", out password);

            SQLiteConnectionStringBuilder sqlite = new SQLiteConnectionStringBuilder();
            sqlite.DataSource = FilePath((string)dataSource);
            if (!string.IsNullOrEmpty(password as string))
            {
                sqlite.Password = (string)password;
            }
            sqlite.FailIfMissing = failIfMissing;
            return sqlite.ConnectionString;
        }

        /// <summary>
        /// The Jet paths are Windows paths ("X:\data\desk.mdb"). Where '\' is no separator, the
        /// framework's file calls (File.Exists, File.Copy... under MONO_IOMAP) read it as one, but the
        /// native SQLite library would not, so the path is given to SQLite with '/' instead.
        /// </summary>
        public static string FilePath(string path)
        {
            if (Path.DirectorySeparatorChar != '\\')
            {
                path = path.Replace('\\', Path.DirectorySeparatorChar);
            }
            return path;
        }

        static readonly Regex sDeleteAll = new Regex(@"^\s*delete\s+\*\s+from\b", RegexOptions.IgnoreCase);

        /// <summary>Words Jet reserves (its security statements use them) that are also column names here.</summary>
        static readonly HashSet<string> sReservedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "user", "password" };

        /// <summary>
        /// Rewrites an Access statement for SQLite: `delete * from` loses its `*`, and the n-th
        /// `@name` marker becomes `@pn` (n from 0), so that it takes the n-th parameter whatever its
        /// name, as OLE DB does. Markers inside quoted text or [brackets] are left alone. The marker
        /// names found are returned in order. A reserved word of sReservedWords outside quotes and
        /// brackets is a syntax error, as with Jet.
        /// </summary>
        public static string Translate(string sql, List<string> markers)
        {
            sql = sDeleteAll.Replace(sql ?? string.Empty, "delete from");
            StringBuilder result = new StringBuilder(sql.Length);
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    char end = c == '[' ? ']' : c;
                    int close = sql.IndexOf(end, i + 1);
                    if (close < 0)
                    {
                        close = sql.Length - 1;
                    }
                    result.Append(sql, i, close - i + 1);
                    i = close + 1;
                }
                else if (c == '@' && i + 1 < sql.Length && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_'))
                {
                    int start = i;
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'))
                    {
                        i++;
                    }
                    result.Append("@p").Append(markers.Count);
                    markers.Add(sql.Substring(start, i - start));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'))
                    {
                        i++;
                    }
                    string word = sql.Substring(start, i - start);
                    if (sReservedWords.Contains(word))
                    {
                        throw new InvalidOperationException("Syntax error: the reserved word " + word + " is used without [brackets].");
                    }
                    result.Append(word);
                }
                else
                {
                    result.Append(c);
                    i++;
                }
            }
            return result.ToString();
        }
    }
}
