/*
 * Defines the contracts between the whiteboard library and the conferencing application.
 * ILibWBClient is what the application calls: connection, document and sketchbook requests, whose
 * outcomes come back mostly as paired success and failure events. IWBEventSinkCli is implemented
 * by the application to hear about sharing starting or stopping and about incoming publish
 * notices. IDownloaderCli is implemented by the application to fetch page content, with the result
 * passed back through a callback and not through a return value.
 */
namespace libvm5wbWrapper
{
    /// <summary>
    /// 白板客户端调用接口（LibWBClient 实现）。
    /// </summary>
    public interface ILibWBClient
    {
        /// <summary>
        /// The cold and hot document lists have separate delegates; only the cold list has a
        /// failure callback.
        /// </summary>
        delegate void OnColdDocumentListUpdateSuccessDelegate(ColdDocumentItemListCli documentList);
        delegate void OnColdDocumentListUpdateFailedDelegate();
        delegate void OnHotDocumentListUpdateDelegate(HotDocumentItemListCli documentList);
        /// <summary>
        /// Carries both the old and the new document ID, so a handler can tell which document is
        /// being replaced.
        /// </summary>
        delegate void OnWillOpenDocumentRecieveDelegate(string oldDocumentID, string newDocumentID);
        delegate void OnOpenDocumentSuccessDelegate();
        delegate void OnOpenDocumentFailedDelegate();
        delegate void OnPublishDocumentSuccessDelegate();
        delegate void OnPublishDocumentFailedDelegate();
        delegate void OnUnpublishDocumentSuccessDelegate();
        delegate void OnUnpublishDocumentFailedDelegate();
        delegate void OnDeleteDocumentSuccessDelegate();
        delegate void OnDeleteDocumentFailedDelegate();
        delegate void OnOpenSketchBookSuccessDelegate();
        delegate void OnOpenSketchBookFailedDelegate();
        delegate void OnRemoveFromServerSuccessDelegate();
        delegate void OnRemoveFromServerFailedDelegate();
        delegate void OnBecomePublisherDelegate();
        /// <summary>
        /// The disconnect and connect-failure delegates pass the reason as a string for the handler
        /// to show or log.
        /// </summary>
        delegate void OnDisconnectToLiveServerDelegate(string reason);
        delegate void OnConnectFailedToLiveServerDelegate(string reason);
        delegate void OnNoticeDocumentCreationFailedDelegate(string reason, string documentTitle);
        /// <summary>
        /// No events are declared for the upload delegates; they are passed to each
        /// DocumentUploadRequest call instead.
        /// </summary>
        delegate void OnDocumentUploadSuccessDelegate(string documentID, string documentTitle);
        delegate void OnDocumentUploadFailedDelegate(string reason, string documentTitle);

        /// <summary>
        /// Each event matches one of the delegates above; the two upload delegates have no event.
        /// </summary>
        event OnColdDocumentListUpdateSuccessDelegate OnColdDocumentListUpdateSuccess;
        event OnColdDocumentListUpdateFailedDelegate OnColdDocumentListUpdateFailed;
        event OnHotDocumentListUpdateDelegate OnHotDocumentListUpdate;
        event OnWillOpenDocumentRecieveDelegate OnWillOpenDocumentRecieve;
        event OnOpenDocumentSuccessDelegate OnOpenDocumentSuccess;
        event OnOpenDocumentFailedDelegate OnOpenDocumentFailed;
        event OnPublishDocumentSuccessDelegate OnPublishDocumentSuccess;
        event OnPublishDocumentFailedDelegate OnPublishDocumentFailed;
        event OnUnpublishDocumentSuccessDelegate OnUnpublishDocumentSuccess;
        event OnUnpublishDocumentFailedDelegate OnUnpublishDocumentFailed;
        event OnDeleteDocumentSuccessDelegate OnDeleteDocumentSuccess;
        event OnDeleteDocumentFailedDelegate OnDeleteDocumentFailed;
        event OnOpenSketchBookSuccessDelegate OnOpenSketchBookSuccess;
        event OnOpenSketchBookFailedDelegate OnOpenSketchBookFailed;
        event OnRemoveFromServerSuccessDelegate OnRemoveFromServerSuccess;
        event OnRemoveFromServerFailedDelegate OnRemoveFromServerFailed;
        event OnBecomePublisherDelegate OnBecomePublisher;
        event OnDisconnectToLiveServerDelegate OnDisconnectToLiveServer;
        event OnConnectFailedToLiveServerDelegate OnConnectFailedToLiveServer;
        event OnNoticeDocumentCreationFailedDelegate OnNoticeDocumentCreationFailed;

        /// <summary>
        /// Portal and live server connections take separate calls; the live connection also needs a
        /// participant ID.
        /// </summary>
        void ConnectToPotalServer(string url, string conferenceID, string token);
        void ConnectToLiveServer(string url, string conferenceID, string token, string participantID);
        void ReconnectToLiveServer();
        void DisconnectToPortalServer();
        void CloseWhiteboardConnection();
        bool HandWritingRequest();
        /// <summary>
        /// The callbacks are given per call, so each upload reports to its own pair of handlers,
        /// and the failure handler receives the reason along with the title.
        /// </summary>
        void DocumentUploadRequest(string title, string path, OnDocumentUploadSuccessDelegate onSuccess, OnDocumentUploadFailedDelegate onFailed);
        bool StartShareDocumentRequest(string documentID);
        bool UnshareDocumentRequest(string documentID);
        void OpenDocumentRequest(string documentID);
        void UpdateColdDocumentList();
        void StartSketchBook();
    }

    /// <summary>
    /// 共有イベントの受け手（会議アプリ側が実装する）。
    /// </summary>
    public interface IWBEventSinkCli
    {
        /// <summary>
        /// The sink receives the whole editor when sharing starts, but only the document ID when
        /// sharing ends or a publish notice arrives.
        /// </summary>
        void OnStartShareDocument(DocumentEditorCli editor);
        void OnUnShareDocument(string documentID);
        void OnWillPublishRecieved(string documentID);
    }

    /// <summary>
    /// ページ内容のダウンローダ（会議アプリ側が実装する）。コールバックには成功時ローカルパス、失敗時空文字列が渡る。
    /// </summary>
    public interface IDownloaderCli
    {
        /// <summary>
        /// Declaring a delegate inside an interface needs C# 8 or later, because nested types in
        /// interfaces came with that version.
        /// </summary>
        delegate void DownloadCallbackDelegate(string localPath);
        /// <summary>
        /// Download does not block for a result; the content ID and folder name identify what to
        /// fetch, and the outcome arrives through callBack.
        /// </summary>
        void Download(string contentID, string dirName, DownloadCallbackDelegate callBack);
    }
}
