/*
 * Holds a bindable position for an overlay annotation, such as a text caret, relative to the
 * displayed page. Both coordinates start at 0 and raise change notification through SetProperty
 * when set. Disposal only records a flag that subclasses can read through IsDisposed.
 */
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Windows;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// オーバーレイアノテ。（テキストのキャレットを含む。）
    /// </summary>
    public class OverlayAnnotationVM : BindableBase , IDisposable
    {
        /// <summary>
        /// アノテーションの相対位置
        /// </summary>
        public double RelativeActualX
        {
            get { return this.x; }
            set
            {
                // Binding sees each change through the notification SetProperty raises;
                // RelativeActualY works the same way.
                SetProperty(ref x, value);
            }
        }
        public double RelativeActualY
        {
            get { return this.y; }
            set
            {
                SetProperty(ref y, value);
            }
        }

        /// <summary>
        /// アノテーションの相対位置
        /// </summary>
        private double x;
        private double y;

        /// <summary>
        /// dispose済み
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OverlayAnnotationVM()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[In] OverlayAnnotationVM.OverlayAnnotationVM()");

            //アノテーションの相対位置
            this.RelativeActualX = 0;
            this.RelativeActualY = 0;


            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[In] OverlayAnnotationVM.OverlayAnnotationVM()");
        }

        /// <summary>
        /// Disposed判定
        /// </summary>
        protected bool IsDisposed
        {
            // Set only by Dispose(true) in this class; the finalizer path leaves it false.
            get { return disposed; }
            set { disposed = value; }
        }

        // デストラクタでの確実な開放
        #region DisposablePattern for class
        ~OverlayAnnotationVM()
        {
            Dispose(false);
        }

        /// <summary>
        /// ファイナライザで実行した時は無効
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // No resources are held here, so marking the object disposed is the whole
                // teardown.
                IsDisposed = true;
            }
        }

        #endregion
    }
}
