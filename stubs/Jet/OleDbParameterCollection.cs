// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the parameters of an
// OleDbCommand, in the order they bind to the statement's `@name` markers.
using System.Collections.Generic;

namespace Jet
{
    public class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> mItems = new List<OleDbParameter>();

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            OleDbParameter parameter = new OleDbParameter(parameterName, value);
            mItems.Add(parameter);
            return parameter;
        }

        public void AddRange(OleDbParameter[] values)
        {
            mItems.AddRange(values);
        }

        public void RemoveAt(int index)
        {
            mItems.RemoveAt(index);
        }
    }
}
