/*
 * Declares the single contract through which callers read and write what the client keeps locally.
 * It is grouped by kind of record: network and server settings, enterprise and paged contact data,
 * camera presets and settings, login users, call records, schedules and assorted single values.
 * Most groups share one shape: an update that writes a record, a get that reads it back, and
 * delete or clear members that remove one record or all of that kind. Several writes take an
 * optional isDefault, waitDone or isRestoreOp flag, and a caller that omits it passes false.
 */
using System;
using System.Collections.Generic;
using VellaLix.Service.RestAPI.Contact;
using VellaLix.Service.Types;

namespace VellaLix.Module.DataCenter
{
    /// <summary>
    /// The local store as the service and the REST client see it. DatabaseMgr keeps it in the
    /// Access and SQLite files; FakeDatabase (APPSDK) keeps nothing. The four list/user queries
    /// without a return value answer through IDatabaseMgrCallbacks.
    /// </summary>
    public interface IDatabaseMgr
    {
        void ReCreateDB();
        void shutdown();
        void RestoreFactory();

        string getProxyInfo();
        void updateProxyInfo(string proxyStr, bool isDefault = false);

        List<string> getEntGroupConInfo(string groupId);
        void updateEntGroupConInfo(string groupId, List<string> userIds);
        void deleteEntGroupConInfo(string groupId, List<string> userIds);
        void clearAllEntGroupConInfo();

        /// <summary>
        /// The array overload answers several types at once in a dictionary of contact lists. The
        /// string overload below returns a single list.
        /// </summary>
        Dictionary<string, List<DBEnterpriseContactInfo>> getEntConInfo(string[] types);
        List<DBEnterpriseContactInfo> getEntConInfo(string type);
        /// <summary>
        /// Both updateEntConInfo and deleteEntConInfo come as a list form and a single-item form,
        /// so a batch and one record go through the same member name.
        /// </summary>
        void updateEntConInfo(List<DBEnterpriseContactInfo> contactList);
        void updateEntConInfo(DBEnterpriseContactInfo info);
        void deleteEntConInfo(List<string> Ids);
        void deleteEntConInfo(string Id);
        void clearAllEntConInfo();
        void clearAllEntConVer();

        void updateContactsVersion(EnterpriseContactVersion info);
        /// <summary>
        /// The version is read per user ID, as are the app settings below, while the update takes
        /// the whole version object.
        /// </summary>
        EnterpriseContactVersion getContactsVersion(string userID);

        void updateAppSettingsInfo(DBAppSettingsInfo appSettingInfo);
        DBAppSettingsInfo getAppSettingsInfo(string userID);

        void updateServerAddress(DBAddressInfo address, bool isDefault = false);
        DBAddressInfo getServerAddress();

        DBNemoRoomConfig getNemoRoomConfig();
        void updateNemoRoomConfig(DBNemoRoomConfig config, bool waitDone = false);

        void clearCameraPreset();
        /// <summary>
        /// A preset is addressed by a location string plus an int index. getCameraPresetDict
        /// returns presets nested the same way, with an outer string key and an inner int key.
        /// </summary>
        void delCameraPreSet(string location, int index);
        void updateCameraPreset(string location, int index, DBCameraPresetInfo config);
        Dictionary<string, Dictionary<int, DBCameraPresetInfo>> getCameraPresetDict();

        void clearAllCameraSetting();
        /// <summary>
        /// Unlike presets, parameter settings are addressed by one string KeyId and are read back
        /// as a flat list.
        /// </summary>
        void delCameraSetting(string KeyId);
        void updateCameraSetting(DBCameraParamSettingInfo config);
        List<DBCameraParamSettingInfo> getAllCameraSetting();

        void clearCameraAutoSwitchConfig();
        /// <summary>
        /// Auto-switch entries are addressed by location and micChannel, the same two-level shape
        /// that getCameraAutoSwitchDict returns.
        /// </summary>
        void delCameraAutoSwitch(string location, int micChannel);
        void updateCameraAutoSwitch(string location, int micChannel, DBCameraAutoSwitchInfo info);
        Dictionary<string, Dictionary<int, DBCameraAutoSwitchInfo>> getCameraAutoSwitchDict();

        /// <summary>Answers through IDatabaseMgrCallbacks.onDBGetLoginUserListResult.</summary>
        void getLoginUserList();
        /// <summary>
        /// Returns the login users to the caller directly instead of through the callback that
        /// getLoginUserList raises. Use it where code needs the list before going on.
        /// </summary>
        List<DBLoginUserInfo> getLoginUserListSync();
        void updateLoginUser(DBLoginUserInfo userInfo);
        void deleteLoginUser(string userID);
        void clearAllLoginUser();
        /// <summary>Answers through IDatabaseMgrCallbacks.onDBGetLoginUserResult.</summary>
        void getLoginUser(string userID);

        /// <summary>Answers through IDatabaseMgrCallbacks.onDBGetCallRecordInfoListResult.</summary>
        void getCallRecordInfoList(string userID);
        void updateCallRecordInfo(DBCallRecordInfo callInfo);
        void deleteCallRecordInfo(string recordID);
        void clearCallRecordInfoByUser(string userID);
        /// <summary>
        /// Call records can be cleared for one user or for all users; only the clear-all form takes
        /// the optional waitDone flag.
        /// </summary>
        void clearAllCallRecordInfo(bool waitDone = false);

        /// <summary>
        /// Answers synchronously as a bool, while listing schedules for a yearWeek goes through the
        /// callback.
        /// </summary>
        bool hasScheduleById(string id);
        /// <summary>Answers through IDatabaseMgrCallbacks.onDBScheduleInfoListResult.</summary>
        void getScheduleInfoList(string yearWeek);
        void updateScheduleInfo(DBScheduleInfo scheduleInfo);
        void deleteScheduleInfo(string id);

        void updateCustomerConfig(DBCustomerInfo info);
        string getCustomerConfig();

        void updateAutoRecallInfo(DBAutoRecallInfo info, bool isDefault = false);
        DBAutoRecallInfo getAutoRecallInfo();

        void updateServerRouteInfo(DBServerRouteConfig info, bool isDefault = false);
        void deleteServerRouteInfo();
        DBServerRouteConfig getServerRouteInfo();

        /// <summary>
        /// Reads and writes free string values by key, and both sides take the same optional
        /// isRestoreOp flag.
        /// </summary>
        void updateCommonStringInfo(string key, string value, bool isRestoreOp = false);
        string getCommonStringInfo(string key, bool isRestoreOp = false);

        void UpdateContactMembers(List<ContactMemberTable> infos);
        void UpdateContactDepartments(List<DepartmentTable> infos);
        void UpdateContactGroups(List<GroupTable> infos);
        void UpdateContactRooms(List<RoomTable> infos);
        string GetDepartmentsStringByUid(string uid);
        /// <summary>
        /// Paged reads of the contact list: dId and pageIndex default to 0, and the Ex form adds an
        /// orderFirst string ahead of them.
        /// </summary>
        List<ContactItemVo> GetContactMainListData(int dId = 0, int pageIndex = 0);
        List<ContactItemVo> GetContactMainListDataEx(string orderFirst, int dId = 0, int pageIndex = 0);
        void ClearCurContactPageResource();
        /// <summary>
        /// Search is paged too: here pageIndex must be given, and only pageNum has a default.
        /// </summary>
        List<ContactItemVo> GetContactPage4Search(string key, int pageIndex, int pageNum = 100);
        List<ContactItemVo> GetContactGroup();
        List<ContactItemVo> GetContactRooms();
        List<ContactItemVo> GetContactGroupMember(string groupId);
        void ResetAllContactDB();

        void updatePairDeviceAddr(string sAddr);
        string getPairDeviceAddr();

        string GetQRloginConfigr();
        void updateQRloginConfig(DBQRloginConfig config, bool isDefault = false);

        void UpdateEnterpriseDomain(DBEnterpriseDomain domain);
        DBEnterpriseDomain GetEnterpriseDomain();

        bool GetEnteringTone();
        void UpdateEnteringTone(bool flag);

        bool getUserFirstExperience(string userid);
        void AddUserFirstExperience(string userid);

        /// <summary>
        /// An auto-login entry is looked up by username and pwd together. The update-or-add takes
        /// the login start time and the login response as a string.
        /// </summary>
        UserLoginAutoInfo getUserAutoLoginInfo(string username, string pwd);
        void updateOrAddUserAutoLoginInfo(string username, string pwd, DateTime startTime, string loginResponseInfo);
        void DelteAllUserLoginAutoInfo();

        string getDbAnnotateInfo();
        void UpdateAnnotateInfo(string info, bool isDefault = false);
    }
}
