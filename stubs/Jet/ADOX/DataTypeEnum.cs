// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the ADOX column types
// DatabaseMgr creates (values are ADO's). Tables.Append gives each an SQLite type whose reads give the CLR
// type Jet gives: adInteger -> INT (Int32), adBoolean -> BOOLEAN (Boolean), adDate -> DATETIME (DateTime),
// adVarWChar and adLongVarWChar -> TEXT (String).
namespace ADOX
{
    public enum DataTypeEnum
    {
        adInteger = 3,
        adDate = 7,
        adBoolean = 11,
        adVarWChar = 202,
        adLongVarWChar = 203
    }
}
