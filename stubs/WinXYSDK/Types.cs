// Stand-in for the native media SDK (WinXYSDK): the data types the service names. A type carries the members some
// line of the service reads or writes; the state types the stand-in reports through its callbacks (recording,
// conferee, whiteboard, annotation, roster) carry the few members that say which call and which state (and, for the
// boards, where their socket is).
// Types the service only passes through are empty.
using System;

namespace WinXYSDK
{
    public class WinXYSDKParamManaged
    {
        public string logpath;
        public int logLevel;
        public int sysType;
        public string nemoMachineType;
        public string deviceModel;
        public string osVersion;
        public string swVersion;
        public string hwVersion;
        public string mpDebugFodler;
        public uint mpDebugMask;
        public string recordingStorageFolder;
        public string sdkFolder;
    }

    public class IconDataManaged
    {
        public IntPtr data;
    }

    public class UILayoutResourceManaged
    {
        public IntPtr viewId;
    }

    public class VideoCaptureCapabilityManaged
    {
        public int width;
        public int height;
        public int frameRate;
    }

    public class ChooseDevParamManaged
    {
        public MediaDevTypeManaged devType;
        public string symbolicLink;
        public AudioEndpointOrdinalManaged audioEndpointOrdinal;
        public VideoCaptureOrdinalManaged vidCapOrdinal;
    }

    public class MediaDevInfoManaged
    {
        public string devName;
        public string symbolicLink;
        public string deviceId;
    }

    public class AudioDeviceSourceManaged
    {
        public AECaseManaged aeCase;
        public bool bLocal;
        public int channelID;
        public AudioDecTypeManaged decisionType;
        public string deviceId;
        public float energyThreshold;
        public float weight;
    }

    public class CallStateChangedInfoManaged
    {
        public CallStateManaged state;
        public int callIndex;
        public string reason;
    }

    public class CallInfoManaged
    {
        public int callIndex;
        /// <summary>Base64 of the UTF-8 display name, as signalling carries it.</summary>
        public string remoteName;
        public string remoteUri;
    }

    public class IncomingCallInfoManaged
    {
        public CallInfoManaged callInfo;
    }

    public class VideoStreamRequestInfoManaged
    {
        public string sourceId;
        public bool isContent;
        public int width;
        public int height;
        public float framerate;
    }

    public class SourceIDInfoManaged
    {
        public string sourceId;
        public bool isContent;
        public int sourceKey;
    }

    public class LayoutInfoManaged
    {
        public LayoutVideoStateManaged layoutVideoState;
        public string dataSourceID;
        public bool isAudioMute;
        public UILayoutResourceManaged layoutUIResources;
        /// <summary>Base64 of the UTF-8 display name.</summary>
        public string remoteName;
    }

    public class LayoutChangedInfoManaged
    {
        public LayoutInfoManaged[] layoutInfos;
    }

    public class VideoStreamInfoManaged
    {
        public string sourceID;
        public bool bAudioMuted;
        public IntPtr viewHandle;
        public string displayName;
    }

    public class MicVolumeInfoManaged
    {
        public float volumeDB;
    }

    public class MediaFileEventArgMananged
    {
        public MediaFileEventTypeMananged eventType;
        public int errorCode;
        public long position;
        public bool hasAudio;
        public bool hasVideo;
        public int videoWidth;
        public int videoHeight;
        public int aspectRatioW;
        public int aspectRatioH;
        public long duration;
    }

    public class CDREventContentManaged
    {
        public long timestamp;
        public string device;
    }

    public class CDREventInfoManaged
    {
        public CDREventContentManaged content;
    }

    public class EventReportInfoManaged
    {
        public string reportInfo;
    }

    /// <summary>Recording state of a call: state is "RECORDING", "PAUSED" or "STOPPED".</summary>
    public class RecordStateChangedManaged
    {
        public string state;
    }

    /// <summary>State of a callee added to a call: state is "CALLING" or "CANCELED".</summary>
    public class ConfereeStateInfoManaged
    {
        public int callIndex;
        public string uri;
        public string state;
    }

    /// <summary>url: the board's socket path on the access server (see AnnotationStateInfoManaged).</summary>
    public class WhiteboardStateInfoManaged
    {
        public bool isStarted;
        public string url;
        /// <summary>The data whiteboardStart was given.</summary>
        public string data;
    }

    /// <summary>url: the board's socket path on the access server, /annotation?room={remote uri} (/whiteboard?room=… for
    /// the whiteboard), which the drawing manager puts after the access server's address.</summary>
    public class AnnotationStateInfoManaged
    {
        public bool isStarted;
        public string url;
    }

    /// <summary>Participants of a call (their URIs), the page requestRoster asked for.</summary>
    public class RosterInfoManaged
    {
        public int callIndex;
        public int participantCount;
        public string[] participants;
    }

    // Passed through by the service untouched.
    public class AudioDeviceEventManaged { }
    public class AudioDeviceParamManaged { }
    public class CallExceptionInfoManaged { }
    public class RecordStateNotifyManaged { }
    public class IMNotificationManaged { }
    public class VideoExceptionInfoManaged { }
    public class CallEventReportInfoManaged { }
    public class CallReplaceInfoManaged { }
    public class ConfMgmtInfoManaged { }
    public class AIParamManaged { }
    public class InspectionInfoManaged { }
    public class MicArrayBestMicInfoManaged { }
    public class CameraOperateManaged { }
    public class ExStreamStateManaged { }
    public class ExStreamVideoInfoManaged { }
    public class MediaDevEventParamManaged { }
    public class MediaDevErrorParamManaged { }
    public class MicConnectionStatusManaged { }
    public class VideoCaptureDevEventParamManaged { }
    public class VideoStreamInfoManagedAnnotation { }
    public class InOutReminderManaged { }
    public class CallModeInfoManaged { }
    public class SpeakersInfoPutManaged { }
    public class CustomLayoutInfoManaged { }
    public class XYSDKStatisticsManaged { }
    public class AVSessionParamManaged { }
    public class MediaFileInfoManaged { }
    public class MonitorInfoManaged { }
    public class AppInfoManaged { }
    public class DisplayDevInfoManaged { }
    public class AudioMeterInfoManaged { }
    public class VideoPreprocessorParamManaged { }
    public class Information { }
    public class ExternalVideoData { }
    public class ExternalAudioData { }
}
