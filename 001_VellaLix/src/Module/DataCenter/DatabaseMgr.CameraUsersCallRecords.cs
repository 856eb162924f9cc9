/*
 * Keeps camera picture settings, microphone-to-camera auto-switch mappings, a stored "floor"
 * value, saved login users and call history in an Access database through OleDb, with ADOX used to
 * create the auto-switch table. Each public method queues its private counterpart on mHandler:
 * sendAction for the getters that return a value, postAction for the rest, whose results go back
 * through mCallbacks. The getters assign their result inside the lambda and return it afterwards,
 * so they rely on sendAction finishing the action before it returns. Writes check whether the key
 * row exists and then run either an UPDATE or an INSERT. Several readers and writers respond to an
 * exception by calling RestoreDB and retrying once, then calling ReInit if the retry also fails;
 * successful setting and call-record writes call BackDB.
 */
using ADODB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;
using Newtonsoft.Json;
using ADOX;

using log4net;

namespace VellaLix.Module.DataCenter
{
    partial class DatabaseMgr : IDatabaseMgr
    {
        /// <summary>
        /// Removes every row from the camera setting table. A result of zero affected rows is
        /// logged as an error, and the connection is closed on both the success and the exception
        /// path.
        /// </summary>
        private void clearAllCameraSetting_Priv()
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraSettingTableName;
                conn = new OleDbConnection(connectionString);
                conn.Open();
                 string deleteStr = "delete from " + tableName ;
                 using (OleDbCommand deleteCommand = new OleDbCommand(deleteStr, conn))
                 {
                        int count = deleteCommand.ExecuteNonQuery();
                        if (count <= 0)
                        {
                            log.Error("clear cameraSettingTable failure");
                        }
                 }
             }
             catch (Exception e)
             {
                  log.Error("clear cameraSettingTable exception: " + e);
             }
             if (conn != null)
             {
                  conn.Close();
             }
        }

        /// <summary>
        /// Runs the delete through sendAction rather than postAction, as the other deleters in this
        /// class do.
        /// </summary>
        public void delCameraSetting(string KeyId)
        {
            mHandler.sendAction(() => delCameraSetting_Priv(KeyId));
        }

        /// <summary>
        /// Deletes the single setting row whose mCameraKeyId matches KeyId. If no row matches, zero
        /// rows are affected, which is logged as a failure.
        /// </summary>
        private void delCameraSetting_Priv(string KeyId)
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraSettingTableName;
                conn = new OleDbConnection(connectionString);
                string deleteStr = "delete from " + tableName + " where mCameraKeyId=@key";
                OleDbCommand deleteCommand = new OleDbCommand(deleteStr, conn);
                deleteCommand.Parameters.AddWithValue("@key", KeyId);
                conn.Open();
                int count = deleteCommand.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("delete cameraSetting (" + KeyId + ") failure");
                }
            }
            catch (Exception e)
            {
                log.Error("delete cameraSetting exception: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
        }

        public void updateCameraSetting(DBCameraParamSettingInfo config)
        {
            mHandler.sendAction(() => updateCameraSetting_Priv(config));
        }

        /// <summary>
        /// Inserts or updates one camera setting row keyed by mCameraKeyId, then calls BackDB. If
        /// anything throws, the connection is closed and the error logged, and then it retries
        /// once. On the first failure, isRestoreOp is false, so it calls RestoreDB and calls itself
        /// again with isRestoreOp true. A second failure calls ReInit and does not recurse again.
        /// </summary>
        private void updateCameraSetting_Priv(DBCameraParamSettingInfo config, bool isRestoreOp=false)
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraSettingTableName;
                string sql = "";

                // The existence check runs before the SQL is built, because UPDATE and INSERT
                // place the key at different positions in the parameter list.
                bool isUpdate = IsEntryExisting(tableName, "mCameraKeyId", config.mCameraKeyId);
                if (isUpdate)
                {
                    sql = "update " + tableName + " set [mSaturation]=@mSaturation"
                            + ",[mChroma]=@mChroma"
                            + ",[mBrightness]=@mBrightness"
                            + ",[mContrast]=@mContrast"
                            + ",[mAcutance]=@mAcutance"
                            + ",[mFlipVertical]=@mFlipVertical"
                            + ",[mBrightnessCap]=@mBrightnessCap"
                            + " where mCameraKeyId=@key";
                }
                else
                {
                    // The INSERT column list starts with the key, which matches the order in which
                    // the parameters are added below.
                    sql = "insert into " + tableName + " ([mCameraKeyId], [mSaturation], [mChroma], [mBrightness], [mContrast], [mAcutance], [mFlipVertical], [mBrightnessCap]) values (@key,@mSaturation,@mChroma,@mBrightness,@mContrast,@mAcutance,@mFlipVertical,@mBrightnessCap)";
                }
                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(sql, conn);
                // The OleDb provider binds parameters by position, not by name, so the order in
                // which they are added must match the order of the placeholders in the SQL.
                command.Parameters.AddWithValue("@key", config.mCameraKeyId);
                command.Parameters.AddWithValue("@mSaturation", config.mSaturation);
                command.Parameters.AddWithValue("@mChroma", config.mChroma);
                command.Parameters.AddWithValue("@mBrightness", config.mBrightness);
                command.Parameters.AddWithValue("@mContrast", config.mContrast);
                command.Parameters.AddWithValue("@mAcutance", config.mAcutance);
                command.Parameters.AddWithValue("@mFlipVertical", config.mFlipVertical);
                command.Parameters.AddWithValue("@mBrightnessCap", config.mBrightnessCap);
                // In the UPDATE text, @key comes last, in the WHERE clause after the seven SET
                // values. Removing it from position 0 and adding it again at the end makes the
                // order mSaturation … mBrightnessCap, key, which is what that statement expects.
                if (isUpdate)
                {
                    command.Parameters.RemoveAt(0);
                    command.Parameters.AddWithValue("@key", config.mCameraKeyId);
                }
                
                conn.Open();
                int count = command.ExecuteNonQuery();
                if(count <= 0)
                {
                    log.Error("add/update CameraSetting (" + config.mCameraKeyId + ") failure");
                }
                // The connection is closed before BackDB, so the database is not held open during
                // the backup.
                conn.Close();
                
                BackDB();
            }
            catch (Exception e)
            {
                if (conn != null)
                {
                    conn.Close();
                }
                log.Error("update CameraSetting exception: " + e);
                if (!isRestoreOp)
                {
                    RestoreDB();
                    updateCameraSetting_Priv(config, true);
                }
                else
                {
                    ReInit();
                }
            }
        }

        /// <summary>
        /// Returns null if the table is empty or the read fails, so callers must check for null
        /// before using the list.
        /// </summary>
        public List<DBCameraParamSettingInfo> getAllCameraSetting()
        {
            List<DBCameraParamSettingInfo> setting = null;
            mHandler.sendAction(() =>
            {
                setting = getAllCameraSetting_Priv();
            });
            return setting;
        }

        /// <summary>
        /// Reads every camera setting row and returns them as a list. It returns null when the
        /// table has no rows, or when a failure also fails on the restore retry. A table without
        /// the mBrightnessCap column is rebuilt and written back as part of the read.
        /// </summary>
        private List<DBCameraParamSettingInfo> getAllCameraSetting_Priv(bool isRestoreOp = false)
        {
            List<DBCameraParamSettingInfo> configList = null;
            OleDbConnection conn = null;
            try
            {
                string queryStr = "select * from " + cameraSettingTableName;
                conn = new OleDbConnection(connectionString);
                OleDbDataAdapter dbda = new OleDbDataAdapter(queryStr, conn);
                DataSet set = new DataSet();
                // DataAdapter.Fill opens the closed connection itself and closes it again
                // afterwards, so no explicit Open is needed here.
                dbda.Fill(set, cameraSettingTableName);
                conn.Close();
                if (set.Tables[cameraSettingTableName].Rows.Count > 0)
                {
                    bool needUpdateDB = false;
                    configList = new List<DBCameraParamSettingInfo>();
                    foreach (DataRow dr in set.Tables[cameraSettingTableName].Rows)
                    {
                        // A row that fails a cast, for example on a DBNull column, is logged and
                        // skipped, and the remaining rows are still read.
                        try
                        {
                            DBCameraParamSettingInfo info = new DBCameraParamSettingInfo();
                            info.mCameraKeyId = (string)dr["mCameraKeyId"];
                            info.mSaturation = (int)dr["mSaturation"];
                            info.mChroma = (int)dr["mChroma"];
                            info.mBrightness = (int)dr["mBrightness"];
                            info.mContrast = (int)dr["mContrast"];
                            info.mAcutance = (int)dr["mAcutance"];
                            info.mFlipVertical = (bool)dr["mFlipVertical"];
                            // The column check gives the same answer for every row, because all
                            // rows share one table schema. Its only effect is to flag the table
                            // for migration.
                            if (dr.Table.Columns.Contains("mBrightnessCap")) info.mBrightnessCap = (int)dr["mBrightnessCap"];
                            else needUpdateDB = true;

                            configList.Add(info);
                        }
                        catch (Exception e)
                        {
                            log.Error("fill DBCameraSettingInfo error: " + e.ToString());
                        }
                    }
                    
                    //新增字段内容，更新DB；
                    if (needUpdateDB)
                    {
                        // The migration drops the table, recreates it with the current schema, and
                        // re-inserts each row that was read. Each re-insert goes through
                        // updateCameraSetting_Priv and so runs its own BackDB, which means N rows
                        // trigger N backups.
                        delTableByTableName(cameraSettingTableName);
                        createCameraSettingTable();
                        foreach (DBCameraParamSettingInfo config in configList)
                        {
                            updateCameraSetting_Priv(config);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("getCameraSettingDict error: " + e.ToString());
                // The recursive call's result is returned directly. In that path, the conn of this
                // outer call was already closed by Fill and is not closed again.
                if (!isRestoreOp)
                {
                    RestoreDB();
                    return getAllCameraSetting_Priv(true);
                }
                ReInit();
            }
            if (conn != null)
            {
                conn.Close();
            }
            return configList;
        }

        // Camera AutoSwitch option
        private void createCameraAutoSwitchTable()
        {
            // Creates the database file first if it does not exist yet, and then creates the
            // auto-switch table only if it is missing, so calling this again on an existing table
            // does nothing.
            try{
                Catalog cat = new ADOX.Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        // If creating the database fails, the error is logged and execution
                        // continues, so the table creation below is still attempted and will
                        // likely throw into the outer catch.
                        cat.Create(connectionString);
                    }
                    catch (Exception e)
                    {
                        log.Error("create access database failure: " + e);
                    }
                }
              
                if (!IsTableExisting(cameraAutoSwitchTableName))
                {
                    // Creating the table needs an ADODB connection assigned to the catalog's
                    // ActiveConnection. The OleDb connection string is reused for it.
                    ADODB.Connection conn = new ADODB.Connection();
                    conn.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    cat.ActiveConnection = conn;
                    ADOX.Table table = new ADOX.Table();

                    table.Name = cameraAutoSwitchTableName;
                    ADOX.Column idColumn = new ADOX.Column();
                    // The primary key is the string location + "-" + channel. For example,
                    // micLocation "A" with micChannel 2 is stored as "A-2". That is why the key
                    // column is a 100-character text column.
                    idColumn.Name = "micLocationAndChannel";
                    idColumn.Type = DataTypeEnum.adVarWChar;
                    idColumn.DefinedSize = 100;
                    table.Columns.Append(idColumn, idColumn.Type, idColumn.DefinedSize);
                    table.Keys.Append("FirstTablePrimaryKey", KeyTypeEnum.adKeyPrimary, idColumn, null, null);
                    // A defined size of 0 on the text columns leaves their length to the
                    // provider's default.
                    table.Columns.Append("micLocation", DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("micChannel", DataTypeEnum.adInteger, 0);
                    // micLocation and micChannel are also stored as separate columns. This lets
                    // the reader rebuild the nested dictionary without parsing the combined key,
                    // and lets the deleter remove every channel of one location at once.
                    table.Columns.Append("cameraLocation", DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("isPrimary", DataTypeEnum.adBoolean, 0);

                    cat.Tables.Append(table);

                    conn.Close();
                }
            }
            catch(Exception ex)
            {
                log.Error("create Camera AutoSwitch table failure: ex"+ex);
            }
        }

        public void clearCameraAutoSwitchConfig()
        {
            mHandler.postAction(() => clearCameraAutoSwitchConfig_priv());
        }

        /// <summary>
        /// Removes every auto-switch row. The log messages refer to a preset table, but the SQL
        /// acts on cameraAutoSwitchTableName.
        /// </summary>
        private void clearCameraAutoSwitchConfig_priv()
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraAutoSwitchTableName;

                string deleteStr = "delete from " + tableName;
                conn = new OleDbConnection(connectionString);
                OleDbCommand deleteCommand = new OleDbCommand(deleteStr, conn);
                conn.Open();
                int count = deleteCommand.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("clear cameraPresetTable failure");
                }
            }
            catch (Exception e)
            {
                log.Error("clear cameraPresetTable exception: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
        }

        public void delCameraAutoSwitch(string location, int micChannel)
        {
            mHandler.postAction(() => delCameraAutoSwitch_priv(location, micChannel));
        }

        /// <summary>
        /// A micChannel of -1 means "all channels of this location". In that case, the delete
        /// matches micLocation against the bare location; otherwise it matches the combined key.
        /// For example, ("A", -1) deletes every "A-*" row, while ("A", 3) deletes only "A-3".
        /// </summary>
        private void delCameraAutoSwitch_priv(string location, int micChannel)
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraAutoSwitchTableName;

                string deleteStr = string.Empty;
                if (micChannel == -1)
                {
                    deleteStr = "delete from " + tableName + " where micLocation=@key";
                }
                else
                {
                    deleteStr = "delete from " + tableName + " where micLocationAndChannel=@key";
                }
                conn = new OleDbConnection(connectionString);
                OleDbCommand deleteCommand = new OleDbCommand(deleteStr, conn);
                // The value bound to @key follows the same -1 rule, so it matches whichever WHERE
                // clause was chosen above.
                deleteCommand.Parameters.AddWithValue("@key", micChannel == -1 ? location : location + "-" + micChannel.ToString());
                conn.Open();
                int count = deleteCommand.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("delete Camera AutoSwitch (" + location +","+micChannel.ToString()+ ") failure");
                }
            }
            catch (Exception e)
            {
                log.Error("delete Camera AutoSwitch exception: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
        }

        public void updateCameraAutoSwitch(string location, int micChannel, DBCameraAutoSwitchInfo info)
        {
            mHandler.postAction(() => updateCameraAutoSwitch_priv(location, micChannel, info));
        }

        /// <summary>
        /// Inserts or updates one auto-switch mapping, using the same retry scheme as the camera
        /// setting writer: on the first exception it calls RestoreDB and retries once with
        /// isRestoreOp true, and on a second exception it calls ReInit. Successful writes call
        /// BackDB.
        /// </summary>
        private void updateCameraAutoSwitch_priv(string location, int micChannel, DBCameraAutoSwitchInfo info, bool isRestoreOp=false)
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraAutoSwitchTableName;

                string sql = "";
                // The key is built the same way as in the deleter. Channel -1 therefore gives a
                // key like "A--1" rather than a location-wide row.
                string key = location + "-" + micChannel.ToString();
                bool isUpdate = IsEntryExisting(tableName, "micLocationAndChannel", key);
                if (isUpdate)
                {
                    sql = "update " + tableName + " set [micLocation]=@micLocation"
                            + ",[micChannel]=@micChannel"
                            + ",[cameraLocation]=@cameraLocation"
                            + ",[isPrimary]=@isPrimary"
                            + " where micLocationAndChannel=@key";
                }
                else
                {
                    sql = "insert into " + tableName + " ([micLocationAndChannel], [micLocation], [micChannel], [cameraLocation], [isPrimary]) values (@key,@micLocation,@micChannel,@cameraLocation,@isPrimary)";
                }
                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(sql, conn);
                command.Parameters.AddWithValue("@key", key);
                command.Parameters.AddWithValue("@micLocation", location);
                command.Parameters.AddWithValue("@micChannel", micChannel);
                command.Parameters.AddWithValue("@cameraLocation", info.mCameraLocation);
                command.Parameters.AddWithValue("@isPrimary", info.mIsPrimaryCamera);
                // The parameters are reordered for the UPDATE because OleDb binds them by
                // position: @key moves from first to last, to match its place in the WHERE clause.
                if (isUpdate)
                {
                    command.Parameters.RemoveAt(0);
                    command.Parameters.AddWithValue("@key", key);
                }

                conn.Open();
                int count = command.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("add/update Camera AutoSwitch (" + key + ") failure");
                }
                conn.Close();
                BackDB();
            }
            catch (Exception e)
            {
                if (conn != null)
                {
                    conn.Close();
                }
                log.Error("update Camera AutoSwitch exception: " + e);
                if (!isRestoreOp)
                {
                    RestoreDB();
                    updateCameraAutoSwitch_priv(location, micChannel,info, true);
                }
                else
                {
                    ReInit();
                }
            }
        }

        /// <summary>
        /// Returns null when the table has no rows. Otherwise it returns a map from micLocation to
        /// a map from micChannel to the mapping info.
        /// </summary>
        public Dictionary<string, Dictionary<int, DBCameraAutoSwitchInfo>> getCameraAutoSwitchDict()
        {
            Dictionary<string, Dictionary<int, DBCameraAutoSwitchInfo>> CameraAutoSwitchDict = null;
            mHandler.sendAction(() =>
            {
                CameraAutoSwitchDict = getCameraAutoSwitchDict_Priv();
            });
            return CameraAutoSwitchDict;
        }

        /// <summary>
        /// Builds the nested dictionary by grouping rows under micLocation and then under
        /// micChannel. Each inner dictionary and info object is created the first time its key is
        /// seen.
        /// </summary>
        private Dictionary<string, Dictionary<int, DBCameraAutoSwitchInfo>> getCameraAutoSwitchDict_Priv(bool isRestoreOp = false)
        {
            Dictionary<string, Dictionary<int, DBCameraAutoSwitchInfo>> cameraAutoSwitchDict = null;
            OleDbConnection conn = null;
            try
            {
                string queryStr = "select * from " + cameraAutoSwitchTableName;
                conn = new OleDbConnection(connectionString);
                OleDbDataAdapter dbda = new OleDbDataAdapter(queryStr, conn);
                DataSet set = new DataSet();
                dbda.Fill(set, cameraAutoSwitchTableName);
                conn.Close();
                if (set.Tables[cameraAutoSwitchTableName].Rows.Count > 0)
                {
                    cameraAutoSwitchDict = new Dictionary<string, Dictionary<int, DBCameraAutoSwitchInfo>>();
                    foreach (DataRow dr in set.Tables[cameraAutoSwitchTableName].Rows)
                    {
                        try
                        {
                            string micLocation = (string)dr["micLocation"];
                            int micChannel = (int)dr["micChannel"];
                            Dictionary<int, DBCameraAutoSwitchInfo> dictionary = null;
                            if (cameraAutoSwitchDict.ContainsKey(micLocation))
                            {
                                dictionary = cameraAutoSwitchDict[micLocation];
                            }
                            else
                            {
                                dictionary = new Dictionary<int, DBCameraAutoSwitchInfo>();
                                cameraAutoSwitchDict.Add(micLocation, dictionary);
                            }

                            DBCameraAutoSwitchInfo info = null;
                            // If two rows share the same location and channel, they reuse one info
                            // object, and the later row's values overwrite the earlier ones.
                            if (dictionary.ContainsKey(micChannel))
                            {
                                info = dictionary[micChannel];
                            }
                            else
                            {
                                info = new DBCameraAutoSwitchInfo();
                                dictionary.Add(micChannel, info);
                            }
                            
                            info.mCameraLocation = (string)dr["cameraLocation"];
                            info.mIsPrimaryCamera = (bool)dr["isPrimary"];
                        }
                        catch (Exception e)
                        {
                            log.Error("fill DBCameraAutoSwitch error: " + e.ToString());
                        }
                    }

                }
            }
            catch (Exception e)
            {
                log.Error("getCameraAutoSwitchDict error: " + e.ToString());
                if (!isRestoreOp)
                {
                    RestoreDB();
                    return getCameraAutoSwitchDict_Priv(true);
                }
                ReInit();
            }
            if (conn != null)
            {
                conn.Close();
            }
            return cameraAutoSwitchDict;
        }

        //sdk floor
        public void updateNotificationFloor(long floor)
        {
            mHandler.postAction(() => updateNotificationFloor_priv(floor));
        }
        /// <summary>
        /// Writes the floor value under the key 'floor' in the utility table. The number is placed
        /// into the SQL text rather than bound as a parameter. The INSERT stores it quoted as text,
        /// and the UPDATE writes it unquoted.
        /// </summary>
        private void updateNotificationFloor_priv(long floor)
        {
            OleDbConnection conn = null;
            try
            {
                String sql = "";

                // The existence check is given utilityTableName, while both statements below name
                // the table utility literally, so the check and the write depend on those
                // referring to the same table.
                if (!IsEntryExisting(utilityTableName, "utilityKey", "floor"))
                {
                    sql = "insert into utility (utilityKey, utilityValue) values ('floor', '" + floor.ToString() + "')";
                }
                else
                {
                    sql = "update utility set utilityValue = " + floor.ToString() + " where utilityKey = 'floor'";
                }

                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(sql, conn);
                conn.Open();
                int count = command.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("update Notification failure");
                }
            }
            catch (Exception e)
            {
                log.Error("update Notification failure: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Returns 0 if no floor has been stored yet, or if the stored value cannot be read or
        /// parsed.
        /// </summary>
        public long getNotificationFloor()
        {
            long floor = 0;
            mHandler.sendAction(() =>
            {
                floor = getNotificationFloor_Priv();
            });
            return floor;
        }

        private long getNotificationFloor_Priv()
        {
            OleDbConnection conn = null;
            long floor = 0;
            try
            {
                String querySql = "select utilityValue from utility where utilityKey = 'floor'";
                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(querySql, conn);
                conn.Open();
                // If the 'floor' row does not exist, ExecuteScalar returns null. long.Parse then
                // throws, the catch block handles it, and floor keeps its initial value of 0.
                floor = long.Parse((string)command.ExecuteScalar());

            }
            catch (Exception e)
            {
                log.Error("error: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }

            return floor;
        }

        // user option
        public List<DBLoginUserInfo> getLoginUserListSync()
        {
            return getLoginUserListSync_Priv();
        }
        /// <summary>
        /// The initial empty list is replaced by whatever QueryLoginUserInfos returns inside the
        /// sendAction call.
        /// </summary>
        private List<DBLoginUserInfo> getLoginUserListSync_Priv()
        {
            List<DBLoginUserInfo> userList = new List<DBLoginUserInfo>();

            mHandler.sendAction(() =>
            {
                String querySql = "select * from " + usersTableName;
                userList = QueryLoginUserInfos(querySql);
            });
            return userList;
        }

        private List<DBLoginUserInfo> QueryLoginUserInfos(String querySql, string userID = null)
        {
            List<DBLoginUserInfo> userList = new List<DBLoginUserInfo>();
            OleDbConnection conn = null;
            // needUpdateDB starts out true, but it is reset right after Fill from the actual
            // schema. If Fill throws, the catch block is taken and the upgrade is skipped.
            bool needUpdateDB = true;
            try
            {
                conn = new OleDbConnection(connectionString);
                OleDbDataAdapter dbda = new OleDbDataAdapter(querySql, conn);
                if (userID != null)
                {
                    dbda.SelectCommand.Parameters.AddWithValue("@userID", userID);
                }
                DataSet set = new DataSet();
                dbda.Fill(set, usersTableName);
                conn.Close();
                // This is evaluated before the loop so that an empty table still gets a decision.
                // If the column is missing and there are no rows, the table is recreated empty.
                needUpdateDB = !set.Tables[usersTableName].Columns.Contains("accountType");
                foreach (DataRow dr in set.Tables[usersTableName].Rows)
                {
                    try
                    {
                        DBLoginUserInfo loginUser = new DBLoginUserInfo();
                        loginUser.userID = (string)dr["userID"];
                        loginUser.storePassword = (bool)dr["storePassword"];
                        loginUser.password = (string)dr["password"];
                        loginUser.autoLogin = (bool)dr["autoLogin"];
                        // The date is stored as text and parsed to long. A value that cannot be
                        // parsed causes the row to be logged and skipped.
                        loginUser.date = long.Parse((string)dr["date"]);
                        // All rows share one schema, so this per-row assignment always matches the
                        // value computed from the columns after Fill.
                        if (dr.Table.Columns.Contains("accountType")) 
                        {
                            needUpdateDB = false;
                            loginUser.accountType = (int)dr["accountType"];
                        }
                        else 
                        {
                            needUpdateDB = true;
                        }
                        userList.Add(loginUser);
                    }
                    catch (Exception e)
                    {
                        log.Error("fill userlist error: " + e.ToString());
                    }
                }

                //新增字段内容，更新DB；
                if (needUpdateDB && userID != null)
                {
                    // 按用户查询只读到该用户，改由全表查询升级，以写回全部用户
                    QueryLoginUserInfos("select * from " + usersTableName);
                }
                else if (needUpdateDB)
                {
                    // The upgrade drops and recreates the users table, then re-inserts the users
                    // read above through updateLoginUser_priv, which now also writes accountType.
                    // Rows that failed to map are lost in this rebuild.
                    delTableByTableName(usersTableName);
                    createUsersTable();
                    foreach (DBLoginUserInfo user in userList)
                    {
                        updateLoginUser_priv(user);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("error: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
            return userList;
        }

        /// <summary>
        /// Fire-and-forget: the list is delivered later through
        /// mCallbacks.onDBGetLoginUserListResult on the handler's thread, not returned to the
        /// caller.
        /// </summary>
        public void getLoginUserList()
        {
            mHandler.postAction(() =>
            {
                getLoginUserList_priv();
            });
        }

        private List<DBLoginUserInfo> getLoginUserList_priv()
        {
            string querySql = "select * from " + usersTableName;
            List<DBLoginUserInfo> userList = QueryLoginUserInfos(querySql);

            mCallbacks.onDBGetLoginUserListResult(userList);
            return userList;
        }

        public void updateLoginUser(DBLoginUserInfo userInfo)
        {
            if (mHandler == null) // 没有对触发数据库的初始化进行状态管理；所有对数据库的操作都必须经过初始化验证
            {
                return;
            }
            mHandler.postAction(() =>
            {
                updateLoginUser_priv(userInfo);
            });
        }


        /// <summary>
        /// Inserts or updates one user keyed by userID. A null user or an empty userID is ignored.
        /// Unlike the camera and call-record writers, it has no restore-and-retry step and does not
        /// call BackDB.
        /// </summary>
        private void updateLoginUser_priv(DBLoginUserInfo userInfo)
        {
            if (userInfo == null || string.IsNullOrEmpty(userInfo.userID))
                return;

            OleDbConnection conn = null;
            try
            {
                string tableName = usersTableName;
                string sql = "";
                string key = userInfo.userID;
                bool isUpdate = IsEntryExisting(tableName, "userID", userInfo.userID);
                if (isUpdate)
                {
                    sql = "update " + tableName + " set [storePassword]=@storePassword"
                            + ",[password]=@password"
                            + ",[autoLogin]=@autoLogin"
                            + ",[date]=@date"
                            + ",[accountType]=@accountType"
                            + " where userID=@key";
                }
                else
                {
                    sql = "insert into " + tableName + " ([userID], [storePassword], [password], [autoLogin], [date], [accountType]) values (@key,@storePassword,@password,@autoLogin,@date,@accountType)";
                }
                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(sql, conn);
                command.Parameters.AddWithValue("@key", key);
                command.Parameters.AddWithValue("@storePassword", userInfo.storePassword);
                command.Parameters.AddWithValue("@password", userInfo.password);
                command.Parameters.AddWithValue("@autoLogin", userInfo.autoLogin);
                command.Parameters.AddWithValue("@date", userInfo.date);
                command.Parameters.AddWithValue("@accountType", userInfo.accountType);
                // The parameters are reordered because the OleDb provider binds them by position:
                // for the UPDATE, @key moves from first to last to match its place after the five
                // SET values.
                if (isUpdate)
                {
                    command.Parameters.RemoveAt(0);
                    command.Parameters.AddWithValue("@key", key);
                }

                conn.Open();
                int count = command.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("add/update user(" + key + ") failure");
                }
            }
            catch (Exception e)
            {
                log.Error("update user exception: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
        }

        public void deleteLoginUser(string userID)
        {
            mHandler.postAction(() =>
            {
                deleteLoginUser_priv(userID);
            });
        }

        /// <summary>
        /// Deletes the user row and then that user's call history. The history is cleared even when
        /// no user row matched. It is not cleared if the delete itself throws.
        /// </summary>
        private void deleteLoginUser_priv(string userID)
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = usersTableName;
                string sql = "delete from " + tableName + " where userID=@userID";
                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(sql, conn);
                command.Parameters.AddWithValue("@userID", userID);
                conn.Open();
                int count = command.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("delete user(" + userID + ") failure");
                }

                clearCallRecordInfoByUser(userID);
            }
            catch (Exception e)
            {
                log.Error("delete user exception: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
        }

        public void clearAllLoginUser()
        {
            mHandler.postAction(() =>
            {
                clearAllLoginUser_priv();
            });
        }
        /// <summary>
        /// Empties the users table and then all call history. "delete * from" is the Access SQL
        /// form of an unconditional delete.
        /// </summary>
        private void clearAllLoginUser_priv()
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = usersTableName;
                string sql = "delete * from " + tableName;
                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(sql, conn);
                conn.Open();
                int count = command.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("clear users failure");
                }

                // The call history is cleared after the users are deleted. If the user delete
                // throws, this step is skipped.
                clearAllCallRecordInfo_priv();
            }
            catch (Exception e)
            {
                log.Error("clear users exception: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
        }

        public void getLoginUser(string userID)
        {
            mHandler.postAction(() =>
            {
                getLoginUser_priv(userID);
            });
        }

        private DBLoginUserInfo getLoginUser_priv(string userID)
        {
            DBLoginUserInfo loginUser = new DBLoginUserInfo();
            string querySql = "select * from " + usersTableName + " where userID=@userID";
            List<DBLoginUserInfo> userList = QueryLoginUserInfos(querySql, userID ?? string.Empty);
            // Unless exactly one row matched, the callback receives a freshly constructed
            // DBLoginUserInfo rather than null. Callers can therefore recognise "not found" only
            // by its default field values.
            if (userList != null && userList.Count == 1)
            {
                loginUser = userList[0];
            }

            mCallbacks.onDBGetLoginUserResult(loginUser);
            return loginUser;
        }


        // call history option
        public void getCallRecordInfoList(string userID)
        {
            mHandler.postAction(() =>
            {
                getCallRecordInfoList_priv(userID);
            });
        }

        /// <summary>
        /// Loads call records for one user, or for all users when userID is empty. The list is
        /// always reported through onDBGetCallRecordInfoListResult. On the restore-and-retry path,
        /// the nested call sends the callback and its result is returned directly, so the callback
        /// fires once per request.
        /// </summary>
        private List<DBCallRecordInfo> getCallRecordInfoList_priv(string userID, bool isRestoreOp=false)
        {
            OleDbConnection conn = null;
            List<DBCallRecordInfo> callList = new List<DBCallRecordInfo>();
            try
            {
                string callHistorySql = "select * from " + callHistoryTableName;

                // A non-empty userID adds the WHERE clause. The same condition guards the
                // parameter binding below, so the placeholder and its value are always added
                // together.
                if (userID.Length > 0)
                {
                    callHistorySql = callHistorySql + " where userID=@userID";
                }
                conn = new OleDbConnection(connectionString);
                OleDbDataAdapter dbda = new OleDbDataAdapter(callHistorySql, conn);
                if (userID.Length > 0)
                {
                    dbda.SelectCommand.Parameters.AddWithValue("@userID", userID);
                }
                DataSet set = new DataSet();
                // Fill opens and closes the connection itself, so the later Close only matters if
                // the connection was left open.
                dbda.Fill(set, callHistoryTableName);
                foreach (DataRow dr in set.Tables[callHistoryTableName].Rows)
                {
                    try
                    {
                        DBCallRecordInfo callInfo = new DBCallRecordInfo();
                        callInfo.id = (string)dr["ID"];
                        callInfo.userID = (string)dr["userID"];
                        callInfo.displayName = (string)dr["displayName"];
                        callInfo.dialNumber = (string)dr["dialNumber"];
                        callInfo.portrailUrl = (string)dr["portrailUrl"];
                        callInfo.needPassword = (bool)dr["needPassword"];
                        callInfo.type = (int)dr["type"];
                        // The date is read back from text, which matches the writer storing
                        // callInfo.date.ToString().
                        callInfo.date = long.Parse((string)dr["date"]);
                        callInfo.category = (int)dr["category"];

                        callList.Add(callInfo);
                    }
                    catch (Exception e)
                    {
                        log.Error("fill CallRecordInfoList error: " + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("error: " + e);
                if (!isRestoreOp)
                {
                    RestoreDB();
                    return getCallRecordInfoList_priv(userID, true);
                }
                // After ReInit, execution falls through and the callback still fires with whatever
                // records were collected before the failure, which may be none.
                ReInit();
            }
            if (conn != null)
            {
                conn.Close();
            }
            mCallbacks.onDBGetCallRecordInfoListResult(callList);
            return callList;
        }

        public void updateCallRecordInfo(DBCallRecordInfo callInfo)
        {
            mHandler.postAction(() =>
            {
                updateCallRecordInfo_priv(callInfo);
            });
        }

        /// <summary>
        /// Inserts or updates one call record keyed by its ID, then calls BackDB. The first
        /// exception triggers RestoreDB and a single retry with isRestoreOp true; a second
        /// exception calls ReInit.
        /// </summary>
        private void updateCallRecordInfo_priv(DBCallRecordInfo callInfo, bool isRestoreOp = false)
        {
            OleDbConnection conn = null; 
            try
            {
                string tableName = callHistoryTableName;
                string sql = "";

                string key = callInfo.id;
                bool isUpdate = IsEntryExisting(tableName, "ID", callInfo.id);
                if (isUpdate)
                {
                    sql = "update " + tableName + " set [userID]=@userID"
                            + ",[displayName]=@displayName"
                            + ",[dialNumber]=@dialNumber"
                            + ",[portrailUrl]=@portrailUrl"
                            + ",[needPassword]=@needPassword"
                            + ",[type]=@type"
                            + ",[date]=@date"
                            + ",[category]=@category"
                            + " where ID=@key";
                }
                else
                {
                    sql = "insert into " + tableName + " ([ID],[userID], [displayName], [dialNumber], [portrailUrl],[needPassword],[type],[date],[category]) values (@key,@userID,@displayName,@dialNumber,@portrailUrl,@needPassword,@type,@date,@category)";
                }
                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(sql, conn);
                command.Parameters.AddWithValue("@key", key);
                command.Parameters.AddWithValue("@userID", callInfo.userID);
                command.Parameters.AddWithValue("@displayName", callInfo.displayName);
                command.Parameters.AddWithValue("@dialNumber", callInfo.dialNumber);
                command.Parameters.AddWithValue("@portrailUrl", callInfo.portrailUrl);
                command.Parameters.AddWithValue("@needPassword", callInfo.needPassword);
                command.Parameters.AddWithValue("@type", callInfo.type);
                // The date is bound as a string because the reader parses the date column from
                // text.
                command.Parameters.AddWithValue("@date", callInfo.date.ToString());
                command.Parameters.AddWithValue("@category", callInfo.category);
                // As in the other writers, the OleDb provider binds parameters by position, so for
                // the UPDATE @key moves to the end to match its place in the WHERE clause after
                // the eight SET values.
                if (isUpdate)
                {
                    command.Parameters.RemoveAt(0);
                    command.Parameters.AddWithValue("@key", key);
                }

                conn.Open();
                int count = command.ExecuteNonQuery();
                if (count <= 0)
                {
                    log.Error("add/update CallRecordInfo(" + key + ") failure");
                }
                conn.Close();

                BackDB();
            }
            catch (Exception e)
            {
                if (conn != null)
                {
                    conn.Close();
                }
                log.Error("update CallRecordInfo exception: " + e);
                if (!isRestoreOp)
                {
                    RestoreDB();
                    updateCallRecordInfo_priv(callInfo, true);
                }
                else
                {
                    ReInit();
                }
            }
        }

    }
}
