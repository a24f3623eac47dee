/*
 * Shows one participant's or the self video tile by mirroring a native renderer's position, frames
 * and lifetime into a ParticipantViewGrid inside the main window's video area. The constructor
 * turns settings into reactive properties and queues creation of the grid, context menu and
 * commands on the UI dispatcher. It then subscribes to the renderer's dispose, move and render
 * events. MoveEvent and RenderEvent keep the tile size, margin and scaled image in step with
 * videoRect and LastBitmapSize, and both use CalculateMagnificationRatio and
 * CenteringParticipantImage. DisposeEvent detaches all of this and raises Disposed. Pin and Occupy
 * pass context-menu choices back to the renderer and the video subscriber.
 */
using Level = V5LiteCommon.VM5LoggingBase.Level;
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite
{
    public class ParticipantVideoVM : VideoViewVM
    {
        /// <summary>
        /// Raised by DisposeEvent on the UI thread with this instance, before the reactive
        /// properties are disposed.
        /// </summary>
        public event Action<ParticipantVideoVM> Disposed;

        private V5Lite.Models.RXLibVM5 rxLibVM5;
        MainWindow mainwindow;
        /// <summary>
        /// Set to -1.0 to mirror the image horizontally for a flipped self view; 1.0 leaves it
        /// unmirrored.
        /// </summary>
        public double ImageScaleX
        {
            get { return imageScaleX; }
            set { SetProperty(ref imageScaleX, value); }
        }
        private double imageScaleX = 1.0;
        public double ImageScaleY
        {
            get { return this.imageScaleY; }
            set { SetProperty(ref this.imageScaleY, value); }
        }
        private double imageScaleY = 1.0;
        /// <summary>
        /// Becomes Visible only for a non-self tile whose renderer reports fixed; a self view keeps
        /// its initial Collapsed.
        /// </summary>
        public Visibility PinningImageVisibility
        {
            get { return this.pinningImageVisibility; }
            set { SetProperty(ref this.pinningImageVisibility, value); }
        }
        private Visibility pinningImageVisibility = Visibility.Collapsed;
        /// <summary>
        /// Assigned inside the block the constructor queues on the dispatcher, so it is null until
        /// that block runs. The same holds for IsCamMuteMaskIconVisible, IsContextMenuEnabled,
        /// IsContextMenuOpen and both context menu commands.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsCamMuteMaskVisible { get; private set; }
        public ReactiveProperty<bool> IsCamMuteMaskIconVisible { get; private set; }
        public ReactiveProperty<bool> IsContextMenuEnabled { get; private set; }
        public ReactiveProperty<bool> IsContextMenuOpen { get; private set; }
        
        public ReactiveProperty<bool> IsParticipantPinned { get; private set; }
        public ReactiveCommand ContextMenuPinCommand { get; private set; }
       
        public ReactiveProperty<bool> IsParticipantOccupant { get; private set; }
        public ReactiveCommand ContextMenuOccupyCommand { get; private set; }

        /// <summary>
        /// Last rectangle reported by the renderer. Its X and Y become the tile's left and top
        /// margin, and its size becomes the tile size. The constructor reads it once and MoveEvent
        /// replaces it.
        /// </summary>
        private Rect videoRect;
        /// <summary>
        /// Both thresholds are compared with the tile area, width times height. An area of at least
        /// 30000 (200 by 150) sets IsAutoHideDisplayName. The cam-mute icon shows only when that
        /// flag is false and the area still reaches 16895; for example, 150 by 120 gives 18000.
        /// </summary>
        private const int ThresholdToInvalidateDisplayName = 30 * 1000;
        private const int ThresholdToInvalidateCamMuteMaskIcon = 16895;

        public ReactiveProperty<bool> IsVisible { get; private set; }
        /// <summary>
        /// Created only for the self view and stays null for every other tile.
        /// </summary>
        private ReactiveProperty<bool> ShowSelfView { get; set; }

        private ParticipantViewGrid participantViewGrid;

        public ParticipantVideoVM(
            V5Lite.Models.RXLibVM5 rxLibVM5,
            vrms5cli.IVideoRenderer renderer,
            MainWindow mainWindow,
            bool showDebugInfo
            )
            : base(renderer, showDebugInfo)
        {
            Logging.Instance.Log(Level.InOut, "[In] ParticipantVideoVM");
            this.rxLibVM5 = rxLibVM5;
            this.videoRect = renderer.getPosition();
            this.mainwindow = mainWindow;

            // These two exist before the queued block runs; that block and ShowContextMenu load
            // them from the renderer.
            IsParticipantPinned = new ReactiveProperty<bool>(false).AddTo(this.Disposable);
            IsParticipantOccupant = new ReactiveProperty<bool>(false).AddTo(this.Disposable);

            // The name shows only when the tile area passes the display-name threshold and the
            // participant-name setting is on; if either is false, it is hidden.
            this.IsShowDisplayName =
                IsAutoHideDisplayName
                .CombineLatest(rxLibVM5.SettingsFeature.IsShowParticipantName, (a, b) => a && b)
                .ToReactiveProperty()
                .AddTo(this.Disposable);

            this.IsParticipantViewUniform = rxLibVM5.SettingsFeature.IsParticipantViewUniform
                .ToReactiveProperty()
                .AddTo(this.Disposable);

            this.IsFlipSelfView = rxLibVM5.SettingsFeature.IsFlipSelfView
                .ToReactiveProperty()
                .AddTo(this.Disposable);
            // Evaluated on the UI dispatcher. Only a self view with flipping enabled gets
            // ImageScaleX -1.0; every other tile stays at 1.0.
            this.IsFlipSelfView.ObserveOnUIDispatcher()
                .Subscribe(x =>
                {
                    Logging.Instance.Log(Level.Info, "  ParticipantVideoVM IsFlipSelfView: {0}", x);
                    this.ImageScaleX = (x && this.Renderer.IsSelfView()) ? -1.0 : 1.0;
                })
                .AddTo(this.Disposable);

            // A top-most renderer is drawn above ordinary tiles, which sit at ZIndex 0.
            this.ZIndex = renderer.isTopMost() ? 10 : 0;

            Logging.Instance.Log(Level.InOut, "  getDisplayName:{0}", renderer.getDisplayName());
            Logging.Instance.Log(Level.InOut, "  displayName:{0}", this.rxLibVM5.ConferenceFeature.DisplayNameConverter(renderer.getDisplayName()));
            Logging.Instance.Log(Level.InOut, " W:{0}, H:{1}, X:{2}, Y:{3}",
                                     this.videoRect.Width,
                                     this.videoRect.Height,
                                     this.videoRect.X,
                                     this.videoRect.Y);

            // Everything in this block runs later on the UI dispatcher, so the fields it assigns
            // can still be null right after construction.
            Application.Current.Dispatcher.BeginInvoke((Action)(
               () =>
               {
                   IsParticipantPinned.Value      = this.Renderer.IsFixed();
                   IsParticipantOccupant.Value    = this.Renderer.IsOccupant();

                   this.ContextMenuPinCommand = new ReactiveCommand();
                   this.ContextMenuPinCommand
                       .Subscribe(_ => this.Pin())
                       .AddTo(this.Disposable);

                   this.ContextMenuOccupyCommand = new ReactiveCommand();
                   this.ContextMenuOccupyCommand
                       .Subscribe(_ => this.Occupy())
                       .AddTo(this.Disposable);
                   
                   this.DisplayName.Value = this.rxLibVM5.ConferenceFeature.DisplayNameConverter(renderer.getDisplayName());

                   this.Width = this.videoRect.Width;
                   this.Height = this.videoRect.Height;
                   this.Margin = new Thickness()
                   {
                       Left = this.videoRect.X,
                       Top = this.videoRect.Y,
                       Right = 0,
                       Bottom = 0,
                   };

                   // Follows the camera-mute setting for the self view only; the Select yields
                   // false for every other tile.
                   this.IsCamMuteMaskVisible = rxLibVM5.SettingsFeature.IsCameraMute
                       .Select(x => x && this.Renderer.IsSelfView())
                       .ToReadOnlyReactiveProperty()
                       .AddTo(this.Disposable);

                   IsContextMenuEnabled = new ReactiveProperty<bool>(false).AddTo(this.Disposable);
                   IsContextMenuOpen    = new ReactiveProperty<bool>(false).AddTo(this.Disposable);

                   participantViewGrid = new ParticipantViewGrid(rxLibVM5);
                   this.DisplayNameWidth = videoRect.Width;
                   IsAutoHideDisplayName.Value = (videoRect.Width * videoRect.Height >= ThresholdToInvalidateDisplayName);
                   this.IsCamMuteMaskIconVisible =
                       new ReactiveProperty<bool>(!IsAutoHideDisplayName.Value && (videoRect.Width * videoRect.Height >= ThresholdToInvalidateCamMuteMaskIcon));

                   // The grid is bound to this VM before it joins the video area. The menu's
                   // Closed handler resets the open and enabled flags when the menu is dismissed.
                   this.participantViewGrid.DataContext = this;
                   this.participantViewGrid.ParticipantVideoParent.ContextMenu = new V5Lite.Controls.ContextMenus.ParticipantViewContextMenu();
                   this.participantViewGrid.ParticipantVideoParent.ContextMenu.Closed += this.ContextMenu_Closed;
                   this.participantViewGrid.ParticipantVideoParent.ContextMenu.DataContext =
                       new Controls.ContextMenus.ParticipantViewContextMenuVM(
                           this.rxLibVM5,
                           this.DisplayName,
                           this.IsContextMenuOpen,
                           this.IsParticipantPinned,
                           this.ContextMenuPinCommand,
                           this.IsParticipantOccupant,
                           this.ContextMenuOccupyCommand
                       ).AddTo(this.Disposable);
                   mainwindow.videoArea.Children.Add(this.participantViewGrid);
                   this.UpdatePinningImageVisibility();
               }));

            // Each handler posts its UI work through the dispatcher rather than touching WPF
            // objects directly. They are attached after the block above is posted, so their work
            // is queued behind it.
            this.Renderer.DisposeEvent += this.DisposeEvent;
            this.Renderer.MoveEvent += this.MoveEvent;
            this.Renderer.RenderEvent += this.RenderEvent;

            // When the uniform setting changes, the image is re-centred with the new fitting rule.
            // Nothing changes while LastBitmapSize is empty, because there is no frame size to
            // fit.
            this.IsParticipantViewUniform
                .ObserveOnUIDispatcher()
                .Subscribe(_ => 
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(
                    () =>
                    {
                        if (!this.LastBitmapSize.IsEmpty)
                            this.CenteringParticipantImage();
                    }
                    ));
                });
            // Starts from the renderer's layout state; MoveEvent, RenderEvent, SetInLayout and the
            // self-view setting update it afterwards.
            this.IsVisible = new ReactiveProperty<bool>(this.Renderer.isInLayout());
            
            if(this.Renderer.IsSelfView())
            {
                this.ShowSelfView = this.rxLibVM5.SettingsFeature.IsSetShowSelfView
                .ToReactiveProperty()
                .AddTo(this.Disposable);


                // ReactiveProperty emits its current value on subscribe, so the self view's layout
                // state is applied from the setting at once and again on every change.
                this.ShowSelfView.Subscribe(s => {
                    Logging.Instance.Log(Level.InOut, "ParticipantVideoVM " + String.Format("Renderer.setInLayout({0})", s));
                    this.Renderer.setInLayout(s);
                    this.IsVisible.Value = s;
                });
            }

            Logging.Instance.Log(Level.InOut, "[Out] ParticipantVideoVM");
        }

        /// <summary>
        /// Applies the same layout state to the native renderer and to IsVisible so the two do not
        /// diverge.
        /// </summary>
        public void SetInLayout(bool inLayout)
        {
            this.Renderer.setInLayout(inLayout);
            this.IsVisible.Value = inLayout;
        }

        public void DisposeEvent()
        {
            Logging.Instance.Log(Level.InOut, "[In] ParticipantVideoVM DisposeEvent");
            // Teardown is queued to the UI thread because it removes WPF elements. The log line
            // after this block is written before the teardown actually runs.
            Application.Current.Dispatcher.BeginInvoke((Action)(
            () =>
            {
                // Detaching the renderer events first stops further move and render work from
                // being queued for a tile that is being removed.
                this.Renderer.DisposeEvent -= this.DisposeEvent;
                this.Renderer.MoveEvent -= this.MoveEvent;
                this.Renderer.RenderEvent -= this.RenderEvent;

                mainwindow.videoArea.Children.Remove(this.participantViewGrid);

                this.CloseContextMenu();
                // Disposed is raised while the reactive properties are still alive.
                // Disposable.Dispose then ends all subscriptions, including the commands and the
                // context menu VM.
                if (this.Disposed != null)
                    this.Disposed(this);
                this.Disposable.Dispose();
                // Clearing the data contexts and the Closed handler drops the bindings and the
                // menu's links to this VM.
                this.participantViewGrid.DataContext = null;
                if (this.participantViewGrid.ParticipantVideoParent.ContextMenu != null)
                {
                    this.participantViewGrid.ParticipantVideoParent.ContextMenu.DataContext = null;
                    this.participantViewGrid.ParticipantVideoParent.ContextMenu.Closed -= this.ContextMenu_Closed;
                    this.participantViewGrid.ParticipantVideoParent.ContextMenu = null;
                }
            }
            ));
            Logging.Instance.Log(Level.InOut, "[Out] ParticipantVideoVM DisposeEvent");
        }

        /// <summary>
        /// The new rectangle is stored at once. Size, margin, centring and the size-dependent flags
        /// are applied later on the UI thread.
        /// </summary>
        public void MoveEvent(Rect rect)
        {
            Logging.Instance.Log(Level.InOut, "[In] MoveEvent");
            Logging.Instance.Log(Level.InOut, "  displayName:{0}", this.DisplayName.Value);
            Logging.Instance.Log(Level.InOut, "  W:{0}, H:{1}, X:{2}, Y:{3}",
                rect.Width,
                rect.Height,
                rect.X,
                rect.Y);

            this.videoRect = rect;
            this.CalculateMagnificationRatio(this.videoRect, this.LastBitmapSize);

            Application.Current.Dispatcher.BeginInvoke((Action)(
            () =>
            {
                this.Width = rect.Width;
                this.Height = rect.Height;
                this.Margin = new Thickness()
                {
                    Left = rect.X,
                    Top = rect.Y,
                    Right = 0,
                    Bottom = 0,
                };

                // Centring uses the stored videoRect and LastBitmapSize, so the image is refitted
                // to the new tile size without waiting for a new frame.
                this.CenteringParticipantImage();
                
                     
                this.DisplayNameWidth = videoRect.Width;
                this.IsAutoHideDisplayName.Value = (videoRect.Width * videoRect.Height >= ThresholdToInvalidateDisplayName);
                this.IsCamMuteMaskIconVisible.Value =
                       !IsAutoHideDisplayName.Value && (videoRect.Width * videoRect.Height >= ThresholdToInvalidateCamMuteMaskIcon);
                       
                this.UpdatePinningImageVisibility();
                
                this.IsVisible.Value = this.Renderer.isInLayout();
            }));
            Logging.Instance.Log(Level.InOut, "[In] MoveEvent");
        }

        public void RenderEvent()
        {
            // Queued at Background priority, below input and rendering, so frame work yields to
            // them. The frame is fetched when the block runs, not when the event fires.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(
            () =>
            {
                System.Windows.Media.ImageSource videoFrame = this.Renderer.getVideoFrame();
                // With no frame available, nothing is drawn and the previous LastBitmapSize is
                // kept.
                if (videoFrame == null) return;

                var old = this.LastBitmapSize;
                this.LastBitmapSize = new Size(videoFrame.Width, videoFrame.Height);
                // Re-centres only when the frame size changes, for example from 640x480 to
                // 1280x720; same-size frames keep the offsets already set on the image.
                if(old.Width != videoFrame.Width || old.Height != videoFrame.Height)
                {
                    CenteringParticipantImage();
                }

                double ratio = this.CalculateMagnificationRatio(this.videoRect, this.LastBitmapSize);
                this.SetDebugInfo();
                // The frame is drawn at its scaled size; with a ratio of 0.5, a 640x480 frame
                // becomes 320x240.
                this.Render(videoFrame, new Size(LastBitmapSize.Width * ratio, LastBitmapSize.Height * ratio));
                IsVisible.Value = this.Renderer.isInLayout();
            }
            ));
        }

        /// <summary>
        /// Scales the last frame size by the magnification ratio and shifts the image by half the
        /// size difference, so it sits centred in the tile. Example: tile 320x180, frame 640x480,
        /// uniform on. The ratio is 0.5, giving 320x240 with left 0 and top -30. With uniform off,
        /// the ratio is 180/480 = 0.375, giving 240x180 with left +40 and top 0.
        /// </summary>
        private void CenteringParticipantImage()
        {
            double ratio = this.CalculateMagnificationRatio(videoRect, LastBitmapSize);
            this.VideoImageWidth = LastBitmapSize.Width * ratio;
            this.VideoImageHeight = LastBitmapSize.Height * ratio;
            double centerOffset = -(VideoImageWidth - videoRect.Width) / 2;
            this.participantViewGrid.ParticipantImage.SetValue(Canvas.LeftProperty, centerOffset);
            centerOffset = -(VideoImageHeight - videoRect.Height) / 2;
            this.participantViewGrid.ParticipantImage.SetValue(Canvas.TopProperty, centerOffset);
        }

        /// <summary>
        /// Returns 1.0 while the frame size is empty. Under the uniform setting, a landscape or
        /// square frame is fitted to the tile width. Every other case, including every portrait
        /// frame, is fitted to the tile height.
        /// </summary>
        private double CalculateMagnificationRatio(Rect rect, Size bmpSize)
        {
            double ratio = 1.0;

            if (!bmpSize.IsEmpty)
            {
                if (this.IsParticipantViewUniform.Value
                    && bmpSize.Width >= bmpSize.Height)
                {
                    ratio = (1.0 * (rect.Width / bmpSize.Width));
                }
                else
                {
                    ratio = (1.0 * rect.Height) / bmpSize.Height;
                }
            }
            return ratio;
        }
        private void UpdatePinningImageVisibility()
        {
            // The self view never shows the pin marker, so its visibility is left unchanged.
            if (this.Renderer.IsSelfView()) return;
            this.PinningImageVisibility = this.Renderer.IsFixed() ? Visibility.Visible : Visibility.Collapsed;
        }
        public void ShowContextMenu()
        {
            Logging.Instance.Log(Level.InOut, "[In] ShowContextMenu");
            // The self view has no context menu: both flags are forced off and the method returns
            // early, skipping the closing log line.
            if (this.Renderer.IsSelfView())
            {
                this.IsContextMenuEnabled.Value = false;
                this.IsContextMenuOpen.Value = false;
                return;
            }
            else
            {
                // Pin and occupant state are re-read from the renderer just before the menu opens,
                // so the menu reflects the renderer's current state.
                IsParticipantPinned.Value   = this.Renderer.IsFixed();
                IsParticipantOccupant.Value = this.Renderer.IsOccupant();

                IsContextMenuEnabled.Value = true;
                IsContextMenuOpen.Value = true;
            }
            Logging.Instance.Log(Level.InOut, "[Out] ShowContextMenu");
        }

        public void CloseContextMenu()
        {
            Logging.Instance.Log(Level.InOut, "[In] CloseContextMenu");
            this.IsContextMenuEnabled.Value = false;
            this.IsContextMenuOpen.Value = false;
            Logging.Instance.Log(Level.InOut, "[Out] CloseContextMenu");
        }

        public void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            Logging.Instance.Log(Level.InOut, "[In] ContextMenu_Closed()");
            this.CloseContextMenu();
            Logging.Instance.Log(Level.InOut, "[Out] ContextMenu_Closed()");
        }

        private void Pin()
        {
            Logging.Instance.Log(Level.InOut, "[In] Pin");
            // Requests the opposite of the pinned state last read from the renderer.
            // IsParticipantPinned itself is not changed here; it is refreshed on the next
            // ShowContextMenu.
            this.Renderer.frameFixedRequest(!this.IsParticipantPinned.Value);
            UpdatePinningImageVisibility();
            Logging.Instance.Log(Level.InOut, "[Out] Pin");
        }

        private void Occupy()
        {
            Logging.Instance.Log(Level.InOut, "[In] Occupy");
            vrms5cli.IVideoRenderer occupantVideo = null;
            // Works as a toggle: a tile that is not the occupant nominates its own renderer, while
            // the current occupant passes null to setOccupant.
            if (!this.IsParticipantOccupant.Value)
                occupantVideo = this.Renderer;
            Logging.Instance.Log(Level.InOut, "[Call] rxLibVM5.V5Library.VideoSubscriber.setOccupant");
            this.rxLibVM5.V5Library.VideoSubscriber.setOccupant(occupantVideo);
            Logging.Instance.Log(Level.InOut, "[Return] rxLibVM5.V5Library.VideoSubscriber.setOccupant");
            Logging.Instance.Log(Level.InOut, "[Out] Occupy");
        }
    }
}
