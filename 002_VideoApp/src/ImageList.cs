/*
 * Relative paths of the main window's image resources, grouped as constants in the nested Main
 * class. LoadImageInfo.LoadIMG prefixes AppDomain.CurrentDomain.BaseDirectory, so these paths are
 * resolved against the application folder, not the working directory. Following the existing
 * comments on the Fill images, the N suffix marks the normal state and S the hover state.
 */
namespace VideoApp
{
    public class ImageList
    {
        public class Main
        {
            /// <summary>
            /// 图标
            /// </summary>
            public const string ImageIco = "Images/Logo.ico";
            /// <summary>
            /// 填充图片
            /// </summary>
            public const string ImageFill = "Images/Fill.png";
            /// <summary>
            /// 填充图片(普通)
            /// </summary>
            public const string ImageFillN = "Images/FillN.png";
            /// <summary>
            /// 填充图片(悬浮)
            /// </summary>
            public const string ImageFillS = "Images/FillS.png";
            /// <summary>
            /// 退出图片
            /// </summary>
            public const string ImageExit = "Images/Exit.png";
            /// <summary>
            /// Share has only a base and an N variant, with no S hover image.
            /// </summary>
            public const string ImageShareN = "Images/shareN.png";

            public const string ImageShare = "Images/share.png";

            public const string ImageSetting = "Images/setting.png";

            /// <summary>
            /// Camera, Phone and Speaker each come as a base, S and N image, matching the Fill
            /// naming.
            /// </summary>
            public const string ImageCamera = "Images/Camera.png";
            public const string ImageCameraS = "Images/CameraS.png";
            public const string ImageCameraN = "Images/CameraN.png";

            public const string ImagePhone = "Images/Phone.png";
            public const string ImagePhoneS = "Images/PhoneS.png";
            public const string ImagePhoneN = "Images/PhoneN.png";

            public const string ImageSpeaker = "Images/Speaker.png";
            public const string ImageSpeakerS = "Images/SpeakerS.png";
            public const string ImageSpeakerN = "Images/SpeakerN.png";


        }
    }
}
