/*
 * Holds two whiteboard PDF-to-bitmap conversion switches as bindable properties and moves them to
 * and from a WhiteboardPreference built over the given PersistenceManager. LoadPreference reads
 * the stored values into the properties through their setters. SavePreference writes the
 * properties back and then saves, so edits made through bindings stay only in this object until it
 * is called.
 */
#region

using V5Lite;
using V5Lite.Preferences;

#endregion

namespace V5LiteCommon
{
    /// <summary>
    /// ホワイトボードデフォルト画質に関するユーザー設定のビューモデルです。
    /// </summary>
    public class WhiteboardPreferenceVM : BindableBase
    {
        private WhiteboardPreference whiteboardPreference;

        private bool convertWBPDFToBiggerBMPForLegacy;
        public bool ConvertWBPDFToBiggerBMPForLegacy
        {
            get { return this.convertWBPDFToBiggerBMPForLegacy; }
            set { SetProperty(ref this.convertWBPDFToBiggerBMPForLegacy, value); }
        }

        private bool convertWBPDFToMonitorScaledBMPForMyself;
        public bool ConvertWBPDFToMonitorScaledBMPForMyself
        {
            get { return this.convertWBPDFToMonitorScaledBMPForMyself; }
            set { SetProperty(ref this.convertWBPDFToMonitorScaledBMPForMyself, value); }
        }

        public WhiteboardPreferenceVM(PersistenceManager persistenceManager)
        {
            this.whiteboardPreference = new WhiteboardPreference(persistenceManager);
            // Loading in the constructor means the properties hold the stored values before any
            // binding reads them.
            this.LoadPreference();
        }

        /// <summary>
        /// ユーザ設定を復元/初期化をします。
        /// </summary>
        public void LoadPreference()
        {
            this.whiteboardPreference.Load();
            this.ConvertWBPDFToBiggerBMPForLegacy = this.whiteboardPreference.ConvertWBPDFToBiggerBMPForLegacy;
            this.ConvertWBPDFToMonitorScaledBMPForMyself = this.whiteboardPreference.ConvertWBPDFToMonitorScaledBMPForMyself;
        }

        /// <summary>
        /// ユーザ設定を保存します。
        /// </summary>
        public void SavePreference()
        {
            // Save is called only after both values are copied into the preference object.
            this.whiteboardPreference.ConvertWBPDFToBiggerBMPForLegacy = this.ConvertWBPDFToBiggerBMPForLegacy;
            this.whiteboardPreference.ConvertWBPDFToMonitorScaledBMPForMyself = this.ConvertWBPDFToMonitorScaledBMPForMyself;
            this.whiteboardPreference.Save();
        }
    }
}
