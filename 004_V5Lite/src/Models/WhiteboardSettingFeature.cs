/*
 * Loads whiteboard preferences at construction and mirrors two PDF conversion flags as
 * ReactiveProperty values. Setting a property does not write to storage. GetCurrentPreference
 * copies the current values into a new WhiteboardPreference, and Save persists that object. Load
 * rereads storage and overwrites both properties.
 */
using System;
using System.Reactive.Disposables;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Preferences;

namespace V5Lite.Models
{
    /// <summary>
    /// Keeps the whiteboard PDF conversion options, as observable properties backed by stored
    /// preferences.
    /// </summary>
    public class WhiteboardSettingFeature : IDisposable
    {
        private IPersistenceManager persistenceManager;
        private WhiteboardPreference whiteboardPreference;

        public ReactiveProperty<bool> ConvertWBPDFToBiggerBMPForLegacy { get; private set; }

        public ReactiveProperty<bool> ConvertWBPDFToMonitorScaledBMPForMyself { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public WhiteboardSettingFeature(IPersistenceManager persistenceManager)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] WhiteboardSettingFeature()");

            this.persistenceManager = persistenceManager;
            this.whiteboardPreference = new WhiteboardPreference(this.persistenceManager);
            // Load must run before the properties are created, because their initial values are
            // read from the loaded preference.
            this.whiteboardPreference.Load();
            this.ConvertWBPDFToBiggerBMPForLegacy = new ReactiveProperty<bool>(this.whiteboardPreference.ConvertWBPDFToBiggerBMPForLegacy)
                .AddTo(Disposable);
            this.ConvertWBPDFToMonitorScaledBMPForMyself = new ReactiveProperty<bool>(this.whiteboardPreference.ConvertWBPDFToMonitorScaledBMPForMyself)
                .AddTo(Disposable);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] WhiteboardSettingFeature()");
        }

        ~WhiteboardSettingFeature()
        {
            // The finalizer passes false, which skips the managed cleanup; only the public Dispose
            // releases the properties.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// 現在のホワイトボード設定を取得する
        /// </summary>
        public WhiteboardPreference GetCurrentPreference()
        {
            // The returned object is new and separate from whiteboardPreference, but it uses the
            // same persistence manager, so saving it writes to the same store.
            return new WhiteboardPreference(this.persistenceManager)
            {
                ConvertWBPDFToBiggerBMPForLegacy = this.ConvertWBPDFToBiggerBMPForLegacy.Value,
                ConvertWBPDFToMonitorScaledBMPForMyself = this.ConvertWBPDFToMonitorScaledBMPForMyself.Value
            };
        }

        /// <summary>
        /// ホワイトボード設定を保存する
        /// </summary>
        public void Save(WhiteboardPreference whiteboardPreference)
        {
            // A null preference is ignored without error.
            if (whiteboardPreference != null)
            {
                whiteboardPreference.Save();
            }
        }

        /// <summary>
        /// 保存されたホワイトボード設定を読み込み、プロパティに反映する
        /// </summary>
        public void Load()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] WhiteboardSettingFeature.Load()");

            // Example: if storage holds true for the legacy flag and the property was edited to
            // false but never saved, the property becomes true again here, discarding the edit.
            this.whiteboardPreference.Load();
            this.ConvertWBPDFToBiggerBMPForLegacy.Value = this.whiteboardPreference.ConvertWBPDFToBiggerBMPForLegacy;
            this.ConvertWBPDFToMonitorScaledBMPForMyself.Value = this.whiteboardPreference.ConvertWBPDFToMonitorScaledBMPForMyself;

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] WhiteboardSettingFeature.Load()");
        }
    }
}
