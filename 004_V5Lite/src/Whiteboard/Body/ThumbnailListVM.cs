/*
 * Maintains the thumbnail list for a whiteboard document. It builds the list only when the list is
 * first shown, then keeps it in step with the document editor's page-added and page-removed
 * events. A dictionary maps each page editor to its thumbnail item so removals can find and
 * dispose the right one. Set swaps in a new editor and resets that lazy state, so OnShow must run
 * before page events have any effect. Selection counting, double-click display and multi-page
 * deletion go through the two child button view models.
 */
using LogLevel = V5LiteCommon.VM5LoggingBase.Level;
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;

namespace V5Lite.Whiteboard.Body
{
    public class ThumbnailListVM : IDisposable
    {
        /// <summary>
        /// Mirrors Thumbnails, keyed by page editor; every path that adds or removes an item
        /// updates both, and ClearThumbnail empties both together.
        /// </summary>
        private Dictionary<PageEditorCli, ThumbnailImageItem> pageEditorCliDict;
        private WhiteboardModel whiteboardModel;
        private DocumentEditorCli documentEditorCli;

        /// <summary>
        /// Stays false until OnShow has filled Thumbnails for the current editor; page events that
        /// arrive while it is false are dropped, because OnShow reads the editor's full page list
        /// anyway.
        /// </summary>
        private bool prepared;

        /// <summary>
        /// サムネイル
        /// </summary>
        public ReactiveCollection<ThumbnailImageItem> Thumbnails { get; private set; }

        /// <summary>
        /// シングルページ表示時に割り当てられる
        /// </summary>
        public ReactiveProperty<int> SelectedIndex { get; set; }

        /// <summary>
        /// ページ表示ボタンのViewModel
        /// </summary>
        public ThumbnailListDisplayPageButtonVM DisplayPageButtonVM { get; private set; }

        /// <summary>
        /// ページ削除ボタンのViewModel
        /// </summary>
        public ThumbnailListDeletePageButtonVM DeletePageButtonVM { get; private set; }

        /// <summary>
        /// 現在のページ番号
        /// </summary>
        private ReadOnlyReactiveProperty<int> CurrentPageNo { get; set; }

        /// <summary>
        /// 選択しているページ番号のリスト（マルチサムネ用）
        /// </summary>
        public ReactiveProperty<int> SelectedNum { get; private set; }

        /// <summary>
        /// サムネイルが複数選択できるかどうか
        /// </summary>
        public ReactiveProperty<bool> IsMultiSelection { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ThumbnailListVM(WhiteboardModel whiteboardModel)
        {
            Logging.Instance.Log(LogLevel.TraceSystem, "[In] ThumbnailListVM.ThumbnailListVM()");

            this.whiteboardModel = whiteboardModel;

            prepared = false;

            Thumbnails = new ReactiveCollection<ThumbnailImageItem>().AddTo(Disposable);
            pageEditorCliDict = new Dictionary<PageEditorCli, ThumbnailImageItem>();

            CurrentPageNo = whiteboardModel.CurrentPageNo.ToReadOnlyReactiveProperty().AddTo(Disposable);

            // A value of -1 means no item is selected; Set and SetSelectedItem both reset to it.
            SelectedIndex = new ReactiveProperty<int>(-1, ReactivePropertyMode.Default).AddTo(Disposable);
            SelectedNum = new ReactiveProperty<int>(0, ReactivePropertyMode.Default);

            // 編集状態だけ有効
            IsMultiSelection = whiteboardModel.ToolSetting.InViewMode.Select(x => !x).ToReactiveProperty().AddTo(Disposable);


            // The child button view models receive this instance so their commands can act on the
            // thumbnail list and its selection.
            DisplayPageButtonVM = new ThumbnailListDisplayPageButtonVM(whiteboardModel, this);
            DeletePageButtonVM = new ThumbnailListDeletePageButtonVM(whiteboardModel, this);

            // Deletion starts here: the delete button raises the event, and OnDeletePages collects
            // the checked page ids.
            DeletePageButtonVM.OnDeletePagesEvent += OnDeletePages;

            Logging.Instance.Log(LogLevel.TraceSystem, "[Out] ThumbnailListVM.ThumbnailListVM()");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ThumbnailListVM()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose処理
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose処理
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            // Clear runs on both the Dispose and finalizer paths, disposing thumbnails and
            // detaching editor events, while the CompositeDisposable is disposed only on an
            // explicit Dispose.
            Clear();

            if (diposing)
            {
                Disposable.Dispose();
            }
        }


        /// <summary>
        /// EditorCliを破棄する
        /// </summary>
        public void Clear()
        {
            ClearThumbnail();
            ClearDocumentEditorCli();
        }

        /// <summary>
        /// サムネイルにチェックが入ったり削除されたりした
        /// </summary>
        public void OnSelectionChanged()
        {
            // Recounts the checked items across the whole collection on each call, so three
            // checked out of ten sets SelectedNum to 3; the view calls this after updating each
            // item's IsSelected flag.
            int num = 0;

            foreach (ThumbnailImageItem item in Thumbnails)
            {
                if (item.IsSelected)
                {
                    num++;
                }
            }

            SelectedNum.Value = num;
        }

        /// <summary>
        /// サムネイルがダブルクリックされた
        /// 
        /// ダブルクリックされたらページ表示処理（フォーカス移動はしない）
        /// </summary>
        public void OnDoubleClicked()
        {
            // Checking CanExecute first means a double-click while the display command is disabled
            // does nothing.
            if (DisplayPageButtonVM.Command.CanExecute())
            {
                DisplayPageButtonVM.Command.Execute();
            }
        }

        /// <summary>
        /// DocumentEditorCliを登録する
        /// </summary>
        /// <param name="documentEditorCli"></param>
        private void SetDocumentEditorCli(DocumentEditorCli documentEditorCli)
        {
            // Detaching from any earlier editor first stops its page events from reaching this
            // instance.
            ClearDocumentEditorCli();

            this.documentEditorCli = documentEditorCli;
            this.documentEditorCli.OnPageAdded += OnPageAdded;
            this.documentEditorCli.OnPageRemoved += OnPageRemoved;
        }

        /// <summary>
        /// DocumentEditorCliをクリアする
        /// </summary>
        private void ClearDocumentEditorCli()
        {
            if (documentEditorCli == null)
            {
                return;
            }

            documentEditorCli.OnPageAdded -= OnPageAdded;
            documentEditorCli.OnPageRemoved -= OnPageRemoved;

            documentEditorCli = null;
        }

        /// <summary>
        /// DocumentEditorCliを登録する
        /// </summary>
        /// <param name="documentEditorCli"></param>
        public void Set(DocumentEditorCli documentEditorCli)
        {
            // The old thumbnails and editor are dropped first, and prepared is reset last, so the
            // next OnShow rebuilds the list from the new editor's pages.
            Clear();

            SelectedIndex.Value = -1;

            SetDocumentEditorCli(documentEditorCli);

            prepared = false;
        }

        /// <summary>
        /// ページが追加された
        /// </summary>
        /// <param name="pageEditorCli"></param>
        private void OnPageAdded(PageEditorCli pageEditorCli)
        {
            // The work is queued to the application dispatcher, so the checks below run when it
            // executes rather than when the event fired, and by then the editor may have been
            // cleared or replaced.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(LogLevel.TraceSystem, "[In] ThumbnailListVM.OnPageAdded()");

                if (documentEditorCli == null)
                {
                    return;
                }

                if (!prepared)
                {
                    return;
                }

                // The new page's index is taken as the last position in PageEditorList, so with 6
                // pages after the add it gets index 5.
                int pageNo = documentEditorCli.PageEditorList.Count - 1;

                var vm = new SimpleWBPageVM(UseType.PageThumbnail, pageEditorCli, Constant.ThumbnailViewSize);

                var item = new ThumbnailImageItem(pageNo, pageEditorCli.ID, vm);

                Thumbnails.Add(item);

                // Dictionary.Add throws if this page editor already has an entry.
                pageEditorCliDict.Add(pageEditorCli, item);

                Logging.Instance.Log(LogLevel.TraceSystem, "[Out] ThumbnailListVM.OnPageAdded()");
            }
            ));
        }

        /// <summary>
        /// ページが削除された
        /// </summary>
        /// <param name="pageEditorClis"></param>
        private void OnPageRemoved(IList<PageEditorCli> pageEditorClis)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(LogLevel.TraceSystem, "[In] ThumbnailListVM.OnPageRemoved()");

                if (documentEditorCli == null)
                {
                    return;
                }

                if (!prepared)
                {
                    return;
                }

                foreach (var pageEditorCli in pageEditorClis)
                {
                    // Page editors with no thumbnail entry are skipped instead of throwing.
                    if (pageEditorCliDict.ContainsKey(pageEditorCli))
                    {
                        var item = pageEditorCliDict[pageEditorCli];
                        // Each item is disposed before it leaves both the collection and the
                        // dictionary.
                        item.Dispose();
                        Thumbnails.Remove(item);
                        pageEditorCliDict.Remove(pageEditorCli);
                    }
                }

                // 残っているサムネイルページ番号には削除されたページ分ギャップがあるので正常化する。
                for (int i = 0; i < Thumbnails.Count; i++)
                {
                    // For example, removing page 1 from pages 0, 1, 2, 3 leaves 0, 2, 3, which are
                    // renumbered 0, 1, 2.
                    Thumbnails[i].PageNo.Value = i;
                }

                Logging.Instance.Log(LogLevel.TraceSystem, "[Out] ThumbnailListVM.OnPageRemoved()");
            }
            ));
        }

        /// <summary>
        /// サムネイルビューが表示されたときに呼ばれる
        /// </summary>
        public void OnShow()
        {
            // Nothing is built until Set has supplied an editor.
            if (documentEditorCli == null)
            {
                return;
            }

            if (!prepared)
            {
                // 追加されたページから順に取り込んでいく
                for (int i = 0; i < documentEditorCli.PageEditorList.Count; i++)
                {
                    PageEditorCli pageEditorCli = documentEditorCli.PageEditorList[i];

                    var vm = new SimpleWBPageVM(UseType.PageThumbnail, pageEditorCli, Constant.ThumbnailViewSize);

                    var item = new ThumbnailImageItem(i, pageEditorCli.ID, vm);

                    Thumbnails.Add(item);

                    pageEditorCliDict.Add(pageEditorCli, item);
                }

                // Set turns this back to false, so the list is built once per editor rather than
                // on every show.
                prepared = true;
            }

            // 選択状態を解除しておく
            foreach (ThumbnailImageItem item in Thumbnails)
            {
                item.IsSelected = false;
            }
            
            // After all checks are cleared, the current page becomes the selected item again.
            SetSelectedItem();
        }

        /// <summary>
        ///　削除ボタンが押された
        /// </summary>
        private void OnDeletePages()
        {
            // 選択されているpageIdを集める
            var collection = new List<string>();

            // Page ids are collected in list order; when nothing is checked, an empty list is
            // still passed to RemovePages.
            foreach (ThumbnailImageItem item in Thumbnails)
            {
                if (item.IsSelected)
                {
                    collection.Add(item.PageId);
                }
            }

            // ページを削除する
            whiteboardModel.RemovePages(collection);

            // 選択をクリアしておく
            foreach (ThumbnailImageItem item in Thumbnails)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// 現在のページを選択状態にする
        /// </summary>
        private void SetSelectedItem()
        {
            // The index is set to -1 first and to the current page on a later dispatcher pass, so
            // the property changes even when the page index equals the old value, which
            // ReactivePropertyMode.Default would otherwise suppress.
            SelectedIndex.Value = -1;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SelectedIndex.Value = CurrentPageNo.Value;
            }));
        }

        /// <summary>
        /// サムネイルをクリアする
        /// </summary>
        private void ClearThumbnail()
        {
            // Items are disposed before the collection is emptied, and the dictionary is cleared
            // with it so the two stay matched.
            foreach (var thumbnail in Thumbnails)
            {
                thumbnail.Dispose();
            }

            Thumbnails.Clear();
            pageEditorCliDict.Clear();
        }
    }
}
