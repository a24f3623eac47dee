/*
 * Code-behind for the PIN entry window. It binds the given view model as DataContext and shows the
 * view model's dialog requests inside DialogBorder through a DialogController. Dispose releases
 * the controller and the dialog subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Disposables;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using V5LiteHelper;

namespace V5LiteHelper
{
    /// <summary>
    /// Window to call PinCodeJoin.
    /// </summary>
    public partial class PinCodeInputWindow : Window, IDisposable
    {
        private V5LiteHelper.Dialog.DialogController dialogController;
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        #region constructor
        /// <summary>
        /// Window to call PinCodeJoin.
        /// </summary>
        /// <param name="vm">ViewModel of this View</param>
        public PinCodeInputWindow(PinCodeInputWindowVM vm)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] PinCodeInputWindow.PinCodeInputWindow()");

            this.InitializeComponent();
            this.DataContext = vm;

            // Both callbacks are null, so this window tells the view model nothing when a dialog
            // opens or closes, unlike the room list window.
            dialogController = new V5LiteHelper.Dialog.DialogController(
                DialogBorder,
                null,
                null
            );

            // ObserveOnUIDispatcher moves each request onto the UI thread, because the view model
            // can raise OnShowDialog after an await.
            vm.OnShowDialog
                .ObserveOnUIDispatcher()
                .Subscribe(request =>
                {
                    dialogController.TryShowDialog(request);
                })
                .AddTo(Disposable)
                ;

            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] PinCodeInputWindow.PinCodeInputWindow()");
        }
        #endregion //constructor

        #region destructor
        ~PinCodeInputWindow()
        {
            this.Dispose(false);
        }
        #endregion //destructor


        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Releasing the controller before the subscription means a dialog request still in flight
        /// is not forwarded to a controller that has just been disposed.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {

                if (dialogController != null)
                    dialogController.Dispose();

                Disposable.Dispose();
            }
        }
        #endregion //Dispose
    }
}
