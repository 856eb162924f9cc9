// Stand-in for the native media SDK (WinXYSDK): the enums the service names, with only the values its code
// uses (plus the states the stand-in reports: CALL_STATE_CONNECTED, the dual-stream states).
namespace WinXYSDK
{
    /// <summary>State of a call as reported by onCallStateUpdated; IDLE and ERROR are what the auto-recall
    /// record keeps for a call that is over normally or abnormally.</summary>
    public enum CallStateManaged
    {
        IDLE = 0,
        CALL_STATE_CALLING,
        CALL_STATE_CONNECTED,
        CALL_STATE_ENDED,
        ERROR
    }

    public enum CallModeManaged
    {
    }

    public enum NetworkTypeManaged
    {
    }

    public enum MediaMuteTypeManaged
    {
        MEDIA_MUTE_AUDIO = 0,
        MEDIAMUTE_TYPE_AUDIO_CAPTURE,
        MEDIAMUTE_TYPE_VIDEO_CAPTURE
    }

    public enum DualStreamStateManaged
    {
        DUALSTREAM_STATE_IDLE = 0,
        DUALSTREAM_STATE_STARTED
    }

    public enum DualStreamModeManaged
    {
        PERSENTER_MODE = 0
    }

    public enum DualStreamTypeManaged
    {
        DUALSTREAM_TYPE_START = 0
    }

    public enum SoftSysTypeManaged
    {
        SYSTYPE_SDA = 0,
        SYSTYPE_APPSDK,
        SYSTYPE_DESKCLIENT
    }

    public enum VideoCaptureOrdinalManaged
    {
        VIDEOCAPTURE_ORDINAL_WEBCAMERA = 0
    }

    public enum VideoStreamTypeManaged
    {
        VIDEO_STREAM_TYPE_PEOPLE = 0
    }

    public enum AudioEndpointOrdinalManaged
    {
    }

    public enum AudioDeviceTypeManaged
    {
        AUDIO_DEVICE_SPK = 0,
        AUDIO_DEVICE_MIC
    }

    public enum MediaDevTypeManaged
    {
        MEDIADEV_TYPE_VIDEOCAP = 0,
        MEDIADEV_TYPE_AUDIOCAPTURE,
        MEDIADEV_TYPE_AUDIORENDER
    }

    public enum AECaseManaged
    {
        AE_HOST_TYPE_LOCALSPEAKER = 0
    }

    public enum AudioDecTypeManaged
    {
        AD_TYPE_SPKDATA_ONLY = 0
    }

    public enum MicArrayProcessManaged
    {
        MIC_ARRAY_PROCESS_NONE = 0,
        MIC_ARRAY_PROCESS_BEST_MICROPHONE_SELECTION
    }

    public enum HWCodecFrameworkManaged
    {
        HW_CODEC_FRAMEWORK_INTEL_MSDK = 0
    }

    public enum LayoutModeManaged
    {
        LAYOUT_MODE_GALLERY_CUSTOM = 0
    }

    public enum LayoutVideoStateManaged
    {
        ANS_VIDEO_STATE_ACTIVE = 0
    }

    public enum MediaFileEventTypeMananged
    {
        MEDIAFILE_EVENTSTARTED = 0,
        MEDIAFILE_EVENTENDED,
        MEDIAFILE_EVENTERROR
    }

    public enum CameraControlProperty
    {
    }

    public enum VideoProcAmpProperty
    {
    }

    public enum FECCCommandMananged
    {
    }

    public enum VideoStreamNameManaged
    {
    }

    public enum XYLinkVGAFormatManaged
    {
    }

    public enum VideoPreprocessorNameManaged
    {
    }

    public enum VideoCaptureDevEventManaged
    {
    }
}
