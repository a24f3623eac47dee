/*
 * Builds the view model for the whiteboard's view-mode toolbar. It creates one child view model
 * per button and derives four visibility flags from three inputs: the view-mode menu's
 * notifications, the model's view-mode flag and the model's current tool. The paired grid uses
 * those flags to run show and hide animations, and it hands each child view model to its button.
 * Turning the page-location button on also notifies the menu and tells the thumbnail list to show,
 * and each button command sets an event label on the model. Every subscription and derived
 * property goes into one CompositeDisposable, so a single Dispose releases them all.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Controls;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    public class ViewModeToolBarVM : IDisposable
    {
        private WhiteboardModel whiteboardModel = null;
        private WBViewHelper wbViewHelper = null;

        public ReadOnlyReactiveProperty<bool> PageLocIsVisible { get; private set; }
        public ReadOnlyReactiveProperty<bool> PageChangesIsVisible { get; private set; }
        public ReadOnlyReactiveProperty<bool> RightMenuWithoutPointingIsVisible { get; private set; }
        public ReadOnlyReactiveProperty<bool> PointingIsVisible { get; private set; }

        public NextPageButtonVM NextPageButtonVM { get; private set; }
        public PrevPageButtonVM PrevPageButtonVM { get; private set; }
        public PageLocButtonVM PageLocButtonVM { get; private set; }
        public ThumbnailListVM ThumbnailListVM { get; private set; }
        public OpenEditMenuButtonVM OpenEditMenuButtonVM { get; private set; }
        public ZoomInButtonVM ZoomInButtonVM { get; private set; }
        public ZoomOutButtonVM ZoomOutButtonVM { get; private set; }
        public ToolBarOnOffButtonVM PointingInViewModeButtonVM { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ViewModeToolBarVM(WhiteboardModel whiteboardModel, ThumbnailListVM thumbnailListVM, 
            WBDocumentVM wbDocumentVM, WBViewHelper wbViewHelper)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ViewModeToolBarVM.ViewModeToolBarVM()");

            this.whiteboardModel = whiteboardModel;
            this.wbViewHelper = wbViewHelper;
            this.ThumbnailListVM = thumbnailListVM;

            // True while the menu reports either a view-mode interaction or a page change.
            // CombineLatest produces nothing until both sources have produced at least one value.
            this.PageLocIsVisible = wbViewHelper.ViewModeMenu.OnHandledInViewMode
                .CombineLatest(wbViewHelper.ViewModeMenu.OnPageChangedNotify, (a, b) => a || b)
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);
            // Uses the same trigger as the page-location flag but also requires InViewMode. For
            // example, InViewMode false with a page change gives false.
            this.PageChangesIsVisible = whiteboardModel.ToolSetting.InViewMode
                .CombineLatest(wbViewHelper.ViewModeMenu.OnHandledInViewMode, wbViewHelper.ViewModeMenu.OnPageChangedNotify, (a, b, c) => a && (b || c))
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);
            // Unlike the two flags above, this flag and PointingIsVisible are moved onto the UI
            // dispatcher before becoming properties.
            this.RightMenuWithoutPointingIsVisible = wbViewHelper.ViewModeMenu.OnHandledInViewMode
                .ObserveOnUIDispatcher()
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);
            // This parses as (!b || c != POINTER) ? a : true. In view mode with the pointer tool
            // selected the result is always true; in every other case it follows
            // OnHandledInViewMode.
            this.PointingIsVisible = wbViewHelper.ViewModeMenu.OnHandledInViewMode
                .CombineLatest(whiteboardModel.ToolSetting.InViewMode,
                             whiteboardModel.ToolSetting.CurrentTool,
                             (a, b, c) => !b || c != libvm5wbWrapper.WhiteboardToolType_tag.WB_TOOL_POINTER ? a : true)
                .ObserveOnUIDispatcher()
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);

            this.NextPageButtonVM = new NextPageButtonVM(this.whiteboardModel);
            this.PrevPageButtonVM = new PrevPageButtonVM(this.whiteboardModel);
            this.PageLocButtonVM = new PageLocButtonVM(wbDocumentVM, this.whiteboardModel);
            // Only true values pass the filter. One subscription tells the menu that a popup
            // opened, and the next asks the thumbnail list to show.
            this.PageLocButtonVM.IsOn
                .Where((x) => x)
                .Subscribe((_) => 
                {
                    wbViewHelper.ViewModeMenu.OnPopupOpen();
                })
                .AddTo(Disposable);
            this.PageLocButtonVM.IsOn
                .Where((x) => x)
                .Subscribe((_) =>
                {
                    thumbnailListVM.OnShow();
                })
                .AddTo(Disposable);
            this.OpenEditMenuButtonVM = new OpenEditMenuButtonVM(this.whiteboardModel);
            this.ZoomInButtonVM = new ZoomInButtonVM(this.whiteboardModel);
            this.ZoomOutButtonVM = new ZoomOutButtonVM(this.whiteboardModel);
            // This is stored in a property declared as ToolBarOnOffButtonVM, so the view sees it
            // only through that base type.
            this.PointingInViewModeButtonVM = new PointingInViewModeButtonVM(this.whiteboardModel);

            // Each command execution sets an event label on the model's manager. The label names
            // the button and, except for the edit-menu button, the view mode.
            this.PageLocButtonVM.Command
                .Subscribe((_) => { whiteboardModel.AmplitudeManager.SetEventType("Share - WB_PageThumb [ViewMode]"); })
                .AddTo(Disposable);
            this.PrevPageButtonVM.Command
                .Subscribe((_) => { whiteboardModel.AmplitudeManager.SetEventType("Share - WB_PrevPage [ViewMode]"); })
                .AddTo(Disposable);
            this.NextPageButtonVM.Command
                .Subscribe((_) => { whiteboardModel.AmplitudeManager.SetEventType("Share - WB_NextPage [ViewMode]"); })
                .AddTo(Disposable);
            this.ZoomInButtonVM.Command
                .Subscribe((_) => { whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Zoom In [ViewMode]"); })
                .AddTo(Disposable);
            this.ZoomOutButtonVM.Command
                .Subscribe((_) => { whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Zoom Out [ViewMode]"); })
                .AddTo(Disposable);
            this.PointingInViewModeButtonVM.Command
                .Subscribe((_) => { whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Pointer [ViewMode]"); })
                .AddTo(Disposable);
            this.OpenEditMenuButtonVM.Command
                .Subscribe((_) => { whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Start Edit Mode"); })
                .AddTo(Disposable);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ViewModeToolBarVM.ViewModeToolBarVM()");
        }
        
        /// <summary>
        /// The finalizer passes false, which skips the composite because it holds managed
        /// subscriptions only.
        /// </summary>
        ~ViewModeToolBarVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// With true, disposing the composite ends every subscription and derived property created
        /// in the constructor.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// The grid calls this on mouse enter, and calls OutViewMenu on mouse leave. Both are
        /// forwarded unchanged to the view-mode menu.
        /// </summary>
        public void OverViewMenu()
        {
            wbViewHelper.ViewModeMenu.OverViewMenu();
        }

        public void OutViewMenu()
        {
            wbViewHelper.ViewModeMenu.OutViewMenu();
        }
    }
}
