// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the key kinds of
// Table.Keys.Append (only the primary key is used; the value is ADO's).
namespace ADOX
{
    public enum KeyTypeEnum
    {
        adKeyPrimary = 1
    }
}
