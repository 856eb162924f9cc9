/*
 * Describes one contact group; callable and visible are held as strings and default to empty.
 */
namespace VellaLix.Service.RestAPI.Contact 
{
    public class GroupTable
    {
        public string callable { get; set; } = "";

        public string confNumber { get; set; } = "";
        public string id { get; set; } = "";
        public string name { get; set; } = "";
        public string visible { get; set; } = "";

    }
}
