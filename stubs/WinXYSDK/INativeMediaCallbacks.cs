// Stand-in for the native media SDK (WinXYSDK): the events of the media device host (NativeMedia) to its host
// (NemoServiceImpl implements them).
namespace WinXYSDK
{
    public interface INativeMediaCallbacks
    {
        void onEncoderCapabilityChanged(VideoStreamNameManaged streamName, bool available);
        void onAudioVolumeChanged(AudioDeviceTypeManaged type, bool changedBySelf);
        void onMediaDeviceChanged(MediaDevEventParamManaged evtParam);
        void onCameraCardHasContent(bool hasContent);
        void onMediaDeviceError(MediaDevErrorParamManaged errParam);
        void onAudioDeviceReset(AudioDeviceTypeManaged type, AudioDeviceParamManaged param);
        void onMicConnectionStatusChanged(MicConnectionStatusManaged statusParam);
        void onVideoCaptureEvent(VideoCaptureDevEventManaged evt, VideoCaptureDevEventParamManaged param);
        void OnAppWindowCaptureState(bool isClosed, bool isOccluded, bool isPaused);
    }
}
