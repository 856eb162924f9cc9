/*
 * Runs the NemoSDK facade from NemoSDKFactory over a temp folder, started against an in-process
 * cloud from LocalCloud, with INemoSDKCallback calls recorded by a Moq mock. Tests call login,
 * join, conference, share and device methods, then take callbacks in order through Next. Next
 * shares mTaken, so repeated waits on one name return successive calls. Some checks read the
 * cloud's state or push a signal over its socket, and one reads camera capability from the service
 * behind the facade.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CloudStandIn;
using Moq;
using NemoSDK;
using VellaLix.Module.RestAPI;
using VellaLix.Service;
using WinXYSDK;
using Xunit;

namespace VellaLix.Tests
{
    /// <summary>
    /// The NemoSDK facade as VideoMeeting uses it: created over a fresh folder, started against the cloud
    /// stand-in (in-process) with the SDK stand-in underneath, and answered through INemoSDKCallback.
    /// </summary>
    [Collection("NemoService")] // one service a process: NemoServiceFactory and the media host are single
    public class NemoSDKTests : IDisposable
    {
        const string EXT_ID = "EXT-CLINIC";
        static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(15);

        readonly string mFolder = Path.Combine(Path.GetTempPath(), "nemosdk-" + Guid.NewGuid().ToString("N"));
        readonly CloudServer mCloud;
        readonly Mock<INemoSDKCallback> mEvents = new Mock<INemoSDKCallback>();
        /// <summary>
        /// Handed to every Next call; the runs of OnCallState waits below rely on it moving past
        /// calls already taken.
        /// </summary>
        readonly Dictionary<string, int> mTaken = new Dictionary<string, int>();
        readonly INemoSDK mSDK;

        public NemoSDKTests()
        {
            Directory.CreateDirectory(mFolder);
            mCloud = LocalCloud.Start(new CloudState { Meetings = { new CloudMeeting { Number = "9001" } } });
            mSDK = NemoSDKFactory.Create(mEvents.Object, mFolder);
            // Started with empty and -1 arguments, so only the cloud's HTTP address is given.
            mSDK.Start("", -1, "", -1, mCloud.HttpAddress);
        }

        public void Dispose()
        {
            // The SDK shuts down before the cloud it talks to is stopped.
            mSDK.Shutdown();
            mCloud.Stop();
            try { Directory.Delete(mFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>The arguments of the next callback of that name, waited for with a bound.</summary>
        object[] Next(string name)
        {
            return mEvents.Next(mTaken, name, TIMEOUT);
        }

        void LogIn()
        {
            mSDK.Login("u1001", "Dr Wang", EXT_ID);
            Assert.Equal(SDKLoginState.LOGIN_SUCCESS, Next("OnLoginState")[0]);
        }

        SDKCallStateInfo NextCallState()
        {
            return (SDKCallStateInfo)Next("OnCallState")[0];
        }

        [Fact]
        public void LoginRegistersTheUserAndLogoutEndsIt()
        {
            mSDK.Login("u1001", "Dr Wang", EXT_ID);
            object[] login = Next("OnLoginState");
            Assert.Equal(SDKLoginState.LOGIN_SUCCESS, login[0]);
            Assert.Null(login[1]);
            SDKLoginInfo info = (SDKLoginInfo)login[2];
            Assert.Equal("u1001", info.userId);
            Assert.Equal("Dr Wang", info.displayName);
            // Login registers an account in the cloud tied to both the app id and the external
            // user id.
            Assert.Contains(mCloud.State.Accounts, a => a.ExtId == EXT_ID && a.ExternalUserId == "u1001");

            mSDK.Logout();
            object[] logout = Next("OnLoginState");
            Assert.Equal(SDKLoginState.LOGGED_OUT, logout[0]);
            Assert.Null(logout[1]);
        }

        [Fact]
        public void LoginWhereNoCloudAnswersFails()
        {
            // Restarted against a free port where nothing listens: the failure carries an error
            // and no login info.
            mSDK.Start("", -1, "", -1, "http://127.0.0.1:" + CloudServer.FreePort());
            mSDK.Login("u1001", "Dr Wang", EXT_ID);
            object[] login = Next("OnLoginState");
            Assert.Equal(SDKLoginState.LOGIN_FAILED, login[0]);
            Assert.NotNull(login[1]);
            Assert.Null(login[2]);
        }

        [Fact]
        public void LoginOfAnUnknownAppIsRefused()
        {
            // EXT_ID becomes a known app id, then a different id logs in; the refusal uses the
            // invalid-account code, and no account is created for it.
            mCloud.State.SdkExtIds.Add(EXT_ID);
            mSDK.Login("u1001", "Dr Wang", "EXT-UNKNOWN");
            object[] login = Next("OnLoginState");
            Assert.Equal(SDKLoginState.LOGIN_FAILED, login[0]);
            Assert.Equal((int)RestAPIResults.E_403_2001_InvalidAccountPsw, ((SDKError)login[1]).code);
            Assert.Null(login[2]);
            Assert.DoesNotContain(mCloud.State.Accounts, a => a.ExtId == "EXT-UNKNOWN");
        }

        [Fact]
        public void DevicesAreListedAndTheChosenCameraIsUsed()
        {
            // Every device type must list at least one device with both a name and an id.
            foreach (SDKMediaDevType type in Enum.GetValues(typeof(SDKMediaDevType)))
            {
                SDKMediaDevInfo[] devs = mSDK.GetDevList(type);
                Assert.NotEmpty(devs);
                Assert.All(devs, d => Assert.False(string.IsNullOrEmpty(d.devName) || string.IsNullOrEmpty(d.devId)));
            }

            // what the camera captures at most follows the camera chosen
            SDKMediaDevInfo[] cameras = mSDK.GetDevList(SDKMediaDevType.SDKAV_SOURCE_VIDEO);
            INemoService service = NemoServiceFactory.getNemoService();
            // Needs at least two cameras; the maximum capture size read after each choice differs,
            // so it follows the chosen camera.
            mSDK.ChooseDev(SDKMediaDevType.SDKAV_SOURCE_VIDEO, SDKCameraOrdinal.SDKCameraUp, cameras[1].devId);
            VideoCaptureCapabilityManaged second = service.GetMaxCameraCapability(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA);
            mSDK.ChooseDev(SDKMediaDevType.SDKAV_SOURCE_VIDEO, SDKCameraOrdinal.SDKCameraUp, cameras[0].devId);
            VideoCaptureCapabilityManaged first = service.GetMaxCameraCapability(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA);
            Assert.NotEqual(first.width * first.height, second.width * second.height);
        }

        [Fact]
        public void JoinAndHangUpGoThroughTheCallStatesInOrder()
        {
            LogIn();
            // Joining reports connecting with the meeting number, then connected; hanging up
            // reports disconnecting, then disconnected, all under one callIndex.
            mSDK.JoinMeeting("9001", "Dr Wang", "");
            SDKCallStateInfo connecting = NextCallState();
            Assert.Equal(SDKCallState.CALL_CONNECTING, connecting.state);
            Assert.Equal("9001", connecting.meetingNumber);
            Assert.Equal(SDKCallState.CALL_CONNECTED, NextCallState().state);

            mSDK.Hangup();
            Assert.Equal(SDKCallState.CALL_DISCONNECTING, NextCallState().state);
            SDKCallStateInfo ended = NextCallState();
            Assert.Equal(SDKCallState.CALL_DIS_CONNECTED, ended.state);
            Assert.Equal(connecting.callIndex, ended.callIndex);
        }

        [Fact]
        public void CallToANumberTheCloudDoesNotKnowEndsWithItsReason()
        {
            LogIn();
            // An unknown number still starts connecting, then ends disconnected with the cloud's
            // reason text.
            mSDK.JoinMeeting("7070707", "Dr Wang", "");
            Assert.Equal(SDKCallState.CALL_CONNECTING, NextCallState().state);
            SDKCallStateInfo ended = NextCallState();
            Assert.Equal(SDKCallState.CALL_DIS_CONNECTED, ended.state);
            Assert.Equal("unknown number 7070707", ended.reason);
        }

        [Fact]
        public void IncomingCallShowsTheCallersName()
        {
            LogIn();
            // The provision's securityKey addresses the push socket; the signal is sent only once
            // exactly one such socket is open.
            string key = NemoServiceFactory.getNemoService().restGetProvision().securityKey;
            Recorded.Eventually(() => mCloud.Sockets.PushSocketCount(key) == 1, TIMEOUT, "no push socket");
            // remoteName travels Base64-encoded, and the callback reports it decoded.
            byte[] invite = Encoding.UTF8.GetBytes("{\"type\":\"invite\",\"callIndex\":5,\"remoteUri\":\"2002@DESK\",\"remoteName\":\""
                + Convert.ToBase64String(Encoding.UTF8.GetBytes("Dr Li")) + "\"}");
            mCloud.Sockets.PushSignal(key, invite, false);
            SDKIncomingCallInfo call = (SDKIncomingCallInfo)Next("OnIncomingCall")[0];
            Assert.Equal("Dr Li", call.remoteName);
            Assert.Equal("2002@DESK", call.remoteUri);
        }

        [Fact]
        public void CreatedConferenceIsJoined()
        {
            LogIn();
            // The cloud creates a meeting with the given name, and the call connects to that
            // meeting's number.
            mSDK.CreateConference("Consultation", "Dr Wang");
            Assert.Equal(SDKCallState.CALL_CONNECTING, NextCallState().state);
            SDKCallStateInfo connected = NextCallState();
            Assert.Equal(SDKCallState.CALL_CONNECTED, connected.state);
            CloudMeeting meeting = mCloud.State.Meetings.Single(m => m.DisplayName == "Consultation");
            Assert.Equal(meeting.Number, connected.meetingNumber);
        }

        [Fact]
        public void ShareStartsAndStopsInACallOnly()
        {
            // Outside a call, sharing raises OnSDKError; in a connected call it moves content to
            // started, then back to idle.
            mSDK.StartShare();
            Assert.NotNull(Next("OnSDKError")[0]);

            LogIn();
            mSDK.JoinMeeting("9001", "Dr Wang", "");
            // The connecting state is taken and skipped.
            NextCallState();
            Assert.Equal(SDKCallState.CALL_CONNECTED, NextCallState().state);
            mSDK.StartShare();
            Assert.Equal(SDKContentState.CONTENT_STARTED, Next("OnContentState")[0]);
            mSDK.StopShare();
            Assert.Equal(SDKContentState.CONTENT_IDLE, Next("OnContentState")[0]);
        }
    }
}
