/*
 * Shows one participant's video frames in a separate window and lets the user zoom, fit and pan
 * the image. A renderer raises RenderEvent, and each frame is queued on the WPF dispatcher, where
 * it updates ImageSize and, on the first frame, CanvasSize. ImageScale is driven by three inputs
 * that write one another: the magnification list selection, the two fit flags, and the editable
 * ZoomText. CenteringImage turns ImageSize, ImageScale and CanvasSize into ImagePos, and mouse
 * dragging moves ImagePos within the canvas bounds. The owner must call OnClosing and then
 * OnClosed, and it is told of renderer disposal through VideoRendererDisposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using vrms5cli;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using V5LiteCommon;
using V5LiteCommon.Logging;

using V5Lite.Models;

namespace V5Lite
{
    /// <summary>
    /// Each ReactiveProperty created here is added to the base class's Disposable, which OnClosed
    /// disposes.
    /// </summary>
    internal class OutsideParticipantVideoWindowVM : SharingVideoViewVM
    {
        /// <summary>
        /// Tells the selection handlers what a list entry does: a fixed scale, a divider, or one of
        /// the two fit modes.
        /// </summary>
        public enum MagItemType
        {
            Magnificate,
            Separater,
            WidthFit,
            WidthHeightFit,
        }

        /// <summary>
        /// Entry for the magnification drop-down. It cannot change after construction, and Mag is
        /// used only when Type is Magnificate.
        /// </summary>
        public class MagnificationItem
        {
            public string Text { get; private set; }
            public double Mag { get; private set; }
            public MagItemType Type { get; private set; }
            public bool IsEnabled { get; private set; }

            public MagnificationItem(string text, double mag, MagItemType type, bool isEnabled)
            {
                Text = text;
                Mag = mag;
                Type = type;
                IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Supplies the pointing feature, the analytics manager and the display-name converter used
        /// for the title.
        /// </summary>
        private RXLibVM5 rxLibVM5;
        /// <summary>
        /// Set once the renderer reports disposal, so that OnClosed no longer raises Closed.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Set by OnClosing so that render work already queued on the dispatcher returns without
        /// touching the renderer.
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// Mouse position at drag start; VideoImageMouseMove measures the drag distance from it.
        /// </summary>
        private Point beginPos;
        /// <summary>
        /// ImagePos at drag start, so each move computes an absolute offset instead of adding up
        /// small steps.
        /// </summary>
        private Point beginOffset;


        // 色々VMを追加する
        public ReadOnlyReactiveProperty<bool> IsPointingNow { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsRemotePointingButtonEnabled { get; private set; }
        public ReactiveCommand ListButtonCommand { get; private set; }
        public ReactiveCommand RemotePointingCommand { get; private set; }
        public ReactiveCommand ZoomInCommand { get; private set; }
        public ReactiveCommand ZoomOutCommand { get; private set; }
        public ReactiveCommand WidthFitCommand { get; private set; } //横幅適合コマンド
        public ReactiveCommand WidthHeightFitCommand { get; private set; } //縦横幅適合コマンド

        public ReactiveProperty<double> ImageScale { get; private set; } //画像倍率
        public ReactiveProperty<Point> ImagePos { get; private set; } //画像表示位置
        public ReactiveProperty<Size> ImageSize { get; private set; } //画像のサイズ
        public ReactiveProperty<Size> CanvasSize { get; private set; } //キャンバスのサイズ

        /// <summary>
        /// List&lt;T&gt; raises no change notice on Add, so the entries added in the constructor
        /// are in place before any view binds to the property.
        /// </summary>
        private List<MagnificationItem> magnificationList = new List<MagnificationItem>();//Viewへリストをバインディングする場合はgetのみではだめ
        public List<MagnificationItem> MagnificationList
        {
            get
            {
                return magnificationList;
            }
            set
            {
                SetProperty(ref magnificationList, value);
            }
        }

        /// <summary>
        /// The two fit flags exclude each other: each handler that reacts to one flag turning true
        /// clears the other.
        /// </summary>
        public ReactiveProperty<bool> IsWidthFitChecked { get; private set; } //横幅適合チェック
        public ReactiveProperty<bool> IsWidthHightFitChecked { get; private set; } //縦横幅適合チェック
        public ReactiveProperty<MagnificationItem> SelectedItem { get; private set; } // 選択アイテム
        /// <summary>
        /// The index matches the positions in MagnificationList, so 13 is the width-and-height fit
        /// entry.
        /// </summary>
        public ReactiveProperty<int> SelectedIndex { get; private set; } // 選択アイテムのインデックス
        /// <summary>
        /// Starts at WidthAndHeight so the window sizes itself to the first frame, and
        /// VideoRendererRenderEvent then switches it to Manual.
        /// </summary>
        public ReactiveProperty<SizeToContent> WindowSizeToContent { get; private set; }

        public ReactiveProperty<string> ZoomText { get; private set; }
        public ReactiveProperty<bool> IsPopupOpen { get; private set; }

        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();

        /// <summary>
        /// The order below matters. The properties must exist before the subscriptions that read
        /// them, and ReactiveProperty passes its current value to each new subscriber right away.
        /// </summary>
        public OutsideParticipantVideoWindowVM(RXLibVM5 rxLibVM5, IVideoRenderer renderer, OutsideParticipantVideoWindow windowRect, bool showDebugInfo)
            : base(renderer, showDebugInfo)
        {
            this.rxLibVM5 = rxLibVM5;
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] OutsideParticipantVideoWindowVM");

            IsPointingNow = this.rxLibVM5.PointingFeature.IsPointingNow.ToReadOnlyReactiveProperty();
            IsRemotePointingButtonEnabled = this.rxLibVM5.PointingFeature.IsRemotePointingButtonEnabled.ToReadOnlyReactiveProperty();

            // The list button only opens the popup; choosing any non-null item closes it again.
            IsPopupOpen = new ReactiveProperty<bool>(false).AddTo(Disposable);
            ListButtonCommand = new ReactiveCommand();
            ListButtonCommand.Subscribe((_) =>
            {
                IsPopupOpen.Value = true;
            });

            RemotePointingCommand = new ReactiveCommand();
            // Switches pointing on or off in the shared pointing feature. A second subscription
            // further down records the analytics event for the same command.
            RemotePointingCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "  OutsideParticipantVideoWindowVM RemotePointingCommand");
                this.rxLibVM5.PointingFeature.ChangePointingState();
            });

            // 倍率の一覧
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_25, 0.25, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_50, 0.5, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_75, 0.75, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_100, 1, MagItemType.Magnificate, true));//100%
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_125, 1.25, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_150, 1.5, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_175, 1.75, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_200, 2, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_300, 3, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_400, 4, MagItemType.Magnificate, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_SCALE_VALUE_800, 8, MagItemType.Magnificate, true));
            // Indices 0 to 10 hold the eleven fixed scales from 0.25 to 8, 11 is this disabled
            // divider, 12 is width fit and 13 is width-and-height fit. The zoom commands and the
            // ZoomText clamp depend on these positions.
            MagnificationList.Add(new MagnificationItem(String.Empty, 0, MagItemType.Separater, false));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_FIT_TO_WIDTH, 0, MagItemType.WidthFit, true));
            MagnificationList.Add(new MagnificationItem(V5LiteCommon.Properties.Resources.LABEL_IMAGE_FIT_TO_PAGE, 0, MagItemType.WidthHeightFit, true));

            // Both handlers are removed in RemoveVideoRendererDelegates, which runs on closing or
            // on renderer disposal.
            Renderer.DisposeEvent += VideoRendererDisposeEvent;
            Renderer.RenderEvent += VideoRendererRenderEvent;
            // The call only queues work on the dispatcher, so a frame the renderer already holds
            // is drawn without waiting for the next RenderEvent.
            VideoRendererRenderEvent();

            // ImageSize and CanvasSize start at 1 by 1 so the fit ratios below have a non-zero
            // divisor before the first frame arrives.
            ImageScale = new ReactiveProperty<double>(1).AddTo(Disposable);
            ImagePos = new ReactiveProperty<Point>(new Point(0, 0)).AddTo(Disposable);
            ImageSize = new ReactiveProperty<Size>(new Size(1, 1)).AddTo(Disposable);
            IsWidthFitChecked = new ReactiveProperty<bool>(false).AddTo(Disposable);
            IsWidthHightFitChecked = new ReactiveProperty<bool>(true).AddTo(Disposable);
            CanvasSize = new ReactiveProperty<Size>(new Size(1, 1)).AddTo(Disposable);
            SelectedItem = new ReactiveProperty<MagnificationItem>().AddTo(Disposable);
            // Starts on width-and-height fit, which matches IsWidthHightFitChecked starting true.
            SelectedIndex = new ReactiveProperty<int>(13).AddTo(Disposable);
            WindowSizeToContent = new ReactiveProperty<SizeToContent>(SizeToContent.WidthAndHeight).AddTo(Disposable);

            ZoomText = new ReactiveProperty<string>(String.Empty).AddTo(Disposable);
            // Runs only when width fit turns true. Example: canvas width 960 and image width 1920
            // give scale 0.5 and the text "50%".
            IsWidthFitChecked.Where(x => x).Subscribe(x =>
            {
                IsWidthHightFitChecked.Value = false;
                ImageScale.Value = CanvasSize.Value.Width / ImageSize.Value.Width;
                ZoomText.Value = ((int)(ImageScale.Value * 100)).ToString() + "%";
                CenteringImage();
            });

            // Takes the smaller ratio so the whole image fits. Because the flag already starts
            // true, this runs during construction with the 1 by 1 sizes: scale becomes 1, ZoomText
            // becomes "100%" and ImagePos becomes (0, 0). Example: canvas 800x600 and image
            // 1920x1080 give min(0.4167, 0.5556) = 0.4167, shown as "41%" after truncation.
            IsWidthHightFitChecked.Where(x => x).Subscribe(x =>
            {
                IsWidthFitChecked.Value = false;
                ImageScale.Value = Math.Min(CanvasSize.Value.Width / ImageSize.Value.Width, CanvasSize.Value.Height / ImageSize.Value.Height);
                ZoomText.Value = ((int)(ImageScale.Value * 100)).ToString() + "%";
                CenteringImage();
            });

            // Recomputes the scale for whichever fit mode is on whenever the canvas is resized.
            // With neither mode on, the scale stays as it is and the image is only centred again.
            CanvasSize.Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "OutsideParticipantVideoWindowVM#CanvasSize changed CanvasSize: {0}, ImageSize: {1}", CanvasSize.Value, ImageSize.Value);
                if (IsWidthFitChecked.Value == true)
                {
                    ImageScale.Value = CanvasSize.Value.Width / ImageSize.Value.Width;
                }
                if (IsWidthHightFitChecked.Value == true)
                {
                    ImageScale.Value = Math.Min(CanvasSize.Value.Width / ImageSize.Value.Width, CanvasSize.Value.Height / ImageSize.Value.Height);
                }
                ZoomText.Value = ((int)(ImageScale.Value * 100)).ToString() + "%";
                CenteringImage();
            });


            // A fixed magnification turns off both fit modes, so later canvas resizes keep this
            // scale.
            SelectedItem.Where(x => x != null)
                .Where(x => x.Type == MagItemType.Magnificate)
                .Subscribe(x =>
            {
                IsWidthFitChecked.Value = false;
                IsWidthHightFitChecked.Value = false;
                ImageScale.Value = SelectedItem.Value.Mag;
                ZoomText.Value = SelectedItem.Value.Text;
                CenteringImage();
            });

            // Only raises the flag; the IsWidthFitChecked handler does the scaling.
            SelectedItem.Where(x => x != null)
                .Where(x => x.Type == MagItemType.WidthFit)
                .Subscribe(x =>
            {
                IsWidthFitChecked.Value = true;
            });

            SelectedItem.Where(x => x != null)
                .Where(x => x.Type == MagItemType.WidthHeightFit)
                .Subscribe(x =>
            {
                IsWidthHightFitChecked.Value = true;
            });

            // Any non-null selection closes the popup, whatever the entry's type.
            SelectedItem.Where(x => x != null)
                .Subscribe(x =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  OutsideParticipantVideoWindowVM ReactiveProperty Text : {0}, Mag : {1}, Type : {2}, IsEnabled : {3}",
                            x.Text,
                            x.Mag,
                            x.Type,
                            x.IsEnabled
                            );
                    IsPopupOpen.Value = false;
                });

            SelectedIndex.Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  OutsideParticipantVideoWindowVM SelectedIndex : {0}", x);
            });

            // Writes only SelectedIndex. ImageScale is not changed in this handler.
            ZoomInCommand = new ReactiveCommand();
            ZoomInCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  OutsideParticipantVideoWindowVM ZoomInCommand");

                // 倍率が現在の値より大きいリストのうち最も小さいインデックスを取得し、次のアイテムをコンボボックスに設定（デクリメント）
                for (int iCount = 0; iCount <= 10; ++iCount)
                {
                    // Picks the first fixed scale above the current one. Example: scale 1.1 gives
                    // index 4 (1.25), and any scale of 8 or more ends on index 10.
                    if (MagnificationList[iCount].Mag > ImageScale.Value)
                    {
                        SelectedIndex.Value = iCount;
                        break;
                    }

                    if (iCount == 10)
                    {
                        SelectedIndex.Value = iCount;
                    }
                }
            });

            // Counterpart of ZoomIn that searches the fixed scales downwards.
            ZoomOutCommand = new ReactiveCommand();
            ZoomOutCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  OutsideParticipantVideoWindowVM ZoomOutCommand");

                // 倍率が現在の値より小さいリストのうち最も大きいインデックスを取得し、次のアイテムをコンボボックスに設定（インクリメント）
                for (int iCount = 10; iCount >= 0; --iCount)
                {
                    // Picks the largest fixed scale below the current one. Example: scale 1.1
                    // gives index 3 (1.0), and any scale of 0.25 or less ends on index 0.
                    if (MagnificationList[iCount].Mag < ImageScale.Value)
                    {
                        SelectedIndex.Value = iCount;
                        break;
                    }

                    if (iCount == 0)
                    {
                        SelectedIndex.Value = iCount;
                    }
                }
            });

            // This command and the next only log and record analytics. The fitting itself runs
            // through the IsWidthFitChecked and IsWidthHightFitChecked properties.
            WidthFitCommand = new ReactiveCommand();
            WidthFitCommand.ObserveOnUIDispatcher().Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  OutsideParticipantVideoWindowVM WidthFitCommand");
            });

            WidthHeightFitCommand = new ReactiveCommand();
            WidthHeightFitCommand.ObserveOnUIDispatcher().Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  OutsideParticipantVideoWindowVM WidthHeightFitCommand");
            });

            // Zipping ZoomText with itself shifted by one pairs each value with the one before it,
            // so only real text changes lead to parsing. Each change written by the fit handlers
            // or the canvas handler also arrives here. Example: "41%" is later parsed back, so
            // ImageScale becomes 0.41 when the dispatcher runs this.
            ZoomText.Zip(ZoomText.Skip(1), (a, b) => new { oldValue = a, newValue = b })
                .Where(x => x.oldValue != x.newValue)
                .ObserveOnUIDispatcher()
                .Subscribe(x =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "  OutsideParticipantVideoWindowVM ZoomText x : {0}", x);

                    double mag = 0;
                    string operand;

                    // The try only guards the "%" removal; text that does not parse is handled by
                    // TryParse below.
                    try
                    {
                        // ReactivePropertyは初期化する際に必ず値を入れる＝nullが入ることは有り得ないので問題ない。
                        operand = x.newValue.Replace("%", String.Empty).ToString();
                    }
                    catch(Exception exp)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "  OutsideParticipantVideoWindowVM Exception : {0}", exp);

                        return;
                    }

                    // 不正な文字列であった場合ここで弾かれるので、不正ではない文字列であることが確定する。
                    if (Double.TryParse(operand, out mag))
                    {
                        // The text is a percentage, so "150" or "150%" becomes 1.5.
                        mag = mag / 100;

                        // Values outside 0.25 to 8 are clamped to the first or eleventh list
                        // entry, and the text is rewritten to match. Example: "10%" becomes 0.25
                        // and "25%". The rewrite comes back through this handler as a new pair.
                        if (mag < 0.25)
                        {
                            // 25未満の倍率は最小値にする
                            mag = MagnificationList[0].Mag;
                            ZoomText.Value = ((int)(mag * 100)).ToString() + "%";
                        }
                        else if (mag > 8)
                        {
                            // 800超の倍率は最大値にする
                            mag = MagnificationList[10].Mag;
                            ZoomText.Value = ((int)(mag * 100)).ToString() + "%";
                        }
                        // A typed value inside the range is used exactly as typed, even when it
                        // matches no list entry.
                        ImageScale.Value = mag;
                    }
                    else
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "  OutsideParticipantVideoWindowVM ");
                        return;
                    }
                    // Text that does not parse returns before this line, so the image is centred
                    // only after a successful scale update.
                    CenteringImage();
                });

            //テキストボックスに入力した時に"%"が漏れることがあるので、ここで”%”を補填する。
            ZoomText.Subscribe(x =>
                        {
                    // The rewrite with "%" added raises ZoomText again, so the pairing handler
                    // above sees both the bare and the suffixed text. Both parse to the same
                    // scale.
                    if(!x.Contains("%"))
                    {
                    ZoomText.Value = x + "%";
                    }
                });

            //-- Amplitude計測 --//
            ZoomInCommand.Where(_ => IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
            {
                // Each user action records one of two analytics event names, chosen by
                // IsRemotePointingButtonEnabled. The remote pointing command below records a
                // single event name in both states.
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - DT_Zoom In_Popout");
            });
            ZoomOutCommand.Where(_ => IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
            {
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - DT_Zoom Out_Popout");
            });

            SelectedItem
                .Where(x => x != null && IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
                {
                    this.rxLibVM5.AmplitudeManager.SetEventType("Share - DT_Change Magnif_Popout");
                });
            WidthFitCommand.Where(_ => IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
            {
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - DT_Fit Width_Popout");
            });
            WidthHeightFitCommand.Where(_ => IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
            {
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - DT_View All_Popout");
            });
            RemotePointingCommand.Subscribe(_ =>
            {
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - DT_Finger_Popout");
            });
            //------//

            //-- Amplitude計測 --//
            //非遠隔指示成功時の処理
            ZoomInCommand.Where(_ => !IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
            {
                // Non-pointing counterparts of the events above, under the same action
                // subscriptions.
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - App_Zoom In_Popout");
            });
            ZoomOutCommand.Where(_ => !IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
            {
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - App_Zoom Out_Popout");
            });

            SelectedItem
                .Where(x => x != null && !IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
                {
                    this.rxLibVM5.AmplitudeManager.SetEventType("Share - App_Change Magnif_Popout");
                });
            WidthFitCommand.Where(_ => !IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
            {
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - App_Fit Width_Popout");
            });
            WidthHeightFitCommand.Where(_ => !IsRemotePointingButtonEnabled.Value).Subscribe(_ =>
            {
                this.rxLibVM5.AmplitudeManager.SetEventType("Share - App_View All_Popout");
            });
            //------//

            if (new LogSettingManager().GetLogLevel() == LogLevel.DEBUG)
            {
                // Debug log level switches both the icon and a title prefix; the rest of the title
                // is the converted display name of the renderer's participant.
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                WindowTitle.Value = V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " " + this.rxLibVM5.ConferenceFeature.DisplayNameConverter(renderer.getDisplayName());
            }
            else
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = this.rxLibVM5.ConferenceFeature.DisplayNameConverter(renderer.getDisplayName());
            }

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] OutsideParticipantVideoWindowVM");
        }

        /// <summary>
        /// 横幅と高さ幅にFit機能を解除する
        /// </summary>
        public void UncheckFitButton()
        {
            // With both flags false, canvas resizes keep the current scale and only centre the
            // image again. Clearing a flag does not trigger the fit handlers, because they react
            // only to true.
            IsWidthFitChecked.Value = false;
            IsWidthHightFitChecked.Value = false;
        }

        /// <summary>
        /// Raised on the dispatcher after the renderer reports disposal.
        /// </summary>
        public event Action<OutsideParticipantVideoWindowVM> VideoRendererDisposed;
        /// <summary>
        /// Raised from OnClosed only if the renderer was not disposed first.
        /// </summary>
        public event Action<OutsideParticipantVideoWindowVM> Closed;

        /// <summary>
        /// Must run before OnClosed. It stops queued frame work and detaches from the renderer so
        /// no more frames are drawn while the window closes.
        /// </summary>
        public void OnClosing()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] OnClosing");

            isClosing = true;
            RemoveVideoRendererDelegates();

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] OnClosing");
        }

        /// <summary>
        /// The reactive properties are disposed only when Closed has a subscriber and the renderer
        /// was not already disposed.
        /// </summary>
        public void OnClosed()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] OnClosed");

            if (!isDisposed)
            {
                // ウィンドウが閉じられたので、ウィンドウモードを解除
                if (Closed != null)
                {
                    Closed.Invoke(this);
                    Disposable.Dispose();
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] OnClosed");
        }

        /// <summary>
        /// Called on each RenderEvent and once from the constructor, and it may be called off the
        /// UI thread. The work is queued at Background priority so that it reads the frame and
        /// updates bound properties on the dispatcher.
        /// </summary>
        private void VideoRendererRenderEvent()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
            {
                // The window may have started closing between queueing and running.
                if (isClosing)
                {
                    return;
                }

                // A null frame ends this pass; nothing is drawn and no sizes change.
                ImageSource bitmapImage = Renderer.getVideoFrame();
                if (bitmapImage == null)
                {
                    return; // 参照は破棄されているので、終了する
                }

                // A new frame size does not change the scale by itself; only the fit handlers and
                // canvas changes use ImageSize.
                ImageSize.Value = new Size(bitmapImage.Width, bitmapImage.Height);
                // On the first frame only, hiding the loading indicator also sets CanvasSize to
                // the image size. That runs the CanvasSize handler, which with the default
                // width-and-height fit sets the scale to 1 and centres the image.
                if (LoadingProgressVisibility != Visibility.Collapsed)
                {
                    // ローディング削除
                    LoadingProgressVisibility = Visibility.Collapsed;

                    // ロード直後のDesired SizeをCanvaSizeに設定
                    CanvasSize.Value = ImageSize.Value;
                }

                // Stored on the base class for SetDebugInfo, which runs on the next line.
                LastBitmapSize = new Size(bitmapImage.Width, bitmapImage.Height);
                SetDebugInfo();
                Render(bitmapImage, new Size(bitmapImage.Width, bitmapImage.Height));

                // The switch to Manual is queued once more at ContextIdle, after the window has
                // had a chance to size itself to the frame. Later frames then leave the window
                // size to the user.
                if (WindowSizeToContent.Value != SizeToContent.Manual)
                {
                    // HACK: Dispatcherの挟み方を変えています。これをやらないといつまでも再描画が終わらないことになります。
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (Action)(() =>
                    {
                        if (isClosing)
                        {
                            return;
                        }

                        WindowSizeToContent.Value = SizeToContent.Manual;
                    }));
                }
            }));
        }

        /// <summary>
        /// May be raised from the renderer's side. It detaches first so that no further render
        /// callbacks arrive.
        /// </summary>
        private void VideoRendererDisposeEvent()
        {
            RemoveVideoRendererDelegates();
            // Set before notifying, so a later OnClosed skips raising Closed.
            isDisposed = true;

            // The subscriber check runs now, but the invocation is queued on the dispatcher.
            if (VideoRendererDisposed != null)
            {
                // ディスパッチャに時間を上げてから返す
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    VideoRendererDisposed.Invoke(this);
                }));
            }
        }

        /// <summary>
        /// Removing a handler that is not attached has no effect in C#, so running this from both
        /// OnClosing and the dispose event is harmless.
        /// </summary>
        private void RemoveVideoRendererDelegates()
        {
            Renderer.DisposeEvent -= VideoRendererDisposeEvent;
            Renderer.RenderEvent -= VideoRendererRenderEvent;
        }

        /// <summary>
        /// Stores both the pointer position and ImagePos at drag start; VideoImageMouseMove uses
        /// them as its base.
        /// </summary>
        public void VideoImageMouseDown(Point pos)
        {
            beginPos = new Point(pos.X, pos.Y);  //マウスがクリックされた位置
            beginOffset = ImagePos.Value;
        }

        /// <summary>
        /// Pans only along an axis where the scaled image is larger than the canvas.
        /// </summary>
        public void VideoImageMouseMove(Point pos)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] VideoImageMouseMove()");

            double X = ImagePos.Value.X;  //画像の表示位置 X座標
            double Y = ImagePos.Value.Y;  //画像の表示位置 Y座標
            double nowImageWidth = ImageSize.Value.Width * ImageScale.Value;    //画像の表示画角 幅
            double nowImageHeight = ImageSize.Value.Height * ImageScale.Value;   //画像の表示画角 高さ
            // The drag offset is always measured from the start point, so the result does not
            // depend on how many move events arrive.
            double offsetX = beginOffset.X + pos.X - beginPos.X;
            double offsetY = beginOffset.Y + pos.Y - beginPos.Y;

            // Example: canvas width 800 and scaled width 1000 allow X from -200 to 0. An offset
            // outside that range leaves X at its current value instead of clamping it to the edge.
            if (nowImageWidth > CanvasSize.Value.Width)
            {
                if ((CanvasSize.Value.Width - nowImageWidth <= offsetX) && (offsetX <= 0))   //画像の左右の突き抜けチェック
                {
                    X = offsetX;
                }
            }

            if (nowImageHeight > CanvasSize.Value.Height)
            {
                if ((CanvasSize.Value.Height - nowImageHeight <= offsetY) && (offsetY <= 0))    //画像の上下の突き抜けチェック
                {
                    Y = offsetY;
                }
            }

            ImagePos.Value = new Point(X, Y);
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] VideoImageMouseMove()");
        }


        /// <summary>
        /// ダイアログ画像のセンタリング
        /// </summary>
        private void CenteringImage()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] OutsideParticipantVideoWindowVM#CenteringImage()");
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "OutsideParticipantVideoWindowVM#CenteringImage() ImageSize: {0}, ImageScale: {1}",
            ImageSize.Value,
            ImageScale.Value
            );

            // Scaled size of the image as it is drawn.
            var imageW = ImageSize.Value.Width * ImageScale.Value;
            var imageH = ImageSize.Value.Height * ImageScale.Value;

            // The image centre is placed at the canvas centre, so the position is negative when
            // the image is larger. Example: canvas 800x600 and image 1600x1200 at scale 1 give
            // (-400, -300).
            ImagePos.Value = new Point((CanvasSize.Value.Width - imageW) / 2,
                (CanvasSize.Value.Height - imageH) / 2);
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "OutsideParticipantVideoWindowVM#CenteringImage() ImagePos {0}, {1}",
                ImagePos.Value.X,
                ImagePos.Value.Y
            );
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] OutsideParticipantVideoWindowVM#CenteringImage()");
        }
    }
}
