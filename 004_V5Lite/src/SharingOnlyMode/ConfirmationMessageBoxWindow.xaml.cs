/*
 * Builds a draggable confirmation dialog bound to a MessageBoxVM and turns the view model's OK,
 * cancel and close actions into events on a context object. ShowMessageBox creates the view model,
 * wraps it in the private MessageBoxContext, creates the window with both, and subscribes so that
 * the context's OnClosed closes the window. The window is returned without being shown, so the
 * caller shows it and listens on WindowContext. The context's label properties read and write
 * straight through to the same view model the window binds to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using V5Lite.Controls.Popups.Common;
using V5Lite;
using V5Lite.Controls;
using V5LiteCommon.View;

namespace V5Lite.SharingOnlyMode
{
    /// <summary>
    /// Interaction logic for ConfirmationMessageBoxWindow.xaml
    /// </summary>
    public partial class ConfirmationMessageBoxWindow : WindowBase
    {
        #region Fields & Properties

        private MessageBoxVM vm;
        private IMessageBoxContext windowContext;
        public IMessageBoxContext WindowContext
        {
            get { return windowContext; }
            set { windowContext = value; }
        }
        #endregion

        #region Contructors
        /// <summary>
        /// ShowMessageBox passes a context built on this same vm, so what the window displays and
        /// what the context reports come from one object.
        /// </summary>
        public ConfirmationMessageBoxWindow(MessageBoxVM vm, IMessageBoxContext context)
            : base(Logging.Instance)
        {
            this.InitializeComponent();
            this.vm = vm;
            this.WindowContext = context;
            this.DataContext = this.vm;
            // DragMove only works while the left button is down, which is why it runs from
            // MouseLeftButtonDown on the title border.
            this.TitleBorder.MouseLeftButtonDown += new MouseButtonEventHandler(TitleBorder_MouseLeftButtonDown);
        }
        #endregion

        #region Event Handlers
        private void TitleBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Closing goes through the context: when the view model raises CloseAction, the context
        /// raises OnClosed, and the handler below closes this window.
        /// </summary>
        public static ConfirmationMessageBoxWindow ShowMessageBox(string message, string title, MessageBoxButtons buttons)
        {
            var vm = new MessageBoxVM(message, title, buttons);
            IMessageBoxContext context = new MessageBoxContext(vm);
            var msgBoxWindow = new ConfirmationMessageBoxWindow(vm, context);
            // The lambda captures msgBoxWindow, so any call to the context's Close also closes
            // this window.
            context.OnClosed += (obj) =>
            {
                msgBoxWindow.Close();
            };
            return msgBoxWindow;
        }
        #endregion

        #region MessageBoxContext Class
        /// <summary>
        /// Turns the view model's Action callbacks into the events of IMessageBoxContext.
        /// </summary>
        private class MessageBoxContext : IMessageBoxContext
        {

            #region Private Fields
            private MessageBoxVM vm;
            #endregion

            #region Public Events
            public event Action OnOkClick;
            public event Action OnCancelClick;
            public event Action<IPopupContext> OnClosed;
            #endregion

            #region Properties
            public string OkCommandLabel
            {
                get
                {
                    return vm.OkCommandLabel;
                }
                set
                {
                    vm.OkCommandLabel = value;
                }
            }

            public string CancelCommandLabel
            {
                get
                {
                    return vm.CancelCommandLabel;
                }
                set
                {
                    vm.CancelCommandLabel = value;
                }
            }
            #endregion


            #region Constructors
            /// <summary>
            /// Subscribing here ties the context's lifetime to the view model, which keeps these
            /// handlers.
            /// </summary>
            public MessageBoxContext(MessageBoxVM msgBoxVM)
            {
                vm = msgBoxVM;
                vm.OkAction += new Action(VM_OkAction);
                vm.CancelAction += new Action(VM_CancelAction);
                vm.CloseAction += new Action(this.Close);
            }
            #endregion

            #region Public Methods
            /// <summary>
            /// Passes this context as the IPopupContext argument; with no subscribers nothing
            /// happens.
            /// </summary>
            public void Close()
            {
                if (OnClosed != null)
                {
                    OnClosed(this);
                }
            }
            #endregion

            #region Internal Methods

            /// <summary>
            /// The null check skips raising the event when nothing has subscribed to OnOkClick.
            /// </summary>
            private void VM_OkAction()
            {
                if (OnOkClick != null)
                {
                    OnOkClick();
                }
            }

            private void VM_CancelAction()
            {
                if (OnCancelClick != null)
                {
                    OnCancelClick();
                }
            }

            #endregion

        }
        #endregion
    }
}
