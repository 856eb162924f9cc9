// Stand-in for the native media SDK (WinXYSDK): the receiver of the media device host's (NativeMedia) events, of
// which the stand-in raises none (NemoServiceImpl implements it).
namespace WinXYSDK
{
    public interface INativeMediaCallbacks
    {
    }
}
