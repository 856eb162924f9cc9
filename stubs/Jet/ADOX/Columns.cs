// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the columns of an ADOX
// table being built, in the order they were appended.
using System;
using System.Collections.Generic;

namespace ADOX
{
    public class Columns
    {
        internal readonly List<Column> mItems = new List<Column>();

        /// <summary>
        /// Appends a Column (its own Name, Type and DefinedSize are used) or a new column named by
        /// the string Item with the given Type and DefinedSize.
        /// </summary>
        public void Append(object Item, DataTypeEnum Type, int DefinedSize)
        {
            Column column = Item as Column;
            if (column == null)
            {
                string name = Item as string;
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("Columns.Append takes a Column or a column name.");
                }
                column = new Column();
                column.Name = name;
                column.Type = Type;
                column.DefinedSize = DefinedSize;
            }
            mItems.Add(column);
        }
    }
}
