using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CloudStandIn;
using Moq;
using Newtonsoft.Json.Linq;
using VellaLix.Module.RestAPI;
using VellaLix.Service;
using VellaLix.Service.Types;
using WinXYSDK;
using Xunit;

namespace VellaLix.Tests
{
    /// <summary>
    /// The service as a client builds it (NemoServiceFactory over a fresh folder, the media SDK stand-in underneath),
    /// watched through a recorded observer. The SDK answers on its own thread: events are waited for, with a bound.
    /// </summary>
    [Collection("NemoService")] // one service a process: NemoServiceFactory and the media host are single
    public class NemoServiceTests : IDisposable
    {
        /// <summary>
        /// Enterprise id passed at SDK login; SdkLoginReachesTheObserver looks for a cloud account
        /// carrying this ExtId.
        /// </summary>
        const string EXT_ID = "EXT-CLINIC";
        /// <summary>
        /// Bound for every wait in this class; a missed event fails the test after 15 seconds
        /// instead of hanging it.
        /// </summary>
        static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(15);

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder; the "N"
        /// format gives 32 hex digits with no hyphens.
        /// </summary>
        readonly string mFolder = Path.Combine(Path.GetTempPath(), "nemoservice-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A plain Mock records every invocation; Recorded reads them back by member name, so no
        /// Setup is needed except for the forwarding in LogInAndConnect.
        /// </summary>
        readonly Mock<INemoServiceObserver> mObserver = new Mock<INemoServiceObserver>();
        /// <summary>
        /// Set by Start; stays null for a test that fails before starting, which Dispose checks.
        /// </summary>
        INemoService mService;
        CloudServer mCloud;

        public NemoServiceTests()
        {
            // The folder must exist before Start hands it to the factory.
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            if (mService != null)
            {
                mService.shutdown();
            }
            if (mCloud != null)
            {
                mCloud.Stop();
            }
            // A failed delete leaves the folder behind without failing the test.
            try { Directory.Delete(mFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        #region helpers
        /// <summary>
        /// APPSDK unless a test asks otherwise; the service is kept in mService so Dispose can shut
        /// it down.
        /// </summary>
        INemoService Start(WinDeviceType type = WinDeviceType.APPSDK)
        {
            mService = NemoServiceFactory.createNemoService(mObserver.Object, mFolder, false, type);
            return mService;
        }

        /// <summary>Waits for a call of the observer's member whose arguments match; returns them.</summary>
        object[] WaitFor(string member, Func<object[], bool> match = null)
        {
            // With no match, the first recorded call of the member is returned.
            return mObserver.WaitFor(member, TIMEOUT, match: match);
        }

        /// <summary>
        /// State updates of one call, in the order they were recorded; it only holds what has
        /// arrived so far, so callers wait for the last state first.
        /// </summary>
        List<CallStateChangedInfoManaged> CallStates(int callIndex)
        {
            return mObserver.Calls(nameof(INemoServiceObserver.onCallStateUpdated)).Select(a => (CallStateChangedInfoManaged)a[0])
                .Where(s => s.callIndex == callIndex).ToList();
        }

        /// <summary>
        /// Matches on both index and state, because updates for other calls and earlier states of
        /// this call are recorded too.
        /// </summary>
        void WaitForCallState(int callIndex, CallStateManaged state)
        {
            WaitFor(nameof(INemoServiceObserver.onCallStateUpdated), a =>
                ((CallStateChangedInfoManaged)a[0]).callIndex == callIndex && ((CallStateChangedInfoManaged)a[0]).state == state);
        }

        /// <summary>
        /// With no group members, params gives an empty array and group_call is empty; returns only
        /// after the new call reports CONNECTED.
        /// </summary>
        int PlaceCall(string callee, params string[] group)
        {
            int index = mService.startCall(new MakeCallInfo
            {
                callee_uri = callee,
                call_mode = 1,
                local_display_name = "Dr Wang",
                group_call = group.Select(u => new CalleeInfo { uri = u }).ToArray()
            });
            WaitForCallState(index, CallStateManaged.CALL_STATE_CONNECTED);
            return index;
        }

        /// <summary>
        /// The index picks from the SDK's current capture list and must lie inside it; the tests
        /// use 0 and 1.
        /// </summary>
        void UseCamera(int which)
        {
            MediaDevInfoManaged[] cameras = mService.GetMediaDevList(MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP);
            mService.ChooseMediaDev(new ChooseDevParamManaged
            {
                devType = MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP,
                symbolicLink = cameras[which].symbolicLink,
                vidCapOrdinal = VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA
            });
            mService.StartCamera(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA);
        }

        /// <summary>Starts the cloud stand-in, points the service at it and logs an SDK user in; the login answer.</summary>
        LoginResponse LogIn()
        {
            // Meeting 9001 is the number PlaceCall dials in every call test.
            mCloud = LocalCloud.Start(new CloudState { Meetings = { new CloudMeeting { Number = "9001" } } });
            Start();
            mService.setServerAddress(mCloud.Address());
            mService.restSDKAutoRegisterAndLogin(EXT_ID, "u1001", "Dr Wang");
            // The login callback's arguments are the answer at 0 and the result code at 1.
            object[] login = WaitFor(nameof(INemoServiceObserver.onRestLoginResult));
            Assert.Equal(RestAPIResults.NoError, login[1]);
            return Assert.IsType<LoginResponse>(login[0]);
        }

        /// <summary>Logs in and opens the push socket of the server config's access server, whose pushed signalling
        /// goes to the SDK as the service's client hands it on; the security key.</summary>
        string LogInAndConnect()
        {
            string key = LogIn().securityKey;
            // Must be set up before accessServerConnect so that no message pushed after connecting
            // is only recorded and never forwarded.
            mObserver.Setup(o => o.onAccessServerCallMsgReceived(It.IsAny<byte[]>(), It.IsAny<bool>()))
                .Callback<byte[], bool>((msg, isSurv) => mService.notifyCallMsgReceived(msg, isSurv));
            // The connect below uses the access server of the server config, so that config has to
            // have arrived first.
            WaitFor(nameof(INemoServiceObserver.onRestServerConfigChanged));
            mService.accessServerConnect(null);
            // Exactly one push socket under this key; a second would fail the condition and the
            // wait.
            Recorded.Eventually(() => mCloud.Sockets.PushSocketCount(key) == 1, TIMEOUT, "no push socket");
            return key;
        }

        /// <summary>Waits for signalling of the type the key's client sent to the access server; the message.</summary>
        JObject WaitForSignal(string key, string type)
        {
            JObject found = null;
            // found is assigned on each poll; every message the key's client sent is decoded as
            // UTF-8 JSON and the first whose "type" matches is kept.
            Recorded.Eventually(() => (found = mCloud.Sockets.Signalling(key)
                .Select(s => JObject.Parse(Encoding.UTF8.GetString(s.msg)))
                .FirstOrDefault(m => (string)m["type"] == type)) != null, TIMEOUT, "no " + type + " signalling");
            return found;
        }
        #endregion

        #region stores
        [Fact]
        public void AppSdkKeepsNoStore()
        {
            Start(WinDeviceType.APPSDK);
            mService.dbUpdateLoginUser(new DBLoginUserInfo { userID = "u1001" });
            // An APPSDK service keeps no store: the update has no effect, the synchronous list is
            // null and neither store file is created.
            Assert.Null(mService.dbSyncGetLoginUserList());
            Assert.False(File.Exists(Path.Combine(mFolder, "desk.mdb")));
            Assert.False(File.Exists(Path.Combine(mFolder, "database.db")));
        }

        [Fact]
        public void PcClientStoresLoginUsersAndListsThemThroughTheObserver()
        {
            Start(WinDeviceType.PC_CLIENT);
            mService.dbUpdateLoginUser(new DBLoginUserInfo { userID = "u1001", autoLogin = true, date = 1700000000 });
            // This call answers through the observer, unlike dbSyncGetLoginUserList, which returns
            // the list.
            mService.dbGetLoginUserList();
            List<DBLoginUserInfo> users = (List<DBLoginUserInfo>)WaitFor(nameof(INemoServiceObserver.onDBGetLoginUserListResult))[0];
            DBLoginUserInfo user = Assert.Single(users);
            Assert.Equal("u1001", user.userID);
            Assert.True(user.autoLogin);
            // A PC client creates both store files in the folder handed to the factory.
            Assert.True(File.Exists(Path.Combine(mFolder, "desk.mdb")));
            Assert.True(File.Exists(Path.Combine(mFolder, "database.db")));
        }

        [Fact]
        public void PcClientStoresTheServerAddressAndReadsTheSameBack()
        {
            Start(WinDeviceType.PC_CLIENT);
            DBAddressInfo address = new DBAddressInfo { mServerAddress = "srv.test", mHttpPort = 8080, mHttpsPort = 8443 };
            mService.dbUpdateServerAddress(address);
            DBAddressInfo stored = mService.dbGetServerAddress();
            // Both operators are asserted so the value read back is checked by == and by != alike.
            Assert.True(stored == address);
            Assert.False(stored != address);
        }
        #endregion

        #region calls
        [Fact]
        public void PlacedCallConnectsAndHangsUp()
        {
            LogInAndConnect();
            int index = PlaceCall("9001");
            // The call just connected is the active one.
            Assert.Equal(index, mService.getActiveCallIndex());

            mService.hangup(index, "LOCAL_HANGUP");
            WaitForCallState(index, CallStateManaged.CALL_STATE_ENDED);
            List<CallStateChangedInfoManaged> states = CallStates(index);
            // Exactly these three states, in this order; any other state recorded for this index
            // fails the test.
            Assert.Equal(new[] { CallStateManaged.CALL_STATE_CALLING, CallStateManaged.CALL_STATE_CONNECTED, CallStateManaged.CALL_STATE_ENDED },
                states.Select(s => s.state).ToArray());
            // The reason given to hangup comes back on the ENDED update.
            Assert.Equal("LOCAL_HANGUP", states.Last().reason);
            // -1 once no call is active.
            Assert.Equal(-1, mService.getActiveCallIndex());
        }

        // Senders may drop the Base64 padding: none, one and two '=' are missing here. A PC client also shows the
        // name in the caller's video, whose layout carries it so.
        [Theory]
        [InlineData("王医生")]
        [InlineData("Dr Li")]
        [InlineData("Dr Wang")]
        public void IncomingCallShowsTheCallersNameAndIsAccepted(string name)
        {
            // No login or cloud here: the invite is fed straight into the service as if pushed by
            // the access server.
            Start(WinDeviceType.PC_CLIENT);
            // "Dr Li" is 5 UTF-8 bytes, Base64 "RHIgTGk=", so trimming drops one '='; the 7 bytes
            // of "Dr Wang" lose two, and the 9 bytes of the first name lose none.
            string invite = new JObject
            {
                ["type"] = "invite",
                ["callIndex"] = 77,
                ["remoteName"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(name)).TrimEnd('='),
                ["remoteUri"] = "2002@DESK"
            }.ToString();
            // The message goes in as UTF-8 bytes with the flag false, as the access-server
            // forwarding passes it.
            mService.notifyCallMsgReceived(Encoding.UTF8.GetBytes(invite), false);

            CallInfoManaged call = ((IncomingCallInfoManaged)WaitFor(nameof(INemoServiceObserver.onCallInvitation))[0]).callInfo;
            Assert.Equal(name, call.remoteName);
            Assert.Equal("2002@DESK", call.remoteUri);

            mService.acceptCall(new AcceptCallInfo { call_index = call.callIndex });
            WaitForCallState(call.callIndex, CallStateManaged.CALL_STATE_CONNECTED);
            Assert.Equal(call.callIndex, mService.getActiveCallIndex());
            // After accepting, a layout with a single entry is expected: the caller's video.
            WaitFor(nameof(INemoServiceObserver.onVideoStreamChanged), a => ((LayoutChangedInfoManaged)a[0]).layoutInfos.Length == 1);
        }

        [Fact]
        public void AddedCalleesAreCalledAndACancelledOneIsWithdrawn()
        {
            LogInAndConnect();
            int index = PlaceCall("9001");
            mService.addOtherCallee(new AddOtherCalleeInfo
            {
                call_index = index,
                call_added_uris = new[] { new CalleeInfo { uri = "3001@DESK" }, new CalleeInfo { uri = "3002@DESK" } }
            });
            mService.cancelAddCallee(new CancelAddCallee { call_index = index, call_added_uris = new[] { "3002@DESK" } });

            // Waiting for CANCELED first means the earlier CALLING updates are already recorded
            // when the sequence is read below.
            WaitFor(nameof(INemoServiceObserver.onConfereeStateChanged), a => ((ConfereeStateInfoManaged)a[0]).state == "CANCELED");
            // Both added callees are called, then only the cancelled one is withdrawn; 3001@DESK
            // stays CALLING.
            Assert.Equal(new[] { "3001@DESK CALLING", "3002@DESK CALLING", "3002@DESK CANCELED" },
                mObserver.Calls(nameof(INemoServiceObserver.onConfereeStateChanged)).Select(a => (ConfereeStateInfoManaged)a[0])
                    .Select(c => c.uri + " " + c.state));
        }

        [Fact]
        public void CallModeAndMicMuteChangeWhatTheCallSends()
        {
            LogInAndConnect();
            // Camera 0 is the one that sends 1920x1080, as the device test shows.
            UseCamera(0);
            int index = PlaceCall("9001");
            StatisticsInfo before = mService.getStatisticsInfo();
            Assert.Equal("1920x1080", before.people.videoTxInfo[0].resolution);
            Assert.True(before.people.audioTxInfo[0].actBw > 0);

            // Arguments are passed exactly as the SDK takes them; after the change, video
            // transmission reads "0x0" while audio still has bandwidth.
            mService.changeCallMode(index, (CallModeManaged)1, false, true); // audio only
            StatisticsInfo audioOnly = mService.getStatisticsInfo();
            Assert.Equal("0x0", audioOnly.people.videoTxInfo[0].resolution);
            Assert.True(audioOnly.people.audioTxInfo[0].actBw > 0);

            mService.SetMicMute(index, true);
            // Muting drops the audio bandwidth sent to 0, read straight after the call.
            Assert.Equal(0, mService.getStatisticsInfo().people.audioTxInfo[0].actBw);
        }
        #endregion

        #region media devices and settings
        [Fact]
        public void DevicesAreListedAndSettingsReadBack()
        {
            Start();
            // Each of the three device kinds lists at least one device.
            foreach (MediaDevTypeManaged type in new[] { MediaDevTypeManaged.MEDIADEV_TYPE_AUDIOCAPTURE, MediaDevTypeManaged.MEDIADEV_TYPE_AUDIORENDER, MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP })
            {
                Assert.NotEmpty(mService.GetMediaDevList(type));
            }

            // the people camera chosen caps what the client offers to send
            UseCamera(1);
            // The provision's cap follows the chosen camera: camera 1 gives 1280_720 and camera 0
            // gives 1920_1080.
            Assert.Equal("1280_720", mService.restGetProvision().maxResolutionPvtxCapture);
            UseCamera(0);
            Assert.Equal("1920_1080", mService.restGetProvision().maxResolutionPvtxCapture);

            mService.SetSpeakerVolume(30);
            Assert.Equal(30, mService.GetSpeakerVolume());
            // 0.25 is exact in binary floating point, so an exact Equal holds after the round
            // trip.
            mService.SetMicEndpointVolumeScaler(0.25f);
            Assert.Equal(0.25f, mService.GetMicEndpointVolumeScaler());

            // Started opposite to what is set (0 and auto), so the read-back proves both were
            // written.
            int value = 0;
            bool isAuto = true;
            // Property 0, value 70, not automatic; Set reports success by returning true.
            Assert.True(mService.cameraControl_SetValue(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA, (CameraControlProperty)0, 70, false));
            Assert.True(mService.cameraControl_GetValue(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA, (CameraControlProperty)0, ref value, ref isAuto));
            Assert.Equal(70, value);
            Assert.False(isAuto);
        }
        #endregion

        #region content, recording
        [Fact]
        public void SharedScreenIsSentUntilSharingStops()
        {
            LogInAndConnect();
            int index = PlaceCall("9001");
            // The dual stream is started before screen capture; the state change arrives with the
            // call index at 0 and the state at 1.
            mService.dualStreamStart(index, DualStreamModeManaged.PERSENTER_MODE, DualStreamTypeManaged.DUALSTREAM_TYPE_START, false);
            mService.startScreenCapture();
            WaitFor(nameof(INemoServiceObserver.onDualStreamStateChanged), a => (DualStreamStateManaged)a[1] == DualStreamStateManaged.DUALSTREAM_STATE_STARTED);
            // While sharing, exactly one content video stream is sent.
            Assert.Single(mService.getStatisticsInfo().content.videoTxInfo);

            mService.dualStreamStop(index, DualStreamModeManaged.PERSENTER_MODE, DualStreamTypeManaged.DUALSTREAM_TYPE_START);
            mService.stopScreenCapture();
            object[] stopped = WaitFor(nameof(INemoServiceObserver.onDualStreamStateChanged), a => (DualStreamStateManaged)a[1] == DualStreamStateManaged.DUALSTREAM_STATE_IDLE);
            // The IDLE update carries the index of the call that stopped sharing.
            Assert.Equal(index, stopped[0]);
            Assert.Empty(mService.getStatisticsInfo().content.videoTxInfo);
        }

        [Fact]
        public void RecordingStartsPausesResumesAndStops()
        {
            LogInAndConnect();
            int index = PlaceCall("9001");
            // The four requests go out back to back without waiting; the states below must still
            // arrive in request order.
            mService.requestStartRecording(index, "9001", false);
            mService.requestPauseRecording(index, "9001");
            mService.requestResumeRecoring(index, "9001");
            mService.requestStopRecording(index, "9001");

            WaitFor(nameof(INemoServiceObserver.onRecordingStateChanged), a => ((RecordStateChangedManaged)a[0]).state == "STOPPED");
            Assert.Equal(new[] { "RECORDING", "PAUSED", "RECORDING", "STOPPED" },
                mObserver.Calls(nameof(INemoServiceObserver.onRecordingStateChanged)).Select(a => ((RecordStateChangedManaged)a[0]).state));
            Assert.All(mObserver.Calls(nameof(INemoServiceObserver.onOperateRecordAck)), a => Assert.Equal("OK", (string)JObject.Parse((string)a[0])["result"]));
            // Only two acks are recorded across the four operations, and each carries "OK" in its
            // JSON result.
            Assert.Equal(2, mObserver.Calls(nameof(INemoServiceObserver.onOperateRecordAck)).Length);
        }
        #endregion

        #region layout, roster, statistics
        [Fact]
        public void LayoutRosterAndStatisticsFollowTheCall()
        {
            LogInAndConnect();
            // Camera 1 caps the sent video at 1280x720, checked in the statistics below.
            UseCamera(1);
            PlaceCall("9001", "3001@DESK");

            mService.requestLayoutInfo();
            // Exactly two layout updates: requestLayoutInfo yields the second, which shows two
            // videos for the two far ends.
            Recorded.Eventually(() => mObserver.Calls(nameof(INemoServiceObserver.onVideoStreamChanged)).Length == 2, TIMEOUT, "no layout");
            LayoutChangedInfoManaged layout = (LayoutChangedInfoManaged)mObserver.Calls(nameof(INemoServiceObserver.onVideoStreamChanged))[1][0];
            Assert.Equal(2, layout.layoutInfos.Length);

            mService.requestRoster(0, 10);
            RosterInfoManaged roster = (RosterInfoManaged)WaitFor(nameof(INemoServiceObserver.onRosterChanged))[0];
            // Participants come in the order of callee first, then the group member.
            Assert.Equal(new[] { "9001", "3001@DESK" }, roster.participants);

            StatisticsInfo stats = mService.getStatisticsInfo();
            Assert.Equal(new[] { "9001", "3001@DESK" }, stats.people.videoRxInfo.Select(v => v.disName));
            Assert.Equal("1280x720", stats.people.videoTxInfo[0].resolution);
            Assert.Equal("Dr Wang", stats.people.audioTxInfo[0].disName);
            Assert.True(stats.networkInfo.txDetectBw > 0);
        }
        #endregion

        #region cloud
        // (the SDK's invite reaching the access server: WebSocketTests)
        [Fact]
        public void SdkLoginReachesTheObserver()
        {
            LoginResponse login = LogIn();
            Assert.False(string.IsNullOrEmpty(login.securityKey));
            Assert.Contains(mCloud.State.Accounts, a => a.ExtId == EXT_ID && a.ExternalUserId == "u1001");
        }

        [Fact]
        public void RoomLogsInBySnItsLicenceActivationIsRefusedAndLogoutEndsItsKey()
        {
            CloudState state = new CloudState();
            state.Devices.Add(new RoomDevice { Id = 201, Sn = "SN-ROOM-1", Name = "Room 1", Number = "20001" });
            mCloud = LocalCloud.Start(state);
            // BRUCE is the device type that logs in by serial number.
            Start(WinDeviceType.BRUCE);
            mService.setServerAddress(mCloud.Address());
            // Null means no saved login; the device info request follows the login.
            mService.restNemoRoomlogin("SN-ROOM-1", "ME90", null);
            object[] login = WaitFor(nameof(INemoServiceObserver.onRestLoginResult));
            Assert.Equal(RestAPIResults.NoError, login[1]);
            Assert.Equal("20001", ((LoginEPResponse)login[0]).number);
            Assert.Equal(RestAPIResults.NoError, WaitFor(nameof(INemoServiceObserver.onRestGetNemoRoomDeviceInfo))[1]);

            mService.restNemoRoomTouchLicenseActive("MC-1", "CODE-1");
            // The whole argument list is compared: no answer, and the refusal code.
            Assert.Equal(new object[] { null, RestAPIResults.E_400_700001_TouchLicenseInvalid }, WaitFor(nameof(INemoServiceObserver.onRestLicenseActiveResult)));

            mService.restNemoRoomlogout("SN-ROOM-1");
            Assert.Equal(RestAPIResults.NoError, WaitFor(nameof(INemoServiceObserver.onRestLogoutResult))[0]);

            // started again on its saved login, the room's old key is refused (401)
            mService.restNemoRoomlogin("SN-ROOM-1", "ME90", (LoginEPResponse)login[0]);
            // nth 2 skips the device-info answer of the first login.
            Assert.Equal(RestAPIResults.E_401_InvalidConfPassword, mObserver.WaitFor(nameof(INemoServiceObserver.onRestGetNemoRoomDeviceInfo), TIMEOUT, 2)[1]);
        }

        [Fact]
        public void DtmfDigitsAreSignalledToTheFarEnd()
        {
            string key = LogInAndConnect();
            int index = PlaceCall("9001");
            mService.dialDtmf(index, "9001", "1234#");
            JObject dtmf = WaitForSignal(key, "dtmf");
            Assert.Equal("1234#", (string)dtmf["content"]);
            Assert.Equal("9001", (string)dtmf["peerUri"]);
        }
        #endregion
    }
}
