using System.Collections.Generic;
using VellaLix.Module.RestAPI;

namespace VellaLix.Service.Types
{
    // The data the web-socket managers (AccessMgr, WhiteboardMgr, AnnotationMgr) hand to their
    // callbacks (Module/WebSocket/I*Callbacks.cs). A push whose fields nothing in the client names
    // keeps them all in CloudData.mFields.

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
        public string softVersion;
        public string hardVersion;
        public string model;
        public string packageName;
    }

    public class ScheduleMeetingContent : CloudData
    {
    }

    public class CaptionNotify : CloudData
    {
    }

    public class InDRCNotify : CloudData
    {
    }

    public class ConfMgmtVoteSignature : CloudData
    {
    }

    public class ConfMgmtVoteSignatureUser : CloudData
    {
    }

    public class ConfMgmtAnswerPublish : CloudData
    {
    }

    public class LayoutList : CloudData
    {
    }

    public class StateReportRequest : CloudData
    {
    }

    public class TranslationSource : CloudData
    {
    }

    public class Translator : CloudData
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
