// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: an ADOX table, either being
// built (Columns, Keys) or one of the catalog's existing tables (Name).
namespace ADOX
{
    public class Table
    {
        readonly Columns mColumns = new Columns();
        readonly Keys mKeys = new Keys();

        public string Name { get; set; }

        public Columns Columns
        {
            get { return mColumns; }
        }

        public Keys Keys
        {
            get { return mKeys; }
        }
    }
}
