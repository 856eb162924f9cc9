/*
 * The meeting window VideoMeeting opens for a call: the video views of the call, the call-state text and the
 * buttons of ImageList.Main. Camera, phone (microphone) and speaker mute through the SDK; share starts/stops
 * the screen share; setting opens the device dialog; fill toggles full screen; exit leaves the meeting.
 * A toggle button shows its N image (普通) in its normal state, its base image in the other state (muted,
 * sharing, full screen) and its S image (悬浮) under the mouse. The window goes to the screen its
 * MultipScreen attribute names: the secondary monitor when there is one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NemoSDK;

namespace VideoApp
{
    /// <summary>
    /// What VideoMeeting tells its window. VideoMeeting holds the window through it, so that the meeting's
    /// state and the commands' answers load without WPF.
    /// </summary>
    public interface IMeetingView
    {
        void showStatus(string text);
        /// <summary>Shows the local camera and the views of these streams.</summary>
        void showVideos(SDKVideoStreamInfo[] streams);
        void showShareState(bool sharing);
        /// <summary>A device list changed: the open Settings dialog refills it.</summary>
        void handleDevChanged(SDKMediaDevType type);
        /// <summary>Closes the window; the call is over.</summary>
        void closeWindow();
    }

    [MultipScreen(ScreenType.Minor, WindowStartupLocationInScreen.CenterScreen)]
    public partial class MeetingWindow : Window, IMeetingView
    {
        private readonly INemoSDK mSDK;
        private Settings mSettings = null;
        /// <summary>0 default, 1 maximised, 2 hidden.</summary>
        private int mDisplayMode = 0;
        private bool mCameraMuted = false;
        private bool mMicMuted = false;
        private bool mSpeakerMuted = false;
        private bool mSharing = false;
        private bool mFullScreen = false;
        private WindowState mStateBeforeFill = WindowState.Normal;
        /// <summary>Set when VideoMeeting closes the window; other closings leave the meeting first.</summary>
        private bool mClosingByMeeting = false;

        public MeetingWindow(INemoSDK sdk, string title)
        {
            mSDK = sdk;
            InitializeComponent();
            Title = title;
            LoadImageInfo.LoadIMG(ImageList.Main.ImageIco, LogoImage);
            Icon = LogoImage.Source;
            LoadImageInfo.LoadIMG(ImageList.Main.ImageExit, ExitImage);
            LoadImageInfo.LoadIMG(ImageList.Main.ImageSetting, SettingImage);
            refreshImages();
            showVideos(new SDKVideoStreamInfo[0]);
        }

        /// <summary>Places the window on its screen and shows it in the display mode (2: stays hidden).</summary>
        public void open(int displayMode)
        {
            mDisplayMode = displayMode;
            placeOnScreen();
            if (displayMode != 2)
                Show();
        }

        private MultipScreenAttribute screenAttribute()
        {
            return (MultipScreenAttribute)Attribute.GetCustomAttribute(GetType(), typeof(MultipScreenAttribute));
        }

        private void placeOnScreen()
        {
            MultipScreenAttribute attr = screenAttribute();
            System.Windows.Forms.Screen screen = attr.Index == (int)ScreenType.Primary ? ScreenInfo.getScreen(true) : ScreenInfo.getScreen();
            System.Drawing.Rectangle area = screen.WorkingArea;
            WindowStartupLocation = WindowStartupLocation.Manual;
            if (attr.InScreen == WindowStartupLocationInScreen.CenterScreen)
            {
                Left = area.Left + (area.Width - Width) / 2;
                Top = area.Top + (area.Height - Height) / 2;
            }
            else
            {
                Left = area.Left;
                Top = area.Top;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (mDisplayMode != 1)
                return;
            if (screenAttribute().Index != (int)ScreenType.Primary && System.Windows.Forms.Screen.AllScreens.Length > 1)
                this.MaximizeToSecondaryMonitor();
            else
                WindowState = WindowState.Maximized;
        }

        #region IMeetingView
        public void showStatus(string text)
        {
            StatusText.Text = text;
        }

        public void showVideos(SDKVideoStreamInfo[] streams)
        {
            VideoArea.Children.Clear();
            addVideo(mSDK.GetLocalVideoElement());
            if (streams == null)
                return;
            foreach (SDKVideoStreamInfo stream in streams)
            {
                addVideo(mSDK.GetVideoElement(stream.sourceId));
            }
        }

        /// <summary>A view is null where the SDK has no renderer.</summary>
        private void addVideo(FrameworkElement view)
        {
            if (view != null && view.Parent == null)
                VideoArea.Children.Add(view);
        }

        public void showShareState(bool sharing)
        {
            mSharing = sharing;
            refreshImages();
        }

        public void handleDevChanged(SDKMediaDevType type)
        {
            if (mSettings != null)
                mSettings.handleDevChanged(type);
        }

        public void closeWindow()
        {
            mClosingByMeeting = true;
            Close();
        }
        #endregion

        private void refreshImages()
        {
            showImage(CameraImage, CameraButton, mCameraMuted, ImageList.Main.ImageCameraN, ImageList.Main.ImageCamera, ImageList.Main.ImageCameraS);
            showImage(PhoneImage, PhoneButton, mMicMuted, ImageList.Main.ImagePhoneN, ImageList.Main.ImagePhone, ImageList.Main.ImagePhoneS);
            showImage(SpeakerImage, SpeakerButton, mSpeakerMuted, ImageList.Main.ImageSpeakerN, ImageList.Main.ImageSpeaker, ImageList.Main.ImageSpeakerS);
            showImage(ShareImage, ShareButton, mSharing, ImageList.Main.ImageShareN, ImageList.Main.ImageShare, null);
            showImage(FillImage, FillButton, mFullScreen, ImageList.Main.ImageFillN, ImageList.Main.ImageFill, ImageList.Main.ImageFillS);
        }

        private static void showImage(Image image, Button button, bool on, string normal, string other, string hover)
        {
            string path = button.IsMouseOver && hover != null ? hover : (on ? other : normal);
            LoadImageInfo.LoadIMG(path, image);
        }

        private void Button_Hover(object sender, MouseEventArgs e)
        {
            refreshImages();
        }

        private void CameraButton_Click(object sender, RoutedEventArgs e)
        {
            mCameraMuted = !mCameraMuted;
            mSDK.SetCameraMute(mCameraMuted);
            refreshImages();
        }

        private void PhoneButton_Click(object sender, RoutedEventArgs e)
        {
            mMicMuted = !mMicMuted;
            mSDK.SetMicMute(mMicMuted);
            refreshImages();
        }

        private void SpeakerButton_Click(object sender, RoutedEventArgs e)
        {
            mSpeakerMuted = !mSpeakerMuted;
            mSDK.SetSpeakerMute(mSpeakerMuted);
            refreshImages();
        }

        private void ShareButton_Click(object sender, RoutedEventArgs e)
        {
            VideoMeeting.getInstance().share();
        }

        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            if (mSettings != null)
            {
                mSettings.Activate();
                return;
            }
            mSettings = new Settings(mSDK);
            mSettings.Owner = this;
            mSettings.Closed += (s, args) => mSettings = null;
            mSettings.Show();
        }

        private void FillButton_Click(object sender, RoutedEventArgs e)
        {
            if (!mFullScreen)
            {
                mStateBeforeFill = WindowState;
                WindowStyle = WindowStyle.None;
                // Back to normal first, so that the maximised window covers the task bar too.
                WindowState = WindowState.Normal;
                WindowState = WindowState.Maximized;
            }
            else
            {
                WindowStyle = WindowStyle.SingleBorderWindow;
                WindowState = mStateBeforeFill;
            }
            mFullScreen = !mFullScreen;
            refreshImages();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            VideoMeeting.getInstance().stop();
        }

        /// <summary>Closing the window by hand leaves the meeting; the window closes when the call has ended.</summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (mClosingByMeeting)
                return;
            e.Cancel = true;
            // After this handler: stop may close the window, which cannot be done while it is closing.
            Dispatcher.BeginInvoke(new Action(() => VideoMeeting.getInstance().stop()));
        }
    }
}
