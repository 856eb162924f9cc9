/*
 * Keeps local preferences for one account about the camera, the microphone and password-expiry
 * hints.
 */
namespace VellaLix.Service.Types
{
  public class LocalSetting
  {
    public string account = string.Empty;
    public bool isCallDisableCamera = false;
    public bool isCallDisableMicrophone = false;
    public bool isCallHintedCloseCameraOrMic = false;
    public bool isPasswordWillExpireHinted = false;
    public bool isNotHintPwdWillExpireChecked = false;
    public bool isNeedHandlePwdExpire = false;
    public long lastCheckPwdWillExpireTime = 0;

    public bool hideMiniWindowInSharing { get; set; } = false;
    

    /// <summary>
    /// Returns a new instance on each call, so callers can change it without affecting one another;
    /// every flag starts false.
    /// </summary>
    public static LocalSetting DefaultSetting()
    {
      return new LocalSetting();
    }
  }
}
