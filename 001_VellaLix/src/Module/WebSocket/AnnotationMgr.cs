/*
 * Binds the shared drawing-board socket to the annotation. onAnnotationStateChanged passes the
 * SDK's state to onBoardStateChanged with no start data, so a board this client opens is announced
 * at the default size. Each inherited raise hook forwards to the matching IAnnotationMgrCallbacks
 * member on the shared worker.
 */
using VellaLix.Service.Types;
using WinXYSDK;

namespace VellaLix.Module.WebSocket
{
    /// <summary>The annotation's drawing socket, opened and closed as the annotation state given to it says.</summary>
    public class AnnotationMgr : DrawingBoardMgr
    {
        private readonly IAnnotationMgrCallbacks mCallbacks;

        /// <summary>Clear the lines when the annotation starts.</summary>
        public bool NeedClearLine { get; set; }

        /// <summary>
        /// With an empty prefix, the board url is used as given, or a relative path is resolved
        /// against the access server, until setHostUrlPrefix changes this.
        /// </summary>
        public AnnotationMgr(RestAPI.RestAPI restAPI, IAnnotationMgrCallbacks callbacks, WinDeviceType deviceType)
            : base("AnnotationMgr", restAPI, deviceType, string.Empty)
        {
            mCallbacks = callbacks;
        }

        public void onAnnotationStateChanged(AnnotationStateInfoManaged info, bool openBySelf)
        {
            // Lines are cleared only when this call actually opened the socket (true result). The
            // clear command waits in the pending queue until the socket opens.
            if (onBoardStateChanged(info.isStarted, info.url, null, openBySelf) && NeedClearLine)
            {
                clearAllLines();
            }
        }

        public void notifyAnnotationRecved(string cid)
        {
            notifyRecved(cid);
        }

        protected override void raiseConnChanged(WSConnectionStatus status)
        {
            mCallbacks.onAnnotationServerConnChanged(status);
        }

        protected override void raiseOpened(int width, int height)
        {
            mCallbacks.onAnnotationOpened(width, height);
        }

        protected override void raiseClosed()
        {
            mCallbacks.onAnnotationClosed();
        }

        protected override void raiseLineDrawed(DrawLineResponseData data)
        {
            mCallbacks.onAnnotationLineDrawed(data);
        }

        protected override void raiseAllLinesCleared()
        {
            mCallbacks.onAnnotationAllLinesCleared();
        }

        protected override void raiseNotifyRecved(NotifyRecvedCommandMetaData data)
        {
            mCallbacks.onAnnotationNotifyLineRecved(data);
        }
    }
}
