/*
 * Turns the page's clip point, scale and fit ratio into the offset and scale at which the page
 * content is drawn, and mirrors the page's original size. Each value is pushed through a
 * subscription that Dispose ends; the finalizer does nothing.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// ページコンテンツの情報を保つviewModelクラス。
    /// </summary>
    public class PageContentVM : BindableBase, IDisposable
    {

        #region Member variables

        private Size originalSize;
        private Point actualOffset;
        private double actualScale;

        #endregion

        #region Public properties

        /// <summary>
        /// 生データでの背景オブジェクトのサイズ。
        /// </summary>
        public Size OriginalSize
        {
            get
            {
                return this.originalSize;
            }

            set
            {
                SetProperty(ref this.originalSize, value);
            }
        }

        /// <summary>
        /// 現在ページコンテンツのオフセット。
        /// </summary>
        public Point ActualOffset
        {
            get
            {
                return this.actualOffset;
            }

            set
            {
                SetProperty(ref this.actualOffset, value);
            }
        }

        /// <summary>
        /// 現在ページコンテンツの拡大係数。
        /// </summary>
        public double ActualScale
        {
            get
            {
                return this.actualScale;
            }

            set
            {
                SetProperty(ref this.actualScale, value);
            }
        }

        #endregion

        #region Private properties

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        #endregion

        /// <summary>
        /// PageContentVM のインスタンスを生成します。
        /// </summary>
        public PageContentVM(WBPageVM wbPageVM)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] PageContentVM.PageContentVM()");

            // Defaults used until every page property feeding the CombineLatest streams below has
            // produced a value.
            this.ActualOffset = new Point(0, 0);
            this.ActualScale = 1;

            wbPageVM.OriginalSize.Subscribe(x => this.OriginalSize = x).AddTo(this.Disposable);
            // The offset is the clip point scaled into view units and negated: clip (100, 50),
            // scale 2 and ratio 0.5 give (-100, -50), so the scaled clip point maps to (0, 0).
            wbPageVM.OriginalClipPoint.CombineLatest(wbPageVM.OriginalScale, wbPageVM.RatioOfUniformFitSizeToOriginalSize, (a, b, c) => new Point(-a.X * b * c, -a.Y * b * c)).Subscribe(x => this.ActualOffset = x).AddTo(this.Disposable);
            // The drawn scale is the product of both factors; scale 2 with ratio 0.5 draws the
            // content at 1.
            wbPageVM.OriginalScale.CombineLatest(wbPageVM.RatioOfUniformFitSizeToOriginalSize, (a, b) => a * b).Subscribe(x => this.ActualScale = x).AddTo(this.Disposable);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] PageContentVM.PageContentVM()");
        }

        #region IDisposable

        ~PageContentVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only explicit disposal ends the subscriptions; the finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }

        #endregion
    }
}
