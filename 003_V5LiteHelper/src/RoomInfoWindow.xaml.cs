/*
 * Hosts a RoomInfoWindowVM as the data context and turns its requests into window actions: OnClose
 * closes the window, and OnShowDialog shows a dialog through a DialogController, both on the UI
 * dispatcher. Window events are written back into the view model's IsWindowShown and
 * IsWindowActive flags, and the dialog controller's callbacks set IsDialogShown. Together these
 * flags decide, in the view model, whether the session keeps refreshing room info.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

using Reactive.Bindings.Extensions;


using V5LiteCommon;
using V5LiteHelper.Dialog;

namespace V5LiteHelper
{
    /// <summary>
    /// RoomInfoWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class RoomInfoWindow : Window, IDisposable
    {
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        private DialogController dialogController;

        public RoomInfoWindow(RoomInfoWindowVM vm)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] RoomInfoWindow.RoomInfoWindow()");

            InitializeComponent();

            this.DataContext = vm;

            // The first callback marks a dialog as shown, and the second, given the dialog's
            // result, clears that mark, so the view model suspends the session while the dialog is
            // up.
            dialogController = new DialogController(DialogBorder, () =>
            {
                vm.IsDialogShown.Value = true;
            }, (dialogResult) =>
            {
                vm.IsDialogShown.Value = false;
            });

            // Both subscriptions go into Disposable and stay alive until Dispose(true) runs.
            vm.OnClose.ObserveOnUIDispatcher().Subscribe(_ =>
            {
                this.Close();
            }).AddTo(Disposable);

            vm.OnShowDialog.ObserveOnUIDispatcher().Subscribe(request =>
            {
                dialogController.TryShowDialog(request);
            }).AddTo(Disposable);


            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] RoomInfoWindow.RoomInfoWindow()");
        }


        #region IDisposable Support

        ~RoomInfoWindow() { Dispose(false); }

        public void Dispose() => Dispose(true);

        /// <summary>
        /// Only an explicit Dispose releases the subscriptions and the dialog controller; the
        /// finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();


                dialogController?.Dispose();
            }
        }

        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as RoomInfoWindowVM;
            if (vm == null) return;

            vm.IsWindowShown.Value = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            var vm = this.DataContext as RoomInfoWindowVM;
            if (vm == null) return;

            vm.IsWindowShown.Value = false;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            var vm = this.DataContext as RoomInfoWindowVM;
            if (vm == null) return;

            vm.IsWindowActive.Value = true;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            var vm = this.DataContext as RoomInfoWindowVM;
            if (vm == null) return;

            vm.IsWindowActive.Value = false;
        }
    }
}
