/*
 * Mirrors four video-quality flags of the bandwidth extension model into bindable boolean
 * properties and writes later changes back to it. The constructor first subscribes to each model
 * stream and copies its values into the matching property. It then combines the four properties
 * into one preference object that is saved and applied. A VMInitialized gate, raised as the
 * constructor's last step, keeps setup values from being saved. All properties and subscriptions
 * are held in one CompositeDisposable that Dispose releases.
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
    /// 帯域拡張機能の設定のViewModelクラス
    /// </summary>
    public class BandWidthExtensionPreferenceVM : IDisposable
    {
        /// <summary>
        /// Model taken from the library object in the constructor; it supplies the pushed values
        /// and receives Save and Apply.
        /// </summary>
        private BandWidthExtensionFeature bandWidthExtensionFeature;

        // 外部にデータバインドするプロパティ

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Starts false; the write-back chain passes values only while it is true, and it becomes
        /// true only after every subscription exists.
        /// </summary>
        private ReactiveProperty<bool> VMInitialized { get; set; }

        /// <summary>
        /// CPU使用率による解像度/フレームレート自動制限機能有効/無効
        /// </summary>
        public ReactiveProperty<bool> VideoQualityCpuUsageAutoLimitterEnable { get; private set; }

        /// <summary>
        /// 30fps許可
        /// </summary>
        public ReactiveProperty<bool> Allows30Fps { get; private set; }

        /// <summary>
        /// フルＨＤよりの解像度の映像の送信を許可する。
        /// </summary>
        public ReactiveProperty<bool> AllowsFullHd { get; private set; }

        /// <summary>
        /// カメラの映像を自カメラで撮影したままの解像度で表示するオプション[「原寸大で表示」オプション]
        /// </summary>
        public ReactiveProperty<bool> AllowsRemoteCameraViewOriginalSize { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public BandWidthExtensionPreferenceVM(IRXLibVM5 rxLibVM5)
        {
            // 引数の設定
            this.bandWidthExtensionFeature = rxLibVM5.BandWidthExtensionFeature;

            // プロパティの初期化

            // CPU使用率による解像度/フレームレート自動制限機能有効/無効
            this.VideoQualityCpuUsageAutoLimitterEnable = new ReactiveProperty<bool>().AddTo(this.Disposable);

            // 30fps許可
            this.Allows30Fps = new ReactiveProperty<bool>().AddTo(this.Disposable);

            // フルＨＤよりの解像度の映像の送信を許可する。
            this.AllowsFullHd = new ReactiveProperty<bool>().AddTo(this.Disposable);

            // カメラの映像を自カメラで撮影したままの解像度で表示するオプション[「原寸大で表示」オプション]
            this.AllowsRemoteCameraViewOriginalSize = new ReactiveProperty<bool>().AddTo(this.Disposable);

            // Created without an initial value, so it holds false until the end of the
            // constructor; DistinctUntilChanged means setting the same value again raises nothing.
            VMInitialized = new ReactiveProperty<bool>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // DataModelの変更に伴うViewModelの更新
            // CPU使用率による解像度/フレームレート自動制限機能有効/無効
            this.bandWidthExtensionFeature.VideoQualityCpuUsageAutoLimitterEnable
                .Subscribe(x => { VideoQualityCpuUsageAutoLimitterEnable.Value = x; })
                .AddTo(Disposable);

            // CPU使用率による解像度/フレームレート自動制限機能有効/無効
            this.bandWidthExtensionFeature.VideoQualityCpuUsageAutoLimitterEnable
                .Subscribe(x => { VideoQualityCpuUsageAutoLimitterEnable.Value = x; })
                .AddTo(Disposable);

            // 30fps許可
            this.bandWidthExtensionFeature.Allows30Fps
                .Subscribe(x => { Allows30Fps.Value = x; })
                .AddTo(Disposable);

            // フルＨＤよりの解像度の映像の送信を許可する。
            this.bandWidthExtensionFeature.AllowsFullHd
                .Subscribe(x => { AllowsFullHd.Value = x; })  // フルＨＤよりの解像度の映像の送信を許可する。
                .AddTo(Disposable);

            // カメラの映像を自カメラで撮影したままの解像度で表示するオプション[「原寸大で表示」オプション]
            this.bandWidthExtensionFeature.AllowsRemoteCameraViewOriginalSize
                .Subscribe(x => { AllowsRemoteCameraViewOriginalSize.Value = x; })
                .AddTo(Disposable);

            // ViewModel → DataModel
            Observable
                .CombineLatest(
                    this.VideoQualityCpuUsageAutoLimitterEnable,    // CPU使用率による解像度/フレームレート自動制限機能有効/無効
                    this.Allows30Fps,                               // 30fps許可
                    this.AllowsFullHd,                               // フルＨＤよりの解像度の映像の送信を許可する。
                    this.AllowsRemoteCameraViewOriginalSize,          //  カメラの映像を自カメラで撮影したままの解像度で表示するオプション[「原寸大で表示」オプション]
                    (a, b, c, d) =>
                    {
                        // CombineLatest runs this selector once all four properties have a value,
                        // and again on each change; because the properties raise their current
                        // value on subscribe, it first runs immediately, and the Where filter
                        // drops that run. Starting from the model's current preference leaves any
                        // other fields unchanged, and only the four flags are overwritten.
                        var x = this.bandWidthExtensionFeature.GetCurrentPreference();
                        x.VideoQualityCpuUsageAutoLimitterEnable = a;
                        x.Allows30Fps = b;
                        x.AllowsFullHd = c;
                        x.AllowsRemoteCameraViewOriginalSize = d;
                        return x;
                    })
                .Where(_ => VMInitialized.Value == true)
                .Subscribe(x =>
                {
                    // The combined preference is persisted first, and only then is the application
                    // notified.
                    this.bandWidthExtensionFeature.Save(x);

                    // Appに通知する
                    this.bandWidthExtensionFeature.Apply();
                })
                .AddTo(Disposable);

            // Opens the gate last, so values copied during setup are not saved; setting it
            // triggers no save by itself, and the first Save comes with the next change to any of
            // the four properties, whether from the view or from the model subscriptions.
            this.VMInitialized.Value = true;
        }

        // 終了時処理
        ~BandWidthExtensionPreferenceVM()
        {
            // Passes false, so the finalizer leaves the managed subscriptions untouched.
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
                // Disposes the four properties and every subscription added to this container,
                // which stops syncing in both directions.
                this.Disposable.Dispose();
            }
        }
    }
}
