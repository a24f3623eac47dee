/*
 * Grid that shows a page preview and follows a reactive page view model: each value pageVMRX
 * publishes becomes its DataContext, so the XAML bindings move to the new page. The subscription
 * is kept in Disposable and ended only by Dispose(); the parameterless constructor only loads the
 * XAML.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using VM5Logging = V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard
{
    public partial class SimpleWBPageGrid : Grid, IDisposable
    {
        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        public SimpleWBPageGrid()
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] SimpleWBPageGrid.SimpleWBPageGrid()");
           
            this.InitializeComponent();
            
            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] SimpleWBPageGrid.SimpleWBPageGrid()");
        }

        public SimpleWBPageGrid(ReactiveProperty<SimpleWBPageVM> pageVMRX) : this()
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] SimpleWBPageGrid.SimpleWBPageGrid2()");
           
            // A ReactiveProperty hands its current value to a new subscriber, so DataContext is
            // set before the constructor returns.
            pageVMRX.Subscribe(this.OnChangePreview).AddTo(this.Disposable);

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] SimpleWBPageGrid.SimpleWBPageGrid2()");
        }

        ~SimpleWBPageGrid()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The finalizer path releases nothing; only Dispose() ends the pageVMRX subscription.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }

        private void OnChangePreview(SimpleWBPageVM pageVM)
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] SimpleWBPageGrid.OnChangePreview()");
          
            this.DataContext = pageVM;
           
            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] SimpleWBPageGrid.OnChangePreview()");
        }
    }
}
