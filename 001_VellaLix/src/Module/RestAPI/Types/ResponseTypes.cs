namespace VellaLix.Module.RestAPI
{
    // Answers of the cloud that RestAPI reads or passes to IRestAPICallBacks. Member names are the JSON
    // names; a type the client only passes on has no members yet.

    /// <summary>The body of an error answer: the cloud's error number and its message.</summary>
    public class RestAPIExecptionResponse
    {
        public int errorCode;
        public string developerMessage;
    }

    /// <summary>An error answer passed on as it is (assistant logins, education verify).</summary>
    public class ErrorResponse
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
    }

    /// <summary>The SDK user of an external id (sdkGetUser).</summary>
    public class SDKUserResponse
    {
    }

    /// <summary>The conference the SDK interface answers (sdkGetConference): the number to call.</summary>
    public class SDKConferenceResponse
    {
        public string meetingNumber;
    }

    /// <summary>A scheduled event of the room (getScheduledEvents, access-server pushes).</summary>
    public class ScheduledEvent
    {
    }

    /// <summary>The scheduled meetings from a time on (getmeetingSchduler).</summary>
    public class ScheduleResponse
    {
    }

    /// <summary>The answer of a room licence activation.</summary>
    public class TouchLicenseActiveResp
    {
    }

    /// <summary>An AI-recognised user (getAiUserInfo).</summary>
    public class AiUserInfoResponse
    {
    }

    /// <summary>An AI user profile; userId and imageId are the ones asked for.</summary>
    public class AiUserProfileResponse
    {
        public int userId;
        public string imageId;
    }

    /// <summary>The short URL of a vote (getVoteShortUrl).</summary>
    public class VoteShortUrlResponse
    {
    }

    /// <summary>What a shared conference is (getShareConferenceInfo).</summary>
    public class ShareConferenceInfoResponse
    {
    }

    /// <summary>The enterprise contacts (getEnterpriseContacts).</summary>
    public class EntContResponse
    {
    }

    /// <summary>Whether this user may record a conference (checkRecordAuth).</summary>
    public class RecordAuthor
    {
    }

    /// <summary>Where to download a third-party app (GetThirdAppDownloadUrl).</summary>
    public class ThirdAppUrlResponse
    {
    }

    /// <summary>What a share code stands for (restGetShareCodeInfo).</summary>
    public class ShareCodeVO
    {
    }

    /// <summary>The enterprise of the user or room (getEnterpriseInfo).</summary>
    public class EnterpriseInfo
    {
    }

    /// <summary>A cloud meeting room of the user; modifyCloudMeeting sends it back to .../cloudMeetingRooms/{id}.</summary>
    public class CloudMeetingRoom
    {
        public string id;
    }

    /// <summary>The charge session of a cloud meeting number (GetcloudMeetingNum).</summary>
    public class CloudMeetingResponseData
    {
        public CloudMeetingData CloudMeetingData;
    }

    /// <summary>The meeting part of CloudMeetingResponseData (passed to onRestGetMeetingNum).</summary>
    public class CloudMeetingData
    {
    }

    /// <summary>The answer of ending a meeting.</summary>
    public class EndMeetingResponse
    {
    }

    /// <summary>A meeting room's setting of scheduled calls (restGetOnlyScheduledCall).</summary>
    public class MeetingRoomScheduledCallData
    {
    }

    /// <summary>The screen saver of a device model (getScreenSaver).</summary>
    public class ScreenSaverResponse
    {
    }

    // education

    /// <summary>A class of the teacher's timetable (GetEduClasses).</summary>
    public class ClassItem
    {
    }

    /// <summary>The user's role in a class conference (GetEduRole).</summary>
    public class EduRoleResponse
    {
    }

    /// <summary>The cloud room number of a course (GetHYCloudRoomNo).</summary>
    public class EduHYCloudRoomNoResponse
    {
    }

    /// <summary>The terminal IP bound to a device number (GetDeviceIpByDN).</summary>
    public class EduDeviceIpByDNResponse
    {
    }

    /// <summary>The live of a course (EduCreateLive).</summary>
    public class LiveInfoResponse
    {
    }

    /// <summary>The answer of a class conference password check (Verify).</summary>
    public class VerifyResponse
    {
    }
}
