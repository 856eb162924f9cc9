/*
 * Groups call statistics into people and content media. Each has audio and video lists for
 * receiving and sending, plus network figures and four encryption strings.
 */
using VellaLix.Utils.Common;
using log4net;

namespace VellaLix.Service.Types
{
  public class StatisticsInfo
  {
    // 音视频基础数据
    public class VideoRxInfo
    {
      public string codecType;
      public string disName;
      public int actBw;
      public int frameRate;
      public string resolution; // 格式：1920x1080
      /// <summary>
      /// Ties a received video stream to a participant, while audio entries carry only a display
      /// name.
      /// </summary>
      public string participantId;
    }

    public class VideoTxInfo
    {
      public string codecType;
      public int actBw;
      public int frameRate;
      public string resolution;
    }

    public class AudioInfo
    {
      public string codecType;
      public string disName;
      public int actBw;
    }

    // People和content的数据
    public class MediaInfo
    {
      public AudioInfo[] audioRxInfo;
      public AudioInfo[] audioTxInfo;
      public VideoRxInfo[] videoRxInfo;
      public VideoTxInfo[] videoTxInfo;
    }

    // 列表数据
    public MediaInfo people;
    /// <summary>
    /// Like people, this is null until assigned because it has no initializer; the same holds for
    /// networkInfo and encryptType.
    /// </summary>
    public MediaInfo content;

    // 网络数据
    public class NetworkInfo
    {
      public int rtt;
      public int rxDetectBw;
      public int rxJitter;
      public int rxLost;
      public int txDetectBw;
      public int txJitter;
      public int txLost;
    }
    public NetworkInfo networkInfo;

    // 加密数据
    public class EncryptType
    {
      public string pAEncrypt;
      public string pVEncrypt;
      public string cAEncrypt;
      public string cVEncrypt;
    }
    public EncryptType encryptType;
  }
}
