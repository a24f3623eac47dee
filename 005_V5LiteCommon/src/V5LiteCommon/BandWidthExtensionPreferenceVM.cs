/*
 * Mirrors four boolean bandwidth-extension settings between a BandWidthExtensionPreference model
 * and bindable properties for a settings page. The constructor creates and loads the model, then
 * Initialize calls LoadPreference, which loads again and copies each value into the properties;
 * SetProperty raises the change notifications. SavePreference copies the properties back into the
 * model and only then calls Save, so edits stay in the view model until that call.
 */
#region

using V5Lite;
using V5Lite.Preferences;

#endregion

namespace V5LiteCommon
{
	/// <summary>
    /// バンド幅拡張に関するユーザー設定のビューモデルです。
    /// </summary>
    public class BandWidthExtensionPreferenceVM : BindableBase
    {

        /// <summary>
        /// Model owned by this view model; it is assigned only in the constructor and is the sole
        /// path to the persisted values.
        /// </summary>
        private BandWidthExtensionPreference bandWidthExtensionPreference;

        private bool videoQualityCpuUsageAutoLimitterEnable;
        /// <summary>
        /// 動的帯域拡張
        /// </summary>
        public bool VideoQualityCpuUsageAutoLimitterEnable
        {
            get { return this.videoQualityCpuUsageAutoLimitterEnable; }
            set { SetProperty(ref this.videoQualityCpuUsageAutoLimitterEnable, value); }
        }

        private bool allows30Fps;
        /// <summary>
        /// 30[fps]以上のビデオ表示を許可する(v24相当または精細画質のいずれかを満たすとき)
        /// </summary>
        public bool Allows30Fps
        {
            get { return this.allows30Fps; }
            set { SetProperty(ref allows30Fps, value); }
        }

        private bool allowsFullHd;
        /// <summary>
        /// フルHDの表示を許可する(Windows10以降であること)
        /// </summary>
        public bool AllowsFullHd
        {
            get { return this.allowsFullHd; }
            set { SetProperty(ref allowsFullHd, value); }
        }

        private bool allowsRemoteCameraViewOriginalSize;
        /// <summary>
        /// 自カメラを原寸大で表示するかどうか
        /// </summary>
        public bool AllowsRemoteCameraViewOriginalSize
        {
            get { return this.allowsRemoteCameraViewOriginalSize;  }
            set { SetProperty(ref allowsRemoteCameraViewOriginalSize, value);  }
        }


        /// <summary>
        /// コンストラクタです。「帯域動的拡張」ビューモデルを初期化します。
        /// </summary>
        /// <param name="persistenceManager">設定ファイルマネージャ</param>
        public BandWidthExtensionPreferenceVM(PersistenceManager persistenceManager)
        {
            this.bandWidthExtensionPreference = new BandWidthExtensionPreference(persistenceManager);
            // The model is loaded here and again inside LoadPreference through Initialize, so
            // construction reads the store twice.
            this.bandWidthExtensionPreference.Load();
            this.Initialize();
        }

        /// <summary>
        /// ユーザ設定を復元/初期化をします。
        /// </summary>
        public void LoadPreference()
        {
            if (this.bandWidthExtensionPreference != null)
            {
                // Reloading before copying means this call discards unsaved edits in the
                // properties and shows the stored values.
                this.bandWidthExtensionPreference.Load();

                this.VideoQualityCpuUsageAutoLimitterEnable = this.bandWidthExtensionPreference.VideoQualityCpuUsageAutoLimitterEnable;
                this.Allows30Fps = this.bandWidthExtensionPreference.Allows30Fps;
                this.AllowsFullHd = this.bandWidthExtensionPreference.AllowsFullHd;
                this.AllowsRemoteCameraViewOriginalSize = this.bandWidthExtensionPreference.AllowsRemoteCameraViewOriginalSize;
            }
        }

        /// <summary>
        /// ユーザ設定を保存します。
        /// </summary>
        public void SavePreference()
        {
            this.bandWidthExtensionPreference.VideoQualityCpuUsageAutoLimitterEnable = this.VideoQualityCpuUsageAutoLimitterEnable;
            this.bandWidthExtensionPreference.Allows30Fps = this.Allows30Fps;
            this.bandWidthExtensionPreference.AllowsFullHd = this.AllowsFullHd;
            this.bandWidthExtensionPreference.AllowsRemoteCameraViewOriginalSize = this.AllowsRemoteCameraViewOriginalSize;
            // Save runs only after all four values are copied, so the store receives them as one
            // set.
            this.bandWidthExtensionPreference.Save();
        }

        /// <summary>
        /// 初期化をします。
        /// 初期化処理は「帯域動的拡張」ページをオープンするたびに起動する。
        /// </summary>
        private void Initialize()
        {
            this.LoadPreference();
        }
    }
}
