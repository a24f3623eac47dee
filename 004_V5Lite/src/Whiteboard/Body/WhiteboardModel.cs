/*
 * Keeps the state of a shared whiteboard document for the UI layer and passes user actions on to
 * the native document editor. OnStartShareDocument stores the editor, hooks its four callbacks and
 * subscribes. Each callback is re-posted to the WPF dispatcher, where it updates the reactive
 * properties that views bind to. The public DocumentEditorCli property is set only when the
 * subscription callback runs, and nearly every public action returns early while it is null, so
 * page, tool, zoom and mouse calls do nothing before that point and after OnStopShareDocument.
 * Printing runs through at most one WBPrinter at a time, and its outcome comes back through
 * FinishPrintCommand.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using libvm5wbWrapper;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using V5LiteCommon;
using V5LiteCommon.Extensions;
using V5Lite.Layout;
using V5Lite.Models;
using V5Lite.Whiteboard.Print;
using System.Reactive.Linq;
using V5LiteCommon.Amplitude;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// Owns every reactive property and command it creates, through the Disposable bag. The layout
    /// coordinator is optional and is attached afterwards by SetLayoutCoordinator, so every layout
    /// call checks it for null first.
    /// </summary>
    public class WhiteboardModel : System.IDisposable
    {
        /// <summary>
        /// Collects the properties, commands and subscriptions made in the constructor and in
        /// SetLayoutCoordinator, so Dispose(true) tears them all down in one call.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Supplies the whiteboard library, the settings features and the whiteboard list that this
        /// model reads.
        /// </summary>
        private RXLibVM5 rxLibVM5;

        private libv5liteWrapper.ILibV5Lite libV5Lite;

        public AmplitudeManager AmplitudeManager { get; private set; }
        public ReactiveProperty<PageEditorCli> OnPageAddedRx { get; private set; }
        public ReactiveProperty<IList<PageEditorCli>> OnPageRemovedRx { get; private set; }
        /// <summary>
        /// Turned on by OnBecomePublisher and back off by OnStopShareDocument.
        /// </summary>
        public ReactiveProperty<bool> IStartWBSharing { get; private set; }

        /// <summary>
        /// Non-null only from the subscription callback until OnStopShareDocument; this is the
        /// guard that nearly every public action checks.
        /// </summary>
        public ReactiveProperty<DocumentEditorCli> DocumentEditorCli { get; private set; }
        /// <summary>
        /// Page count taken from the editor's MaxPageNumber. It is refreshed on subscribe, page add
        /// and page remove, and reset to 0 on stop.
        /// </summary>
        public ReactiveProperty<uint> PageNum { get; private set; }
        public ReactiveProperty<PageEditorCli> CurrentPageEditorCli { get; private set; }
        /// <summary>
        /// The editor's CurrentPageNumber cast to int. Only OnChangePage updates it, and stopping
        /// the share does not reset it.
        /// </summary>
        public ReactiveProperty<int> CurrentPageNo { get; private set; }
        public ReactiveCommand ShowConfirmDeleteAllAnnotationsCommand { get; private set; }

        /// <summary>
        /// Local zoom state. RateUp and RateDown step it and send the result to the editor, and
        /// SetRate copies a page's scale back into it.
        /// </summary>
        public ScaleSetting ScaleSetting { get; private set; }
        public WhiteboardToolSetting ToolSetting { get; private set; }
        /// <summary>
        /// The colour, thickness and font size chosen last. They are applied again to the editor
        /// each time a document subscription completes.
        /// </summary>
        public DrawingToolInfoRX DrawingToolInfoRX { get; private set; }

        public ReactiveCommand RequestPrintCommand { get; private set; }
        public ReactiveCommand RejectPrintCommand { get; private set; }
        public ReactiveCommand<V5Lite.Models.WhiteboardFeature.PrintResult> FinishPrintCommand { get; private set; }
        /// <summary>
        /// The print job in progress, or null. While it is non-null, StartPrint rejects new
        /// requests, and CancelPrint can reach the running job.
        /// </summary>
        private WBPrinter printer;

        /// <summary>
        /// Set as soon as sharing starts, before the subscription completes, and cleared on stop.
        /// Its events are the ones hooked, while the public DocumentEditorCli property is what
        /// gates user actions.
        /// </summary>
        private libvm5wbWrapper.DocumentEditorCli documentEditorCli;
        private Coordinator layoutCoordinator;

        public ReadOnlyReactiveProperty<bool> IsCFSReconnecting { get; private set; }
        public ReadOnlyReactiveProperty<bool> ConvertWBPDFToBiggerBMPForLegacy { get; private set; }
        public ReadOnlyReactiveProperty<bool> ConvertWBPDFToMonitorScaledBMPForMyself { get; private set; }
        /// <summary>
        /// True only when the whiteboard area is on and both the video and chat areas are off. It
        /// stays null until SetLayoutCoordinator runs.
        /// </summary>
        private ReadOnlyReactiveProperty<bool> WhiteboardOnly { get; set; }

        /// <summary>
        /// Builds all reactive state with empty defaults; no document is touched until
        /// OnStartShareDocument.
        /// </summary>
        public WhiteboardModel(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.WhiteboardModel()");

            this.rxLibVM5 = rxLibVM5;
            this.libV5Lite = rxLibVM5.V5Library;

            this.AmplitudeManager = rxLibVM5.AmplitudeManager;

            this.OnPageAddedRx = new ReactiveProperty<PageEditorCli>().AddTo(this.Disposable);
            this.OnPageRemovedRx = new ReactiveProperty<IList<PageEditorCli>>().AddTo(this.Disposable);
            this.IStartWBSharing = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default).AddTo(this.Disposable);

            this.DocumentEditorCli = new ReactiveProperty<DocumentEditorCli>().AddTo(this.Disposable);
            this.PageNum = new ReactiveProperty<uint>(0, ReactivePropertyMode.Default).AddTo(this.Disposable);
            this.CurrentPageEditorCli = new ReactiveProperty<PageEditorCli>().AddTo(this.Disposable);
            this.CurrentPageNo = new ReactiveProperty<int>(0, ReactivePropertyMode.Default).AddTo(this.Disposable);
            this.ShowConfirmDeleteAllAnnotationsCommand = new ReactiveCommand().AddTo(this.Disposable);
            RequestPrintCommand = new ReactiveCommand().AddTo(this.Disposable);
            RejectPrintCommand = new ReactiveCommand().AddTo(this.Disposable);
            FinishPrintCommand = new ReactiveCommand<V5Lite.Models.WhiteboardFeature.PrintResult>().AddTo(this.Disposable);

            this.ScaleSetting = new ScaleSetting();
            this.ToolSetting = new WhiteboardToolSetting(this.ScaleSetting);
            this.DrawingToolInfoRX = new DrawingToolInfoRX(Constant.DefaultColor, Constant.DefaultThickness, Constant.DefaultFontSize);

            // These three mirror library observables as read-only properties. Because they sit in
            // the Disposable bag, their subscriptions end when the model is disposed.
            IsCFSReconnecting = rxLibVM5.ConferenceFeature.IsReconnecting.ToReadOnlyReactiveProperty<bool>(mode: ReactivePropertyMode.Default).AddTo(Disposable);
            ConvertWBPDFToBiggerBMPForLegacy = rxLibVM5.WhiteboardSettingFeature.ConvertWBPDFToBiggerBMPForLegacy.ToReadOnlyReactiveProperty<bool>(mode: ReactivePropertyMode.Default).AddTo(Disposable);
            ConvertWBPDFToMonitorScaledBMPForMyself = rxLibVM5.WhiteboardSettingFeature.ConvertWBPDFToMonitorScaledBMPForMyself.ToReadOnlyReactiveProperty<bool>(mode: ReactivePropertyMode.Default).AddTo(Disposable);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.WhiteboardModel()");
        }

        /// <summary>
        /// The finalizer passes false, so it releases nothing; the bag is released only by an
        /// explicit Dispose().
        /// </summary>
        ~WhiteboardModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the explicit-dispose path disposes the bag; with false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }

        /// <summary>
        /// Cancels any running print with the CloseAllUiWindow reason. With no print job it does
        /// nothing.
        /// </summary>
        public void CloseAllUiWindow()
        {
            CancelPrint(WBPrinter.CancelByAppReason.CloseAllUiWindow);
        }

        /// <summary>
        /// A null printer means no job is running, so there is nothing to cancel.
        /// </summary>
        private void CancelPrint(WBPrinter.CancelByAppReason reason)
        {
            if (printer != null)
            {
                printer.Cancel(reason);
            }
        }

        public void SetLayoutCoordinator(V5Lite.Layout.Coordinator layoutCoordinator)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.SetLayoutCoordinator()");

            this.layoutCoordinator = layoutCoordinator;
            // CombineLatest emits once each of the three areas has produced a value, and again on
            // every later change. Until that first emission the property reads false.
            this.WhiteboardOnly = layoutCoordinator.WhiteboardAreaIsOn.CombineLatest(
                layoutCoordinator.VideoAreaIsOn,
                layoutCoordinator.ChatAreaIsOn,
                (wb, v, c) => wb && !v && !c).ToReadOnlyReactiveProperty<bool>(mode: ReactivePropertyMode.Default).AddTo(Disposable);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.SetLayoutCoordinator()");
        }

        /// <summary>
        /// Only flips IStartWBSharing; it does not touch the document editor.
        /// </summary>
        public void OnBecomePublisher()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.OnBecomePublisher()");
            this.IStartWBSharing.Value = true;
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.OnBecomePublisher()");
        }

        /// <summary>
        /// The four handlers are hooked before Subscribe is called, so a callback raised during the
        /// subscription is not missed. This call must be paired with OnStopShareDocument, which
        /// unhooks the same handlers and clears the field.
        /// </summary>
        public void OnStartShareDocument(libvm5wbWrapper.DocumentEditorCli documentEditorCli)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.OnStartShareDocument()");

            this.documentEditorCli = documentEditorCli;

            this.documentEditorCli.OnChangePage += OnChangePage;
            this.documentEditorCli.OnSubscribeDocument += OnSubscribeDocument;
            this.documentEditorCli.OnPageAdded += OnPageAdded;
            this.documentEditorCli.OnPageRemoved += OnPageRemoved;

            this.documentEditorCli.Subscribe();

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.OnStartShareDocument()");
        }

        /// <summary>
        /// The work is posted to the UI dispatcher because it sets bound properties. The field
        /// check inside the posted action drops a subscription callback that lands after sharing
        /// has stopped.
        /// </summary>
        private void OnSubscribeDocument(libvm5wbWrapper.SubscribeDocumentCli data)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.OnSubscribeDocument()");

                if (this.documentEditorCli == null)
                {
                    return;
                }

                // Publishing the editor here is what enables the guarded public actions.
                this.DocumentEditorCli.Value = this.documentEditorCli;
                this.PageNum.Value = this.documentEditorCli.MaxPageNumber;
                // Sends the remembered drawing settings, so a newly shared document starts with
                // the colour, weight and font size the user last chose.
                this.documentEditorCli.SetColor(this.DrawingToolInfoRX.Color.Value);
                this.documentEditorCli.SetWeight(this.DrawingToolInfoRX.Thickness.Value);
                this.documentEditorCli.SetFontSize(this.DrawingToolInfoRX.FontSize.Value);

                if (this.layoutCoordinator != null)
                {
                    this.layoutCoordinator.SetWhiteboardVisibility(true);
                }

                // Set back to false by OnStopShareDocument.
                rxLibVM5.SettingsFeature.VideoModeIsFullFlat.Value = true;

                Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.OnSubscribeDocument()");
            }));
        }

        public void OnStopShareDocument(string documentID)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.OnStopShareDocument()");

            // Any print job is cancelled first, even when no editor is held.
            CancelPrint(WBPrinter.CancelByAppReason.StopShareDocument);

            if (this.documentEditorCli == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, " WhiteboardModel.OnStopShareDocument()  documentEditorCli == null");
                return;
            }

            if (this.layoutCoordinator != null)
            {
                // WhiteboardOnly is created together with layoutCoordinator in
                // SetLayoutCoordinator, so it is non-null here. Video is turned on before the
                // whiteboard is hidden, so the layout is not left with every area off.
                if (this.WhiteboardOnly.Value)
                {
                    this.layoutCoordinator.SetVideoVisibility(true);
                }
                this.layoutCoordinator.SetWhiteboardVisibility(false);
            }

            // Unhooking before the field is cleared stops later callbacks from this editor from
            // reaching the model.
            this.documentEditorCli.OnChangePage -= OnChangePage;
            this.documentEditorCli.OnSubscribeDocument -= OnSubscribeDocument;
            this.documentEditorCli.OnPageAdded -= OnPageAdded;
            this.documentEditorCli.OnPageRemoved -= OnPageRemoved;

            this.documentEditorCli = null;

            // The tool goes back to view mode while the document is still published, since
            // ChangeToViewMode does nothing without one.
            this.ChangeToViewMode();
            // Once these resets are done, every guarded action returns early until the next
            // subscription.
            this.IStartWBSharing.Value = false;
            this.DocumentEditorCli.Value = null;
            this.PageNum.Value = 0;
            this.CurrentPageEditorCli.Value = null;

            rxLibVM5.SettingsFeature.VideoModeIsFullFlat.Value = false;
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.OnStopShareDocument()");
        }

        private void OnChangePage(PageEditorCli pageEditorCli)
        {
            // Posted to the UI dispatcher like the other callbacks. The guard on the public
            // property discards page changes that arrive before subscription or after stop.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.OnChangePage()");

                Logging.Instance.Log(VM5LoggingBase.Level.Here, "WhiteboardModel#OnChangePage pageEditorCli.ID: {0}", pageEditorCli.ID);

                if (this.DocumentEditorCli.Value == null)
                {
                    return;
                }

                this.CurrentPageEditorCli.Value = pageEditorCli;
                this.CurrentPageNo.Value = (int)this.documentEditorCli.CurrentPageNumber;
                // Syncs the local zoom with the scale stored on the page now shown, so RateUp and
                // RateDown step from that page's own zoom.
                this.SetRate(pageEditorCli.Scale);

                Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.OnChangePage()");
            }));
        }

        private void OnPageAdded(PageEditorCli pageEditorCli)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.OnPageAdded()");
                if (this.DocumentEditorCli.Value == null)
                {
                    return;
                }

                // Emits the added page for listeners, then reads the count back from the editor
                // instead of adding one to it.
                this.OnPageAddedRx.Value = pageEditorCli;
                this.PageNum.Value = this.documentEditorCli.MaxPageNumber;

                Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.OnPageAdded()");
            }));
        }

        private void OnPageRemoved(IList<PageEditorCli> pageEditorClis)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.OnPageRemoved()");
                if (this.DocumentEditorCli.Value == null)
                {
                    return;
                }

                // Emits the removed pages as one list and then takes the count from the editor, so
                // several pages removed at once produce a single update.
                this.OnPageRemovedRx.Value = pageEditorClis;
                this.PageNum.Value = this.documentEditorCli.MaxPageNumber;

                Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.OnPageRemoved()");
            }));
        }

        /// <summary>
        /// Maps a zero-based index in PageEditorList to a page ID. For example, with three pages,
        /// indices 0 to 2 pass, while 3 or -1 is logged and ignored. The switch is only requested
        /// here; CurrentPageEditorCli and CurrentPageNo change when the editor's OnChangePage
        /// callback arrives.
        /// </summary>
        public void ChangePage(int pageNo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.ChangePage() pageNo:{0}", pageNo);

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Here, " WhiteboardModel.ChangePage() pageNo:{0} / pageNum:{1}",
                pageNo, DocumentEditorCli.Value.PageEditorList.Count);
            if (pageNo < 0 || DocumentEditorCli.Value.PageEditorList.Count <= pageNo)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, " WhiteboardModel.ChangePage() OutofRange pageNo:{0}, pageNum:{1}",
                    pageNo, this.DocumentEditorCli.Value.PageEditorList.Count);
                return;
            }

            string ChangeToPageID = this.DocumentEditorCli.Value.PageEditorList[pageNo].ID;
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Call] DocumentEditorCli.ChangePage({0})", ChangeToPageID);
            this.DocumentEditorCli.Value.ChangePage(ChangeToPageID);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.ChangePage()");
        }

        public void NextPage()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.NextPage()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            // Navigation is left entirely to the editor; the model's page state changes only
            // through OnChangePage.
            this.DocumentEditorCli.Value.NextPage();

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.NextPage()");
        }

        public void PrevPage()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.PrevPage()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            this.DocumentEditorCli.Value.PrevPage();

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.PrevPage()");
        }

        public void RateDown()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.RateDown()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            // ScaleSetting.Down() returns the new rate that is sent, and ScaleSetting keeps that
            // rate, so the next step starts from it.
            this.DocumentEditorCli.Value.ChangeScale(this.ScaleSetting.Down());

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.RateDown()");
        }
        public void RateUp()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.RateUp()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            this.DocumentEditorCli.Value.ChangeScale(this.ScaleSetting.Up());

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.RateUp()");
        }

        /// <summary>
        /// Updates only the local zoom state; nothing is sent to the editor.
        /// </summary>
        public void SetRate(double rate)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.SetRate()");

            this.ScaleSetting.SetRate(rate);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.SetRate()");
        }

        /// <summary>
        /// Applies the rate only when its page is the one on screen. Rates for other pages, or
        /// rates arriving before any page is shown, are ignored.
        /// </summary>
        public void SetRate(double rate, string pageId)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.SetRate2()");

            if (this.CurrentPageEditorCli.Value == null)
            {
                return;
            }

            if (pageId == this.CurrentPageEditorCli.Value.ID)
            {
                this.ScaleSetting.SetRate(rate);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.SetRate2()");
        }

        public void ChangeToViewMode()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.ChangeToViewMode()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            // ToolSetting decides which view-mode tool to restore; the editor receives only the
            // resulting tool type.
            var tool = this.ToolSetting.ChangeToViewMode();
            this.DocumentEditorCli.Value.SetTool(tool);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.ChangeToViewMode()");
        }

        public void ChangeToEditMode()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.ChangeToEditMode()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            var editModeTool = this.ToolSetting.ChangeToEditMode();
            this.DocumentEditorCli.Value.SetTool(editModeTool.WhiteboardToolType);
            // The shape tool also needs its shape subtype; other tools need only the tool type.
            if (editModeTool.WhiteboardToolType == WhiteboardToolType_tag.WHITEBOARD_TOOL_SHAPE)
            {
                this.DocumentEditorCli.Value.SetShapeTool(editModeTool.WhiteboardShapeToolType);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.ChangeToEditMode()");
        }

        public void SetViewModeTool(libvm5wbWrapper.WhiteboardToolType_tag tool, bool onOffMode)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.SetViewModeTool()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            // ToolSetting combines the requested tool with onOffMode and returns the tool to
            // apply, which is what the editor receives.
            var setTool = this.ToolSetting.SetViewModeTool(tool, onOffMode);
            this.DocumentEditorCli.Value.SetTool(setTool);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.SetViewModeTool()");
        }

        /// <summary>
        /// Returns the tool that ToolSetting actually chose, which can differ from the request.
        /// With no document it returns WHITEBOARD_TOOL_SHAPE and changes nothing.
        /// </summary>
        public libvm5wbWrapper.WhiteboardToolType_tag SetEditModeTool(libvm5wbWrapper.WhiteboardToolType_tag tool)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.SetEditModeTool()");

            if (this.DocumentEditorCli.Value == null)
            {
                return WhiteboardToolType_tag.WHITEBOARD_TOOL_SHAPE;
            }

            var setTool = this.ToolSetting.SetEditModeTool(tool);
            this.DocumentEditorCli.Value.SetTool(setTool);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.SetEditModeTool()");

            return setTool;
        }

        /// <summary>
        /// Picks the shape subtype through ToolSetting; this overload does not change the tool type
        /// itself.
        /// </summary>
        public void SetEditModeTool(libvm5wbWrapper.WhiteboardShapeToolType_tag tool)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.SetEditModeTool()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            var setTool = this.ToolSetting.SetEditModeTool(tool);
            this.DocumentEditorCli.Value.SetShapeTool(setTool);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.SetEditModeTool()");
        }

        public void ChangeDrawingToolColor(System.Windows.Media.Color color)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.ChangeDrawingToolColor()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            // The choice is recorded only while a document is shared. With no document it is
            // dropped, so OnSubscribeDocument later sends the older value.
            this.DrawingToolInfoRX.Color.Value = color;
            this.DocumentEditorCli.Value.SetColor(color);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.ChangeDrawingToolColor()");
        }

        public void ChangeDrawingToolThickness(double thickness)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.ChangeDrawingToolThickness()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            // Like the colour, the thickness is stored only when a document is present, and the
            // same stored value is sent as the editor's weight.
            this.DrawingToolInfoRX.Thickness.Value = thickness;
            this.DocumentEditorCli.Value.SetWeight(thickness);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.ChangeDrawingToolThickness()");
        }

        public void ChangeDrawingToolFontSize(double fontSize)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.ChangeDrawingToolFontSize()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            this.DrawingToolInfoRX.FontSize.Value = fontSize;
            this.DocumentEditorCli.Value.SetFontSize(fontSize);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.ChangeDrawingToolFontSize()");
        }

        /// <summary>
        /// Acts on the current page only, so the guard is CurrentPageEditorCli rather than the
        /// document property.
        /// </summary>
        public void Undo()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.Undo()");

            if (this.CurrentPageEditorCli.Value == null)
            {
                return;
            }

            this.CurrentPageEditorCli.Value.Undo();

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.Undo()");
        }

        /// <summary>
        /// Only raises the confirmation command and clears nothing. The clearing is done by
        /// DeleteAllAnnotationsCore, which wipes the current page's canvas alone.
        /// </summary>
        public void DeleteAllAnnotations()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.DeleteAllAnnotations()");

            this.ShowConfirmDeleteAllAnnotationsCommand.Execute();

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.DeleteAllAnnotations()");
        }

        public void DeleteAllAnnotationsCore()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.DeleteAllAnnotationsInternal()");

            if (this.CurrentPageEditorCli.Value == null)
            {
                return;
            }

            this.CurrentPageEditorCli.Value.ClearCanvas();

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.DeleteAllAnnotationsInternal()");
        }

        public void StartSketchbook()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.StartSketchbook()");
            // Unlike most actions here, this one does not depend on a shared document.
            this.rxLibVM5.V5WBLibrary.StartSketchBook();
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.StartSketchbook()");
        }

        /// <summary>
        /// 引数のページIDと一致したページを削除する
        /// </summary>
        public void RemovePages(List<string> pageIds)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.RemovePages()");

            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            // PageNum and OnPageRemovedRx change when the editor's OnPageRemoved callback arrives,
            // not here.
            this.DocumentEditorCli.Value.RemovePages(pageIds);

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.RemovePages()");
        }

        // 座標の絶対位置を、ページを起点とした相対位置に変換・伝搬
        public void PageMouseEnter(System.Windows.Point relativeOriginalPoint)
        {
            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            if (this.CurrentPageEditorCli.Value == null)
            {
                return;
            }

            // The page location is multiplied by -1 and added to the point. For example, location
            // (100, 50) and point (130, 70) give (30, 20). Both guards are needed because the
            // offset comes from the current page.
            this.DocumentEditorCli.Value.MouseEnter(V5LiteCommon.Extensions.PointExtension.Add(
                this.CurrentPageEditorCli.Value.Location.Multiply(-1), relativeOriginalPoint));
        }

        public void PageMouseLeave(System.Windows.Point relativeOriginalPoint)
        {
            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            if (this.CurrentPageEditorCli.Value == null)
            {
                return;
            }

            // Uses the same page-relative conversion as PageMouseEnter, so enter and exit points
            // share one origin.
            this.DocumentEditorCli.Value.MouseExit(V5LiteCommon.Extensions.PointExtension.Add(
                this.CurrentPageEditorCli.Value.Location.Multiply(-1), relativeOriginalPoint));
        }

        public void PageMouseMove(System.Windows.Point relativeOriginalPoint)
        {
            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            if (this.CurrentPageEditorCli.Value == null)
            {
                return;
            }

            // Moves are converted against the current page location on every call, so a page
            // change between events shifts the origin.
            this.DocumentEditorCli.Value.MouseMove(V5LiteCommon.Extensions.PointExtension.Add(
                this.CurrentPageEditorCli.Value.Location.Multiply(-1), relativeOriginalPoint));
        }

        public void PageMouseDown(System.Windows.Point relativeOriginalPoint, libvm5wbWrapper.WhiteboardMouseModifierFlag_tag wbMouseModifier)
        {
            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            if (this.CurrentPageEditorCli.Value == null)
            {
                return;
            }

            // Modifier flags go through unchanged; only the position is converted.
            this.DocumentEditorCli.Value.MouseDown(V5LiteCommon.Extensions.PointExtension.Add(
                this.CurrentPageEditorCli.Value.Location.Multiply(-1), relativeOriginalPoint), wbMouseModifier);
        }
        /// <summary>
        /// Needs no current page, because a delta has no origin to shift; it is passed on exactly
        /// as received.
        /// </summary>
        public void PageMouseMoveDelta(System.Windows.Point originalDelta, libvm5wbWrapper.WhiteboardMouseModifierFlag_tag wbMouseModifier)
        {
            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            // マウス操作の移動量を原寸換算してWBDFCに送る(ズームしてもお絵かきサイズは変わらない)
            this.DocumentEditorCli.Value.MouseDraggedDelta(originalDelta, wbMouseModifier);
        }

        public void PageMouseUp(System.Windows.Point relativeOriginalPoint, libvm5wbWrapper.WhiteboardMouseModifierFlag_tag wbMouseModifier)
        {
            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            if (this.CurrentPageEditorCli.Value == null)
            {
                return;
            }

            // Converted the same way as PageMouseDown, so a press and its release are measured
            // from the same page origin.
            this.DocumentEditorCli.Value.MouseUp(V5LiteCommon.Extensions.PointExtension.Add(
                this.CurrentPageEditorCli.Value.Location.Multiply(-1), relativeOriginalPoint), wbMouseModifier);
        }

        /// <summary>
        /// The delta is negated and sent as a single-axis scroll-wheel point; for example, 120
        /// becomes (-120, 0). PageYOriginalDeltaChanged does the same on the Y axis.
        /// </summary>
        public void PageXOriginalDeltaChanged(double originalDelta)
        {
            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            this.DocumentEditorCli.Value.ScrollWheel(new System.Windows.Point(-originalDelta, 0));
        }

        public void PageYOriginalDeltaChanged(double originalDelta)
        {
            if (this.DocumentEditorCli.Value == null)
            {
                return;
            }

            this.DocumentEditorCli.Value.ScrollWheel(new System.Windows.Point(0, -originalDelta));
        }

        /// <summary>
        /// Only raises RequestPrintCommand; a job starts only when StartPrint is called.
        /// </summary>
        public void RequestPrint()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.RequestPrint()");
            this.RequestPrintCommand.Execute();
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.RequestPrint()");
        }

        /// <summary>
        /// Does nothing without a shared document. If a job is already running, it raises
        /// RejectPrintCommand instead of starting a second job.
        /// </summary>
        public void StartPrint(bool withBackgroundDataDownloadedCheck)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[In] WhiteboardModel.StartPrint()");

            if (this.DocumentEditorCli.Value != null)
            {
                if (this.printer != null)
                {
                    this.RejectPrintCommand.Execute();
                }
                else
                {
                    // Takes the title of the first whiteboard list entry whose DocumentID matches.
                    // It falls back to an empty string when nothing matches or the title is null.
                    string wbpdfTitle = this.rxLibVM5.WhiteboardFeature.WhiteBoardList.Where(item => item.ItemCli.DocumentID == this.DocumentEditorCli.Value.DocumentID)
                        .Select(item => item.Title).FirstOrDefault() ?? string.Empty;
                    var newPrinter = new WBPrinter(this.DocumentEditorCli.Value, wbpdfTitle);
                    // The finish handler disposes the printer and clears the field so the next
                    // StartPrint can run. It posts the result to the UI dispatcher, so
                    // FinishPrintCommand subscribers run there.
                    newPrinter.OnFinishPrint += (resultType, cancelByAppReason) =>
                    {
                        newPrinter.Dispose();
                        this.printer = null;
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                        {
                            this.FinishPrintCommand.Execute(new V5Lite.Models.WhiteboardFeature.PrintResult(resultType, cancelByAppReason));
                        }));
                    };
                    // Stored before Print, so a finish raised during Print clears it and leaves no
                    // stale job, and so CancelPrint can reach the job while it runs.
                    this.printer = newPrinter;
                    newPrinter.Print(withBackgroundDataDownloadedCheck);
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Here, "[Out] WhiteboardModel.StartPrint()");
        }
    }
}
