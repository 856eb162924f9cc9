/*
 * Keeps the client's local Access database: each create method makes the database file when
 * mDBFile is missing and then adds one table through ADOX, while the other methods read and write
 * rows through OLE DB. Every public method wraps a private _Priv or _priv method in a lambda
 * passed to mHandler.sendAction, and reads back any result the lambda assigned to a captured
 * local. The one exception is the schedule-table upgrade, which is queued with postAction. All
 * methods share connectionString, mDBFile and the table-name fields. Errors are logged and
 * swallowed; only the proxy methods retry once after RestoreDB and fall back to ReInit.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using ADOX;
using ADODB;
using System.IO;
using System.Data;
using log4net;

using VellaLix.Service.Types;
using VellaLix.Utils.Common;

namespace VellaLix.Module.DataCenter
{
    internal partial class DatabaseMgr : IDatabaseMgr
    {
        /// <summary>
        /// Adds the call-history table only when IsTableExisting reports it absent, so repeated
        /// calls leave an existing table and its rows untouched. The database file is created first
        /// if mDBFile does not exist. Any exception, including a failed connection open, is logged,
        /// and the method returns without a table.
        /// </summary>
        private void createUserCallHistory()
        {
            try
            {
                Catalog cat = new ADOX.Catalog();

                // A failed Create is only logged. The code still goes on to the table check, and
                // any failure there lands in the outer catch.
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

                if (!IsTableExisting(callHistoryTableName))
                {
                    // ADOX can append tables only through a catalog whose ActiveConnection is an
                    // open ADODB connection.
                    ADODB.Connection cn = new ADODB.Connection();
                    cn.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    cat.ActiveConnection = cn;
                    ADOX.Table tbl = new ADOX.Table();
                    tbl.Name = callHistoryTableName;
                    ADOX.Column col = new ADOX.Column();
                    col.Name = "ID";
                    col.Type = ADOX.DataTypeEnum.adVarWChar;
                    col.DefinedSize = 50;
                    tbl.Columns.Append(col, col.Type, col.DefinedSize);
                    // The key is built from the same Column instance just appended, which makes ID
                    // the primary key. Every row therefore needs a distinct ID of at most 50
                    // characters.
                    tbl.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, col, null, null);
                    tbl.Columns.Append("userID", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("displayName", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("dialNumber", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("portrailUrl", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("needPassword", ADOX.DataTypeEnum.adBoolean, 0);
                    tbl.Columns.Append("type", ADOX.DataTypeEnum.adInteger, 0);
                    tbl.Columns.Append("date", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("category", ADOX.DataTypeEnum.adInteger, 0);

                    // The table and its columns are held only in memory until this Append writes
                    // them to the database file.
                    cat.Tables.Append(tbl);

                    cn.Close();
                }
            }
            catch (Exception e)
            {
                log.Error("createUserCallHistory exception: " + e);
            }
        }

        /// <summary>
        /// Creates the schedule table in its full current layout when it is absent. When the table
        /// already exists, it checks whether the table has an older layout and, if so, schedules a
        /// rebuild. Failures are logged and the method returns.
        /// </summary>
        private void createUserScheduleTable()
        {
            try
            {
                Catalog cat = new ADOX.Catalog();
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

                if (!IsTableExisting(scheduleInfoTableName))
                {
                    ADODB.Connection cn = new ADODB.Connection();
                    cn.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    cat.ActiveConnection = cn;
                    ADOX.Table tbl = new ADOX.Table();
                    tbl.Name = scheduleInfoTableName;
                    ADOX.Column col = new ADOX.Column();
                    col.Name = "ID";
                    col.Type = ADOX.DataTypeEnum.adVarWChar;
                    col.DefinedSize = 50;
                    tbl.Columns.Append(col, col.Type, col.DefinedSize);
                    tbl.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, col, null, null);
                    tbl.Columns.Append("startTime", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("endTime", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("title", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("address", ADOX.DataTypeEnum.adVarWChar, 0);
                    // details and participants are long-text (memo) columns, unlike the other text
                    // columns, so they can hold longer content such as participant lists.
                    tbl.Columns.Append("details", ADOX.DataTypeEnum.adLongVarWChar, 0);
                    tbl.Columns.Append("owner", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("ownerName", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("ownerAvatar", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("autoInvite", ADOX.DataTypeEnum.adInteger, 0);
                    tbl.Columns.Append("conferenceNumber", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("createTime", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("week", ADOX.DataTypeEnum.adInteger, 0);
                    tbl.Columns.Append("password", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("participants", ADOX.DataTypeEnum.adLongVarWChar, 0);
                    tbl.Columns.Append("beginDay", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("endDay", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("yearWeek", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("dayOfWeek", ADOX.DataTypeEnum.adInteger, 0);
                    tbl.Columns.Append("meetingType", ADOX.DataTypeEnum.adInteger, 0);
                    tbl.Columns.Append("periodDetail", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("periodIndex", ADOX.DataTypeEnum.adInteger, 0);
                    tbl.Columns.Append("type", ADOX.DataTypeEnum.adInteger, 0);
                    tbl.Columns.Append("liveUrl", ADOX.DataTypeEnum.adVarWChar, 0);

                    cat.Tables.Append(tbl);

                    cn.Close();
                }
                else
                {
                    // Filling a DataSet from select * yields the table's complete column list even
                    // when the table has no rows, and that column list is all the upgrade check
                    // reads.
                    string scheduleSQL = "select * from " + scheduleInfoTableName;
                    using (OleDbConnection cn = new OleDbConnection(connectionString))
                    {
                        using (OleDbDataAdapter da = new OleDbDataAdapter(scheduleSQL, cn))
                        {
                            DataSet ds = new DataSet();
                            da.Fill(ds, scheduleInfoTableName);
                            // A table that lacks meetingType or liveUrl predates the current
                            // layout and is rebuilt. postAction queues the rebuild instead of
                            // running it inline, so it runs after this method returns. When
                            // reCreateScheduleTable calls back into this method, the table has
                            // just been dropped, so the creation branch runs and this check is not
                            // reached again.
                            if (!ds.Tables[scheduleInfoTableName].Columns.Contains("meetingType")
                                || !ds.Tables[scheduleInfoTableName].Columns.Contains("liveUrl"))
                            {
                                mHandler.postAction(() => { reCreateScheduleTable(); });
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("createScheduleInfoTable exception: " + e);
            }
        }

        /// <summary>
        /// Rebuilds the schedule table in the current layout while keeping its rows. All rows are
        /// read before the drop, because nothing of them remains afterwards; the table is then
        /// recreated and each row written back. If delTableByTableName returns false, nothing is
        /// rebuilt and the rows read here are discarded. If the read returned null, the table is
        /// recreated empty.
        /// </summary>
        private void reCreateScheduleTable()
        {
            List<DBScheduleInfo> listInfo = getScheduleInfoList_priv(string.Empty, false, false);
            if (delTableByTableName(scheduleInfoTableName))
            {
                createUserScheduleTable();

                if (listInfo != null)
                {
                    foreach (DBScheduleInfo info in listInfo)
                    {
                        // yearWeek is recomputed from startTime during the copy. A nonempty result
                        // that differs from the stored value replaces it; an empty result keeps
                        // the stored value.
                        string yearWeekStr = GetYearWeek(info.startTime);
                        if (yearWeekStr.Length > 0 && yearWeekStr != info.yearWeek)
                        {
                            info.yearWeek = yearWeekStr;
                        }
                        // Every row is written back through updatScheduleInfo_priv, whether or not
                        // its yearWeek changed.
                        updatScheduleInfo_priv(info, false);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the group-membership table with a 100-character id primary key and a groupId
        /// column. updateEntGroupConInfo_Priv fills id as userId@groupId, so one user can belong to
        /// several groups, each membership with its own row.
        /// </summary>
        private void createContactsGroupDataTable()
        {
            try
            {
                Catalog cat = new ADOX.Catalog();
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

                if (!IsTableExisting(contactsGroupDataTableName))
                {
                    ADODB.Connection cn = new ADODB.Connection();
                    ADOX.Table tbl = new ADOX.Table();
                    cn.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    cat.ActiveConnection = cn;
                    tbl.Name = contactsGroupDataTableName;
                    ADOX.Column col = new ADOX.Column();
                    col.Name = "id";
                    col.Type = ADOX.DataTypeEnum.adVarWChar;
                    col.DefinedSize = 100;
                    tbl.Columns.Append(col, col.Type, col.DefinedSize);
                    tbl.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, col, null, null);
                    tbl.Columns.Append("groupId", ADOX.DataTypeEnum.adVarWChar, 0);

                    cat.Tables.Append(tbl);

                    cn.Close();
                }
            }
            catch (Exception e)
            {
                log.Error("createContactsDataTable exception: " + e);
            }
        }

        /// <summary>
        /// Creates a table whose only column, deviceAddr, is its primary key, so each device
        /// address can be stored at most once. Like the other create methods, it first makes the
        /// database file if it is missing and logs any failure.
        /// </summary>
        private void createAssistantPairTable()
        {
            try
            {
                Catalog cat = new ADOX.Catalog();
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

                if (!IsTableExisting(assistantPairTableName))
                {
                    ADODB.Connection cn = new ADODB.Connection();
                    cn.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    cat.ActiveConnection = cn;
                    ADOX.Table tbl = new ADOX.Table();
                    ADOX.Column col = new ADOX.Column();
                    col.Name = "deviceAddr";
                    col.Type = ADOX.DataTypeEnum.adVarWChar;
                    col.DefinedSize = 100;
                    tbl.Columns.Append(col, col.Type, col.DefinedSize);
                    tbl.Name = assistantPairTableName;
                    tbl.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, col, null, null);

                    cat.Tables.Append(tbl);

                    cn.Close();
                }
            }
            catch (Exception e)
            {
                log.Error("create AssistantPair table failure: ex" + e);
            }
        }

        /// <summary>
        /// proxyStr is captured by the lambda. The caller gets whatever getProxyInfo_Priv returned
        /// if the action ran before sendAction returned, and otherwise the empty start value.
        /// </summary>
        public string getProxyInfo()
        {
            string proxyStr = string.Empty;
            mHandler.sendAction(() => { proxyStr = getProxyInfo_Priv(); });
            return proxyStr;
        }

        /// <summary>
        /// Reads the first column of the first row of the proxy table. On any exception it closes
        /// the connection, calls RestoreDB and retries once with isRestoreOp set. If that retry
        /// also fails, ReInit is called and the empty string is returned. The flag limits the
        /// recursion to a single level.
        /// </summary>
        private string getProxyInfo_Priv(bool isRestoreOp = false)
        {
            string proxyStr = string.Empty;
            OleDbConnection connection = null;
            OleDbCommand command = null;

            try
            {
                string strSQL = "select * from " + proxyTableName;
                connection = new OleDbConnection(connectionString);
                command = new OleDbCommand(strSQL, connection);

                connection.Open();
                // ExecuteScalar gives null when the table has no rows, so in that case the caller
                // receives null rather than the empty string.
                proxyStr = (string)command.ExecuteScalar();
                connection.Close();
            }
            catch (Exception e)
            {
                if (connection != null)
                {
                    connection.Close();
                }
                log.Error("error: " + e);
                if (!isRestoreOp)
                {
                    RestoreDB();
                    return getProxyInfo_Priv(true);
                }
                else
                {
                    ReInit();
                    proxyStr = string.Empty;
                }
            }

            return proxyStr;
        }

        /// <summary>
        /// Writes the proxy string through updateProxyInfo_Priv on the handler. isDefault selects
        /// insert instead of update.
        /// </summary>
        public void updateProxyInfo(string proxyStr, bool isDefault)
        {
            mHandler.sendAction(() => { updateProxyInfo_Priv(proxyStr, isDefault); });
        }

        private void updateProxyInfo_Priv(string proxyStr, bool isDefault, bool isRestoreOp = false)
        {
            OleDbConnection connection = null;
            OleDbCommand command = null;
            try
            {
                string strSQL = "";
                // With isDefault set, a new row is inserted. Otherwise the update has no where
                // clause and rewrites [proxy] in every row of the table.
                if (isDefault)
                {
                    strSQL = "insert into " + proxyTableName + " ([proxy]) values (@proxy)";
                }
                else
                {
                    strSQL = "update " + proxyTableName + " set [proxy]=@proxy";
                }
                connection = new OleDbConnection(connectionString);
                command = new OleDbCommand(strSQL, connection);
                // A null proxy string is stored as the empty string.
                command.Parameters.AddWithValue("@proxy", proxyStr ?? string.Empty);
                connection.Open();
                int ret = command.ExecuteNonQuery();

                // Zero affected rows, as an update on an empty table gives, is only logged. Only
                // exceptions lead to the restore path.
                if (ret <= 0)
                {
                    log.Error("update proxy info failure");
                }
                connection.Close();
            }
            catch (Exception e)
            {
                if (connection != null)
                {
                    connection.Close();
                }
                log.Error("update proxy info failure: " + e);
                // Uses the same single restore-and-retry as getProxyInfo_Priv. If the retry fails
                // too, ReInit is called and the value is not written.
                if (!isRestoreOp)
                {
                    RestoreDB();
                    updateProxyInfo_Priv(proxyStr, isDefault, true);
                }
                else
                {
                    ReInit();
                }
            }
        }

        /// <summary>
        /// Returns the user IDs stored for groupId. The private method returns an empty list, not
        /// null, when nothing matches or the query fails. outList stays null only if the action did
        /// not run.
        /// </summary>
        public List<string> getEntGroupConInfo(string groupId)
        {
            List<string> outList = null;
            mHandler.sendAction(() => { outList = getEntGroupConInfo_Priv(groupId); });
            return outList;
        }

        /// <summary>
        /// Queries the membership rows for one group and cuts each composite id back to its user
        /// ID.
        /// </summary>
        private List<string> getEntGroupConInfo_Priv(string groupId)
        {
            List<string> list = new List<string>();

            OleDbConnection dbc = null;
            OleDbDataAdapter da = null;

            try
            {
                dbc = new OleDbConnection(connectionString);
                string strSQL = "select * from " + contactsGroupDataTableName + " where groupId=@groupId";
                // Fill opens dbc itself when it is closed and restores the closed state
                // afterwards, so no explicit Open is needed.
                da = new OleDbDataAdapter(strSQL, dbc);
                // OLE DB binds parameters by position rather than by name, so this single value
                // fills the single placeholder. A null groupId becomes the empty string.
                da.SelectCommand.Parameters.AddWithValue("@groupId", groupId ?? string.Empty);
                DataSet ds = new DataSet();
                da.Fill(ds, contactsGroupDataTableName);
                foreach (DataRow row in ds.Tables[contactsGroupDataTableName].Rows)
                {
                    try
                    {
                        // Each id has the form userId@groupId, and the text before the first '@'
                        // is returned; for example, "1001@g7" yields "1001". A row whose id is
                        // DBNull fails the cast and is skipped with a log entry, while the
                        // remaining rows are still read.
                        string id = (string)row["id"];
                        string[] array = id.Split('@');
                        if (array.Length > 0)
                        {
                            list.Add(array[0]);
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error("fill enterprise group contact list error: " + e);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("get enterprise group contact list error: " + e);
            }

            if (dbc != null)
            {
                dbc.Close();
            }

            return list;
        }

        public void updateEntGroupConInfo(string groupId, List<string> userIds)
        {
            mHandler.sendAction(() => { updateEntGroupConInfo_Priv(groupId, userIds); });
        }

        /// <summary>
        /// Adds one membership row per user ID, keyed userId@groupId, over a single open
        /// connection. Existence is probed first with ExecuteScalar. An exception, for example a
        /// null userIds, stops the loop, and rows already written stay in the table.
        /// </summary>
        private void updateEntGroupConInfo_Priv(string groupId, List<string> userIds)
        {
            OleDbConnection dbc = null;
            OleDbCommand command = null;

            try
            {
                string table = contactsGroupDataTableName;

                dbc = new OleDbConnection(connectionString);
                dbc.Open();

                foreach (string userId in userIds)
                {
                    // For user "1001" in group "g7" this gives "1001@g7". getEntGroupConInfo_Priv
                    // splits this same form, and deleteEntGroupConInfo_Priv matches it.
                    string id = userId + "@" + groupId;

                    string strSQL = "select * from " + table + " where id=@id";
                    command = new OleDbCommand(strSQL, dbc);
                    command.Parameters.AddWithValue("@id", id);
                    object existing = command.ExecuteScalar();
                    if (existing != null)
                    {
                        // The membership row is already there; there is nothing to write.
                        continue;
                    }
                    else
                    {
                        strSQL = "insert into " + table + " ([id],[groupId]) values (@id,@groupId)";
                    }
                    command = new OleDbCommand(strSQL, dbc);

                    command.Parameters.AddWithValue("@id", id);
                    // Because binding is positional, this second value fills the groupId
                    // placeholder of the insert regardless of the name given here.
                    command.Parameters.AddWithValue("@gourpId", groupId);

                    int iNum = command.ExecuteNonQuery();

                    if (iNum <= 0)
                    {
                        log.Error("add/update enterprise group contact (" + id + ") failure");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("update enterprise group contact exception: " + e);
            }

            if (dbc != null)
            {
                dbc.Close();
            }
        }

        public void deleteEntGroupConInfo(string groupId, List<string> userIds)
        {
            mHandler.sendAction(() => { deleteEntGroupConInfo_Priv(groupId, userIds); });
        }

        /// <summary>
        /// Deletes the userId@groupId row for each listed user over one connection. A missing row
        /// is logged and the loop continues. An exception stops the remaining deletes, and earlier
        /// deletes remain in effect.
        /// </summary>
        private void deleteEntGroupConInfo_Priv(string groupId, List<string> userIds)
        {
            OleDbConnection dbc = null;
            OleDbCommand command = null;

            try
            {
                string table = contactsGroupDataTableName;

                dbc = new OleDbConnection(connectionString);
                dbc.Open();

                foreach (string userId in userIds)
                {
                    string id = userId + "@" + groupId;

                    string strSQL = "delete from " + table + " where id=@id";
                    command = new OleDbCommand(strSQL, dbc);
                    command.Parameters.AddWithValue("@id", id);

                    int iNum = command.ExecuteNonQuery();

                    if (iNum <= 0)
                    {
                        log.Error("delete enterprise group contact (" + id + ") failure");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("delete enterprise group contact exception: " + e);
            }
            if (dbc != null)
            {
                dbc.Close();
            }
        }

        public void clearAllEntGroupConInfo()
        {
            mHandler.sendAction(() => { clearAllEntGroupConInfo_Priv(); });
        }

        /// <summary>
        /// Removes every membership row for all groups. "delete * from" is the Access SQL form.
        /// Zero affected rows, which an already empty table also gives, is logged as a failure.
        /// </summary>
        private void clearAllEntGroupConInfo_Priv()
        {
            OleDbConnection dbc = null;
            OleDbCommand command = null;

            try
            {
                string table = contactsGroupDataTableName;
                string strSQL = "delete * from " + table;

                dbc = new OleDbConnection(connectionString);
                command = new OleDbCommand(strSQL, dbc);
                dbc.Open();

                int iNum = command.ExecuteNonQuery();

                if (iNum <= 0)
                {
                    log.Error("clear AllEntGroupConInfo failure");
                }
            }
            catch (Exception e)
            {
                log.Error("clear AllEntGroupConInfo exception: " + e);
            }
            if (dbc != null)
            {
                dbc.Close();
            }
        }

        /// <summary>
        /// Creates the enterprise contact table with a 50-character id primary key and text columns
        /// for userId, number, name, url and deviceType. getEntConInfo_Priv groups contacts by
        /// deviceType.
        /// </summary>
        private void createContactsDataTable()
        {
            try
            {
                Catalog cat = new ADOX.Catalog();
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

                if (!IsTableExisting(contactsDataTableName))
                {
                    ADODB.Connection cn = new ADODB.Connection();
                    ADOX.Table tbl = new ADOX.Table();
                    cn.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    cat.ActiveConnection = cn;
                    tbl.Name = contactsDataTableName;
                    ADOX.Column col = new ADOX.Column();
                    col.Name = "id";
                    col.Type = ADOX.DataTypeEnum.adVarWChar;
                    col.DefinedSize = 50;
                    tbl.Columns.Append(col, col.Type, col.DefinedSize);
                    tbl.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, col, null, null);
                    tbl.Columns.Append("userId", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("number", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("name", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("url", ADOX.DataTypeEnum.adVarWChar, 0);
                    tbl.Columns.Append("deviceType", ADOX.DataTypeEnum.adVarWChar, 0);

                    cat.Tables.Append(tbl);

                    cn.Close();
                }
            }
            catch (Exception e)
            {
                log.Error("createContactsDataTable exception: " + e);
            }
        }

        /// <summary>
        /// Returns contacts grouped by device type. The result is null only if the handler did not
        /// run the action.
        /// </summary>
        public Dictionary<string, List<DBEnterpriseContactInfo>> getEntConInfo(string[] types)
        {
            Dictionary<string, List<DBEnterpriseContactInfo>> outDic = null;
            mHandler.sendAction(() => { outDic = getEntConInfo_Priv(types); });
            return outDic;
        }

        /// <summary>
        /// Runs one query per entry in types, reusing one connection that each Fill opens and
        /// closes. Rows come back sorted by name. A type with no rows gets no key, so callers must
        /// check ContainsKey. A repeated type makes dic.Add throw; the outer catch logs it and
        /// returns the dictionary holding only the types handled before it. A null types array
        /// likewise yields an empty dictionary.
        /// </summary>
        private Dictionary<string, List<DBEnterpriseContactInfo>> getEntConInfo_Priv(string[] types)
        {
            Dictionary<string, List<DBEnterpriseContactInfo>> dic = new Dictionary<string, List<DBEnterpriseContactInfo>>();

            OleDbConnection dbc = null;
            try
            {
                dbc = new OleDbConnection(connectionString);
                for (int i = 0; i < types.Length; i++)
                {
                    string strSQL = "select * from " + contactsDataTableName + " where deviceType=@deviceType order by name";
                    DataSet ds = new DataSet();
                    using (OleDbDataAdapter da = new OleDbDataAdapter(strSQL, dbc))
                    {
                        // A null type becomes the empty string and so matches only contacts stored
                        // with an empty deviceType.
                        da.SelectCommand.Parameters.AddWithValue("@deviceType", types[i] ?? string.Empty);
                        da.Fill(ds, contactsDataTableName);
                    }

                    List<DBEnterpriseContactInfo> list = new List<DBEnterpriseContactInfo>();
                    foreach (DataRow row in ds.Tables[contactsDataTableName].Rows)
                    {
                        try
                        {
                            DBEnterpriseContactInfo info = new DBEnterpriseContactInfo();

                            // A DBNull in any of these columns fails its cast, so that contact is
                            // dropped with a log entry while the other rows are still collected.
                            info.id = (string)row["id"];
                            info.uId = (string)row["userId"];
                            info.name = (string)row["name"];
                            info.number = (string)row["number"];
                            info.url = (string)row["url"];
                            info.deviceType = (string)row["deviceType"];
                            list.Add(info);
                        }
                        catch (Exception e)
                        {
                            log.Error("fill enterprise contact list error: " + e);
                        }
                    }
                    if (list.Count > 0)
                    {
                        dic.Add(types[i], list);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("get enterprise contact list error: " + e);
            }

            if (dbc != null)
            {
                dbc.Close();
            }

            return dic;
        }

        /// <summary>
        /// Returns null rather than an empty list when no contact has that type, because
        /// getEntConInfo_Priv leaves empty types out of the dictionary.
        /// </summary>
        public List<DBEnterpriseContactInfo> getEntConInfo(string type)
        {
            string[] types = { type };
            Dictionary<string, List<DBEnterpriseContactInfo>> outDic = null;
            mHandler.sendAction(() => { outDic = getEntConInfo_Priv(types); });
            if (outDic != null && outDic.ContainsKey(type))
            {
                return outDic[type];
            }
            return null;
        }

        public void updateEntConInfo(List<DBEnterpriseContactInfo> contactList)
        {
            mHandler.sendAction(() => { updateEntConInfo_Priv(contactList); });
        }

        /// <summary>
        /// Inserts or updates each contact by id over one connection, which using disposes even
        /// when an exception ends the loop early. ExecuteScalar returns the first column of a
        /// matching row, so a non-null result means the id exists and the update is chosen.
        /// </summary>
        private void updateEntConInfo_Priv(List<DBEnterpriseContactInfo> contactList)
        {

            try
            {
                string table = contactsDataTableName;

                using (OleDbConnection dbc = new OleDbConnection(connectionString))
                {
                    dbc.Open();

                    foreach (DBEnterpriseContactInfo info in contactList)
                    {
                        string strSQL = "select * from " + table + " where id=@id";
                        OleDbCommand command = new OleDbCommand(strSQL, dbc);
                        command.Parameters.AddWithValue("@id", info.id ?? string.Empty);
                        object existing = command.ExecuteScalar();
                        if (existing != null)
                        {
                            strSQL = "update " + table + " set [id]=@id" +
                                                          ",[userId]=@userId" +
                                                          ",[name]=@name" +
                                                          ",[number]=@number" +
                                                          ",[url]=@url" +
                                                          ",[deviceType]=@deviceType" +
                                    " where ID=@whereId";
                        }
                        else
                        {
                            strSQL = "insert into " + table + " ([id],[userId], [name], [number], [url], [deviceType]) values (@id,@userId,@name,@number,@url,@deviceType)";
                        }
                        command = new OleDbCommand(strSQL, dbc);

                        // OLE DB fills placeholders in the order the parameters are added, so this
                        // sequence follows both statements: id, userId, name, number, url,
                        // deviceType, and then @whereId last, only for the update's where clause.
                        // Null fields are stored as empty strings.
                        command.Parameters.AddWithValue("@id", info.id ?? string.Empty);
                        command.Parameters.AddWithValue("@userId", info.uId ?? string.Empty);
                        command.Parameters.AddWithValue("@name", info.name ?? string.Empty);
                        command.Parameters.AddWithValue("@number", info.number ?? string.Empty);
                        command.Parameters.AddWithValue("@url", info.url ?? string.Empty);
                        command.Parameters.AddWithValue("@deviceType", info.deviceType ?? string.Empty);
                        if (existing != null)
                        {
                            command.Parameters.AddWithValue("@whereId", info.id ?? string.Empty);
                        }

                        int iNum = command.ExecuteNonQuery();

                        if (iNum <= 0)
                        {
                            log.Error("add/update enterprise contact (" + info.id + ") failure");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("update enterprise contact exception: " + e);
            }
        }

        /// <summary>
        /// Wraps a single contact in a list so it goes through the same insert-or-update path as a
        /// batch.
        /// </summary>
        public void updateEntConInfo(DBEnterpriseContactInfo info)
        {
            List<DBEnterpriseContactInfo> contactList = new List<DBEnterpriseContactInfo>();
            contactList.Add(info);
            mHandler.sendAction(() => { updateEntConInfo_Priv(contactList); });
        }

        public void deleteEntConInfo(List<string> Ids)
        {
            mHandler.sendAction(() => { deleteEntConInfo_Priv(Ids); });
        }

        /// <summary>
        /// Deletes contacts by id over one open connection. An id that matches no row is logged and
        /// the loop continues. An exception, for example a null list, stops the remaining deletes.
        /// </summary>
        private void deleteEntConInfo_Priv(List<string> Ids)
        {
            OleDbConnection dbc = null;

            try
            {
                string table = contactsDataTableName;

                dbc = new OleDbConnection(connectionString);
                dbc.Open();

                foreach (String id in Ids)
                {
                    string strSQL = "delete from " + table + " where id=@id";
                    using (OleDbCommand command = new OleDbCommand(strSQL, dbc))
                    {
                        // A null id becomes the empty string and so deletes only a contact stored
                        // with an empty id.
                        command.Parameters.AddWithValue("@id", id ?? string.Empty);
                        int iNum = command.ExecuteNonQuery();

                        if (iNum <= 0)
                        {
                            log.Error("delete enterprise contact (" + id + ") failure");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("delete enterprise contact exception: " + e);
            }
            if (dbc != null)
            {
                dbc.Close();
            }
        }

        /// <summary>
        /// Wraps one id in a list and deletes it through the shared batch path.
        /// </summary>
        public void deleteEntConInfo(string Id)
        {
            List<string> Ids = new List<string>();
            Ids.Add(Id);
            mHandler.sendAction(() => { deleteEntConInfo_Priv(Ids); });
        }

        public void clearAllEntConInfo()
        {
            mHandler.sendAction(() => { clearAllEntConInfo_priv(); });
        }

        /// <summary>
        /// Removes every row from the enterprise contact table. Zero affected rows, as on an
        /// already empty table, is logged as a failure.
        /// </summary>
        private void clearAllEntConInfo_priv()
        {
            OleDbConnection connection = null;

            try
            {
                string table = contactsDataTableName;
                string strSQL = "delete * from " + table;

                connection = new OleDbConnection(connectionString);
                using (OleDbCommand command = new OleDbCommand(strSQL, connection))
                {
                    connection.Open();

                    int iNum = command.ExecuteNonQuery();

                    if (iNum <= 0)
                    {
                        log.Error("clear user enterpriseDataV1 failure");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("clear user enterpriseDataV1 exception: " + e);
            }

            if (connection != null)
            {
                connection.Close();
            }
        }

        public void clearAllEntConVer()
        {
            mHandler.sendAction(() => { clearAllEntConVer_priv(); });
        }

        /// <summary>
        /// Clears the contact-version table in the same way. The connection is closed inside on
        /// success and again afterwards; closing an OleDbConnection that is already closed does
        /// nothing.
        /// </summary>
        private void clearAllEntConVer_priv()
        {
            OleDbConnection connection = null;

            try
            {
                string table = contactsVersionTableName;
                string strSQL = "delete * from " + table;

                connection = new OleDbConnection(connectionString);
                using (OleDbCommand command = new OleDbCommand(strSQL, connection))
                {
                    connection.Open();

                    int iNum = command.ExecuteNonQuery();

                    if (iNum <= 0)
                    {
                        log.Error("clear user enterpriseVersionV1 failure");
                    }

                    connection.Close();
                }
            }
            catch (Exception e)
            {
                log.Error("clear user enterpriseVersionV1 exception: " + e);
            }

            if (connection != null)
            {
                connection.Close();
            }
        }
    }
}
