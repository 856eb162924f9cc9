/*
 * Stores the scan-login mode, auto-login, tickets, and flags for a shown QR code and a logout.
 */
namespace VellaLix.Service.Types
{
    public class DBQRloginConfig
    {
        public bool isScanLoginMode { get; set; }

        public bool autoLogin { get; set; }

        public ScanLoginTickets tickets { get; set; }

        public bool haveShowQR = false;
        public bool haveLogout = false;
    }
}
