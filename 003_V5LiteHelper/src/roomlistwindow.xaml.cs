/*
 * Code-behind for the room list window. It binds the given RoomListWindowVM as DataContext and
 * runs a DialogController in DialogBorder that writes its open and closed state to
 * vm.IsDialogShown. It also subscribes, on the UI dispatcher, to the view model's close, dialog
 * and scroll requests. The window's Loaded and Closed handlers set IsWindowShown, and its
 * Activated and Deactivated handlers set IsWindowActive. Dispose clears DataContext, after which
 * those four handlers do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Disposables;
using Reactive.Bindings.Extensions;
using V5LiteHelper.RoomList;
using Reactive.Bindings;
using System.Net.Http;
using System.Web;

namespace V5LiteHelper
{
    /// <summary>
    /// Logic of RoomListWindow.xaml
    /// </summary>
    public partial class RoomListWindow : Window, IDisposable
    {
        private V5LiteHelper.Dialog.DialogController dialogController;
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();


        /// <summary>
        /// Logic of RoomListWIndow.xaml
        /// </summary>
        /// <param name="vm"></param>
        public RoomListWindow(RoomListWindowVM vm)
        {
            InitializeComponent();

            this.DataContext = vm;

            // Opening a dialog sets IsDialogShown to true, and closing it sets it to false. The
            // dialog result itself is not passed on.
            this.dialogController = new V5LiteHelper.Dialog.DialogController(
                DialogBorder,
                () => { vm.IsDialogShown.Value = true; },
                (dialogResult) => { vm.IsDialogShown.Value = false; });

            //Closeイベントを受け取ってウィンドウクローズする
            vm.OnClose
                .ObserveOnUIDispatcher()
                .Subscribe(_ => Close())
                .AddTo(Disposable);

            //DialogController
            vm.OnShowDialog
                .ObserveOnUIDispatcher()
                .Subscribe(request => this.dialogController.TryShowDialog(request))
                .AddTo(Disposable);

            //RoomList自動スクロール
            vm.OnScrollTo
                .ObserveOnUIDispatcher()
                .Subscribe(item => this.RoomList.ScrollIntoView(item))
                .AddTo(Disposable);
        }


        #region destructor
        ~RoomListWindow()
        {
            this.Dispose(false);
        }
        #endregion //destructor


        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.dialogController != null)
                    this.dialogController.Dispose();

                // DataContext is cleared before the subscriptions are released. The window event
                // handlers then find no view model and no longer write to it.
                this.DataContext = null;
                this.Disposable.Dispose();
            }
        }
        #endregion //Dispose

        /// <summary>
        /// Window Loaded Event acquisition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The `as` cast returns null after Dispose or for any other DataContext type, and the
            // null check skips the update in both cases.
            RoomListWindowVM vm = this.DataContext as RoomListWindowVM;
            if (vm != null)
            {
                vm.IsWindowShown.Value = true;
            }
        }

        /// <summary>
        /// Window Closed Event acquisition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            RoomListWindowVM vm = this.DataContext as RoomListWindowVM;
            if (vm != null)
            {
                // Closed is the counterpart of Loaded, so IsWindowShown is true only between those
                // two events.
                vm.IsWindowShown.Value = false;
            }
        }

        /// <summary>
        /// Window Activated Event acquisition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Activated(object sender, EventArgs e)
        {
            RoomListWindowVM vm = this.DataContext as RoomListWindowVM;
            if (vm != null)
            {
                vm.IsWindowActive.Value = true;
            }
        }

        /// <summary>
        /// Window Deactivated Event acquisition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            RoomListWindowVM vm = this.DataContext as RoomListWindowVM;
            if (vm != null)
            {
                // Together with Activated, this keeps IsWindowActive equal to whether the window
                // currently has activation.
                vm.IsWindowActive.Value = false;
            }
        }
    }
}
