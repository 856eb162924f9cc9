/*
 * Stores one enterprise contact and, separately, the version number of a user's enterprise contact
 * list.
 */
namespace VellaLix.Service.Types
{
    public class DBEnterpriseContactInfo
    {
        public string id = string.Empty;

        public string uId = string.Empty;

        public string number = string.Empty;

        public string name = string.Empty;

        public string url = string.Empty;

        public string deviceType = string.Empty;

        public DBEnterpriseContactInfo()
        {

        }

        /// <summary>
        /// Turns a null uId, number, name or url into an empty string, but copies Id and DeviceType
        /// as given, so those two can still be null.
        /// </summary>
        public DBEnterpriseContactInfo(string Id, string UId, string Number,string Name, string Url, string DeviceType)
        {
            id = Id;
            uId = UId == null ? string.Empty : UId;
            number = Number == null ? string.Empty : Number;
            name = Name == null ? string.Empty : Name;
            url = Url == null ? string.Empty : Url;
            deviceType = DeviceType;
        }
    }

    public class EnterpriseContactVersion
    {
        public string userID = string.Empty;
        public string enterpriseId = string.Empty;
        /// <summary>
        /// Version counter, 0 until set.
        /// </summary>
        public int vs = 0;
    }
}
