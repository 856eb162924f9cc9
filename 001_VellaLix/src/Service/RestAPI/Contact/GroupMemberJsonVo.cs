/*
 * Mirrors one member of a contact group as received in JSON. Unlike a department member, it
 * carries groupId and confNumber instead of departmentId and order. Every field is kept as a
 * string.
 */
namespace VellaLix.Service.RestAPI.Contact 
{
    /// <summary>
    /// 这个json是每一个分组下面的对象
    /// </summary>
    public class GroupMemberJsonVo
    {

        /// <summary>
        ///  USER(0, "密联用户"), TERMINAL(1, "终端"), MEETINGROOM(2, "会议室"), PHONE(3, "电话");
        /// </summary>
        public string type { get; set; }

        public string phone { get; set; }

        public string name { get; set; }

        public string namePinyin { get; set; }

        /// <summary>
        /// Member identity; the type string decides which kind of contact it names.
        /// </summary>
        public string id { get; set; }

        public string groupId { get; set; }

        public string email { get; set; }

        public string confNumber { get; set; }

        /// <summary>
        /// WebRTC="PC端",Client="Nemo",DevicePlatform="Team",APIHardware="三方",Student="学生端"
        /// </summary>
        public string clientType { get; set; }

        public string callUri { get; set; }

        public string cCode { get; set; }

        public string avatar { get; set; }
    }
}
