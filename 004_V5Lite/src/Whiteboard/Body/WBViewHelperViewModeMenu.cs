/*
 * Decides when the view-mode toolbar is shown, driven by mouse events over the whiteboard, the
 * scrollbar and the view menu. Mouse enter and move set OnHandled. In view mode, that executes a
 * 200 ms timer whose action marks the hover as settled. OnHandledInViewMode becomes true only when
 * both conditions hold and the current page is non-empty. Two close timers force everything off:
 * 2000 ms after hover or a page change unless the pointer is over the menu, or 500 ms while on the
 * scrollbar. OnPageChangedNotify turns true on each page change and is cleared once the settled
 * toolbar is hovered or closed.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;

namespace V5Lite.Whiteboard.Body
{
    public class WBViewHelperViewModeMenu : IDisposable
    {
        WhiteboardModel whiteboardModel;

        ReactiveProperty<bool> OnHandled { get; set; }  //見えているかどうか（ViewMode）
        ReactiveProperty<bool> OnScrollbar { get; set; }    //スクロールバー上かどうか
        ReactiveProperty<bool> OnViewMenu { get; set; }
        ReactiveProperty<bool> OnHandledInViewModeAbsolutely { get; set; }  //見えているかどうか（ViewMode)

        Point point;
        EventSkipTimer autoFixOpenViewToolBarTimer;
        EventSkipTimer autoCloseViewToolBarTimer;
        EventSkipTimer autoCloseViewToolBarTimerOnScrollbar;    //スクロールバー上の場合はこちらのタイマーのみを動かす
        bool isPopupOpen;

        //Outputs
        public ReactiveProperty<bool> OnHandledInViewMode { get; private set; }    //見えているかどうか（ViewMode and 200ms以上経過）
        public ReactiveProperty<bool> OnPageChangedNotify { get; private set; }    //ページを切り替えたことを通知するか

        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        public WBViewHelperViewModeMenu(WhiteboardModel whiteboardModel, WBDocumentVM wbDocumentVM)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[In] ViewModeMenu.ViewModeMenu()");

            this.whiteboardModel = whiteboardModel;

            point = new Point(0, 0);
            // The lambda reads OnHandledInViewModeAbsolutely only when it fires, so the property
            // created a few lines later exists by then.
            autoFixOpenViewToolBarTimer = new EventSkipTimer(200, () => OnHandledInViewModeAbsolutely.Value = true);
            autoCloseViewToolBarTimer = new EventSkipTimer(2000, FinishHandleForce);
            autoCloseViewToolBarTimerOnScrollbar = new EventSkipTimer(500, FinishHandleForce);
            OnHandledInViewModeAbsolutely = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            OnPageChangedNotify = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            OnScrollbar = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            OnScrollbar
                .Where(x => x)
                .Subscribe(_ => autoCloseViewToolBarTimerOnScrollbar.Execute())
                .AddTo(Disposable);

            OnScrollbar
                .Where(x => !x)
                .Subscribe(_ => autoCloseViewToolBarTimerOnScrollbar.Stop())            //スクロールバー上じゃない場合はオートクローズタイマーを停止する
                .AddTo(Disposable);

            OnViewMenu = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            OnViewMenu
                .Where(x => x)
                .Subscribe(_ => autoCloseViewToolBarTimer.Stop())        //Popupの上にMouseがある場合はオートクローズタイマーを停止する
                .AddTo(Disposable);

            // Unlike the others, OnHandled has no DistinctUntilChanged. Every mouse move re-emits
            // true and executes the 2000 ms close timer again.
            OnHandled = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            // Drops every OnHandled emission while the tool setting is not in view mode, reading
            // InViewMode at the moment of emission.
            var onHandledInViewMode = OnHandled.Where(_ => this.whiteboardModel.ToolSetting.InViewMode.Value);

            // ToReadOnlyReactiveProperty's default mode filters repeats. The 200 ms timer is
            // therefore executed on each false-to-true change, not on every move.
            onHandledInViewMode
                .ToReadOnlyReactiveProperty()
                .Where(x => x)
                .Subscribe(_ => autoFixOpenViewToolBarTimer.Execute())
                .AddTo(Disposable);

            onHandledInViewMode
                .ToReadOnlyReactiveProperty()
                .Where(x => !x)
                .Subscribe(_ =>
                {
                    OnHandledInViewModeAbsolutely.Value = false;
                    autoFixOpenViewToolBarTimer.Stop();
                })
                .AddTo(Disposable);

            // The page check runs on each emission. With a missing or empty page the value is
            // dropped, and the property keeps its previous value rather than turning false.
            OnHandledInViewMode = onHandledInViewMode.CombineLatest(OnHandledInViewModeAbsolutely, (a, b) => a && b)
                .Where(_ => (wbDocumentVM.CurrentPageVM != null) && (wbDocumentVM.CurrentPageVM.Value != null) && !wbDocumentVM.CurrentPageVM.Value.IsEmpty())
                .ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            // Once the hover has settled, further view-mode hovering clears the page-change
            // notice.
            onHandledInViewMode
                .Where(x => x && OnHandledInViewModeAbsolutely.Value)
                .Subscribe(_ => OnPageChangedNotify.Value = false)
                .AddTo(Disposable);

            onHandledInViewMode
                .Where(x => x && !OnViewMenu.Value)
                .Subscribe(_ => autoCloseViewToolBarTimer.Execute())
                .AddTo(Disposable);

            // Where(_ => true) passes every value, so any InViewMode emission, entering or leaving
            // view mode, forces the toolbar closed.
            this.whiteboardModel.ToolSetting.InViewMode
                .Where(_ => true)
                .Subscribe(_ => FinishHandleForce())
                .AddTo(Disposable);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[Out] ViewModeMenu.ViewModeMenu()");

            // Each non-null page editor raises the page-change notice. Unless the pointer is on
            // the menu, it also executes the 2000 ms close timer.
            this.whiteboardModel.CurrentPageEditorCli
                .Where(x => x != null)
                .Subscribe(_ => OnPageChangedNotify.Value = true)
                .AddTo(Disposable);
            this.whiteboardModel.CurrentPageEditorCli
                .Where(x => (x != null) && !OnViewMenu.Value)
                .Subscribe(_ => autoCloseViewToolBarTimer.Execute())
                .AddTo(Disposable);

            // True when not in view mode and not over the menu. If a popup was just opened, the
            // toolbar closes at once; otherwise the 2000 ms close timer runs.
            var onlyViewModeOperation = this.whiteboardModel.ToolSetting.InViewMode.CombineLatest(OnViewMenu, (a, b) => !a && !b)
                .Where(x => x);
            onlyViewModeOperation
                .Where(_ => isPopupOpen)
                .Subscribe(_ => FinishHandleForce())
                .AddTo(Disposable);
            onlyViewModeOperation
                .Where(_ => !isPopupOpen)
                .Subscribe(_ => autoCloseViewToolBarTimer.Execute())
                .AddTo(Disposable);
        }

        ~WBViewHelperViewModeMenu()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        public void OverScrollbar()
        {
            OnScrollbar.Value = true;
        }

        public void OutScrollbar()
        {
            OnScrollbar.Value = false;
        }

        public void OverViewMenu()
        {
            OnViewMenu.Value = true;
        }

        public void OutViewMenu()
        {
            OnViewMenu.Value = false;
        }

        public void OnPopupOpen()
        {
            isPopupOpen = true;
        }

        public void OnMouseEnter(Point p)
        {
            // Events over the scrollbar are ignored, so only the 500 ms scrollbar timer governs
            // closing there.
            if (OnScrollbar.Value) { return; }
            point = p;
            // The first enter after OnPopupOpen is consumed to clear the flag without showing the
            // toolbar.
            if (isPopupOpen)
            {
                isPopupOpen = false;
                return;
            }
            OnHandled.Value = true;
        }

        public void OnMouseMove(Point p)
        {
            if (OnScrollbar.Value) { return; }
            // A move to the same point is ignored, so a stationary pointer does not restart the
            // close timer.
            if (point.X == p.X && point.Y == p.Y) { return; }
            point = p;
            OnHandled.Value = true;
        }

        public void OnMouseLeave()
        {
            point = new Point(0, 0);
            OnHandled.Value = false;
        }

        /// <summary>
        /// OnHandledInViewMode is set directly because outside view mode, or on an empty page, the
        /// false from OnHandled never reaches it.
        /// </summary>
        void FinishHandleForce()
        {
            OnHandled.Value = false;
            OnHandledInViewMode.Value = false;
            OnPageChangedNotify.Value = false;
        }
    }
}
