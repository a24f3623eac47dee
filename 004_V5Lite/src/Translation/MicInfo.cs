/*
 * Reads the current microphone from the library once, in the constructor: its name, device ID and
 * mute state. The values are not refreshed afterwards, so callers build a new instance when they
 * need the current state. A null name or device ID from the library is stored as an empty string.
 * The microphone counts as available only when the library returned both values.
 */
using V5Lite.Models;
using V5LiteCommon;
using vrms5cli;

namespace V5Lite.Translation
{
    public class MicInfo
    {
        private RXLibVM5 rxLibVM5;

        public string Name { get; private set; }
        public string DeviceId { get; private set; }

        public bool IsMute { get; private set; }
        public bool IsAvailable { get; private set; }

        #region Constractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MicInfo(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[In] MicInfo.MicInfo()");

            this.rxLibVM5 = rxLibVM5;

            Name = string.Empty;
            string name = this.rxLibVM5.V5Library.GetCurrentMicrophoneName();

            if (name != null)
            {
                Name = name;
            }

            DeviceId = string.Empty;
            string deviceId = this.rxLibVM5.V5Library.GetCurrentDeviceId(V5DeviceType_tag.V5DeviceTypeMic);
            if (deviceId != null)
            {
                DeviceId = deviceId;
            }

            IsAvailable = false;
            // Checks the raw library results rather than the properties, because the properties
            // were already turned into empty strings and can no longer show a missing value.
            if ((name != null) && (deviceId != null))
            {
                IsAvailable = true;
            }

            IsMute = this.rxLibVM5.V5Library.IsMicrophoneMuted();

            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "MicInfo.MicInfo() avaliable:{0} isMute:{1} name:{2} id:{3}", IsAvailable, IsMute, Name, DeviceId);
            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[Out] MicInfo.MicInfo()");
        }

        #endregion
    }
}
