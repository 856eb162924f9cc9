using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VellaLix.Service.Types;

namespace VellaLix.Module.RestAPI
{
    // Answers of the cloud that RestAPI reads or passes to IRestAPICallBacks. Member names are the JSON
    // names; an answer whose fields nothing in the client names keeps them all in CloudData.mFields.

    /// <summary>
    /// An answer, push or body whose fields nothing in the client names: every field by its JSON name, read
    /// as the cloud sent it and written back as it is.
    /// </summary>
    public class CloudData
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> mFields = new Dictionary<string, JToken>();
    }

    /// <summary>The body of an error answer: the cloud's error number and its message.</summary>
    public class RestAPIExecptionResponse
    {
        public int errorCode;
        public string developerMessage;
    }

    /// <summary>An error answer passed on as it is (assistant logins, education verify).</summary>
    public class ErrorResponse : RestAPIExecptionResponse
    {
    }

    /// <summary>Whose storage a recording is charged to (checkChargeStorage); on an error, the error and its message.</summary>
    public class ChargeStorage
    {
        public string owner;
        public RestAPIExecptionResponse APIExecption;
    }

    /// <summary>What a number, call URL or share code calls (onRestCallUrlInfo, access-server invitations).</summary>
    public class CallUrlInfoResponse
    {
        public string callUrl;
        public string number;
        public string displayName;
        // CONFERENCE, USER or NEMO
        public string type;
        public bool needPassword;
        public long userId;
        public long deviceId;
    }

    /// <summary>The SDK user of an external id (sdkGetUser): how the user is called.</summary>
    public class SDKUserResponse : CallUrlInfoResponse
    {
    }

    /// <summary>The conference the SDK interface answers (sdkGetConference): the number to call.</summary>
    public class SDKConferenceResponse
    {
        public string meetingNumber;
    }

    /// <summary>A scheduled event of the room (getScheduledEvents, access-server pushes).</summary>
    public class ScheduledEvent : DBScheduleInfo
    {
    }

    /// <summary>The scheduled meetings from a time on (getmeetingSchduler).</summary>
    public class ScheduleResponse : CloudData
    {
    }

    /// <summary>The answer of a room licence activation.</summary>
    public class TouchLicenseActiveResp : CloudData
    {
    }

    /// <summary>An AI-recognised user (getAiUserInfo): how the user is called.</summary>
    public class AiUserInfoResponse : CallUrlInfoResponse
    {
    }

    /// <summary>An AI user profile; userId and imageId are the ones asked for.</summary>
    public class AiUserProfileResponse
    {
        public string displayName;
        public int userId;
        public string imageId;
    }

    /// <summary>The short URL of a vote (getVoteShortUrl).</summary>
    public class VoteShortUrlResponse
    {
        public string shortUrl;
    }

    /// <summary>What a shared conference is (getShareConferenceInfo).</summary>
    public class ShareConferenceInfoResponse
    {
        public string conferenceNumber;
        public string displayName;
        public string shareCode;
        public string shareUrl;
    }

    /// <summary>The enterprise contacts (getEnterpriseContacts).</summary>
    public class EntContResponse
    {
        // the version of the contacts sent; changed: contacts holds them (else the client's are current)
        public int vs;
        public bool changed;
        public List<DBEnterpriseContactInfo> contacts;
    }

    /// <summary>Whether this user may record a conference (checkRecordAuth).</summary>
    public class RecordAuthor
    {
        public string confNumber;
        public bool authorized;
        public string reason;
    }

    /// <summary>Where to download a third-party app (GetThirdAppDownloadUrl).</summary>
    public class ThirdAppUrlResponse : CloudData
    {
    }

    /// <summary>What a share code stands for (restGetShareCodeInfo).</summary>
    public class ShareCodeVO
    {
        public string number;
        public string shareCode;
        public string url;
    }

    /// <summary>The enterprise of the user or room (getEnterpriseInfo).</summary>
    public class EnterpriseInfo
    {
        public string enterpriseId;
    }

    /// <summary>A cloud meeting room of the user; modifyCloudMeeting sends it back to .../cloudMeetingRooms/{id}.</summary>
    public class CloudMeetingRoom
    {
        public string id;
        public string meetingNumber;
        public string displayName;
        public string password;
        public string shareCode;
        public bool onlyAllowScheduledCall;
    }

    /// <summary>The charge session of a cloud meeting number (GetcloudMeetingNum).</summary>
    public class CloudMeetingResponseData
    {
        public CloudMeetingData CloudMeetingData;
    }

    /// <summary>The meeting part of CloudMeetingResponseData (passed to onRestGetMeetingNum).</summary>
    public class CloudMeetingData
    {
        public string meetingNumber;
        public bool paid;
        public int maxParticipants;
    }

    /// <summary>The answer of ending a meeting.</summary>
    public class EndMeetingResponse
    {
        public string meetingId;
        public string conferenceNo;
        public bool ended;
    }

    /// <summary>A meeting room's setting of scheduled calls (restGetOnlyScheduledCall).</summary>
    public class MeetingRoomScheduledCallData
    {
        public string meetingNumber;
        public bool onlyAllowScheduledCall;
    }

    /// <summary>The screen saver of a device model (getScreenSaver).</summary>
    public class ScreenSaverResponse : CloudData
    {
    }

    // education

    /// <summary>A class of the teacher's timetable (GetEduClasses).</summary>
    public class ClassItem : CloudData
    {
    }

    /// <summary>The user's role in a class conference (GetEduRole).</summary>
    public class EduRoleResponse : CloudData
    {
    }

    /// <summary>The cloud room number of a course (GetHYCloudRoomNo).</summary>
    public class EduHYCloudRoomNoResponse : CloudData
    {
    }

    /// <summary>The terminal IP bound to a device number (GetDeviceIpByDN).</summary>
    public class EduDeviceIpByDNResponse : CloudData
    {
    }

    /// <summary>The live of a course (EduCreateLive).</summary>
    public class LiveInfoResponse : CloudData
    {
    }

    /// <summary>The answer of a class conference password check (Verify).</summary>
    public class VerifyResponse : CloudData
    {
    }
}
