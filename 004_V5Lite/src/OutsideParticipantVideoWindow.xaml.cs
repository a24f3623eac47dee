/*
 * Shows one participant's video in its own window, placed within a given rectangle, and passes
 * pointer, drag, zoom and full-screen input on to its view model. The constructor caps the window
 * size to adjustRect and puts the window at that rectangle's corner. AdjustLocation runs once when
 * the window source is initialized and once more on the first VideoImage size change after
 * rendering. Each run may recenter the window in adjustRect and then lifts the size caps.
 * Subscriptions made when the DataContext changes are kept in Disposable until Dispose. Window,
 * grid, image and DPI changes all end in HeightWidthSet, which pushes the grid size into the view
 * model's CanvasSize.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Input;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Interop;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using V5LiteCommon.Util;
using Forms = System.Windows.Forms;
using V5LiteCommon.View;

namespace V5Lite
{
    using V5Lite.Models;

    /// <summary>
    /// OutsideParticipantVideoWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class OutsideParticipantVideoWindow : WindowBase, IDisposable
    {
        /// <summary>
        /// Connection object whose PointingFeature receives the pointer positions sent by
        /// VideoImage_MouseMove.
        /// </summary>
        RXLibVM5 rxLibVM5;
        /// <summary>
        /// True from construction until SetInitialLocation is called. While true, AdjustLocation
        /// recenters the window in adjustRect even if the window already lies inside its monitor's
        /// working area.
        /// </summary>
        private bool isAutoLocateMode;
        /// <summary>
        /// Rectangle in WPF units that the window is first placed in and centered within. Its size
        /// also caps MaxWidth and MaxHeight until AdjustLocation lifts them.
        /// </summary>
        private Rect adjustRect;
        /// <summary>
        /// Set after the first VideoImage size change, so the adjustment after rendering runs once.
        /// </summary>
        private bool isLocationAdjusted;
        /// <summary>
        /// Lets F11 toggle full screen while Escape only leaves it.
        /// </summary>
        private bool isFullScreenMode;

        /// <summary>
        /// Switches to manual placement. From the next AdjustLocation on, this position is kept
        /// unless the window is no longer wholly inside its monitor's working area.
        /// </summary>
        public void SetInitialLocation(double left, double top)
        {
            this.isAutoLocateMode = false;
            this.Left = left;
            this.Top = top;
        }

        #region Dispose

        /// <summary>
        /// Holds the view-model subscriptions made in OnDataContextChanged and is released only
        /// through Dispose(true).
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Capping MaxWidth and MaxHeight to adjustRect keeps the first layout from growing past
        /// it. AdjustLocation later removes the cap.
        /// </summary>
        public OutsideParticipantVideoWindow(RXLibVM5 rxLibVM5, Rect adjustRect) : base(Logging.Instance)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] OutsideParticipantVideoWindow");
            this.rxLibVM5 = rxLibVM5;
            this.InitializeComponent();
            this.isAutoLocateMode = true;
            this.adjustRect = adjustRect;
            this.MaxWidth = this.adjustRect.Width;
            this.MaxHeight = this.adjustRect.Height;
            this.Left = this.adjustRect.Left;
            this.Top = this.adjustRect.Top;
            this.DataContextChanged += OnDataContextChanged;
            this.ContentRendered += this.OutsideParticipantVideoWindow_ContentRendered;
            this.AdjustedToDPI += this.OnAdjustedDPI;
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] OutsideParticipantVideoWindow");
        }

        /// <summary>
        /// Recomputes the canvas size after the window's DPI changes.
        /// </summary>
        private void OnAdjustedDPI(V5LiteCommon.PerMonitorDPI.DPI oldDPI, V5LiteCommon.PerMonitorDPI.DPI newDPI)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OutsideParticipantVideoWindow#AdjustedToDPI oldDPI: {0}, newDPI: {1}", oldDPI, newDPI);

            this.HeightWidthSet();
        }

        /// <summary>
        /// Passes false, so the finalizer does not touch Disposable. Subscriptions are released
        /// only by an explicit Dispose call.
        /// </summary>
        ~OutsideParticipantVideoWindow()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing == true)
            {
                this.Disposable.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Runs once and removes itself first, then starts listening for VideoImage size changes.
        /// This way the second location adjustment waits until the video image has a layout size.
        /// </summary>
        private void OutsideParticipantVideoWindow_ContentRendered(object sender, EventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] OutsideParticipantVideoWindow_ContentRendered");
            this.ContentRendered -= this.OutsideParticipantVideoWindow_ContentRendered;

            VideoImage.SizeChanged += this.VideoImage_SizeChanged;
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] OutsideParticipantVideoWindow_ContentRendered");
        }

        /// <summary>
        /// The first call adjusts the location and detaches this handler, so later video size
        /// changes never move the window.
        /// </summary>
        private void VideoImage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] VideoImage_SizeChanged");
            if (this.isLocationAdjusted == false)
            {
                this.AdjustLocation();
                this.isLocationAdjusted = true;
                this.VideoImage.SizeChanged -= this.VideoImage_SizeChanged;
            }
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] VideoImage_SizeChanged");
        }

        /// <summary>
        /// Reads the working area of the monitor holding the window, converts it to WPF units and
        /// recenters the window in adjustRect when needed. It then removes the size caps so the
        /// window can be enlarged or maximized beyond adjustRect.
        /// </summary>
        private void AdjustLocation()
        {
            // 移動先モニタのワーキングエリアを取得
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] AdjustLocation");

            // Both callers run after the window handle exists: one on SourceInitialized, the other
            // after rendering.
            var nContainerScreenWorkingArea = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
            var nContainerRect = new System.Drawing.Rectangle(
                nContainerScreenWorkingArea.Left,
                nContainerScreenWorkingArea.Top,
                nContainerScreenWorkingArea.Width,
                nContainerScreenWorkingArea.Height);
            // The screen rectangle is in device pixels and is converted with
            // CoordinateTransformer.FromDevice before being compared with Left, Top, ActualWidth
            // and ActualHeight.
            Rect containerRect = new CoordinateTransformer(this).FromDevice(nContainerRect);

            // Example: working area 0–1920 wide, window Left 1800 and width 400. The window
            // reaches 2200, so Contains is false and the window is recentered even in manual mode.
            if (this.isAutoLocateMode ||
                containerRect.Contains(new Rect(this.Left, this.Top, this.ActualWidth, this.ActualHeight)) == false)
            {
                this.AdjustToCenter(this.adjustRect);
            }

            this.MaxWidth = double.PositiveInfinity;
            this.MaxHeight = double.PositiveInfinity;

            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] AdjustLocation");
        }

        /// <summary>
        /// Centers the window in the given rectangle and shrinks it to fit. Example: rectangle
        /// (0,0,1000,800) and window 1200×600 give matchWidth 1000 and matchHeight 600, so Left 0,
        /// Top 100 and size 1000×600.
        /// </summary>
        private void AdjustToCenter(Rect workingAreaRect)
        {
            // ウインドウ領域がワークエリアよりサイズが大きい場合のハンドリング
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] AdjustToCenter");
            var matchWidth = Math.Min(this.ActualWidth, workingAreaRect.Width);
            var matchHeight = Math.Min(this.ActualHeight, workingAreaRect.Height);

            this.Left = workingAreaRect.Left + (workingAreaRect.Width - matchWidth) / 2;
            this.Top = workingAreaRect.Top + (workingAreaRect.Height - matchHeight) / 2;
            this.Width = matchWidth;
            this.Height = matchHeight;
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] AdjustToCenter");
        }

        /// <summary>
        /// Wires the new view model. Only a DataContext that is an OutsideParticipantVideoWindowVM
        /// gets subscriptions.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] OnDataContextChanged");
            OutsideParticipantVideoWindowVM vm = this.GetVM();
            if (vm != null)
            {
                // The window closes when the view model reports that its video renderer was
                // disposed.
                vm.VideoRendererDisposed += (OutsideParticipantVideoWindowVM _) => this.Close();
                vm.IsPointingNow
                    .Where( x => x == true)
                    .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.INFO , "OutsideParticipantVideoWindow IsPointingNow On : {0}", x))
                    .Subscribe( _ => {
                        // Removing before adding keeps at most one MouseMove handler on the grid
                        // when IsPointingNow reports true repeatedly.
                        this.VideoImageGrid.MouseMove -= VideoImage_MouseMove;
                        this.VideoImageGrid.MouseMove += VideoImage_MouseMove;
                    })
                    .AddTo(this.Disposable);

                vm.IsPointingNow
                    .Where(x => x == false)
                    .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OutsideParticipantVideoWindow IsPointingNow Off : {0}", x))
                    .Subscribe(_ =>
                    {
                        // Turning pointing off stops pointer positions from being sent.
                        this.VideoImageGrid.MouseMove -= VideoImage_MouseMove;
                    })
                    .AddTo(this.Disposable);
            }
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] OnDataContextChanged");
        }

        /// <summary>
        /// Sends the pointer position relative to VideoImage together with the image's rendered
        /// size.
        /// </summary>
        private void VideoImage_MouseMove(object sender, MouseEventArgs e)
        {
            rxLibVM5.PointingFeature.NoticePointer(e.GetPosition(this.VideoImage), new System.Windows.Size(this.VideoImage.ActualWidth, this.VideoImage.ActualHeight));
        }

        /// <summary>
        /// Tells the view model the window has closed. GetVM returns null for a missing or foreign
        /// DataContext, so the call is skipped then.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] Window_Closed");
            OutsideParticipantVideoWindowVM vm = this.GetVM();
            if (vm != null)
            {
                vm.OnClosed();
            }
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] Window_Closed");
        }

        /// <summary>
        /// Uses a direct cast, so here the DataContext must be null or an
        /// OutsideParticipantVideoWindowVM.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] Window_Closed");
            OutsideParticipantVideoWindowVM vm = (OutsideParticipantVideoWindowVM)this.DataContext;
            if (vm != null)
            {
                vm.OnClosing();
            }
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] Window_Closed");
        }

        /// <summary>
        /// Returns null when the DataContext is unset or of another type.
        /// </summary>
        private OutsideParticipantVideoWindowVM GetVM()
        {
            return this.DataContext as OutsideParticipantVideoWindowVM;
        }

        /// <summary>
        /// F11 flips the mode. Escape only exits, because the second test requires full screen to
        /// be on already.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] Window_KeyDown");
            if (e.Key == Key.F11)
            {
                this.SetFullScreenMode(!isFullScreenMode);
            }
            if (e.Key == Key.Escape && isFullScreenMode)
            {
                this.SetFullScreenMode(!isFullScreenMode);
            }
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] Window_KeyDown");
        }

        /// <summary>
        /// Full screen removes the border and resizing, maximizes and keeps the window on top.
        /// Leaving it restores a normal, bordered, resizable window.
        /// </summary>
        private void SetFullScreenMode(bool fullScreen)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] setFullScreenMode");
            if (fullScreen)
            {
                this.ResizeMode = ResizeMode.NoResize;
                this.WindowStyle = WindowStyle.None;
                this.WindowState = WindowState.Maximized;
                this.Topmost = true;
                this.isFullScreenMode = true;
            }
            else
            {
                this.ResizeMode = ResizeMode.CanResize;
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.WindowState = WindowState.Normal;
                this.Topmost = false;
                this.isFullScreenMode = false;
            }
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] setFullScreenMode");
        }

        /// <summary>
        /// Starts a drag: the press position goes to the view model in VideoCanvas coordinates, and
        /// MouseMove is attached until the button is released or the pointer leaves.
        /// </summary>
        private void VideoImageMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((OutsideParticipantVideoWindowVM)this.DataContext).VideoImageMouseDown(e.GetPosition(this.VideoCanvas));
            this.VideoImage.MouseMove += VideoImageMouseMove;
        }

        /// <summary>
        /// Forwards each drag position in VideoCanvas coordinates.
        /// </summary>
        private void VideoImageMouseMove(object sender, MouseEventArgs e)
        {
            ((OutsideParticipantVideoWindowVM)this.DataContext).VideoImageMouseMove(e.GetPosition(this.VideoCanvas));
        }

        /// <summary>
        /// Ends the drag by detaching the move handler.
        /// </summary>
        private void VideoImageMouseUp(object sender, MouseButtonEventArgs e)
        {            
            this.VideoImage.MouseMove -= VideoImageMouseMove;
        }

        /// <summary>
        /// Leaving the image also ends the drag, so moves are not forwarded after the button is
        /// released outside the image.
        /// </summary>
        private void VideoImageMouseLeave(object sender, MouseEventArgs e)
        { 
            this.VideoImage.MouseMove -= VideoImageMouseMove;
        }

        /// <summary>
        /// A window resize changes the grid's space, so the canvas size is pushed again.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OutsideParticipantVideoWindow#Window_SizeChanged NewSize: {0}", e.NewSize);
            this.HeightWidthSet();
        }

        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OutsideParticipantVideoWindow#Image_SizeChanged NewSize: {0}", e.NewSize);
            this.HeightWidthSet();
        }

        /// <summary>
        /// Logs the current DPI transform and then sets the view model's CanvasSize to
        /// VideoImageGrid's actual size. The direct cast requires an
        /// OutsideParticipantVideoWindowVM DataContext when any size or DPI event fires.
        /// </summary>
        private void HeightWidthSet()
        {
            System.Windows.Media.ScaleTransform scaleTransform = base.DPIScaleTransform as System.Windows.Media.ScaleTransform;
            if (scaleTransform != null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OutsideParticipantVideoWindow#HeightWidthSet() DPIScaleTransform : {0}, X : {1}, Y : {1}", scaleTransform, scaleTransform.ScaleX, scaleTransform.ScaleY);
            }
            else
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OutsideParticipantVideoWindow#HeightWidthSet() DPIScaleTransform : {0}", base.DPIScaleTransform);
            }

            // ActualWidth and ActualHeight are the grid's laid-out size in WPF units, not the
            // video's pixel size.
            var newSize = new System.Windows.Size(this.VideoImageGrid.ActualWidth , this.VideoImageGrid.ActualHeight );
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OutsideParticipantVideoWindow#HeightWidthSet() newCanvasSize: {0}", newSize);
            ((OutsideParticipantVideoWindowVM)this.DataContext).CanvasSize.Value = newSize;
        }

        /// <summary>
        /// Return pushes the typed zoom value to its binding source at once and reselects the text
        /// for the next entry. The view model then gets UncheckFitButton.
        /// </summary>
        private void ZoomTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] ZoomTextBox_PreviewKeyDown");
            if ((e.Key == System.Windows.Input.Key.Return) || (e.Key == Key.Return))
            {
                // GetBindingExpression returns null when Text has no binding, so the source update
                // is skipped then.
                var target = ((sender as TextBox).GetBindingExpression(TextBox.TextProperty));
                if (target != null)
                {
                    target.UpdateSource();
                    (sender as TextBox).SelectAll();
                }

                OutsideParticipantVideoWindowVM vm = (OutsideParticipantVideoWindowVM)this.DataContext;
                if (vm != null)
                {
                    vm.UncheckFitButton();
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] ZoomTextBox_PreviewKeyDown");
        }

        /// <summary>
        /// Double-clicking the video closes the window, which runs the Closing and Closed handlers.
        /// </summary>
        private void VideoImageGrid_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The direction sets the zoom step. A Delta of zero or below (wheel turned toward the
        /// user) runs ZoomInCommand, and a positive Delta runs ZoomOutCommand. Example: Delta -120
        /// zooms in.
        /// </summary>
        private void VideoImageMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  VideoImageMouseWheel Delta : {0}", e.Delta);
            OutsideParticipantVideoWindowVM vm = (OutsideParticipantVideoWindowVM)this.DataContext;

            if( vm != null)
            {
                if (e.Delta <= 0)
                {
                    vm.ZoomInCommand.Execute(null);
                }
                else
                {
                    vm.ZoomOutCommand.Execute(null);
                }
            }            
        }

        /// <summary>
        /// On focus the current text is committed and fully selected, so typing replaces the shown
        /// value.
        /// </summary>
        private void ZoomTextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  ZoomTextBox_GotFocus {0}", e);
            var target = ((sender as TextBox).GetBindingExpression(TextBox.TextProperty));
            if (target != null)
            {
                target.UpdateSource();
                (sender as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// Losing focus commits the typed value and unchecks fit the same way Return does, but
        /// without reselecting the text.
        /// </summary>
        private void ZoomTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  ZoomTextBox_GotFocus {0}", e);
            var target = ((sender as TextBox).GetBindingExpression(TextBox.TextProperty));
            if (target != null)
            {
                target.UpdateSource();
            }

            OutsideParticipantVideoWindowVM vm = (OutsideParticipantVideoWindowVM)this.DataContext;
            if (vm != null)
            {
                vm.UncheckFitButton();
            }
        }

        /// <summary>
        /// First location adjustment. It runs once the window handle exists, before the video image
        /// has a size, so the later pass after rendering may recenter the window again.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            this.AdjustLocation();
        }

        /// <summary>
        /// A change in the video grid's size changes the canvas size reported to the view model.
        /// </summary>
        private void VideoImageGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OutsideParticipantVideoWindow#VideoImageGrid_SizeChanged new Size: {0}", e.NewSize);
            this.HeightWidthSet();
        }
    }

    /// <summary>
    /// Picks the separator template or the magnification template for each zoom-list item.
    /// </summary>
    public class MagnificateItemDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 拡大率テンプレート
        /// </summary>
        public DataTemplate MagnificateDataTemplate { get; set; }

        /// <summary>
        /// セパレーターテンプレート
        /// </summary>
        public DataTemplate SeparatorDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object obj, DependencyObject container)
        {
            // Every item must be a MagnificationItem. For any other object the as-cast yields null
            // and reading Type throws.
            if ((obj as OutsideParticipantVideoWindowVM.MagnificationItem).Type == OutsideParticipantVideoWindowVM.MagItemType.Separater)
            {
                return this.SeparatorDataTemplate;
            }
            else
            {
                return this.MagnificateDataTemplate;
            }
        }
    }
}
