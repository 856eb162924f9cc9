/*
 * Keeps a user's id, display name and chosen audio input, audio output and video input device ids,
 * all empty by default.
 */
using VellaLix.Module.RestAPI;
using WinXYSDK;

namespace VellaLix.Service.Types
{
  public class DBAppSettingsInfo
  {
    public string userId = string.Empty;
    public string displayName = string.Empty;
    public string audioInID = string.Empty;
    public string audioOutID = string.Empty;
    public string videoInID = string.Empty;
  }
}
