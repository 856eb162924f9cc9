using System.Data;
using System.Data.SQLite;

namespace VellaLix.Module.DataCenter
{
    /// <summary>
    /// Runs statements on the SQLite contacts store through one command whose connection the
    /// caller has opened. Parameters the caller adds to that command stay bound for the next
    /// statement.
    /// </summary>
    internal class SQLiteHelper
    {
        private readonly SQLiteCommand mCommand;

        public SQLiteHelper(SQLiteCommand command)
        {
            mCommand = command;
        }

        /// <summary>
        /// A connection for the given string, not opened: opening it would create the file.
        /// </summary>
        public static SQLiteConnection CreateSQLiteConn(string connectionString)
        {
            return new SQLiteConnection(connectionString);
        }

        /// <summary>
        /// Runs a query and gives its rows; the column types follow the declared column types.
        /// </summary>
        public DataTable ExecuteReader(string sql)
        {
            mCommand.CommandText = sql;
            DataTable dt = new DataTable();
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(mCommand))
            {
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// Runs a statement that returns no rows; gives the number of rows changed.
        /// </summary>
        public int Execute(string sql)
        {
            mCommand.CommandText = sql;
            return mCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Drops the table if it exists.
        /// </summary>
        public void DropTable(string tableName)
        {
            Execute("DROP TABLE IF EXISTS \"" + tableName.Replace("\"", "\"\"") + "\"");
        }
    }
}
