// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: an OLE DB data adapter
// filling a DataSet from the .mdb through SQLite. Like DbDataAdapter, Fill opens a closed connection and
// closes it again.
using System;
using System.Data;
using System.Data.SQLite;

namespace Jet
{
    public class OleDbDataAdapter : IDisposable
    {
        readonly OleDbCommand mSelectCommand;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            mSelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public OleDbCommand SelectCommand
        {
            get { return mSelectCommand; }
        }

        /// <summary>
        /// Fills (or creates) the table srcTable of dataSet with the rows of the select; gives their
        /// number. The column types follow the declared SQLite types (INT -> Int32, BOOLEAN ->
        /// Boolean, TEXT -> String, DATETIME -> DateTime).
        /// </summary>
        public int Fill(DataSet dataSet, string srcTable)
        {
            using (SQLiteCommand command = mSelectCommand.CreateSQLiteCommand())
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
            {
                return adapter.Fill(dataSet, srcTable);
            }
        }

        public void Dispose()
        {
            mSelectCommand.Dispose();
        }
    }
}
