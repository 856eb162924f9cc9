using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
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
    /// The web-socket managers as the program joins them: a service made by NemoServiceFactory (the SDK's device type),
    /// logged in to the cloud stand-in, whose socket side serves the push socket and the drawing rooms.
    /// </summary>
    [Collection("NemoService")] // one service a process
    public class WebSocketTests : IDisposable
    {
        const string EXT_ID = "EXT-CLINIC";
        /// <summary>
        /// One bound for every wait, so a callback that never arrives fails the test instead of
        /// hanging it.
        /// </summary>
        static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(15);

        readonly string mFolder = Path.Combine(Path.GetTempPath(), "websocket-" + Guid.NewGuid().ToString("N"));
        readonly CloudServer mCloud;
        readonly Mock<INemoServiceObserver> mObserver = new Mock<INemoServiceObserver>();
        /// <summary>
        /// Maps an observer member name to how many of its recorded calls have been read; xUnit
        /// builds a new instance per test, so counts start at zero.
        /// </summary>
        readonly Dictionary<string, int> mTaken = new Dictionary<string, int>();
        readonly INemoService mService;

        public WebSocketTests()
        {
            Directory.CreateDirectory(mFolder);
            // Meeting number 9001 is what calls dial and what names the drawing room.
            mCloud = LocalCloud.Start(new CloudState { Meetings = { new CloudMeeting { Number = "9001" } } });
            mService = NemoServiceFactory.createNemoService(mObserver.Object, mFolder, false, WinDeviceType.APPSDK);
            // Addressed before any login, since LogIn sends its request to this server.
            mService.setServerAddress(mCloud.Address());
        }

        public void Dispose()
        {
            mService.shutdown();
            mCloud.Stop();
            // Cleanup swallows IO and access errors, so a leftover file in the folder cannot fail
            // the test.
            try { Directory.Delete(mFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>The arguments of the next call of that observer member (calls are taken in order, once each).</summary>
        object[] Next(string name)
        {
            return mObserver.Next(mTaken, name, TIMEOUT);
        }

        static void Eventually(Func<bool> condition, string what)
        {
            // The description is prefixed with "no ", so a timeout reads as, for example, "no
            // registration".
            Recorded.Eventually(condition, TIMEOUT, "no " + what);
        }

        /// <summary>Logs in and waits for the server config (which names the access server); returns the login's key.</summary>
        string LogIn()
        {
            mService.restSDKAutoRegisterAndLogin(EXT_ID, "u1001", "Dr Wang");
            // The result's arguments are the LoginResponse at index 0 and the error code at index
            // 1.
            object[] login = Next("onRestLoginResult");
            Assert.Equal(RestAPIResults.NoError, login[1]);
            // Waiting here matters because accessServerConnect(null) later takes its address from
            // this config.
            Next("onRestServerConfigChanged");
            return ((LoginResponse)login[0]).securityKey;
        }

        /// <summary>Logs in and connects the push socket the server config names, whose pushed signalling goes to
        /// the SDK as the service's client hands it on; returns the login's key.</summary>
        string ConnectAccessServer()
        {
            string key = LogIn();
            // Installed before connecting, so every pushed message is handed back to the service
            // through notifyCallMsgReceived, with its flag kept.
            mObserver.Setup(o => o.onAccessServerCallMsgReceived(It.IsAny<byte[]>(), It.IsAny<bool>()))
                .Callback<byte[], bool>((msg, isSurv) => mService.notifyCallMsgReceived(msg, isSurv));
            // A null Uri means the address comes from the server config; UnknownKeyIsRefused
            // passes an explicit one instead.
            mService.accessServerConnect(null);
            Assert.True(((WSConnectionStatus)Next("onAccessServerConnChanged")[0]).connected);
            Eventually(() => mCloud.Sockets.PushSocketCount(key) == 1, "push socket of the login's key");
            return key;
        }

        static List<Point> Points(params double[] xy)
        {
            List<Point> points = new List<Point>();
            // Takes values in pairs and drops an odd trailing one: Points(1, 2, 3, 4) gives (1,2)
            // and (3,4), while Points(5) gives an empty list.
            for (int i = 0; i + 1 < xy.Length; i += 2)
            {
                points.Add(new Point(xy[i], xy[i + 1]));
            }
            return points;
        }

        /// <summary>Another party of the board's room on the stand-in's board socket.</summary>
        static ClientWebSocket JoinBoard(Uri board)
        {
            ClientWebSocket party = new ClientWebSocket();
            // Wait returns false if the handshake does not finish within TIMEOUT, which fails the
            // assertion.
            Assert.True(party.ConnectAsync(board, CancellationToken.None).Wait(TIMEOUT));
            return party;
        }

        /// <summary>The next text message on a socket, waited for with a bound.</summary>
        static string Receive(ClientWebSocket socket)
        {
            byte[] buffer = new byte[4096];
            Task<WebSocketReceiveResult> received = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
            Assert.True(received.Wait(TIMEOUT), "no board message");
            // Decodes only the Count bytes of a single receive, not the whole buffer.
            return Encoding.UTF8.GetString(buffer, 0, received.Result.Count);
        }

        /// <summary>Places a call and waits until it is connected; returns its index.</summary>
        int ConnectedCall()
        {
            mService.startCall(new MakeCallInfo { callee_uri = "9001", call_mode = 1, local_display_name = "Dr Wang" });
            CallStateChangedInfoManaged state;
            // Intermediate call states are read and skipped; if the call never connects, Next
            // times out.
            do
            {
                state = (CallStateChangedInfoManaged)Next("onCallStateUpdated")[0];
            }
            while (state.state != CallStateManaged.CALL_STATE_CONNECTED);
            return state.callIndex;
        }

        [Fact]
        public void AccessServerConnectsWithTheLoginsKeyAndDisconnects()
        {
            string key = ConnectAccessServer();

            mService.accessServerDisconnect();
            WSConnectionStatus status = (WSConnectionStatus)Next("onAccessServerConnChanged")[0];
            Assert.False(status.connected);
            Assert.Equal(WSError.E_NOERROR, status.error);
            Eventually(() => mCloud.Sockets.PushSocketCount(key) == 0, "socket closed at the server");
        }

        [Fact]
        public void VersionInfoIsRegistered()
        {
            string key = ConnectAccessServer();
            mService.reportVersionInfo(new RegisterVersionInfo { softVersion = "3.1.0", model = "PC" });
            // The registration arrives asynchronously, so it is polled until present before its
            // JSON is parsed.
            Eventually(() => mCloud.Sockets.Registration(key) != null, "registration");
            Assert.Equal("3.1.0", (string)JObject.Parse(mCloud.Sockets.Registration(key))["softVersion"]);
        }

        [Fact]
        public void PushedNotificationsReachTheirCallbacks()
        {
            string key = ConnectAccessServer();
            mCloud.Sockets.Push(key, "caption", new JObject { ["text"] = "Hello" });
            mCloud.Sockets.Push(key, "reboot", JValue.CreateNull());
            mCloud.Sockets.Push(key, "inspection", new JObject { ["start"] = true, ["inspectionId"] = "insp-7" });
            mCloud.Sockets.Push(key, "expDateInfo", new JObject { ["expDate"] = "2031-01-31", ["effectiveDays"] = 30 });

            // Next reads per member name, so these checks need not follow the push order across
            // different callbacks.
            Assert.Equal("Hello", (string)((CaptionNotify)Next("onAccessServerCaptionNotify")[0]).mFields["text"]);
            Next("onAccessServerRebootNotify");
            Assert.Equal(new object[] { true, "insp-7" }, Next("onAccessServerInspection"));
            // The pushed fields arrive as separate callback arguments: the date string and the day
            // count.
            Assert.Equal(new object[] { "2031-01-31", 30 }, Next("onAccessServerExpDateInfoUpdate"));
        }

        [Fact]
        public void SignallingGoesBothWaysThroughTheAccessServer()
        {
            string key = ConnectAccessServer();

            // the SDK's invite for an outgoing call reaches the access server
            mService.startCall(new MakeCallInfo { callee_uri = "9001", call_mode = 1, local_display_name = "Dr Wang" });
            Eventually(() => mCloud.Sockets.Signalling(key).Count > 0, "signalling at the access server");
            // The first signalling entry for the key is the invite, sent as UTF-8 JSON.
            JObject invite = JObject.Parse(Encoding.UTF8.GetString(mCloud.Sockets.Signalling(key)[0].msg));
            Assert.Equal("invite", (string)invite["type"]);
            Assert.Equal("9001", (string)invite["calleeUri"]);

            // what the access server pushes reaches the observer as it was sent (after the cloud's answer to the invite)
            byte[] bye = Encoding.UTF8.GetBytes("{\"type\":\"bye\",\"callIndex\":1,\"remoteUri\":\"9001\",\"reason\":\"HANGUP\"}");
            mCloud.Sockets.PushSignal(key, bye, true);
            // The match picks the call whose flag is true, skipping any forwarded messages with a
            // false flag; the bytes must come back as they were sent.
            Assert.Equal(new object[] { bye, true }, mObserver.WaitFor("onAccessServerCallMsgReceived", TIMEOUT, match: a => (bool)a[1]));
        }

        [Fact]
        public void UnknownKeyIsRefused()
        {
            mService.accessServerConnect(new Uri(mCloud.Sockets.Url + "/websocket/message?securityKey=nobody"));
            WSConnectionStatus status;
            do
            {
                status = (WSConnectionStatus)Next("onAccessServerConnChanged")[0]; // the handshake's connected first
            }
            while (status.connected);
            // The final not-connected status carries the security-key error.
            Assert.Equal(WSError.E_INVALIDATE_SECURITY_KEY, status.error);
        }

        [Fact]
        public void WhiteboardLinesAndClearAreEchoedBack()
        {
            ConnectAccessServer();
            int call = ConnectedCall();
            mService.startWhiteboard(call, "{\"width\":800,\"height\":600}");
            // The width and height come back from the JSON given at start.
            Assert.Equal(new object[] { 800, 600 }, Next("onWhiteboardOpened"));

            mService.startDrawing("#ff0000", 3, Points(1, 2, 3, 4));
            // The first segment is flagged as a start and carries the colour and width; its points
            // are flattened to x,y values.
            DrawLineResponseData first = (DrawLineResponseData)Next("onWhiteboardLineDrawed")[0];
            Assert.True(first.isStart);
            Assert.Equal("#ff0000", first.color);
            Assert.Equal(3, first.width);
            Assert.Equal(new double[] { 1, 2, 3, 4 }, first.points);

            mService.continueDrawing(Points(5, 6), true);
            DrawLineResponseData rest = (DrawLineResponseData)Next("onWhiteboardLineDrawed")[0];
            // Passing true marks the segment complete, and the continuation keeps the first
            // segment's line id.
            Assert.True(rest.isComplete);
            Assert.Equal(first.lineId, rest.lineId);
            Assert.Equal(new double[] { 5, 6 }, rest.points);

            mService.clearWhiteboard();
            Next("onWhiteboardAllLinesCleared");

            // another party in the board's room is shown the board open and is told when it stops
            using (ClientWebSocket party = JoinBoard(new Uri(mCloud.Sockets.Url + CloudSockets.WhiteboardPath + "?room=9001")))
            {
                // A party joining after the board opened is first sent the board's open state with
                // its size.
                Assert.Equal("{\"type\":0,\"data\":{\"start\":true,\"width\":800,\"height\":600}}", Receive(party));
                mService.stopWhiteboard(call);
                // Stopping the board tells the room start false, with no size.
                Assert.Equal("{\"type\":0,\"data\":{\"start\":false}}", Receive(party));
            }
        }

        [Fact]
        public void AnnotationLinesNoticeAndClearAreEchoedBack()
        {
            // the UI hands the SDK's annotation state to the service, saying that it opened the annotation itself
            mObserver.Setup(o => o.onAnnotationStateChanged(It.IsAny<AnnotationStateInfoManaged>()))
                .Callback<AnnotationStateInfoManaged>(info => mService.updateAnnotation(info, true));
            ConnectAccessServer();
            int call = ConnectedCall();
            mService.startAnnotation(call);
            Assert.Equal(new object[] { 1920, 1080 }, Next("onAnnotationOpened")); // no size given: the default

            mService.startAnnotationDrawing("#00ff00", 2, Points(7, 8), "c1");
            DrawLineResponseData first = (DrawLineResponseData)Next("onAnnotationLineDrawed")[0];
            Assert.True(first.isStart);
            // The caller's cid is echoed in the line response.
            Assert.Equal("c1", first.cid);
            Assert.Equal(new double[] { 7, 8 }, first.points);

            mService.continueAnnotationDrawing(Points(9, 10), true, "c2");
            DrawLineResponseData rest = (DrawLineResponseData)Next("onAnnotationLineDrawed")[0];
            Assert.True(rest.isComplete);
            Assert.Equal(first.lineId, rest.lineId);

            mService.notifyAnnotationRecved("c2");
            // The notice echoes the cid it was given.
            Assert.Equal("c2", ((NotifyRecvedCommandMetaData)Next("onAnnotationNotifyLineRecved")[0]).cid);

            mService.clearAnnotation();
            Next("onAnnotationAllLinesCleared");
        }
    }
}
