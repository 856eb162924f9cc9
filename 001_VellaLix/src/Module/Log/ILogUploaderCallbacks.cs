using VellaLix.Utils.Common;

namespace VellaLix.Module.Log
{
    /// <summary>The results of LogUploader, raised on its worker thread.</summary>
    public interface ILogUploaderCallbacks
    {
        /// <summary>An upload ended: ok, and the HTTP code (200) or -1 when it could not be sent.</summary>
        void onLogUploadResult(LogType type, bool ok, int code);

        /// <summary>Percent sent of a chunked (audio diagnosis) upload.</summary>
        void onLogUploadProgress(LogType type, int percent);
    }
}
