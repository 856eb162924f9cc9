/*
 * Records one camera's location, its name and whether it is the primary camera.
 */
using WinXYSDK;

namespace VellaLix.Service.Types
{
    public class DBCameraAutoSwitchInfo
    {
        public string mCameraLocation;

        public bool mIsPrimaryCamera;

        public string mCameraName;
    };
}
