// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: an OLE DB command on the
// .mdb. Its Access SQL is rewritten for SQLite and its parameters are bound by position: the n-th `@name`
// marker takes the n-th parameter, whatever either is called, as with OLE DB.
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Jet
{
    public class OleDbCommand : IDisposable
    {
        readonly string mCommandText;
        readonly OleDbParameterCollection mParameters = new OleDbParameterCollection();

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            mCommandText = cmdText;
            Connection = connection;
        }

        public OleDbConnection Connection { get; set; }

        public OleDbParameterCollection Parameters
        {
            get { return mParameters; }
        }

        /// <summary>Runs the statement; gives the rows changed (-1 for a query).</summary>
        public int ExecuteNonQuery()
        {
            using (SQLiteCommand command = CreateSQLiteCommand())
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>Gives the first column of the first row, or null when there is no row.</summary>
        public object ExecuteScalar()
        {
            using (SQLiteCommand command = CreateSQLiteCommand())
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>Nothing to free: each execution makes and disposes its own SQLite command.</summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The SQLite command for this statement on the same connection, with one parameter per
        /// marker. Parameters beyond the markers are not used. Too few parameters, or one whose
        /// value is null (not DBNull), fail as they do with Jet.
        /// </summary>
        internal SQLiteCommand CreateSQLiteCommand()
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection property has not been initialized.");
            }
            List<string> markers = new List<string>();
            string sql = JetStore.Translate(mCommandText, markers);
            if (markers.Count > mParameters.mItems.Count)
            {
                throw new InvalidOperationException("No value given for one or more required parameters.");
            }
            SQLiteCommand command = new SQLiteCommand(sql, Connection.SQLite);
            for (int i = 0; i < markers.Count; i++)
            {
                object value = mParameters.mItems[i].mValue;
                if (value == null)
                {
                    command.Dispose();
                    throw new InvalidOperationException("Parameter " + markers[i] + " has no default value.");
                }
                command.Parameters.AddWithValue("@p" + i, value);
            }
            return command;
        }
    }
}
