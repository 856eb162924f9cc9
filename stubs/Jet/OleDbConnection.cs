// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the OLE DB connection to
// the .mdb, opening the same file path with SQLite. VellaLix names it OleDbConnection through a global using
// alias.
using System;
using System.Data;
using System.Data.SQLite;

namespace Jet
{
    public class OleDbConnection : IDisposable
    {
        readonly SQLiteConnection mConnection;

        /// <summary>Takes a Jet string ("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=...;Jet OLEDB:Database password=...").</summary>
        public OleDbConnection(string connectionString)
        {
            mConnection = new SQLiteConnection(JetStore.ToSQLiteConnectionString(connectionString, true));
        }

        internal SQLiteConnection SQLite
        {
            get { return mConnection; }
        }

        /// <summary>Opens the file; a missing file is an error, as with Jet.</summary>
        public void Open()
        {
            mConnection.Open();
        }

        /// <summary>Closes the connection; closing a closed one does nothing.</summary>
        public void Close()
        {
            mConnection.Close();
        }

        public void Dispose()
        {
            mConnection.Dispose();
        }

        /// <summary>
        /// Answers the Tables rowset (TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE) from
        /// sqlite_master and the Columns rowset (TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME) from
        /// table_info, one row per table or column that meets the restrictions
        /// ({catalog, schema, table, type-or-column}; null means any). Names compare without case, as
        /// Jet names do. The connection must be open.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            if (mConnection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("GetOleDbSchemaTable requires an open and available Connection.");
            }
            string tableRestriction = Restriction(restrictions, 2);
            string fourthRestriction = Restriction(restrictions, 3);

            DataTable result = new DataTable(schema == OleDbSchemaGuid.Tables ? "Tables" : "Columns");
            result.Columns.Add("TABLE_CATALOG", typeof(string));
            result.Columns.Add("TABLE_SCHEMA", typeof(string));
            result.Columns.Add("TABLE_NAME", typeof(string));
            if (schema == OleDbSchemaGuid.Tables)
            {
                result.Columns.Add("TABLE_TYPE", typeof(string));
            }
            else if (schema == OleDbSchemaGuid.Columns)
            {
                result.Columns.Add("COLUMN_NAME", typeof(string));
            }
            else
            {
                throw new ArgumentException("Unsupported schema rowset " + schema);
            }

            DataTable master = Query("select name, type from sqlite_master where type in ('table', 'view') order by name");
            foreach (DataRow row in master.Rows)
            {
                string name = (string)row["name"];
                if (tableRestriction != null && !string.Equals(name, tableRestriction, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (schema == OleDbSchemaGuid.Tables)
                {
                    string type = (string)row["type"] == "view" ? "VIEW"
                        : name.StartsWith("sqlite_", StringComparison.OrdinalIgnoreCase) ? "SYSTEM TABLE" : "TABLE";
                    if (fourthRestriction == null || string.Equals(type, fourthRestriction, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Rows.Add(null, null, name, type);
                    }
                }
                else
                {
                    DataTable columns = Query("select name from pragma_table_info(@table)", name);
                    foreach (DataRow column in columns.Rows)
                    {
                        string columnName = (string)column["name"];
                        if (fourthRestriction == null || string.Equals(columnName, fourthRestriction, StringComparison.OrdinalIgnoreCase))
                        {
                            result.Rows.Add(null, null, name, columnName);
                        }
                    }
                }
            }
            return result;
        }

        static string Restriction(object[] restrictions, int index)
        {
            if (restrictions == null || restrictions.Length <= index || restrictions[index] == null || restrictions[index] is DBNull)
            {
                return null;
            }
            return restrictions[index].ToString();
        }

        DataTable Query(string sql, string table = null)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, mConnection))
            {
                if (table != null)
                {
                    command.Parameters.AddWithValue("@table", table);
                }
                DataTable result = new DataTable();
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                {
                    adapter.Fill(result);
                }
                return result;
            }
        }
    }
}
