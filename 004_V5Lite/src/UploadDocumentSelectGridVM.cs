/*
 * Backs the dialog that lists cold documents, filters them, previews the selected one and passes
 * it on to be opened or shared. Showing the hot list (IsShowHotList becoming true) asks
 * rxLibVM5.V5WBLibrary for the list. The success event is marshalled to the UI dispatcher, where
 * ColdDocumets and the preview cache pageDict are rebuilt. Selecting a row requests its thumbnail
 * once. The thumbnail callback caches a SimpleWBPageVM in pageDict and shows it through
 * CurrentPreview when that row is still selected. Filtering applies a predicate to the
 * collection's default view, using the applied search text and the ALL / MY_FILE choice. The open
 * and share commands send the selected row's DocumentID to the library.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Data;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Linq;
using libvm5wbWrapper;
using V5Lite.Whiteboard;
using V5LiteCommon;
using V5LiteCommon.Properties;
using V5Lite.Whiteboard.Body;
using System.Reactive.Disposables;
using System.ComponentModel;
using V5Lite.Models;

namespace V5Lite
{
    public class UploadDocumentSelectGridVM : IDisposable
    {
        /// <summary>
        /// ALL is 0 and MY_FILE is 1. The predicate only tests equality with MY_FILE, so any other
        /// value shows documents of every owner.
        /// </summary>
        [Flags]
        private enum FilteringTypes
        {
            ALL,
            MY_FILE
        }

        #region private

        private RXLibVM5 rxLibVM5;
        /// <summary>
        /// Preview pages keyed by library item, added only from thumbnail success callbacks and
        /// disposed and emptied whenever the list is rebuilt.
        /// </summary>
        private Dictionary<ColdDocumentItemCli, SimpleWBPageVM> pageDict;

        #endregion

        #region public プロパティ

        public ReactiveCollection<ColdDocumetListItem> ColdDocumets { get; private set; }
        public ReactiveProperty<ICollectionView> FilteredColdDocuments { get; private set; }
        public ReactiveProperty<ColdDocumetListItem> SelectedItem { get; private set; }
        public ReactiveProperty<bool> IsAddSelectedDocumentButtonEnabled { get; private set; }

        public ReactiveCommand SearchButtonCommand { get; private set; }
        public ReactiveCommand RemoveSearchTextButtonCommand { get; private set; }
        public ReactiveCommand SearchPulldownButtonCommand { get; private set; }
        public ReactiveCommand AddSelectedDocumentButtonCommand { get; private set; }
        public ReactiveCommand AllButtonCommand { get; private set; }
        public ReactiveCommand MyFileButtonCommand { get; private set; }
        public ReactiveProperty<bool> IsAllButtonChecked { get; private set; }

        public ReactiveProperty<bool> IsMyFileButtonChecked { get; private set; }

        public ReactiveCommand CloseButtonCommand { get; private set; }
        public ReactiveProperty<string> AddSelectedDocumentButtonStyleName { get; private set; }

        #endregion


        #region 検索名

        public ReactiveProperty<string> SearchName { get; private set; }
        /// <summary>
        /// The text the filter actually uses. SearchName follows the text box, and only
        /// ApplySearchName copies it here, so typing alone does not refilter the list.
        /// </summary>
        private ReactiveProperty<string> SearchNameForFiltering { get; set; }

        private ReactiveProperty<FilteringTypes> SelectedFilteringType { get; set; }

        #endregion

        #region プレビュー関係

        public ReactiveProperty<bool> PreviewIsVisible { get; private set; }
        public ReactiveProperty<SimpleWBPageVM> CurrentPreview { get; private set; }

        #endregion


        /// <summary>
        /// One row of the list, wrapping the library item. ThumbnailRequested keeps GetThumbnail
        /// from being called more than once for the same row.
        /// </summary>
        public class ColdDocumetListItem
        {
            public string Title { get; private set; }
            public string Owner { get; private set; }
            public string UpdateTime { get; private set; }

            public bool IsOwner { get; private set; }

            public ColdDocumentItemCli ItemCli { get; private set; }

            public bool ThumbnailRequested { get; set; }

            public ColdDocumetListItem(string title, string owner, string updateTime, bool isOwner, ColdDocumentItemCli itemCli)
            {
                this.Title = title;
                this.Owner = owner;
                this.UpdateTime = updateTime;
                this.IsOwner = isOwner;
                this.ItemCli = itemCli;
                this.ThumbnailRequested = false;
            }
        }

        #region IDisposable の実装

        /// <summary>
        /// Collects the reactive properties created below, and Dispose(true) disposes them all at
        /// once.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public UploadDocumentSelectGridVM(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[In] UploadDocumentSelectGridVM");

            this.rxLibVM5 = rxLibVM5;
            this.pageDict = new Dictionary<ColdDocumentItemCli, SimpleWBPageVM>();

            // The add button starts gray and disabled, because nothing is selected yet.
            AddSelectedDocumentButtonStyleName = new ReactiveProperty<string>("GrayButton", Reactive.Bindings.ReactivePropertyMode.Default)
                .AddTo(Disposable);
            IsAddSelectedDocumentButtonEnabled = new ReactiveProperty<bool>(false, Reactive.Bindings.ReactivePropertyMode.Default)
                .AddTo(Disposable);

            ColdDocumets = new ReactiveCollection<ColdDocumetListItem>()
                .AddTo(Disposable);
          
            // Wraps the WPF default view of ColdDocumets. The filter set on it in
            // FilterColdDocuments applies to every binding that uses that same default view.
            FilteredColdDocuments = new ReactiveProperty<ICollectionView>(CollectionViewSource.GetDefaultView(ColdDocumets), Reactive.Bindings.ReactivePropertyMode.Default)
                .AddTo(Disposable);

            CurrentPreview = new ReactiveProperty<SimpleWBPageVM>()
                .AddTo(Disposable);
            SelectedItem = new ReactiveProperty<ColdDocumetListItem>()
                .AddTo(Disposable);
            // On a non-null selection, the add button is enabled and the thumbnail is requested
            // the first time. The preview is then taken from pageDict, or set to null if the
            // thumbnail has not arrived yet. In that case the thumbnail success handler fills
            // CurrentPreview later, provided this row is still selected.
            SelectedItem.Where(x => x != null).
                Subscribe(x =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "UploadDocumentSelectGridVM {0} selected.", x.Title);
                    AddSelectedDocumentButtonStyleName.Value = "BlueButton";
                    IsAddSelectedDocumentButtonEnabled.Value = true;

                    if (x.ThumbnailRequested == false)
                    {
                        x.ItemCli.GetThumbnail();
                        x.ThumbnailRequested = true;
                    }

                    var page = default(SimpleWBPageVM);
                    if (pageDict.ContainsKey(x.ItemCli))
                    {
                        page = pageDict[x.ItemCli];
                    }
                    CurrentPreview.Value = page;
                });

            // Clearing the selection turns the add button gray and disables it again.
            // CurrentPreview keeps its value, but PreviewIsVisible below turns false.
            SelectedItem.Where(x => x==null).
                Subscribe(x =>
                {
                    AddSelectedDocumentButtonStyleName.Value = "GrayButton";
                    IsAddSelectedDocumentButtonEnabled.Value = false;
                });

            // The preview is visible exactly while a row is selected, and starts as false.
            PreviewIsVisible = SelectedItem.Select(x => x != null)
                .ToReactiveProperty(false)
                .AddTo(Disposable);

            SelectedFilteringType = new ReactiveProperty<FilteringTypes>(FilteringTypes.ALL, Reactive.Bindings.ReactivePropertyMode.Default)
                .AddTo(Disposable);

            SearchName = new ReactiveProperty<string>(string.Empty, Reactive.Bindings.ReactivePropertyMode.Default)
                .AddTo(Disposable);

            SearchNameForFiltering = new ReactiveProperty<string>(string.Empty, Reactive.Bindings.ReactivePropertyMode.Default)
                .AddTo(Disposable);


            // Reuses the shared command from WhiteboardFeature rather than creating one here, so
            // clicking add runs whatever that feature subscribed to it.
            AddSelectedDocumentButtonCommand = rxLibVM5.WhiteboardFeature.ColdListAddDocumentRequestCommand;

            SearchButtonCommand = new ReactiveCommand();
            SearchButtonCommand.Subscribe(_ =>
            {
                ApplySearchName();
            });

            RemoveSearchTextButtonCommand = new ReactiveCommand();
            // Empties the text and then runs the search, so the title condition is dropped and
            // only the ALL / MY_FILE choice still filters the list.
            RemoveSearchTextButtonCommand.Subscribe(_ =>
            {
                SearchName.Value = string.Empty;
                SearchButtonCommand.Execute();
            });

            SearchPulldownButtonCommand = new ReactiveCommand();
            SearchPulldownButtonCommand.Subscribe(_ =>
            {
            });

            // Both start as true, but Default mode replays the current value on subscribe. The
            // first subscription below therefore fires at once and sets IsMyFileButtonChecked to
            // false, leaving ALL checked and MY FILE unchecked.
            IsAllButtonChecked = new ReactiveProperty<bool>(true, Reactive.Bindings.ReactivePropertyMode.Default)
                .AddTo(Disposable);
            IsMyFileButtonChecked = new ReactiveProperty<bool>(true, Reactive.Bindings.ReactivePropertyMode.Default)
                .AddTo(Disposable);

            // Keeps the two buttons mutually exclusive: setting one to true clears the other.
            // Setting one to false does not check the other.
            IsAllButtonChecked.Where(x => x == true)
                .Subscribe(x =>
                {
                    IsMyFileButtonChecked.Value = false;
                });
            IsMyFileButtonChecked.Where(x => x == true)
                .Subscribe(x =>
                {
                    IsAllButtonChecked.Value = false;
                });


            CloseButtonCommand = new ReactiveCommand();
            CloseButtonCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "  UploadDocumentSelectGridVM CloseButtonCommand.Subscribe");
                // Closing only lowers IsShowHotList. Raising it again later triggers a fresh list
                // request through the subscription below.
                rxLibVM5.WhiteboardFeature.IsShowHotList.Value = false;
            });

            AllButtonCommand = new ReactiveCommand();
            AllButtonCommand.Subscribe(_ =>
            {
                ApplyFilteringType(FilteringTypes.ALL);
            });

            MyFileButtonCommand = new ReactiveCommand();
            MyFileButtonCommand.Subscribe(_ =>
            {
                ApplyFilteringType(FilteringTypes.MY_FILE);
            });


            // ダイアログ表示直後は、下記のコールドリスト更新が間に合わないので
            // コールド編集画面表示をトリガーとしたコールドリストの更新を行う
            // 更新をしないとコールド編集画面の表示が正しくない
            this.rxLibVM5.V5WBLibrary.OnColdDocumentListUpdateSuccess += OnColdDocumentListUpdateSuccess;
            this.rxLibVM5.V5WBLibrary.OnColdDocumentListUpdateFailed += OnColdDocumentListUpdateFailed;
            // Each time IsShowHotList becomes true, a new list is requested. The result comes back
            // through the two events subscribed just above.
            this.rxLibVM5.WhiteboardFeature.IsShowHotList
                .Where(x => (x == true))
                .Subscribe(x =>
                {
                    rxLibVM5.V5WBLibrary.UpdateColdDocumentList();
                });

            // Precondition: a row must be selected, because SelectedItem.Value is dereferenced
            // directly to read the DocumentID.
            this.rxLibVM5.WhiteboardFeature.AddColdListToHotListRequestCommand
                .Subscribe(_ =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "  UploadDocumentSelectGridVM AddColdListToHotListRequestCommand");
                    Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[Call] rxLibVM5.V5WBLibrary.OpenDocumentRequest {0}", SelectedItem.Value.ItemCli.DocumentID);
                    rxLibVM5.V5WBLibrary.OpenDocumentRequest(SelectedItem.Value.ItemCli.DocumentID);
                    Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[Return] rxLibVM5.V5WBLibrary.OpenDocumentRequest");
                });
            // The same selection precondition holds here. The selected DocumentID is passed to the
            // library's share request.
            this.rxLibVM5.WhiteboardFeature.WhiteboardShareRequestWithColdListCommand
                .Subscribe(_ =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "  UploadDocumentSelectGridVM WhiteboardShareRequestWithColdListCommand");
                    Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[Call] rxLibVM5.V5WBLibrary.StartShareDocumentRequest {0}", SelectedItem.Value.ItemCli.DocumentID);
                    rxLibVM5.V5WBLibrary.StartShareDocumentRequest(SelectedItem.Value.ItemCli.DocumentID);
                    Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[Return] rxLibVM5.V5WBLibrary.StartShareDocumentRequest");
                });
            Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[Out] UploadDocumentSelectGridVM");
        }

        private void ApplySearchName()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "UploadDocumentSelectGridVM#ApplySearchName : {0}", SearchName.Value);
            // Commits the typed text as the applied filter before the view is re-evaluated.
            SearchNameForFiltering.Value = SearchName.Value;

            FilterColdDocuments();
        }

        private void ApplyFilteringType(FilteringTypes filteringType)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "UploadDocumentSelectGridVM#ApplyFilteringType({0})", filteringType);
            SelectedFilteringType.Value = filteringType;
            FilterColdDocuments();
        }

        private void FilterColdDocuments()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "UploadDocumentSelectGridVM#FilterColdDocuments() Name : {0}, Type : {1}", SearchNameForFiltering.Value, SelectedFilteringType.Value);

            // The same predicate is reassigned on every call. Refresh makes the view run it again
            // over every row, so it picks up the current search text and filtering type.
            Predicate<Object> filter = ColdDocumentsFilteringPredicate;
            FilteredColdDocuments.Value.Filter = filter;
            FilteredColdDocuments.Value.Refresh();
        }

        private bool ColdDocumentsFilteringPredicate(Object item)
        {
            // Items that are not rows of this list are always hidden.
            var documentItem = item as ColdDocumetListItem;
            if (documentItem == null)
            {
                return false;
            }

            var ret = true;
            // Both conditions must hold. For example, with MY_FILE and the text "plan", an owned
            // row titled "Q3 plan" is shown, an unowned one is hidden, and an owned row titled "Q3
            // Plan" is hidden too, because IndexOf(string) is case-sensitive.
            if (SelectedFilteringType.Value == FilteringTypes.MY_FILE)
            {
                ret = documentItem.IsOwner;
            }
            if (string.IsNullOrEmpty(SearchNameForFiltering.Value) == false)
            {
                ret &= documentItem.Title.IndexOf(SearchNameForFiltering.Value) > -1;
            }
            return ret;
        }

        /// <summary>
        /// Dispose(false) releases nothing, so the finalizer has no effect beyond the call.
        /// </summary>
        ~UploadDocumentSelectGridVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only an explicit Dispose releases the collected properties. Disposing a
        /// CompositeDisposable a second time does nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing == true)
            {
                this.Disposable.Dispose();
            }
        }


        /// <summary>
        /// The library raises this callback, and the work is queued with BeginInvoke on the UI
        /// dispatcher, so the bound ColdDocumets and pageDict are only changed on the UI thread.
        /// </summary>
        void OnColdDocumentListUpdateSuccess(ColdDocumentItemListCli itemList)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[In] OnColdDocumentListUpdateSuccess()");

                // Old rows are dropped and their cached preview pages are disposed before the new
                // list is added, so a preview from the previous list is not reused.
                if (this.ColdDocumets.Count > 0)
                {
                    this.ColdDocumets.Clear();
                    foreach (var item in this.pageDict.Values)
                    {
                        item.Dispose();
                    }
                    this.pageDict.Clear();
                }

                foreach (var itemCli in itemList)
                {
                    // The handler captures this itemCli and runs on the UI dispatcher. The
                    // ContainsKey check keeps a repeated callback for the same item from adding a
                    // second page.
                    itemCli.OnGetThumbnailSuccess += (editor) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (pageDict.ContainsKey(itemCli) == false)
                            {
                                pageDict.Add(itemCli, new SimpleWBPageVM(UseType.ColdPreview, editor, Constant.ColdDocumentPreviewViewSize));
                                // Shows the new preview at once only if the user is still on this
                                // item. Otherwise it is picked up from pageDict the next time the
                                // row is selected.
                                if (SelectedItem.Value != null && SelectedItem.Value.ItemCli == itemCli)
                                {
                                    CurrentPreview.Value = pageDict[itemCli];
                                }
                            }
                            Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "  UploadDocumentSelectWindowVM OnGetThumbnailSuccess");
                        }));
                    };
                    itemCli.OnGetThumbnailFailed += () =>
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "  UploadDocumentSelectWindowVM OnGetThumbnailFailed");
                    };

                    // The timestamp is converted through UnixTimeHelperStatic and formatted with
                    // the pattern yyyy.MM.dd, so the row shows only the day.
                    var itemVM = new ColdDocumetListItem(
                        itemCli.Title,
                        itemCli.Owner,
                        UnixTimeHelperStatic.FromUnixTime((long)itemCli.Timestamp).ToString("yyyy.MM.dd"),
                        itemCli.IsOwner,
                        itemCli);

                    Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "ColdDocument Title:{0}, Owner:{1}, IsOwner:{2}", itemCli.Title, itemCli.Owner, itemCli.IsOwner);

                    this.ColdDocumets.Add(itemVM);
                }
                Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[Out] OnColdDocumentListUpdateSuccess()");
            }));

        }

        /// <summary>
        /// A failed update is only logged. The current rows and previews stay as they were.
        /// </summary>
        void OnColdDocumentListUpdateFailed()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[In] OnColdDocumentListUpdateFailed()");
            Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "[Out] OnColdDocumentListUpdateFailed()");
        }

        #endregion
    }
}
