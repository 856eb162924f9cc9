namespace VellaLix.Service.RestAPI.Contact 
{
    public class DepartmentTable
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        public string id { get; set; } = "";

        /// <summary>
        /// 部门名称
        /// </summary>
        public string name { get; set; } = "";

        /// <summary>
        /// 序列，从上到下部门的次序
        /// </summary>
        public string order { get; set; } = "";

        /// <summary>
        /// 上级部门ID
        /// </summary>
        public string pid { get; set; } = "";

        public string level { get; set; } = "";
    }
}
