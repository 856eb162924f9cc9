/*
 * Keeps several desk.mdb (Access) tables: a contacts version and app settings per user, the
 * database version and the server address, plus helpers that check a column and drop a table. The
 * create methods build tables through ADOX on an ADODB connection and first create the .mdb file
 * itself when mDBFile is missing. Reads and writes go through OleDb on connectionString. Most
 * public methods hand the work to mHandler: sendAction where a value comes back, and postAction
 * for updateDBVersion, updateServerAddress and updateNemoRoomConfig without waitDone.
 * getServerAddress_priv also turns a plain-text address row into the JSON layout by dropping,
 * recreating and rewriting the table.
 */
using System;
using System.Linq;
using VellaLix.Utils.Common;
using System.Data;
using System.Data.OleDb;
using ADOX;
using ADODB;
using DataSet = System.Data.DataSet;
using DataTypeEnum = ADOX.DataTypeEnum;
using VellaLix.Service.Types;
using System.IO;
using System.Diagnostics;

namespace VellaLix.Module.DataCenter
{
    partial class DatabaseMgr : IDatabaseMgr
    {
        /// <summary>
        /// Creates the contactsVersion table through ADOX when it is missing, after first creating
        /// the .mdb file itself if mDBFile does not exist.
        /// </summary>
        private void createContactsVersionTable()
        {
            try
            {
                Catalog cat = new Catalog();
                // Catalog.Create makes an empty Access database at the path in connectionString; a
                // failure is only logged and the code carries on.
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        cat.Create(connectionString);
                    }
                    catch (Exception e)
                    {
                        log.Error("create access database failure: " + e);
                    }
                }
                // An existing table returns early, so a second call changes nothing.
                if (IsTableExisting(contactsVersionTableName))
                {
                    return;
                }
                ADODB.Connection con = new ADODB.Connection();
                // ADOX appends tables through the catalog's ActiveConnection, so an ADODB
                // connection is opened and attached before the table is built.
                con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                cat.ActiveConnection = con;
                Table tb = new Table();
                tb.Name = contactsVersionTableName;
                Column col = new Column();
                col.Name = "userID";
                col.Type = DataTypeEnum.adVarWChar;
                col.DefinedSize = 50;
                tb.Columns.Append(col, col.Type, col.DefinedSize);
                // userID, a 50-character Unicode column, is the primary key, so the table holds
                // one row per user.
                tb.Keys.Append("FirstTablePrimaryKey", KeyTypeEnum.adKeyPrimary, col, null, null);
                tb.Columns.Append("id", DataTypeEnum.adVarWChar, 0);
                // vs is a 32-bit integer column; getContactsVersion_Priv reads it back with an
                // (int) cast.
                tb.Columns.Append("vs", DataTypeEnum.adInteger, 0);
                cat.Tables.Append(tb);
                con.Close();
            }
            catch (Exception e)
            {
                log.Error("createContactsVersionTable exception: " + e);
            }
        }

        public void updateContactsVersion(EnterpriseContactVersion info)
        {
            mHandler.sendAction(() =>
            {
                updateContactsVersion_Priv(info);
            });
        }

        private void updateContactsVersion_Priv(EnterpriseContactVersion info)
        {
            OleDbConnection myConn = null;
            OleDbCommand myCmd = null;
            try
            {
                string tableName = contactsVersionTableName;
                string mySql = "";
                String userID = info.userID;
                // IsEntryExisting chooses between UPDATE and INSERT on the userID primary key.
                bool isExisting = IsEntryExisting(tableName, "userID", userID);
                if (isExisting)
                {
                    mySql = "update " + tableName +
                        " set " +
                        "[id]=@id" +
                        ",[vs]=@vs" +
                        " where userID=@key";
                }
                else
                {
                    mySql = "insert into " + tableName + " ([userID]," +
                                     "[id]," +
                                     "[vs]) values (@key," +
                                     "@id," +
                                     "@vs)";
                }
                myConn = new OleDbConnection(connectionString);
                myCmd = new OleDbCommand(mySql, myConn);
                // OleDb binds by position, not by name, so the values are added in placeholder
                // order: the update needs id, vs, key and the insert needs key, id, vs. For the
                // same reason the name @enterpriseId need not match @id.
                if (isExisting)
                {
                    myCmd.Parameters.AddWithValue("@id", info.enterpriseId ?? String.Empty);
                    myCmd.Parameters.AddWithValue("@vs", info.vs);
                    myCmd.Parameters.AddWithValue("@key", userID ?? String.Empty);
                }
                else
                {
                    myCmd.Parameters.AddWithValue("@key", userID);
                    myCmd.Parameters.AddWithValue("@enterpriseId", info.enterpriseId ?? String.Empty);
                    myCmd.Parameters.AddWithValue("@vs", info.vs);
                }
                myConn.Open();
                int rownum = myCmd.ExecuteNonQuery();
                // rownum counts the rows touched; 0 means the update found no row or the insert
                // wrote nothing.
                if (rownum <= 0)
                {
                    log.Error("add/update app settings (" + userID + ") failure");
                }
            }
            catch (Exception e)
            {
                log.Error("update contacts version exception: " + e);
            }

            // Closed after the catch, so the connection is closed both on success and on failure.
            if (myConn != null)
            {
                myConn.Close();
            }
        }

        public EnterpriseContactVersion getContactsVersion(String userID)
        {
            // info is set inside the action and returned after sendAction. getContactsVersion_Priv
            // never returns null, so the caller gets a default object when no row matches.
            EnterpriseContactVersion info = null;
            mHandler.sendAction(() =>
            {
                info = getContactsVersion_Priv(userID);
            });
            return info;
        }

        private EnterpriseContactVersion getContactsVersion_Priv(String userID)
        {
            // This default object is returned when no row matches or the read fails.
            EnterpriseContactVersion info = new EnterpriseContactVersion();
            OleDbConnection myConn = null;
            OleDbDataAdapter myDA = null;
            try
            {
                string sqlQuery = "select * from " + contactsVersionTableName + " where userID=@userID";
                myConn = new OleDbConnection(connectionString);
                myDA = new OleDbDataAdapter(sqlQuery, myConn);
                // A null userID is looked up as "".
                myDA.SelectCommand.Parameters.AddWithValue("@userID", userID ?? String.Empty);
                DataSet myDataSet = new DataSet();
                // appSettingsTableName is only the name given to the DataTable inside myDataSet;
                // the rows come from contactsVersion, and the loop below has to use the same name
                // to find them.
                myDA.Fill(myDataSet, appSettingsTableName);
                myConn.Close();

                // userID is the primary key, so at most one row is read.
                foreach (DataRow userRow in myDataSet.Tables[appSettingsTableName].Rows)
                {
                    try
                    {
                        info.userID = (String)userRow["userID"];
                        info.enterpriseId = (String)userRow["id"];
                        // A NULL column cannot be cast and throws; the error is logged and the
                        // fields set before it are kept.
                        info.vs = (int)userRow["vs"];
                    }
                    catch (Exception e)
                    {
                        log.Error("get contacts version error: " + e);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("error: " + e);
            }

            if (myDA != null) { myDA.Dispose(); }
            if (myConn != null) { myConn.Close(); }
            return info;
        }

        /// <summary>
        /// Follows the same steps as createContactsVersionTable: create the .mdb if it is missing,
        /// return early if the table exists, otherwise append the table through ADOX.
        /// </summary>
        private void createAppSettingsTable()
        {
            try
            {
                Catalog cat = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        cat.Create(connectionString);
                    }
                    catch (Exception e)
                    {
                        log.Error("create access database failure: " + e);
                    }
                }
                if (IsTableExisting(appSettingsTableName))
                {
                    return;
                }
                ADODB.Connection con = new ADODB.Connection();
                con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                cat.ActiveConnection = con;
                Table tb = new Table();
                tb.Name = appSettingsTableName;
                Column col = new Column();
                col.Name = "ID";
                col.Type = DataTypeEnum.adVarWChar;
                col.DefinedSize = 50;
                tb.Columns.Append(col, col.Type, col.DefinedSize);
                // ID, a 50-character Unicode column, is the primary key, so there is one settings
                // row per user id.
                tb.Keys.Append("FirstTablePrimaryKey", KeyTypeEnum.adKeyPrimary, col, null, null);
                tb.Columns.Append("displayName", DataTypeEnum.adVarWChar, 0);
                tb.Columns.Append("audioInID", DataTypeEnum.adVarWChar, 0);
                tb.Columns.Append("audioOutID", DataTypeEnum.adVarWChar, 0);
                tb.Columns.Append("videoInID", DataTypeEnum.adVarWChar, 0);
                cat.Tables.Append(tb);
                con.Close();
            }
            catch (Exception e)
            {
                log.Error("createAppSettingsTable exception: " + e);
            }
        }

        public void updateAppSettingsInfo(DBAppSettingsInfo appSettingInfo)
        {
            mHandler.sendAction(() =>
            {
                updateAppSettingsInfo_Priv(appSettingInfo);
            });
        }

        private void updateAppSettingsInfo_Priv(DBAppSettingsInfo appSettingInfo)
        {
            OleDbConnection myConn = null;
            OleDbCommand myCmd = null;
            try
            {
                // Null displayName and device ids are stored as "", so reads never meet NULL in
                // these columns.
                var displayName = appSettingInfo.displayName ?? String.Empty;
                string tableName = appSettingsTableName;
                string mySql = "";
                String userID = appSettingInfo.userId;
                // The existence check looks for userId in the ID column.
                bool isExisting = IsEntryExisting(tableName, "ID", appSettingInfo.userId);
                if (isExisting)
                {
                    mySql = "update " + tableName +
                        " set " +
                        "[displayName]=@displayName" +
                        ",[audioInID]=@audioInID" +
                        ",[audioOutID]=@audioOutID" +
                        ",[videoInID]=@videoInID" +
                        " where ID=@key";
                }
                else
                {
                    mySql = "insert into " + tableName + " ([ID],[displayName]," +
                                     "[audioInID]," +
                                     "[audioOutID]," +
                                     "[videoInID]) values (@key,@displayName," +
                                     "@audioInID," +
                                     "@audioOutID," +
                                     "@videoInID)";
                }
                myConn = new OleDbConnection(connectionString);
                myCmd = new OleDbCommand(mySql, myConn);
                // Parameters are added in placeholder order, since OleDb binds by position: the
                // update ends with the key, and the insert starts with it.
                if (isExisting)
                {
                    myCmd.Parameters.AddWithValue("@displayName", displayName);
                    myCmd.Parameters.AddWithValue("@audioInID", appSettingInfo.audioInID ?? String.Empty);
                    myCmd.Parameters.AddWithValue("@audioOutID", appSettingInfo.audioOutID ?? String.Empty);
                    myCmd.Parameters.AddWithValue("@videoInID", appSettingInfo.videoInID ?? String.Empty);
                    myCmd.Parameters.AddWithValue("@key", userID ?? String.Empty);
                }
                else
                {
                    myCmd.Parameters.AddWithValue("@key", userID);
                    myCmd.Parameters.AddWithValue("@displayName", displayName);
                    myCmd.Parameters.AddWithValue("@audioInID", appSettingInfo.audioInID ?? String.Empty);
                    myCmd.Parameters.AddWithValue("@audioOutID", appSettingInfo.audioOutID ?? String.Empty);
                    myCmd.Parameters.AddWithValue("@videoInID", appSettingInfo.videoInID ?? String.Empty);
                }
                myConn.Open();
                int rownum = myCmd.ExecuteNonQuery();
                if (rownum <= 0)
                {
                    log.Error("add/update app settings (" + userID + ") failure");
                }
            }
            catch (Exception e)
            {
                log.Error("update user exception: " + e);
            }

            if (myConn != null)
            {
                myConn.Close();
            }
        }

        public DBAppSettingsInfo getAppSettingsInfo(String userID)
        {
            // As in getContactsVersion, the result comes from the action; getAppSettingsInfo_Priv
            // returns a default object when no row matches.
            DBAppSettingsInfo appSettingInfo = null;
            mHandler.sendAction(() =>
            {
                appSettingInfo = getAppSettingsInfo_Priv(userID);
            });
            return appSettingInfo;
        }
        
        private DBAppSettingsInfo getAppSettingsInfo_Priv(String userID)
        {
            OleDbConnection myConn = null;
            OleDbDataAdapter myDA = null;
            DBAppSettingsInfo appSettingInfo = new DBAppSettingsInfo();
            try
            {
                string sqlQuery = "select * from " + appSettingsTableName + " where ID=@userID";
                myConn = new OleDbConnection(connectionString);
                myDA = new OleDbDataAdapter(sqlQuery, myConn);
                myDA.SelectCommand.Parameters.AddWithValue("@userID", userID ?? String.Empty);
                DataSet myDataSet = new DataSet();
                myDA.Fill(myDataSet, appSettingsTableName);
                myConn.Close();

                // There is at most one row, because ID is the primary key; a cast error on a NULL
                // column is logged and the fields read before it are kept.
                foreach (DataRow userRow in myDataSet.Tables[appSettingsTableName].Rows)
                {
                    try
                    {
                        appSettingInfo.userId = (String)userRow["ID"];
                        appSettingInfo.displayName = (String)userRow["displayName"];
                        appSettingInfo.audioInID = (String)userRow["audioInID"];
                        appSettingInfo.audioOutID = (String)userRow["audioOutID"];
                        appSettingInfo.videoInID = (String)userRow["videoInID"];
                    }
                    catch (Exception e)
                    {
                        log.Error("get app settings error: " + e);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("error: " + e);
            }

            if (myDA != null) { myDA.Dispose(); }
            if (myConn != null) { myConn.Close(); }
            return appSettingInfo;
        }

        // 数据库版本只会向上增加，不会存在降低数据库版本的升级
        public void updateDBVersion(int ver)
        {
            // postAction is used here, while the getters use sendAction to get a value back;
            // updateDBVersion_priv returns nothing.
            mHandler.postAction(() =>
            {
                updateDBVersion_priv(ver);
            });
        }

        private void updateDBVersion_priv(int ver)
        {
            OleDbConnection myConn = null;
            OleDbCommand myCmd = null;
            try
            {
                string mySql = "";
                // Version 0 inserts the first row; any other value updates the version column of
                // every row, since there is no WHERE. The int is concatenated into the SQL: ver 5
                // gives "update version set [version]=5".
                if (ver == 0)
                {
                    mySql = "insert into " + versionTableName +
                            " ([version]) values (" + ver + ")";
                }
                else
                {
                    mySql = "update " + versionTableName +
                            " set [version]=" + ver;
                }
                myConn = new OleDbConnection(connectionString);
                myCmd = new OleDbCommand(mySql, myConn);
                myConn.Open();
                int rownum = myCmd.ExecuteNonQuery();
                // An update on a table where the version-0 insert never ran touches no row,
                // reports 0 and is logged as a failure.
                if (rownum <= 0)
                {
                    log.Error("update DB version failure");
                }
            }
            catch (Exception e)
            {
                log.Error("update DB version failure: " + e);
            }

            if (myConn != null)
            {
                myConn.Close();
            }
        }

        // 数据库版本只会向上增加，不会存在降低数据库版本的升级
        public int getDBVersion()
        {
            int ver = 0;
            // ver is set inside the action and stays 0 if the read fails.
            mHandler.sendAction(() =>
            {
                ver = getDBVersion_Priv();
            });
            return ver;
        }

        private int getDBVersion_Priv()
        {
            OleDbConnection myConn = null;
            OleDbCommand myCmd = null;
            int ver = 0;
            try
            {
                string mySql = "select * from " + versionTableName;
                myConn = new OleDbConnection(connectionString);
                myCmd = new OleDbCommand(mySql, myConn);
                myConn.Open();
                // ExecuteScalar returns the first column of the first row. On an empty table it
                // returns null and the (int) cast throws, so the catch leaves ver at 0: an empty
                // or unreadable table reads as version 0.
                ver = (int)myCmd.ExecuteScalar();
            }
            catch (Exception e)
            {
                log.Error("error: " + e);
            }

            if (myConn != null)
            {
                myConn.Close();
            }
            return ver;
        }

        public void updateServerAddress(DBAddressInfo address, bool isDefault)
        {
            // postAction queues the write; this method returns nothing.
            mHandler.postAction(() =>
            {
                updateServerAddress_priv(address, isDefault);
            });
        }

        private void updateServerAddress_priv(DBAddressInfo address, bool isDefault)
        {
            OleDbConnection myConn = null;
            try
            {
                log.Debug(String.Format("updateServerAddress_priv:{0}", JsonUtil.toJson(address)));
                // The table is created on demand, so the first write works on a desk.mdb that
                // lacks it.
                if (!IsTableExisting(serverAddressTableName))
                {
                    createServerAddressTable();
                }
                string mySql = "select * from " + serverAddressTableName;
                myConn = new OleDbConnection(connectionString);
                OleDbCommand myCmd = new OleDbCommand(mySql, myConn);
                myConn.Open();
                // Reads the first column of the first row; an empty table gives null.
                string str = (string)myCmd.ExecuteScalar();
                if (string.IsNullOrEmpty(str))
                {
                    // With no stored address an UPDATE would change no row, so isDefault is forced
                    // to true and the address is inserted instead.
                    isDefault = true;
                }
                // The whole DBAddressInfo is stored as JSON in the address column;
                // getServerAddress_priv reads it back with JsonUtil.toObject.
                string json = JsonUtil.toJson(address);
                mySql = "";
                if (isDefault)
                {
                    mySql = "insert into " + serverAddressTableName +
                            " ([address]) values (@address)";
                }
                else
                {
                    mySql = "update " + serverAddressTableName +
                            " set [address]=@address";
                }
                // The second command reuses the connection that is still open from the read.
                myCmd = new OleDbCommand(mySql, myConn);
                myCmd.Connection = myConn;
                myCmd.Parameters.AddWithValue("@address", json ?? String.Empty);
                int rownum = myCmd.ExecuteNonQuery();
                if (rownum <= 0)
                {
                    log.Error("update ServerAddress info failure");
                }
            }
            catch (Exception e)
            {
                log.Error("update ServerAddress failure: " + e);
            }

            if (myConn != null)
            {
                myConn.Close();
            }
        }

        public DBAddressInfo getServerAddress()
        {
            // ResultWrapper carries the value out of the action. rw.result is whatever
            // getServerAddress_priv returned, which is null when the table has no row or the read
            // throws early.
            ResultWrapper<DBAddressInfo> rw = new ResultWrapper<DBAddressInfo>();
            mHandler.sendAction(() =>
            {
                rw.result = getServerAddress_priv();
            });
            return rw.result;
        }


        // 检查table下fildName字段是否存在
        // true为存在，false为不存在
        public bool CheckField(string sTblName, string sFldName)
        {
            OleDbConnection conn = null;
            try
            {
                conn = new OleDbConnection(connectionString);
                conn.Open();
                // The restrictions for OleDbSchemaGuid.Columns are catalog, schema, table and
                // column; null leaves the first two open, so the result has one row per matching
                // column.
                object[] restrictions = new object[] { null, null, sTblName, sFldName };
                DataTable schemaTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);
                conn.Close();
                return schemaTable.Rows.Count == 0 ? false : true;

            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                if (conn != null)
                {
                    conn.Close();
                }
                // Any error reads as "column missing".
                return false;
            }
        }

        public bool CheckServerAddressExistPort(string serveraddress)
        {
            if (String.IsNullOrEmpty(serveraddress))
            {
                return false;
            }
            int index = serveraddress.IndexOf("//");
            index = Math.Max(0, index);
            if (serveraddress.IndexOf(':', index) == -1)
            { 
                //不存在
                return false;
            }
            else
            { 
                //存在port
                return true; 
            } 

        }

        private String getAddressOnly()
        {
            OleDbConnection myConn = null;
            String serverAddress = String.Empty;
            try
            {
                // Reads the raw text of the address column on its own connection; the result is ""
                // on error and null when the table is empty.
                string mySql = "select [address] from " + serverAddressTableName;
                myConn = new OleDbConnection(connectionString);
                OleDbCommand myCmd = new OleDbCommand(mySql, myConn);
                myConn.Open(); 
                serverAddress = (string)myCmd.ExecuteScalar();
            }
            catch (Exception e)
            {
                log.Error("error: " + e);
            }

            if (myConn != null)
            {
                myConn.Close();
            }

            return serverAddress;
        }


        private DBAddressInfo getServerAddress_priv()
        {
            // serverInfo stays null when the table has no row, because Rows[0] then throws and the
            // catch is reached before serverInfo is set.
            DBAddressInfo serverInfo = null;
            OleDbConnection myConn = null;
            bool hasExistStruct = false;
            try
            {
                string mySql = "select * from " + serverAddressTableName;

                myConn = new OleDbConnection(connectionString);
                OleDbDataAdapter myDA = new OleDbDataAdapter(mySql, myConn);
                myConn.Open();

                DataSet myDataSet = new DataSet();
                myDA.Fill(myDataSet, serverAddressTableName);

                DataRow row = myDataSet.Tables[serverAddressTableName].Rows[0];

                DBAddressInfo dBAddressInfo = null;
                // The address column holds either the JSON written by updateServerAddress_priv or
                // a plain-text address, with the ports kept in the httpPort and httpsPort columns.
                string addressJson = row["address"].ToString();
                log.Debug(string.Format("queryString is:{0}",addressJson));
                if (!String.IsNullOrEmpty(addressJson))
                {
                    dBAddressInfo = (DBAddressInfo)JsonUtil.toObject(addressJson, typeof(VellaLix.Service.Types.DBAddressInfo));
                }
                // A null result, from empty text or from text that toObject does not turn into a
                // DBAddressInfo, sends the row through the plain-text conversion below.
                if (dBAddressInfo == null)
                {
                    serverInfo = new DBAddressInfo();

                    // getAddressOnly reads the same column again on its own connection.
                    string completeAdress = getAddressOnly();
                    if (CheckServerAddressExistPort(completeAdress))
                    {
                        UriBuilder uriBuilder = new UriBuilder(completeAdress);
                        serverInfo.mServerAddress = uriBuilder.Host;
                        serverInfo.mHttpsPort = uriBuilder.Port;

                    }
                    else
                    {
                        serverInfo.mServerAddress = completeAdress;
                        serverInfo.mServerAddress = row["address"].ToString();
                    }

                    int httpsPort = -1;
                    int httpPort = -1;

                    // row["httpPort"] throws if the column does not exist; that jumps to the catch
                    // and returns serverInfo as filled so far, with the table left unconverted. A
                    // value that does not parse leaves mHttpPort at its default.
                    if (Int32.TryParse(row["httpPort"].ToString(), out httpPort))
                    {
                        serverInfo.mHttpPort = httpPort;
                    }
                    if (Int32.TryParse(row["httpsPort"].ToString(), out httpsPort))
                    {
                        // When the address text and the httpsPort column both give a port, the
                        // column wins; a difference is logged.
                        if (serverInfo.mHttpsPort != httpsPort)
                        {
                            log.Error(String.Format("httpsPort is different:HttpsPort from address:{0},from row[httpsPort]: {1}", serverInfo.mHttpsPort, httpsPort));
                        }
                        serverInfo.mHttpsPort = httpsPort;
                    }
                    hasExistStruct = false;
                    serverInfo.hadReplaceDomain = false;
                    // The display address starts out as the server address.
                    serverInfo.mDisplayAddress = serverInfo.mServerAddress;
                }
                else
                {
                    hasExistStruct = true;
                    serverInfo = dBAddressInfo;
                }
                // Converts the table to the JSON layout: drop it, recreate it with
                // createServerAddressTable, then write serverInfo. The new table is empty, so
                // updateServerAddress_priv forces isDefault to true and inserts one row, and the
                // next read parses that JSON and skips this step.
                if (!hasExistStruct)
                {
                    delTableByTableName(serverAddressTableName);
                    createServerAddressTable();
                    updateServerAddress_priv(serverInfo, false);
                }

            }
            catch (Exception e)
            {
                log.Error("get serverAddress error:: " + e);
            }

            if (myConn != null)
            {
                myConn.Close();
            }
            log.Debug(String.Format("getServerAddress_priv:{0}", JsonUtil.toJson(serverInfo)));
            return serverInfo;
        }

        private bool delTableByTableName(string tableName)
        {

            OleDbConnection myConn = null;
            try
            {
                // Drops the whole table, rows and structure; the method returns false when the
                // statement throws.
                string mySql = "drop table " + tableName;
                myConn = new OleDbConnection(connectionString);
                OleDbCommand myCmd = new OleDbCommand(mySql, myConn);
                myConn.Open();
                int i = myCmd.ExecuteNonQuery();
                if (i < 0)
                {
                    log.Error("fail to del table: " + tableName);
                }
                myConn.Close();
                return i >= 0;
            }
            catch (Exception e)
            {
                log.Error("del table: " + tableName + ", exception: " + e);
            }

            if (myConn != null)
            {
                myConn.Close();
            }
            return false;
        }
        private void clearNemoRoomConfig_priv(bool clearCallRecord)
        {
            OleDbConnection myConn = null;
            try
            {
                string tableName = nemoRoomConfigTableName;
                // With no WHERE this removes every row of nemoRoomConfig.
                string mySql = "delete * from " + tableName;
                myConn = new OleDbConnection(connectionString);
                OleDbCommand myCmd = new OleDbCommand(mySql, myConn);
                myConn.Open();
                int i = myCmd.ExecuteNonQuery();
                if (i < 0)
                {
                    log.Error("clear NemoRoomConfig failure");
                }
                myConn.Close();
                // Call records are cleared only after the delete ran without throwing; if the
                // delete throws, they are kept.
                if (clearCallRecord)
                {
                    clearAllCallRecordInfo_priv();
                }
            }
            catch (Exception e)
            {
                log.Error("clear NemoRoomConfig exception: " + e);
            }

            if (myConn != null)
            {
                myConn.Close();
            }
        }

        public void updateNemoRoomConfig(DBNemoRoomConfig config, bool waitDone = false)
        {
            // Both paths make the same call with true; waitDone only chooses between sendAction
            // and postAction.
            if (waitDone)
            {
                mHandler.sendAction(() =>
                {
                    updateNemoRoomConfig_priv(config, true);
                });
            }
            else
            {
                mHandler.postAction(() =>
                {
                    updateNemoRoomConfig_priv(config, true);
                });
            }
        }
    }
}
