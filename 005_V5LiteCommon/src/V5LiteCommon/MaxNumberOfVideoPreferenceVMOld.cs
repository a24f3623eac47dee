/*
 * Holds the maximum video count as a bindable value backed by MaxNumberOfVideoPreferenceOld over
 * the given persistence manager. The value loads on construction, and edits stay in the view model
 * until SavePreference copies the value across and saves it. LoadPreference discards unsaved edits
 * by reloading.
 */
#region

using System;
using V5Lite;
using V5Lite.Preferences;

#endregion

namespace V5LiteCommon
{
    /// <summary>
    /// 最大表示面数に関するユーザー設定のビューモデルです。
    /// </summary>
    public class MaxNumberOfVideoPreferenceVMOld : BindableBase, IDisposable
    {
        private MaxNumberOfVideoPreferenceOld maxNumberOfVideoPreference;

        private uint maxNumberOfVideo;
        /// <summary>
        /// 最大表示面数
        /// </summary>
        public uint MaxNumberOfVideo
        {
            get { return this.maxNumberOfVideo; }
            // SetProperty raises change notification only when the value differs.
            set { SetProperty(ref this.maxNumberOfVideo, value); }
        }

        public MaxNumberOfVideoPreferenceVMOld(PersistenceManager persistenceManager)
        {
            this.maxNumberOfVideoPreference = new MaxNumberOfVideoPreferenceOld(persistenceManager);
            this.LoadPreference();
        }

        /// <summary>
        /// ユーザ設定を復元/初期化をします。
        /// </summary>
        public void LoadPreference()
        {
            this.maxNumberOfVideoPreference.Load();
            this.MaxNumberOfVideo = this.maxNumberOfVideoPreference.MaxNumberOfVideo;
        }

        /// <summary>
        /// ユーザ設定を保存します。
        /// </summary>
        public void SavePreference()
        {
            // The value is copied into the preference object before Save, which persists that
            // object.
            this.maxNumberOfVideoPreference.MaxNumberOfVideo = this.MaxNumberOfVideo;
            this.maxNumberOfVideoPreference.Save();
        }

        public void Dispose()
        {
        }
    }
}
