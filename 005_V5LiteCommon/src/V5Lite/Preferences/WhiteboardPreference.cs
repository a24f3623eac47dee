/*
 * Loads and saves the two whiteboard PDF-to-bitmap conversion flags, both defaulting to false when
 * unset.
 */
namespace V5Lite.Preferences
{
    public class WhiteboardPreference : Preference
    {
        public bool ConvertWBPDFToBiggerBMPForLegacy { get; set; }
        public bool ConvertWBPDFToMonitorScaledBMPForMyself { get; set; }

        public WhiteboardPreference(IPersistenceManager persistenceManager) : base(persistenceManager) {}

        public override void Load()
        {
            ConvertWBPDFToBiggerBMPForLegacy = PersistenceManager.GetConvertWBPDFToBiggerBMPForLegacy();
            ConvertWBPDFToMonitorScaledBMPForMyself = PersistenceManager.GetConvertWBPDFToMonitorScaledBMPForMyself();
        }

        /// <summary>
        /// Each flag is written as its own registry value.
        /// </summary>
        public override void Save()
        {
            PersistenceManager.SetConvertWBPDFToBiggerBMPForLegacy(ConvertWBPDFToBiggerBMPForLegacy);
            PersistenceManager.SetConvertWBPDFToMonitorScaledBMPForMyself(ConvertWBPDFToMonitorScaledBMPForMyself);
        }
    }
}
