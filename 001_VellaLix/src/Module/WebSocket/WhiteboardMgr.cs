/*
 * Connects the shared drawing-board logic in DrawingBoardMgr to the whiteboard. The SDK's
 * whiteboard state reports go into the base's onBoardStateChanged. Each raise hook the base
 * overrides is forwarded one-to-one to the matching onWhiteboard method of the callbacks object
 * given at construction. That object therefore receives every connection, open, close, line, clear
 * and notify event. No state other than that reference is kept here.
 */
using VellaLix.Service.Types;
using WinXYSDK;

namespace VellaLix.Module.WebSocket
{
    /// <summary>The whiteboard's drawing socket, opened and closed as the SDK reports the whiteboard's state.</summary>
    public class WhiteboardMgr : DrawingBoardMgr
    {
        /// <summary>
        /// Set once in the constructor and used by every raise hook; never checked for null.
        /// </summary>
        private readonly IWhiteboardMgrCallbacks mCallbacks;

        public WhiteboardMgr(RestAPI.RestAPI restAPI, IWhiteboardMgrCallbacks callbacks, WinDeviceType deviceType, string urlPrefix)
            : base("WhiteboardMgr", restAPI, deviceType, urlPrefix)
        {
            mCallbacks = callbacks;
        }

        /// <summary>
        /// Unpacks the SDK's whiteboard state into started flag, url and data and passes them on
        /// unchanged with openBySelf; acting on them is left to the base class.
        /// </summary>
        public void onWhiteboardStateChanged(WhiteboardStateInfoManaged info, bool openBySelf)
        {
            onBoardStateChanged(info.isStarted, info.url, info.data, openBySelf);
        }

        protected override void raiseConnChanged(WSConnectionStatus status)
        {
            mCallbacks.onWhiteboardServerConnChanged(status);
        }

        protected override void raiseOpened(int width, int height)
        {
            mCallbacks.onWhiteboardOpened(width, height);
        }

        protected override void raiseClosed()
        {
            mCallbacks.onWhiteboardClosed();
        }

        protected override void raiseLineDrawed(DrawLineResponseData data)
        {
            mCallbacks.onWhiteboardLineDrawed(data);
        }

        protected override void raiseAllLinesCleared()
        {
            mCallbacks.onWhiteboardAllLinesCleared();
        }

        protected override void raiseNotifyRecved(NotifyRecvedCommandMetaData data)
        {
            mCallbacks.onWhiteboardNotifyRecved(data);
        }
    }
}
