// Stand-in for the meeting cloud: the state it answers from (accounts, room devices, meeting numbers,
// contacts, uploaded files, data it hands out as it is) and what it has received (reports, log uploads).
// Loaded from a small JSON file (names as below, any case) or built in-process; ids left 0 are given out
// by the server.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudStandIn
{
    /// <summary>Everything the cloud knows. Fill it before Start (the server locks it while it answers).</summary>
    public class CloudState
    {
        public List<CloudAccount> Accounts { get; set; } = new List<CloudAccount>();
        public List<RoomDevice> Devices { get; set; } = new List<RoomDevice>();
        public List<CloudMeeting> Meetings { get; set; } = new List<CloudMeeting>();
        public List<CloudContact> Contacts { get; set; } = new List<CloudContact>();
        public List<CloudDepartment> Departments { get; set; } = new List<CloudDepartment>();
        // the apps (extId) whose SDK users may auto-register and log in; empty: any app
        public List<string> SdkExtIds { get; set; } = new List<string>();
        // version of the enterprise contacts; a client holding an older one gets the contacts again
        public int ContactsVersion { get; set; } = 1;
        // latest software version offered by the version check; empty: no update (204)
        public string LatestVersion { get; set; } = "";
        // answers handed out as they are, by request path (any path with no route of its own, such as education's,
        // and the data of the follow-up routes that have no state of their own: scheduled events, features, UI customization...)
        public Dictionary<string, JToken> PassThrough { get; set; } = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
        // the connection tests the server config hands out (connectionTest: addr, timeout, test.result, accessories)
        public JArray ConnectionTests { get; set; } = new JArray();
        // uploaded files by name ("profilePicture/{userId}")
        public Dictionary<string, byte[]> Files { get; set; } = new Dictionary<string, byte[]>();

        public static CloudState Load(string path)
        {
            return JsonConvert.DeserializeObject<CloudState>(File.ReadAllText(path)) ?? new CloudState();
        }
    }

    /// <summary>A user account. Login by Account, CellPhone ("+cc-n" or n) or Email.</summary>
    public class CloudAccount
    {
        public long Id { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        public string DisplayName { get; set; }
        public string CellPhone { get; set; }
        public string Email { get; set; }
        public string EnterpriseId { get; set; }
        // the number others call; the id when empty
        public string Number { get; set; }
        // SDK users: the app's extId and the user's externalUserId
        public string ExtId { get; set; }
        public string ExternalUserId { get; set; }
        // id of the account's client device (userDevice.id)
        public long DeviceId { get; set; }
    }

    /// <summary>A room device, logged in by its sn (a soft room by its machine code, the same field).</summary>
    public class RoomDevice
    {
        public long Id { get; set; }
        public string Sn { get; set; }
        public string Name { get; set; }
        // numeric call number; the id when empty
        public string Number { get; set; }
        // account the device is bound to (its user's device list)
        public string Owner { get; set; }
        public string EnterpriseId { get; set; }
    }

    /// <summary>A cloud meeting room: its number, password (empty: none) and name.</summary>
    public class CloudMeeting
    {
        // the number when empty
        public string Id { get; set; }
        public string Number { get; set; }
        public string Password { get; set; }
        public string DisplayName { get; set; }
        // code of the anonymous join link; the number also works
        public string ShareCode { get; set; }
        // account that owns the room; empty: listed for everyone
        public string Owner { get; set; }
        public bool OnlyAllowScheduledCall { get; set; }
        // set by the end-meeting request
        public bool Ended { get; set; }
    }

    /// <summary>An enterprise contact (member of a department).</summary>
    public class CloudContact
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string DepartmentId { get; set; }
        public string CallUri { get; set; }
        // 0 user, 1 terminal, 2 meeting room, 3 phone
        public string Type { get; set; } = "0";
        public string ClientType { get; set; }
    }

    public class CloudDepartment
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Pid { get; set; }
    }

    /// <summary>A report received (event/CDR report, device state, inspection, sign-in, call history, connection test).</summary>
    public class ReceivedReport
    {
        public string Kind { get; set; }
        public string Body { get; set; }
    }

    /// <summary>A standard log upload: its form fields and files.</summary>
    public class StandardLogUpload
    {
        public Dictionary<string, string> Fields { get; set; } = new Dictionary<string, string>();
        public List<UploadedFile> Files { get; set; } = new List<UploadedFile>();
    }

    public class UploadedFile
    {
        public byte[] Data { get; set; }
    }

    /// <summary>One chunk of a debug-log / audio-enhancement upload, with the fields of its query.</summary>
    public class DebugLogChunk
    {
        public Dictionary<string, string> Query { get; set; }
        public byte[] Data { get; set; }
    }
}
