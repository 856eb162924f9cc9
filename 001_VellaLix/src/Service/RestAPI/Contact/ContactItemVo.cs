/*
 * Holds one entry shown in the contact list, with text fields for name, number, department, group,
 * room number and online state. Type tells which kind of node the entry is.
 */
using VellaLix.Utils;

namespace VellaLix.Service.RestAPI.Contact 
{
    /// <summary>
    /// 效果展示的时候的ITeM
    /// </summary>
    public class ContactItemVo
    {

        public string Name { get; set; } //联系人名称

        public string Phone { get; set; } //联系人号码

        public string ClientType { get; set; } //终端类型

        public string CallUri { get; set; }

        public bool OnLine { get; set; } //在线

        public string Did { get; set; } //部门ID

        public string GroupId { get; set; } //分组ID

        public string Avatar { get; set; } //头像

        public string ConfNumber { get; set; } //会议号

        public string DeptName { get; set; } //部门

        public string Email { get; set; } //邮件

        public string Number { get; set; }

        public string Position { get; set; } //职位
        public string Uid { get; set; } //ID

        public enum ContactItemType
        {
            ITEM_TYPE_ROOT_DEP,
            ITEM_TYPE_DEP,
            ITEM_TYPE_USER,
            ITEM_TYPE_GROUP,
            ITEM_TYPE_ROOM,
            ITEM_TYPE_SUB_GROUP,
            ITEM_TYPE_NONE
        };

        /// <summary>
        /// Starts as ITEM_TYPE_NONE, the last enum member, so an entry whose kind was never
        /// assigned stays apart from the real node kinds.
        /// </summary>
        public ContactItemType Type { get; set; } = ContactItemType.ITEM_TYPE_NONE;
    }
}
