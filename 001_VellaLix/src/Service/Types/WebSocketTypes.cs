using System.Collections.Generic;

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

    /// <summary>
    /// A line drawn on the whiteboard or annotation, as the drawing server echoes it (DrawingBoardMgr's DRAW_LINE):
    /// the first part of a line (isStart) carries its color and width; points are x0,y0,x1,y1,…; cid names the command.
    /// </summary>
    public class DrawLineResponseData
    {
        public string lineId;
        public string color;
        public int width;
        public List<double> points;
        public bool isStart;
        public bool isComplete;
        public string cid;
    }

    /// <summary>The drawing server's notice that a command (cid) was received.</summary>
    public class NotifyRecvedCommandMetaData
    {
        public string cid;
    }
}
