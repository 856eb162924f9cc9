/*
 * Class-level attribute that records a screen index and a placement within that screen.
 * IngoreMinorScreenError is never assigned by either constructor and has a private setter, so it
 * stays false.
 */
using System;

namespace VideoApp
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MultipScreenAttribute : Attribute
    {
        /// <summary>
        /// Casts the ScreenType to int and delegates to the other constructor, so both forms set
        /// Index the same way.
        /// </summary>
        public MultipScreenAttribute(ScreenType type = ScreenType.Primary, WindowStartupLocationInScreen inScreen = WindowStartupLocationInScreen.CenterScreen)
            : this((int)type, inScreen)
        {
        }

        public MultipScreenAttribute(int index = 0, WindowStartupLocationInScreen inScreen = WindowStartupLocationInScreen.CenterScreen)
        {
            Index = index;
            InScreen = inScreen;
        }

        public WindowStartupLocationInScreen InScreen { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// 忽略次屏幕异常
        /// 如果没有第二屏幕呢？但请求了第二屏幕的窗体，则会抛出异常
        /// </summary>
        public bool IngoreMinorScreenError { get; private set; }

    }
}
