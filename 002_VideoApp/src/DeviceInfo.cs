/*
 * Extension method that moves and sizes a WPF window to cover the working area of the first
 * non-primary monitor; on a single-screen system it does nothing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Screen = System.Windows.Forms.Screen;

namespace VideoApp
{
    public static class DeviceInfo
    {

        public static void MaximizeToSecondaryMonitor(this Window window)
        {
            var secondaryScreen = Screen.AllScreens.Where(s => !s.Primary).FirstOrDefault();
            if (secondaryScreen != null)
            {
                // Before the window loads, Manual placement is needed so the Left and Top set
                // below are kept rather than replaced by the window's own startup positioning.
                if (!window.IsLoaded)
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                System.Drawing.Rectangle workingArea = secondaryScreen.WorkingArea;
                window.Left = workingArea.Left;
                window.Top = workingArea.Top;
                window.Width = workingArea.Width;
                window.Height = workingArea.Height;
                // Only a loaded window is maximized; an unloaded one keeps the explicit bounds
                // just set.
                if (window.IsLoaded)
                    window.WindowState = WindowState.Maximized;
            }
        }
    }
}
