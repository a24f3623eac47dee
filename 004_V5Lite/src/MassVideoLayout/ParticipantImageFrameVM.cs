/*
 * Drives one participant's video tile: it takes render notifications from a ParticipantImage
 * model, chooses either the model's latest frame or a camera-off image, and passes it to the base
 * VideoViewVM scaled to the tile. Layout code calls SetLocationAndSize with the tile rectangle,
 * which stores position and size and re-renders with forced centering. CenteringImage and
 * CalculateRenderingRatio turn the tile size, image size and uniform-view setting into the
 * ImageLeft/ImageTop offsets and the render size. Settings and model observables drive mirroring,
 * name display and the camera-mute mask, and Dispose releases the collected subscriptions together
 * with the Render handler.
 */
using Reactive.Bindings;
using static Reactive.Bindings.Extensions.IDisposableExtensions;
using static Reactive.Bindings.ReactivePropertyScheduler;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Linq;
using V5Lite.Controls.ContextMenus;
using V5Lite.Models;
using V5LiteCommon;

namespace V5Lite.MassVideoLayout
{
    /// <summary>
    /// 参加者画像の表示枠のViewModel
    /// </summary>
    public class ParticipantImageFrameVM : VideoViewVM
    {
        private RXLibVM5 RXLibVM5 { get; set; }
        private ParticipantImage Model { get; set; }

        /// <summary>
        /// カメラオフを示す画像以外の画像を表示しているか
        /// </summary>
        private ReactiveProperty<bool> HasImage { get; set; }

        /// <summary>
        /// Area limit, in the same units as Width and Height, below which the camera-mute icon is
        /// hidden; CenteringImage compares the scaled width times height against it, so a 100 by
        /// 150 image (15000) hides the icon.
        /// </summary>
        private const int ThresholdToInvalidateCamMuteMaskIcon = 16895;

        /// <summary>
        /// カメラオフを示す画像
        /// </summary>
        private static ImageSource NoVideoImage { get; set; } = new BitmapImage(new Uri("pack://application:,,,/images/IconNoVideo_MultiVideo.png"));

        /// <summary>
        /// 参加者画像が描画される順番のインデックス
        /// </summary>
        public ReactiveProperty<int> RenderingOrderIndex { get; set; }

        /// <summary>
        /// 左の座標
        /// </summary>
        public ReactiveProperty<double> X { get; private set; }

        /// <summary>
        /// 上の座標
        /// </summary>
        public ReactiveProperty<double> Y { get; private set; }

        /// <summary>
        /// 参加者画像の上の座標
        /// </summary>
        public ReactiveProperty<double> ImageTop { get; private set; }

        /// <summary>
        /// 参加者画像の左の座標
        /// </summary>
        public ReactiveProperty<double> ImageLeft { get; private set; }

        /// <summary>
        /// 参加者画像の横方向の拡大率
        /// </summary>
        public ReadOnlyReactiveProperty<double> ImageScaleX { get; private set; }

        /// <summary>
        /// 参加者画像の縦方向の拡大率
        /// </summary>
        public ReadOnlyReactiveProperty<double> ImageScaleY { get; private set; }

        /// <summary>
        /// カメラメス際に表示する画像のVisibility
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsCamMuteMaskVisible { get; private set; }

        /// <summary>
        /// カメラメス際に表示する画像のIcon部分のVisibility
        /// </summary>
        public ReactiveProperty<bool> IsCamMuteMaskIconVisible { get; private set; }


        #region ContextMenu

        /// <summary>
        /// コンテキストメニュー
        /// </summary>
        public ReactiveProperty<ParticipantViewContextMenu> ContextMenu { get; private set; }

        /// <summary>
        /// コンテキストメニューの有効性
        /// </summary>
        public ReactiveProperty<bool> IsContextMenuEnabled { get; private set; }

        /// <summary>
        /// コンテキストメニューが開かれているか
        /// </summary>
        public ReactiveProperty<bool> IsContextMenuOpen { get; private set; }

        /// <summary>
        /// この参加者は固定か
        /// </summary>
        public ReactiveProperty<bool> IsParticipantPinned { get; private set; }

        /// <summary>
        /// 固定コマンド
        /// </summary>
        public ReactiveCommand ContextMenuPinCommand { get; private set; }

        /// <summary>
        /// この参加者は独占か
        /// </summary>
        public ReactiveProperty<bool> IsParticipantOccupant { get; private set; }

        /// <summary>
        /// 独占コマンド
        /// </summary>
        public ReactiveCommand ContextMenuOccupyCommand { get; private set; }

        #endregion


        /// <summary>
        /// Size of the last image drawn by Render, starting as Size.Empty; a run of same-size
        /// frames skips CenteringImage, and only a size change or a forced render recomputes the
        /// offsets.
        /// </summary>
        private Size LastImageSize { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rxLibVM5">Rxラッパー</param>
        /// <param name="participantImage">Model</param>
        /// <param name="orderIndex">描画順番のインデックス</param>
        public ParticipantImageFrameVM(RXLibVM5 rxLibVM5, ParticipantImage participantImage, int orderIndex)
        {
            if (rxLibVM5 == null)
                throw new ArgumentNullException("rxLibVM5 is null.");
            if (participantImage == null)
                throw new ArgumentNullException("participantImage is null.");

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "ParticipantImageFrameVM DisplayName : {0}", participantImage.DisplayName);

            Model = participantImage;
            RXLibVM5 = rxLibVM5;

            // The initial icon visibility applies the same area rule to the base class image
            // dimensions; every later value comes from CenteringImage.
            IsCamMuteMaskIconVisible = new ReactiveProperty<bool>(
                VideoImageWidth * VideoImageHeight < ThresholdToInvalidateCamMuteMaskIcon ? false : true);
            DisplayName.Value = Model.DisplayName;
            IsShowDisplayName = RXLibVM5.SettingsFeature.IsShowParticipantName.ToReactiveProperty()
                .AddTo(Disposable);
            IsAutoHideDisplayName.Value = false;
            RenderingOrderIndex = new ReactiveProperty<int>(orderIndex);
            HasImage = new ReactiveProperty<bool>().AddTo(Disposable);

            IsParticipantViewUniform = RXLibVM5.SettingsFeature.IsParticipantViewUniform
                .ToReactiveProperty()
                .AddTo(Disposable);
            // Recenters the current image when the uniform-view setting changes, because that
            // setting switches CalculateRenderingRatio between fitting width and fitting height.
            // The handler also runs once right away, and CenteringImage does nothing while there
            // is no image or the tile has no usable size.
            IsParticipantViewUniform.Subscribe(_ =>
            {
                CenteringImage(VideoImageSource);
            });

            X = new ReactiveProperty<double>();
            Y = new ReactiveProperty<double>();
            ImageLeft = new ReactiveProperty<double>();
            ImageTop = new ReactiveProperty<double>();
            LastImageSize = System.Windows.Size.Empty;
            // The scale is -1 only when all four conditions hold: this is the local participant,
            // self-view flip is on, the camera is not muted and a real frame is shown; showing the
            // camera-off image sets HasImage to false and the scale back to 1, so that image is
            // drawn unmirrored.
            ImageScaleX = RXLibVM5.SettingsFeature.IsFlipSelfView
            .CombineLatest(Model.IsCameraMuted, HasImage, (isFlipSelfView, isCameraMuted, hasImage) =>
            {
                return CalcImageScaleX(Model.IsSelf, isFlipSelfView, isCameraMuted, hasImage);
            }).ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
            .AddTo(Disposable);
            // The vertical scale stays at 1; only the horizontal axis is ever mirrored.
            ImageScaleY = new ReactiveProperty<double>(1).ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
            // Switches to the camera-off image as soon as muting happens, without waiting for the
            // next render notification; centering is forced because the icon's size may differ
            // from the video frame.
            Model.IsCameraMuted.Where(muted => muted == true).Subscribe(_ =>
            {
                Render(NoVideoImage, true);
            }).AddTo(Disposable);
            // Detached again in Dispose, so the model stops calling into this instance once it is
            // disposed.
            Model.Render += OnRender;
            // The mask appears only on the local participant's own tile and follows the
            // camera-mute setting.
            IsCamMuteMaskVisible = RXLibVM5.SettingsFeature.IsCameraMute.Select(x => x && Model.IsSelf)
                .ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            IsContextMenuEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
            IsContextMenuOpen = new ReactiveProperty<bool>().AddTo(Disposable);
            IsParticipantPinned = new ReactiveProperty<bool>().AddTo(Disposable);
            IsParticipantOccupant = new ReactiveProperty<bool>().AddTo(Disposable);

            // 固定
            ContextMenuPinCommand = new ReactiveCommand();
            ContextMenuPinCommand.Subscribe(_ =>
            {
                Pin();
            }).AddTo(Disposable);

            // 独占
            ContextMenuOccupyCommand = new ReactiveCommand();
            ContextMenuOccupyCommand.Subscribe(_ =>
            {
                Occupy();
            }).AddTo(Disposable);
            
            // The menu view model gets these same property and command instances, so pin and
            // occupy state changed through the menu is the state seen here.
            var contextMenuVM = new ParticipantViewContextMenuVM(
                RXLibVM5,
                DisplayName,
                IsContextMenuOpen,
                IsParticipantPinned,
                ContextMenuPinCommand,
                IsParticipantOccupant,
                ContextMenuOccupyCommand).AddTo(Disposable);
            var cm = new ParticipantViewContextMenu();
            cm.DataContext = contextMenuVM;
            cm.Opened += ContextMenu_Opened;
            cm.Closed += ContextMenu_Closed;
            ContextMenu = new ReactiveProperty<ParticipantViewContextMenu>(cm).AddTo(Disposable);
        }

        private double CalcImageScaleX(bool isSelf, bool isFlipSelfView, bool isCameraMuted, bool hasImage)
        {
            if (isSelf && isFlipSelfView && !isCameraMuted && hasImage)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Disposes the collected subscriptions, then detaches the model's Render handler, then
        /// lets the base class clean up; a call with false releases nothing here.
        /// </summary>
        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
                Model.Render -= OnRender;
            }
            base.Dispose(diposing);
        }

        /// <summary>
        /// 位置とサイズを設定する
        /// </summary>
        /// <param name="rect"></param>
        public void SetLocationAndSize(Rect rect)
        {
            // An empty Rect has infinite coordinates and sizes, which would corrupt X, Y, Width
            // and Height, so it is rejected.
            if (rect.IsEmpty)
                throw new ArgumentException("rect is empty.");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "ParticipantImageFrameVM#SetLocationAndSize X:{0}, Y:{1}, Width:{2}, Height:{3}",
                rect.X, rect.Y, rect.Width, rect.Height);

            X.Value = rect.X;
            Y.Value = rect.Y;
            Width = rect.Width;
            Height = rect.Height;
            DisplayNameWidth = rect.Width;

            // Rectが変更された場合は再センタリングを実行する。
            Render(VideoImageSource, true);
        }

        /// <summary>
        /// 描画の通知を受けた際の処理
        /// </summary>
        private void OnRender()
        {
            // フレームレート上昇のために、処理が詰まった場合に画像オブジェクトだけ切り替わるようにしたい。
            // なので、GetImage()の取得自体は通知のメソッド内で行う。
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // カメラオフ時は画像をカメラオフアイコンに置き換える
                if (Model.IsCameraMuted.Value == true)
                {
                    Render(NoVideoImage, true);
                }
                else
                {
                    // The frame is fetched when the queued action runs on the UI thread, not when
                    // the notification arrives, so each action draws whatever frame the model
                    // holds at that moment.
                    var image = Model.GetImage();

                    if (image is null)
                    {
                        // With no frame available the tile keeps its last rendered image.
                        return;
                    }

                    // ImageSourceを指定してレンダリング処理
                    Render(image);
                }
            }));
        }

        /// <summary>
        /// 指定の画像を描画する
        /// </summary>
        /// <param name="src">画像</param>
        /// <param name="forceCentering">強制的に再センタリングする場合はtrue。</param>
        private void Render(ImageSource src, bool forceCentering = false)
        {
            // A null source counts as camera-off, so HasImage becomes false and mirroring is
            // dropped.
            if (src is null)
            {
                src = NoVideoImage;
            }

            // カメラオフ表示かどうか
            HasImage.Value = src != NoVideoImage;

            // 受信画像が小さい場合は描画しない
            if (src.Width <= 0 || src.Height <= 0)
            {
                // Returning here leaves LastImageSize untouched, so the next valid frame is still
                // compared with the last one actually drawn; HasImage has already been updated.
                return;
            }

            // The new size is stored before the comparison; the first real frame always differs
            // from Size.Empty and is therefore centered.
            var lastImageSize = LastImageSize;
            LastImageSize = new Size(src.Width, src.Height);
            if (forceCentering || LastImageSize != lastImageSize)
            {
                CenteringImage(src);
            }
            // Example: a 320x180 tile and a 640x360 frame with uniform view on give ratio 0.5 and
            // a 320x180 render size; CenteringImage uses the same ratio, so size and offsets
            // agree.
            var ratio = CalculateRenderingRatio(new System.Windows.Size(Width, Height), src);

            base.Render(src, new Size(LastImageSize.Width * ratio, LastImageSize.Height * ratio));
        }

        /// <summary>
        /// 画像のセンタリングを行う
        /// </summary>
        /// <param name="image">画像のソース</param>
        private void CenteringImage(ImageSource image)
        {
            if (image is null)
            {
                return;
            }

            // Width と Height は子要素のためサイズ確定できていない場合がある
            if (double.IsNaN(Width) || double.IsNaN(Height) || Width < 0 || Height < 0)
            {
                // NaN means the tile has not been sized yet; SetLocationAndSize later re-renders
                // with forced centering once a size arrives.
                return;
            }

            // 画像中央を基準で計算する
            var ratio = CalculateRenderingRatio(new System.Windows.Size(Width, Height), image);
            var imageWidth = image.Width * ratio;
            var imageHeight = image.Height * ratio;
            // Offsetting by minus half the overflow centers the scaled image on the tile. Example:
            // a 320x240 tile and a 640x360 frame with uniform view off give ratio 240/360 and a
            // 426.7x240 image, so ImageLeft is about -53.3 and ImageTop is 0.
            ImageLeft.Value = -((imageWidth - Width) / 2);
            ImageTop.Value = -((imageHeight - Height) / 2);
            // The check uses the scaled area, so the same frame can show or hide the icon as the
            // tile is resized.
            IsCamMuteMaskIconVisible.Value = (imageWidth * imageHeight) < ThresholdToInvalidateCamMuteMaskIcon ? false : true;
        }

        /// <summary>
        /// 画像から表示サイズへのレンダリング比率を取得する
        /// </summary>
        /// <param name="fitTo">レンダリングの表示サイズ</param>
        /// <param name="image">画像</param>
        /// <returns>レンダリング比率</returns>
        private double CalculateRenderingRatio(System.Windows.Size fitTo, ImageSource image)
        {
            // Stays 1.0, meaning the image is drawn at its own size, when the image or the tile
            // has zero, negative or empty dimensions.
            double ratio = 1.0;
            if (image != null && image.Width > 0 && image.Height > 0
                && !fitTo.IsEmpty && fitTo.Width > 0 && fitTo.Height > 0)
            {
                // 参加者枠Witdh*Heightにおさまる最大のアスペクト比を維持したサイズで描画
                // 
                // 参加者枠のアスペクト比が小さすぎるケースで、一人の時や参照ビューでの交互配置の時に全体から見て真ん中あたりに余白ができてしまうため、
                // 上記以外のケースでは縦か横長かにかかわらず参加者枠に入る範囲で大きくなるようにしている
                if (IsParticipantViewUniform.Value && image.Width >= image.Height)
                {
                    // Uniform view with a landscape or square image fits the width: a 640x360
                    // image in a 320x240 tile gives 0.5, that is 320x180, and CenteringImage sets
                    // ImageTop to 30.
                    ratio = 1.0 * (fitTo.Width / image.Width);
                }
                else
                {
                    // Every other case fits the height, so a wide image in a narrow tile becomes
                    // wider than the tile and gets a negative left offset; a portrait image always
                    // fits the height, even with uniform view on.
                    ratio = 1.0 * (fitTo.Height / image.Height);
                }
            }
            return ratio;
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantImageFrameVM#ContextMenu_Opened");

            // For the local participant's own tile the method returns before the exit log entry is
            // written.
            if (Model.IsSelf)
            {
                return;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantImageFrameVM#ContextMenu_Opened");
        }

        /// <summary>
        /// Writes only the entry and exit debug log entries.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantImageFrameVM#ContextMenu_Closed");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantImageFrameVM#ContextMenu_Closed");
        }

        /// <summary>
        /// Runs through ContextMenuPinCommand; its body writes only the entry and exit debug log
        /// entries.
        /// </summary>
        private void Pin()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantImageFrameVM#Pin");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantImageFrameVM#Pin");
        }

        /// <summary>
        /// Runs through ContextMenuOccupyCommand; its body writes only the entry and exit debug log
        /// entries.
        /// </summary>
        private void Occupy()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantImageFrameVM#Occupy");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantImageFrameVM#Occupy");
        }
    }
}
