using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CloudStandIn;
using ICSharpCode.SharpZipLib.Zip;
using Moq;
using Newtonsoft.Json.Linq;
using VellaLix.Module.DataCenter;
using VellaLix.Module.RestAPI;
using VellaLix.Service;
using VellaLix.Service.RestAPI.Contact;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;
using VellaLix.Utils.http;
using WinXYSDK;
using Xunit;
using static VellaLix.Module.RestAPI.RestAPIResults;

namespace VellaLix.Tests
{
    /// <summary>
    /// The REST jobs through RestAPI as the service builds it, against the cloud stand-in (in-process), with
    /// the callbacks recorded by Moq.
    /// </summary>
    [Collection("NemoService")] // HttpConnector's one worker is process-wide; NemoSDKTests shut it down
    public class RestAPITests : IDisposable
    {
        /// <summary>
        /// Bound for each wait; a missing callback fails after 5 seconds.
        /// </summary>
        static readonly TimeSpan WAIT = TimeSpan.FromSeconds(5);

        /// <summary>
        /// This account has a phone number, used by the code logins; its Id 101 shows up as
        /// "101@DESK" in the call, presence and report tests.
        /// </summary>
        readonly CloudAccount mAlice = new CloudAccount { Id = 101, Account = "alice", Password = "secret", DisplayName = "Alice", CellPhone = "+86-13800000001" };
        /// <summary>
        /// This account has no phone number, which the QR test relies on.
        /// </summary>
        readonly CloudAccount mBob = new CloudAccount { Id = 102, Account = "bob", Password = "bobpw", DisplayName = "Bob" };
        readonly CloudServer mCloud;
        /// <summary>
        /// Shared by every client a test builds, so callbacks of several clients land in one
        /// record; Await's counting keeps them apart.
        /// </summary>
        readonly Mock<IRestAPICallBacks> mEvents = new Mock<IRestAPICallBacks>();

        public RestAPITests()
        {
            CloudState state = new CloudState();
            state.Accounts.AddRange(new[] { mAlice, mBob });
            state.Devices.Add(new RoomDevice { Id = 201, Sn = "SN-ROOM-1", Name = "Room 1", Number = "20001" });
            state.Meetings.Add(new CloudMeeting { Number = "9001", Password = "1234", DisplayName = "Weekly", ShareCode = "share9001" });
            state.Meetings.Add(new CloudMeeting { Number = "9002", DisplayName = "Alice's room", Owner = "alice" });
            state.Departments.Add(new CloudDepartment { Id = "d1", Name = "Sales" });
            state.Contacts.Add(new CloudContact { Id = "c1", Name = "Carol", DepartmentId = "d1", CallUri = "103@DESK" });
            mCloud = LocalCloud.Start(state);
        }

        public void Dispose()
        {
            mCloud.Stop();
        }

        RestAPI Client(WinDeviceType type = WinDeviceType.PC_CLIENT)
        {
            RestAPI api = new RestAPI(mEvents.Object, new FakeDatabase(), type);
            api.setServerAddress(mCloud.Address());
            return api;
        }

        /// <summary>A client logged in as the account, its login follow-ups answered.</summary>
        RestAPI LoggedIn(string account = "alice", string password = "secret")
        {
            RestAPI api = Client();
            // The third argument is null; a login result other than NoError fails here.
            Assert.Equal(NoError, Await("onRestLoginResult", () => api.Login(account, password, null))[1]);
            // Waiting for the last follow-up keeps later follow-up callbacks from arriving during
            // the test's own waits.
            Wait("onRestEnterpriseInfo"); // the last follow-up
            return api;
        }

        /// <summary>The arguments of the count-th call of the callback, waited for a few seconds.</summary>
        object[] Wait(string callback, int count = 1)
        {
            return mEvents.WaitFor(callback, WAIT, count);
        }

        /// <summary>Makes the request and returns the arguments of the callback call it brings.</summary>
        object[] Await(string callback, Action request)
        {
            // With one earlier call recorded, Wait below returns the second: the one this request
            // brings.
            int before = mEvents.Calls(callback).Length;
            request();
            return Wait(callback, before + 1);
        }

        /// <summary>Waits until the HTTP worker has run what is queued so far.</summary>
        static void Drain()
        {
            // The event is set only when the worker runs the posted action, after what was queued
            // before it.
            ManualResetEventSlim done = new ManualResetEventSlim();
            HttpConnector.postRunAction(done.Set);
            Assert.True(done.Wait(WAIT));
        }

        [Fact]
        public void AccountLoginFetchesProfileAndConfigAndLogoutEndsIt()
        {
            RestAPI api = Client();
            object[] login = Await("onRestLoginResult", () => api.Login("alice", "secret", null));
            Assert.Equal(NoError, login[1]);
            // The profile's display name comes from the seeded account.
            Assert.Equal("Alice", ((LoginResponse)login[0]).userProfile.displayName);
            Assert.Equal(mAlice.Id, ((UserProfile)Wait("onRestUserProfileChanged")[0]).id);
            ServerConfigResponse config = (ServerConfigResponse)Wait("onRestServerConfigChanged")[0];
            Assert.Equal(mCloud.HttpAddress, config.logServer);

            Assert.Equal(NoError, Await("onRestLogoutResult", () => api.Logout("alice"))[0]);

            // After logout, a wrong password is refused with the 403 account-password code.
            object[] refused = Await("onRestLoginResult", () => api.Login("alice", "wrong", null));
            Assert.Equal(E_403_2001_InvalidAccountPsw, refused[1]);
        }

        [Fact]
        public void SdkAutoRegisterLoginCreatesTheUserAndLogoutEndsIt()
        {
            RestAPI api = Client(WinDeviceType.APPSDK);
            // Here the display name comes before the external user id, the reverse of the
            // service's call in NemoServiceTests.
            object[] login = Await("onRestLoginResult", () => api.sdkAutoRegisterAndLogin("EXT-1", "Dr Wang", "u1001"));
            Assert.Equal(NoError, login[1]);
            Assert.Equal("Dr Wang", ((LoginResponse)login[0]).userProfile.displayName);
            Assert.Contains(mCloud.State.Accounts, a => a.ExtId == "EXT-1" && a.ExternalUserId == "u1001");

            // The logout method is passed as the request itself.
            Assert.Equal(NoError, Await("onRestLogoutResult", api.sdkLogout)[0]);
        }

        [Fact]
        public void AnonymousLoginGetsTheCallInfoOfAShareCode()
        {
            RestAPI api = Client();
            object[] login = Await("onRestLoginResult", () => api.anonymousLogin("Guest Li"));
            Assert.Equal(NoError, login[1]);
            Assert.Equal("Guest Li", ((LoginResponse)login[0]).userProfile.displayName);

            object[] info = Await("onRestCallUrlInfo", () => api.anonymousCallInfo("share9001"));
            // The arguments are the info type, the answer and the result code; needPassword holds
            // because meeting 9001 is seeded with a password.
            Assert.Equal(CallInfoType.ANONYMOUS, info[0]);
            Assert.Equal("9001@CONFNO", ((CallUrlInfoResponse)info[1]).callUrl);
            Assert.True(((CallUrlInfoResponse)info[1]).needPassword);
            Assert.Equal(NoError, info[2]);

            // The share code is found by meeting number.
            ShareCodeVO code = (ShareCodeVO)Await("onRestShareCodeInfo", () => api.restGetShareCodeInfo("9001"))[0];
            Assert.Equal("share9001", code.shareCode);
        }

        [Fact]
        public void QrLoginsOpenASessionForTheUserWhoScanned()
        {
            RestAPI api = Client();
            LoginQRInfo qr = (LoginQRInfo)Await("onRestLoginQRinfo", api.GetLoginQRInfo)[0];
            Assert.True(mCloud.ScanQrCode(qr.token, "alice"));
            // Status polling reports "scanned" before the login.
            Assert.Equal("scanned", ((LoginQRstatus)Await("onRestLoginQRCodeStatus", api.GetLoginQRcodeStatus)[0]).status);
            object[] login = Await("onRestLoginResult", api.QRlogin);
            Assert.Equal(NoError, login[1]);
            Assert.Equal(mAlice.Id, ((LoginResponse)login[0]).userProfile.id);

            // an account with no phone number logs in the same way
            RestAPI other = Client();
            qr = (LoginQRInfo)Await("onRestLoginQRinfo", other.GetLoginQRInfo)[0];
            Assert.True(mCloud.ScanQrCode(qr.token, "bob"));
            login = Await("onRestLoginResult", other.QRlogin);
            Assert.Equal(NoError, login[1]);
            Assert.Equal(mBob.Id, ((LoginResponse)login[0]).userProfile.id);

            // the assistant logs in with a QR code too
            RestAPI assistant = Client(WinDeviceType.PC_ASSISTANT);
            qr = (LoginQRInfo)Await("onRestLoginQRinfo", assistant.GetLoginQRInfo)[0];
            Assert.True(mCloud.ScanQrCode(qr.token, "bob"));
            object[] assistantLogin = Await("onRestQRLoginAssistantResult", () => assistant.LoginAssistantQR(qr.token));
            Assert.Equal(NoError, assistantLogin[1]);
            Assert.Equal(mBob.Id, ((LoginAssistantResponse)assistantLogin[0]).userId);
        }

        [Fact]
        public void AssistantLogsInWithItsPassword()
        {
            RestAPI api = Client(WinDeviceType.PC_ASSISTANT);
            // A password login for the assistant, answered through the assistant callback with the
            // user's id.
            object[] login = Await("onRestLoginAssistantResult", () => api.LoginAssistant("alice", "secret", null));
            Assert.Equal(NoError, login[1]);
            Assert.Equal(mAlice.Id, ((LoginAssistantResponse)login[0]).userId);
        }

        [Fact]
        public void PhoneCodeLoginUsesTheCodeSentToThePhone()
        {
            RestAPI api = Client();
            Assert.Equal(NoError, Await("onGetAnonymousVerficationCodeResult", () => api.restGetAnonymousVerficationCode(mAlice.CellPhone))[0]);
            string code = mCloud.VerificationCodeFor(mAlice.CellPhone);
            object[] login = Await("onRestLoginResult", () => api.restVerifyCodeLogin(mAlice.CellPhone, code, ""));
            Assert.Equal(NoError, login[1]);
            Assert.Equal(mAlice.Id, ((LoginResponse)login[0]).userProfile.id);
        }

        [Fact]
        public void ThirdPartyLoginUsesTheCodeOfTheLoginPage()
        {
            RestAPI api = Client();
            Assert.Contains("standin", (string)Await("onRestThirdPlatformResult", api.GetThirdPlatform)[0]);
            string code = mCloud.AuthorizeThirdParty("alice", "secret");
            object[] login = Await("onRestLoginResult", () => api.restThirdLogin("standin", code, "alice"));
            Assert.Equal(NoError, login[1]);
            Assert.Equal(mAlice.Id, ((ThirdLoginResponse)login[0]).data.userProfile.id);

            // the token login of a login page whose answer holds no login fails
            mCloud.State.PassThrough["/login/page"] = JValue.CreateNull();
            Assert.Equal(new object[] { null, ServerError }, Await("onRestLoginResult", () => api.LXlogin("token-1", "/login/page")));
        }

        [Fact]
        public void CallUrlInfoIsFoundForNumbersCallUrlsAndUsers()
        {
            RestAPI api = LoggedIn();
            // Each row holds the request, the expected info type and "callUrl displayName"; Bob's
            // Id 102 gives "102@DESK", and the room number gives "20001@BRUCE".
            foreach (var ask in new Tuple<Action, CallInfoType, string>[]
            {
                Tuple.Create<Action, CallInfoType, string>(() => api.getCallUrlInfo("9001"), CallInfoType.NORMAL, "9001@CONFNO Weekly"),
                Tuple.Create<Action, CallInfoType, string>(() => api.getIncomingCallUrlInfo(mBob.Id + "@DESK", false), CallInfoType.INCOMING, "102@DESK Bob"),
                Tuple.Create<Action, CallInfoType, string>(() => api.getUserIdCallUrlInfo(mBob.Id.ToString()), CallInfoType.NORMAL, "102@DESK Bob"),
                Tuple.Create<Action, CallInfoType, string>(() => api.sdkGetCallUrlInfo("20001"), CallInfoType.NORMAL, "20001@BRUCE Room 1"),
            })
            {
                object[] info = Await("onRestCallUrlInfo", ask.Item1);
                Assert.Equal(ask.Item2, info[0]);
                CallUrlInfoResponse found = (CallUrlInfoResponse)info[1];
                Assert.Equal(ask.Item3, found.callUrl + " " + found.displayName);
                Assert.Equal(NoError, info[2]);
            }

            // An unknown number brings no answer and a result other than NoError.
            object[] unknown = Await("onRestCallUrlInfo", () => api.getCallUrlInfo("123456789"));
            Assert.Null(unknown[1]);
            Assert.NotEqual(NoError, unknown[2]);
        }

        [Fact]
        public void EnterpriseContactsAreDownloadedAndPresenceQueried()
        {
            RestAPI api = LoggedIn();
            object[] contacts = Await("onRestEnterpriseContactsResult", api.getEnterpriseContacts);
            Assert.Equal(NoError, contacts[1]);
            EntContResponse sent = (EntContResponse)contacts[0];
            // A first download is marked changed, with version 1 and the one seeded contact.
            Assert.True(sent.changed);
            Assert.Equal(1, sent.vs);
            Assert.Equal("Carol 103@DESK", string.Join(";", sent.contacts.Select(c => c.name + " " + c.url)));

            HttpResponse zip = null;
            ManualResetEventSlim received = new ManualResetEventSlim();
            // Both callbacks release the wait; on error, zip stays null.
            api.GetContactZip("", "", r => { zip = r; received.Set(); }, e => received.Set());
            Assert.True(received.Wait(WAIT));
            // The zip's member.json holds the contacts as a JSON array.
            using (ZipFile file = new ZipFile(new MemoryStream(zip.Data)))
            using (StreamReader members = new StreamReader(file.GetInputStream(file.GetEntry("member.json"))))
            {
                Assert.Equal("Carol", (string)JArray.Parse(members.ReadToEnd()).Single()["name"]);
            }

            // 101 is alice, logged in above; 102 is bob, who has not logged in.
            ContactOnlineResponse presence = (ContactOnlineResponse)Await("onRestQueryContactOnline", () => api.QueryContactOnline("101,102"))[0];
            Assert.Equal("online", presence.PresenceInfoList.Single(p => p.id == "101").state);
            Assert.Equal("offline", presence.PresenceInfoList.Single(p => p.id == "102").state);
        }

        [Fact]
        public void CloudRoomsAreListedConfiguredAndTheirMeetingsControlled()
        {
            RestAPI api = LoggedIn();
            object[] list = Await("onRestCloudMeetingListChanged", () => api.getCloudMeetingList());
            // Both seeded meetings are listed, in seed order.
            Assert.Equal(new[] { "9001", "9002" }, ((List<CloudMeetingRoom>)list[0]).Select(m => m.id));
            CloudMeetingRoom room = (CloudMeetingRoom)Await("onRestCloudMeetingConfigResult", () => api.getCloudMeetingConfig("9002"))[0];
            Assert.Equal("9002 Alice's room", room.meetingNumber + " " + room.displayName);
            room.displayName = "Alice's team";
            room.password = "4321";
            Assert.Equal(NoError, Await("onRestModifyCloudMeetingResponse", () => api.modifyCloudMeeting(room))[0]);
            room = (CloudMeetingRoom)Await("onRestCloudMeetingConfigResult", () => api.getCloudMeetingConfig("9002"))[0];
            Assert.Equal("Alice's team 4321", room.displayName + " " + room.password);

            Assert.Equal(NoError, Await("onRestValidatePasswordResult", () => api.validateCalleePassword("9001", "1234"))[0]);
            // A wrong password for meeting 9001 gives the 401 conference-password code.
            Assert.Equal(E_401_InvalidConfPassword, Await("onRestValidatePasswordResult", () => api.validateCalleePassword("9001", "0000"))[0]);

            api.handsUp("m-9001");
            Drain();
            Assert.Equal(new[] { "101@DESK" }, mCloud.RaisedHands("m-9001"));
            api.handsDown("m-9001");
            Drain();
            Assert.Empty(mCloud.RaisedHands("m-9001"));

            object[] ended = Await("onRestEndMeeting", () => api.EndMeeting("m-9001", "101@DESK", "9001"));
            Assert.Equal(NoError, ended[1]);
            Assert.True(((EndMeetingResponse)ended[0]).ended);
            Assert.True(mCloud.State.Meetings.Single(m => m.Number == "9001").Ended);
        }

        [Fact]
        public void AccountIsRegisteredAndItsProfileChanged()
        {
            // A phone number no seeded account has, so registration creates a new account.
            const string PHONE = "+86-13900000009";
            RestAPI api = Client();
            Assert.Equal(NoError, Await("onRestGetVerficationCodeResult", () => api.getVerficationCode(PHONE, true))[0]);
            string code = mCloud.VerificationCodeFor(PHONE);
            Assert.Equal(NoError, Await("onRestVerifyVerficationCodeResult", () => api.vertifyVerficationCode(PHONE, code))[0]);
            Assert.Equal(NoError, Await("onRestCheckRegisterFormatResult", () => api.checkRegisterFormat(1, "dave@example.com"))[0]);
            Assert.Equal(NoError, Await("onRestRegisterResult", () => api.registerAccount(PHONE, "Dave", "pw1", "dave@example.com", code))[0]);
            CloudAccount dave = mCloud.State.Accounts.Single(a => a.CellPhone == PHONE);
            Assert.Equal("Dave", dave.DisplayName);

            object[] changed = Await("onRestChangedPasswordResult", () => api.changePassword("pw1", "pw2", PHONE, null));
            // The callback passes back the new password with the result.
            Assert.Equal(new object[] { "pw2", NoError }, changed);
            Assert.Equal("pw2", dave.Password);

            // api is replaced by a client logged in with the new password.
            api = LoggedIn(PHONE, "pw2");
            Assert.Equal(NoError, Await("onRestBindEmailResult", () => api.bindEmail("dave@work.example"))[0]);
            Assert.Equal("dave@work.example", dave.Email);
            Assert.Equal(new object[] { NoError, true }, Await("onRestSaveDisplayName", () => api.SetDisplayName("David", true)));
            Assert.Equal("David", dave.DisplayName);
            byte[] picture = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            Assert.Equal(NoError, Await("onRestUploadProfilePictureResult", () => api.UploadProfilePicture(picture))[0]);
            // The uploaded bytes are stored under the account's id, byte for byte.
            Assert.Equal(picture, mCloud.GetFile("profilePicture/" + dave.Id));
        }

        [Fact]
        public void DeviceConfigIsStoredAndTheClockAgreesWithTheCloud()
        {
            RestAPI api = LoggedIn();
            Assert.StartsWith(mCloud.HttpAddress, ((Html5Urls)Wait("onRestHtml5UrlChanged")[0]).meetingControlUrl);
            api.updateDeviceConfigToServer("{\"enableIce\":true}");
            // The JSON pushed above is read back with enableIce set.
            Assert.True(((DeviceConfigs)Await("onRestDeviceConfigResponse", api.getDeviceConfig)[0]).config.enableIce);

            // The time check brings no callback when it succeeds, so the test drains and then
            // checks that no time error was reported.
            api.checkWssTime();
            Drain();
            mEvents.Verify(c => c.onRestLocalTimeError(It.IsAny<RestAPIResults>()), Times.Never());
        }

        [Fact]
        public void ServerConfigThatGetsNoAnswerFallsBackToTheCommonConfig()
        {
            RestAPI api = LoggedIn();
            // The login's own config callback is taken first, so the second one below belongs to
            // this test.
            Wait("onRestServerConfigChanged");
            // the user's config is asked of a port where nothing listens; the fallback asks the cloud again
            ManualResetEventSlim held = new ManualResetEventSlim();
            // The worker is blocked, so nothing queued runs until held is set: the config request
            // is issued with the dead address set, and the address is restored before the worker
            // resumes.
            HttpConnector.postRunAction(() => held.Wait(WAIT));
            api.setServerAddress(new DBAddressInfo { mServerAddress = "http://127.0.0.1", mHttpPort = CloudServer.FreePort() });
            api.getServerConfig();
            api.setServerAddress(mCloud.Address());
            held.Set();
            Assert.Equal(mCloud.HttpAddress, ((ServerConfigResponse)Wait("onRestServerConfigChanged", 2)[0]).logServer);
        }

        [Fact]
        public void ConnectionTestThatGetsNoAnswerIsReportedAsATimeout()
        {
            string target = "http://127.0.0.1:" + CloudServer.FreePort() + "/test";
            // Seeded before login, so the user's config carries one connection test, to a port
            // where nothing listens.
            mCloud.State.ConnectionTests.Add(new JObject { ["addr"] = target, ["timeout"] = 1000, ["test"] = new JObject { ["result"] = "ok" } });
            RestAPI api = LoggedIn();
            Wait("onRestServerConfigChanged");
            // The report is accepted even though the test it carries failed.
            Assert.Equal(NoError, Await("onRestReportConnectionTestResponse", api.connectTestRun)[0]);
            JToken report = JObject.Parse(mCloud.Reports.Single(r => r.Kind == "networkTopology").Body)["test"].Single();
            // The report's single test entry gives the target with FAILURE and TIMEOUT.
            Assert.Equal(target + " FAILURE TIMEOUT", report["addr"] + " " + report["result"] + " " + report["reason"]);
        }

        [Fact]
        public void RequestsThatGetNoAnswerReportNoResponse()
        {
            RestAPI api = Client();
            mCloud.Stop();
            Assert.Equal(new object[] { null, NoResponse }, Await("onRestThirdPlatformResult", api.GetThirdPlatform));
            Assert.Equal(new object[] { null, NoResponse }, Await("onEnterpriseDomainResponse", () => api.GetLdapEnterpriseDomain("carol@corp")));
            // This callback carries the result second.
            Assert.Equal(NoResponse, Await("onRestChargeStorageResult", () => api.checkChargeStorage("rec-1"))[1]);
        }

        [Fact]
        public void VersionCheckOffersTheLatestVersionOnly()
        {
            RestAPI api = Client();
            // With no latest version set, the answer is null with NoError.
            Assert.Equal(new object[] { null, NoError }, Await("onRestUpgradeEvent", () => api.getLatestVersion("windows")));
            mCloud.State.LatestVersion = "3.9.1";
            object[] offer = Await("onRestUpgradeEvent", () => api.getLatestVersion("windows"));
            Assert.Equal("3.9.1", ((VersionResponse)offer[0]).version);
            // The offer's URL ends in the version it offers.
            Assert.EndsWith("/3.9.1", ((VersionResponse)offer[0]).url);
            Assert.Equal(NoError, offer[1]);
        }

        [Fact]
        public void EducationAiAndVoteAnswersArePassedOn()
        {
            mCloud.State.PassThrough["/api/rest/v1/education/classes"] = new JArray(new JObject { ["name"] = "Maths" }, new JObject { ["name"] = "Art" });
            mCloud.State.PassThrough["/api/rest/v1/education/uri/role"] = new JObject { ["role"] = "teacher" };
            RestAPI api = LoggedIn();
            // The education requests take the key of this login.
            string key = api.loginData.securityKey;
            object[] classes = Await("onRestGetEduClassesResult", () => api.GetEduClasses(mAlice.Id, key, DateTime.Today, "101@DESK"));
            Assert.Equal(new[] { "Maths", "Art" }, ((List<ClassItem>)classes[0]).Select(c => (string)c.mFields["name"]));
            Assert.Equal(NoError, classes[1]);
            object[] role = Await("onRestGetEduRoleResult", () => api.GetEduRole(key, "class-1", "101@DESK"));
            Assert.Equal("teacher", (string)((EduRoleResponse)role[0]).mFields["role"]);
            Assert.Equal(NoError, role[1]);

            // The AI answers come from Bob's account.
            object[] ai = Await("onRestAiUserInfo", () => api.getAiUserInfo((int)mBob.Id));
            Assert.Equal("Bob", ((AiUserInfoResponse)ai[0]).displayName);
            Assert.Equal(NoError, ai[1]);
            AiUserProfileResponse profile = (AiUserProfileResponse)Await("onRestAiUserProfile", () => api.GetAIUserProfile((int)mBob.Id, "img-1"))[0];
            Assert.Equal("Bob", profile.displayName);
            Assert.Equal((int)mBob.Id, profile.userId);
            Assert.Equal("img-1", profile.imageId);

            object[] vote = Await("onRestVoteShortUrlResponse", () => api.getVoteShortUrl("http://127.0.0.1/vote/1"));
            Assert.StartsWith(mCloud.HttpAddress, ((VoteShortUrlResponse)vote[0]).shortUrl);
            Assert.Equal(NoError, vote[1]);
        }

        [Fact]
        public void HistoryVodsErrorCodesDefaultSiteThirdAppAndLdapDomainComeFromTheCloudThroughTheService()
        {
            Dictionary<string, JToken> cloud = mCloud.State.PassThrough;
            // 101 in the path is alice's id, who logs in below.
            cloud["/page/client/callhistoryBySk/101"] = new JArray(new JObject { ["number"] = "9001" });
            cloud["/api/rest/v3/vods/folder/user/entrance"] = new JArray(new JObject { ["name"] = "Lessons" });
            // The version "7" picks the file name errorcode_7.json in the test's base directory,
            // where the service writes the linked file.
            cloud["/api/rest/css/errorCode"] = new JObject { ["link"] = mCloud.HttpAddress + "/files/codes.json", ["version"] = "7" };
            cloud["/files/codes.json"] = new JObject { ["2001"] = "wrong password" };
            cloud["/api/rest/v3/en/auto/netToolServer"] = new JObject { ["site"] = "east" };
            cloud["/apps/download"] = new JObject { ["downloadUrl"] = "http://apps/viewer.exe" };
            cloud["/api/rest/v1/thirdAuth/ldap/returnUrl"] = new JObject { ["returnUrl"] = "https://corp/ldap" };
            // A separate folder, observer and service for this one test; the finally block shuts
            // the service down and deletes both files.
            string folder = Path.Combine(Path.GetTempPath(), "restservice-" + Guid.NewGuid().ToString("N"));
            string codes = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "errorcode", "errorcode_7.json");
            Directory.CreateDirectory(folder);
            Mock<INemoServiceObserver> observer = new Mock<INemoServiceObserver>();
            INemoService service = NemoServiceFactory.createNemoService(observer.Object, folder, false, WinDeviceType.PC_CLIENT);
            try
            {
                service.setServerAddress(mCloud.Address());
                service.restLogin("alice", "secret");
                Assert.Equal(NoError, observer.WaitFor("onRestLoginResult", WAIT)[1]);

                service.restGetCallHistory();
                // The cloud's JSON comes through as a string, with the result.
                Assert.Equal(new object[] { "[{\"number\":\"9001\"}]", NoError }, observer.WaitFor("onRestCallHistoryResult", WAIT));
                service.restGetVodFolderInfo();
                Assert.Equal(new object[] { "[{\"name\":\"Lessons\"}]", NoError }, observer.WaitFor("onRestVodFolderInfoResult", WAIT));
                service.restGetErrorCode();
                // Writing the file brings no callback, so its appearance is polled for.
                Recorded.Eventually(() => File.Exists(codes), WAIT, "no error-code file");
                Assert.Equal("{\"2001\":\"wrong password\"}", File.ReadAllText(codes));
                service.restGetDefaultSite("101@DESK");
                Assert.Equal("east", (string)((AutonetTestServer)observer.WaitFor("onRestGetDefaultSite", WAIT)[0]).mFields["site"]);
                service.restGetThirdAppDownloadUrl(mCloud.HttpAddress + "/apps/download", "SN-1", "101", "00-11");
                object[] app = observer.WaitFor("onRestThirdAppUrlResponse", WAIT);
                Assert.Equal("http://apps/viewer.exe", (string)((ThirdAppUrlResponse)app[0]).mFields["downloadUrl"]);
                service.getLdapEnterpriseDomain("carol@corp");
                Assert.Equal(new object[] { "{\"returnUrl\":\"https://corp/ldap\"}", NoError }, observer.WaitFor("onEnterpriseDomainResponse", WAIT));

                // a path the cloud does not hold gives no data
                service.restGetThirdAppDownloadUrl(mCloud.HttpAddress + "/apps/other", "SN-1", "101", "00-11");
                // After draining, still one call: the unknown path brought no callback.
                Drain();
                Assert.Single(observer.Calls("onRestThirdAppUrlResponse"));
            }
            finally
            {
                service.shutdown();
                File.Delete(codes);
                try { Directory.Delete(folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        [Fact]
        public void EventAndDeviceStateReportsReachTheCloud()
        {
            RestAPI api = LoggedIn();
            api.sendEventReport(new EventReportInfoManaged { reportInfo = "{\"event\":\"callStart\"}" });
            api.sendDeviceEventReport();
            api.sendCDRReport(new CDREventInfoManaged { content = new CDREventContentManaged() });
            Assert.Equal(NoError, Await("onRestDeviceStateResponse", () => api.sendDeviceState("{\"state\":\"idle\"}"))[0]);
            Drain();

            // Indexed in arrival order: the event report, then the device event, then the CDR,
            // whose device ends with ":DESKTOP:Windows:0.0.0".
            JObject[] events = mCloud.Reports.Where(r => r.Kind == "eventReport").Select(r => JObject.Parse(r.Body)).ToArray();
            Assert.Equal("callStart", (string)events[0]["event"]);
            Assert.Equal("deviceinfo", (string)events[1]["collection"]);
            Assert.EndsWith(":DESKTOP:Windows:0.0.0", (string)events[2]["content"]["device"]);
            Assert.Equal("{\"state\":\"idle\"}", mCloud.Reports.Single(r => r.Kind == "deviceState").Body);
        }
    }
}
