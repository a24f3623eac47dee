/*
 * Code-behind for a grid of translation results, linking list box events to a TranslationResultVM
 * taken from DataContext. Visibility and size changes ask the view model to refresh. Mouse input
 * reports whether the list is scrolled to the bottom, so the view model can set its show-latest
 * mode. The view model's refresh command in turn scrolls the last item into view.
 */
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using V5LiteCommon;
using V5LiteCommon.Extensions;

namespace V5Lite.Translation
{
    /// <summary>
    /// TranslationContentGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class TranslationContentGrid : Grid, IDisposable
    {
        /// <summary>
        /// Holds the refresh-command subscriptions made in Grid_DataContextChanged; only
        /// Dispose(true) releases them.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public TranslationContentGrid()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] TranslationContentGrid()");

            InitializeComponent();

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] TranslationContentGrid()");
        }

        ~TranslationContentGrid()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }

        private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Each new TranslationResultVM gets its own subscription; any other DataContext value
            // is ignored.
            var vm = e.NewValue as TranslationResultVM;
            if (vm == null) { return; }
            vm.OnRefreshCommand.Subscribe(_ =>
            {
                this.ShowLatestMessage();
            }).AddTo(this.Disposable);
        }

        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refresh runs only when the grid becomes visible, not when it is hidden.
            if ((bool)e.NewValue == true)
            {
                var vm = this.DataContext as TranslationResultVM;
                if (vm == null) { return; }
                vm.Refresh();
            }
        }

        private void TranslationResultListBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as TranslationResultVM;
            if (vm == null) { return; }

            vm.SetIsShowLatestMode(this.translationResultListBox.CheckIfScrollBarIsBottom());
        }

        private void TranslationResultListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var vm = this.DataContext as TranslationResultVM;
            if (vm == null) { return; }

            // The preview handler runs before the list box applies the wheel scroll, so the bottom
            // check is queued at Background priority to read the position after scrolling.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.SetIsShowLatestMode(this.translationResultListBox.CheckIfScrollBarIsBottom());
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void TranslationResultListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var vm = this.DataContext as TranslationResultVM;
            if (vm == null) { return; }
            vm.Refresh();
        }

        private void ShowLatestMessage()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] TranslationContentGrid.ShowLatestMessage()");
            // An empty list is skipped, since the last index would be -1.
            if (this.translationResultListBox.Items.Count >= 1)
            {
                this.translationResultListBox.ScrollIntoView(this.translationResultListBox.Items[this.translationResultListBox.Items.Count - 1]);
            }
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] TranslationContentGrid.ShowLatestMessage()");
        }
    }
}
