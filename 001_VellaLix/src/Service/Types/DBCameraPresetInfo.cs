/*
 * Stores a pan, tilt and zoom position with a captured image path.
 */
namespace VellaLix.Service.Types
{
    public class DBCameraPresetInfo
    {
        public int mCameraPanPos = 0;

        public int mCameraTiltPos = 0;

        public int mCameraZoomPos = 0;

        public string mCurPosImageCapturePath = string.Empty;

        /// <summary>
        /// Lacks override, so it hides object.ToString and runs only when called through a
        /// DBCameraPresetInfo reference.
        /// </summary>
        public string ToString()
        {
            return "DBCameraPresetInfo, Pan:" + mCameraPanPos + ", Tilt: " + mCameraTiltPos + ", zoom: " + mCameraZoomPos;
        }
    }
}
