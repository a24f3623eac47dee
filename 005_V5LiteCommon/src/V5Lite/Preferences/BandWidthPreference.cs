/*
 * Holds the video quality, the advanced-mode flag and the send and receive bandwidth limits. Load
 * reads them through the persistence manager, and Save writes them back as ints. The enums define
 * which stored numbers are valid, because the reader accepts only declared values.
 */
namespace V5Lite.Preferences
{
    public class BandWidthPreference : Preference
    {
        /// <summary>
        /// Members are stored as their numeric value, and a stored number must match a member
        /// exactly to be accepted. NO_LIMIT is stored as 10000 and is the fallback for anything
        /// else.
        /// </summary>
        public enum BandWidthValues
        {
            NO_LIMIT            = 10000,
            BPS_128K            = 128,
            BPS_192K            = 192,
            BPS_256K            = 256,
            BPS_384K            = 384,
            BPS_512K            = 512,
            BPS_768K            = 768,
            BPS_1_0M            = 1024,
            BPS_1_2M            = 1228,
            BPS_1_5M            = 1536,
            BPS_1_7M            = 1740,
            BPS_2_0M            = 2048,
            BPS_3_0M            = 3072
        }

        /// <summary>
        /// The aliases share values with the original names, so Enum.IsDefined still accepts only 0
        /// to 5. ToString on such a value may return either of its two names.
        /// </summary>
        public enum VideoQualityValues
        {
            BEST        = 0,
            HIGH        = 1,
            MID         = 2,
            LOW         = 3,
            FOR_NARROW_BAND = 4,
            AUTO        = 5,
            // Spellings read by 004 Models/BandWidthFeature (its quality tables need six distinct values).
            HighColor = BEST, High = HIGH, Medium = MID, Low = LOW, Slide = FOR_NARROW_BAND, FrameRatePriority = AUTO,
        }

        public VideoQualityValues Quality { get; set; }
        public bool IsAdvanced { get; set; }
        public BandWidthValues SendBandWidth { get; set; }
        public BandWidthValues ReceiveBandWidth { get; set; }
        
        public BandWidthPreference(IPersistenceManager persistenceManager) : base(persistenceManager) {}

        /// <summary>
        /// Values not stored, or not declared in the enums, come back as AUTO, false and NO_LIMIT.
        /// </summary>
        public override void Load()
        {
            Quality = PersistenceManager.GetVideoQuality();
            IsAdvanced = PersistenceManager.GetIsAdvancedBandWidthSetting();
            SendBandWidth = PersistenceManager.GetSendBandWidth();
            ReceiveBandWidth = PersistenceManager.GetReceiveBandWidth();

        }

        /// <summary>
        /// Casting to int makes each enum value a DWORD, which GetEnum can read back.
        /// </summary>
        public override void Save()
        {
            PersistenceManager.SetVideoQuality((int)Quality);
            PersistenceManager.SetIsAdvancedBandWidthSetting(IsAdvanced);
            PersistenceManager.SetSendBandWidth((int)SendBandWidth);
            PersistenceManager.SetReceiveBandWidth((int)ReceiveBandWidth);
        }
    }
}
