/*
 * Tracks the state for calling back into a meeting after a call drops. CanRunReCall decides
 * whether another attempt may start. Reset clears the fields for that call and saves them through
 * the global service.
 */
using log4net;
using VellaLix.Utils.Common;
using WinXYSDK;

namespace VellaLix.Service.Types
{
    public class DBAutoRecallInfo
    {
        public string mCurrentUser = string.Empty;

        public bool mIsOpened = false;

        public bool mIsShowUI = false;

        public int mRetryCount = 0;

        public string mVcNumber = string.Empty;

        public long mLastIncallTime = 0;

        public CallStateManaged mCallState = default(CallStateManaged);

        public string mDisconnectReason = string.Empty;

        public bool mRecoveryingCall = false;

        // 直播参数
        public string mLiveInfoJson = string.Empty;

        //完成回呼，重置回呼配置
        public void Reset()
        {
            // mIsOpened and mIsShowUI are left alone, so a reset does not switch the feature off.
            this.mCurrentUser = string.Empty;
            this.mRetryCount = 0;
            this.mVcNumber = string.Empty;
            this.mLastIncallTime = 0;
            this.mCallState = default(CallStateManaged);
            this.mDisconnectReason = string.Empty;
            this.mRecoveryingCall = false;
            this.mLiveInfoJson = string.Empty;

            Log.Info(string.Format("update auto recall info for reset:{0}", JsonUtil.toJson(this)));
            // Requires createNemoService to have run, since getNemoService returns null before
            // that.
            NemoServiceFactory.getNemoService().dbUpdateAutoRecallInfo(this);
        }

        /// <summary>
        /// Only the exact strings "SIG:499" and "SIG:496" count as recall reasons; any other value,
        /// null included, gives false.
        /// </summary>
        public static bool IsReCallReason(string reason)
        {
            if (reason == "SIG:499"
              || reason == "SIG:496")
                return true;

            return false;
        }

        /// <summary>
        /// Allows a retry only when no recovery is running, the feature is on, fewer than 5 tries
        /// have been made and a number is set. The call must also be in ERROR, or IDLE with a
        /// recall reason. For example, mRetryCount 4 passes and 5 fails.
        /// </summary>
        public bool CanRunReCall()
        {
            return !mRecoveryingCall
                && mIsOpened
                && (mRetryCount < 5)
                && !string.IsNullOrEmpty(mVcNumber)
                && (CallStateManaged.ERROR == mCallState || (CallStateManaged.IDLE == mCallState && IsReCallReason(mDisconnectReason)));
        }

        private static ILog Log = LogManager.GetLogger("DBAddressInfo");
    }
}
