/*
 * Drives DatabaseMgr through IDatabaseMgr on a temp folder with a mocked INemoServiceObserver.
 * Tests write through the update methods and read back through synchronous getters. List queries
 * that answer through the observer are caught in TaskCompletionSources. Dispose shuts the store
 * down before deleting the folder, so each test starts from newly created files. The tests pin
 * down defaults, overwrites on the same key, which clears leave null and which leave empty
 * results, the upgrade of an older users table, and what ReCreateDB and RestoreFactory leave
 * behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Moq;
using VellaLix.Module.DataCenter;
using VellaLix.Service;
using VellaLix.Service.RestAPI.Contact;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;
using Xunit;

namespace VellaLix.Tests
{
    /// <summary>
    /// The local store as the service makes it: a DatabaseMgr on a fresh folder, reporting to the
    /// service's observer. Reads after queued writes see them, because the worker runs in order.
    /// </summary>
    public class DatabaseMgrTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance; xUnit builds one instance per test, so no two tests share
        /// database files.
        /// </summary>
        readonly string mFolder = Path.Combine(Path.GetTempPath(), "dbmgr-" + Guid.NewGuid().ToString("N"));
        readonly Mock<INemoServiceObserver> mObserver = new Mock<INemoServiceObserver>();
        readonly IDatabaseMgr mDb;

        public DatabaseMgrTests()
        {
            Directory.CreateDirectory(mFolder);
            mDb = new DatabaseMgr(mObserver.Object, mFolder);
        }

        public void Dispose()
        {
            // The store is shut down before its folder is deleted; an IOException, as from a file
            // still in use, is swallowed so cleanup cannot fail a test that passed.
            mDb.shutdown();
            try { Directory.Delete(mFolder, true); } catch (IOException) { }
        }

        static T WaitFor<T>(TaskCompletionSource<T> tcs)
        {
            // A callback that never comes fails here after ten seconds instead of hanging the run;
            // Result is read only from a completed task.
            Assert.True(tcs.Task.Wait(TimeSpan.FromSeconds(10)), "no callback");
            return tcs.Task.Result;
        }

        [Fact]
        public void BothStoresAreCreatedWithTheirDefaults()
        {
            // Defaults are in place on a fresh store: the proxy reads as the string form of a
            // default DBProxyInfo.
            Assert.Equal(new DBProxyInfo().ToString(), mDb.getProxyInfo());
            Assert.True(File.Exists(Path.Combine(mFolder, "desk.mdb")));
            Assert.True(File.Exists(Path.Combine(mFolder, "database.db")));
            // The contacts store starts queryable: an empty list, not null.
            Assert.Empty(mDb.GetContactGroup());
        }

        [Fact]
        public void ServerAddressAndProxyAreStored()
        {
            DBAddressInfo address = mDb.getServerAddress();
            Assert.Equal(80, address.mHttpPort);
            Assert.Equal(443, address.mHttpsPort);

            mDb.updateServerAddress(new DBAddressInfo { mServerAddress = "srv.test", mHttpPort = 8080, mHttpsPort = 8443 });
            // Assert.Equal relies on DBAddressInfo's own equality to cover the address and both
            // ports.
            Assert.Equal(new DBAddressInfo { mServerAddress = "srv.test", mHttpPort = 8080, mHttpsPort = 8443 }, mDb.getServerAddress());

            mDb.updateProxyInfo("{\"host\":\"proxy.test\"}");
            Assert.Equal("{\"host\":\"proxy.test\"}", mDb.getProxyInfo());
        }

        [Fact]
        public void RoomConfigIsReadBackUnchanged()
        {
            // No room config exists until one is stored, so the getter gives null rather than a
            // default.
            Assert.Null(mDb.getNemoRoomConfig());
            DBNemoRoomConfig config = new DBNemoRoomConfig
            {
                mSerialNumber = "SN1", mDeviceName = "Room", mLanguage = "en", mAutoAnswer = 2, mIsDhcp = false,
                mVolmueValue = 70, mIsProxySet = true, mProxyDomain = "p.test", mProxyPort = 8080, mDVIorVGA = "VGA",
                mInput2Open = true, mCustomerExperienceNemo = "exp", mCustomerServiceNemo = "svc",
                mCustomerServicePhone = "110", mRecordingNotify = false, mAPPassword = "ap", mSock5ProxyPort = 1080,
                mOnlyShowChairman = true, mDisplayNameSizeIndex = 3, mCanBeCalledIndex = 2,
                mHdmiContentWithAudio = true, mHttpPort = 81, mHttpsPort = 444,
            };
            // Stored first through the overload taking true, then through the one-argument
            // overload; both must read back equal by DBNemoRoomConfig's own Equal.
            mDb.updateNemoRoomConfig(config, true);
            Assert.True(config.Equal(mDb.getNemoRoomConfig()));

            // Reading back the new name shows that a second update replaces the stored config
            // instead of being ignored.
            config.mDeviceName = "Renamed";
            mDb.updateNemoRoomConfig(config);
            Assert.True(config.Equal(mDb.getNemoRoomConfig()));
        }

        [Fact]
        public void CustomerConfigIsStoredAsJson()
        {
            DBCustomerInfo info = new DBCustomerInfo { mCustomerTitle = "Acme", mMaxLayoutRow = 3 };
            mDb.updateCustomerConfig(info);
            // Kept and returned as JsonUtil's JSON string of the object, not as a DBCustomerInfo.
            Assert.Equal(JsonUtil.toJson(info), mDb.getCustomerConfig());
        }

        [Fact]
        public void CameraPresetsSettingsAndAutoSwitch()
        {
            // Presets nest by location, then by index: front holds indexes 1 and 2, rear holds
            // index 1.
            mDb.updateCameraPreset("front", 1, new DBCameraPresetInfo { mCameraPanPos = 10, mCurPosImageCapturePath = "a.png" });
            mDb.updateCameraPreset("front", 2, new DBCameraPresetInfo { mCameraTiltPos = 20, mCurPosImageCapturePath = "b.png" });
            mDb.updateCameraPreset("rear", 1, new DBCameraPresetInfo { mCameraZoomPos = 30, mCurPosImageCapturePath = "c.png" });
            Dictionary<string, Dictionary<int, DBCameraPresetInfo>> presets = mDb.getCameraPresetDict();
            Assert.Equal(new[] { 1, 2 }, presets["front"].Keys.OrderBy(k => k));
            Assert.Equal(20, presets["front"][2].mCameraTiltPos);
            Assert.Equal("c.png", presets["rear"][1].mCurPosImageCapturePath);
            // Index -1 removes every preset of front, leaving only rear.
            mDb.delCameraPreSet("front", -1);
            Assert.Equal(new[] { "rear" }, mDb.getCameraPresetDict().Keys);

            DBCameraParamSettingInfo setting = new DBCameraParamSettingInfo { mCameraKeyId = "cam1", mBrightness = 60, mFlipVertical = true, mBrightnessCap = 5 };
            mDb.updateCameraSetting(setting);
            setting.mContrast = 40;
            // Single shows that the second update for cam1 replaced its row instead of adding one.
            mDb.updateCameraSetting(setting);
            Assert.True(setting.Equals(mDb.getAllCameraSetting().Single()));
            mDb.delCameraSetting("cam1");
            // With the last setting deleted the getter returns null, not an empty list.
            Assert.Null(mDb.getAllCameraSetting());

            mDb.updateCameraAutoSwitch("mic", 1, new DBCameraAutoSwitchInfo { mCameraLocation = "front", mIsPrimaryCamera = true });
            DBCameraAutoSwitchInfo autoSwitch = mDb.getCameraAutoSwitchDict()["mic"][1];
            Assert.Equal("front", autoSwitch.mCameraLocation);
            Assert.True(autoSwitch.mIsPrimaryCamera);
            mDb.clearCameraAutoSwitchConfig();
            // A cleared auto-switch config also reads as null.
            Assert.Null(mDb.getCameraAutoSwitchDict());
        }

        [Fact]
        public void LoginUsersAreListedSyncAndThroughTheObserver()
        {
            var list = new TaskCompletionSource<List<DBLoginUserInfo>>();
            var one = new TaskCompletionSource<DBLoginUserInfo>();
            // TrySetResult keeps only the first result, so a repeated callback cannot throw.
            mObserver.Setup(o => o.onDBGetLoginUserListResult(It.IsAny<List<DBLoginUserInfo>>())).Callback<List<DBLoginUserInfo>>(l => list.TrySetResult(l));
            mObserver.Setup(o => o.onDBGetLoginUserResult(It.IsAny<DBLoginUserInfo>())).Callback<DBLoginUserInfo>(u => one.TrySetResult(u));

            mDb.updateLoginUser(new DBLoginUserInfo { userID = "u1", storePassword = true, password = "pw", date = 1700000000000, accountType = 2 });
            // u2 is written twice: the second write replaces the first, leaving two users in all,
            // with u2's autoLogin true.
            mDb.updateLoginUser(new DBLoginUserInfo { userID = "u2" });
            mDb.updateLoginUser(new DBLoginUserInfo { userID = "u2", autoLogin = true });
            Assert.Equal(new[] { "u1", "u2" }, mDb.getLoginUserListSync().Select(u => u.userID).OrderBy(id => id));

            // The asynchronous variant delivers its list through onDBGetLoginUserListResult.
            mDb.getLoginUserList();
            Assert.Equal(2, WaitFor(list).Count);
            mDb.getLoginUser("u1");
            DBLoginUserInfo user = WaitFor(one);
            Assert.True(user.storePassword);
            Assert.Equal("pw", user.password);
            Assert.Equal(1700000000000, user.date);
            Assert.Equal(2, user.accountType);
            Assert.True(mDb.getLoginUserListSync().Single(u => u.userID == "u2").autoLogin);

            mDb.deleteLoginUser("u2");
            Assert.Equal("u1", mDb.getLoginUserListSync().Single().userID);
        }

        [Fact]
        public void OneUserLookupUpgradesTheOldUsersTableKeepingEveryUser()
        {
            var one = new TaskCompletionSource<DBLoginUserInfo>();
            mObserver.Setup(o => o.onDBGetLoginUserResult(It.IsAny<DBLoginUserInfo>())).Callback<DBLoginUserInfo>(u => one.TrySetResult(u));
            // A first read so the store has set up desk.mdb before the users table is replaced
            // underneath it.
            mDb.getLoginUserListSync();
            using (var conn = new Jet.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(mFolder, "desk.mdb")))
            {
                conn.Open();
                // An older users layout, with date as TEXT and no accountType column, holding two
                // users the upgrade must keep.
                foreach (string sql in new[] {
                    "drop table users",
                    "create table users ([userID] TEXT(50) NOT NULL PRIMARY KEY, [storePassword] BIT, [password] TEXT(255), [autoLogin] BIT, [date] TEXT(255))",
                    "insert into users ([userID], [storePassword], [password], [autoLogin], [date]) values ('u1', 1, 'pw', 0, '1')",
                    "insert into users ([userID], [storePassword], [password], [autoLogin], [date]) values ('u2', 0, '', 1, '2')" })
                {
                    new Jet.OleDbCommand(sql, conn).ExecuteNonQuery();
                }
            }

            // The single-user lookup meets the old table; afterwards u1's password, both users and
            // u2's autoLogin must all survive.
            mDb.getLoginUser("u1");
            Assert.Equal("pw", WaitFor(one).password);
            List<DBLoginUserInfo> users = mDb.getLoginUserListSync();
            Assert.Equal(new[] { "u1", "u2" }, users.Select(u => u.userID).OrderBy(id => id));
            Assert.True(users.Single(u => u.userID == "u2").autoLogin);
        }

        [Fact]
        public void SchedulesOfAWeekAreReported()
        {
            var reported = new TaskCompletionSource<List<DBScheduleInfo>>();
            mObserver.Setup(o => o.onDBScheduleInfoListResult(It.IsAny<List<DBScheduleInfo>>())).Callback<List<DBScheduleInfo>>(l => reported.TrySetResult(l));
            // Grouped by the yearWeek string: s2 is in another week, so the 202446 report holds s1
            // alone.
            mDb.updateScheduleInfo(new DBScheduleInfo { id = "s1", startTime = 1700000000000, title = "Weekly", yearWeek = "202446", meetingType = 1 });
            mDb.updateScheduleInfo(new DBScheduleInfo { id = "s2", yearWeek = "202447" });

            Assert.True(mDb.hasScheduleById("s1"));
            mDb.getScheduleInfoList("202446");
            DBScheduleInfo schedule = WaitFor(reported).Single();
            Assert.Equal("Weekly", schedule.title);
            Assert.Equal(1700000000000, schedule.startTime);
            Assert.Equal(1, schedule.meetingType);

            mDb.deleteScheduleInfo("s1");
            Assert.False(mDb.hasScheduleById("s1"));
        }

        [Fact]
        public void CallRecordsAreKeptPerUser()
        {
            // Reports are appended under a lock because the callback may run off the test thread;
            // their order follows the order of the list requests.
            var reports = new List<List<DBCallRecordInfo>>();
            mObserver.Setup(o => o.onDBGetCallRecordInfoListResult(It.IsAny<List<DBCallRecordInfo>>())).Callback<List<DBCallRecordInfo>>(l => { lock (reports) reports.Add(l); });
            mDb.updateCallRecordInfo(new DBCallRecordInfo { id = "c1", userID = "u1", displayName = "Bob", date = 42, type = 1 });
            mDb.updateCallRecordInfo(new DBCallRecordInfo { id = "c2", userID = "u1", needPassword = true });
            mDb.updateCallRecordInfo(new DBCallRecordInfo { id = "c3", userID = "u2" });
            mDb.deleteCallRecordInfo("c2");
            // Three reports: u1 after deleting c2 gives [c1]; an empty id after clearing u1 gives
            // [c3], so an empty id lists every user's records; after clearing all it gives an
            // empty list.
            mDb.getCallRecordInfoList("u1");
            mDb.clearCallRecordInfoByUser("u1");
            mDb.getCallRecordInfoList("");
            mDb.clearAllCallRecordInfo(true);
            mDb.getCallRecordInfoList("");
            // A synchronous call after the queued requests; the assertions below read reports
            // without waiting, so they rely on all three reports having arrived when it returns.
            mDb.getProxyInfo();

            lock (reports)
            {
                DBCallRecordInfo record = reports[0].Single();
                Assert.Equal("Bob", record.displayName);
                Assert.Equal(42, record.date);
                Assert.Equal("c3", reports[1].Single().id);
                Assert.Empty(reports[2]);
            }
        }

        [Fact]
        public void AppSettingsEnterpriseContactsAndGroups()
        {
            // Keyed by userId: the second write for u1 replaces the first, so displayName reads
            // Me2.
            mDb.updateAppSettingsInfo(new DBAppSettingsInfo { userId = "u1", displayName = "Me", audioInID = "mic" });
            mDb.updateAppSettingsInfo(new DBAppSettingsInfo { userId = "u1", displayName = "Me2", audioInID = "mic" });
            DBAppSettingsInfo settings = mDb.getAppSettingsInfo("u1");
            Assert.Equal("Me2", settings.displayName);
            Assert.Equal("mic", settings.audioInID);
            // Null string fields are accepted on update, here and for the new user u2.
            mDb.updateAppSettingsInfo(new DBAppSettingsInfo { userId = "u1", displayName = null, audioInID = "mic2" });
            Assert.Equal("mic2", mDb.getAppSettingsInfo("u1").audioInID);
            mDb.updateAppSettingsInfo(new DBAppSettingsInfo { userId = "u2", displayName = "Two", audioInID = "mic", audioOutID = null, videoInID = null });
            Assert.Equal("Two", mDb.getAppSettingsInfo("u2").displayName);

            mDb.updateContactsVersion(new EnterpriseContactVersion { userID = "u1", enterpriseId = "e1", vs = 3 });
            // Version 4 replaces 3 for u1; a null enterpriseId is accepted for u2.
            mDb.updateContactsVersion(new EnterpriseContactVersion { userID = "u1", enterpriseId = "e1", vs = 4 });
            EnterpriseContactVersion version = mDb.getContactsVersion("u1");
            Assert.Equal("e1", version.enterpriseId);
            Assert.Equal(4, version.vs);
            mDb.updateContactsVersion(new EnterpriseContactVersion { userID = "u2", enterpriseId = null, vs = 5 });
            Assert.Equal(5, mDb.getContactsVersion("u2").vs);
            mDb.clearAllEntConVer();
            // After clearing, the getter still returns an object, with vs 0, not null.
            Assert.Equal(0, mDb.getContactsVersion("u1").vs);

            mDb.updateEntConInfo(new List<DBEnterpriseContactInfo> {
                new DBEnterpriseContactInfo("1", "u1", "100", "Bea", "", "soft"),
                new DBEnterpriseContactInfo("2", "u2", "200", "Al", "", "soft"),
                new DBEnterpriseContactInfo("3", "u3", "300", "Cy", "", "hard") });
            // Updating id 2 to number 201 replaces its row, so soft keeps two contacts.
            mDb.updateEntConInfo(new DBEnterpriseContactInfo("2", "u2", "201", "Al", "", "soft"));
            // Ordered by name, Al before Bea, though Bea was inserted first.
            Assert.Equal(new[] { "Al", "Bea" }, mDb.getEntConInfo("soft").Select(c => c.name));
            Assert.Equal("201", mDb.getEntConInfo("soft")[0].number);
            mDb.deleteEntConInfo("3");
            // Keys with no contacts left are omitted: hard disappears once contact 3 is deleted.
            // After a clear, the single-key lookup returns null.
            Assert.Equal(new[] { "soft" }, mDb.getEntConInfo(new[] { "soft", "hard" }).Keys);
            mDb.clearAllEntConInfo();
            Assert.Null(mDb.getEntConInfo("soft"));

            mDb.updateEntGroupConInfo("g1", new List<string> { "u1", "u2" });
            mDb.updateEntGroupConInfo("g2", new List<string> { "u1" });
            // Only the listed members leave g1: {u1, u2} minus {u2} is {u1}. A cleared group table
            // then yields an empty list, not null.
            mDb.deleteEntGroupConInfo("g1", new List<string> { "u2" });
            Assert.Equal(new[] { "u1" }, mDb.getEntGroupConInfo("g1"));
            mDb.clearAllEntGroupConInfo();
            Assert.Empty(mDb.getEntGroupConInfo("g2"));
        }

        [Fact]
        public void ContactsV2PagesSearchGroupsAndRooms()
        {
            // Corp is the root with pid 0; Sales (order 9) and Support (order 10) sit under it and
            // are given in reverse order.
            mDb.UpdateContactDepartments(new List<DepartmentTable> {
                new DepartmentTable { id = "1", name = "Corp", pid = "0", order = "1" },
                new DepartmentTable { id = "3", name = "Support", pid = "1", order = "10" },
                new DepartmentTable { id = "2", name = "Sales", pid = "1", order = "9" } });
            // Alice (id 11) appears as three rows: two departments and group g1. Boss (id 12)
            // belongs to Corp.
            mDb.UpdateContactMembers(new List<ContactMemberTable> {
                new ContactMemberTable { id = "11", name = "Alice", phone = "555", clientType = "0", departmentId = "2", order = "1" },
                new ContactMemberTable { id = "11", name = "Alice", phone = "555", clientType = "0", departmentId = "3", order = "1" },
                new ContactMemberTable { id = "11", name = "Alice", groupId = "g1" },
                new ContactMemberTable { id = "12", name = "Boss", clientType = "0", departmentId = "1", order = "1" } });
            mDb.UpdateContactGroups(new List<GroupTable> { new GroupTable { id = "g1", name = "Team" } });
            mDb.UpdateContactRooms(new List<RoomTable> { new RoomTable { id = "r1", meetingNumber = "9001", displayName = "Big room" } });

            List<ContactItemVo> root = mDb.GetContactMainListData();
            // Departments come first, children by order value (Sales before Support), then the
            // members of the root department.
            Assert.Equal(new[] { "Corp", "Sales", "Support", "Boss" }, root.Select(c => c.Name));
            Assert.Equal(ContactItemVo.ContactItemType.ITEM_TYPE_ROOT_DEP, root[0].Type);
            ContactItemVo alice = mDb.GetContactMainListData(2).Single();
            Assert.Equal("555", alice.Phone);
            Assert.Equal("Sales", alice.DeptName);
            // All of a user's departments are joined into one string, with two spaces between the
            // names.
            Assert.Equal("Sales  Support", mDb.GetDepartmentsStringByUid("11"));

            // 'lic' occurs inside Alice's name, and her three rows yield one hit. The second
            // argument is a page index, and page 1 is already empty.
            Assert.Equal("11", mDb.GetContactPage4Search("lic", 0).Single().Uid);
            Assert.Empty(mDb.GetContactPage4Search("lic", 1));
            Assert.Equal("Team", mDb.GetContactGroup().Single().Name);
            Assert.Equal("Alice", mDb.GetContactGroupMember("g1").Single().Name);
            Assert.Equal("9001", mDb.GetContactRooms().Single().ConfNumber);

            // After the reset no group is left and a search with an empty term finds nothing.
            mDb.ResetAllContactDB();
            Assert.Empty(mDb.GetContactGroup());
            Assert.Empty(mDb.GetContactPage4Search("", 0));
        }

        [Fact]
        public void JsonAndKeyValueSettingsAreStored()
        {
            // A fresh store returns a default recall object, not null.
            Assert.Equal(0, mDb.getAutoRecallInfo().mRetryCount);
            mDb.updateAutoRecallInfo(new DBAutoRecallInfo { mCurrentUser = "u1", mIsOpened = true, mRetryCount = 3 });
            DBAutoRecallInfo recall = mDb.getAutoRecallInfo();
            Assert.Equal("u1", recall.mCurrentUser);
            Assert.Equal(3, recall.mRetryCount);

            DBServerRouteConfig route = new DBServerRouteConfig();
            route.mUserSelectedSiteCode["u1"] = "cn";
            mDb.updateServerRouteInfo(route);
            Assert.Equal("cn", mDb.getServerRouteInfo().mUserSelectedSiteCode["u1"]);
            // Deleting the route config leaves an empty site-code map, not null.
            mDb.deleteServerRouteInfo();
            Assert.Empty(mDb.getServerRouteInfo().mUserSelectedSiteCode);

            // A missing key yields null; rewriting a key replaces its value, so 7 becomes 8.
            Assert.Null(mDb.getCommonStringInfo("AccountStatus_u1"));
            mDb.updateCommonStringInfo("AccountStatus_u1", "{\"retryLogin\":true}");
            mDb.updateCommonStringInfo("contactVersion", "7");
            mDb.updateCommonStringInfo("contactVersion", "8");
            Assert.Equal("{\"retryLogin\":true}", mDb.getCommonStringInfo("AccountStatus_u1"));
            Assert.Equal("8", mDb.getCommonStringInfo("contactVersion"));

            // The notification floor is only on the concrete class, hence the cast.
            DatabaseMgr store = (DatabaseMgr)mDb;
            store.updateNotificationFloor(5);
            // 0 after 5 must be stored, so an update to zero is not skipped.
            store.updateNotificationFloor(0);
            Assert.Equal(0, store.getNotificationFloor());

            // Pair address and annotate info each keep only the last value written.
            mDb.updatePairDeviceAddr("first.test:5000");
            mDb.updatePairDeviceAddr("pair.test:5000");
            Assert.Equal("pair.test:5000", mDb.getPairDeviceAddr());

            mDb.UpdateAnnotateInfo("notes");
            mDb.UpdateAnnotateInfo("notes2");
            Assert.Equal("notes2", mDb.getDbAnnotateInfo());

            // Returned as a JSON string and parsed here; scan login is off by default.
            DBQRloginConfig qr = JsonUtil.toObject<DBQRloginConfig>(mDb.GetQRloginConfigr());
            Assert.False(qr.isScanLoginMode);
            // The nested tickets survive the round trip, so the whole config is stored.
            mDb.updateQRloginConfig(new DBQRloginConfig { isScanLoginMode = true, tickets = new ScanLoginTickets { account = "acc" } });
            qr = JsonUtil.toObject<DBQRloginConfig>(mDb.GetQRloginConfigr());
            Assert.True(qr.isScanLoginMode);
            Assert.Equal("acc", qr.tickets.account);
        }

        [Fact]
        public void UserPreferencesAndAutoLogin()
        {
            // Before any update the domain is null and the entering tone is on.
            Assert.Null(mDb.GetEnterpriseDomain());
            mDb.UpdateEnterpriseDomain(new DBEnterpriseDomain("corp.test", true));
            DBEnterpriseDomain domain = mDb.GetEnterpriseDomain();
            Assert.Equal("corp.test", domain.Domain);
            Assert.True(domain.RememberDomain);

            Assert.True(mDb.GetEnteringTone());
            mDb.UpdateEnteringTone(false);
            Assert.False(mDb.GetEnteringTone());

            // False until AddUserFirstExperience records that user id.
            Assert.False(mDb.getUserFirstExperience("u1"));
            mDb.AddUserFirstExperience("u1");
            Assert.True(mDb.getUserFirstExperience("u1"));

            DateTime start = new DateTime(2024, 5, 1, 8, 30, 0);
            Assert.Null(mDb.getUserAutoLoginInfo("bob", "pw"));
            // Keyed by name and password; the second update replaces the response but keeps the
            // first startTime, giving resp2 with start, not start plus one day.
            mDb.updateOrAddUserAutoLoginInfo("bob", "pw", start, "resp1");
            mDb.updateOrAddUserAutoLoginInfo("bob", "pw", start.AddDays(1), "resp2");
            UserLoginAutoInfo info = mDb.getUserAutoLoginInfo("bob", "pw");
            Assert.Equal("resp2", info.loginResponseInfo);
            Assert.Equal(start, info.startTime);
            mDb.DelteAllUserLoginAutoInfo();
            Assert.Null(mDb.getUserAutoLoginInfo("bob", "pw"));
        }

        [Fact]
        public void ReCreateDBEmptiesTheStoresAndRestoreFactoryDeletesThem()
        {
            mDb.updateLoginUser(new DBLoginUserInfo { userID = "u1" });
            mDb.updateCommonStringInfo("contactVersion", "8");
            Assert.Single(mDb.getLoginUserListSync());

            // ReCreateDB empties the stores and restores defaults: no users, no key-value entry
            // and the default proxy string again.
            mDb.ReCreateDB();
            Assert.Empty(mDb.getLoginUserListSync());
            Assert.Null(mDb.getCommonStringInfo("contactVersion"));
            Assert.Equal(new DBProxyInfo().ToString(), mDb.getProxyInfo());

            // RestoreFactory goes further and deletes both database files.
            mDb.RestoreFactory();
            Assert.False(File.Exists(Path.Combine(mFolder, "desk.mdb")));
            Assert.False(File.Exists(Path.Combine(mFolder, "database.db")));
        }
    }
}
