/*
 * Wires the conference's whiteboard library into reactive properties and commands for a WPF view.
 * On joining a conference it connects to the portal and live servers. Each hot-document list
 * update from the library rebuilds WhiteBoardList with one WhiteBoardListItem per document.
 * Selecting an item requests its thumbnail once and shows a cached preview page from pageDict.
 * Share and unshare events from the event sink drive IsShareWhiteboard, ShareDocumentID and the
 * WhiteboardModel, while StartShareDocument, UnshareDocument and the reconnect handler serialize
 * their library share calls through lockObj.
 */
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using V5Lite.Whiteboard;
using V5Lite.Whiteboard.Body;
using V5Lite.Whiteboard.Print;
using V5LiteCommon;

namespace V5Lite.Models
{
    /// <summary>
    /// Everything created with AddTo(Disposable) is released together by Dispose(true).
    /// </summary>
    public class WhiteboardFeature : IDisposable
    {
        private RXLibVM5 rxLibVM5;

        /// <summary>
        /// One row of the hot-document list. Its flags are all derived from Status, which starts at
        /// ItemCli.State and then follows the item's OnDocumentStateChanged event.
        /// </summary>
        public class WhiteBoardListItem : IDisposable
        {
            private RXLibVM5 rxLibVM5;

            public string Title { get; private set; }
            public HotDocumentItemCli ItemCli { get; private set; }

            public ReactiveProperty<WBHotDocumentState_tag> Status { get; private set; }
            public ReactiveProperty<bool> IsShare { get; private set; }

            public ReactiveProperty<bool> IsProgressBarVisibled { get; private set; }
            public ReactiveProperty<bool> IsDeleteButtonVisibled { get; private set; }

            public ReactiveProperty<bool> IsMenuButtonVisibled { get; private set; }
            public ReactiveProperty<bool> IsMenuOpen { get; private set; }

            public ReactiveCommand MenuButtonCommand { get; private set; }
            public ReactiveCommand DeleteButtonCommand { get; private set; }

            /// <summary>
            /// Set by WhiteboardFeature the first time this row is selected, so GetThumbnail is
            /// called at most once per row instance.
            /// </summary>
            public bool ThumbnailRequested { get; set; }

            private CompositeDisposable Disposable { get; } = new CompositeDisposable();

            /// <summary>
            /// whiteboardFeature is used only to route this row's delete button to the feature's
            /// HotListDeleteDocumentRequestCommand.
            /// </summary>
            public WhiteBoardListItem(RXLibVM5 rxLibVM5, WhiteboardFeature whiteboardFeature, string title, HotDocumentItemCli itemCli)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] WhiteBoardListItem {0}", title);

                this.rxLibVM5 = rxLibVM5;

                this.Title = title;
                this.ItemCli = itemCli;

                // Seeded from the item's current state. Because a ReactiveProperty replays its
                // value to new subscribers, the Where filters below set IsShare and the button
                // flags from this initial state as soon as they subscribe.
                this.Status = new ReactiveProperty<WBHotDocumentState_tag>(ItemCli.State)
                    .AddTo(Disposable);
                this.Status
                    .Subscribe(x =>
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteBoardListItem Status {0}", x);
                    });

                // IsShare mirrors exactly one state: it is true for UP_SHARED and false for any
                // other value, so for example UPLOAD_UPLOADING gives false.
                this.IsShare = new ReactiveProperty<bool>()
                    .AddTo(Disposable);

                this.Status
                    .Where(x => x == WBHotDocumentState_tag.WBHotDocumentState_UP_SHARED)
                    .Subscribe(x => { this.IsShare.Value = true; });

                this.Status
                    .Where(x => x != WBHotDocumentState_tag.WBHotDocumentState_UP_SHARED)
                    .Subscribe(x => { this.IsShare.Value = false; });

                this.IsShare
                    .Subscribe(x =>
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteBoardListItem IsShare {0}", x);
                    });

                this.IsProgressBarVisibled = new ReactiveProperty<bool>(false)
                    .AddTo(Disposable);

                this.IsDeleteButtonVisibled = new ReactiveProperty<bool>(true)
                    .AddTo(Disposable);

                this.IsMenuButtonVisibled = new ReactiveProperty<bool>(false)
                    .AddTo(Disposable);

                this.IsMenuOpen = new ReactiveProperty<bool>(false)
                    .AddTo(Disposable);

                // Each execution flips IsMenuOpen, so two presses return the menu to closed.
                this.MenuButtonCommand = new ReactiveCommand();
                this.MenuButtonCommand
                    .Subscribe(_=>
                    {
                        IsMenuOpen.Value = !IsMenuOpen.Value;
                    });

                // Library state notifications are pushed into Status so every derived flag
                // updates. Under the default DistinctUntilChanged mode, a repeated identical state
                // does not re-run the subscriptions.
                this.ItemCli.OnDocumentStateChanged += (state) =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteBoardListItem ItemCli.OnDocumentStateChanged  State : {0}", state);
                    this.Status.Value = state;
                };

                // Hands this row's ItemCli to the owning feature's
                // HotListDeleteDocumentRequestCommand, so deletion requests are handled by the
                // feature, not the row.
                this.DeleteButtonCommand = new ReactiveCommand();
                this.DeleteButtonCommand
                    .Subscribe(_ =>
                    {
                        whiteboardFeature.HotListDeleteDocumentRequestCommand.Execute(ItemCli);
                    });

                // The progress bar is shown and the delete button hidden only while uploading. Any
                // other state, including the initial one replayed on subscribe, restores the
                // opposite pair, so the defaults set above are replaced right away.
                this.Status
                    .Where(x => x == WBHotDocumentState_tag.WBHotDocumentState_UPLOAD_UPLOADING)
                    .Subscribe(x => {
                        this.IsProgressBarVisibled.Value = true;
                        this.IsDeleteButtonVisibled.Value = false;
                    });

                this.Status
                    .Where(x => x != WBHotDocumentState_tag.WBHotDocumentState_UPLOAD_UPLOADING)
                    .Subscribe(x => {
                        this.IsProgressBarVisibled.Value = false;
                        this.IsDeleteButtonVisibled.Value = true;
                    });

                this.ThumbnailRequested = false;

                Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] WhiteBoardListItem");
            }


            ~WhiteBoardListItem()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Only the managed path disposes the CompositeDisposable; from the finalizer diposing
            /// is false and nothing is released.
            /// </summary>
            protected virtual void Dispose(bool diposing)
            {
                if (diposing)
                {
                    Disposable.Dispose();
                }
            }
        }

        public ReactiveCommand BeginWhiteboardWithHandwriteCommand { get; private set; }
        public ReactiveCommand BeginToBlankRequestCommand { get; private set; }
        public ReactiveCommand HotListAddDocumentRequestCommand { get; private set; }
        /// <summary>
        /// Receives the HotDocumentItemCli of the row whose delete button was pressed.
        /// </summary>
        public ReactiveCommand<HotDocumentItemCli> HotListDeleteDocumentRequestCommand { get; private set; }
        public ReactiveCommand ColdListAddDocumentRequestCommand { get; private set; }
        public ReactiveCommand WhiteboardBeginShareRequestCommand { get; private set; }
        public ReactiveCommand WhiteboardEndShareRequestCommand { get; private set; }
        public ReactiveCommand WhiteboardShareRequestWithColdListCommand { get; private set; }
        /// <summary>
        /// Set true when AddDocumentRequestResult becomes SelectUploadedDocument, and set false by
        /// the cold-list share and cold-list add commands.
        /// </summary>
        public ReactiveProperty<bool> IsShowHotList { get; private set; }
        public ReactiveCommand AddColdListToHotListRequestCommand { get; private set; }

        /// <summary>
        /// True from a ShareDocument event until an UnshareDocument event, whichever participant
        /// published the document.
        /// </summary>
        public ReactiveProperty<bool> IsShareWhiteboard { get; private set; }

        /// <summary>
        /// Drives AddDocumentRequestResult: SelectAndUPload opens the upload file dialog and
        /// SelectUploadedDocument shows the hot list. Unknown is the initial value and triggers
        /// nothing.
        /// </summary>
        public enum RequestResultType
        {
            Unknown,
            SelectUploadedDocument,
            SelectAndUPload,
        }
        public ReactiveProperty<RequestResultType> AddDocumentRequestResult { get; private set; }

        /// <summary>
        /// Rebuilt as a whole on each hot-document list update from the library.
        /// </summary>
        public ReactiveCollection<WhiteBoardListItem> WhiteBoardList { get; private set; }
        public ReactiveProperty<WhiteBoardListItem> SelectedItem { get; private set; }
        /// <summary>
        /// True while WhiteBoardList has no items. ObserveProperty emits the current Count on
        /// subscription, so it starts true for the new empty list.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsWhiteBoardListEmpty { get; private set; }


        /// <summary>
        /// ID of the document in the last ShareDocument event that passed the permission gate; an
        /// unshare does not clear it.
        /// </summary>
        public ReactiveProperty<string> ShareDocumentID { get; private set; }
        /// <summary>
        /// Preview page of the selected row, or null until that row's thumbnail has arrived.
        /// </summary>
        public ReactiveProperty<SimpleWBPageVM> CurrentPreview { get; private set; }

        public ReadOnlyReactiveProperty<bool> IsPublisher { get; private set; }
        /// <summary>
        /// Set from the library's document creation failure notice and from the upload failure
        /// callback.
        /// </summary>
        public ReactiveProperty<DocumentUploadFailureReason> LastDocumentUploadFailureReason { get; private set; }

        public WhiteboardModel WhiteboardModel { get; private set;}

        public ReactiveCommand ShowConfirmDeleteAllAnnotationsCommand { get; private set; }
        public ReactiveCommand DeleteAllAnnotationsCommand { get; private set; }

        public ReactiveCommand RequestPrintCommand { get; private set; }
        public ReactiveCommand RejectPrintCommand { get; private set; }
        public ReactiveCommand<PrintResult> FinishPrintCommand { get; private set; }
        public ReactiveCommand<bool> StartPrintCommand { get; private set; }


        /// <summary>
        /// True after WhiteboardShareRequestWithColdListCommand runs, and false again after the
        /// next share or unshare event. The reconnect handler uses it to end a share request whose
        /// share or unshare event has not arrived yet.
        /// </summary>
        private ReadOnlyReactiveProperty<bool> IsWhiteboardSharingReserved { get; set; }

        /// <summary>
        /// Serializes StartShareDocument, UnshareDocument and OnConferenceReconnectRunning.
        /// </summary>
        private object lockObj;
        /// <summary>
        /// Keeps the live-server disconnect and failure handlers from being attached again on every
        /// JoinedConference.
        /// </summary>
        private bool liveServerHandlersAdded;
        /// <summary>
        /// Thumbnail preview pages keyed by hot-document item. OnGetThumbnailSuccess fills it, and
        /// a list rebuild empties it after disposing each page.
        /// </summary>
        private Dictionary<HotDocumentItemCli, SimpleWBPageVM> pageDict;

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public WhiteboardFeature(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] WhiteboardFeature");

            this.rxLibVM5 = rxLibVM5;
            // List updates arrive through OnHotDocumentListUpdate, which defers its work to the UI
            // dispatcher.
            this.rxLibVM5.V5WBLibrary.OnHotDocumentListUpdate += OnHotDocumentListUpdate;

            this.lockObj = new object();
            this.LastDocumentUploadFailureReason = new ReactiveProperty<DocumentUploadFailureReason>()
                .AddTo(Disposable);
            // Creation failures are reported with ReasonType.CreationFailed; upload failures later
            // use UploadFailed on the same property.
            this.rxLibVM5.V5WBLibrary.OnNoticeDocumentCreationFailed += delegate (string reason, string documentTitle) {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature OnNoticeDocumentCreationFailed");
                LastDocumentUploadFailureReason.Value = new DocumentUploadFailureReason(DocumentUploadFailureReason.ReasonType.CreationFailed, reason, documentTitle);
            };

            // Each join connects first to the portal server and then to the live server. The
            // parameters are read at that moment, so a rejoin uses the new conference's ID and
            // token.
            this.rxLibVM5.ConferenceFeature.JoinedConference
                .ObserveOnUIDispatcher()
                .Subscribe(_ =>
                {

                    ////////////////////////////////////////
                    // Whiteboard setup
                    ////////////////////////////////////////

                    libv5liteWrapper.ILibV5Lite.ConnectionParam connectionParam = this.rxLibVM5.V5Library.GetConnectionParam();

                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] ConnectToPotalServer");
                    this.rxLibVM5.V5WBLibrary.ConnectToPotalServer(
                        connectionParam.PotalURL,
                        connectionParam.ConferenceID,
                        connectionParam.Token);
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] ConnectToPotalServer");

                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] ConnectToLiveServer");
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WBLiveServerURL {0}", connectionParam.WBLiveServerURL);
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "  ConferenceID {0}", connectionParam.ConferenceID);
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "  Token {0}", string.IsNullOrEmpty(connectionParam.Token) ? "(none)" : "(set)");
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "  PaticipantID {0}", connectionParam.PaticipantID);

                    this.rxLibVM5.V5WBLibrary.ConnectToLiveServer(
                        connectionParam.WBLiveServerURL,
                        connectionParam.ConferenceID,
                        connectionParam.Token,
                        connectionParam.PaticipantID);
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] ConnectToLiveServer");

                    // These handlers are attached only on the first join. On a live-server
                    // disconnect the library reconnects, and on a failed live-server connect the
                    // portal connection is dropped.
                    if (!this.liveServerHandlersAdded)
                    {
                        this.liveServerHandlersAdded = true;
                        this.rxLibVM5.V5WBLibrary.OnDisconnectToLiveServer += (string reason) => {
                            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] ReconnectToLiveServer");
                            this.rxLibVM5.V5WBLibrary.ReconnectToLiveServer();
                            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] ReconnectToLiveServer");
                        };
                        this.rxLibVM5.V5WBLibrary.OnConnectFailedToLiveServer += (string reason) => {
                            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] DisconnectToPortalServer");
                            this.rxLibVM5.V5WBLibrary.DisconnectToPortalServer();
                            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] DisconnectToPortalServer");
                        };
                    }
                });

            // Leaving the conference closes the whiteboard connection on the UI dispatcher.
            this.rxLibVM5.ConferenceFeature.LeavedConference
                .ObserveOnUIDispatcher()
                .Subscribe(_=>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] DisconnectToPortalServer");
                    this.rxLibVM5.V5WBLibrary.CloseWhiteboardConnection();
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] DisconnectToPortalServer");
                });

            // Asks the library for a blank handwriting board; the returned result is only logged.
            this.BeginToBlankRequestCommand = new ReactiveCommand();
            this.BeginToBlankRequestCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature BeginToBlankRequestCommand");

                Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5WBLibrary.HandWritingRequest");
                var result =  this.rxLibVM5.V5WBLibrary.HandWritingRequest();
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5WBLibrary.HandWritingRequest {0}", result);
            });

            this.HotListAddDocumentRequestCommand = new ReactiveCommand();
            this.HotListAddDocumentRequestCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature HotListAddDocumentRequestCommand");
            });

            this.HotListDeleteDocumentRequestCommand = new ReactiveCommand<HotDocumentItemCli>();
            this.HotListDeleteDocumentRequestCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature HotListDeleteDocumentRequestCommand");
            });

            // Adding from the cold list runs AddColdListToHotListRequestCommand, which hides the
            // hot list.
            this.ColdListAddDocumentRequestCommand = new ReactiveCommand();
            this.ColdListAddDocumentRequestCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature ColdListAddDocumentRequestCommand");
                this.AddColdListToHotListRequestCommand.Execute();
            });
            
            this.WhiteboardBeginShareRequestCommand = new ReactiveCommand();
            // Does nothing without a selection; otherwise it shares the selected row's document
            // through StartShareDocument.
            this.WhiteboardBeginShareRequestCommand.Subscribe(_ =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature WhiteboardBeginShareRequestCommand");

                    if (SelectedItem.Value == null)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "  SelectedItem is null");
                        return;
                    }

                    StartShareDocument(SelectedItem.Value.ItemCli.DocumentID);
                });

            this.WhiteboardEndShareRequestCommand = new ReactiveCommand();
            this.WhiteboardEndShareRequestCommand
                .Subscribe(_=>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature WhiteboardEndShareRequestCommand");
                    UnshareDocument();
                });

            // Besides hiding the hot list, each execution of this command sets
            // IsWhiteboardSharingReserved to true, through the merge further below.
            this.WhiteboardShareRequestWithColdListCommand = new ReactiveCommand();
            this.WhiteboardShareRequestWithColdListCommand
                .Subscribe(_ =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature WhiteboardShareRequestWithColdListCommand");
                    this.IsShowHotList.Value = false;
                });

            this.AddColdListToHotListRequestCommand = new ReactiveCommand();
            this.AddColdListToHotListRequestCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature AddColdListToHotListRequestCommand");
                this.IsShowHotList.Value = false;
            });
            
            this.IsShareWhiteboard = new ReactiveProperty<bool>(false)
                .AddTo(Disposable);
            this.IsShareWhiteboard
                .Subscribe(x => { Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteboardFeature IsShareWhiteboard {0}", x); });

            // Any ShareDocument event marks sharing active, independent of the permission gate
            // that feeds ShareDocumentID.
            this.rxLibVM5.EventSinkClis.WBEventSinkCli.ShareDocument
                .Subscribe(x => { this.IsShareWhiteboard.Value = true; });

            // ReactivePropertyMode.None turns off both the duplicate filter and the replay on
            // subscribe. Setting the same value twice therefore runs its handler twice, and the
            // initial Unknown is never delivered.
            this.AddDocumentRequestResult = new ReactiveProperty<RequestResultType>(RequestResultType.Unknown, ReactivePropertyMode.None)
                .AddTo(Disposable);
            this.AddDocumentRequestResult
                .Where(x => x==RequestResultType.SelectAndUPload)
                .Subscribe(x=>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteboardFeature AddDocumentRequestResult {0}", x);

                    // Single-file dialog whose filter lists the conference's allowed whiteboard
                    // extensions.
                    var fileDialog = new System.Windows.Forms.OpenFileDialog();
                    fileDialog.Multiselect = false;
                    var filter = "Files |";
                    var filenameExtensionArray = rxLibVM5.ConferenceFeature.WhiteboardFilenameExtension.Value;
                    // Empty entries are skipped. For example, extensions {"pdf", "", "png"} give
                    // the filter "Files |*.pdf;*.png;".
                    for (int i=0; i< filenameExtensionArray.Length; ++i)
                    {
                        if (filenameExtensionArray[i] != string.Empty)
                        {
                            Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteboardFeature WhiteboardFilenameExtension [{0}]{1}", i, filenameExtensionArray[i]);
                            filter += "*." + filenameExtensionArray[i] + ";";
                        }
                    }
                    fileDialog.Filter = filter;

                    // Only an OK result starts an upload; cancelling leaves everything unchanged.
                    if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && fileDialog.CheckFileExists)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteboardFeature ShowDialog : {0}", fileDialog.FileName);
                        var fInfo = new System.IO.FileInfo(fileDialog.FileName);
                        // The file name without its directory serves as the document title and the
                        // full path as the source. Success is only logged; failure is published
                        // through LastDocumentUploadFailureReason as UploadFailed.
                        rxLibVM5.V5WBLibrary.DocumentUploadRequest(
                            fInfo.Name,
                            fileDialog.FileName,
                            (string docID, string title) => { Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteboardFeature DocumentUploadRequest Success : {0}, ID : {1}", title, docID); },
                            (string reason, string title) => { Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteboardFeature DocumentUploadRequest Feil : {0}", fInfo.Name); 
                                LastDocumentUploadFailureReason.Value = new DocumentUploadFailureReason(DocumentUploadFailureReason.ReasonType.UploadFailed, reason, title); }
                        );
                    }
                });
            this.AddDocumentRequestResult
                .Where(x => x == RequestResultType.SelectUploadedDocument)
                .Subscribe(x => {
                    this.IsShowHotList.Value = true;
                });

            // The handlers above that write IsShowHotList do not run when they subscribe, since
            // commands and a None-mode property emit nothing on subscribe. They write it only on
            // later executions, after this property exists.
            this.IsShowHotList = new ReactiveProperty<bool>(false)
                .AddTo(Disposable);

            this.CurrentPreview = new ReactiveProperty<SimpleWBPageVM>()
                .AddTo(Disposable);
            this.pageDict = new Dictionary<HotDocumentItemCli, SimpleWBPageVM>();

            this.WhiteBoardList = new ReactiveCollection<WhiteBoardListItem>()
                .AddTo(Disposable);

            this.SelectedItem = new ReactiveProperty<WhiteBoardListItem>()
                .AddTo(Disposable);

            this.IsWhiteBoardListEmpty = this.WhiteBoardList
                .ObserveProperty(list => list.Count)
                .Select(listItemCount => listItemCount == 0)
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);

            this.ShareDocumentID = new ReactiveProperty<string>(string.Empty)
                .AddTo(Disposable);
            this.ShareDocumentID
                .Subscribe(x => { Logging.Instance.Log(VM5LoggingBase.Level.Info, "  WhiteboardFeature ShareDocumentID {0}", x); });

            // For each non-null selection, the thumbnail is requested once per row and the preview
            // shows the cached page, or null if none exists yet. When the thumbnail arrives later,
            // the OnGetThumbnailSuccess handler sets the preview if this row is still selected. A
            // null selection leaves CurrentPreview as it was.
            this.SelectedItem
                .Where(x => x != null)
                .Subscribe(x => {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "  SelectedItem ItemCli {0}", x.ItemCli);
                    if (x.ThumbnailRequested == false)
                    {
                        x.ItemCli.GetThumbnail();
                        x.ThumbnailRequested = true;
                    }

                    SimpleWBPageVM page = null;
                    if (pageDict.ContainsKey(x.ItemCli))
                    {
                        page = pageDict[x.ItemCli];
                    }

                    this.CurrentPreview.Value = page;
                });


            // The model is created before the share, publisher, annotation and print wiring below,
            // all of which read from it.
            this.WhiteboardModel = new WhiteboardModel(this.rxLibVM5);

            // Emits only after both permission flags have each been true at least once and a
            // ShareDocument event has arrived, then again for each later ShareDocument event. A
            // later true from either permission re-emits the latest share event, so
            // OnStartShareDocument can run again for the same document. False permission values
            // are filtered out and do not stop emissions.
            this.rxLibVM5.PermissionFeature.IsWhiteboardSystemAvailabled
                .Where(x=>x)
                .CombineLatest(
                    this.rxLibVM5.PermissionFeature.IsWhiteboardAvailabled.Where(x=>x),
                    this.rxLibVM5.EventSinkClis.WBEventSinkCli.ShareDocument,
                    (a,b,c) => { return c; })
                .Subscribe(x =>
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature rxLibVM5.EventSinkClis.WBEventSinkCli.ShareDocument id:{0}", x.DocumentID);
                        this.ShareDocumentID.Value = x.DocumentID;
                        this.WhiteboardModel.OnStartShareDocument(x);
                    }
                );
            // Unshare events are not gated by permissions.
            this.rxLibVM5.EventSinkClis.WBEventSinkCli.UnshareDocument
                .Subscribe(id =>
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature rxLibVM5.EventSinkClis.WBEventSinkCli.UnshareDocument id:{0}", id);
                        this.IsShareWhiteboard.Value = false;
                        this.WhiteboardModel.OnStopShareDocument(id);
                    }
                );
            // Starts false. For example, running the cold-list share command makes it true, and
            // the next ShareDocument or UnshareDocument event makes it false.
            this.IsWhiteboardSharingReserved = Observable.Merge(
                this.rxLibVM5.EventSinkClis.WBEventSinkCli.ShareDocument.Select(_ => false),
                this.rxLibVM5.EventSinkClis.WBEventSinkCli.UnshareDocument.Select(_ => false),
                this.WhiteboardShareRequestWithColdListCommand.Select(_ => true)
            ).Do(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature#IsWhiteboardSharingReserved : {0}", x);
            }).ToReadOnlyReactiveProperty().AddTo(Disposable);
            // The library's publisher notice goes straight to the model; IsPublisher below reads
            // the model's IStartWBSharing.
            this.rxLibVM5.V5WBLibrary.OnBecomePublisher += delegate ()
            {
                this.WhiteboardModel.OnBecomePublisher();
            };
            this.IsPublisher = this.WhiteboardModel.IStartWBSharing.ToReadOnlyReactiveProperty().AddTo(Disposable);

            // Confirmation is the model's own command, while execution of
            // DeleteAllAnnotationsCommand calls the model's DeleteAllAnnotationsCore.
            this.ShowConfirmDeleteAllAnnotationsCommand = this.WhiteboardModel.ShowConfirmDeleteAllAnnotationsCommand.AddTo(Disposable);
            this.DeleteAllAnnotationsCommand = new ReactiveCommand().AddTo(Disposable);
            this.DeleteAllAnnotationsCommand.Subscribe(_ => this.WhiteboardModel.DeleteAllAnnotationsCore()).AddTo(Disposable);

            // The request, reject and finish print commands are the model's own instances, exposed
            // as they are. StartPrintCommand passes its bool through to StartPrint.
            this.RequestPrintCommand = this.WhiteboardModel.RequestPrintCommand;
            this.RejectPrintCommand = this.WhiteboardModel.RejectPrintCommand;
            this.FinishPrintCommand = this.WhiteboardModel.FinishPrintCommand;
            this.StartPrintCommand = new ReactiveCommand<bool>().AddTo(Disposable);
            this.StartPrintCommand.Subscribe(withBackgroundDataDownloadedCheck => this.WhiteboardModel.StartPrint(withBackgroundDataDownloadedCheck)).AddTo(Disposable);

            // When a sharing type other than document sharing (the whiteboard's own share, of the
            // extended-application type) starts, this client stops publishing its whiteboard
            // document. Non-publishers are left alone.
            this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.StartSharing
                .Where(x => x.type != vrms5cli.VM5WillSharingType_tag.V5WillSharingTypeDocumentShare)
                .Subscribe(x =>
                {
                    if (IsPublisher.Value)
                    {
                        UnshareDocument();
                    }
                });

            // Each true value of IsReconnecting runs OnConferenceReconnectRunning; false values
            // are dropped.
            this.rxLibVM5.ConferenceFeature.IsReconnecting
                .Where(r => r)
                .Do(_ => {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature rxLibVM5.ConferenceFeature.IsReconnecting = true");
                })
                .Subscribe(a =>
                {
                    OnConferenceReconnectRunning();
                });

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] WhiteboardFeature");
        }

        /// <summary>
        /// Under lockObj, first sends an unshare request for the selected row's document when it
        /// has an ID, then requests sharing of documentId and returns the library's result. It
        /// reads SelectedItem.Value; its one caller here checks for a selection first. From that
        /// caller both IDs are the same, so this gives an unshare request followed by a share
        /// request for one document.
        /// </summary>
        public bool StartShareDocument(string documentId)
        {
            lock (lockObj)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "WhiteboardFeature StartShareDocument({0}) [{1}] => [{2}]", documentId, this.SelectedItem.Value.ItemCli.DocumentID, documentId);
                if (!String.IsNullOrEmpty(this.SelectedItem.Value.ItemCli.DocumentID))
                {
                    rxLibVM5.V5WBLibrary.UnshareDocumentRequest(this.SelectedItem.Value.ItemCli.DocumentID);
                }
                var result = rxLibVM5.V5WBLibrary.StartShareDocumentRequest(documentId);
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "WhiteboardFeature StartShareDocument rxLibVM5.V5WBLibrary.StartShareDocumentRequest result : {0}", result);
                return result;
            }
        }
        /// <summary>
        /// Returns false without calling the library when the model has no document editor, or when
        /// the editor's document ID is empty. Otherwise it returns the library's unshare result for
        /// the editor's document, not the selected row's document.
        /// </summary>
        public bool UnshareDocument()
        {
            lock (lockObj)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "WhiteboardFeature UnshareDocument");
                if (WhiteboardModel.DocumentEditorCli.Value == null)
                    return false;
                if (String.IsNullOrEmpty(WhiteboardModel.DocumentEditorCli.Value.DocumentID))
                    return false;
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Call] WhiteboardFeature UnshareDocument Unshare Target DocumentId : {0}", WhiteboardModel.DocumentEditorCli.Value.DocumentID);
                var result = rxLibVM5.V5WBLibrary.UnshareDocumentRequest(WhiteboardModel.DocumentEditorCli.Value.DocumentID);
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Return] WhiteboardFeature UnshareDocument rxLibVM5.V5WBLibrary.UnshareDocument result : {0}", result);
                return result;
            }
        }

        ~WhiteboardFeature()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the managed path disposes the CompositeDisposable.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// Replaces the whole list on the WPF application dispatcher. It clears the rows, the
        /// preview and the cached pages, then adds one row per incoming item and hooks that item's
        /// thumbnail events.
        /// </summary>
        private void OnHotDocumentListUpdate(HotDocumentItemListCli itemList)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnHotDocumentListUpdate");

                // Nothing is cleared when the list is already empty, cached pages included.
                if (this.WhiteBoardList.Count > 0)
                {
                    this.WhiteBoardList.Clear();

                    // The preview is cleared before the pages are disposed, so CurrentPreview
                    // never refers to a disposed page.
                    this.CurrentPreview.Value = null;
                    foreach (var page in this.pageDict.Values)
                    {
                        page.Dispose();
                    }
                    this.pageDict.Clear();
                }

                foreach (var itemCli in itemList)
                {
                    // Each handler captures its own itemCli. The page is built on the dispatcher,
                    // added only if the item has none yet, and shown at once when that item is
                    // currently selected.
                    itemCli.OnGetThumbnailSuccess += (PageEditorCli editor) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A repeated thumbnail success for the same item keeps the first page
                            // and ignores the new editor.
                            if (!pageDict.ContainsKey(itemCli))
                            {
                                pageDict.Add(itemCli, new SimpleWBPageVM(UseType.HotPreview, editor, Constant.HotDocumentPreviewViewSize));
                                if (SelectedItem.Value != null && SelectedItem.Value.ItemCli == itemCli)
                                {
                                    CurrentPreview.Value = pageDict[itemCli];
                                }
                            }

                            Logging.Instance.Log(VM5LoggingBase.Level.Info, "  ShareWhiteBoardGridVM OnGetThumbnailSuccess");
                        }));
                    };

                    itemCli.OnGetThumbnailFailed += () =>
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "  ShareWhiteBoardGridVM OnGetThumbnailFailed");
                    };

                    var listItem = new WhiteBoardListItem(this.rxLibVM5, this, itemCli.Title, itemCli);
                    this.WhiteBoardList.Add(listItem);
                }

                Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnHotDocumentListUpdate");
            }));
        }

        /// <summary>
        /// Runs when a conference reconnect starts. If this client publishes an active share, or a
        /// cold-list share request is pending, it ends sharing and clears the selection; otherwise
        /// nothing changes.
        /// </summary>
        private void OnConferenceReconnectRunning()
        {
            lock (lockObj)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] WhiteboardFeature#OnConferenceReconnectRunning IsShareWhiteboard:{0}, IsPublisher:{1}, IsWhiteboardSharingReserved:{2}", IsShareWhiteboard.Value, IsPublisher.Value, IsWhiteboardSharingReserved);

                if ((IsShareWhiteboard.Value && IsPublisher.Value) ||
                    IsWhiteboardSharingReserved.Value)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature#OnConferenceReconnectRunning whiteboard sharing now");
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "WhiteboardFeature#OnConferenceReconnectRunning execute WhiteboardEndShareRequestCommand");
                    // Execute runs UnshareDocument synchronously on this thread. Its lock on
                    // lockObj is re-entered, and Monitor locks are reentrant, so this call does
                    // not block.
                    this.WhiteboardEndShareRequestCommand.Execute();

                    // Clearing the selection does not change CurrentPreview, because the selection
                    // handler ignores null.
                    this.SelectedItem.Value = null;
                }

                Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] WhiteboardFeature#OnConferenceReconnectRunning");
            }
        }

        /// <summary>
        /// Value carried by LastDocumentUploadFailureReason. Type tells whether the library
        /// reported a creation failure or the upload callback failed, and the reason text and title
        /// are kept as given.
        /// </summary>
        public class DocumentUploadFailureReason
        {
            public enum ReasonType
            {
                UploadFailed,
                CreationFailed,
            }

            public ReasonType Type { get; private set; }
            public string Reason { get; private set; }
            public string DocumentTitle { get; private set; }

            public DocumentUploadFailureReason(ReasonType type, string reason, string documentTitle)
            {
                this.Type = type;
                this.Reason = reason;
                this.DocumentTitle = documentTitle;
            }
        }

        /// <summary>
        /// Payload of FinishPrintCommand, pairing the print result type with the application-side
        /// cancel reason from WBPrinter.
        /// </summary>
        public class PrintResult
        {
            public WBPrinter.PrintResultType ResultType { get; private set; }
            public WBPrinter.CancelByAppReason CancelByAppReason { get; private set; }

            public PrintResult(WBPrinter.PrintResultType resultType, WBPrinter.CancelByAppReason cancelByAppReason)
            {
                this.ResultType = resultType;
                this.CancelByAppReason = cancelByAppReason;
            }
        }
    }
}
