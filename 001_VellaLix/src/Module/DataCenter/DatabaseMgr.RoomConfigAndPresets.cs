/*
 * Reads and writes the device's single configuration row and its camera preset rows through OleDb.
 * Each public method hands its work to mHandler: the reads use sendAction and return what the
 * lambda stored, and the preset writes use postAction. Each _priv method opens its own connection.
 * Reading the configuration checks for columns that older tables may lack; when any is absent, it
 * drops and recreates the table and writes the values back through updateNemoRoomConfig_priv. A
 * camera preset write or read that throws is retried once after RestoreDB, and ReInit is called if
 * the retry fails too; a successful preset write ends with BackDB.
 */
using System;
using log4net;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Linq;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;

namespace VellaLix.Module.DataCenter
{
    partial class DatabaseMgr : IDatabaseMgr
    {
        /// <summary>
        /// Upserts the configuration row keyed by serial number: IsEntryExisting decides between an
        /// UPDATE of every column and an INSERT of a new row. Errors never reach the caller, since
        /// a zero row count and any exception are only logged. clearCallRecord matters only on the
        /// insert path, where it is handed to clearNemoRoomConfig_priv; getNemoRoomConfig_Priv
        /// passes false when it writes back after a rebuild.
        /// </summary>
        private void updateNemoRoomConfig_priv(
            DBNemoRoomConfig config,
            bool clearCallRecord = true)
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = nemoRoomConfigTableName;
                string strCmd = "";
                string serialNumber = config.mSerialNumber;
                // The existence check runs before this method's own connection is opened, so the
                // choice of statement rests on the table state at that moment.
                bool isExist = IsEntryExisting(tableName, "SN", config.mSerialNumber);
                if (isExist)
                {
                    // The serial number is not reassigned by the UPDATE; it only selects the row
                    // through the WHERE clause, which makes @key the last placeholder in this
                    // statement.
                    strCmd = "update " + tableName + " set "
                        + "[swversion]=@swversion,"
                        + "[hwversion]=@hwversion,"
                        + "[devicename]=@devicename,"
                        + "[devicenumber]=@devicenumber,"
                        + "[serverAddress]=@serverAddress,"
                        + "[videoinputDev]=@videoinputDev,"
                        + "[audioinputDev]=@audioinputDev,"
                        + "[audiooutputDev]=@audiooutputDev,"
                        + "[language]=@language,"
                        + "[autoanswer]=@autoanswer,"
                        + "[isdhcp]=@isdhcp,"
                        + "[ipaddress]=@ipaddress,"
                        + "[gateway]=@gateway,"
                        + "[submask]=@submask,"
                        + "[dns1]=@dns1,"
                        + "[dns2]=@dns2,"
                        + "[volume]=@volume,"
                        + "[oobflag]=@oobflag,"
                        + "[cameraAutoSwitchFlag]=@cameraAutoSwitchFlag,"
                        + "[dotDisturbIncall]=@dotDisturbIncall,"
                        + "[feccClosed]=@feccClosed,"
                        + "[Screenoffset_left]=@Screenoffset_left,"
                        + "[Screenoffset_top]=@Screenoffset_top,"
                        + "[Screenoffset_width]=@Screenoffset_width,"
                        + "[Screenoffset_height]=@Screenoffset_height,"
                        + "[layoutmode]=@layoutmode,"
                        + "[layoutbasemode]=@layoutbasemode,"
                        + "[mIsProxySet]=@mIsProxySet,"
                        + "[mProxyDomain]=@mProxyDomain,"
                        + "[mProxyPort]=@mProxyPort,"
                        + "[mProxyAuthMode]=@mProxyAuthMode,"
                        + "[mIsUdpForwardSet]=@mIsUdpForwardSet,"
                        + "[mForwardDomain]=@mForwardDomain,"
                        + "[mForwarPort]=@mForwarPort,"
                        + "[mDVIorVGA]=@mDVIorVGA,"
                        + "[mMainWindowScreenIndex]=@mMainWindowScreenIndex,"
                        + "[mMEHardSupportTouch]=@mMEHardSupportTouch,"
                        + "[mSoftKeyboradOpen]=@mSoftKeyboradOpen,"
                        + "[mStartupOnReboot]=@mStartupOnReboot,"
                        + "[mEnabledAEDumper]=@mEnabledAEDumper,"
                        + "[mLocalViewMirror]=@mLocalViewMirror,"
                        + "[mSysSleepTime]=@mSysSleepTime,"
                        + "[mScreenSaversTime]=@mScreenSaversTime,"
                        + "[mOpen4KTest]=@mOpen4KTest,"
                        + "[mInput1ECEnable]=@mInput1ECEnable,"
                        + "[mInput1MusicEnable]=@mInput1MusicEnable,"
                        + "[mInput2Open]=@mInput2Open,"
                        + "[mInput2MusicEnable]=@mInput2MusicEnable,"
                        + "[mInput2MixOutput]=@mInput2MixOutput,"
                        + "[mCustomerExperienceNemo]=@mCustomerExperienceNemo,"
                        + "[mCustomerServiceNemo]=@mCustomerServiceNemo,"
                        + "[mCustomerServicePhone]=@mCustomerServicePhone,"
                        + "[mRecordingNotify]=@mRecordingNotify,"
                        + "[mAPPassword]=@mAPPassword,"
                        + "[mAPIsOpened]=@mAPIsOpened,"
                        + "[mIsSocks5ProxySet]=@mIsSocks5ProxySet,"
                        + "[mSock5ProxyDomain]=@mSock5ProxyDomain,"
                        + "[mSock5ProxyPort]=@mSock5ProxyPort,"
                        + "[mSock5Username]=@mSock5Username,"
                        + "[mSock5Password]=@mSock5Password,"
                        + "[mOnlyShowChairman]=@mOnlyShowChairman,"
                        + "[mDisplayNameSizeIndex]=@mDisplayNameSizeIndex,"
                        + "[mCanBeCalledIndex]=@mCanBeCalledIndex,"
                        + "[mHdmiContentWithAudio]=@mHdmiContentWithAudio,"
                        + "[mHttpPort]=@mHttpPort,"
                        + "[mHttpsPort]=@mHttpsPort"
                        + " where SN=@key";
                }
                else
                {
                    // Only reached when no row carries this serial number, and it runs before the
                    // insert. getNemoRoomConfig_Priv reads only the first row of the table, so
                    // which row comes first matters to every later read.
                    clearNemoRoomConfig_priv(clearCallRecord);
                    // In the INSERT the key is the first column, [SN], so @key is the first
                    // placeholder here.
                    strCmd = "insert into " + tableName +
                        " ([SN], [swversion], [hwversion], [devicename], [devicenumber], [serverAddress], [videoinputDev], [audioinputDev], [audiooutputDev], [language], [autoanswer], [isdhcp], [ipaddress], [gateway], [submask], [dns1], [dns2], [volume], [oobflag], [cameraAutoSwitchFlag], [dotDisturbIncall], [feccClosed], [Screenoffset_left], [Screenoffset_top], [Screenoffset_width], [Screenoffset_height],[layoutmode],[layoutbasemode],[mIsProxySet],[mProxyDomain],[mProxyPort],[mProxyAuthMode],[mIsUdpForwardSet],[mForwardDomain],[mForwarPort],[mDVIorVGA],[mMainWindowScreenIndex],[mMEHardSupportTouch],[mSoftKeyboradOpen],[mStartupOnReboot],[mEnabledAEDumper],[mLocalViewMirror],[mSysSleepTime],[mScreenSaversTime],[mOpen4KTest],[mInput1ECEnable],[mInput1MusicEnable],[mInput2Open],[mInput2MusicEnable],[mInput2MixOutput],[mCustomerExperienceNemo],[mCustomerServiceNemo],[mCustomerServicePhone],[mRecordingNotify],[mAPPassword],[mAPIsOpened],[mIsSocks5ProxySet],[mSock5ProxyDomain],[mSock5ProxyPort],[mSock5Username],[mSock5Password],[mOnlyShowChairman],[mDisplayNameSizeIndex],[mCanBeCalledIndex],[mHdmiContentWithAudio],[mHttpPort],[mHttpsPort])" +
                        " values (@key,@swversion,@hwversion,@devicename,@devicenumber,@serverAddress,@videoinputDev,@audioinputDev,@audiooutputDev,@language,@autoanswer, @isdhcp,@ipaddress,@gateway,@submask,@dns1,@dns2,@volume,@oobflag,@cameraAutoSwitchFlag,@dotDisturbIncall,@feccClosed,@Screenoffset_left,@Screenoffset_top,@Screenoffset_width,@Screenoffset_height,@layoutmode,@layoutbasemode,@mIsProxySet,@mProxyDomain,@mProxyPort,@mProxyAuthMode,@mIsUdpForwardSet,@mForwardDomain,@mForwarPort,@mDVIorVGA,@mMainWindowScreenIndex,@mMEHardSupportTouch,@mSoftKeyboradOpen,@mStartupOnReboot,@mEnabledAEDumper,@mLocalViewMirror,@mSysSleepTime,@mScreenSaversTime,@mOpen4KTest,@mInput1ECEnable,@mInput1MusicEnable,@mInput2Open,@mInput2MusicEnable,@mInput2MixOutput,@mCustomerExperienceNemo,@mCustomerServiceNemo,@mCustomerServicePhone,@mRecordingNotify,@mAPPassword,@mAPIsOpened,@mIsSocks5ProxySet,@mSock5ProxyDomain,@mSock5ProxyPort,@mSock5Username,@mSock5Password,@mOnlyShowChairman,@mDisplayNameSizeIndex,@mCanBeCalledIndex,@mHdmiContentWithAudio,@mHttpPort,@mHttpsPort)";
                }
                // The connection is opened only after every parameter is bound, just before
                // execution.
                conn = new OleDbConnection(connectionString);
                OleDbCommand cmd = new OleDbCommand(strCmd, conn);

                // OleDb binds parameters by position, not by their @ names, so the order of the
                // AddWithValue calls must follow the order of placeholders in strCmd. That is why
                // @key is added here for the INSERT and again at the end for the UPDATE.
                if (!isExist)
                {
                    cmd.Parameters.AddWithValue("@key", serialNumber);
                }
                cmd.Parameters.AddWithValue("@swversion", config.mSwVersion);
                cmd.Parameters.AddWithValue("@hwversion", config.mHwVersion);
                cmd.Parameters.AddWithValue("@devicename", config.mDeviceName);
                cmd.Parameters.AddWithValue("@devicenumber", config.mDeviceNumber);
                cmd.Parameters.AddWithValue("@serverAddress", config.mServerAddress);
                cmd.Parameters.AddWithValue("@videoinputDev", config.mVideoInputDev);
                cmd.Parameters.AddWithValue("@audioinputDev", config.mAudioInputDev);
                cmd.Parameters.AddWithValue("@audiooutputDev", config.mAudioOutputDev);
                cmd.Parameters.AddWithValue("@language", config.mLanguage);
                cmd.Parameters.AddWithValue("@autoanswer", config.mAutoAnswer);
                cmd.Parameters.AddWithValue("@isdhcp", config.mIsDhcp);
                cmd.Parameters.AddWithValue("@ipaddress", config.mIpAddress);
                cmd.Parameters.AddWithValue("@gateway", config.mGateway);
                cmd.Parameters.AddWithValue("@submask", config.mSubMask);
                cmd.Parameters.AddWithValue("@dns1", config.mDns1);
                cmd.Parameters.AddWithValue("@dns2", config.mDns2);
                cmd.Parameters.AddWithValue("@volume", config.mVolmueValue);
                cmd.Parameters.AddWithValue("@oobflag", config.mOOBFlag);
                cmd.Parameters.AddWithValue("@cameraAutoSwitchFlag", config.mCameraAutoSwitchFlag);
                cmd.Parameters.AddWithValue("@dotDisturbIncall", config.mDotDisturbIncall);
                // The feccClosed column is filled from mFeccControlOpened as it stands, and the
                // read path copies that column back into the same field.
                cmd.Parameters.AddWithValue("@feccClosed", config.mFeccControlOpened);
                cmd.Parameters.AddWithValue("@Screenoffset_left", config.mScreenoffset_left);
                cmd.Parameters.AddWithValue("@Screenoffset_top", config.mScreenoffset_top);
                cmd.Parameters.AddWithValue("@Screenoffset_width", config.mScreenoffset_width);
                cmd.Parameters.AddWithValue("@Screenoffset_height", config.mScreenoffset_height);
                cmd.Parameters.AddWithValue("@layoutmode", config.mLayoutmodeCount);
                cmd.Parameters.AddWithValue("@layoutbasemode", config.mLayoutBaseMode);

                // Proxy and UDP-forward values form one group: the reader checks only for
                // mIsProxySet and then reads all seven columns.
                cmd.Parameters.AddWithValue("@mIsProxySet", config.mIsProxySet);
                cmd.Parameters.AddWithValue("@mProxyDomain", config.mProxyDomain);
                cmd.Parameters.AddWithValue("@mProxyPort", config.mProxyPort);
                cmd.Parameters.AddWithValue("@mProxyAuthMode", config.mProxyAuthMode);
                cmd.Parameters.AddWithValue("@mIsUdpForwardSet", config.mIsUdpForwardSet);
                cmd.Parameters.AddWithValue("@mForwardDomain", config.mForwardDomain);
                cmd.Parameters.AddWithValue("@mForwarPort", config.mForwarPort);

                cmd.Parameters.AddWithValue("@mDVIorVGA", config.mDVIorVGA);
                cmd.Parameters.AddWithValue("@mMainWindowScreenIndex", config.mMainWindowScreenIndex);
                cmd.Parameters.AddWithValue("@mMEHardSupportTouch", config.mMEHardSupportTouch);
                cmd.Parameters.AddWithValue("@mSoftKeyboradOpen", config.mSoftKeyboradOpen);
                cmd.Parameters.AddWithValue("@mStartupOnReboot", config.mStartupOnReboot);
                
                cmd.Parameters.AddWithValue("@mEnabledAEDumper", config.mEnabledAEDumper);
                cmd.Parameters.AddWithValue("@mLocalViewMirror", config.mLocalViewMirror);
                cmd.Parameters.AddWithValue("@mSysSleepTime", config.mSysSleepTime);
                cmd.Parameters.AddWithValue("@mScreenSaversTime", config.mScreenSaversTime);
                cmd.Parameters.AddWithValue("@mOpen4KTest", config.mOpen4KTest);

                cmd.Parameters.AddWithValue("@mInput1ECEnable", config.mInput1ECEnable);
                cmd.Parameters.AddWithValue("@mInput1MusicEnable", config.mInput1MusicEnable);
                cmd.Parameters.AddWithValue("@mInput2Open", config.mInput2Open);
                cmd.Parameters.AddWithValue("@mInput2MusicEnable", config.mInput2MusicEnable);
                cmd.Parameters.AddWithValue("@mInput2MixOutput", config.mInput2MixOutput);

                cmd.Parameters.AddWithValue("@mCustomerExperienceNemo", config.mCustomerExperienceNemo);
                cmd.Parameters.AddWithValue("@mCustomerServiceNemo", config.mCustomerServiceNemo);
                cmd.Parameters.AddWithValue("@mCustomerServicePhone", config.mCustomerServicePhone);
                cmd.Parameters.AddWithValue("@mRecordingNotify", config.mRecordingNotify);
                cmd.Parameters.AddWithValue("@mAPPassword", config.mAPPassword);
                cmd.Parameters.AddWithValue("@mAPIsOpened", config.mAPIsOpened); 
                cmd.Parameters.AddWithValue("@mIsSocks5ProxySet", config.mIsSocks5ProxySet);
                cmd.Parameters.AddWithValue("@mSock5ProxyDomain", config.mSock5ProxyDomain);
                cmd.Parameters.AddWithValue("@mSock5ProxyPort", config.mSock5ProxyPort);
                cmd.Parameters.AddWithValue("@mSock5Username", config.mSock5Username);
                cmd.Parameters.AddWithValue("@mSock5Password", config.mSock5Password); 
                cmd.Parameters.AddWithValue("@mOnlyShowChairman", config.mOnlyShowChairman);
                cmd.Parameters.AddWithValue("@mDisplayNameSizeIndex", config.mDisplayNameSizeIndex);
                cmd.Parameters.AddWithValue("@mCanBeCalledIndex", config.mCanBeCalledIndex);                

                cmd.Parameters.AddWithValue("@mHdmiContentWithAudio", config.mHdmiContentWithAudio);
                cmd.Parameters.AddWithValue("@mHttpPort", config.mHttpPort);
                cmd.Parameters.AddWithValue("@mHttpsPort", config.mHttpsPort);
                // For the UPDATE the key fills the WHERE placeholder, the last one in the
                // statement.
                if (isExist)
                {
                    cmd.Parameters.AddWithValue("@key", serialNumber);
                }
                
                conn.Open();
                // ExecuteNonQuery returns the number of affected rows; 0 means the UPDATE matched
                // no SN or the INSERT added nothing, and that is logged but not retried.
                int ret = cmd.ExecuteNonQuery();
                if (ret <= 0)
                {
                    log.Error("add/update user(" + serialNumber + ") failure");
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                // Every failure ends here, including a failed Open. The method returns nothing, so
                // callers cannot tell a lost write from a saved one.
                log.Error("update user exception: " + ex);
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Runs the read through mHandler.sendAction and returns what the lambda stored in
        /// retConfig. That is null when the table is empty or the read fails.
        /// </summary>
        public DBNemoRoomConfig getNemoRoomConfig()
        {
            DBNemoRoomConfig retConfig = null;

            mHandler.sendAction(() =>
            {
                retConfig = getNemoRoomConfig_Priv();
            });

            return retConfig;
        }

        /// <summary>
        /// Builds a DBNemoRoomConfig from the first row of the config table. Columns that every
        /// table has are cast directly, so a missing one or a DBNull value throws and the method
        /// returns null. The other columns are read only if present, and each absent one sets
        /// needUpdate, which triggers the rebuild below.
        /// </summary>
        private DBNemoRoomConfig getNemoRoomConfig_Priv()
        {
            try
            {
                // select * makes the column set reflect whatever schema the stored table has, and
                // the Contains checks below depend on that.
                string sql = "select * from " + nemoRoomConfigTableName;
                OleDbConnection conn = new OleDbConnection(connectionString);
                OleDbDataAdapter adp = new OleDbDataAdapter(sql, conn);
                DataSet ds = new DataSet();
                // Fill opens the connection itself when it is closed and closes it again
                // afterwards, so the Close that follows finds no open connection.
                adp.Fill(ds, nemoRoomConfigTableName);
                conn.Close();
                // An empty table falls through to return null; no default config is made here.
                if (ds.Tables[nemoRoomConfigTableName].Rows.Count > 0)
                {
                    // Only the first row is used; any further rows are ignored.
                    DataRow row = ds.Tables[nemoRoomConfigTableName].Rows[0];
                    DBNemoRoomConfig info = new DBNemoRoomConfig();
                    bool needUpdate = false;
                    try
                    {
                        // The direct casts need the stored types to match exactly: text for
                        // string, a 32-bit integer for int, a boolean for bool. A mismatch raises
                        // InvalidCastException, which the catch below turns into a null result.
                        info.mSerialNumber = (string)row["SN"];
                        info.mSwVersion = (string)row["swversion"];
                        info.mHwVersion = (string)row["hwversion"];
                        info.mDeviceName = (string)row["devicename"];
                        info.mDeviceNumber = (string)row["devicenumber"];
                        info.mServerAddress = (string)row["serverAddress"];
                        info.mVideoInputDev = (string)row["videoinputDev"];
                        info.mAudioInputDev = (string)row["audioinputDev"];
                        info.mAudioOutputDev = (string)row["audiooutputDev"];
                        info.mLanguage = (string)row["language"];
                        info.mAutoAnswer = (int)row["autoanswer"]; 
                        info.mIsDhcp = (bool)row["isdhcp"];
                        info.mIpAddress = (string)row["ipaddress"];
                        info.mGateway = (string)row["gateway"];
                        info.mSubMask = (int)row["submask"];
                        info.mDns1 = (string)row["dns1"];
                        info.mDns2 = (string)row["dns2"];
                        info.mVolmueValue = (int)row["volume"];
                        info.mOOBFlag = (bool)row["oobflag"];
                        // From here each check guards one column or a group of columns. When a
                        // column is absent, its field keeps the value new DBNemoRoomConfig() gave
                        // it and needUpdate is set.
                        if (row.Table.Columns.Contains("cameraAutoSwitchFlag"))
                        {
                            info.mCameraAutoSwitchFlag = (int)row["cameraAutoSwitchFlag"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("dotDisturbIncall"))
                        {
                            info.mDotDisturbIncall = (bool)row["dotDisturbIncall"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("feccClosed"))
                        {
                            info.mFeccControlOpened = (bool)row["feccClosed"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        
                        if (row.Table.Columns.Contains("Screenoffset_left"))
                        {
                            info.mScreenoffset_left = (int)row["Screenoffset_left"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("Screenoffset_top"))
                        {
                            info.mScreenoffset_top = (int)row["Screenoffset_top"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("Screenoffset_width"))
                        {
                            info.mScreenoffset_width = (int)row["Screenoffset_width"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("Screenoffset_height"))
                        {
                            info.mScreenoffset_height = (int)row["Screenoffset_height"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("layoutmode"))
                        {
                            info.mLayoutmodeCount = (string)row["layoutmode"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("layoutbasemode"))
                        {
                            info.mLayoutBaseMode = (int)row["layoutbasemode"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        // Only mIsProxySet is tested, and the six columns after it are read on the
                        // assumption that they exist with it. If one of them is missing, the
                        // DataRow indexer throws and the whole read returns null.
                        if (row.Table.Columns.Contains("mIsProxySet"))
                        {
                            info.mIsProxySet = (bool)row["mIsProxySet"];
                            info.mProxyDomain = (string)row["mProxyDomain"];
                            info.mProxyPort = (int)row["mProxyPort"];
                            info.mProxyAuthMode = (string)row["mProxyAuthMode"];
                            info.mIsUdpForwardSet = (bool)row["mIsUdpForwardSet"]; 
                            info.mForwardDomain = (string)row["mForwardDomain"];
                            info.mForwarPort = (int)row["mForwarPort"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mDVIorVGA"))
                        {
                            info.mDVIorVGA = (string)row["mDVIorVGA"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        // mMainWindowScreenIndex stands for a group of four columns; the touch,
                        // soft keyboard and startup flags are read only with it.
                        if (row.Table.Columns.Contains("mMainWindowScreenIndex"))
                        {
                            info.mMainWindowScreenIndex = (int)row["mMainWindowScreenIndex"];
                            info.mMEHardSupportTouch = (bool)row["mMEHardSupportTouch"];
                            info.mSoftKeyboradOpen = (bool)row["mSoftKeyboradOpen"];
                            info.mStartupOnReboot = (bool)row["mStartupOnReboot"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mEnabledAEDumper"))
                        {
                            info.mEnabledAEDumper = (bool)row["mEnabledAEDumper"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mLocalViewMirror"))
                        {
                            info.mLocalViewMirror = (bool)row["mLocalViewMirror"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        // mScreenSaversTime is read whenever mSysSleepTime exists, without a check
                        // of its own.
                        if (row.Table.Columns.Contains("mSysSleepTime"))
                        {
                            info.mSysSleepTime = (int)row["mSysSleepTime"];
                            info.mScreenSaversTime = (int)row["mScreenSaversTime"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mOpen4KTest"))
                        {
                            info.mOpen4KTest = (bool)row["mOpen4KTest"];
                        }
                        else
                        {
                            needUpdate = true;
                        }

                        // The five input flags form one group, checked only through
                        // mInput1ECEnable.
                        if (row.Table.Columns.Contains("mInput1ECEnable"))
                        {
                            info.mInput1ECEnable = (bool)row["mInput1ECEnable"];
                            info.mInput1MusicEnable = (bool)row["mInput1MusicEnable"];
                            info.mInput2Open = (bool)row["mInput2Open"];
                            info.mInput2MusicEnable = (bool)row["mInput2MusicEnable"];
                            info.mInput2MixOutput = (bool)row["mInput2MixOutput"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mCustomerExperienceNemo"))
                        {
                            info.mCustomerExperienceNemo = (string)row["mCustomerExperienceNemo"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        // mCustomerServicePhone is read only together with mCustomerServiceNemo.
                        if (row.Table.Columns.Contains("mCustomerServiceNemo"))
                        {
                            info.mCustomerServiceNemo = (string)row["mCustomerServiceNemo"];
                            info.mCustomerServicePhone = (string)row["mCustomerServicePhone"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mRecordingNotify"))
                        {
                            info.mRecordingNotify = (bool)row["mRecordingNotify"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        // mAPPassword stands for seven columns: the access point values and all
                        // the SOCKS5 proxy values.
                        if (row.Table.Columns.Contains("mAPPassword"))
                        {
                            info.mAPPassword = (string)row["mAPPassword"];
                            info.mAPIsOpened = (bool)row["mAPIsOpened"];
                            info.mIsSocks5ProxySet = (bool)row["mIsSocks5ProxySet"];
                            info.mSock5ProxyDomain = (string)row["mSock5ProxyDomain"];
                            info.mSock5ProxyPort = (int)row["mSock5ProxyPort"];
                            info.mSock5Username = (string)row["mSock5Username"];
                            info.mSock5Password = (string)row["mSock5Password"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mOnlyShowChairman"))
                        {
                            info.mOnlyShowChairman = (bool)row["mOnlyShowChairman"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mDisplayNameSizeIndex"))
                        {
                            info.mDisplayNameSizeIndex = (int)row["mDisplayNameSizeIndex"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mCanBeCalledIndex"))
                        {
                            info.mCanBeCalledIndex = (int)row["mCanBeCalledIndex"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        if (row.Table.Columns.Contains("mHdmiContentWithAudio"))
                        {
                            info.mHdmiContentWithAudio = (bool)row["mHdmiContentWithAudio"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        // mHttpsPort has no check of its own and is read together with mHttpPort.
                        if (row.Table.Columns.Contains("mHttpPort"))
                        {
                            info.mHttpPort = (int)row["mHttpPort"];
                            info.mHttpsPort = (int)row["mHttpsPort"];
                        }
                        else
                        {
                            needUpdate = true;
                        }
                        // Example: a table made before mHttpPort existed leaves mHttpPort and
                        // mHttpsPort at their defaults and sets needUpdate. The table is then
                        // dropped, recreated with the current columns and refilled from info, so
                        // the next read finds every column. info is complete before the drop, and
                        // that order is what keeps the values already read from being lost.
                        if (needUpdate)
                        {
                            delTableByTableName(nemoRoomConfigTableName);
                            createNemoRoomConfigTable();
                            updateNemoRoomConfig_priv(info, false);
                        }
                        // info is returned even if the write-back failed, because
                        // updateNemoRoomConfig_priv logs its errors instead of throwing them.
                        return info;
                    }
                    catch (Exception ex)
                    {
                        // A cast error or a missing grouped column lands here, as does an
                        // exception from the drop or the re-create; the method then returns null.
                        log.Error("fill DBNemoRoomConfig error: " + ex);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("DBNemoRoomConfig error: " + e);
            }
            return null;
        } 

        /// <summary>
        /// Queues the delete with postAction and returns at once, without waiting for the result or
        /// reporting it.
        /// </summary>
        public void clearCameraPreset()
        {
            mHandler.postAction(() =>
            {
                clearCameraPreset_priv();
            });
        }

        /// <summary>
        /// Deletes every camera preset row. The second Close after the catch covers an exception
        /// thrown after Open; Close on a connection that is already closed does not throw, so the
        /// success path may close twice.
        /// </summary>
        private void clearCameraPreset_priv()
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraPresetTableName;

                conn = new OleDbConnection(connectionString);
                conn.Open();
                string strCmd = "delete from " + tableName;
                OleDbCommand cmd = new OleDbCommand(strCmd, conn);

                int ret = cmd.ExecuteNonQuery();
                // A count of zero is logged as a failure even when the table was simply empty
                // already.
                if (ret <= 0)
                {
                    log.Error("clear cameraPresetTable failure");
                }
                conn.Close();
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

        /// <summary>
        /// An index of -1 is a sentinel that selects every preset stored for the location.
        /// </summary>
        public void delCameraPreSet(string location, int index)
        {
            mHandler.postAction(() =>
            {
                delCameraPreset_priv(location, index);
            });
        }

        private void delCameraPreset_priv(string location, int index)
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraPresetTableName;

                conn = new OleDbConnection(connectionString);
                conn.Open();
                string strCmd = string.Empty;
                // Example: location "front" with index -1 deletes all rows whose location is
                // "front"; with index 2 it deletes only the row whose locationAndIndex is
                // "front-2".
                if (index == -1)
                {
                    strCmd = "delete from " + tableName + " where location=@location";
                }
                else
                {
                    strCmd = "delete from " + tableName + " where locationAndIndex=@key";
                }

                using (OleDbCommand cmd = new OleDbCommand(strCmd, conn))
                {
                    if (index == -1)
                    {
                        cmd.Parameters.AddWithValue("@location", location);
                    }
                    else
                    {
                        // The key is built the same way as in updateCameraPreset_priv, from the
                        // location, a hyphen and the index in decimal, so the two must change
                        // together.
                        cmd.Parameters.AddWithValue("@key", location + "-" + index.ToString());
                    }
                    // A count of zero means no matching preset, and it is only logged.
                    int ret = cmd.ExecuteNonQuery();
                    if (ret <= 0)
                    {
                        log.Error("delete cameraPreset (" + location + "," + index.ToString() + ") failure");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("delete cameraPreset exception: " + e);
            }
            if (conn != null)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Queues the upsert with postAction. The caller gets no result, and any failure leads to
        /// the restore-and-retry path inside updateCameraPreset_priv.
        /// </summary>
        public void updateCameraPreset(string location, int index, DBCameraPresetInfo config)
        {
            mHandler.postAction(() =>
            {
                updateCameraPreset_priv(location, index, config);
            });
        }

        /// <summary>
        /// Inserts or updates one preset row keyed by location and index. isRestoreOp is false on
        /// the first call and true on the single retry made after RestoreDB, so recursion stops
        /// after one level and a second failure calls ReInit instead.
        /// </summary>
        private void updateCameraPreset_priv(string location, int index, DBCameraPresetInfo config, bool isRestoreOp = false)
        {
            OleDbConnection conn = null;
            try
            {
                string tableName = cameraPresetTableName;
                string strCmd = "";
                // Example: location "front" with index 3 gives the key "front-3".
                string key = location + "-" + index.ToString();
                bool isExist = IsEntryExisting(tableName, "locationAndIndex", key);
                if (isExist)
                {
                    // The brackets keep column names such as index from being read as SQL
                    // keywords.
                    strCmd = "update " + tableName + " set "
                        + "[location]=@location,"
                        + "[index]=@index,"
                        + "[panPos]=@panPos,"
                        + "[tiltPos]=@tiltPos,"
                        + "[zoomPos]=@zoomPos,"
                        + "[imagePath]=@imagePath"
                        + " where locationAndIndex=@key";
                }
                else
                {
                    strCmd = "insert into " + tableName +
                        " ([locationAndIndex], [location], [index], [panPos], [tiltPos], [zoomPos], [imagePath])" +
                        " values (@key,@location,@index,@panPos,@tiltPos,@zoomPos,@imagePath)";
                }

                // conn is declared outside the try, which lets the catch close it.
                conn = new OleDbConnection(connectionString);
                using (OleDbCommand cmd = new OleDbCommand(strCmd, conn))
                {
                    // As in updateNemoRoomConfig_priv, positional binding puts @key first for the
                    // INSERT and last for the WHERE clause of the UPDATE.
                    if (!isExist)
                    {
                        cmd.Parameters.AddWithValue("@key", key);
                    }
                    cmd.Parameters.AddWithValue("@location", location);
                    cmd.Parameters.AddWithValue("@index", index);
                    cmd.Parameters.AddWithValue("@panPos", config.mCameraPanPos);
                    cmd.Parameters.AddWithValue("@tiltPos", config.mCameraTiltPos);
                    cmd.Parameters.AddWithValue("@zoomPos", config.mCameraZoomPos);
                    cmd.Parameters.AddWithValue("@imagePath", config.mCurPosImageCapturePath);
                    if (isExist)
                    {
                        cmd.Parameters.AddWithValue("@key", key);
                    }

                    conn.Open();
                    int ret = cmd.ExecuteNonQuery();
                    if (ret <= 0)
                    {
                        log.Error("add/update CameraPreset (" + key + ") failure");
                    }
                    conn.Close();
                }

                // BackDB runs only after the write has gone through. It sits inside the try, so if
                // it throws, the restore-and-retry path below runs as well.
                BackDB();
            }
            catch (Exception ex)
            {
                // The connection is closed first because the exception may have left it open, and
                // the retry opens a new one.
                if (conn != null) {conn.Close();}
                log.Error("update CameraPreset exception: " + ex);
                // Trace: the first call throws, RestoreDB runs and the method calls itself with
                // isRestoreOp true. The retry repeats the whole upsert, which becomes an update if
                // the restored table already holds the key. If the retry also throws, the else
                // branch calls ReInit and the preset is not written.
                if (!isRestoreOp)
                {
                    RestoreDB();
                    updateCameraPreset_priv(location, index, config, true);
                }
                else
                {
                    ReInit();
                }
            }
        }

        /// <summary>
        /// Returns the preset map built through mHandler.sendAction. The map is null when there are
        /// no presets or when the read failed even after a restore.
        /// </summary>
        public Dictionary<string, Dictionary<int, DBCameraPresetInfo>> getCameraPresetDict()
        {
            Dictionary<string, Dictionary<int, DBCameraPresetInfo>> PresetDict = null;

            mHandler.sendAction(() =>
            {
                PresetDict = getCameraPresetDict_Priv();
            });

            return PresetDict;
        }

        /// <summary>
        /// Groups all preset rows by location, then by index, into DBCameraPresetInfo objects.
        /// Example: rows (front,1), (front,2) and (rear,1) give {front: {1, 2}, rear: {1}}.
        /// isRestoreOp works as in updateCameraPreset_priv and allows one retry after RestoreDB.
        /// </summary>
        private Dictionary<string, Dictionary<int, DBCameraPresetInfo>> getCameraPresetDict_Priv(bool isRestoreOp = false)
        {
            Dictionary<string, Dictionary<int, DBCameraPresetInfo>> PresetDict = null;
            OleDbConnection conn = null;
            try
            {
                string sql = "select * from " + cameraPresetTableName;
                conn = new OleDbConnection(connectionString);
                OleDbDataAdapter adp = new OleDbDataAdapter(sql, conn);
                DataSet ds = new DataSet();
                adp.Fill(ds, cameraPresetTableName);
                conn.Close();
                // An empty table leaves PresetDict null rather than an empty dictionary, so
                // callers must handle null.
                if (ds.Tables[cameraPresetTableName].Rows.Count > 0)
                {
                    PresetDict = new Dictionary<string, Dictionary<int, DBCameraPresetInfo>>();
                    foreach (DataRow each in ds.Tables[cameraPresetTableName].Rows)
                    {
                        // Each row has its own try, so a bad row is logged and skipped while the
                        // rest still load. If a cast fails after the entry was added to the map,
                        // that entry stays with the values it had.
                        try
                        {
                            string location = (string)each["location"];
                            int index = (int)each["index"];
                            Dictionary<int, DBCameraPresetInfo> subdict = null;
                            if (PresetDict.ContainsKey(location))
                            {
                                subdict = PresetDict[location];
                            }
                            else
                            {
                                subdict = new Dictionary<int, DBCameraPresetInfo>();
                                PresetDict.Add(location, subdict);
                            }
                            DBCameraPresetInfo info = null;
                            // A repeated location and index reuse the same object, so the later
                            // row's values overwrite the earlier ones.
                            if (subdict.ContainsKey(index))
                            {
                                info = subdict[index];
                            }
                            else
                            {
                                info = new DBCameraPresetInfo();
                                subdict.Add(index, info);
                            }
                            info.mCameraPanPos = (int)each["panPos"];
                            info.mCameraTiltPos = (int)each["tiltPos"];
                            info.mCameraZoomPos = (int)each["zoomPos"];
                            info.mCurPosImageCapturePath = (string)each["imagePath"];
                        }
                        catch (Exception ex)
                        {
                            log.Error("fill DBCameraPresetInfo error: " + ex);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("getCameraPresetDict error: " + e);
                // On the first failure the database is restored, the read is repeated once and
                // that result is returned. A second failure calls ReInit and returns PresetDict,
                // which is still null when the failure came from Fill.
                if (!isRestoreOp)
                {
                    RestoreDB();
                    return getCameraPresetDict_Priv(true);
                }
                else {
                    ReInit();
                }
            }
            return PresetDict;
        }

        /// <summary>
        /// This goes through sendAction, the same call the getters use, while clearCameraPreset
        /// uses postAction; clearAllCameraSetting_Priv does the work.
        /// </summary>
        public void clearAllCameraSetting()
        {
            mHandler.sendAction(() =>
            {
                clearAllCameraSetting_Priv();
            });
        }
    }
}
