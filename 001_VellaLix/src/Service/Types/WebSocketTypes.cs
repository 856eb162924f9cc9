namespace VellaLix.Service.Types
{
    // The data the web-socket managers (AccessMgr, WhiteboardMgr, AnnotationMgr) hand to their
    // callbacks (Module/WebSocket/I*Callbacks.cs). Each gets its members with the code that
    // fills it from the server's messages; none is read by the library yet.

    /// <summary>
    /// Connection state of a web socket (onAccessServer/Whiteboard/AnnotationServerConnChanged,
    /// made by WebSocketBase): whether it is connected and, when it is not, why.
    /// </summary>
    public class WSConnectionStatus
    {
        public bool connected;
        public WSError error;

        public WSConnectionStatus(bool connected, WSError error)
        {
            this.connected = connected;
            this.error = error;
        }
    }

    /// <summary>What happened to one of the user's devices (onAccessServerUserDeviceChanged).</summary>
    public enum DeviceUpdateOp
    {
    }

    /// <summary>The version information sent when registering with the access server (INemoService.reportVersionInfo).</summary>
    public class RegisterVersionInfo
    {
    }

    public class ScheduleMeetingContent
    {
    }

    public class CaptionNotify
    {
    }

    public class InDRCNotify
    {
    }

    public class ConfMgmtVoteSignature
    {
    }

    public class ConfMgmtVoteSignatureUser
    {
    }

    public class ConfMgmtAnswerPublish
    {
    }

    public class LayoutList
    {
    }

    public class StateReportRequest
    {
    }

    public class TranslationSource
    {
    }

    public class Translator
    {
    }

    /// <summary>A line drawn on the whiteboard or annotation, as the drawing server echoes it.</summary>
    public class DrawLineResponseData
    {
    }

    /// <summary>The drawing server's notice that a command was received.</summary>
    public class NotifyRecvedCommandMetaData
    {
    }
}
