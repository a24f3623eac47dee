/*
 * Code-behind that wires the thumbnail grid to a ThumbnailListVM. When the data context becomes
 * such a view model, the display and delete buttons receive its child view models as their own
 * data contexts. List box selection changes are copied into each item's IsSelected flag before the
 * view model recounts the selection, and left double-clicks on an item ask the view model to
 * display that page.
 */
using LogLevel = V5LiteCommon.VM5LoggingBase.Level;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// Interaction logic for ThumbnailListView.xaml
    /// </summary>
    public partial class ThumbnailListView : Grid
    {
        public ThumbnailListView()
        {
            InitializeComponent();
        }

        private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(LogLevel.TraceSystem, "[In] ThumbnailListView.Grid_DataContextChanged()");

            // Any other data context, null included, leaves the buttons' data contexts as they
            // were.
            var vm = e.NewValue as ThumbnailListVM;

            if (vm == null)
            {
                return ;
            }

            DisplayPageButton.DataContext = vm.DisplayPageButtonVM;
            DeletePageButton.DataContext = vm.DeletePageButtonVM;

            Logging.Instance.Log(LogLevel.TraceSystem, "[Out] ThumbnailListView.Grid_DataContextChanged()");
        }

        private void ThumbnailListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var thumbnailListVM = this.DataContext as ThumbnailListVM;

            if (thumbnailListVM == null)
            {
                return;
            }

            // Added and removed items are applied as changes only, so items in neither set keep
            // their flags, and the flags must be updated before OnSelectionChanged counts them.
            foreach (ThumbnailImageItem item in e.AddedItems)
            {
                item.IsSelected = true;
            }

            foreach (ThumbnailImageItem item in e.RemovedItems)
            {
                item.IsSelected = false;
            }

            thumbnailListVM.OnSelectionChanged();
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Right and middle double-clicks are ignored.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            var thumbnailListVM = this.DataContext as ThumbnailListVM;

            if (thumbnailListVM == null)
            {
                return;
            }

            thumbnailListVM.OnDoubleClicked();
        }
    }
}
