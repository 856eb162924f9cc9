/*
 * Bundles one directory reply into three lists: departments, groups and meeting rooms.
 */
using System.Collections.Generic;

namespace VellaLix.Service.RestAPI.Contact 
{
    public class DepartmentJsonVo
    {
        public List<DepartmentTable> departments { get; set; }
        public List<GroupTable>      groups      { get; set; }
        public List<RoomTable>       meetingRooms { get; set; }
    }
}
