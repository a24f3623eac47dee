/*
 * Keeps a whiteboard document's page view models in step with the model and exposes the shown
 * page, tool and popup state to the view. When the model publishes a non-null document editor, one
 * WBPageVM is built per page editor and filed both by position (pageVMs) and by editor
 * (pageEditorCliDict); a null editor tears all of them down. Page add and remove events append or
 * dispose entries and renumber the rest, and a change of current page editor (handled on the
 * dispatcher) swaps CurrentPageVM, pushes the current fit ratio and rebinds the annotation count.
 * Child VMs share the same model, WBViewHelper and ThumbnailListVM, and subscriptions are
 * collected in Disposable.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Windows.Input;

namespace V5Lite.Whiteboard.Body
{

    using libvm5wbWrapper;
    using System.Collections.Generic;
    using System.Reactive.Linq;

    /// <summary>
    /// WB本体のView Model
    /// </summary>
    public class WBDocumentVM : IDisposable
    {
        #region Member

        /// <summary>
        /// 空白表示のページVM
        /// </summary>
        private static readonly EmptyWBPageVM EmptyWBPageVM = new EmptyWBPageVM();

        /// <summary>
        /// WBの描画、座標変換
        /// </summary>
        private WBViewHelper wbViewHelper;

        /// <summary>
        /// サムネイルリストのVM
        /// </summary>
        private ThumbnailListVM thumbnailListVM;

        /// <summary>
        /// WBのモデル
        /// </summary>
        private WhiteboardModel whiteboardModel;

        /// <summary>
        /// ドキュメントEditor
        /// </summary>
        private DocumentEditorCli documentEditorCli;

        /// <summary>
        /// Pageを何枚目に表示しているか
        /// </summary>
        private List<WBPageVM> pageVMs;

        /// <summary>
        /// PageEditorクラスをKeyにして、WBPageVMクラスを取る辞書
        /// </summary>
        private Dictionary<PageEditorCli, WBPageVM> pageEditorCliDict;

        /// <summary>
        /// ローカルユーザがPublisher/Listenerどちらであっても. IStartWBSharingは取得時点の値を取得するので参照しない
        /// </summary>
        private bool isPublisher;

        /// <summary>
        /// 旧Meeting版に対してWB共有が行われているか
        /// </summary>
        private bool isSharingWithLegacy;

        #endregion

        #region Binding Property

        /// <summary>
        /// イベントキャプチャのVM
        /// </summary>
        public EventCaptureVM EventCaptureVM { get; private set; }

        /// <summary>
        /// 通知のVM
        /// </summary>
        public WBNotificationVM WBNotificationVM { get; private set; }

        /// <summary>
        /// 通常モードツールバーのVM
        /// </summary>
        public ViewModeToolBarVM ViewModeToolBarVM { get; private set; }

        /// <summary>
        /// 編集モードのツールバーのVM
        /// </summary>
        public EditModeToolBarVM EditModeToolBarVM { get; private set; }

        /// <summary>
        /// 共有中かどうか
        /// </summary>
        public ReactiveProperty<bool> IsSharingWB { get; private set; }

        /// <summary>
        /// 現在表示中のページのVM
        /// </summary>
        public ReactiveProperty<INormalWBPageVM> CurrentPageVM { get; private set; }

        /// <summary>
        /// ツールバー上のポップアップONかどうか（ページ管理含む）
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsPopupOpenEventually { get; private set; }

        /// <summary>
        /// WB用tool
        /// </summary>
        public ReadOnlyReactiveProperty<WhiteboardToolType_tag> CurrentTool { get; private set; }

        /// <summary>
        /// 、Canvas上に表示している注釈の数
        /// </summary>
        public ReactiveProperty<int> AnnotationCountInCurrentPageCanvas { get; private set; }

        /// <summary>
        /// AnnotationCountInCurrentPageと同等
        /// </summary>
        public ReadOnlyReactiveProperty<int> AnnotationCountInCurrentPageCanvasInternal { get; set; }

        /// <summary>
        /// CFS再接続中かどうか
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsCFSReconnecting { get; private set; }

        #endregion

        /// <summary>
        /// WB共有開始/停止時
        /// </summary>
        public event Action OnStartSharingWithLegacy;
        /// <summary>
        /// Raised only from OnStopShareDocument, and only when the local user was publisher and the
        /// start event had been raised, so the two events come in pairs.
        /// </summary>
        public event Action OnStopSharingWithLegacy;

        #region Property

        /// <summary>
        /// ローカルユーザがPublisherか
        /// </summary>
        private bool IsPublisher { get { return isPublisher; } set { isPublisher = value; } }

        /// <summary>
        /// 旧Meeting版に対してWB共有が行われているか
        /// </summary>
        private bool IsSharingWithLegacy { get { return isSharingWithLegacy; } set { isSharingWithLegacy = value; } }

        /// <summary>
        /// Disposable
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="whiteboardModel"></param>
        public WBDocumentVM(WhiteboardModel whiteboardModel)
        {
            Logging.Instance.Log(Logging.Level.Trace, "[In] WBDocumentVM.WBDocumentVM()");

            this.whiteboardModel = whiteboardModel;

            // Stays null until the model emits a non-null editor; PrepareAllPage returns early
            // while it is null.
            documentEditorCli = null;

            // pageVMs holds page order and pageEditorCliDict maps editors to the same objects;
            // every add, remove and clear below updates both, and they must stay in step.
            pageVMs = new List<WBPageVM>();
            pageEditorCliDict = new Dictionary<PageEditorCli, WBPageVM>();

            // AddTo ties each property to Disposable, so Dispose(true) releases them together.
            IsSharingWB = new ReactiveProperty<bool>(false).AddTo(Disposable);
            CurrentPageVM = new ReactiveProperty<INormalWBPageVM>().AddTo(Disposable);
            AnnotationCountInCurrentPageCanvas = new ReactiveProperty<int>(0).AddTo(Disposable);

            // Built before the VMs that take it as an argument; it also receives this document VM.
            wbViewHelper = new WBViewHelper(this.whiteboardModel, this);
            // Shared by both toolbars; it is filled in OnStartShareDocument, cleared in
            // OnStopShareDocument and disposed separately in Dispose.
            thumbnailListVM = new ThumbnailListVM(this.whiteboardModel);

            EventCaptureVM = new EventCaptureVM(this.whiteboardModel, wbViewHelper);
            WBNotificationVM = new WBNotificationVM(this.whiteboardModel);
            ViewModeToolBarVM = new ViewModeToolBarVM(this.whiteboardModel, thumbnailListVM, this, wbViewHelper);
            EditModeToolBarVM = new EditModeToolBarVM(this.whiteboardModel, thumbnailListVM, this);
            // True while any of the three popups is open, e.g. page location false, thumbnail list
            // true, colour false gives true. CombineLatest emits only after each source has
            // produced a value.
            IsPopupOpenEventually =
                Observable.CombineLatest<bool, bool, bool, bool>(
                        ViewModeToolBarVM.PageLocButtonVM.IsOn,
                        EditModeToolBarVM.ThumbnailListButtonVM.IsOn,
                        EditModeToolBarVM.ColorSelectVM.IsOpen,
                        (a, b, c) => a | b | c)
                    .ToReadOnlyReactiveProperty()
                    .AddTo(Disposable);
            CurrentTool = whiteboardModel.ToolSetting.CurrentTool.ToReadOnlyReactiveProperty().AddTo(Disposable);

            // The same stream is split by null: each non-null editor runs OnStartShareDocument,
            // each null runs OnStopShareDocument.
            whiteboardModel.DocumentEditorCli.Where(x => x != null).Subscribe(OnStartShareDocument).AddTo(Disposable);
            whiteboardModel.DocumentEditorCli.Where(x => x == null).Subscribe(_ => OnStopShareDocument()).AddTo(Disposable);
            // Page changes are moved to the UI dispatcher because they set CurrentPageVM; the
            // other subscriptions run on whatever thread the model emits on.
            whiteboardModel.CurrentPageEditorCli.Where(x => x != null).ObserveOnDispatcher().Subscribe(OnChangePage).AddTo(Disposable);
            // Added pages arrive one editor at a time, removed pages as a list.
            whiteboardModel.OnPageAddedRx.Where(x => x != null).Subscribe(OnPageAdded).AddTo(Disposable);
            whiteboardModel.OnPageRemovedRx.Where(x => x != null).Subscribe(OnPageRemoved).AddTo(Disposable);

            // Forwards each change of the fit ratio to the page on display, so zoom follows window
            // size.
            wbViewHelper.Coordinate.RatioOfUniformFitSizeToOriginalSize
                .Subscribe((double ratio) =>
                {
                    // CurrentPageVM is null after a document starts until the first page change,
                    // and after it stops.
                    if (CurrentPageVM.Value == null) { return; }
                    CurrentPageVM.Value.ChangeRatioOfUniformFitSizeToOriginalSize(ratio);
                })
                .AddTo(Disposable);

            // This is the model's own property; adding it to Disposable means disposing this VM
            // disposes it as well.
            IsCFSReconnecting = this.whiteboardModel.IsCFSReconnecting.AddTo(Disposable);

            Logging.Instance.Log(Logging.Level.Trace, "[Out] WBDocumentVM.WBDocumentVM()");
        }

        /// <summary>
        /// デストラクタ.
        /// </summary>
        ~WBDocumentVM()
        {
            // Passes false, so only the annotation count binding is released and the managed
            // members are left alone.
            Dispose(false);
        }

        /// <summary>
        /// リソース解放.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// リソース解放.
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            // Runs whatever the disposing flag is, before the managed members are released.
            ClearAnnotationCountInCurrentPageCanvasInternal();

            if (diposing)
            {
                // Not part of Disposable, so it is disposed by hand here.
                if (thumbnailListVM != null)
                {
                    thumbnailListVM.Dispose();
                }

                // マネージドリソース解放
                Disposable.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// キー入力
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool KeyDown(Key key)
        {
            // ページ番号移動ポップアップが開いているときは何もしない
            if (this.ViewModeToolBarVM.PageLocButtonVM.IsOn.Value) { return false; }

            // サムネイル一覧ポップアップが開いているときは何もしない
            if (this.EditModeToolBarVM.ThumbnailListButtonVM.IsOn.Value) { return false; }

            // Reached only when neither the page location nor the thumbnail popup is open; the
            // colour popup is not checked, so keys still reach EventCaptureVM while it is open.
            this.EventCaptureVM.KeyDown(key);

            // True tells the caller the key was passed on; false means a popup blocked it.
            return true;
        }

        #region Model Handling Methods

        /// <summary>
        /// Documentのロード完了時
        /// </summary>
        /// <param name="documentEditorCli"></param>
        private void OnStartShareDocument(DocumentEditorCli documentEditorCli)
        {
            Logging.Instance.Log(Logging.Level.Trace, "[In] WBDocumentVM.OnStartShareDocument()");
            Logging.Instance.Log(Logging.Level.Trace, "WBDocumentVM#OnStartShareDocument documentEditorCli.PageEditorList.Count : {0}", documentEditorCli.PageEditorList.Count);

            // Stored before PrepareAllPage, which reads this field rather than the argument.
            this.documentEditorCli = documentEditorCli;

            // Pageページング情報をクリア
            pageVMs.Clear();
            // Both collections are emptied before the rebuild so no entry from an earlier document
            // remains.
            pageEditorCliDict.Clear();

            // Nothing is shown until the model reports a current page editor and OnChangePage
            // picks it up.
            CurrentPageVM.Value = null;

            // Page i in the editor list gets number i.
            PrepareAllPage();

            thumbnailListVM.Set(documentEditorCli);

            IsSharingWB.Value = true;
            // IStartWBSharing is read once here and held until OnStopShareDocument, so later
            // changes to it do not affect the stop path.
            IsPublisher = whiteboardModel.IStartWBSharing.Value;
            if (IsPublisher)
            {
                // Set for every publisher start, right before the start event, so the stop path
                // knows the event was raised.
                IsSharingWithLegacy = true;
                OnStartSharingWithLegacy?.Invoke();
            }

            Logging.Instance.Log(Logging.Level.Trace, "[Out] WBDocumentVM.OnStartShareDocument()");
        }

        /// <summary>
        /// Documentのアンロード時
        /// </summary>
        private void OnStopShareDocument()
        {
            Logging.Instance.Log(Logging.Level.Trace, "[In] WBDocumentVM.OnStopShareDocument()");

            // Both flags are needed so the stop event fires only after a matching start event.
            if (IsPublisher && IsSharingWithLegacy)
            {
                OnStopSharingWithLegacy?.Invoke();
                IsSharingWithLegacy = false;
            }
            // Reset before IsSharingWB turns false so a following start reads the publisher flag
            // afresh.
            IsPublisher = false;

            IsSharingWB.Value = false;

            // 座標変換クリア
            wbViewHelper.Clear();

            // CurrentPageVM初期化
            CurrentPageVM.Value = null;

            // DocEditor参照解除
            ClearAllPage();

            // サムネイル表示更新
            thumbnailListVM.Clear();

            // Cleared last, after every page VM that used it has been disposed.
            documentEditorCli = null;

            Logging.Instance.Log(Logging.Level.Trace, "[Out] WBDocumentVM.OnStopShareDocument()");
        }

        /// <summary>
        /// ページ追加時
        /// </summary>
        /// <param name="pageEditorCli"></param>
        private void OnPageAdded(PageEditorCli pageEditorCli)
        {
            Logging.Instance.Log(Logging.Level.Trace, "[In] WBDocumentVM.OnPageAdded()");

            // The new page is always appended and numbered after the existing ones, e.g. with
            // pages 0 to 2 it gets 3.
            int insertPageNo = pageVMs.Count;
            var wbDocument = new WBPageVM(UseType.NormalPage, insertPageNo, pageEditorCli, wbViewHelper, whiteboardModel);
            pageVMs.Add(wbDocument);
            // Dictionary.Add throws if the same editor is already registered.
            pageEditorCliDict.Add(pageEditorCli, wbDocument);

            Logging.Instance.Log(Logging.Level.Trace, "[Out] WBDocumentVM.OnPageAdded()");
        }

        /// <summary>
        /// ページ削除時
        /// </summary>
        /// <param name="pageEditorClis"></param>
        private void OnPageRemoved(IList<PageEditorCli> pageEditorClis)
        {
            Logging.Instance.Log(Logging.Level.Trace, "[In] WBDocumentVM.OnPageRemoved()");

            // PageVMの整理
            foreach (var pageEditorCli in pageEditorClis)
            {
                // Editors that were never registered are skipped.
                if (pageEditorCliDict.ContainsKey(pageEditorCli))
                {
                    var pageVM = pageEditorCliDict[pageEditorCli];

                    // 表示中の場合は空白ページを表示するように変更
                    if (CurrentPageVM.Value == pageVM)
                    {
                        // 前ページ情報をmodelの方を破棄する前に退避しておく
                        EmptyWBPageVM.SetLegacyCaptureSetting(CurrentPageVM.Value);

                        // The removed page was on display, so the static EmptyWBPageVM takes its
                        // place after copying its legacy capture settings; that one instance is
                        // shared by every WBDocumentVM.
                        CurrentPageVM.Value = EmptyWBPageVM;
                    }

                    // Disposed before being dropped from both collections.
                    pageVM.Dispose();
                    pageVMs.Remove(pageVM);
                    pageEditorCliDict.Remove(pageEditorCli);
                }
            }

            // ページ番号振り直し
            for (int i = 0; i < pageVMs.Count; i++)
            {
                // Renumbers by position, e.g. removing page 1 of 0 to 3 leaves the remaining pages
                // numbered 0, 1 and 2.
                pageVMs[i].No.Value = i;
            }

            Logging.Instance.Log(Logging.Level.Trace, "[Out] WBDocumentVM.OnPageRemoved()");
        }

        /// <summary>
        /// ページ変更時
        /// </summary>
        /// <param name="pageEditorCli"></param>
        private void OnChangePage(PageEditorCli pageEditorCli)
        {
            Logging.Instance.Log(Logging.Level.Trace, "[In] WBDocumentVM.OnChangePage()");
            Logging.Instance.Log(Logging.Level.Trace, "WBDocumentVM#OnChangePage() pageEditorCli.ID : {0}", pageEditorCli.ID);
            Logging.Instance.Log(Logging.Level.Trace, "WBDocumentVM#OnChangePage() registered count : {0}", pageEditorCliDict.Count);

            // Unknown editors are ignored and the current page stays as it is.
            if (pageEditorCliDict.ContainsKey(pageEditorCli))
            {
                Logging.Instance.Log(Logging.Level.Trace, "WBDocumentVM#OnChangePage ID:{0}, Size:{1}", pageEditorCli.ID, pageEditorCli.Size);
                CurrentPageVM.Value = pageEditorCliDict[pageEditorCli];
                // Applies the current ratio at once, since the ratio subscription only fires on
                // later changes.
                CurrentPageVM.Value.ChangeRatioOfUniformFitSizeToOriginalSize(wbViewHelper.Coordinate.RatioOfUniformFitSizeToOriginalSize.Value);
                // Rebinds the annotation count to the newly shown page's canvas.
                PrepareAnnotationCountInCurrentPageCanvasInternal();
            }
            Logging.Instance.Log(Logging.Level.Trace, "[Out] WBDocumentVM.OnChangePage()");
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// すべてのWBPageを破棄する
        /// </summary>
        private void ClearAllPage()
        {
            // The dictionary is emptied first, then each VM is disposed and the list cleared.
            pageEditorCliDict.Clear();
            foreach (var vm in this.pageVMs)
            {
                vm.Dispose();
            }

            this.pageVMs.Clear();
        }

        /// <summary>
        /// 全Page参照を作成
        /// </summary>
        private void PrepareAllPage()
        {
            // Returns when no document is loaded, leaving both collections empty.
            if (documentEditorCli == null) { return; }

            var pageEditorClis = documentEditorCli.PageEditorList;

            for (int i = 0; i < pageEditorClis.Count; i++)
            {
                var wbDocument = new WBPageVM(UseType.NormalPage, i, pageEditorClis[i], wbViewHelper, whiteboardModel);
                pageVMs.Add(wbDocument);
                pageEditorCliDict.Add(pageEditorClis[i], wbDocument);
            }
        }

        /// <summary>
        /// 購読を解除する
        /// </summary>
        private void ClearAnnotationCountInCurrentPageCanvasInternal()
        {
            // The null check lets this run when nothing has been bound yet, e.g. from Dispose
            // before any page change.
            if (AnnotationCountInCurrentPageCanvasInternal != null)
            {
                AnnotationCountInCurrentPageCanvasInternal.Dispose();
                AnnotationCountInCurrentPageCanvasInternal = null;
            }
        }

        /// <summary>
        /// 購読を開始して、値をセットする
        /// </summary>
        private void PrepareAnnotationCountInCurrentPageCanvasInternal()
        {
            ClearAnnotationCountInCurrentPageCanvasInternal();

            // CurrentPageVM.Value here is a WBPageVM just taken from the dictionary in
            // OnChangePage.
            AnnotationCountInCurrentPageCanvasInternal = CurrentPageVM.Value.CanvasVM.CanvasAnnotationCount.ToReadOnlyReactiveProperty();
            // Copies each count into the public AnnotationCountInCurrentPageCanvas, so bindings
            // stay on one property while its source changes per page.
            AnnotationCountInCurrentPageCanvasInternal.Subscribe(x => AnnotationCountInCurrentPageCanvas.Value = x);
        }

        #endregion
    }
}
