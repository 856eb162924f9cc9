/*
 * Whiteboard channel callbacks, shaped like the annotation ones: connection state, opening with a
 * width and height, closing, drawn lines, clearing, and received notices.
 */
using VellaLix.Service.Types;

namespace VellaLix.Module.WebSocket
{
    public interface IWhiteboardMgrCallbacks
    {
        void onWhiteboardServerConnChanged(WSConnectionStatus status);

        void onWhiteboardOpened(int width, int height);
        void onWhiteboardClosed();
        void onWhiteboardLineDrawed(DrawLineResponseData data);
        void onWhiteboardAllLinesCleared();
        void onWhiteboardNotifyRecved(NotifyRecvedCommandMetaData data);
    }
}
