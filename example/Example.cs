/*
 * The library's example: the host program's part and no more. Given the cloud's address, an account, a display
 * name and a meeting number, it creates the NemoSDK facade, logs in, lists the devices, joins the meeting,
 * hangs up and logs out, printing each callback as it arrives and waiting for each step's answer.
 *
 *   mono Example.exe http://127.0.0.1:PORT USER_ID DISPLAY_NAME MEETING_NUMBER [EXT_ID]
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using NemoSDK;

namespace Example
{
    /// <summary>
    /// Drives the facade through one login, join, hangup and logout; each step blocks until the
    /// matching callback's state arrives or STEP_TIMEOUT passes, so the steps run strictly in
    /// order.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Each WaitFor gives up after this long without any queued answer; the wait restarts after
        /// every queued answer of the other name, so such answers can lengthen a step.
        /// </summary>
        private static readonly TimeSpan STEP_TIMEOUT = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Exit codes: 0 when every step succeeded, 1 when a step failed or timed out, 2 when fewer
        /// than four arguments were given.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("usage: Example.exe LOGIN_SERVER USER_ID DISPLAY_NAME MEETING_NUMBER [EXT_ID]");
                return 2;
            }
            string server = args[0], userId = args[1], displayName = args[2], meeting = args[3];
            // With no fifth argument the share extension id is the literal text
            // SHARE_EXTENSION_ID.
            string extId = args.Length > 4 ? args[4] : "SHARE_EXTENSION_ID";

            Printer printer = new Printer();
            // The facade's log directory is "data" beside the executable; the printer receives
            // every callback the facade makes.
            INemoSDK sdk = NemoSDKFactory.Create(printer, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
            try
            {
                // Empty proxy hosts with port -1 leave both proxies unset, as VideoMeeting's
                // toPort gives -1 for a port that is not a number.
                sdk.Start("", -1, "", -1, server);
                sdk.Login(userId, displayName, extId);
                // The queue holds states as their enum names, so the comparison is by text; a
                // first OnLoginState other than LOGIN_SUCCESS fails the run.
                if (printer.WaitFor("OnLoginState") != SDKLoginState.LOGIN_SUCCESS.ToString())
                {
                    return Fail("login failed");
                }

                // Walks each SDKMediaDevType value in declaration order and prints the devices the
                // facade lists for it.
                foreach (SDKMediaDevType type in Enum.GetValues(typeof(SDKMediaDevType)))
                {
                    foreach (SDKMediaDevInfo dev in sdk.GetDevList(type))
                    {
                        Console.WriteLine("device {0}: {1} ({2})", type, dev.devName, dev.devId);
                    }
                }

                sdk.JoinMeeting(meeting, displayName, "");
                string state;
                // CALL_CONNECTING may be reported several times; the loop skips each one and
                // judges the first other state, so CONNECTING, CONNECTING, CONNECTED succeeds
                // while CONNECTING, DIS_CONNECTED fails.
                do
                {
                    state = printer.WaitFor("OnCallState");
                }
                while (state == SDKCallState.CALL_CONNECTING.ToString());
                if (state != SDKCallState.CALL_CONNECTED.ToString())
                {
                    return Fail("call not connected");
                }

                sdk.Hangup();
                // Same pattern for the hangup: every CALL_DISCONNECTING is skipped, and only
                // CALL_DIS_CONNECTED as the next other state counts as ended.
                do
                {
                    state = printer.WaitFor("OnCallState");
                }
                while (state == SDKCallState.CALL_DISCONNECTING.ToString());
                if (state != SDKCallState.CALL_DIS_CONNECTED.ToString())
                {
                    return Fail("call not ended");
                }

                sdk.Logout();
                // The next OnLoginState after Logout must be LOGGED_OUT.
                if (printer.WaitFor("OnLoginState") != SDKLoginState.LOGGED_OUT.ToString())
                {
                    return Fail("logout failed");
                }
                Console.WriteLine("done");
                return 0;
            }
            catch (TimeoutException e)
            {
                // Only WaitFor's timeout is caught here; any other exception leaves Main after the
                // finally block has run.
                return Fail(e.Message);
            }
            finally
            {
                // Runs on every path out of the try, including each failure return, so the facade
                // is shut down once per run.
                sdk.Shutdown();
            }
        }

        private static int Fail(string why)
        {
            Console.WriteLine("FAILED: " + why);
            return 1;
        }

        /// <summary>Prints every callback and queues the steps' answers (callback name, state) for Main.</summary>
        private class Printer : INemoSDKCallback
        {
            /// <summary>
            /// Callbacks add from the facade's side while Main takes; an answer that arrives before
            /// Main calls WaitFor stays queued, so none is lost between a call and its wait.
            /// </summary>
            private readonly BlockingCollection<Tuple<string, string>> mAnswers = new BlockingCollection<Tuple<string, string>>();

            /// <summary>The state of the next callback named name; other callbacks in between are skipped.</summary>
            public string WaitFor(string name)
            {
                Tuple<string, string> answer;
                do
                {
                    // TryTake blocks up to STEP_TIMEOUT for the next answer; false means the queue
                    // stayed empty that long, which ends the step with a TimeoutException.
                    if (!mAnswers.TryTake(out answer, STEP_TIMEOUT))
                    {
                        throw new TimeoutException("no " + name + " within " + STEP_TIMEOUT.TotalSeconds + " s");
                    }
                }
                while (answer.Item1 != name);
                // Item2 is the state as its enum name, matched by Main against ToString() of the
                // expected state.
                return answer.Item2;
            }

            private static void Print(string name, string text)
            {
                // Local time to the millisecond, so the order and spacing of callbacks can be read
                // from the output.
                Console.WriteLine("{0:HH:mm:ss.fff} {1} {2}", DateTime.Now, name, text);
            }

            private static string Str(SDKError e)
            {
                // A null error gives an empty string, so a callback without an error prints only
                // its state.
                return e == null ? "" : string.Format(" error {0} {1}", e.code, e.msg);
            }

            public void OnSDKError(SDKError error)
            {
                Print("OnSDKError", Str(error));
            }

            public void OnLoginState(SDKLoginState state, SDKError error, SDKLoginInfo info)
            {
                Print("OnLoginState", state + Str(error) + (info == null ? "" : string.Format(" user {0}, name {1}, uri {2}", info.userId, info.displayName, info.callUri)));
                // Only OnLoginState and OnCallState queue an answer; every other callback is
                // printed and nothing more, so WaitFor never sees them.
                mAnswers.Add(Tuple.Create("OnLoginState", state.ToString()));
            }

            public void OnCallState(SDKCallStateInfo i)
            {
                Print("OnCallState", string.Format("call {0} {1} meeting {2} {3}", i.callIndex, i.state, i.meetingNumber, i.reason));
                mAnswers.Add(Tuple.Create("OnCallState", i.state.ToString()));
            }

            public void OnAddCalleeSate(SDKAddCalleeSate s)
            {
                Print("OnAddCalleeSate", string.Format("call {0} {1} {2}", s.callIndex, s.uri, s.state));
            }

            public void OnVideoStreams(SDKVideoStreamInfo[] streams, int participantNumber)
            {
                Print("OnVideoStreams", string.Format("{0} parties, streams: {1}", participantNumber,
                    string.Join(", ", Array.ConvertAll(streams, s => s.sourceId + " " + s.displayName))));
            }

            public void OnDeviceEvent(SDKDeviceEventParam p)
            {
                Print("OnDeviceEvent", p.devType.ToString());
            }

            public void OnIncomingCall(SDKIncomingCallInfo c)
            {
                Print("OnIncomingCall", string.Format("call {0} from {1} {2}", c.callIndex, c.remoteName, c.remoteUri));
            }

            public void OnContentState(SDKContentState state)
            {
                Print("OnContentState", state.ToString());
            }

            public void OnRosterInfo(SDKRosterInfo r)
            {
                Print("OnRosterInfo", string.Format("call {0}: {1} parties", r.callIndex, r.participantCount));
            }

            public void OnNetworkIndicatorLevel(int lvl)
            {
                Print("OnNetworkIndicatorLevel", lvl.ToString());
            }

            public void OnLogUploadResult(int errorCode, bool result)
            {
                Print("OnLogUploadResult", result + " " + errorCode);
            }

            public void OnLogUploadProgress(int progress)
            {
                Print("OnLogUploadProgress", progress + "%");
            }

            public void OnHoldMedia(int callIndex, bool onHold)
            {
                Print("OnHoldMedia", string.Format("call {0} on hold: {1}", callIndex, onHold));
            }
        }
    }
}
