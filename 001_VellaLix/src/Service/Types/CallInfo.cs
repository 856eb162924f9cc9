/*
 * Defines the argument bundles for call actions: placing a call, answering, adding callees to a
 * running call and cancelling added callees. Each bundle carries call_index, the session index
 * used to look up the call handle.
 */
namespace VellaLix.Service.Types
{
    /// <summary>
    /// One callee entry, used both for group calls and for callees added to a running call.
    /// </summary>
    public class CalleeInfo
    {
        public string uri = string.Empty;
        public string[] uri_alias;   /* 可选参数，如果不设置则默认uri就是别名 */
    }

    /// <summary>
    /// String fields start empty rather than null, while the arrays callee_uri_alias and group_call
    /// stay null until they are set.
    /// </summary>
    public class MakeCallInfo
    {
        /* 呼叫会话索引通过该索引获取会话句柄 */
        public int call_index = 0;
        /* 呼叫ID */
        public string call_id = string.Empty;
        /* 呼叫类型：0:普通呼叫，1:会议呼叫，2:回看呼叫 */
        public int call_mode = 0;
        /* 被呼号码 */
        public string callee_uri = string.Empty;
        /* 被呼号码别名 */
        public string[] callee_uri_alias;  /* 可选参数，如果不设置则默认被呼号码就是别名 */
        /* 昵称 */
        public string append = string.Empty;
        /* 关联实体：如楼宇门口机 */
        public string associated_entity = string.Empty;
        /**
        *  @param local_type  本地会议类型 0:近端网关会议  1:近端Nemo会议 2:远端网关会议 3:远端Nemo会议
        *                         APP可以根据local_type来区分使用哪个服务器进行预约或进行会议管理等
        *                         如果有web端，本地端分享屏幕后拿到的Url（http//)，需要带localType:1的参数，
        *                         帮助App准确判断对应在哪个服务器上
        */
        public string local_type = string.Empty;
        /* 直播ID */
        public string live_id = string.Empty;
        /* hide_id：会议唯一标识，如果是从Nemo Server发起的会议请使用hide_id， 取值来自会议接口的hideId字段 */
        public string hide_id = string.Empty;
        /* 入会密码 */
        public string password = string.Empty;

        /* 预约会议ID，预约会议时创建的会议ID */
        public string scheduledEventId = string.Empty;

        /* 显示名，用于信令上传的会议显示名称 */
        public string local_display_name = string.Empty;

        /* 群呼 */
        public CalleeInfo[] group_call;
    }

    /// <summary>
    /// Holds only what answering an incoming call needs: no password, display name or group list.
    /// </summary>
    public class AcceptCallInfo
    {
        public int call_index = 0;   /* 呼叫会话索引通过该索引获取会话句柄，接听是对要接听的会话索引 */
        public int call_mode = 0;     /* 呼叫类型：0:普通呼叫，1:会议呼叫，2:回看呼叫 */
        public string callee_uri = string.Empty;  /* 被呼号码 */
        public string associated_entity = string.Empty; /* 关联实体：如楼宇门口机 */
        public string hide_id = string.Empty;
        public bool replace = false;  //一路呼叫终结来电，多路呼叫时置为true,其他情况传false
    }

    public class AddOtherCalleeInfo
    {
        public string append = string.Empty;  /* 昵称 */
        public CalleeInfo[] call_added_uris;   /* 加入用户带昵称 */
        public int call_index = 0;   /* 呼叫会话索引通过该索引获取会话句柄，接听是对要接听的会话索引 */
    }

    public class CancelAddCallee
    {
        /// <summary>
        /// Plain URI strings, unlike AddOtherCalleeInfo, which takes CalleeInfo entries that carry
        /// aliases.
        /// </summary>
        public string[] call_added_uris;   /* 取消的加入用户 */
        public int call_index = 0;   /* 呼叫会话索引通过该索引获取会话句柄，接听是对要接听的会话索引 */
    }
}
