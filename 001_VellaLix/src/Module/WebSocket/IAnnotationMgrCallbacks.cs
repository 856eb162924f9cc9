/*
 * Annotation channel callbacks: connection state, opening with a width and height, closing, a
 * drawn line, clearing all lines, and received-line notices.
 */
using VellaLix.Service.Types;

namespace VellaLix.Module.WebSocket
{
    public interface IAnnotationMgrCallbacks
    {
        void onAnnotationServerConnChanged(WSConnectionStatus status);

        void onAnnotationOpened(int width, int height);
        void onAnnotationClosed();
        void onAnnotationLineDrawed(DrawLineResponseData data);
        void onAnnotationAllLinesCleared();
        void onAnnotationNotifyLineRecved(NotifyRecvedCommandMetaData data);
    }
}
