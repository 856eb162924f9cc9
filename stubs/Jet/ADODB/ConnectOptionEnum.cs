// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the Options value of
// ADODB.Connection.Open (the value is ADO's).
namespace ADODB
{
    public enum ConnectOptionEnum
    {
        adConnectUnspecified = -1
    }
}
