// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the two schema rowsets
// DatabaseMgr asks OleDbConnection.GetOleDbSchemaTable for (the GUIDs are those of OLE DB).
using System;

namespace Jet
{
    public static class OleDbSchemaGuid
    {
        /// <summary>Restrictions: TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE.</summary>
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");

        /// <summary>Restrictions: TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME.</summary>
        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
    }
}
