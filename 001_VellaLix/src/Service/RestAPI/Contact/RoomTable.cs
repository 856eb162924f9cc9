using WinXYSDK;

namespace VellaLix.Service.RestAPI.Contact 
{
    //会议室通讯录节点
    public class RoomTable
    {
        /// <summary>
        /// 会议室数据库唯一ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 会议室会议号
        /// </summary>
        public string meetingNumber { get; set; }
        /// <summary>
        /// 会议室名称
        /// </summary>
        public string displayName { get; set; }
        /// <summary>
        /// 所属部门ID
        /// </summary>
        public string deptId { get; set; }
        /// <summary>
        /// 检索代码索引
        /// </summary>
        public string nameCode { get; set; }
        /// <summary>
        /// 所属部门名称
        /// </summary>
        public string deptName { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string contacts { get; set; }
    }
}
