// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the ADO connection that
// an ADOX Catalog works through (ActiveConnection), holding an SQLite connection to the .mdb's file.
using System;
using System.Data;
using System.Data.SQLite;

namespace ADODB
{
    public class Connection
    {
        SQLiteConnection mConnection;

        /// <summary>
        /// Opens the file a Jet string names (Data Source, Jet OLEDB:Database password). A missing
        /// file is an error, as with Jet. UserID, Password and Options are not used by Jet files.
        /// </summary>
        public void Open(string ConnectionString = "", string UserID = "", string Password = "", int Options = -1)
        {
            if (mConnection != null)
            {
                throw new InvalidOperationException("Operation is not allowed when the object is open.");
            }
            SQLiteConnection connection = new SQLiteConnection(Jet.JetStore.ToSQLiteConnectionString(ConnectionString, true));
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            mConnection = connection;
        }

        public void Close()
        {
            if (mConnection != null)
            {
                mConnection.Dispose();
                mConnection = null;
            }
        }

        /// <summary>The open SQLite connection; an error when the connection is closed.</summary>
        internal SQLiteConnection SQLite
        {
            get
            {
                if (mConnection == null || mConnection.State != ConnectionState.Open)
                {
                    throw new InvalidOperationException("Operation is not allowed when the object is closed.");
                }
                return mConnection;
            }
        }
    }
}
