/*
 * Holds the picture settings saved for one camera, keyed by mCameraKeyId, with helpers to copy,
 * compare and print them.
 */
using WinXYSDK;
namespace VellaLix.Service.Types
{
    public class DBCameraParamSettingInfo
    {
        public string mCameraKeyId = string.Empty;

        public int mSaturation = 0;

        public int mChroma = 0;

        public int mBrightness = 0;

        public int mBrightnessCap = 0;

        public int mContrast = 0;

        public int mAcutance = 0;

        public bool mFlipVertical = false;


        /// <summary>
        /// Copies each field one by one, so a field added to the class must also be added here and
        /// in Equals.
        /// </summary>
        public DBCameraParamSettingInfo Clone()
        {
            DBCameraParamSettingInfo Info = new DBCameraParamSettingInfo();
            Info.mCameraKeyId = this.mCameraKeyId;
            Info.mSaturation = this.mSaturation;
            Info.mChroma = this.mChroma;
            Info.mBrightness = this.mBrightness;
            Info.mBrightnessCap = this.mBrightnessCap;
            Info.mContrast = this.mContrast;
            Info.mAcutance = this.mAcutance;
            Info.mFlipVertical = this.mFlipVertical;
            return Info;
        }

        /// <summary>
        /// Compares all eight fields, with the key id compared as text. The argument must not be
        /// null because its fields are read directly. This overload does not override
        /// object.Equals, so collections still compare by reference.
        /// </summary>
        public bool Equals(DBCameraParamSettingInfo config)
        {
            return config.mCameraKeyId == this.mCameraKeyId && config.mSaturation == this.mSaturation && config.mChroma == this.mChroma && config.mBrightness == this.mBrightness &&
                config.mBrightnessCap == this.mBrightnessCap && config.mContrast == this.mContrast && config.mAcutance == this.mAcutance && config.mFlipVertical == this.mFlipVertical;
        }

        public override string ToString()
        {
            return "mCameraKeyId: " + mCameraKeyId + ", mSaturation: " + mSaturation + ", mChroma: " + mChroma + ", mBrightness: " + mBrightness + ", mBrightnessCap: " + mBrightnessCap + 
                    ", mAcutance: " + mAcutance + ", mFlipVertical: " + mFlipVertical;
        }
    }
}
