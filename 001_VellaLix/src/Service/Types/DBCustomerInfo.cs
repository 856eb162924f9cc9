/*
 * Holds customizable display options: the title, screen and layout limits, the logo and restart
 * behaviour, and flags that remember whether the QR code and the privacy policy were shown.
 */
namespace VellaLix.Service.Types
{
    public class DBCustomerInfo
    {
        public string mCustomerTitle = string.Empty;

        public int mMaxDisplayScreen = 0;

        public int mMaxLayoutRow = 4;

        public string mServerAddress = string.Empty;

        public string mMaxCodecVideoRes4Touch = "Auto";

        public string mLayoutmodeCount = "4X4";

        public bool mHideRunAfterReboot = false;

        public bool mShowLogo = true;

        public bool haveShowQR = false;
        public bool haveShowedPrivacyPolicy = false;
    }
}
