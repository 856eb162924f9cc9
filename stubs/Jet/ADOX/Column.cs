// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: an ADOX column of a table
// being built.
namespace ADOX
{
    public class Column
    {
        public string Name { get; set; }

        public DataTypeEnum Type { get; set; } = DataTypeEnum.adVarWChar;

        /// <summary>Kept as given; SQLite TEXT has no length limit.</summary>
        public int DefinedSize { get; set; }
    }
}
