using System.Collections.Generic;
using VellaLix.Service.Types;

namespace VellaLix.Module.DataCenter
{
    /// <summary>
    /// Results of the IDatabaseMgr queries that run on the store's worker thread; called from that thread.
    /// </summary>
    public interface IDatabaseMgrCallbacks
    {
        void onDBGetLoginUserListResult(List<DBLoginUserInfo> userList);
        void onDBGetLoginUserResult(DBLoginUserInfo loginUser);
        void onDBGetCallRecordInfoListResult(List<DBCallRecordInfo> callList);
        void onDBScheduleInfoListResult(List<DBScheduleInfo> scheduleInfoList);
    }
}
