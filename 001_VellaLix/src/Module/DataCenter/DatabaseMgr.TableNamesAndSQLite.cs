/*
 * The shared pieces of DatabaseMgr (logger, worker thread name, table names) and the operations whose
 * storage lives here: the server route read, the assistant pair address (desk.mdb), and in the
 * SQLite database.db the common key/value strings and the writes and lookups of contacts v2.
 * The desk.mdb and common string operations and the contacts v2 writes run on mHandler like their
 * neighbours; the contacts v2 lookups, like the readers in DatabaseMgr.ContactLists.cs, run on
 * the caller's thread with their own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Diagnostics;
using log4net;
using VellaLix.Service.RestAPI.Contact;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;

namespace VellaLix.Module.DataCenter
{
    partial class DatabaseMgr : IDatabaseMgr
    {
        /// <summary>
        /// One static logger for every DatabaseMgr instance, named with the short type name
        /// (typeof(...).Name), so log lines show "DatabaseMgr" and not the namespace-qualified
        /// name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DatabaseMgr).Name);

        private const string THREAD_NAME = "DatabaseMgrThread";

        // desk.mdb (Access) tables
        private readonly string versionTableName = "version";
        private readonly string serverAddressTableName = "serverAddress";
        private readonly string utilityTableName = "utility";
        private readonly string usersTableName = "users";
        private readonly string callHistoryTableName = "callHistory";
        private readonly string scheduleInfoTableName = "scheduleInfo";
        private readonly string appSettingsTableName = "appSettings";
        private readonly string contactsDataTableName = "contactsData";
        private readonly string contactsGroupDataTableName = "contactsGroupData";
        private readonly string contactsVersionTableName = "contactsVersion";
        private readonly string nemoRoomConfigTableName = "nemoRoomConfig";
        private readonly string proxyTableName = "proxy";
        private readonly string cameraPresetTableName = "cameraPreset";
        private readonly string cameraSettingTableName = "cameraSetting";
        private readonly string cameraAutoSwitchTableName = "cameraAutoSwitch";
        private readonly string autoReCallTableName = "autoReCall";
        /// <summary>
        /// Holds the route as JSON text; getServerRouteInfo_Priv reads only the first column of the
        /// first row.
        /// </summary>
        private readonly string serverRouteTableName = "serverRoute";
        /// <summary>
        /// After updatePairDeviceAddr_Priv this table holds one row when the insert succeeds, since
        /// every write deletes all rows before inserting.
        /// </summary>
        private readonly string assistantPairTableName = "assistantPair";
        private readonly string autoScanLoginTableName = "autoScanLogin";
        private readonly string customerConfigTableName = "customerConfig";
        private readonly string enterpriseDomainTableName = "enterpriseDomain";
        private readonly string enteringToneTableName = "enteringTone";
        private readonly string firstExperienceTableName = "firstExperience";
        private readonly string userLoginAutoTableName = "userLoginAuto";
        private readonly string annotateInfoTableName = "annotateInfo";

        // database.db (SQLite) tables
        private readonly string commonStringTableName = "commonString";
        /// <summary>
        /// These four names are built into both the CREATE TABLE IF NOT EXISTS statements and the
        /// queries below; changing one makes the code create and use a new, empty table, and the
        /// rows in the old one are no longer read.
        /// </summary>
        private readonly string contactMemberTableName = "contactMember";
        private readonly string contactDepartmentTableName = "contactDepartment";
        private readonly string contactGroupTableName = "contactGroup";
        private readonly string contactRoomsTableName = "contactRooms";

        /// <summary>
        /// Logs the process's memory: working set, private bytes and the managed heap, in KB.
        /// </summary>
        private void printMemoryUsage()
        {
            // Failures are only logged as a warning, so this diagnostic never throws into its
            // caller.
            try
            {
                // GetCurrentProcess returns a Process object that holds a handle, hence the using
                // block.
                using (Process process = Process.GetCurrentProcess())
                {
                    // Sizes are bytes divided by 1024 with integer division, e.g. 1,500,000 bytes
                    // gives 1464KB. GC.GetTotalMemory(false) does not force a collection, so the
                    // managed figure includes garbage not yet collected.
                    log.Info(string.Format("---DB--- memory usage, workingSet:{0}KB, private:{1}KB, managed:{2}KB",
                        process.WorkingSet64 / 1024, process.PrivateMemorySize64 / 1024, GC.GetTotalMemory(false) / 1024));
                }
            }
            catch (Exception ex)
            {
                log.Warn("printMemoryUsage exception: " + ex);
            }
        }

        /// <summary>
        /// Reads the stored route JSON with one restore-and-retry, as getAutoRecallInfo_Priv does.
        /// After a second failure it calls ReInit; null, empty or unparsable text gives a new
        /// DBServerRouteConfig.
        /// </summary>
        private DBServerRouteConfig getServerRouteInfo_Priv(bool isRestoreOp = false)
        {
            // Stays empty when the read throws and ReInit runs, which leads the method to the
            // default object at the end.
            string value = string.Empty;
            OleDbConnection conn = null;
            try
            {
                string sql = "select * from " + serverRouteTableName;

                conn = new OleDbConnection(connectionString);
                OleDbCommand command = new OleDbCommand(sql, conn);
                conn.Open();

                // ExecuteScalar returns the first column of the first row, or null when the table
                // has no rows; a first column that is not a string makes the cast throw and takes
                // the restore path.
                value = (string)command.ExecuteScalar();

                conn.Close();
            }
            catch (Exception e)
            {
                // The connection is closed here because this path leaves through the retry or
                // ReInit and never reaches the Close in the try.
                if (conn != null)
                {
                    conn.Close();
                }
                log.Error("error: " + e);

                // The retry passes isRestoreOp = true, so there are at most two reads: a first
                // failure leads to RestoreDB and a retry, a second failure to ReInit.
                if (!isRestoreOp)
                {
                    RestoreDB();
                    // The retry's result, including its own fallback to a new DBServerRouteConfig,
                    // is returned as it is.
                    return getServerRouteInfo_Priv(true);
                }
                else
                {
                    ReInit();
                }
            }

            // Both null (no row) and "" skip parsing and fall through to the default object.
            if (value != null && value.Length > 0)
            {
                try
                {
                    // A parse failure is only logged: unlike a read failure it starts no restore,
                    // and the stored text is left as it is.
                    return (DBServerRouteConfig)JsonUtil.toObject(value, typeof(DBServerRouteConfig));
                }
                catch (Exception e)
                {
                    log.Error("error: " + e);
                }
            }

            return new DBServerRouteConfig();
        }

        #region 配对设备地址

        public string getPairDeviceAddr()
        {
            string addr = string.Empty;
            // addr is assigned inside the action and read after sendAction returns, so the result
            // depends on sendAction having run the action by then; if the action does not set it,
            // the empty string comes back.
            mHandler.sendAction(() =>
            {
                addr = getStringFromDB(assistantPairTableName);
            });
            return addr;
        }

        public void updatePairDeviceAddr(string sAddr)
        {
            mHandler.sendAction(() =>
            {
                updatePairDeviceAddr_Priv(sAddr);
            });
        }

        /// <summary>
        /// The table keeps one address: every row is deleted and the new one inserted. A null
        /// address is stored as the empty string.
        /// </summary>
        private void updatePairDeviceAddr_Priv(string sAddr)
        {
            OleDbConnection myConnection = null;
            string tableName = assistantPairTableName;
            try
            {
                // The table is created on demand, so the first write on a desk.mdb that lacks it
                // still succeeds and does not fail in the delete.
                if (!IsTableExisting(tableName))
                    createAssistantPairTable();
                // "delete * from" is the Access (Jet) form; with no WHERE it removes every stored
                // address.
                string delSql = "delete * from " + tableName;
                string insertSql = "insert into " + tableName + " ([deviceAddr]) values (@deviceAddr)";
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand delCmd = new OleDbCommand(delSql, myConnection);
                OleDbCommand cmdInsert = new OleDbCommand(insertSql, myConnection);
                // OleDb binds parameters by position, not by name; the single @deviceAddr
                // placeholder gets this value.
                cmdInsert.Parameters.AddWithValue("@deviceAddr", sAddr ?? string.Empty);
                myConnection.Open();
                // The delete and the insert are two separate statements on one connection; if the
                // insert throws, the delete has already taken effect and the table is left with no
                // row.
                delCmd.ExecuteNonQuery();
                int res = cmdInsert.ExecuteNonQuery();
                // res counts inserted rows; a one-row insert reports 1, so 0 means nothing was
                // written.
                if (res <= 0)
                {
                    log.Error("update AssistantPair failure");
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("updatePairDeviceAddr_Priv error:{0}", ex));
            }
            finally
            {
                // The finally closes the connection on success and after every exception.
                if (myConnection != null) myConnection.Close();
            }
        }

        #endregion

        #region 普通kv表 (SQLite)

        /// <summary>
        /// Creates the key/value table in database.db when it is missing. With reCreate the table
        /// is dropped first, so it comes back empty.
        /// </summary>
        private void createCommonStringTable(bool reCreate)
        {
            if (reCreate)
            {
                // DROP TABLE IF EXISTS does not fail when the table is absent, so reCreate also
                // works on a database.db that never had it.
                createSQLiteTable("DROP TABLE IF EXISTS " + commonStringTableName);
            }
            // commonKey as PRIMARY KEY is what lets INSERT OR REPLACE in
            // updateCommonStringInfo_Priv replace an existing key rather than add a second row.
            createSQLiteTable(string.Format("CREATE TABLE IF NOT EXISTS {0} (commonKey TEXT NOT NULL PRIMARY KEY, commonValue TEXT)",
                commonStringTableName));
        }

        /// <summary>
        /// A caller passing isRestoreOp = true skips the create-and-retry step: a first failure
        /// goes straight to dropping and recreating the table.
        /// </summary>
        public void updateCommonStringInfo(string key, string value, bool isRestoreOp = false)
        {
            mHandler.sendAction(() =>
            {
                updateCommonStringInfo_Priv(key, value, isRestoreOp);
            });
        }

        /// <summary>
        /// Stores value under key, replacing what was there; null is stored as the empty string.
        /// On a failure the table is created if missing and the write is tried once more; when
        /// that fails too, the table is made anew (empty) and the value is lost.
        /// </summary>
        private void updateCommonStringInfo_Priv(string key, string value, bool isRestoreOp = false)
        {
            try
            {
                // Each call opens its own connection from mSQLiteConnString; the using blocks
                // dispose the command and connection even when an exception leaves early.
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        // Example: with ("k", "a") stored, writing ("k", "b") deletes the old row
                        // and inserts the new one, so each key has one row.
                        command.CommandText = "INSERT OR REPLACE INTO " + commonStringTableName + " (commonKey, commonValue) VALUES (@key, @value)";
                        // A null key is stored as "", so null and the empty string name the same
                        // entry.
                        command.Parameters.AddWithValue("@key", key ?? string.Empty);
                        command.Parameters.AddWithValue("@value", value ?? string.Empty);
                        // result is the number of rows changed; a successful INSERT OR REPLACE
                        // reports at least 1.
                        int result = command.ExecuteNonQuery();
                        if (result <= 0)
                        {
                            log.Error("update commonString (" + key + ") failure");
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("update commonString (" + key + ") exception: " + e);
                if (!isRestoreOp)
                {
                    // First failure: create the table if it is missing, e.g. in a database.db that
                    // lacks it, then write once more with isRestoreOp = true so this branch is not
                    // entered again.
                    createCommonStringTable(false);
                    updateCommonStringInfo_Priv(key, value, true);
                }
                else
                {
                    // Second failure: the table is dropped and recreated, which discards every
                    // stored key, not only this one.
                    createCommonStringTable(true);
                }
            }
        }

        /// <summary>
        /// Passing isRestoreOp = true skips the retry, as it does in updateCommonStringInfo.
        /// </summary>
        public string getCommonStringInfo(string key, bool isRestoreOp = false)
        {
            // value is set inside the action and read after sendAction, as in getPairDeviceAddr.
            string value = string.Empty;
            mHandler.sendAction(() =>
            {
                value = getCommonStringInfo_Priv(key, isRestoreOp);
            });
            return value;
        }

        /// <summary>
        /// The value stored under key, or null when there is none. Failures take the same path as
        /// updateCommonStringInfo_Priv and end with the empty string.
        /// </summary>
        private string getCommonStringInfo_Priv(string key, bool isRestoreOp = false)
        {
            string value = string.Empty;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        command.CommandText = "SELECT commonValue FROM " + commonStringTableName + " WHERE commonKey=@key";
                        command.Parameters.AddWithValue("@key", key ?? string.Empty);
                        // ExecuteScalar gives null when no row has this key, so a missing key
                        // returns null. A value written as null reads as "", because writes store
                        // null as the empty string.
                        value = (string)command.ExecuteScalar();
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("get commonString (" + key + ") exception: " + e);
                if (!isRestoreOp)
                {
                    createCommonStringTable(false);
                    // After the table is created the retry reads it again; on a table created only
                    // now this returns null.
                    return getCommonStringInfo_Priv(key, true);
                }
                // A second failure empties the table, as on the write path, and the caller gets
                // "", the same as for a key stored with an empty value.
                createCommonStringTable(true);
                value = string.Empty;
            }
            return value;
        }

        #endregion

        #region 新通讯录v2 (SQLite)

        /// <summary>
        /// A member has one row per department and per group it belongs to (departmentId or
        /// groupId empty otherwise), so the key is the three ids together.
        /// </summary>
        private void createContactMemberTable()
        {
            // INSERT OR REPLACE in UpdateContactMembers replaces only a row with the same (id,
            // departmentId, groupId), so a member in two departments keeps two rows. [order] is
            // bracketed because ORDER is an SQL keyword.
            createSQLiteTable(string.Format("CREATE TABLE IF NOT EXISTS {0} (id TEXT NOT NULL, name TEXT, phone TEXT, clientType TEXT, CallUri TEXT, avatar TEXT, ConfNumber TEXT, email TEXT, number TEXT, position TEXT, departmentId TEXT NOT NULL, groupId TEXT NOT NULL, [order] INTEGER, PRIMARY KEY (id, departmentId, groupId))",
                contactMemberTableName));
        }

        /// <summary>
        /// Departments form a tree through pid; the root department has pid "0".
        /// </summary>
        private void createContactDepartmentTable()
        {
            // id is the key that INSERT OR REPLACE matches; member rows refer to it through
            // departmentId.
            createSQLiteTable(string.Format("CREATE TABLE IF NOT EXISTS {0} (id TEXT NOT NULL PRIMARY KEY, name TEXT, pid TEXT, [order] INTEGER)",
                contactDepartmentTableName));
        }

        private void createContactGroupTable()
        {
            createSQLiteTable(string.Format("CREATE TABLE IF NOT EXISTS {0} (id TEXT NOT NULL PRIMARY KEY, name TEXT)",
                contactGroupTableName));
        }

        private void createContactRoomsTable()
        {
            createSQLiteTable(string.Format("CREATE TABLE IF NOT EXISTS {0} (id TEXT NOT NULL PRIMARY KEY, meetingNumber TEXT, displayName TEXT, deptName TEXT)",
                contactRoomsTableName));
        }

        /// <summary>
        /// Runs one DDL statement through SQLiteHelper on a fresh connection. Errors are logged and
        /// swallowed, so createCommonStringTable goes on to its CREATE even when the DROP fails.
        /// </summary>
        private void createSQLiteTable(string sql)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        SQLiteHelper sq = new SQLiteHelper(command);
                        sq.Execute(sql);
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  create table sql : {0}  msg : {1}", sql, ex));
            }
        }

        /// <summary>
        /// Null fields become "", which satisfies the NOT NULL departmentId and groupId columns: a
        /// member row for a group gets departmentId "", and a row for a department gets groupId "".
        /// </summary>
        public void UpdateContactMembers(List<ContactMemberTable> infos)
        {
            string sql = string.Format("INSERT OR REPLACE INTO {0} (id, name, phone, clientType, CallUri, avatar, ConfNumber, email, number, position, departmentId, groupId, [order])" +
                " VALUES (@id, @name, @phone, @clientType, @CallUri, @avatar, @ConfNumber, @email, @number, @position, @departmentId, @groupId, @order)", contactMemberTableName);
            updateContactRows(sql, infos, (SQLiteCommand command, ContactMemberTable info) =>
            {
                command.Parameters.AddWithValue("@id", info.id ?? string.Empty);
                command.Parameters.AddWithValue("@name", info.name ?? string.Empty);
                command.Parameters.AddWithValue("@phone", info.phone ?? string.Empty);
                command.Parameters.AddWithValue("@clientType", info.clientType ?? string.Empty);
                command.Parameters.AddWithValue("@CallUri", info.callUri ?? string.Empty);
                command.Parameters.AddWithValue("@avatar", info.avatar ?? string.Empty);
                command.Parameters.AddWithValue("@ConfNumber", info.confNumber ?? string.Empty);
                command.Parameters.AddWithValue("@email", info.email ?? string.Empty);
                command.Parameters.AddWithValue("@number", info.Number ?? string.Empty);
                command.Parameters.AddWithValue("@position", info.Position ?? string.Empty);
                command.Parameters.AddWithValue("@departmentId", info.departmentId ?? string.Empty);
                command.Parameters.AddWithValue("@groupId", info.groupId ?? string.Empty);
                // order is bound as a string. The INTEGER column affinity stores numeric text such
                // as "12" as the number 12, so ORDER BY sorts 2 before 12. An empty string cannot
                // convert and stays text, which SQLite sorts after every number.
                command.Parameters.AddWithValue("@order", info.order ?? string.Empty);
            });
        }

        public void UpdateContactDepartments(List<DepartmentTable> infos)
        {
            string sql = string.Format("INSERT OR REPLACE INTO {0} (id, name, pid, [order]) VALUES (@id, @name, @pid, @order)", contactDepartmentTableName);
            updateContactRows(sql, infos, (SQLiteCommand command, DepartmentTable info) =>
            {
                command.Parameters.AddWithValue("@id", info.id ?? string.Empty);
                command.Parameters.AddWithValue("@name", info.name ?? string.Empty);
                command.Parameters.AddWithValue("@pid", info.pid ?? string.Empty);
                command.Parameters.AddWithValue("@order", info.order ?? string.Empty);
            });
        }

        public void UpdateContactGroups(List<GroupTable> infos)
        {
            string sql = string.Format("INSERT OR REPLACE INTO {0} (id, name) VALUES (@id, @name)", contactGroupTableName);
            updateContactRows(sql, infos, (SQLiteCommand command, GroupTable info) =>
            {
                command.Parameters.AddWithValue("@id", info.id ?? string.Empty);
                command.Parameters.AddWithValue("@name", info.name ?? string.Empty);
            });
        }

        public void UpdateContactRooms(List<RoomTable> infos)
        {
            string sql = string.Format("INSERT OR REPLACE INTO {0} (id, meetingNumber, displayName, deptName) VALUES (@id, @meetingNumber, @displayName, @deptName)", contactRoomsTableName);
            updateContactRows(sql, infos, (SQLiteCommand command, RoomTable info) =>
            {
                command.Parameters.AddWithValue("@id", info.id ?? string.Empty);
                command.Parameters.AddWithValue("@meetingNumber", info.meetingNumber ?? string.Empty);
                command.Parameters.AddWithValue("@displayName", info.displayName ?? string.Empty);
                command.Parameters.AddWithValue("@deptName", info.deptName ?? string.Empty);
            });
        }

        /// <summary>
        /// Writes every row in one transaction on mHandler, so that the write comes after init has
        /// made the tables: a row whose key is stored already replaces it. On an error nothing of
        /// the batch is kept and the error is logged.
        /// </summary>
        private void updateContactRows<T>(string sql, List<T> infos, Action<SQLiteCommand, T> bind)
        {
            // A null or empty list returns at once and queues nothing on mHandler.
            if (infos == null || infos.Count == 0)
            {
                return;
            }
            // The lambda captures the list reference, so the list is read when the action runs.
            mHandler.sendAction(() =>
            {
                updateContactRows_Priv(sql, infos, bind);
            });
        }

        private void updateContactRows_Priv<T>(string sql, List<T> infos, Action<SQLiteCommand, T> bind)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        // One transaction for the whole list; without it SQLite commits each
                        // INSERT on its own, which is much slower for large lists.
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            command.Transaction = transaction;
                            command.CommandText = sql;
                            foreach (T info in infos)
                            {
                                // The same command is reused for every row, so the previous row's
                                // parameters are cleared before bind adds this row's; without
                                // this, AddWithValue would keep appending parameters.
                                command.Parameters.Clear();
                                bind(command, info);
                                // The row count is not checked; a failing row throws and ends the
                                // loop.
                                command.ExecuteNonQuery();
                            }
                            // Commit runs only after every row is written; when an exception skips
                            // it, disposing the transaction rolls back the rows already written.
                            transaction.Commit();
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  updateContactRows sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// The names of the departments the member uid belongs to, in department order, separated
        /// by two spaces as getDepName_priv does; empty when there is none.
        /// </summary>
        public string GetDepartmentsStringByUid(string uid)
        {
            // The subquery collects every departmentId on the member's rows; group rows carry
            // departmentId "", which matches no department unless one has id "".
            string sql = string.Format("SELECT name FROM {0} WHERE id IN (SELECT departmentId FROM {1} WHERE id=@uid) ORDER BY [order] ASC",
                contactDepartmentTableName, contactMemberTableName);
            string deptNames = string.Empty;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        // The parameter is set before SQLiteHelper, built on this same command,
                        // runs the SQL text.
                        command.Parameters.AddWithValue("@uid", uid ?? string.Empty);
                        SQLiteHelper sq = new SQLiteHelper(command);
                        DataTable dt = sq.ExecuteReader(sql);
                        foreach (DataRow row in dt.Rows)
                        {
                            deptNames += (string)row["name"];
                            deptNames += "  ";
                        }
                        // Each name is followed by two spaces and the trailing ones are trimmed:
                        // departments "A" and "B" give "A  B".
                        deptNames = deptNames.TrimEnd();
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  GetDepartmentsStringByUid sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
            // On an exception the names gathered so far are returned, still untrimmed if the error
            // came inside the loop.
            return deptNames;
        }

        /// <summary>
        /// One page (pageNum rows from pageIndex * pageNum) of the members whose name, phone or
        /// number contains key, each member once, in member order. DeptName is the name of one
        /// of its departments (MAX picks the row of a member that has one).
        /// </summary>
        public List<ContactItemVo> GetContactPage4Search(string key, int pageIndex, int pageNum = 100)
        {
            // LEFT JOIN keeps members that have no department, and GROUP BY M.id folds a member's
            // several rows into one. With MAX, SQLite takes the bare M.* columns from the row that
            // holds the largest department name, so the fields and the [order] used for sorting
            // come from that row. IFNULL turns no department into ''.
            string sql = string.Format("SELECT M.*, IFNULL(MAX(D.name), '') AS deptName FROM {0} M LEFT JOIN {1} D ON D.id = M.departmentId" +
                " WHERE M.name LIKE @key OR M.phone LIKE @key OR M.number LIKE @key GROUP BY M.id ORDER BY M.[order] ASC LIMIT @offset, @count",
                contactMemberTableName, contactDepartmentTableName);
            List<ContactItemVo> list = new List<ContactItemVo>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        // The key is wrapped as %key% to match text that contains it. SQLite LIKE
                        // ignores ASCII case, and a % or _ in the key acts as a wildcard. A null
                        // key gives %%, which matches every non-null value.
                        command.Parameters.AddWithValue("@key", "%" + (key ?? string.Empty) + "%");
                        // The offset is pageIndex * pageNum: pageIndex 2 with pageNum 100 skips
                        // 200 rows and returns rows 200 to 299 of the sorted result.
                        command.Parameters.AddWithValue("@offset", pageIndex * pageNum);
                        command.Parameters.AddWithValue("@count", pageNum);
                        SQLiteHelper sq = new SQLiteHelper(command);
                        DataTable dt = sq.ExecuteReader(sql);
                        foreach (DataRow row in dt.Rows)
                        {
                            // Columns are cast straight to string. Rows written by
                            // UpdateContactMembers hold no NULL there, because nulls were replaced
                            // by "". A DBNull would throw, and the method would then return the
                            // items added so far.
                            list.Add(
                                new ContactItemVo()
                                {
                                    Type = ContactItemVo.ContactItemType.ITEM_TYPE_USER,
                                    Name = (string)row["name"],
                                    Phone = (string)row["phone"],
                                    ClientType = (string)row["clientType"],
                                    CallUri = (string)row["CallUri"],
                                    Avatar = (string)row["avatar"],
                                    ConfNumber = (string)row["ConfNumber"],
                                    Email = (string)row["email"],
                                    DeptName = (string)row["deptName"],
                                    Number = (string)row["number"],
                                    Position = (string)row["position"],
                                    Uid = (string)row["id"],
                                }
                            );
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  GetContactPage4Search sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
            return list;
        }

        #endregion
    }
}
