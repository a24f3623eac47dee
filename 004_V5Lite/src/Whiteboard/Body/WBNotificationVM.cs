/*
 * Exposes the whiteboard model's CFS-reconnecting flag as a read-only property for a notification
 * view, and ends that subscription on Dispose.
 */
using System;
using System.Reactive.Disposables;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// WB上の通知（CFS再接続中）のVM
    /// </summary>
    public class WBNotificationVM : IDisposable
    {
        /// <summary>
        /// 通知を表示するか
        /// </summary>
        public ReadOnlyReactiveProperty<bool> NotificationIsVisible { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public WBNotificationVM(WhiteboardModel whiteboardModel)
        {
            // AddTo ties the property's subscription to Disposable, so Dispose stops following the
            // model.
            NotificationIsVisible = whiteboardModel.IsCFSReconnecting.ToReadOnlyReactiveProperty().AddTo(Disposable);
        }

        public void Dispose()
        {
            Disposable.Dispose();
        }
    }
}
