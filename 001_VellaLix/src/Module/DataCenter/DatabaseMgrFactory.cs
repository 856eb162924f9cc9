/*
 * Sets up two local stores in the given app data folder: an Access desk.mdb, handled through Jet
 * OLE DB with ADOX and ADODB, and an SQLite database.db, both keyed by the password returned from
 * GetDBPassword. The constructor builds the paths and connection strings, then queues init on
 * mHandler. init creates any missing file and then each table, in a fixed order. Every table
 * creator shown checks IsTableExisting first and writes default rows only when it has just created
 * the table, so running init again leaves existing data alone. The reset paths delete files and
 * depend on init to rebuild them, BackDB and RestoreDB copy the .mdb to and from desk_back.mdb,
 * and the methods shown here log and swallow their exceptions instead of throwing.
 */
using System;
using System.Data.OleDb;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using log4net;
using System.Reflection;
using VellaLix.Utils.Common;
using VellaLix.Service.Types;
using ADODB;
using ADOX;
using System.Data.SQLite;
using VellaLix.Utils;

namespace VellaLix.Module.DataCenter
{
    /// <summary>
    /// 用SQLite和mdb作为底层数据库,直接操作mdb文件
    /// </summary>
    partial class DatabaseMgr : IDatabaseMgr
    {
        /// <summary>
        /// Full path of the SQLite file, built in the constructor as appDataPath plus
        /// "database.db". ReInitContactDB and RestoreFactory_Priv delete this file.
        /// </summary>
        private string mSQLiteDBFile;
        private SQLiteConnection mSQLiteConn;
        private SQLiteHelper mSh;

        /// <summary>
        /// Path of the Access file. connectionString copies this value when the constructor runs,
        /// so assigning a new path later does not change which file the Jet connections open.
        /// </summary>
        private string mDBFile
        {
            get;
            set;
        }
        
        /// <summary>
        /// Path of the copy that BackDB writes and RestoreDB reads back. RestoreFactory_Priv
        /// deletes it together with the live file.
        /// </summary>
        private string mDBBackFile
        {
            get;
            set;
        }

        
        /// <summary>
        /// Filled once by the native GetDBPassword call and then placed into both the Jet
        /// connection string and mSQLiteConnString.
        /// </summary>
        private string dbPassword;

        private string connectionString;

        private string mSQLiteConnString;

        /// <summary>
        /// init decrements this counter before doing any work. Starting from 3, only three init
        /// calls run; from the fourth on, init does nothing. This bounds the rebuilds that a failing
        /// seed write sets off from inside init (RestoreDB, ReInit, init again). ReCreateDB and
        /// ReCreateContactDB, which delete files for their caller, start the count again so that
        /// their rebuild runs.
        /// </summary>
        int ReTryCount = 3;

        /// <summary>
        /// Runs init and the reset actions on the thread named by THREAD_NAME. mCallbacks keeps the
        /// observer passed into the constructor.
        /// </summary>
        Handler mHandler;
        IDatabaseMgrCallbacks mCallbacks;

        /// <summary>
        /// Native export that writes the database password into the supplied StringBuilder. It uses
        /// the cdecl calling convention, and its int return value is ignored by the constructor.
        /// </summary>
        [DllImport("WinXYSDK", CallingConvention = CallingConvention.Cdecl)]
        static extern int GetDBPassword(StringBuilder outValue);

        bool mRootEntLoaded = false;
        string mRootId = "";
        List<int> mDepAddedList = new List<int>();
        List<int> mSoftEndAddedList = new List<int>();
        List<int> mHardEndAddedList = new List<int>();
        Dictionary<int, int> mDepPageIndexMap = new Dictionary<int, int>();
        Dictionary<int, int> mSoftEndPageIndexMap = new Dictionary<int, int>();
        Dictionary<int, int> mHardEndPageIndexMap = new Dictionary<int, int>();

        Dictionary<int, int> mPrevDepPageIndexMap = new Dictionary<int, int>();
        Dictionary<int, int> mPrevSoftEndPageIndexMap = new Dictionary<int, int>();
        Dictionary<int, int> mPrevHardEndPageIndexMap = new Dictionary<int, int>();

        int mPageNum = 100;
        string mDepName = string.Empty;

        /// <summary>
        /// Builds file paths and connection strings without opening either database. The actual
        /// creation work is queued on mHandler, so files and tables may not exist yet when the
        /// constructor returns.
        /// </summary>
        public DatabaseMgr(IDatabaseMgrCallbacks nemoObServer, string appDataPath)
        {
            // Normalizes the folder so plain concatenation works. For example, "X:\data" becomes
            // "X:\data\", and the three files resolve to "X:\data\database.db", "X:\data\desk.mdb"
            // and "X:\data\desk_back.mdb".
            if (!appDataPath.EndsWith("\\"))
                appDataPath += "\\";
            mSQLiteDBFile = appDataPath + "database.db";
            mDBFile = appDataPath + "desk.mdb";
            mDBBackFile = appDataPath + "desk_back.mdb";
            
            // The password is copied into dbPassword, and then the builder is cleared. The value
            // lives on only in the field and in the connection strings built below.
            StringBuilder passwordBuilder = new StringBuilder();
            GetDBPassword(passwordBuilder);
            dbPassword = passwordBuilder.ToString();
            passwordBuilder.Clear();

            // Jet 4.0 provider string with the database password. Every ADOX Catalog.Create and
            // ADODB.Connection.Open in the table creators uses this same string.
            connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mDBFile + ";Jet OLEDB:Database password=" + dbPassword;
            mSQLiteConn = SQLiteHelper.CreateSQLiteConn("data source=" + mSQLiteDBFile);
            mSQLiteConnString = "data source=" + mSQLiteDBFile + ";password=" + dbPassword;


            mCallbacks = nemoObServer;

            // init is queued with postAction rather than called inline. Table creation therefore
            // happens on the handler's thread.
            mHandler = new Handler(THREAD_NAME);
            mHandler.postAction(() => { init(); });

        }
        /// <summary>
        /// Creates the two database files first, then every table. Each table creator opens
        /// desk.mdb through connectionString, so createAccessDb must come before them.
        /// createUtilityTable and createServerAddressTable write their seed rows right after
        /// creating their tables. When ReTryCount has already dropped below zero, the empty branch
        /// makes the whole call do nothing.
        /// </summary>
        private void init()
        {
            ReTryCount--;
            if (ReTryCount < 0)
            {
            }
            else
            {
                //data base
                createSQLiteDb(mSQLiteDBFile);
                // Uses the default ReCreate = true, so one failed attempt to create the .mdb is
                // retried once after a 200 ms pause.
                createAccessDb(mDBFile);
                //create table
                createVersionTable();
                createServerAddressTable();
                createUtilityTable();
                createUsersTable();
                
                createUserCallHistory(); 
                createUserScheduleTable();
                createAppSettingsTable();
                createContactsDataTable();
                createContactsGroupDataTable();
                createContactsVersionTable();

                createNemoRoomConfigTable();
                createPorxyTable();
                createCameraPresetTable();
                createCameraSettingTable();

                createCameraAutoSwitchTable();
                createAutoRecallTable();
                createServerRouteTable();
                createCommonStringTable(false);

                createAssistantPairTable();
                printMemoryUsage();

                //create contact version2.0
                createContactMemberTable();
                createContactDepartmentTable();
                createContactGroupTable();
                createContactRoomsTable();

                createQRScanloginConfigTable();
                createCustomerConfigTable();
            }
        }

        /// <summary>
        /// Hands ReInit to mHandler through sendAction, whereas the constructor used postAction.
        /// Both the deletion and the rebuild are therefore carried out by the handler.
        /// </summary>
        public void ReCreateDB()
        {
            mHandler.sendAction(() => { ReTryCount = 3; ReInit(); });
            
        }
        
        /// <summary>
        /// Deletes the .mdb, its backup and the SQLite file, then runs init to recreate them with
        /// fresh tables and seed rows. The rebuild only happens while ReTryCount still allows init
        /// to run.
        /// </summary>
        private void ReInit()
        {
            RestoreFactory_Priv();//删除文件，重新创建文件
            init();
        }
        /// <summary>
        /// Unlike ReCreateDB, this is not routed through mHandler. The deletion and rebuild run on
        /// the caller's own thread.
        /// </summary>
        public void ReCreateContactDB()
        {
            ReTryCount = 3;
            ReInitContactDB();
        }
        /// <summary>
        /// Rebuilds only the SQLite side: desk.mdb is not deleted. In the following init, the
        /// Access tables all pass IsTableExisting and are skipped.
        /// </summary>
        private void ReInitContactDB()
        {
            try
            {
                if (File.Exists(mSQLiteDBFile))
                {
                    File.Delete(mSQLiteDBFile);
                }


                // Recreates the SQLite file that was just deleted, along with any missing tables.
                // This counts against ReTryCount like every other init call.
                init();
                // Runs after init so that the common string table exists again. It stores "0"
                // under the "contactVersion" key.
                updateCommonStringInfo("contactVersion", "0", false);                
            }
            catch (Exception ex)
            {
                log.Error("---DB--- ReInitContactDB, ex:" + ex.ToString());
            }
        }
        /// <summary>
        /// Replaces the live .mdb with desk_back.mdb and consumes the backup. If no backup exists,
        /// or any step throws, it falls back to ReInit, which wipes all three files and rebuilds
        /// them.
        /// </summary>
        private void RestoreDB()
        {
            try
            {
                // The live file is deleted before the copy. A failure after this point leaves no
                // desk.mdb, and that failure is handled by the ReInit in the catch block.
                if (File.Exists(mDBFile))
                    File.Delete(mDBFile);
                

                if (File.Exists(mDBBackFile))
                {
                    // The copy does not overwrite, which is why the live file is removed first.
                    // The backup is deleted afterwards, so a second RestoreDB without a new BackDB
                    // reaches the ReInit branch.
                    File.Copy(mDBBackFile, mDBFile);
                    File.Delete(mDBBackFile);
                }
                else
                {
                    // No backup to restore from, so the local data is rebuilt from scratch.
                    ReInit();
                }
            }
            catch (Exception ex)
            {
                log.Error("RestoreDB, ex:" + ex.ToString());
                // Any error in deleting or copying also ends in a full reset. The SQLite file is
                // included, because ReInit deletes it as well.
                ReInit();
            }
        }

        /// <summary>
        /// Copies desk.mdb over desk_back.mdb when the live file exists. If it doesn't exist, the
        /// old backup is left in place.
        /// </summary>
        private void BackDB()
        {
            try
            {
                if (File.Exists(mDBFile))
                {
                    // File.Delete does not throw when the file is missing, so this step is
                    // harmless on the first backup. The copy that follows also passes overwrite =
                    // true.
                    File.Delete(mDBBackFile);
                    File.Copy(mDBFile, mDBBackFile, true);
                }
            }
            catch (Exception ex)
            {
                log.Error("BackDB, ex:" + ex.ToString());
            }
        }



        /// <summary>
        /// Runs the file deletion through mHandler but queues no init afterwards. The files stay
        /// absent until something calls init again.
        /// </summary>
        public void RestoreFactory()
        {
            mHandler.sendAction(() => {  RestoreFactory_Priv();   });
        }
        /// <summary>
        /// Deletes all three files, each only if it exists. A failure on one file, such as a locked
        /// .mdb, skips the deletions after it; the failure is logged and not rethrown.
        /// </summary>
        private void RestoreFactory_Priv()
        {
            try
            {
                if (File.Exists(mDBFile))
                    File.Delete(mDBFile);

                if (File.Exists(mDBBackFile))
                    File.Delete(mDBBackFile);

                if (File.Exists(mSQLiteDBFile))
                    File.Delete(mSQLiteDBFile);
            }
            catch(Exception ex)
            {
                log.Error("RestoreFactory, ex:" + ex.ToString());
            }
        }

        /// <summary>
        /// Stops the handler thread if it was created. Actions queued after this point are outside
        /// what the shown code handles.
        /// </summary>
        public void shutdown()
        {
            if (mHandler != null) mHandler.shutdown();
        }


        /// <summary>
        /// Creates the proxy table in desk.mdb if it is missing. The table has a single text
        /// column, "proxy", which is also its primary key. Once the table is created, the method
        /// stores a default DBProxyInfo in serialized form. An existing table is never touched.
        /// </summary>
        private void createPorxyTable()
        {
            try
            {
                // Creates desk.mdb again if it has gone missing since createAccessDb ran. A
                // failure here is logged, and the method continues to the table check.
                Catalog catalog = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                // Both the table creation and the seed row depend on this check. On later runs the
                // stored proxy value stays as it is.
                if (!IsTableExisting(proxyTableName))
                {
                    ADODB.Connection con = new ADODB.Connection();
                    con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    // The catalog needs an open ADODB connection to the .mdb before Tables.Append
                    // can add the new table to the file.
                    catalog.ActiveConnection = con;

                    ADOX.Table table = new ADOX.Table();
                    table.Name = proxyTableName;
                    ADOX.Column keyColumn = new ADOX.Column();
                    keyColumn.Name = "proxy";
                    keyColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    table.Columns.Append(keyColumn, keyColumn.Type, 0);
                    // The primary key is built on the proxy column, so the table can hold only one
                    // row for each distinct proxy string.
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, keyColumn, null, null);

                    catalog.Tables.Append(table);
                    con.Close();
                    // The default object is written through its ToString form. The two flags
                    // passed to updateProxyInfo_Priv are true and false.
                    DBProxyInfo info = new DBProxyInfo();
                    updateProxyInfo_Priv(info.ToString(), true, false);
                }
            }
            catch (Exception ex)
            {
                log.Error("create utility table failure: ex" + ex);
            }

        }
        /// <summary>
        /// Creates an empty SQLite file only when none exists. An existing file, including any data
        /// in it, is left untouched. Failures are only logged.
        /// </summary>
        private void createSQLiteDb(string filePath)
        {
            if (!File.Exists(filePath))
            {
                try
                {
                    System.Data.SQLite.SQLiteConnection.CreateFile(filePath);
                }
                catch (Exception ex)
                {
                    log.Error("create database exception: " + ex);
                }
            }
        }
        /// <summary>
        /// Creates the parent folder when needed and then the .mdb through ADOX. On an exception it
        /// waits 200 ms and calls itself with ReCreate flipped to false, which allows exactly one
        /// retry.
        /// </summary>
        private void createAccessDb(string filePath, bool ReCreate = true)
        {
            log.Info(string.Format("createAccessDb Db filePath:{0}", filePath));
            try
            {
                Catalog catalog = new Catalog();
                string directory = Path.GetDirectoryName(filePath);
                if (!File.Exists(filePath))
                {
                    // Catalog.Create needs the target folder to exist, so a missing appDataPath is
                    // created first.
                    if(!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                    catalog.Create(connectionString);
                }
            }
            catch (Exception ex)
            {
                log.Error("create database exception: " + ex);
                // The short pause gives the retry a chance when the first failure was temporary.
                System.Threading.Thread.Sleep(200);
                if(ReCreate)
                {
                    log.Info("reCreate datebase-----------");
                    // Passes false for ReCreate, so a second failure is only logged and the
                    // recursion ends there.
                    createAccessDb(filePath, !ReCreate);
                }
            }
        }

        /// <summary>
        /// Creates the version table with a single integer primary key column. Version 1 is written
        /// only when the table is created here, which leaves a stored version on an existing file
        /// unchanged.
        /// </summary>
        private void createVersionTable()
        {
            try
            {
                Catalog catalog = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(versionTableName))
                {
                    ADODB.Connection con = new ADODB.Connection();
                    con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catalog.ActiveConnection = con;

                    ADOX.Table table = new ADOX.Table();
                    table.Name = versionTableName;
                    ADOX.Column keyColumn = new ADOX.Column();
                    keyColumn.Name = "version";
                    keyColumn.Type = ADOX.DataTypeEnum.adInteger;
                    table.Columns.Append(keyColumn, keyColumn.Type, 0);
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, keyColumn, null, null);

                    catalog.Tables.Append(table);
                    con.Close();
                    // Runs only on a fresh table. Because of the primary key, the table holds at
                    // most one row per version number.
                    updateDBVersion(1);
                }
            }
            catch (Exception ex)
            {
                log.Error("create utility table failure: ex" + ex);
            }
        }
        /// <summary>
        /// Creates the server address table with one text "address" column as its key (Access takes
        /// no memo column as a key), then stores a default address record.
        /// </summary>
        private void createServerAddressTable()
        {
            try
            {
                Catalog catalog = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(serverAddressTableName))
                {
                    ADODB.Connection con = new ADODB.Connection();
                    con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catalog.ActiveConnection = con;

                    ADOX.Table table = new ADOX.Table();
                    table.Name = serverAddressTableName;
                    ADOX.Column keyColumn = new ADOX.Column();
                    keyColumn.Name = "address";
                    keyColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    table.Columns.Append(keyColumn, keyColumn.Type, 0);
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, keyColumn, null, null);

                    catalog.Tables.Append(table);
                    con.Close();

                    // Default record: empty server and display addresses, HTTP port 80, HTTPS port
                    // 443, and both domain flags off. It is written only once, when the table is
                    // new.
                    DBAddressInfo info = new DBAddressInfo();
                    info.mServerAddress = "";
                    info.mHttpPort = 80;
                    info.mHttpsPort = 443;
                    info.hadReplaceDomain = false;
                    info.mDisplayAddress = "";
                    info.isUserAssignDomain = false;
                    updateServerAddress_priv(info, true);
                }
            }
            catch (Exception ex)
            {
                log.Error("create utility table failure: ex" + ex);
            }
        }
        /// <summary>
        /// Creates the room configuration table, keyed by device serial number, with columns for
        /// device, network, proxy, display, audio and input settings. No default row is written.
        /// Columns are fixed at creation, so a file whose table already exists keeps the columns it
        /// was created with.
        /// </summary>
        private void createNemoRoomConfigTable()
        {
           

            try
            {
                Catalog catalog = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(nemoRoomConfigTableName))
                {
                    ADODB.Connection con = new ADODB.Connection();
                    con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catalog.ActiveConnection = con;

                    ADOX.Table table = new ADOX.Table();
                    table.Name = nemoRoomConfigTableName;
                    ADOX.Column keyColumn = new ADOX.Column();
                    keyColumn.Name = "SN";
                    keyColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    // The key column gets an explicit length of 150. Every other text column in
                    // this table passes 0 as its size.
                    keyColumn.DefinedSize = 150;
                    table.Columns.Append(keyColumn, keyColumn.Type, keyColumn.DefinedSize);
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, keyColumn, null, null);

                    // Columns are appended in a fixed order, and their names are used exactly as
                    // written, including spellings such as "mForwarPort" and "mSoftKeyboradOpen".
                    table.Columns.Append("swversion", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("hwversion", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("devicename", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("devicenumber", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("serverAddress", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("videoinputDev", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("audioinputDev", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("audiooutputDev", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("language", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("autoanswer", ADOX.DataTypeEnum.adInteger, 0);                  
                    table.Columns.Append("isdhcp", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("ipaddress", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("gateway", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("submask", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("dns1", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("dns2", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("volume", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("oobflag", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("cameraAutoSwitchFlag", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("dotDisturbIncall", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("feccClosed", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("Screenoffset_left", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("Screenoffset_top", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("Screenoffset_width", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("Screenoffset_height", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("layoutmode", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("layoutbasemode", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mIsProxySet", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mProxyDomain", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("mProxyPort", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mProxyAuthMode", ADOX.DataTypeEnum.adVarWChar, 0);
                    //UDP转发
                    table.Columns.Append("mIsUdpForwardSet", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mForwardDomain", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("mForwarPort", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mDVIorVGA", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("mMainWindowScreenIndex", ADOX.DataTypeEnum.adInteger, 0);
                    //触控
                    table.Columns.Append("mMEHardSupportTouch", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mSoftKeyboradOpen", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mStartupOnReboot", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mEnabledAEDumper", ADOX.DataTypeEnum.adBoolean, 0);

                    //镜像显示
                    table.Columns.Append("mLocalViewMirror", ADOX.DataTypeEnum.adBoolean, 0);

                    //节能睡眠和屏保
                    table.Columns.Append("mSysSleepTime", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mScreenSaversTime", ADOX.DataTypeEnum.adInteger, 0);

                    //4K测试
                    table.Columns.Append("mOpen4KTest", ADOX.DataTypeEnum.adBoolean, 0);

                    //配置视频输入输出
                    table.Columns.Append("mInput1ECEnable", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mInput1MusicEnable", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mInput2Open", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mInput2MusicEnable", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mInput2MixOutput", ADOX.DataTypeEnum.adBoolean, 0);
                   

                    //一键求助
                    table.Columns.Append("mCustomerExperienceNemo", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("mCustomerServiceNemo", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("mCustomerServicePhone", ADOX.DataTypeEnum.adVarWChar, 0);

                    //会议录制通知
                    table.Columns.Append("mRecordingNotify", ADOX.DataTypeEnum.adBoolean, 0);
                    //AP配置
                    table.Columns.Append("mAPPassword", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("mAPIsOpened", ADOX.DataTypeEnum.adBoolean, 0);
                    //SOCK5 代理
                    table.Columns.Append("mIsSocks5ProxySet", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mSock5ProxyDomain", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("mSock5ProxyPort", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mSock5Username", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("mSock5Password", ADOX.DataTypeEnum.adVarWChar, 0);


                    //增加仅显示主席人名在会摄像机下
                    table.Columns.Append("mOnlyShowChairman", ADOX.DataTypeEnum.adBoolean, 0);
                    //增加终端显示名称字体尺寸配置
                    table.Columns.Append("mDisplayNameSizeIndex", ADOX.DataTypeEnum.adInteger, 0);
                    //增加web服务端口和https端口
                    table.Columns.Append("mHttpPort", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mHttpsPort", ADOX.DataTypeEnum.adInteger, 0);

                    //可被呼叫配置
                    table.Columns.Append("mCanBeCalledIndex", ADOX.DataTypeEnum.adInteger, 0);

                    //外拉流时显示音频播放进度条
                    table.Columns.Append("mHdmiContentWithAudio", ADOX.DataTypeEnum.adBoolean, 0);                  


                    catalog.Tables.Append(table);
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error("create NemoRoomConfig table failure: ex" + ex);
            }
        }
        /// <summary>
        /// Creates the camera preset table with no seed rows. Each preset has pan, tilt and zoom
        /// positions and an image path, and is keyed by the text column "locationAndIndex", which
        /// has a length of 100.
        /// </summary>
        private void createCameraPresetTable()
        {            
            try
            {
                Catalog catalog = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(cameraPresetTableName))
                {
                    ADODB.Connection con = new ADODB.Connection();
                    con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catalog.ActiveConnection = con;

                    ADOX.Table table = new ADOX.Table();
                    table.Name = cameraPresetTableName;
                    ADOX.Column keyColumn = new ADOX.Column();
                    keyColumn.Name = "locationAndIndex";
                    keyColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    keyColumn.DefinedSize = 100;
                    table.Columns.Append(keyColumn, keyColumn.Type, keyColumn.DefinedSize);
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, keyColumn, null, null);

                    // "location" and "index" are also stored as separate columns next to the
                    // combined key.
                    table.Columns.Append("location", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("index", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("panPos", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("tiltPos", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("zoomPos", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("imagePath", ADOX.DataTypeEnum.adVarWChar, 0);
                    
                    catalog.Tables.Append(table);
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error("create CameraPreset table failure: ex" + ex);
            }
        }
        /// <summary>
        /// Creates the camera image settings table, keyed by "mCameraKeyId" with a length of 200.
        /// It holds integer picture settings and a vertical flip flag, and no default row is
        /// written.
        /// </summary>
        private void createCameraSettingTable()
        {
            try
            {
                
                Catalog catalog = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(cameraSettingTableName))
                {
                    ADODB.Connection con = new ADODB.Connection();
                    con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catalog.ActiveConnection = con;

                    ADOX.Table table = new ADOX.Table();
                    table.Name = cameraSettingTableName;
                    ADOX.Column keyColumn = new ADOX.Column();
                    keyColumn.Name = "mCameraKeyId";
                    keyColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    keyColumn.DefinedSize = 200;
                    table.Columns.Append(keyColumn, keyColumn.Type, keyColumn.DefinedSize);
                    // The key is registered under the column's own name, while the other tables
                    // use "FirstTablePrimaryKey" as the key name.
                    table.Keys.Append("mCameraKeyId", ADOX.KeyTypeEnum.adKeyPrimary, keyColumn, null, null);

                    table.Columns.Append("mSaturation", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mChroma", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mBrightness", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mContrast", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mAcutance", ADOX.DataTypeEnum.adInteger, 0);
                    table.Columns.Append("mFlipVertical", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("mBrightnessCap", ADOX.DataTypeEnum.adInteger, 0);
                   
                    catalog.Tables.Append(table);
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error("create CameraSetting table failure: ex" + ex);
            }
        }

        /// <summary>
        /// Creates a key/value table in which both "utilityKey" and "utilityValue" are text columns
        /// of length 50. Right after the table is created, updateNotificationFloor(0) writes the
        /// starting notification floor.
        /// </summary>
        private void createUtilityTable()
        {
            try
            {
                Catalog catalog = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(utilityTableName))
                {
                    ADODB.Connection con = new ADODB.Connection();
                    con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catalog.ActiveConnection = con;

                    ADOX.Table table = new ADOX.Table();
                    table.Name = utilityTableName;
                    ADOX.Column keyColumn = new ADOX.Column();
                    keyColumn.Name = "utilityKey";
                    keyColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    keyColumn.DefinedSize = 50;
                    table.Columns.Append(keyColumn, keyColumn.Type, keyColumn.DefinedSize);
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, keyColumn, null, null);

                    // Values are limited to 50 characters by this column definition, the same
                    // length as the key.
                    table.Columns.Append("utilityValue", ADOX.DataTypeEnum.adVarWChar, 50);  

                    catalog.Tables.Append(table);
                    con.Close();

                    // This runs only on the run that creates the table. Later runs keep whatever
                    // floor value is stored.
                    this.updateNotificationFloor(0);
                }
            }
            catch (Exception ex)
            {
                log.Error("create utility table failure: ex" + ex);
            }
        }



        /// <summary>
        /// Creates the users table keyed by "userID", which has a length of 50. It holds login
        /// options, the password, a date stored as text and an integer account type. No default row
        /// is written.
        /// </summary>
        private void createUsersTable()
        {
            try
            {
                Catalog catalog = new Catalog();
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }
                }

                if (!IsTableExisting(usersTableName))
                {
                    ADODB.Connection con = new ADODB.Connection();
                    con.Open(connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
                    catalog.ActiveConnection = con;

                    ADOX.Table table = new ADOX.Table();
                    table.Name = usersTableName;
                    ADOX.Column keyColumn = new ADOX.Column();
                    keyColumn.Name = "userID";
                    keyColumn.Type = ADOX.DataTypeEnum.adVarWChar;
                    keyColumn.DefinedSize = 50;
                    table.Columns.Append(keyColumn, keyColumn.Type, keyColumn.DefinedSize);
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, keyColumn, null, null);

                    // "storePassword" and "autoLogin" are Boolean flags.
                    table.Columns.Append("storePassword", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("password", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("autoLogin", ADOX.DataTypeEnum.adBoolean, 0);
                    table.Columns.Append("date", ADOX.DataTypeEnum.adVarWChar, 0);
                    table.Columns.Append("accountType", ADOX.DataTypeEnum.adInteger, 0);

                    catalog.Tables.Append(table);
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error("createUsersTable exception: " + ex);
            }
        }
    }
}
