// Stand-in for the Access engine (Jet OLE DB / ADOX / ADODB) on System.Data.SQLite: the tables of a catalog's
// file, read from and created in SQLite through the catalog's ActiveConnection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;

namespace ADOX
{
    public class Tables : IEnumerable
    {
        readonly Catalog mCatalog;

        internal Tables(Catalog catalog)
        {
            mCatalog = catalog;
        }

        /// <summary>
        /// Creates the table in the file: CREATE TABLE with its columns in order and its primary key
        /// (whose column is NOT NULL, as Jet requires). Yes/No columns default to No, as in Jet.
        /// </summary>
        public void Append(Table Item)
        {
            if (Item == null || string.IsNullOrEmpty(Item.Name))
            {
                throw new ArgumentException("Tables.Append takes a Table with a name.");
            }
            StringBuilder sql = new StringBuilder("CREATE TABLE ").Append(Quote(Item.Name)).Append(" (");
            for (int i = 0; i < Item.Columns.mItems.Count; i++)
            {
                Column column = Item.Columns.mItems[i];
                if (i > 0)
                {
                    sql.Append(", ");
                }
                sql.Append(Quote(column.Name)).Append(' ').Append(SQLiteType(column.Type));
                if (string.Equals(column.Name, Item.Keys.mPrimaryKeyColumn, StringComparison.OrdinalIgnoreCase))
                {
                    sql.Append(" NOT NULL");
                }
                if (column.Type == DataTypeEnum.adBoolean)
                {
                    sql.Append(" DEFAULT 0");
                }
            }
            if (Item.Keys.mPrimaryKeyColumn != null)
            {
                sql.Append(", CONSTRAINT ").Append(Quote(Item.Keys.mPrimaryKeyName ?? "PrimaryKey"))
                    .Append(" PRIMARY KEY (").Append(Quote(Item.Keys.mPrimaryKeyColumn)).Append(')');
            }
            sql.Append(')');
            using (SQLiteCommand command = new SQLiteCommand(sql.ToString(), mCatalog.Connection.SQLite))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>The file's tables and views, each as a Table carrying its Name.</summary>
        public IEnumerator GetEnumerator()
        {
            List<Table> tables = new List<Table>();
            using (SQLiteCommand command = new SQLiteCommand(
                "select name from sqlite_master where type in ('table', 'view') order by name", mCatalog.Connection.SQLite))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    Table table = new Table();
                    table.Name = reader.GetString(0);
                    tables.Add(table);
                }
            }
            return tables.GetEnumerator();
        }

        static string SQLiteType(DataTypeEnum type)
        {
            switch (type)
            {
                case DataTypeEnum.adInteger: return "INT";
                case DataTypeEnum.adBoolean: return "BOOLEAN";
                case DataTypeEnum.adDate: return "DATETIME";
                case DataTypeEnum.adVarWChar:
                case DataTypeEnum.adLongVarWChar: return "TEXT";
                default: throw new NotSupportedException("Unsupported column type " + type);
            }
        }

        static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
