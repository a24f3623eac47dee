/*
 * Offers a fixed list of maximum video count choices and keeps the selected one in sync with the
 * video limitation model. A model subscription maps each pushed count to its list item and stores
 * that item as the selection. A second subscription on the selection writes the item's count into
 * the model's current preference, then saves and applies it. That write-back is gated by
 * VMInitialized, which is raised only after the list is filled, so the selection set during setup
 * is not saved.
 */
namespace V5Lite.Preferences
{
    using System;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using V5Lite.Models;
    using Reactive.Bindings;
    using Reactive.Bindings.Extensions;
    using V5LiteCommon;

    /// <summary>
    /// 同時表示映像数設定のViewModelクラス
    /// </summary>
    public class MaxNumberOfVideoPreferenceVM : IDisposable
    {
        /// <summary>
        /// Model obtained from the library object; it provides the current count and receives Save
        /// and Apply.
        /// </summary>
        private VideoLimitationFeature videoLimitationFeature;

        // 外部にデータバインドするプロパティ        
        /// <summary>
        /// 映像送受信の制限値　最大値
        /// </summary>
        public ReactiveProperty<MaxNumberOfVideoItem> SelectedMaxNumberOfVideo { get; set; }

        /// <summary>
        /// 映像送受信の制限値　最大値　項目一覧
        /// </summary>
        public ReactiveCollection<MaxNumberOfVideoItem> MaxNumberOfVideoItems { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        private ReactiveProperty<bool> VMInitialized { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MaxNumberOfVideoPreferenceVM(IRXLibVM5 rxLibVM5)
        {
            // 引数の設定
            this.videoLimitationFeature = rxLibVM5.VideoLimitationFeature;

            // Holds false until the end of the constructor; the save chain checks it on every
            // selection change, so it also drops the selection's current value, which is raised
            // when the chain subscribes.
            VMInitialized = new ReactiveProperty<bool>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            this.SelectedMaxNumberOfVideo = new ReactiveProperty<MaxNumberOfVideoItem>().AddTo(this.Disposable);
            this.MaxNumberOfVideoItems = new ReactiveCollection<MaxNumberOfVideoItem>().AddTo(this.Disposable);
			// Each model value is converted to its matching list item, so the selection follows
			// the model even when the model changes from outside the view.
			this.videoLimitationFeature.MaxNumberOfVideo.Subscribe(x =>
            {
                SelectedMaxNumberOfVideo.Value = MaxNumberOfVideoItem.GetMaxNumberOfVideoItem(x);
            })
            .AddTo(Disposable);

			// ViewModel → DataModel
			this.SelectedMaxNumberOfVideo
				.Where(_ => VMInitialized.Value == true)
				.Subscribe(x=>
				{
                    // Only MaxNumberOfVideo is replaced; all other fields of the current
                    // preference are saved unchanged, and Apply runs only after Save.
                    var pref = this.videoLimitationFeature.GetCurrentPreference();
                    pref.MaxNumberOfVideo = x.MaxNumberOfVideo;
                    this.videoLimitationFeature.Save(pref);

                    // Appに通知する
                    this.videoLimitationFeature.Apply();
                }).AddTo(Disposable);

            // MaxNumberOfVideoの最大値・最小値・ステップ値をセットする。
            this.InitializeMaxNumberOfVideoItems();

            // Set last, so only selection changes made after construction are saved and applied,
            // whether they come from the view or from the model subscription.
            this.VMInitialized.Value = true;
        }

        // 終了時処理
        ~MaxNumberOfVideoPreferenceVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 終了時処理
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Releases the selection, the item list and both subscriptions.
                this.Disposable.Dispose();
            }
        }

        /// <summary>
        /// MaxNumberOfVideoの最大値・最小値・ステップ値をセットする。
        /// </summary>
        private void InitializeMaxNumberOfVideoItems()
        {
            // Clearing first means a repeat call rebuilds the list instead of appending
            // duplicates; the 17 items are then added from MP_16 down to MP_0.
            this.MaxNumberOfVideoItems.Clear();
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_16);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_15);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_14);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_13);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_12);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_11);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_10);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_9);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_8);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_7);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_6);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_5);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_4);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_3);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_2);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_1);
            this.MaxNumberOfVideoItems.Add(MaxNumberOfVideoItem.MP_0);
        }
    }
}
