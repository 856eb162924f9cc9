/*
 * Selects a monitor from Screen.AllScreens, falling back to the first screen in the list when none
 * matches the condition.
 */
using System.Windows.Forms;

namespace VideoApp
{
    public class ScreenInfo
    {
        /// <summary>
        /// 根据条件选择屏幕
        /// </summary>
        /// <param name="PrimaryFlag"></param>
        public static Screen getScreen(bool PrimaryFlag)
        {
            Screen[] screens;
            screens = Screen.AllScreens;
            // The fallback matters when PrimaryFlag is false on a single-monitor system: no screen
            // matches, so screens[0], the primary, is returned.
            Screen chosen = screens[0];
            foreach (Screen s in screens)
            {
                if (s.Primary == PrimaryFlag)
                {
                    chosen = s;
                    break;
                }
            }
            return chosen;
        }


        /// <summary>
        /// 获取副屏
        /// </summary>
        /// <returns>The get screen.</returns>
        public static Screen getScreen()
        {
            Screen[] screens;
            screens = Screen.AllScreens;
            // With two or more screens the first non-primary one in enumeration order wins. On a
            // three-monitor setup the third is never chosen, which gives the same result as
            // getScreen(false).
            if (screens.Length == 1)
            {
                return screens[0];
            }
            else
            {
                Screen chosen = screens[0];
                foreach (Screen s in screens)
                {
                    if (!s.Primary)
                    {
                        chosen = s;
                        break;
                    }
                }
                return chosen;
            }
        }
    }
}
