using VellaLix.Module.RestAPI;

namespace VellaLix.Service.RestAPI.Contact
{
    public class ContactMemberTable
    {

        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; } = "";
        /// <summary>
        /// ccode框中的id
        /// </summary>
        public string cCode { get; set; } = "";
        public string callUri { get; set; } = "";
        /// <summary>
        /// 终端类型
        /// </summary>
        public string clientType { get; set; } = "";

        /// <summary>
        /// 部门Id
        /// </summary>
        public string departmentId { get; set; } = "";
        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; } = "";
        /// <summary>
        /// 秘联的用户id
        /// </summary>
        public string id { get; set; } = "";
        /// <summary>
        /// 联系人名称
        /// </summary>
        public string name { get; set; } = "";
        /// <summary>
        /// 昵称缩写
        /// </summary>
        public string namePinyin { get; set; } = "";
        /// <summary>
        /// 排序
        /// </summary>
        public string order { get; set; } = "";
        /// <summary>
        /// 号码
        /// </summary>
        public string phone { get; set; } = "";

        /// <summary>
        /// USER(0, "密联用户"), TERMINAL(1, "终端"), MEETINGROOM(2, "会议室"), PHONE(3, "电话");
        /// </summary>
        public string type { get; set; } = "";
        /// <summary>
        /// 分组id
        /// </summary>
        public string groupId { get; set; } = "";
        /// <summary>
        /// 分组会议室的会议号
        /// </summary>
        public string confNumber { get; set; } = "";

        public string Number { get; set; } = "";
        public string Position { get; set; } = "";

    }
}
