/*
 * Code-behind for the view-mode toolbar grid. When its DataContext becomes a ViewModeToolBarVM, it
 * gives each child view model to the matching button and subscribes to the four visibility flags.
 * Each true value starts a show storyboard, and each false value stops that storyboard and starts
 * a hide storyboard. The page-location button's on/off state opens and closes a thumbnail popup,
 * whose list view is created on first use. Mouse enter and leave on the grid are forwarded to the
 * view model. Subscriptions for the current view model are held in a SerialDisposable, so binding
 * a new view model or disposing the grid releases them.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// ViewModeToolBarGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class ViewModeToolBarGrid : Grid, IDisposable
    {
        /// <summary>
        /// Created by ShowThumbnailPopup on the first open and then kept. Null means the popup has
        /// never been opened.
        /// </summary>
        private ThumbnailListView thumbnailListView;

        public ViewModeToolBarGrid()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ViewModeToolBarGrid.ViewModeToolBarGrid()");

            InitializeComponent();

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ViewModeToolBarGrid.ViewModeToolBarGrid()");
        }

        ~ViewModeToolBarGrid()
        {
            Dispose(false);
        }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Holds the CompositeDisposable of the view model that is currently bound. Assigning a new
        /// one disposes the old one.
        /// </summary>
        private SerialDisposable VMSubscription { get; } = new SerialDisposable();

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// With true, disposing the SerialDisposable releases the current subscriptions, and any
        /// later assignment is disposed immediately. The finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                VMSubscription.Dispose();
                Disposable.Dispose();
            }
        }

        private void Grid_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ViewModeToolBarGrid.Grid_DataContextChanged()");
            // Any other value, including null when the context is cleared, returns early. The
            // previous child contexts and subscriptions then stay in place.
            var vm = e.NewValue as ViewModeToolBarVM;
            if (vm == null)
            {
                return;
            }
            PrevPageButton.DataContext = vm.PrevPageButtonVM;
            NextPageButton.DataContext = vm.NextPageButtonVM;
            PageLocButton.DataContext = vm.PageLocButtonVM;
            OpenEditMenuButton.DataContext = vm.OpenEditMenuButtonVM;
            ZoomInButton.DataContext = vm.ZoomInButtonVM;
            ZoomOutButton.DataContext = vm.ZoomOutButtonVM;
            PointingButton.DataContext = vm.PointingInViewModeButtonVM;
            // Each new view model gets its own CompositeDisposable, which replaces and releases
            // the subscriptions of the previous one.
            var subscriptions = new CompositeDisposable();
            VMSubscription.Disposable = subscriptions;
            // Each flag is a ReadOnlyReactiveProperty, whose default mode replays the current
            // value on subscribe and suppresses repeated values. So one handler of each pair runs
            // at once, and after that they run only on changes.
            vm.PageLocIsVisible
                .Where((x) => x)
                .Subscribe((_) =>
                {
                    Show("ShowPageLocAnimation");
                })
                .AddTo(subscriptions);
            vm.PageLocIsVisible
                .Where((x) => !x)
                .Subscribe((_) =>
                {
                    Hide("ShowPageLocAnimation", "HidePageLocAnimation");
                })
                .AddTo(subscriptions);
            // PageLocIsVisible and PageChangesIsVisible are not moved to the dispatcher in the
            // view model, so their handlers run on whatever thread the sources emit on. The other
            // two flags arrive on the UI dispatcher.
            vm.PageChangesIsVisible
                .Where((x) => x)
                .Subscribe((_) =>
                {
                    Show("ShowPageChangesAnimation");
                })
                .AddTo(subscriptions);
            vm.PageChangesIsVisible
                .Where((x) => !x)
                .Subscribe((_) =>
                {
                    Hide("ShowPageChangesAnimation", "HidePageChangesAnimation");
                })
                .AddTo(subscriptions);
            vm.RightMenuWithoutPointingIsVisible
                .Where((x) => x)
                .Subscribe((_) =>
                {
                    Show("ShowRightMenuWithoutPointingAnimation");
                })
                .AddTo(subscriptions);
            vm.RightMenuWithoutPointingIsVisible
                .Where((x) => !x)
                .Subscribe((_) =>
                {
                    Hide("ShowRightMenuWithoutPointingAnimation", "HideRightMenuWithoutPointingAnimation");
                })
                .AddTo(subscriptions);
            vm.PointingIsVisible
                .Where((x) => x)
                .Subscribe((_) =>
                {
                    Show("ShowPointingAnimation");
                })
                .AddTo(subscriptions);
            vm.PointingIsVisible
                .Where((x) => !x)
                .Subscribe((_) =>
                {
                    Hide("ShowPointingAnimation", "HidePointingAnimation");
                })
                .AddTo(subscriptions);
            // The view model also reacts to true values, by notifying the menu and showing the
            // list. Here the same values open the popup, and false values close it.
            vm.PageLocButtonVM.IsOn
                .Where((x) => x)
                .Subscribe((_) =>
                {
                    ShowThumbnailPopup();
                })
                .AddTo(subscriptions);
            vm.PageLocButtonVM.IsOn
                .Where((x) => !x)
                .Subscribe((_) =>
                {
                    HideThumbnailPopup();
                })
                .AddTo(subscriptions);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ViewModeToolBarGrid.Grid_DataContextChanged()");
        }

        /// <summary>
        /// The storyboard is found by resource key; a missing key makes FindResource throw.
        /// Begin(this) resolves the storyboard's named targets against this grid.
        /// </summary>
        private void Show(string showAnimation)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ViewModeToolBarGrid.Show()");
            var sb = FindResource(showAnimation) as Storyboard;
            sb.Begin(this);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ViewModeToolBarGrid.Show()");
        }

        /// <summary>
        /// Stops the show storyboard first and then begins the hide storyboard against this grid.
        /// Both keys must exist in the grid's resources.
        /// </summary>
        private void Hide(string showAnimation, string hideAnimation)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ViewModeToolBarGrid.Hide()");
            var sbShow = FindResource(showAnimation) as Storyboard;
            sbShow.Stop();
            var sbHide = FindResource(hideAnimation) as Storyboard;
            sbHide.Begin(this);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ViewModeToolBarGrid.Hide()");
        }

        /// <summary>
        /// Reads DataContext when the event fires rather than using a stored reference, so it
        /// always targets the view model currently bound. It does nothing while no such view model
        /// is bound.
        /// </summary>
        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var vm = this.DataContext as ViewModeToolBarVM;
            if (vm == null)
            {
                return;
            }
            vm.OverViewMenu();
        }

        private void Grid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var vm = this.DataContext as ViewModeToolBarVM;
            if (vm == null)
            {
                return;
            }
            vm.OutViewMenu();
        }

        /// <summary>
        /// Popupを上方・中央に表示するための表示位置を計算する。
        /// </summary>
        /// <param name="popupSize">Popupのサイズ</param>
        /// <param name="targetSize">TargetControllのサイズ</param>
        /// <param name="offset">マージン</param>
        private System.Windows.Controls.Primitives.CustomPopupPlacement[] CustomPopupPlacementCallbackForTopCenterAlignment(System.Windows.Size popupSize, System.Windows.Size targetSize, System.Windows.Point offset)
        {
            // Has the shape of WPF's CustomPopupPlacementCallback. The position is computed by the
            // helper with top vertical and centre horizontal placement.
            return PopupPlacementHelper.PlacePopup(popupSize, targetSize, offset, PopupPlacementHelper.VerticalPlacement.Top, PopupPlacementHelper.HorizontalPlacement.Center);
        }

        private void ShowThumbnailPopup()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ViewModeToolBarGrid.ShowThumbnailPopup()");
            var vm = DataContext as ViewModeToolBarVM;
            if (vm == null)
            {
                return;
            }

            // The list view is built only once. Its DataContext is the ThumbnailListVM of the view
            // model bound at that moment and is not updated if the grid later receives another
            // view model.
            if (thumbnailListView == null)
            {
                thumbnailListView = new ThumbnailListView();
                thumbnailListView.DataContext = vm.ThumbnailListVM;
                // This handler is attached together with the view, so it is added only once. It
                // captures the vm from this first call, and when the display-page button finishes,
                // it switches the page-location button off.
                vm.ThumbnailListVM.DisplayPageButtonVM.OnFinished += () => vm.PageLocButtonVM.ChangeOff();
                ThumbnailPopup.Child = thumbnailListView;
            }

            // Later opens reuse the same view; only IsOpen changes.
            ThumbnailPopup.IsOpen = true;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ViewModeToolBarGrid.ShowThumbnailPopup()");
        }

        private void HideThumbnailPopup()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ViewModeToolBarGrid.HideThumbnailPopup()");
            // Before the first show the popup has no content and has never opened, so there is
            // nothing to close.
            if (thumbnailListView == null)
            {
                return;
            }

            ThumbnailPopup.IsOpen = false;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ViewModeToolBarGrid.HideThumbnailPopup()");
        }

        /// <summary>
        /// Switches the page-location button off whenever the popup closes, so the button's state
        /// matches the closed popup.
        /// </summary>
        private void ThumbnailPopup_Closed(object sender, EventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ViewModeToolBarGrid.ThumbnailPopup_Closed()");
            var vm = DataContext as ViewModeToolBarVM;
            if (vm == null)
            {
                return;
            }
            vm.PageLocButtonVM.ChangeOff();
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ViewModeToolBarGrid.ThumbnailPopup_Closed()");
        }

        private void ThumbnailPopup_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Marking the move as handled stops it from bubbling on to outer handlers that do not
            // ask for handled events.
            e.Handled = true;
        }
    }
}
