/*
 * Keeps small login and preference settings in a local database file through OleDb, with one table
 * per setting: a JSON-serialized QR scan-login config, an enterprise domain, an entering-tone
 * flag, per-user first-use markers, auto-login records keyed by user and password, and a free-form
 * annotate string. Each public method wraps a private `_priv` method in a delegate handed to
 * `mHandler`. Readers call `sendAction` and return a local that the delegate assigns, so they rely
 * on the delegate having run by the time `sendAction` returns. Several writers call `postAction`
 * instead. Every `_priv` method opens its own `OleDbConnection` from `connectionString`, creates
 * its table with ADOX when needed, and logs rather than rethrows failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.IO;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;
using System.Data;
using System.Windows;
using System.Resources;
using VellaLix.Service;


namespace VellaLix.Module.DataCenter
{
    partial class DatabaseMgr : IDatabaseMgr
    {
        #region 自动登录设置存取方法

        /// <summary>
        /// Serializes `info` to JSON and stores it as the single cell of the auto-scan-login table.
        /// The existing first cell is read first: if it is null or empty, the value is inserted,
        /// otherwise it is updated. Passing `isDefault` true forces an insert even when a value is
        /// already present.
        /// </summary>
        private void updateQRScanloginConfig_Priv(DBQRloginConfig info, bool isDefault)
        {
            OleDbConnection myConnection = null;
            try
            {
                if (!IsTableExisting(autoScanLoginTableName))
                {
                    createQRScanloginConfigTable();//表不存在则创建
                }
                // The JSON is built before the connection opens, so a serialization failure lands
                // in the catch without touching the table.
                string configInfo = JsonUtil.toJson(info);
                log.Info(string.Format("updateQRScanloginConfig_Priv:{0}", configInfo));
                string selectSql = "select * from " + autoScanLoginTableName;
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand cmd = new OleDbCommand(selectSql, myConnection);
                myConnection.Open();
                // `ExecuteScalar` returns the first column of the first row, or null when the
                // table has no rows. A null result then takes the insert path below.
                string configStr = (string)cmd.ExecuteScalar();
                if (string.IsNullOrEmpty(configStr))
                {
                    // An empty table overrides a caller's `isDefault` of false, because an UPDATE
                    // on an empty table would affect zero rows and store nothing.
                    isDefault = true;
                }
                selectSql = "";
                if (isDefault)
                {
                    selectSql = "insert into " + autoScanLoginTableName + " ([autoScanLogin]) values (@autoScanLogin)";
                }
                else
                {
                    // This UPDATE has no WHERE clause, so every row in the table receives the new
                    // JSON.
                    selectSql = "update " + autoScanLoginTableName + " set [autoScanLogin]=@autoScanLogin";
                }
                cmd = new OleDbCommand(selectSql, myConnection);
                cmd.Connection = myConnection;
                // OleDb binds parameters by position, not by name. The single placeholder here
                // takes this single value, and a null JSON string is sent as an empty string.
                cmd.Parameters.AddWithValue("@autoScanLogin", configInfo ?? string.Empty);
                // Zero affected rows is only logged. The empty success branch means a write that
                // matched nothing does not throw.
                int res = cmd.ExecuteNonQuery();
                if (res > 0)
                {

                }
                else
                {
                    log.Error("update autoRecall info failure");
                }
                // The connection is closed here on success and again in the catch on failure, so
                // both paths release it.
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (myConnection != null)
                {
                    myConnection.Close();
                }
                log.Error("update autoRecall info failure: " + ex);
            }
        }

        #endregion


        /// <summary>
        /// Returns the stored QR login config string read on the handler. The result is null when
        /// the table exists but has no rows, and an empty string when the read throws before
        /// assigning.
        /// </summary>
        public string GetQRloginConfigr()
        {
            string qrConfig = string.Empty;
            mHandler.sendAction(delegate ()
            {
                qrConfig = getQRloginConfig_Priv();
            });
            return qrConfig;
        }

        //本方法内禁止再调用其它IDB方法
        private string getQRloginConfig_Priv()
        {
            // Starts as an empty string so that a failure before `ExecuteScalar` returns empty
            // rather than null.
            string configStr = string.Empty;
            OleDbConnection myConnection = null;
            try
            {
                string selectSql = "select * from " + autoScanLoginTableName;
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand cmd = new OleDbCommand(selectSql, myConnection);
                myConnection.Open();
                // Reads only the first column of the first row; any further rows are ignored.
                configStr = (string)cmd.ExecuteScalar();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                // Read failures, including a missing table, are logged at Info level and fall
                // through to return the current `configStr`.
                log.Info(string.Format("getQRloginConfig_Priv error:{0}", ex));
                if (myConnection != null)
                {
                    myConnection.Close();
                }
            }
            return configStr;
        }

        /// <summary>
        /// Runs the write through `sendAction`, unlike the domain and tone writers, which use
        /// `postAction`. `isDefault` defaults to false, so callers normally get insert-or-update
        /// behaviour.
        /// </summary>
        public void updateQRloginConfig(DBQRloginConfig info, bool isDefault = false)
        {
            mHandler.sendAction(delegate ()
            {
                updateQRScanloginConfig_Priv(info, isDefault);
            });
        }

        #region 企业域设置存取方法

        /// <summary>
        /// 创建企业域数据库表
        /// </summary>
        public void CreateEnterpriseDomainDBTable()
        {
            // Public entry that schedules table creation on the handler through `sendAction`.
            mHandler.sendAction(delegate ()
            {
                CreateEnterpriseDomainDBTable_priv();
            });
        }


        /// <summary>
        /// Creates the database file if `mDBFile` does not exist, then adds the enterprise-domain
        /// table with a text `Domain` column as primary key and a boolean `RememberDomain` column.
        /// A failure to create the file is logged, and the method still goes on to the table check.
        /// </summary>
        private void CreateEnterpriseDomainDBTable_priv()
        {
            try
            {
                ADOX.Catalog catlog = new ADOX.Catalog();

                if (!System.IO.File.Exists(mDBFile))
                {
                    try
                    {
                        // `Catalog.Create` takes the same `connectionString` used for OleDb, so
                        // the new file is created where the connections below will open it.
                        catlog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(enterpriseDomainTableName))
                {
                    //创建数据库对象和连接
                    ADODB.Connection connection = new ADODB.Connection();
                    // ADOX needs an open ADODB connection as the catalog's `ActiveConnection`
                    // before `Tables.Append` can write the new table into the file.
                    connection.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catlog.ActiveConnection = connection;
                    //创建表格
                    ADOX.Table table = new ADOX.Table();
                    table.Name = enterpriseDomainTableName;
                    //创建字段及其类型
                    ADOX.Column domainColumn = new ADOX.Column();
                    domainColumn.Name = "Domain";
                    domainColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    // The defined size is passed as 0 for every column appended in this class.
                    table.Columns.Append(domainColumn, domainColumn.Type, 0);

                    //创建字段及其类型
                    ADOX.Column rememberDomainColumn = new ADOX.Column();
                    rememberDomainColumn.Name = "RememberDomain";
                    rememberDomainColumn.Type = ADOX.DataTypeEnum.adBoolean;
                    table.Columns.Append(rememberDomainColumn, rememberDomainColumn.Type, 0);

                    //创建主键
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, domainColumn, null, null);

                    //将创建好的表格加入数据库文件里
                    catlog.Tables.Append(table);
                    // This ADODB connection is closed only when the table was appended without
                    // error; if an exception is thrown first, the catch only logs it.
                    connection.Close();
                }
            }
            catch (Exception ex)
            {

                log.Error("create enterpriseDomain table failure: ex" + ex);
            }
        }

        /// <summary>
        /// 修改企业域设置
        /// </summary>
        public void UpdateEnterpriseDomain(DBEnterpriseDomain domain)
        {
            // Queues the write through `postAction` rather than `sendAction`.
            mHandler.postAction(delegate ()
            {
                UpdateEnterpriseDomain_Priv(domain);
            });
        }

        /// <summary>
        /// Replaces the table contents with one row holding `domain`. All rows are deleted, then
        /// one row is inserted, so after a successful run the table holds exactly one domain. The
        /// creator is called first when the table is missing or `CheckField` reports either column
        /// absent.
        /// </summary>
        private void UpdateEnterpriseDomain_Priv(DBEnterpriseDomain domain)
        {
            OleDbConnection myConnection = null;
            string tableName = enterpriseDomainTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "Domain") || !CheckField(tableName, "RememberDomain"))
                    CreateEnterpriseDomainDBTable_priv();
                // The DELETE has no WHERE clause, so it clears every row before the insert runs.
                string delSql = string.Format(" delete from {0}", tableName);
                string insertSql = "insert into " + tableName + " ([Domain],[RememberDomain])  values (@Domain,@RememberDomain)";
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand delCmd = new OleDbCommand(delSql, myConnection);
                OleDbCommand cmdInsert = new OleDbCommand(insertSql, myConnection);
                // Parameters are added in the same order as the placeholders in `insertSql`,
                // because OleDb binds them positionally.
                cmdInsert.Parameters.AddWithValue("@Domain", domain.Domain);
                cmdInsert.Parameters.AddWithValue("@RememberDomain", domain.RememberDomain);
                myConnection.Open();
                // The delete and the insert run on the same open connection, one after the other,
                // with no transaction around them.
                delCmd.ExecuteNonQuery();
                int res = cmdInsert.ExecuteNonQuery();
                if (res > 0)
                {

                }
                else
                {
                    log.Error("update EnterpriseDomain failure");
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("UpdateEnterpriseDomain_Priv error:{0}", ex));
            }
            finally
            {
                // Closing in `finally` releases the connection whether the insert succeeded,
                // affected nothing, or threw.
                if (myConnection != null) myConnection.Close();
            }
        }

        /// <summary>
        /// 读取企业域设置
        /// </summary>
        public DBEnterpriseDomain GetEnterpriseDomain()
        {
            // The placeholder object is replaced by the private result, so callers receive null
            // when no domain row is stored or the read fails before a row is built.
            DBEnterpriseDomain domain = new DBEnterpriseDomain();
            mHandler.sendAction(delegate ()
            {
                domain = GetEnterpriseDomain_priv();
            });
            return domain;
        }

        /// <summary>
        /// Reads every row into a `DataSet` but uses only the first. It returns null for an empty
        /// table, and also for a read that fails before the result object is created.
        /// </summary>
        private DBEnterpriseDomain GetEnterpriseDomain_priv()
        {
            OleDbConnection myConnection = null;
            DBEnterpriseDomain res = null;
            string tableName = enterpriseDomainTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "Domain") || !CheckField(tableName, "RememberDomain"))
                    CreateEnterpriseDomainDBTable_priv();
                string selectSql = "select * from " + tableName;
                myConnection = new OleDbConnection(connectionString);
                OleDbDataAdapter adapter = new OleDbDataAdapter(selectSql, myConnection);
                myConnection.Open();
                DataSet ds = new DataSet();
                // `Fill` names the resulting `DataTable` after `tableName`, which is why the same
                // name is used to look up the rows below.
                adapter.Fill(ds, tableName);
                DataRowCollection rows = ds.Tables[tableName].Rows;
                if (rows.Count == 0)
                {
                    res = null;
                }
                else
                {
                    res = new DBEnterpriseDomain();
                    res.Domain = rows[0]["Domain"].ToString();
                    // The boolean cell's `ToString` gives `True` or `False`, which
                    // `Convert.ToBoolean` parses back. If this conversion throws, the object
                    // already created above is still returned, with `Domain` filled in and
                    // `RememberDomain` left at its default.
                    res.RememberDomain = Convert.ToBoolean(rows[0]["RememberDomain"].ToString());
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("GetEnterpriseDomain_priv error:{0}", ex));
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
            return res;
        }

        #endregion

        #region  进入语音设置部分

        /// <summary>
        /// Public entry that schedules creation of the entering-tone table on the handler.
        /// </summary>
        public void CreateEnteringTone()
        {
            mHandler.sendAction(delegate ()
            {
                CreateEnteringTone_priv();
            });
        }

        /// <summary>
        /// Creates the database file if needed, then a table whose only column is the boolean
        /// `enableEnteringTone`, which is also its primary key. Like the other creators, it does
        /// nothing when the table already exists.
        /// </summary>
        private void CreateEnteringTone_priv()
        {
            try
            {

                ADOX.Catalog catlog = new ADOX.Catalog();

                if (!System.IO.File.Exists(mDBFile))
                {
                    try
                    {
                        catlog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(enteringToneTableName))
                {
                    //创建数据库对象和连接
                    ADODB.Connection connection = new ADODB.Connection();
                    connection.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catlog.ActiveConnection = connection;
                    //创建表格
                    ADOX.Table table = new ADOX.Table();
                    table.Name = enteringToneTableName;
                    //创建字段及其类型
                    ADOX.Column toneColumn = new ADOX.Column();
                    toneColumn.Name = "enableEnteringTone";
                    toneColumn.Type = ADOX.DataTypeEnum.adBoolean;
                    table.Columns.Append(toneColumn, toneColumn.Type, 0);

                    //创建主键
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, toneColumn, null, null);

                    //将创建好的表格加入数据库文件里
                    catlog.Tables.Append(table);
                    connection.Close();
                }
            }
            catch (Exception ex)
            {

                log.Error("create enableEnteringTone table failure: ex" + ex);
            }
        }

        /// <summary>
        /// 修改进入语音设置
        /// </summary>
        public void UpdateEnteringTone(bool flag)
        {
            // Queues the flag write through `postAction`.
            mHandler.postAction(delegate ()
            {
                UpdateEnteringTone_priv(flag);
            });
        }

        /// <summary>
        /// Stores `flag` by deleting every row and inserting one, so the table holds a single flag
        /// value. The table is created first when it or its column is reported missing.
        /// </summary>
        private void UpdateEnteringTone_priv(bool flag)
        {
            OleDbConnection myConnection = null;
            string tableName = enteringToneTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "enableEnteringTone"))
                    CreateEnteringTone_priv();
                string delSql = string.Format(" delete from {0}", tableName);
                string insertSql = "insert into " + tableName + " ([enableEnteringTone])  values (@enableEnteringTone)";
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand delCmd = new OleDbCommand(delSql, myConnection);
                OleDbCommand cmdInsert = new OleDbCommand(insertSql, myConnection);
                // The boolean is passed as is; the column was created as `adBoolean`.
                cmdInsert.Parameters.AddWithValue("@enableEnteringTone", flag);
                myConnection.Open();
                delCmd.ExecuteNonQuery();
                int res = cmdInsert.ExecuteNonQuery();
                if (res > 0)
                {

                }
                else
                {
                    log.Error("update EnteringTone failure");
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("UpdateEnteringTone_priv error:{0}", ex));
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
        }

        /// <summary>
        /// 读取进入语音设置
        /// </summary>
        public bool GetEnteringTone()
        {
            // `true` is the fallback if the delegate never assigns the local.
            bool flag = true;
            mHandler.sendAction(delegate ()
            {
                flag = GetEnteringTone_priv();
            });
            return flag;
        }

        /// <summary>
        /// Reads the stored flag and defaults to `true`. When the table has no rows, it writes
        /// `true` back so that later reads find a stored value. When the read throws, `true` is
        /// returned without writing anything.
        /// </summary>
        private bool GetEnteringTone_priv()
        {
            OleDbConnection myConnection = null;
            bool res = true;
            string tableName = enteringToneTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "enableEnteringTone"))
                    CreateEnteringTone_priv();
                string selectSql = "select * from " + tableName;
                myConnection = new OleDbConnection(connectionString);
                OleDbDataAdapter adapter = new OleDbDataAdapter(selectSql, myConnection);
                myConnection.Open();
                DataSet ds = new DataSet();
                adapter.Fill(ds, tableName);
                DataRowCollection rows = ds.Tables[tableName].Rows;
                if (rows.Count == 0)
                {
                    res = true;
                    // Calls the private writer directly rather than `UpdateEnteringTone`, so the
                    // write runs inside the delegate already executing on the handler. The writer
                    // opens its own second connection while this one is still open.
                    UpdateEnteringTone_priv(res);
                }
                else
                {
                    // Uses only the first row; the writer above keeps at most one.
                    res = Convert.ToBoolean(rows[0]["enableEnteringTone"].ToString());
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("GetEnteringTone_priv error:{0}", ex));
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
            return res;
        }

        #endregion

        #region 启动设置存取

        /// <summary>
        /// 创建启动设置
        /// </summary>
        public void CreateFirstExperience()
        {
            // Public entry that schedules creation of the first-experience table on the handler.
            mHandler.sendAction(delegate ()
            {
                CreateFirstExperience_priv();
            });
        }

        /// <summary>
        /// Creates the database file if needed, then a table keyed by the text column `userID` with
        /// a boolean `hasLogined`. Because `userID` is the primary key, each user can have at most
        /// one row.
        /// </summary>
        private void CreateFirstExperience_priv()
        {
            try
            {
                ADOX.Catalog catlog = new ADOX.Catalog();

                if (!System.IO.File.Exists(mDBFile))
                {
                    try
                    {
                        catlog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(firstExperienceTableName))
                {
                    //创建数据库对象和连接
                    ADODB.Connection connection = new ADODB.Connection();
                    connection.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catlog.ActiveConnection = connection;
                    //创建表格
                    ADOX.Table table = new ADOX.Table();
                    table.Name = firstExperienceTableName;
                    //创建字段及其类型
                    ADOX.Column userColumn = new ADOX.Column();
                    userColumn.Name = "userID";
                    userColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    table.Columns.Append(userColumn, userColumn.Type, 0);

                    //创建字段及其类型
                    ADOX.Column hasLoginedColumn = new ADOX.Column();
                    hasLoginedColumn.Name = "hasLogined";
                    hasLoginedColumn.Type = ADOX.DataTypeEnum.adBoolean;
                    table.Columns.Append(hasLoginedColumn, hasLoginedColumn.Type, 0);

                    //创建主键
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, userColumn, null, null);

                    //将创建好的表格加入数据库文件里
                    catlog.Tables.Append(table);
                    connection.Close();
                }
            }
            catch (Exception ex)
            {

                // The same message text is logged for a failure here as in the entering-tone
                // creator.
                log.Error("create enableEnteringTone table failure: ex" + ex);
            }
        }

        /// <summary>
        ///  读取userid身份验证是不是首次使用
        /// </summary>
        public bool getUserFirstExperience(string userid)
        {
            // Returns true only when a row exists for `userid` and its `hasLogined` cell is true.
            // Returns false when there is no row or the query fails.
            bool islogin = false;
            mHandler.sendAction(delegate ()
            {
                islogin = getUserFirstExperience_priv(userid);
            });
            return islogin;
        }

        /// <summary>
        /// Looks up the row for one user through a parameterized WHERE clause, ensuring the table
        /// and both columns exist first.
        /// </summary>
        private bool getUserFirstExperience_priv(string userid)
        {
            OleDbConnection myConnection = null;
            bool islogin = false;
            string tableName = firstExperienceTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "userID") || !CheckField(tableName, "hasLogined"))
                    CreateFirstExperience_priv();
                string selectSql = string.Format("select * from {0} where userID=@userID", tableName);
                myConnection = new OleDbConnection(connectionString);
                OleDbDataAdapter adapter = new OleDbDataAdapter(selectSql, myConnection);
                // A null `userid` is sent as an empty string, which matches only a row stored with
                // an empty `userID`.
                adapter.SelectCommand.Parameters.AddWithValue("@userID", userid ?? string.Empty);
                myConnection.Open();
                DataSet ds = new DataSet();
                adapter.Fill(ds, tableName);
                DataRowCollection rows = ds.Tables[tableName].Rows;
                if (rows.Count == 0)
                {
                    islogin = false;
                }
                else
                {
                    // Only the first matching row is read; the primary key on `userID` allows at
                    // most one.
                    islogin = Convert.ToBoolean(rows[0]["hasLogined"].ToString());
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("getUserFirstExperience_priv error:{0}", ex));
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
            return islogin;
        }

        /// <summary>
        /// 添加启动设置
        /// </summary>
        public void AddUserFirstExperience(string userid)
        {
            // Queues the insert through `postAction`.
            mHandler.postAction(delegate ()
            {
                AddUserFirstExperience_priv(userid);
            });
        }

        /// <summary>
        /// Inserts a row for `userid` with `hasLogined` true. A second call for the same user
        /// violates the `userID` primary key; the exception is logged and no row changes.
        /// </summary>
        private void AddUserFirstExperience_priv(string userid)
        {
            OleDbConnection myConnection = null;
            string tableName = firstExperienceTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "userID") || !CheckField(tableName, "hasLogined"))
                    CreateFirstExperience_priv();
                string insertSql = "insert into " + tableName + " ([userID],[hasLogined])  values (@userID,@hasLogined)";
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand cmdInsert = new OleDbCommand(insertSql, myConnection);
                cmdInsert.Parameters.AddWithValue("@userID", userid);
                // The stored flag is always true, so once a user is added,
                // `getUserFirstExperience` returns true for that user.
                cmdInsert.Parameters.AddWithValue("@hasLogined", true);
                myConnection.Open();
                int res = cmdInsert.ExecuteNonQuery();
                if (res > 0)
                {

                }
                else
                {
                    log.Error("add FirstExperience failure");
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("AddUserFirstExperience_priv error:{0}", ex));
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
        }

        #endregion


        #region 自动登录

        /// <summary>
        /// Private wrapper that runs the auto-login table creator on the handler through
        /// `sendAction`.
        /// </summary>
        private void CreateUserLoginAutoTable()
        {
            mHandler.sendAction(delegate ()
            {
                CreateUserLoginAutoTable_priv();
            });
        }

        /// <summary>
        /// Creates the database file if needed, then the auto-login table with memo columns `user`,
        /// `password` and `loginResponseInfo` and a date column `startTime`. After the table is
        /// appended and the ADODB connection is closed, a composite primary key on `user` and
        /// `password` is added with SQL.
        /// </summary>
        private void CreateUserLoginAutoTable_priv()
        {
            try
            {
                ADOX.Catalog catlog = new ADOX.Catalog();

                if (!System.IO.File.Exists(mDBFile))
                {
                    try
                    {
                        catlog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(userLoginAutoTableName))
                {
                    //创建数据库对象和连接
                    ADODB.Connection connection = new ADODB.Connection();
                    connection.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catlog.ActiveConnection = connection;
                    //创建表格
                    ADOX.Table table = new ADOX.Table();
                    table.Name = userLoginAutoTableName;

                    //创建字段及其类型
                    ADOX.Column userColumn = AddColumnToTable(table, "user", ADOX.DataTypeEnum.adLongVarWChar);
                    ADOX.Column passwordColumn = AddColumnToTable(table, "password", ADOX.DataTypeEnum.adLongVarWChar);
                    AddColumnToTable(table, "startTime", ADOX.DataTypeEnum.adDate);
                    AddColumnToTable(table, "loginResponseInfo", ADOX.DataTypeEnum.adLongVarWChar);

                    //将创建好的表格加入数据库文件里
                    catlog.Tables.Append(table);
                    connection.Close();
                    // The ALTER TABLE in `alterTablePrimaryKey` needs the table to exist, so it
                    // runs only after `Tables.Append`. Its boolean result is not checked here.
                    alterTablePrimaryKey(userLoginAutoTableName, new string[] { userColumn.Name, passwordColumn.Name });
                }
            }
            catch (Exception ex)
            {

                // Failures are logged with the same message text used by the enterprise-domain
                // creator.
                log.Error("create enterpriseDomain table failure: ex" + ex);
            }
        }

        /// <summary>
        /// Adds a primary key over the given columns through an `alter table` statement. It returns
        /// false when the table is missing, `keys` is null or empty, every key is blank, or the
        /// statement throws, and true once the statement executes. For `{"user","password"}`,
        /// `keySet` becomes `[user],[password],`, is trimmed to `[user],[password]`, and gives
        /// `alter table T add primary key ([user],[password])`.
        /// </summary>
        private bool alterTablePrimaryKey(string tablename, string[] keys)
        {
            OleDbConnection myConnection = null;
            try
            {
                // This early return happens before any connection is created; the `finally` still
                // runs and finds the connection null.
                if (!IsTableExisting(tablename) || keys == null || keys.Length < 1)
                    return false;
                myConnection = new OleDbConnection(connectionString);
                string keySet = string.Empty;
                foreach (string key in keys)
                {
                    // Null, empty or whitespace names are skipped rather than producing empty
                    // brackets.
                    if (string.IsNullOrWhiteSpace(key))
                    { continue; }
                    keySet += string.Format("[{0}]", key) + ",";
                }
                // If every key was blank, nothing is left to build a key from, so the method stops
                // with false.
                if (string.IsNullOrWhiteSpace(keySet)) return false;
                // Removes the trailing comma left by the loop.
                keySet = keySet.TrimEnd(",".ToCharArray());
                string alterTableSql = string.Format("alter table {0} add primary key ({1})", tablename, keySet);
                OleDbCommand cmd = new OleDbCommand(alterTableSql, myConnection);
                myConnection.Open();
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                log.Error(string.Format("alter table:{0} primary keys error ", tablename) + ex);
                return false;
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
            return true;
        }

        /// <summary>
        /// Creates a column with the given name and type, appends it to `table` with size 0, and
        /// returns it so the caller can refer to it later.
        /// </summary>
        private ADOX.Column AddColumnToTable(ADOX.Table table, string ColumnName, ADOX.DataTypeEnum columnType)
        {
            ADOX.Column col = new ADOX.Column();
            col.Name = ColumnName;
            col.Type = columnType;
            table.Columns.Append(col, col.Type, 0);
            return col;
        }

        /// <summary>
        ///  读取上次登录的结果
        /// </summary>
        public UserLoginAutoInfo getUserAutoLoginInfo(string username, string pwd)
        {
            // Returns null when no row matches both the user name and password, or when the lookup
            // fails before a result is built.
            UserLoginAutoInfo lastLoginRep = null;
            mHandler.sendAction(delegate ()
            {
                lastLoginRep = getUserAutoLoginInfo_priv(username, pwd);
            });
            return lastLoginRep;
        }

        /// <summary>
        /// Fetches the auto-login row matching both `username` and `password`, ensuring the table
        /// and all four columns exist first. It is also called directly by the upsert method to
        /// decide between update and insert.
        /// </summary>
        private UserLoginAutoInfo getUserAutoLoginInfo_priv(string username, string pwd)
        {
            OleDbConnection myConnection = null;
            UserLoginAutoInfo info = null;
            string tableName = userLoginAutoTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "user") || !CheckField(tableName, "password")
                    || !CheckField(tableName, "startTime") || !CheckField(tableName, "loginResponseInfo"))
                    CreateUserLoginAutoTable_priv();
                // `user` and `password` are bracketed in the SQL; `tableName` is concatenated into
                // it.
                string selectSql = string.Format("select * from {0} where [user]=@user and [password]=@password", tableName);
                myConnection = new OleDbConnection(connectionString);
                OleDbDataAdapter adapter = new OleDbDataAdapter(selectSql, myConnection);
                // Null arguments are sent as empty strings, so they match rows stored with empty
                // values.
                adapter.SelectCommand.Parameters.AddWithValue("@user", username ?? string.Empty);
                adapter.SelectCommand.Parameters.AddWithValue("@password", pwd ?? string.Empty);
                myConnection.Open();
                DataSet ds = new DataSet();
                adapter.Fill(ds, tableName);
                DataRowCollection rows = ds.Tables[tableName].Rows;
                if (rows.Count != 0)
                {
                    info = new UserLoginAutoInfo();
                    info.loginResponseInfo = rows[0]["loginResponseInfo"].ToString();
                    info.userName = rows[0]["user"].ToString();
                    info.passeord = rows[0]["password"].ToString();
                    // The date cell is turned into text and parsed back with the same culture. If
                    // parsing throws, the partly filled `info` is still returned and the error is
                    // logged.
                    info.startTime = DateTime.Parse(rows[0]["startTime"].ToString());
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("getUserAutoLoginInfo_priv error:{0}", ex));
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
            return info;
        }

        /// <summary>
        /// 添加自动登录信息
        /// </summary>
        public void updateOrAddUserAutoLoginInfo(string username, string pwd, DateTime startTime, string loginResponseInfo)
        {
            // Queues the upsert through `postAction`; the call returns without a result.
            mHandler.postAction(delegate ()
            {
                upadteOrAddUserAutoLoginInfo_priv(username, pwd, startTime, loginResponseInfo);
            });
        }

        /// <summary>
        /// Inserts a new auto-login row, or updates the one matching `username` and `pwd`. An
        /// existing row always gets the new `loginResponseInfo`; its `startTime` is replaced only
        /// when the new time is later by more than 15 days. If the stored time is T, a call at T+9
        /// days changes only the response info, while a call at T+16 days resets `startTime` as
        /// well.
        /// </summary>
        private void upadteOrAddUserAutoLoginInfo_priv(string username, string pwd, DateTime startTime, string loginResponseInfo)
        {
            OleDbConnection myConnection = null;
            string tableName = userLoginAutoTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "user") || !CheckField(tableName, "password")
                    || !CheckField(tableName, "startTime") || !CheckField(tableName, "loginResponseInfo"))
                    CreateUserLoginAutoTable_priv();
                string cmdStr = "";
                string dtFormat = "yyyy-MM-dd HH:mm:ss";
                OleDbParameter userParam = new OleDbParameter("@user", username ?? string.Empty);
                OleDbParameter pwdParam = new OleDbParameter("@password", pwd ?? string.Empty);
                // `startTime` is bound as text in `yyyy-MM-dd HH:mm:ss` form rather than as a
                // `DateTime` value.
                OleDbParameter timeParam = new OleDbParameter("@startTime", startTime.ToString(dtFormat));
                // Unlike the user and password parameters, a null `loginResponseInfo` is passed
                // through without being replaced by an empty string.
                OleDbParameter infoParam = new OleDbParameter("@loginResponseInfo", loginResponseInfo);
                List<OleDbParameter> cmdParams = new List<OleDbParameter>();
                // Calls the private reader directly, since both run on the handler already. The
                // reader opens and closes its own connection before this method opens its own.
                UserLoginAutoInfo oldInfo = getUserAutoLoginInfo_priv(username, pwd);
                if (oldInfo != null)
                {
                    // `new TimeSpan(15,0,0,0).TotalSeconds` is 1,296,000. The `startTime >
                    // oldInfo.startTime` test means an earlier or equal time never moves the
                    // stored value.
                    if (startTime > oldInfo.startTime && (startTime - oldInfo.startTime).TotalSeconds > new TimeSpan(15, 0, 0, 0).TotalSeconds)//超过15天还是需要重新登录
                    {
                        cmdStr = "update " + tableName + " set loginResponseInfo=@loginResponseInfo,startTime=@startTime  where [user]=@user and [password]=@password";
                        // Parameters are listed in the order their placeholders appear in the
                        // UPDATE text, because OleDb binds by position: `loginResponseInfo`,
                        // `startTime`, `user`, `password`.
                        cmdParams.AddRange(new OleDbParameter[] { infoParam, timeParam, userParam, pwdParam });
                    }
                    else
                    {
                        cmdStr = "update " + tableName + " set loginResponseInfo=@loginResponseInfo  where [user]=@user and [password]=@password";
                        // This branch leaves out `timeParam`, since its UPDATE has no `startTime`
                        // placeholder.
                        cmdParams.AddRange(new OleDbParameter[] { infoParam, userParam, pwdParam });
                    }
                }
                else
                {
                    cmdStr = string.Format("insert into {0} ([user],[password],[startTime],[loginResponseInfo])  values (@user,@password,@startTime,@loginResponseInfo)", tableName);
                    // Listed in the column order of the INSERT: user, password, startTime,
                    // loginResponseInfo.
                    cmdParams.AddRange(new OleDbParameter[] { userParam, pwdParam, timeParam, infoParam });
                }
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand cmd = new OleDbCommand(cmdStr, myConnection);
                // The command is built only after the branch is chosen, so the parameter list and
                // SQL text always come from the same branch.
                cmd.Parameters.AddRange(cmdParams.ToArray());
                myConnection.Open();
                int res = cmd.ExecuteNonQuery();
                if (res > 0)
                {

                }
                else
                {
                    log.Error("upadteOrAddUserAutoLoginInfo_priv failure");
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("upadteOrAddUserAutoLoginInfo_priv error:{0}", ex));
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
        }


        /// <summary>
        /// 清空自动登录信息
        /// </summary>
        public void DelteAllUserLoginAutoInfo()
        {
            // Queues the clear through `postAction`.
            mHandler.postAction(delegate ()
            {
                DelteAllUserLoginAutoInfo_priv();
            });
        }

        /// <summary>
        /// Deletes every auto-login row. Unlike the other private methods, it returns without
        /// creating anything when the table or one of its columns is reported missing. Clearing an
        /// already empty table affects zero rows and is logged as a failure.
        /// </summary>
        private void DelteAllUserLoginAutoInfo_priv()
        {
            OleDbConnection myConnection = null;
            string tableName = userLoginAutoTableName;
            try
            {
                if (!IsTableExisting(tableName) || !CheckField(tableName, "user") || !CheckField(tableName, "password")
                    || !CheckField(tableName, "startTime") || !CheckField(tableName, "loginResponseInfo"))
                    return;
                // `delete * from` is the Access form of an unconditional delete.
                string cmdStr = string.Format("delete * from {0}", tableName);
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand cmd = new OleDbCommand(cmdStr, myConnection);
                myConnection.Open();
                int res = cmd.ExecuteNonQuery();
                if (res > 0)
                {

                }
                else
                {
                    log.Error("DelteAllUserLoginAutoInfo_priv failure");
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("DelteAllUserLoginAutoInfo_priv error:{0}", ex));
            }
            finally
            {
                if (myConnection != null) myConnection.Close();
            }
        }
        #endregion

        #region 声呐注释
        public string getDbAnnotateInfo()
        {
            string config = string.Empty;
            // Reads the annotate string on the handler through `sendAction` and returns whatever
            // the delegate assigned.
            mHandler.sendAction(delegate ()
            {
                config = getAnnotateInfo_Priv();
            });
            return config;
        }

        //本方法内禁止再调用其它IDB方法
        private string getAnnotateInfo_Priv()
        {
            // Delegates to the generic single-cell reader with the annotate table name.
            return getStringFromDB(annotateInfoTableName);
        }

        /// <summary>
        /// Returns the first column of the first row of `tableName`. It gives an empty string when
        /// the query throws, including when the table does not exist, and null when the table has
        /// no rows. Unlike the writers, it never creates the table.
        /// </summary>
        private string getStringFromDB(string tableName)
        {
            OleDbConnection myConnection = null;
            string configStr = string.Empty;
            try
            {
                string selectSql = "select * from " + tableName;
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand cmd = new OleDbCommand(selectSql, myConnection);
                myConnection.Open();
                configStr = (string)cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                log.Error("error: " + ex);
            }
            // The close sits after the catch rather than in `finally`; because the catch handles
            // every exception, it is reached on both paths.
            if (myConnection != null)
            {
                myConnection.Close();
            }
            return configStr;
        }

        /// <summary>
        /// Writes the annotate string through `sendAction`; `isDefault` defaults to false.
        /// </summary>
        public void UpdateAnnotateInfo(string info, bool isDefault = false)
        {
            mHandler.sendAction(delegate ()
            {
                UpdateAnnotateInfo_Priv(info, isDefault);
            });
        }


        //本方法内禁止再调用其它IDB方法
        private void UpdateAnnotateInfo_Priv(string info, bool isDefault)
        {
            // Delegates to the generic string writer with the annotate table name.
            updateStringInfo_Priv(info, annotateInfoTableName, isDefault);
        }

        /// <summary>
        /// Stores `info` as the single `ConfigInfo` cell of `tabldeName`, creating the table first
        /// if needed. As in the QR config writer, an empty or null current value, or `isDefault`
        /// true, leads to an INSERT, and anything else leads to an UPDATE of every row. A null
        /// `info` is stored as an empty string.
        /// </summary>
        private void updateStringInfo_Priv(string info, string tabldeName, bool isDefault = false)
        {
            OleDbConnection myConnection = null;
            try
            {
                if (!IsTableExisting(tabldeName))
                {
                    createConfigInfoTable(tabldeName);//表不存在则创建
                }
                string selectSql = "select * from " + tabldeName;
                myConnection = new OleDbConnection(connectionString);
                OleDbCommand cmd = new OleDbCommand(selectSql, myConnection);
                myConnection.Open();
                string configStr = (string)cmd.ExecuteScalar();
                if (string.IsNullOrEmpty(configStr))
                {
                    // An empty current value switches to INSERT, since an UPDATE would match no
                    // rows.
                    isDefault = true;
                }
                selectSql = "";
                if (isDefault)
                {
                    selectSql = "insert into " + tabldeName + " ([ConfigInfo]) values (@ConfigInfo)";
                }
                else
                {
                    selectSql = "update " + tabldeName + " set [ConfigInfo]=@ConfigInfo";
                }
                cmd = new OleDbCommand(selectSql, myConnection);
                cmd.Connection = myConnection;
                cmd.Parameters.AddWithValue("@ConfigInfo", info ?? string.Empty);
                int res = cmd.ExecuteNonQuery();
                if (res > 0)
                {

                }
                else
                {
                    log.Error(string.Format("update {0} info failure", tabldeName));
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("update {0} info failure: ", tabldeName) + ex);
            }
            // Runs after both the success and failure paths, because every exception is caught
            // above.
            if (myConnection != null)
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Creates the database file if needed, then a table `tabldeName` with one memo column
        /// `ConfigInfo`, which is also its primary key. It is shared by any setting stored through
        /// the generic string writer.
        /// </summary>
        private void createConfigInfoTable(string tabldeName)
        {
            try
            {
                ADOX.Catalog catlog = new ADOX.Catalog();

                if (!System.IO.File.Exists(mDBFile))
                {
                    try
                    {
                        catlog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(tabldeName))
                {
                    //创建数据库对象和连接
                    ADODB.Connection connection = new ADODB.Connection();
                    connection.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    // The open ADODB connection gives the catalog a target for `Tables.Append`.
                    catlog.ActiveConnection = connection;
                    //创建表格
                    ADOX.Table table = new ADOX.Table();
                    table.Name = tabldeName;
                    //创建字段及其类型
                    ADOX.Column configColumn = new ADOX.Column();
                    configColumn.Name = "ConfigInfo";
                    configColumn.Type = ADOX.DataTypeEnum.adLongVarWChar;
                    table.Columns.Append(configColumn, configColumn.Type, 0);

                    //创建主键
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, configColumn, null, null);

                    //将创建好的表格加入数据库文件里
                    catlog.Tables.Append(table);
                    connection.Close();
                }
            }
            catch (Exception ex)
            {

                // The table name is included in the log so that failures for different config
                // tables can be told apart.
                log.Error(string.Format("create {0} table failure: ex", tabldeName) + ex);
            }
        }

        #endregion
    }
}
