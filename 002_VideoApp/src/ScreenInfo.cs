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
            Screen[] sc;
            sc = Screen.AllScreens;
            // The fallback matters when PrimaryFlag is false on a single-monitor system: no screen
            // matches, so sc[0], the primary, is returned.
            Screen oSc = sc[0];
            foreach (Screen s in sc)
            {
                if (s.Primary == PrimaryFlag)
                {
                    oSc = s;
                    break;
                }
            }
            return oSc;
        }


        /// <summary>
        /// 获取副屏
        /// </summary>
        /// <returns>The get screen.</returns>
        public static Screen getScreen()
        {
            Screen[] sc;
            sc = Screen.AllScreens;
            // With two or more screens the first non-primary one in enumeration order wins. On a
            // three-monitor setup the third is never chosen, which gives the same result as
            // getScreen(false).
            if (sc.Length == 1)
            {
                return sc[0];
            }
            else
            {
                Screen oSc = sc[0];
                foreach (Screen s in sc)
                {
                    if (!s.Primary)
                    {
                        oSc = s;
                        break;
                    }
                }
                return oSc;
            }
        }
    }
}
