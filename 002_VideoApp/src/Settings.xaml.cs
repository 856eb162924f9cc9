/*
 * Device-selection dialog. It fills the camera, speaker and microphone lists from the SDK's device
 * lists and remembers the id picked in each. Those ids are applied through ChooseDev only when the
 * user confirms. Because picks are held in fields until then, closing the window another way
 * changes no device.
 */
using System.Windows;
using System.Windows.Controls;
using VideoApp;
using NemoSDK;

namespace VideoApp
{
    /// <summary>
    /// Wraps a device record so the ComboBox shows devName through ToString while keeping the full
    /// record for its devId.
    /// </summary>
    class DevListItem
    {
        public DevListItem(SDKMediaDevInfo info)
        {
            devinfo = info;
        }
        public override string ToString()
        {
            return devinfo.devName;
        }

        public SDKMediaDevInfo devinfo;
    }

    public partial class Settings : Window
    {
        private INemoSDK mSDK = null;
        /// <summary>
        /// Null means no device of this type has been selected; confirm_Click skips ChooseDev for
        /// that type.
        /// </summary>
        private string mCameraDevId = null;
        private string mSpeakerDevId = null;
        private string mMicroDevId = null;

        public void setSDK(INemoSDK sdk)
        {
            mSDK = sdk;
        }


        /// <summary>
        /// mSDK is null here, so each Fill_ComboBox call throws, is caught, and shows an error box.
        /// Calling setSDK afterwards does not refill the lists.
        /// </summary>
        public Settings()
        {
            mSDK = null;
            InitializeComponent();
            Fill_ComboBox(CameraList, SDKMediaDevType.SDKAV_SOURCE_VIDEO);
            Fill_ComboBox(SpeakerList, SDKMediaDevType.SDKAV_SOURCE_AUDIO_OUT);
            Fill_ComboBox(MicrophoneList, SDKMediaDevType.SDKAV_SOURCE_AUDIO_IN);
        }


        public Settings(INemoSDK sdk)
        {
            mSDK = sdk;
            // InitializeComponent must run first because it creates the combo boxes. Filling sets
            // SelectedIndex to 0, which raises Combo_SelectionChanged and records the first
            // device's id. As a result, pressing confirm without touching any list re-applies the
            // first device of each type.
            InitializeComponent();
            Fill_ComboBox(CameraList, SDKMediaDevType.SDKAV_SOURCE_VIDEO);
            Fill_ComboBox(SpeakerList, SDKMediaDevType.SDKAV_SOURCE_AUDIO_OUT);
            Fill_ComboBox(MicrophoneList, SDKMediaDevType.SDKAV_SOURCE_AUDIO_IN);
        }
        /// <summary>
        /// Refills only the list of the given type, which resets that list to its first device and
        /// overwrites the matching id field.
        /// </summary>
        public void handleDevChanged(SDKMediaDevType type)
        {
            switch (type)
            {
                case SDKMediaDevType.SDKAV_SOURCE_VIDEO:
                    Fill_ComboBox(CameraList, SDKMediaDevType.SDKAV_SOURCE_VIDEO);
                    break;
                case SDKMediaDevType.SDKAV_SOURCE_AUDIO_OUT:
                    Fill_ComboBox(SpeakerList, SDKMediaDevType.SDKAV_SOURCE_AUDIO_OUT);
                    break;
                case SDKMediaDevType.SDKAV_SOURCE_AUDIO_IN:
                    Fill_ComboBox(MicrophoneList, SDKMediaDevType.SDKAV_SOURCE_AUDIO_IN);
                    break;
            }
        }

        private void Fill_ComboBox(ComboBox combo, SDKMediaDevType type)
        {
            try
            {
                SDKMediaDevInfo[] devInfos = mSDK.GetDevList(type);
                // Clearing first stops a refill from duplicating entries. The resulting selection
                // change has no added items and is ignored by Combo_SelectionChanged.
                combo.Items.Clear();
                for (int i = 0; i < devInfos.Length; i++)
                {
                    combo.Items.Add(new DevListItem(devInfos[i]));
                }
                // An empty device list leaves nothing selected, so the stored id for that type is
                // left unchanged.
                if (devInfos.Length != 0)
                {
                    combo.SelectedIndex = 0;
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show("获取设备异常:" + e.Message);
                return;
            }
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;

            // Skips events that only remove a selection, such as the one raised when a list is
            // cleared.
            if (e.AddedItems == null || e.AddedItems.Count == 0)
                return;

            // A direct cast works because Fill_ComboBox adds only DevListItem entries.
            DevListItem item = (DevListItem)(e.AddedItems[0]);
            if (item != null)
            {
                // The list is identified by reference against the named controls, since all three
                // share this handler.
                if (combo.Equals(CameraList))
                {
                    mCameraDevId = item.devinfo.devId;
                }
                else if (combo.Equals(SpeakerList))
                {
                    mSpeakerDevId = item.devinfo.devId;
                }
                else if (combo.Equals(MicrophoneList))
                {
                    mMicroDevId = item.devinfo.devId;
                }
            }

        }

        private void confirm_Click(object sender, RoutedEventArgs e)
        {
            // SDKCameraUp is passed for every device type, including the speaker and microphone.
            if (mCameraDevId != null)
                mSDK.ChooseDev(SDKMediaDevType.SDKAV_SOURCE_VIDEO, SDKCameraOrdinal.SDKCameraUp, mCameraDevId);
            if (mSpeakerDevId != null)
                mSDK.ChooseDev(SDKMediaDevType.SDKAV_SOURCE_AUDIO_OUT, SDKCameraOrdinal.SDKCameraUp, mSpeakerDevId);
            if (mMicroDevId != null)
                mSDK.ChooseDev(SDKMediaDevType.SDKAV_SOURCE_AUDIO_IN, SDKCameraOrdinal.SDKCameraUp, mMicroDevId);
            // The window closes whether or not any device id was set.
            Close();
        }

    }
}
