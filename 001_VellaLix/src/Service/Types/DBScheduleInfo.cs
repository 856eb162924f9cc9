/*
 * Stores one scheduled meeting with its times, owner, conference number, password and repeat
 * details. periodIndex starts at -1 and type at 1, while the other numbers start at 0.
 */
namespace VellaLix.Service.Types
{
  public class DBScheduleInfo
  {
    public string id = "";
    public long startTime = 0;
    public long endTime = 0;
    public string title = "";
    public string address = "";
    public string details = "";
    public long owner = 0;
    public string ownerName = "";
    public string ownerAvatar = "";
    public int autoInvite = 0;
    public string conferenceNumber = "";
    public long createTime = 0;
    public int week = 0;
    public string password = "";
    /// <summary>
    /// Held as one string, not as a list.
    /// </summary>
    public string participants = "";
    public string beginDay = "";
    public string endDay = "";
    public string yearWeek = "";
    public int dayOfWeek = 0;
    public int meetingType = 0;
    public string periodDetail = "";
    public int periodIndex = -1;
    public int type = 1;

    public string liveUrl = string.Empty;
  }
}
