// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: an OLE DB parameter.
// Only its place in the collection binds it (OLE DB ignores the name).
namespace Jet
{
    public class OleDbParameter
    {
        internal readonly object mValue;

        public OleDbParameter(string name, object value)
        {
            mValue = value;
        }
    }
}
