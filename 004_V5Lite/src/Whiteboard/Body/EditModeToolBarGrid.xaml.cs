/*
 * Code-behind for a WPF toolbar grid. Whenever its DataContext becomes an EditModeToolBarVM, it
 * gives each child control its own sub-view-model and wires reactive subscriptions that play
 * storyboards, open and close the thumbnail popup and drive the color picker. Subscriptions for
 * one view model are gathered in a CompositeDisposable held by VMSubscription, so a new view model
 * releases the previous set. Visibility and sharing state choose between one show and two hide
 * storyboard resources. The popup and the color picker keep their open state in step with
 * view-model properties in both directions. Subscriptions are released only when Dispose is called
 * explicitly.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Reactive.Bindings.Extensions;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    public partial class EditModeToolBarGrid : Grid, IDisposable
    {
        /// <summary>
        /// Subscriptions made in Grid_DataContextChanged are held for the current view model in
        /// VMSubscription and released by Dispose(true); the finalizer path does not release them.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();
        private SerialDisposable VMSubscription { get; } = new SerialDisposable();
        /// <summary>
        /// Current view model, taken from every DataContext change. It becomes null when the new
        /// context is not an EditModeToolBarVM, which makes HideEditToolBar_Completed do nothing.
        /// </summary>
        private EditModeToolBarVM editModeToolBarVM;
        /// <summary>
        /// Created on the first ShowThumbnailPopup and kept afterwards. HideThumbnailPopup treats
        /// null as the sign that the popup was never filled.
        /// </summary>
        private ThumbnailListView thumbnailListView;
        /// <summary>
        /// Cached so the ColorPicker Opened and Closed handlers write back to the same IsOpen
        /// property the subscription reads. It is null until a view model has arrived.
        /// </summary>
        private ColorSelectVM colorSelectVM;

        public EditModeToolBarGrid()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarGrid.EditModeToolBarGrid()");

            InitializeComponent();

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarGrid.EditModeToolBarGrid()");
        }

        ~EditModeToolBarGrid()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing == true)
            {
                // Disposing VMSubscription releases the current view model's subscriptions. Once
                // disposed, a SerialDisposable disposes any later assignment immediately, so a
                // DataContext change after Dispose leaves no live subscriptions.
                VMSubscription.Dispose();
                Disposable.Dispose();
            }
        }

        private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarGrid.Grid_DataContextChanged()");

            // The as-cast yields null for any other type, including a cleared DataContext.
            editModeToolBarVM = (e.NewValue as EditModeToolBarVM);

            // An early return leaves an earlier view model's subscriptions and child DataContexts
            // in place. They are replaced only when another EditModeToolBarVM arrives, or released
            // by Dispose.
            if(editModeToolBarVM == null)
            {
                return;
            }

            // Each new view model gets its own CompositeDisposable, which replaces and releases
            // the subscriptions of the previous one.
            var subscriptions = new CompositeDisposable();
            VMSubscription.Disposable = subscriptions;

            // Each child control binds against its own sub-view-model instead of inheriting the
            // toolbar's DataContext.
            ThumbnailButton.DataContext = editModeToolBarVM.ThumbnailListButtonVM;
            ZoomInButton.DataContext = editModeToolBarVM.ZoomInButtonVM;
            ZoomOutButton.DataContext = editModeToolBarVM.ZoomOutButtonVM;
            PrevPageButton.DataContext = editModeToolBarVM.PrevPageButtonVM;
            NextPageButton.DataContext = editModeToolBarVM.NextPageButtonVM;
            PenButton.DataContext = editModeToolBarVM.PenButtonVM;
            ShapeToolSelect.DataContext = editModeToolBarVM.ShapeToolComboBoxVM;
            ShapeButton.DataContext = editModeToolBarVM.ShapeButtonVM;
            TextButton.DataContext = editModeToolBarVM.TextButtonVM;
            PointingButton.DataContext = editModeToolBarVM.PointingInEditModeButtonVM;
            UndoButton.DataContext = editModeToolBarVM.UndoButtonVM;
            AllClearButton.DataContext = editModeToolBarVM.AllClearButtonVM;
            PrintButton.DataContext = editModeToolBarVM.PrintButtonVM;
            AddPageButton.DataContext = editModeToolBarVM.AddPageButtonVM;
            AttachedTool.DataContext = editModeToolBarVM.ToolPropertyVM;

            colorSelectVM = editModeToolBarVM.ColorSelectVM;
            // This is the view-model-to-view direction: every IsOpen value opens or closes the
            // ColorPicker. ColorPicker_Opened and ColorPicker_Closed carry changes back the other
            // way.
            colorSelectVM.IsOpen.Subscribe(x => OpenClose(x)).AddTo(subscriptions);
            ColorSelect.DataContext = colorSelectVM;
            WeightComboBox.DataContext = editModeToolBarVM.WeightComboBoxVM;
            FontSizeComboBox.DataContext = editModeToolBarVM.FontSizeComboBoxVM;

            CloseButton.DataContext = editModeToolBarVM.CloseButtonVM;

            // Only true plays the show storyboard; false is handled by the hide streams below.
            editModeToolBarVM.EditToolBarIsVisible
                             .Where(x => x == true)
                             .Subscribe(_ => ShowEditToolBar())
                             .AddTo(subscriptions);

            // CombineLatest emits only after both InWBSharing and EditToolBarIsVisible have
            // produced a value, and then on every change of either. Because only Visible false
            // passes the filter, the selected result equals Sharing.
            var isHide = editModeToolBarVM.InWBSharing
                            .CombineLatest(
                                editModeToolBarVM.EditToolBarIsVisible,
                                (a, b) => new { Sharing = a, Visible = b }
                            )
                            .Where(x => x.Visible == false)
                            .Select(x => x.Sharing && !x.Visible);

            // Example: sharing is true and visibility turns false, so this stream sees true and
            // plays the normal hide storyboard. With sharing false, the next subscription plays
            // the forced one instead. A sharing change while still hidden fires again.
            isHide.Where(x => x == true)
                  .Subscribe(_ => HideEditToolBar())
                  .AddTo(subscriptions);

            isHide.Where(x => x == false)
                  .Subscribe(_ => HideEditToolBarForce())
                  .AddTo(subscriptions);

            // IsOn drives the popup: true opens it and false closes it. ThumbnailPopup_Closed and
            // the OnFinished handler both turn IsOn back off.
            editModeToolBarVM.ThumbnailListButtonVM.IsOn
                .Where(x => x == true)
                .Subscribe(_ => ShowThumbnailPopup())
                .AddTo(subscriptions);

            editModeToolBarVM.ThumbnailListButtonVM.IsOn
                .Where(x => x == false)
                .Subscribe(_ => HideThumbnailPopup())
                .AddTo(subscriptions);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarGrid.Grid_DataContextChanged()");
        }

        private void ShowEditToolBar()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarGrid.ShowEditToolBar()");

            (FindResource("ShowEditToolBarAnimation") as Storyboard).Begin(this);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarGrid.ShowEditToolBar()");
        }

        private void HideEditToolBar()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarGrid.HideEditToolBar()");

            (FindResource("HideEditToolBarAnimation") as Storyboard).Begin(this);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarGrid.HideEditToolBar()");
        }

        private void HideEditToolBarForce()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarGrid.HideEditToolBarForce()");

            (FindResource("HideEditToolBarForceAnimation") as Storyboard).Begin(this);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarGrid.HideEditToolBarForce()");
        }

        /// <summary>
        /// Switches the model to view mode through the current view model. It does nothing if the
        /// current DataContext is not an EditModeToolBarVM.
        /// </summary>
        private void HideEditToolBar_Completed(object sender, EventArgs e)
        {
            if (editModeToolBarVM == null)
            {
                return;
            }

            editModeToolBarVM.ChangeToViewMode();
        }

        /// <summary>
        /// Popup placement callback that asks PopupPlacementHelper for a position below the target,
        /// centered horizontally on it.
        /// </summary>
        private System.Windows.Controls.Primitives
            .CustomPopupPlacement[] CustomPopupPlacementCallbackForBottomCenterAlignment
                (Size popupSize, Size targetSize, Point offset)
        {
            return PopupPlacementHelper.PlacePopup(
                popupSize,
                targetSize,
                offset,
                PopupPlacementHelper.VerticalPlacement.Bottom,
                PopupPlacementHelper.HorizontalPlacement.Center
            );
        }

        private void ShowThumbnailPopup()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarGrid.ShowThumbnailPopup()");

            EditModeToolBarVM vm = this.DataContext as EditModeToolBarVM;

            if (vm == null)
            {
                return;
            }

            // The view and its OnFinished handler are created only once. They stay bound to the
            // ThumbnailListVM of the view model present on the first show.
            if (thumbnailListView == null)
            {
                thumbnailListView = new ThumbnailListView();
                thumbnailListView.DataContext = vm.ThumbnailListVM;

                // When the list signals it is finished, turning the button off makes IsOn false,
                // which closes the popup through HideThumbnailPopup.
                vm.ThumbnailListVM.DisplayPageButtonVM.OnFinished += () =>
                {
                    vm.ThumbnailListButtonVM.ChangeOff();
                };

                ThumbnailPopup.Child = thumbnailListView;
            }

            ThumbnailPopup.IsOpen = true;

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarGrid.ShowThumbnailPopup()");
        }

        private void HideThumbnailPopup()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarGrid.HideThumbnailPopup()");

            // Before the first show the popup has no child and was never opened, so there is
            // nothing to close.
            if (thumbnailListView == null)
            {
                return;
            }

            ThumbnailPopup.IsOpen = false;

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarGrid.HideThumbnailPopup()");
        }

        private void ThumbnailPopup_Closed(object sender, EventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarGrid.ThumbnailPopup_Closed()");

            var vm = this.DataContext as EditModeToolBarVM;

            if(vm == null)
            {
                return;
            }

            // Turning the button off keeps IsOn in step when the popup closes by itself. The
            // resulting false value calls HideThumbnailPopup, which sets IsOpen false on the
            // already closed popup.
            vm.ThumbnailListButtonVM.ChangeOff();

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarGrid.ThumbnailPopup_Closed()");
        }

        private void ThumbnailPopup_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Marking the event handled stops mouse moves over the popup from routing on to
            // ancestor elements.
            e.Handled = true;
        }

        private void OpenClose(bool isOpen)
        {
            ColorPicker.IsOpen = isOpen;
        }

        private void ColorPicker_Opened(object sender, RoutedEventArgs e)
        {
            // Copies the picker's actual state back into the view model, so IsOpen matches when
            // the change started on the view side.
            colorSelectVM.IsOpen.Value = ColorPicker.IsOpen;
        }

        private void ColorPicker_Closed(object sender, RoutedEventArgs e)
        {
            colorSelectVM.IsOpen.Value = ColorPicker.IsOpen;
        }
    }
}
