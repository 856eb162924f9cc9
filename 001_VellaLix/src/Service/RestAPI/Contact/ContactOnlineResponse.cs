/*
 * Maps a presence reply: a list of entries, each pairing an id with a state string.
 */
using System.Collections.Generic;

namespace VellaLix.Service.RestAPI.Contact
{
    public class ContactOnlineResponse
    {
        public List<ContactOnlineDevice> PresenceInfoList { get; set; }
    }

    public class ContactOnlineDevice
    {
        public string id { get; set; }
        public string state { get; set; }
    }
}
