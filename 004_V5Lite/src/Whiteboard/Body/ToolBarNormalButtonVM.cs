/*
 * Base for ordinary toolbar button view models. It holds the WhiteboardModel and a
 * CompositeDisposable to which subclasses add their properties and subscriptions. IsVisible,
 * IsEnabled and Command are left for subclasses to assign and stay null otherwise. Dispose()
 * disposes that collection, and the finalizer's Dispose(false) releases nothing.
 */
using Reactive.Bindings;
using System;
using System.Reactive.Disposables;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// ツールバーの通常ボタンのVM基底クラス
    /// </summary>
    public class ToolBarNormalButtonVM : IDisposable
    {
        /// <summary>
        /// 表示非表示
        /// </summary>
        public ReactiveProperty<bool> IsVisible { get; protected set; }

        /// <summary>
        /// 無効化
        /// </summary>
        public ReactiveProperty<bool> IsEnabled { get; protected set; }

        /// <summary>
        /// コマンド
        /// </summary>
        public ReactiveCommand Command { get; protected set; }

        protected WhiteboardModel WhiteboardModel { get; set; }

        /// <summary>
        /// Subclasses register everything they create here so that Dispose(true) releases it in one
        /// call.
        /// </summary>
        protected CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ToolBarNormalButtonVM(WhiteboardModel whiteboardModel)
        {
            this.WhiteboardModel = whiteboardModel;
        }

        ~ToolBarNormalButtonVM()
        {
            this.Dispose(false);
        }

        #region ImplementIDisposable

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Disposing the collection disposes every item added to it; items added after this
                // point are disposed immediately.
                this.Disposable.Dispose();
            }
        }

        #endregion
    }
}
