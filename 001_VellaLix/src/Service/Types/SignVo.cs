using VellaLix.Module.RestAPI;

namespace VellaLix.Service.Types
{
    public class SignVo
    {
        public string questionnaireId; // 调研ID
        public string deviceId;        // 设备ID
        public string deviceType;      // 设备类型
        public string sourceId;        // 会议编号
        public string sourceType;      // 会议类型
        public string sourceName;      //会议名称
        public int    answerType;      // 签到类型,1:NFC,2:输入码,3:人脸
        public string teamId;          // 学校ID
        public string studentId;       // 学生ID
        public string faceType;        // 人脸算法类型
        public bool lifeDetection;//启动活体检测失败重试标记
        public string name;//姓名
        public string number;//学号
        public string avatar ;//头像
    }
}
