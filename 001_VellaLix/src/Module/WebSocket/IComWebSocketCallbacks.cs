/*
 * Generic WebSocket callbacks: connection state changes, with text messages and binary data
 * delivered through separate methods.
 */
using VellaLix.Service.Types;

namespace VellaLix.Module.WebSocket
{
    public interface IComWebSocketCallbacks
    {
        void onComWebSocketConnChanged(WSConnectionStatus status);
        void onComWebSocketRecvMsg(string msg);
        void onComWebSocketRecvData(byte[] data);
    }
}
