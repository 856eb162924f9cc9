// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the keys of an ADOX table
// being built (a primary key on one column is what DatabaseMgr appends).
using System;

namespace ADOX
{
    public class Keys
    {
        internal string mPrimaryKeyName;
        internal string mPrimaryKeyColumn;

        /// <summary>
        /// Sets the primary key Name on Column (a Column or a column name); a table has one. Related
        /// table and column belong to foreign keys and are not used.
        /// </summary>
        public void Append(string Name, KeyTypeEnum Type, object Column, string RelatedTable, string RelatedColumn)
        {
            if (Type != KeyTypeEnum.adKeyPrimary)
            {
                throw new NotSupportedException("Only primary keys are supported: " + Type);
            }
            if (mPrimaryKeyColumn != null)
            {
                throw new InvalidOperationException("Primary key already exists.");
            }
            string columnName = Column is Column ? ((Column)Column).Name : Column as string;
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentException("Keys.Append takes a Column or a column name.");
            }
            mPrimaryKeyName = Name;
            mPrimaryKeyColumn = columnName;
        }
    }
}
