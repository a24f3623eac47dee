/*
 * Stands in as a page view model when no whiteboard page is shown. It reports itself empty and
 * ignores scale changes. It builds only the pieces a view needs to bind against without a page: an
 * original size of 0×0 with scale 1.0, two scroll bar view models, and a LegacyWBPageVM built
 * without a page number. The page view, content, background and canvas properties are never
 * assigned here and stay null, so Dispose skips them. SetLegacyCaptureSetting lets a caller copy
 * the legacy display size of a real page onto this placeholder so the two agree.
 */
using System;
using System.Windows;
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Disposables;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// ページ表示のためのビュー(一様表示、pdf等の複数ページ投影用Canvas)を持つViewModel
    /// </summary>
    public class EmptyWBPageVM : INormalWBPageVM, IDisposable
    {
        /// <summary>
        /// // ページ一様表示用View
        /// </summary>
        public UniformPageViewVM UniformPageViewVM
        {
            get;
            private set;
        }

        /// <summary>
        /// // ページView
        /// </summary>
        public PageContentVM PageContentVM
        {
            get;
            private set;
        }

        /// <summary>
        /// ページの水平方向スクロールバー
        /// </summary>
        public UniformPageScrollBarVM HorizontalScrollBarVM
        {
            get;
            private set;
        }

        /// <summary>
        /// ページの垂直方向スクロールバー
        /// </summary>
        public UniformPageScrollBarVM VerticalScrollBarVM
        {
            get;
            private set;
        }

        /// <summary>
        /// ページ背景
        /// </summary>
        public Backgrounds Backgrounds
        {
            get;
            private set;
        }

        /// <summary>
        /// ページへの描画領域
        /// </summary>
        public DrawCanvasVM CanvasVM
        {
            get;
            private set;
        }

        /// <summary>
        /// ページへの描画領域（一時オーバーレイ）
        /// </summary>
        public DrawCanvasVM TempCanvasVM
        {
            get;
            private set;
        }

        /// <summary>
        /// ページへの小記用領域
        /// </summary>
        public OverlayCanvasVM OverlayCanvasVM
        {
            get;
            private set;
        }

        /// <summary>
        /// ページへの小記用領域(一時オーバーレイ)
        /// </summary>
        public OverlayCanvasVM TempOverlayCanvasVM
        {
            get;
            private set;
        }

        /// <summary>
        /// 従来版表示のためのWBページ
        /// </summary>
        public LegacyWBPageVM LegacyWBPageVM
        {
            get;
            private set;
        }

        /// <summary>
        /// キャンバスの制御
        /// </summary>
        public ReactiveProperty<Size> OriginalSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Scale paired with OriginalSize; it starts at 1.0 and this class never changes it.
        /// </summary>
        public ReactiveProperty<double> OriginalScale
        {
            get;
            private set;
        }

        /// <summary>
        /// Dispose対象の保持
        /// </summary>
        CompositeDisposable Disposable { get; } = new CompositeDisposable();



        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EmptyWBPageVM()
        {
            // Both reactive properties go into Disposable, so Dispose(true) releases them together
            // with the child view models.
            this.OriginalSize = new ReactiveProperty<Size>(new Size(0, 0)).AddTo(Disposable);
            this.OriginalScale = new ReactiveProperty<double>(1.0).AddTo(Disposable);

            HorizontalScrollBarVM = new UniformPageScrollBarVM();
            VerticalScrollBarVM = new UniformPageScrollBarVM();
            // The parameterless LegacyWBPageVM constructor uses page number -1, a 0×0 ActualSize
            // and a dark gray background, and creates no background or canvases, so it holds
            // nothing page-specific.
            LegacyWBPageVM = new LegacyWBPageVM();
        }

        // デストラクタでの確実な開放    ※移譲してはならない。
        #region DisposablePattern for class
        ~EmptyWBPageVM()
        {
            // Runs only when Dispose was never called; with false, nothing is released here.
            Dispose(false);
        }

        /// <summary>
        /// ファイナライザで実行した時は無効
        /// </summary>
        public void Dispose()
        {
            // Releases the reactive properties and every child that exists.
            Dispose(true);
        }

        /// <summary>
        /// 実際の挙動部分
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // The reactive properties are released first, then each child; the null checks
                // matter because only the scroll bars and LegacyWBPageVM are created in the
                // constructor.
                Disposable.Dispose();

                if (UniformPageViewVM != null)
                    UniformPageViewVM.Dispose();
                if (PageContentVM != null)
                    PageContentVM.Dispose();
                if (HorizontalScrollBarVM != null)
                    HorizontalScrollBarVM.Dispose();
                if (VerticalScrollBarVM != null)
                    VerticalScrollBarVM.Dispose();
                if (Backgrounds != null)
                    Backgrounds.Dispose();
                if (CanvasVM != null)
                    CanvasVM.Dispose();
                if(TempCanvasVM != null)
                    TempCanvasVM.Dispose();
                if (OverlayCanvasVM != null)
                    OverlayCanvasVM.Dispose();
                if (TempOverlayCanvasVM != null)
                    TempOverlayCanvasVM.Dispose();
                if (LegacyWBPageVM != null)
                    LegacyWBPageVM.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 空のページを前提とする
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Always true, whatever has been set on this object.
            return true;
        }

        /// <summary>
        /// 縮小倍率を変える
        /// </summary>
        /// <param name="ratio">原本サイズを元にした比率</param>
        public void ChangeRatioOfUniformFitSizeToOriginalSize(double ratio)
        {
            //下位VMにあたるものがないので、何もしない
        }

        /// <summary>
        /// WBページを抜かしてLegacyWBページだけ、キャプチャーの設定を同調させる
        /// </summary>
        /// <param name="wbPageVM">MainWBPageVMのOneWBPage</param>
        public void SetLegacyCaptureSetting(INormalWBPageVM wbPageVM)
        {
            // wbPageVM and its LegacyWBPageVM must be non-null, since the code reads through both
            // without checks.
            if (LegacyWBPageVM != null)
            {
                // Only the display size is copied; for example a page shown at 800×600 makes this
                // placeholder report ActualSize 800×600, while its original size, scale and
                // background color keep their own values.
                LegacyWBPageVM.ActualSize = wbPageVM.LegacyWBPageVM.ActualSize;
            }
        }

    }
}
