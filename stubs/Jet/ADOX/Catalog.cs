// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the ADOX catalog of an
// .mdb, which here is an SQLite file at the same path.
using System;
using System.Data.SQLite;
using System.IO;

namespace ADOX
{
    public class Catalog
    {
        object mActiveConnection;
        readonly Tables mTables;

        public Catalog()
        {
            mTables = new Tables(this);
        }

        /// <summary>The open ADODB.Connection that Tables reads and creates through.</summary>
        public object ActiveConnection
        {
            get { return mActiveConnection; }
            set
            {
                if (!(value is ADODB.Connection))
                {
                    throw new ArgumentException("ActiveConnection takes an ADODB.Connection.");
                }
                mActiveConnection = value;
            }
        }

        public Tables Tables
        {
            get { return mTables; }
        }

        internal ADODB.Connection Connection
        {
            get
            {
                if (mActiveConnection == null)
                {
                    throw new InvalidOperationException("Operation is not allowed when the object is closed.");
                }
                return (ADODB.Connection)mActiveConnection;
            }
        }

        /// <summary>
        /// Creates the database file a Jet string names, keyed with its database password when that
        /// is not empty. As with Jet, an existing file or a missing folder is an error.
        /// </summary>
        public void Create(string ConnectString)
        {
            string sqliteConnectionString = Jet.JetStore.ToSQLiteConnectionString(ConnectString, false);
            string path = new SQLiteConnectionStringBuilder(sqliteConnectionString).DataSource;
            if (File.Exists(path))
            {
                throw new IOException("Database already exists: " + path);
            }
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(directory))
            {
                throw new DirectoryNotFoundException("Could not find the folder of " + path);
            }
            using (SQLiteConnection connection = new SQLiteConnection(sqliteConnectionString))
            {
                connection.Open();
                // Writes the first page, so the file is a (keyed) database from the start.
                using (SQLiteCommand command = new SQLiteCommand("PRAGMA user_version = 0", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
