/*
 * Backs the bandwidth settings page. Video quality and send/receive bandwidth are ReactiveProperty
 * selections over fixed candidate lists, and three child view models handle video count, bandwidth
 * extension and whiteboard settings. The constructor creates the reactive properties, the children
 * and the BandWidthPreference model, then Initialize loads every setting and fills the candidate
 * lists. LoadPreference reloads the model and each child; SavePreference writes the model, saves
 * each child in turn and then raises PreferenceSaved. IsAdvanced switches which controls are
 * enabled: quality in simple mode, the two bandwidth limits in advanced mode.
 */
#region

using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using V5Lite;
using V5Lite.Preferences;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

#endregion

namespace V5LiteCommon
{
	/// <summary>
    /// 帯域に関する設定のビューモデルです。
    /// </summary>
    public class BandWidthPreferenceVM : BindableBase, IDisposable
    {
        /// <summary>
        /// 帯域設定の保存時に発生
        /// </summary>
        public event Action PreferenceSaved;

        /// <summary>
        /// Plain Lists, not observable collections; they are filled in the constructor before any
        /// view binds to them and are exposed as the same instances.
        /// </summary>
        private List<VideoQualityItem> videoQualityItems = new List<VideoQualityItem>();
        private List<BandWidthItem> sendBandWidthItems = new List<BandWidthItem>();
        private List<BandWidthItem> receiveBandWidthItems = new List<BandWidthItem>();

        private bool isAdvanced;
        private BandWidthPreference bandWidthPreference;
        private MaxNumberOfVideoPreferenceVMOld maxNumberOfVideoPreferenceVM;
        private BandWidthExtensionPreferenceVM bandWidthExtensionPreferenceVM;
        private WhiteboardPreferenceVM whiteboardPreferenceVM;

        /// <summary>
        /// Collects the three ReactiveProperty instances so Dispose(true) releases them together.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// 選択したビデオ品質
        /// </summary>
        public ReactiveProperty<VideoQualityItem> SelectedVideoQuality { get; set; }

        /// <summary>
        /// ビデオ品質の候補
        /// </summary>
        public List<VideoQualityItem> VideoQualityItems
        {
            get { return this.videoQualityItems; }
        }

        /// <summary>
        /// 選択した送信端末最大帯域
        /// </summary>
        public ReactiveProperty<BandWidthItem> SelectedSendBandWidth { get; set; }

        /// <summary>
        /// 送信端末最大帯域の候補
        /// </summary>
        public List<BandWidthItem> SendBandWidthItems
        {
            get { return this.sendBandWidthItems; }
        }

        /// <summary>
        /// 選択した受信端末最大帯域
        /// </summary>
        public ReactiveProperty<BandWidthItem> SelectedReceiveBandWidth { get; set; }

        /// <summary>
        /// 受信端末最大帯域の候補
        /// </summary>
        public List<BandWidthItem> ReceiveBandWidthItems
        {
            get { return this.receiveBandWidthItems; }
        }

        /// <summary>
        /// 詳細設定フラグ
        /// </summary>
        public bool IsAdvanced
        {
            get { return this.isAdvanced; }
            set
            {
                // The three Is...Enabled properties are computed from IsAdvanced and have no
                // setters, so their notifications are raised here by hand, even when the value did
                // not change; setting true, for example, disables quality and enables both
                // bandwidth lists.
                this.SetProperty(ref isAdvanced, value);
                RaisePropertyChanged("IsVideoQualityEnabled");
                RaisePropertyChanged("IsSendBandWidthEnabled");
                RaisePropertyChanged("IsReceiveBandWidthEnabled");
            }
        }

        /// <summary>
        /// 「ビデオ品質」の有効／無効状態
        /// </summary>
        public bool IsVideoQualityEnabled
        {
            // Quality is editable only in simple mode, the opposite of the two bandwidth limits.
            get { return !this.IsAdvanced; }
        }
        
        /// <summary>
        /// 送信端末最大帯域の有効／無効状態
        /// </summary>
        public bool IsSendBandWidthEnabled
        {
            get { return this.IsAdvanced; }
        }
        
        /// <summary>
        /// 受信端末最大帯域の有効／無効状態
        /// </summary>
        public bool IsReceiveBandWidthEnabled
        {
            get { return this.IsAdvanced; }
        }

        /// <summary>
        /// 最大表示面数のビユーモデル
        /// </summary>
        public MaxNumberOfVideoPreferenceVMOld MaxNumberOfVideoPreferenceVM
        {
            get { return maxNumberOfVideoPreferenceVM; }
        }

        /// <summary>
        /// バンド幅拡張に関するビューモデルです。
        /// </summary>
        public BandWidthExtensionPreferenceVM BandWidthExtensionPreferenceVM
        {
            get { return bandWidthExtensionPreferenceVM; }
        }

        /// <summary>
        /// ホワイトボードデフォルト画質ビューモデル
        /// </summary>
        public WhiteboardPreferenceVM WhiteboardPreferenceVM
        {
            get { return this.whiteboardPreferenceVM; }
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="persistenceManager">設定ファイルマネージャ</param>
        public BandWidthPreferenceVM(PersistenceManager persistenceManager)
        {
            // Created empty; LoadPreference, reached through Initialize at the end of the
            // constructor, gives them their first values.
            SelectedVideoQuality = new ReactiveProperty<VideoQualityItem>().AddTo(this.Disposable);
            SelectedSendBandWidth = new ReactiveProperty<BandWidthItem>().AddTo(this.Disposable);
            SelectedReceiveBandWidth = new ReactiveProperty<BandWidthItem>().AddTo(this.Disposable);

            // Children are built before the model; BandWidthExtensionPreferenceVM, for one, loads
            // its own settings in its constructor, and LoadPreference loads them all again.
            this.maxNumberOfVideoPreferenceVM = new MaxNumberOfVideoPreferenceVMOld(persistenceManager);
            this.bandWidthExtensionPreferenceVM = new BandWidthExtensionPreferenceVM(persistenceManager);
            this.whiteboardPreferenceVM = new WhiteboardPreferenceVM(persistenceManager);
            this.bandWidthPreference = new BandWidthPreference(persistenceManager);
            // Loaded here and again in LoadPreference, so the selections always reflect the store
            // after construction.
            this.bandWidthPreference.Load();
            this.Initialize();
        }

        /// <summary>
        /// バンド幅ユーザー設定のデストラクタです。
        /// </summary>
        ~BandWidthPreferenceVM()
        {
            // The finalizer passes false, so it touches no managed members; only an explicit
            // Dispose releases the reactive properties and the video-count child.
            this.Dispose(false);
        }

        /// <summary>
        /// リソースの破棄
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// リソースの破棄
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
                this.maxNumberOfVideoPreferenceVM.Dispose();
            }
        }

        /// <summary>
        /// ユーザ設定を復元/初期化をします。
        /// </summary>
        public void LoadPreference()
        {
            if (this.bandWidthPreference != null)
            {
                this.bandWidthPreference.Load();
                // The stored quality and kbps values are turned back into item objects through the
                // item classes' lookup methods.
                this.SelectedVideoQuality.Value = VideoQualityItem.GetVideoQualityItem(this.bandWidthPreference.Quality);
                this.SelectedSendBandWidth.Value = BandWidthItem.GetBandWidthItem(this.bandWidthPreference.SendBandWidth);
                this.SelectedReceiveBandWidth.Value = BandWidthItem.GetBandWidthItem(this.bandWidthPreference.ReceiveBandWidth);
                // Set last, so its setter's enabled-state notifications fire after the selections
                // are in place.
                this.IsAdvanced = this.bandWidthPreference.IsAdvanced;
            }
            if (this.MaxNumberOfVideoPreferenceVM != null)
            {
                this.MaxNumberOfVideoPreferenceVM.LoadPreference();
            }
            if (this.bandWidthExtensionPreferenceVM != null)
            {
                this.bandWidthExtensionPreferenceVM.LoadPreference();
            }
            if(this.whiteboardPreferenceVM != null)
            {
                this.whiteboardPreferenceVM.LoadPreference();
            }
        }

        /// <summary>
        /// 初期化をします。
        /// 初期化処理は「帯域の初期化」ページをオープンするたびに起動する。
        /// </summary>
        private void Initialize()
        {
            // Selections are loaded first and the candidate lists filled afterwards; each list
            // starts with Clear, so repeated calls rebuild it instead of appending duplicates.
            this.LoadPreference();
            this.InitializeVideoQualityItems();
            this.InitializeSendBandWidthItems();
            this.InitializeReceiveBandWidthItems();
        }

        /// <summary>
        /// ユーザ設定を保存します。
        /// </summary>
        protected void SavePreference()
        {
            // Each selected item's Quality or KBPS is read directly, so all three selections must
            // hold an item before saving.
            this.bandWidthPreference.Quality = this.SelectedVideoQuality.Value.Quality;
            this.bandWidthPreference.IsAdvanced = this.IsAdvanced;
            this.bandWidthPreference.SendBandWidth = this.SelectedSendBandWidth.Value.KBPS;
            this.bandWidthPreference.ReceiveBandWidth = this.SelectedReceiveBandWidth.Value.KBPS;
            // The model is saved before the children and the event fires only after every child
            // has saved; an exception in any save stops the later saves and the event.
            this.bandWidthPreference.Save();
            this.MaxNumberOfVideoPreferenceVM.SavePreference();
            this.bandWidthExtensionPreferenceVM.SavePreference();
            this.whiteboardPreferenceVM.SavePreference();
            this.RaisePreferenceSaved();
        }

		/// <summary>
        /// ビデオ品質の候補を初期化する
        /// </summary>
        private void InitializeVideoQualityItems()
        {
            // Six entries in a fixed order, from Auto through ForNarrowBand.
            videoQualityItems.Clear();
            videoQualityItems.Add(VideoQualityItem.Auto);
            videoQualityItems.Add(VideoQualityItem.Best);
            videoQualityItems.Add(VideoQualityItem.High);
            videoQualityItems.Add(VideoQualityItem.Mid);
            videoQualityItems.Add(VideoQualityItem.Low);
            videoQualityItems.Add(VideoQualityItem.ForNarrowBand);
        }

        /// <summary>
        /// 送信端末最大帯域の候補を初期化する
        /// </summary>
        private void InitializeSendBandWidthItems()
        {
            // NoLimit first, then twelve limits in ascending order from 128k to 3.0M, thirteen
            // entries in all.
            this.sendBandWidthItems.Clear();
            this.sendBandWidthItems.Add(BandWidthItem.NoLimit);
			this.sendBandWidthItems.Add(BandWidthItem.BPS_128k);
			this.sendBandWidthItems.Add(BandWidthItem.BPS_192k);
			this.sendBandWidthItems.Add(BandWidthItem.BPS_256k);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_384k);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_512k);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_768k);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_1_0m);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_1_2m);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_1_5m);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_1_7m);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_2_0m);
            this.sendBandWidthItems.Add(BandWidthItem.BPS_3_0m);
        }

        /// <summary>
        /// 受信端末最大帯域の候補を初期化する
        /// </summary>
        private void InitializeReceiveBandWidthItems()
        {
            // Same thirteen entries in the same order as the send list.
            this.receiveBandWidthItems.Clear();
            this.receiveBandWidthItems.Add(BandWidthItem.NoLimit);
			this.receiveBandWidthItems.Add(BandWidthItem.BPS_128k);
			this.receiveBandWidthItems.Add(BandWidthItem.BPS_192k);
			this.receiveBandWidthItems.Add(BandWidthItem.BPS_256k);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_384k);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_512k);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_768k);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_1_0m);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_1_2m);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_1_5m);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_1_7m);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_2_0m);
            this.receiveBandWidthItems.Add(BandWidthItem.BPS_3_0m);
        }

        /// <summary>
        /// Checks for subscribers because invoking a null delegate throws; saving with no listeners
        /// simply raises nothing.
        /// </summary>
        private void RaisePreferenceSaved()
        {
            if(this.PreferenceSaved != null)
            {
                this.PreferenceSaved();
            }
        }
    }
}
