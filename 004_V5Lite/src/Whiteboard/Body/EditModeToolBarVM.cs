/*
 * View model for the edit-mode whiteboard toolbar. It builds one child view model per toolbar
 * control from a shared WhiteboardModel and exposes them for the grid to bind. Two derived
 * properties carry state: InWBSharing is true while the model's DocumentEditorCli holds a value,
 * and EditToolBarIsVisible mirrors the negation of ToolSetting.InViewMode. Thirteen command
 * subscriptions each record an event-type label on the model's AmplitudeManager. ChangeToViewMode
 * records a stop label before switching the model. Constructor subscriptions live in one
 * CompositeDisposable released by Dispose.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    using System;

    public class EditModeToolBarVM : IDisposable
    {
        /// <summary>
        /// Kept for ChangeToViewMode; every child view model also receives it at construction.
        /// </summary>
        private WhiteboardModel whiteboardModel;

        public ReadOnlyReactiveProperty<bool> InWBSharing { get; private set; }
        /// <summary>
        /// Writable ReactiveProperty fed from ToolSetting.InViewMode. CloseButtonVM receives this
        /// same instance.
        /// </summary>
        public ReactiveProperty<bool> EditToolBarIsVisible { get; private set; }

        public ThumbnailListButtonVM ThumbnailListButtonVM { get; private set; }
        public ThumbnailListVM ThumbnailListVM { get; private set; }

        public ToolBarNormalButtonVM PrevPageButtonVM { get; private set; }
        public ToolBarNormalButtonVM NextPageButtonVM { get; private set; }
        public ZoomOutButtonVM ZoomOutButtonVM { get; private set; }
        public ZoomInButtonVM ZoomInButtonVM { get; private set; }

        public ToolBarOnOffButtonVM PenButtonVM { get; private set; }

        public ToolBarOnOffButtonVM ShapeButtonVM { get; private set; }
        public ShapeToolComboBoxVM ShapeToolComboBoxVM { get; private set; }

        public ToolBarOnOffButtonVM TextButtonVM { get; private set; }
        public ToolBarOnOffButtonVM PointingInEditModeButtonVM { get; private set; }
        public ToolBarNormalButtonVM UndoButtonVM { get; private set; }
        public ToolBarNormalButtonVM AllClearButtonVM { get; private set; }
        public ToolBarNormalButtonVM PrintButtonVM { get; private set; }
        public ToolBarNormalButtonVM AddPageButtonVM { get; private set; }

        public ToolPropertyVM ToolPropertyVM { get; private set; }
        public ColorSelectVM ColorSelectVM { get; private set; }
        public WeightComboBoxVM WeightComboBoxVM { get; private set; }
        public FontSizeComboBoxVM FontSizeComboBoxVM { get; private set; }
        public CloseButtonVM CloseButtonVM { get; private set; }

        /// <summary>
        /// One helper instance is shared by ShapeButtonVM and ShapeToolComboBoxVM.
        /// </summary>
        private ShapeToolImageSetsHelper shapeToolImageSetsHelper;

        /// <summary>
        /// Holds only the subscriptions created in the constructor; the child view models are not
        /// added to it.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public EditModeToolBarVM(WhiteboardModel whiteboardModel,ThumbnailListVM thumbnailListVM, WBDocumentVM wbDocumentVM)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] EditModeToolBarVM.EditModeToolBarVM()");

            this.whiteboardModel = whiteboardModel;
            this.ThumbnailListVM = thumbnailListVM;

            // Example: a null DocumentEditorCli gives false, and any other value gives true. The
            // read-only property keeps the latest result so it can be read synchronously.
            InWBSharing = whiteboardModel.DocumentEditorCli.Select(x => (x != null))
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);

            EditToolBarIsVisible = new ReactiveProperty<bool>();

            // InViewMode true yields false here, so the edit toolbar is visible exactly when the
            // tool setting is not in view mode.
            whiteboardModel.ToolSetting.InViewMode
                .Select(x => !(x))
                .Subscribe(x => EditToolBarIsVisible.Value = x)
                .AddTo(Disposable);

            ThumbnailListButtonVM = new ThumbnailListButtonVM(whiteboardModel, wbDocumentVM);
            // Turning the thumbnail button on calls OnShow on the thumbnail list. The grid
            // subscribes to the same IsOn to open the popup.
            ThumbnailListButtonVM.IsOn
                .Where(x => x == true)
                .Subscribe(_ => thumbnailListVM.OnShow())
                .AddTo(Disposable);

            PrevPageButtonVM = new PrevPageButtonVM(whiteboardModel);
            NextPageButtonVM = new NextPageButtonVM(whiteboardModel);
            ZoomOutButtonVM = new ZoomOutButtonVM(whiteboardModel);
            ZoomInButtonVM = new ZoomInButtonVM(whiteboardModel);

            PenButtonVM = new PenButtonVM(whiteboardModel);

            shapeToolImageSetsHelper = new ShapeToolImageSetsHelper();

            // ShapeButtonVM is built first because ShapeToolComboBoxVM takes it as a constructor
            // argument.
            var shapeButtonVM = new ShapeButtonVM(whiteboardModel, shapeToolImageSetsHelper);
            ShapeButtonVM = shapeButtonVM;
            ShapeToolComboBoxVM = new ShapeToolComboBoxVM(whiteboardModel, shapeToolImageSetsHelper, shapeButtonVM);

            TextButtonVM = new TextButtonVM(whiteboardModel);
            PointingInEditModeButtonVM = new PointingInEditModeButtonVM(whiteboardModel);
            UndoButtonVM = new UndoButtonVM(whiteboardModel, wbDocumentVM);
            AllClearButtonVM = new AllClearButtonVM(whiteboardModel, wbDocumentVM);
            PrintButtonVM = new PrintButtonVM(whiteboardModel);
            AddPageButtonVM = new AddPageButtonVM(whiteboardModel);
            ToolPropertyVM = new ToolPropertyVM(whiteboardModel.ToolSetting);
            ColorSelectVM = new ColorSelectVM(whiteboardModel);
            // The weight combo box starts from Constant.DefaultThickness.
            WeightComboBoxVM = new WeightComboBoxVM(whiteboardModel, Constant.DefaultThickness);
            FontSizeComboBoxVM = new FontSizeComboBoxVM(whiteboardModel);
            // CloseButtonVM gets null as its first argument and shares EditToolBarIsVisible. That
            // same stream drives the grid's show and hide storyboards.
            CloseButtonVM = new CloseButtonVM(null, EditToolBarIsVisible);

            // Each of these subscriptions records a fixed event-type label when its command fires.
            // The shape, weight, font size, tool property and close controls get no label here.
            ThumbnailListButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_PageThumb [EditMode]"))
                .AddTo(Disposable);

            PrevPageButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_PrevPage [EditMode]"))
                .AddTo(Disposable);

            NextPageButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_NextPage [EditMode]"))
                .AddTo(Disposable);

            ZoomInButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Zoom In [EditMode]"))
                .AddTo(Disposable);

            ZoomOutButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Zoom Out [EditMode]"))
                .AddTo(Disposable);

            PointingInEditModeButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Pointer [EditMode]"))
                .AddTo(Disposable);

            PenButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Pen [EditMode]"))
                .AddTo(Disposable);

            TextButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Text [EditMode]"))
                .AddTo(Disposable);

            UndoButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Undo [EditMode]"))
                .AddTo(Disposable);

            AllClearButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Delete All [EditMode]"))
                .AddTo(Disposable);

            PrintButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Print [EditMode]"))
                .AddTo(Disposable);

            AddPageButtonVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Add New Page [EditMode]"))
                .AddTo(Disposable);

            ColorSelectVM.Command
                .Subscribe(_ => whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Color [EditMode]"))
                .AddTo(Disposable);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] EditModeToolBarVM.EditModeToolBarVM()");
        }

        ~EditModeToolBarVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases Disposable only when reached through Dispose(); the finalizer path releases
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing == true)
            {
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// Records the stop label and then delegates to the model's ChangeToViewMode. The grid
        /// calls this from HideEditToolBar_Completed.
        /// </summary>
        public void ChangeToViewMode()
        {
            whiteboardModel.AmplitudeManager.SetEventType("Share - WB_Stop [EditMode]");
            whiteboardModel.ChangeToViewMode();
        }
    }
}
