/*
 * Wraps a WhiteboardEngine behind ILibWBClient so callers issue requests and receive results as
 * events. Request methods forward straight to the engine. Results come back through nested helper
 * objects that the constructor installs on the engine's callback properties. Each installed helper
 * reaches this client through WeakWBClientRef, reads its Target, and, when that is non-null,
 * raises a managed event or calls a private Notify method that picks the success or failed event
 * from a bool. Event fields are multicast delegates with Synchronized add and remove accessors.
 * Dispose releases the client handle and the event sink; the static Initialize and Uninitialize
 * need no instance.
 */
using System;
using vrms5tools;
using std;

namespace libvm5wbWrapper
{
    /// <summary>
    /// 白板客户端调用接口，通过该接口可以实现白板客户端的主要功能，
    /// 包括Open/New Document、Copy Slide、New Slide等。
    /// </summary>
    public class LibWBClient : ILibWBClient, IDisposable
    {
        /// <summary>
        /// 反初始化白板客户端DLL。
        /// </summary>
        public static void Uninitialize()
        {
            // Touches no instance fields, so it does not dispose existing LibWBClient objects;
            // releasing their handles and sinks is a separate step through Dispose.
            Module1.UninitLibVM5WBCli();
        }

        /// <summary>
        /// 初始化白板客户端DLL（日志目录、日志文件轮换大小与个数、日志级别）。
        /// </summary>
        public static void Initialize(string logDirectory, uint rotateFileSize, uint rotateFileCount, WhiteboardLogLevel_tag logLevel)
        {
            // Passes all four settings unchanged to the static WhiteboardEngine.Initialize without
            // checking them. The rotation size and count are unsigned, so negative values cannot
            // be passed, while zero goes through as is. Being static, it can run before any
            // LibWBClient is constructed.
            WhiteboardEngine.Initialize(logDirectory, rotateFileSize, rotateFileCount, logLevel);
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="eventSinkClis">事件接收器（共享文档通知）。</param>
        /// <param name="downloader">页面内容下载器。</param>
        /// <param name="dispatcher">托管层调度器。</param>
        public LibWBClient(EventISinkClis eventSinkClis, IDownloaderCli downloader, System.Windows.Threading.Dispatcher dispatcher)
        {
            // The dispatcher and downloader are stored first; the same downloader reference is
            // also handed to the engine below.
            m_Dispatcher = dispatcher;
            m_Downloader = downloader;
            // The client handle and event sink are owned by this instance: Dispose(true) disposes
            // both of them.
            m_WhiteboardClient = new WhiteboardClientHandle();
            m_WBEventSink = new WhiteboardEventSink();
            // The engine gets the iWBEventSinkCli member of eventSinkClis and the same downloader.
            // A null eventSinkClis throws NullReferenceException here, before any callback is
            // registered. m_Engine is readonly, so this is the only place it is set.
            m_Engine = new WhiteboardEngine(eventSinkClis.iWBEventSinkCli, downloader);
            // Has to follow the engine assignment, because it writes the engine's callback
            // properties; running it earlier would dereference a null m_Engine.
            RegisterUnmanagedCallbacks();
            RegisterManagedCallbacks();
        }

        /// <summary>
        /// 白板引擎（请求的执行者）。
        /// </summary>
        private readonly WhiteboardEngine m_Engine;

        public virtual void ConnectToPotalServer(string url, string conferenceID, string token)
        {
            // Forwards url, conferenceID and token unchanged to the engine's
            // ConnectToPortalServer. Nothing is validated or returned here, so any failure can
            // only surface through the engine.
            m_Engine.ConnectToPortalServer(url, conferenceID, token);
        }

        public virtual void ConnectToLiveServer(string url, string conferenceID, string token, string participantID)
        {
            // The same pass-through for the live server, with participantID added. Loss of this
            // connection is reported through DisconnectCallback and a failed attempt through
            // ConnectFailedCallback. Both are installed in RegisterUnmanagedCallbacks and surface
            // as OnDisconnectToLiveServer and OnConnectFailedToLiveServer.
            m_Engine.ConnectToLiveServer(url, conferenceID, token, participantID);
        }

        public virtual void ReconnectToLiveServer()
        {
            // Takes no arguments, so the engine uses whatever connection details it already holds.
            // A failed attempt reaches subscribers through the same ConnectFailedCallback route as
            // a first connection.
            m_Engine.ReconnectToLiveServer();
        }

        public virtual void DisconnectToPortalServer()
        {
            // Maps to the engine's DisconnectFromPortalServer; only the wrapper's method name
            // differs.
            m_Engine.DisconnectFromPortalServer();
        }

        public virtual void CloseWhiteboardConnection()
        {
            // Closes the engine's connection but leaves m_WhiteboardClient and m_WBEventSink in
            // place; those are released only by Dispose.
            m_Engine.CloseConnection();
        }

        public virtual bool HandWritingRequest()
        {
            // Returns the engine's HandWriting result unchanged. No event is raised for it.
            return m_Engine.HandWriting();
        }

        /// <summary>
        /// Unlike the other requests, the outcome does not go through a shared event. A new
        /// NotifyDocumentUploadResponseEventCallbackCli carries onSuccess and onFailed for this
        /// upload only, so two uploads in flight each report to their own delegates. Either
        /// delegate may be null; the helper skips a null one.
        /// </summary>
        public virtual void DocumentUploadRequest(string title, string path,
            ILibWBClient.OnDocumentUploadSuccessDelegate onSuccess,
            ILibWBClient.OnDocumentUploadFailedDelegate onFailed)
        {
            // 每次上传都有各自的响应回调。
            m_Engine.UploadDocument(title, path, new NotifyDocumentUploadResponseEventCallbackCli(this, onSuccess, onFailed));
        }

        public virtual bool StartShareDocumentRequest(string documentID)
        {
            // The bool is the engine's immediate answer. The server's response arrives later
            // through StartShareCallback and is raised as OnPublishDocumentSuccess or
            // OnPublishDocumentFailed, so "share" here and "publish" in the event names refer to
            // the same operation.
            return m_Engine.StartShareDocument(documentID);
        }

        public virtual bool UnshareDocumentRequest(string documentID)
        {
            // Unshare results come back the same way, through UnshareCallback, and are raised as
            // OnUnpublishDocumentSuccess or OnUnpublishDocumentFailed.
            return m_Engine.UnshareDocument(documentID);
        }

        public virtual void OpenDocumentRequest(string documentID)
        {
            // Returns nothing. The result reaches subscribers through OpenDocumentCallback, which
            // this class maps to OnOpenDocumentSuccess or OnOpenDocumentFailed.
            m_Engine.OpenDocument(documentID);
        }

        public virtual void UpdateColdDocumentList()
        {
            // The refreshed list is delivered through ColdListCallback: either
            // OnColdDocumentListUpdateSuccess with the list, or OnColdDocumentListUpdateFailed
            // with no data.
            m_Engine.UpdateColdDocumentList();
        }

        public virtual void StartSketchBook()
        {
            // The result comes back through SketchBookCallback and is raised as
            // OnOpenSketchBookSuccess or OnOpenSketchBookFailed.
            m_Engine.StartSketchBook();
        }

        /// <summary>
        /// 将本地回调函数注册到非托管动态链接库。
        /// </summary>
        private void RegisterUnmanagedCallbacks()
        {
            // Each helper is built with this instance and assigned to one engine callback
            // property. The helpers keep no direct LibWBClient field: they reach this client only
            // through WeakWBClientRef and check its Target before using it.
            m_Engine.ColdListCallback = new ColdDocumentListUpdateEventCallbackCli(this);
            m_Engine.HotListCallback = new HotDocumentListUpdateEventCallbackCli(this);
            m_Engine.WillOpenDocumentCallback = new WillOpenDocumentRecieveEventCallbackCli(this);
            m_Engine.CreationFailedCallback = new NoticeDocumentCreationFailedEventCallbackCli(this);
            // The open-document, start-share and unshare helpers all derive from BoolCallbackBase.
            // Each forwards its flag to a private Notify…Response method that picks the Success or
            // Failed event.
            m_Engine.OpenDocumentCallback = new NotifyOpenDocumentResponseEventCallbackCli(this);
            m_Engine.StartShareCallback = new NotifyStartShareDocumentResponseCallbackCli(this);
            m_Engine.UnshareCallback = new NotifyUnshareDocumentResponseCallbackCli(this);
            m_Engine.SketchBookCallback = new OpenSketchBookResponseCallbackCli(this);
            // The become-publisher helper carries no data. The disconnect and connect-failed
            // helpers carry a reason string that is passed unchanged to the matching raise method.
            m_Engine.BecomePublisherCallback = new BecomePublisherEventCallbackCli(this);
            m_Engine.DisconnectCallback = new DisconnectToLiveServerEventCallbackCli(this);
            m_Engine.ConnectFailedCallback = new ConnectFailedToLiveServerEventCallbackCli(this);
        }

        /// <summary>
        /// 将托管的回调函数注册到非托管动态链接库。
        /// </summary>
        private void RegisterManagedCallbacks()
        {
        }

        /// <summary>
        /// 冷文档列表回调函数辅助类。
        /// </summary>
        private class ColdDocumentListUpdateEventCallbackCli : ColdListCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public ColdDocumentListUpdateEventCallbackCli(LibWBClient libWBClient)
            {
                // Wraps the owning client in WeakWBClientRef, so every later access goes through
                // Target.
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理冷文档列表更新的回调函数。
            /// </summary>
            public override void OnCallback(bool success, System.Collections.Generic.IList<ColdDocumentItemCli> documents)
            {
                // Target is read once into a local, so the null test and the raise use the same
                // reference. If it yields null, the notification is dropped without an error.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    // The flag chooses the event. True wraps the documents list in
                    // ColdDocumentItemListCli and raises the success event. False raises the
                    // failed event and ignores documents entirely, so success=false with a
                    // non-empty list still reports only a failure.
                    if (success)
                        libWBClient.raise_OnColdDocumentListUpdateSuccess(new ColdDocumentItemListCli(documents));
                    else
                        libWBClient.raise_OnColdDocumentListUpdateFailed();
                }
            }
        }

        /// <summary>
        /// 热文档列表回调函数辅助类。
        /// </summary>
        private class HotDocumentListUpdateEventCallbackCli : DocumentEventCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public HotDocumentListUpdateEventCallbackCli(LibWBClient libWBClient)
            {
                // Wraps the client in the same way as the cold-list helper.
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理热文档列表更新的回调函数。
            /// </summary>
            public override void OnCallback(System.Collections.Generic.IList<HotDocumentItemCli> documents)
            {
                // There is no success flag here: every call that finds a live client raises
                // OnHotDocumentListUpdate. Whatever list arrives, an empty one included, is
                // wrapped in HotDocumentItemListCli.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.raise_OnHotDocumentListUpdate(new HotDocumentItemListCli(documents));
                }
            }
        }


        /// <summary>
        /// 文档公告板回调函数辅助类。
        /// </summary>
        private class NoticeDocumentListEventCallbackCli : DocumentEventCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public NoticeDocumentListEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }
        }

        /// <summary>
        /// 删除文档回调函数辅助类。
        /// </summary>
        private class DeleteDocumentEventCallbackCli : DocumentEventCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public DeleteDocumentEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }
        }

        /// <summary>
        /// 收到即将打开的文档的回调函数辅助类。
        /// </summary>
        private class WillOpenDocumentRecieveEventCallbackCli : WillOpenDocumentCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public WillOpenDocumentRecieveEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理收到即将打开的文档的回调函数。
            /// </summary>
            public override void OnCallback(string oldDocumentID, string newDocumentID)
            {
                // Both IDs pass through unchanged, old first and then new, matching value0 and
                // value1 of raise_OnWillOpenDocumentRecieve.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.raise_OnWillOpenDocumentRecieve(oldDocumentID, newDocumentID);
                }
            }
        }

        /// <summary>
        /// 通知文档上传响应回调函数辅助类。
        /// </summary>
        private class NotifyDocumentUploadResponseEventCallbackCli : UploadResponseCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 项目上传成功响应委托实例。
            /// </summary>
            private ILibWBClient.OnDocumentUploadSuccessDelegate m_OnSuccess;

            /// <summary>
            /// 项目上传失败响应委托实例。
            /// </summary>
            private ILibWBClient.OnDocumentUploadFailedDelegate m_OnFailed;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public NotifyDocumentUploadResponseEventCallbackCli(LibWBClient libWBClient,
                ILibWBClient.OnDocumentUploadSuccessDelegate onSuccess,
                ILibWBClient.OnDocumentUploadFailedDelegate onFailed)
            {
                // Keeps the two per-upload delegates next to the client reference; either may be
                // null.
                m_LibWBClient = new WeakWBClientRef(libWBClient);
                m_OnSuccess = onSuccess;
                m_OnFailed = onFailed;
            }

            /// <summary>
            /// 处理文档上传响应的回调函数。成功时传文档ID，失败时传原因。
            /// </summary>
            public override void OnCallback(bool success, string documentIDOrReason, string title)
            {
                // The client's Target gates the delegates even though the caller supplied them
                // directly. If Target is null, neither onSuccess nor onFailed runs for this
                // upload.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    // The same string means different things by branch: on success it is the new
                    // document ID, on failure the reason text; title goes to both. With
                    // success=true and a null m_OnSuccess nothing runs, because the else-if tests
                    // m_OnFailed only when success is false.
                    if (success)
                    {
                        if (m_OnSuccess != null)
                            m_OnSuccess(documentIDOrReason, title);
                    }
                    else if (m_OnFailed != null)
                    {
                        m_OnFailed(documentIDOrReason, title);
                    }
                }
            }
        }

        /// <summary>
        /// 通知文档已经创建回调函数辅助类。
        /// </summary>
        private class NoticeDocumentCreatedEventCallbackCli : LiveServerEventCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public NoticeDocumentCreatedEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }
        }

        /// <summary>
        /// 通知文档创建失败回调函数辅助类。
        /// </summary>
        private class NoticeDocumentCreationFailedEventCallbackCli : NoticeCreationFailedCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public NoticeDocumentCreationFailedEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理文档创建失败通知的回调函数。
            /// </summary>
            public override void OnCallback(string reason, string title)
            {
                // Reason and title pass unchanged to raise_OnNoticeDocumentCreationFailed; this
                // helper is the only caller of that raise method in the class.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.raise_OnNoticeDocumentCreationFailed(reason, title);
                }
            }
        }

        /// <summary>
        /// 通知打开文档响应回调函数辅助类。
        /// </summary>
        private class NotifyOpenDocumentResponseEventCallbackCli :
            BoolCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public NotifyOpenDocumentResponseEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理通知打开文档响应事件的回调函数。
            /// </summary>
            /// <param name="success">打开文档是否成功，若成功，则该值为 <c>true</c> ；反之则为 <c>false</c>。</param>
            public override void OnCallback(
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
            {
                // Leaves the success-or-failure choice to NotifyOpenDocumentResponse instead of
                // raising an event here, so that mapping sits in one private method.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.NotifyOpenDocumentResponse(success);
                }
            }
        }



        /// <summary>
        /// 打开文档回调函数辅助类。
        /// </summary>
        private class OpenDocumentEventCallbackCli : DocumentEventCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public OpenDocumentEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }
        }


        /// <summary>
        /// 通知开始共享文档响应回调函数辅助类。
        /// </summary>
        private class NotifyStartShareDocumentResponseCallbackCli :
            BoolCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public NotifyStartShareDocumentResponseCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理通知开始共享文档响应事件的回调函数。
            /// </summary>
            /// <param name="success">开始共享文档是否成功，若成功，则该值为 <c>true</c> ；反之则为 <c>false</c>。</param>
            public override void OnCallback(
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
            {
                // Hands the flag to NotifyStartShareDocumentResponse, which turns a start-share
                // result into the Publish pair of events.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.NotifyStartShareDocumentResponse(success);
                }
            }
        }

        /// <summary>
        /// 通知取消共享文档响应回调函数辅助类。
        /// </summary>
        private class NotifyUnshareDocumentResponseCallbackCli :
            BoolCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public NotifyUnshareDocumentResponseCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理通知取消共享文档响应事件的回调函数。
            /// </summary>
            /// <param name="success">取消共享文档是否成功，若成功，则该值为 <c>true</c> ；反之则为 <c>false</c>。</param>
            public override void OnCallback(
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
            {
                // Hands the flag to NotifyUnshareDocumentResponse, which raises the Unpublish
                // pair.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.NotifyUnshareDocumentResponse(success);
                }
            }
        }

        /// <summary>
        /// 通知删除文档响应回调函数辅助类。
        /// </summary>
        private class NotifyDeleteDocumentResponseCallbackCli :
            BoolCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public NotifyDeleteDocumentResponseCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理通知删除文档响应事件的回调函数。
            /// </summary>
            /// <param name="success">删除文档是否成功，若成功，则该值为 <c>true</c> ；反之则为 <c>false</c>。</param>
            public override void OnCallback(
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
            {
                // Routes the flag to NotifyDeleteDocumentResponse, which raises
                // OnDeleteDocumentSuccess or OnDeleteDocumentFailed.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.NotifyDeleteDocumentResponse(success);
                }
            }
        }

        /// <summary>
        /// 通知会话笔记本响应回调函数辅助类。
        /// </summary>
        private class OpenSketchBookResponseCallbackCli :
            BoolCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public OpenSketchBookResponseCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理通知打开会话笔记本响应事件的回调函数。
            /// </summary>
            /// <param name="success">打开会话笔记本是否成功，若成功，则该值为 <c>true</c> ；反之则为 <c>false</c>。</param>
            public override void OnCallback(
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
            {
                // Routes the flag to NotifyOpenSketchBookResponse. The U1 marshalling on the
                // parameter treats the flag as a one-byte boolean.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.NotifyOpenSketchBookResponse(success);
                }
            }
        }

        /// <summary>
        /// 通知从服务器移除文件回调函数辅助类。
        /// </summary>
        private class RemoveFromServerResponseCallbackCli :
            BoolCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public RemoveFromServerResponseCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理通知从服务器移除文件响应事件的回调函数。
            /// </summary>
            /// <param name="success">从服务器移除文件响应是否成功，若成功，则该值为 <c>true</c> ；反之则为 <c>false</c>。</param>
            public override void OnCallback(
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
            {
                // Routes the flag to NotifyRemoveFromServerResponse, which raises the
                // RemoveFromServer success or failed event.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.NotifyRemoveFromServerResponse(success);
                }
            }
        }

        /// <summary>
        /// 成为共享者事件回调函数辅助类。
        /// </summary>
        private class BecomePublisherEventCallbackCli : VoidCallbackBase
        {
            /// <summary>
            /// 指向LibVM5WB客户端DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibVM5WB客户端DLL客户端对象。</param>
            public BecomePublisherEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理成为共享者事件的回调函数。
            /// </summary>
            public override void OnCallback()
            {
                // There is no payload: a live client goes through NotifyBecomePublisherEvent,
                // which raises OnBecomePublisher.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.NotifyBecomePublisherEvent();
                }
            }

        }

        /// <summary>
        /// 断线事件回调函数辅助类。
        /// </summary>
        private class DisconnectToLiveServerEventCallbackCli : LiveServerEventCallbackBase
        {
            /// <summary>
            /// 指向LibWBClient DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibWBClient DLL客户端对象。</param>
            public DisconnectToLiveServerEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理断线事件的回调函数。
            /// </summary>
            public override void OnCallback(string reason)
            {
                // The reason arrives as a managed string and is raised as is.
                // NotifyDisconnectToLiveServerEvent below is a separate path that first converts a
                // native string.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.raise_OnDisconnectToLiveServer(reason);
                }
            }
        }

        /// <summary>
        /// 连接失败事件回调函数辅助类。
        /// </summary>
        private class ConnectFailedToLiveServerEventCallbackCli : LiveServerEventCallbackBase
        {
            /// <summary>
            /// 指向LibWBClient DLL客户端对象的弱指针。
            /// </summary>
            private readonly WeakWBClientRef m_LibWBClient;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="libWBClient">LibWBClient DLL客户端对象。</param>
            public ConnectFailedToLiveServerEventCallbackCli(LibWBClient libWBClient)
            {
                m_LibWBClient = new WeakWBClientRef(libWBClient);
            }

            /// <summary>
            /// 处理连接失败事件的回调函数。
            /// </summary>
            public override void OnCallback(string reason)
            {
                // Works like the disconnect helper but raises OnConnectFailedToLiveServer. The
                // reason is not checked, so a null or empty string reaches handlers unchanged.
                LibWBClient libWBClient = m_LibWBClient.Target;
                if (libWBClient != null)
                {
                    libWBClient.raise_OnConnectFailedToLiveServer(reason);
                }
            }
        }

        /// <summary>
        /// 请求冷文档列表成功响应委托实例。
        /// </summary>
        private ILibWBClient.OnColdDocumentListUpdateSuccessDelegate m_OnColdDocumentListUpdateSuccess;

        /// <summary>
        /// 请求冷文档列表失败委托实例。
        /// </summary>
        private ILibWBClient.OnColdDocumentListUpdateFailedDelegate m_OnColdDocumentListUpdateFailed;

        /// <summary>
        /// 刷新热文档列表响应委托实例。
        /// </summary>
        private ILibWBClient.OnHotDocumentListUpdateDelegate m_OnHotDocumentListUpdate;


        /// <summary>
        /// 收到正在打开的文档ID响应委托实例。
        /// </summary>
        private ILibWBClient.OnWillOpenDocumentRecieveDelegate m_OnWillOpenDocumentRecieve;

        /// <summary>
        /// 打开文档成功响应委托实例。
        /// </summary>
        private ILibWBClient.OnOpenDocumentSuccessDelegate m_OnOpenDocumentSuccess;

        /// <summary>
        /// 打开文档失败响应委托实例。
        /// </summary>
        private ILibWBClient.OnOpenDocumentFailedDelegate m_OnOpenDocumentFailed;

        /// <summary>
        /// 发布文档成功响应委托实例。
        /// </summary>
        private ILibWBClient.OnPublishDocumentSuccessDelegate m_OnPublishDocumentSuccess;

        /// <summary>
        /// 发布文档失败响应委托实例。
        /// </summary>
        private ILibWBClient.OnPublishDocumentFailedDelegate m_OnPublishDocumentFailed;

        /// <summary>
        /// 取消发布文档成功响应委托实例。
        /// </summary>
        private ILibWBClient.OnUnpublishDocumentSuccessDelegate m_OnUnpublishDocumentSuccess;

        /// <summary>
        /// 取消发布文档失败响应委托实例。
        /// </summary>
        private ILibWBClient.OnUnpublishDocumentFailedDelegate m_OnUnpublishDocumentFailed;

        /// <summary>
        /// 删除文档成功响应委托实例。
        /// </summary>
        private ILibWBClient.OnDeleteDocumentSuccessDelegate m_OnDeleteDocumentSuccess;

        /// <summary>
        /// 删除文档失败响应委托实例。
        /// </summary>
        private ILibWBClient.OnDeleteDocumentFailedDelegate m_OnDeleteDocumentFailed;


        /// <summary>
        /// 打开会话本成功响应委托实例。
        /// </summary>
        private ILibWBClient.OnOpenSketchBookSuccessDelegate m_OnOpenSketchBookSuccess;

        /// <summary>
        /// 打开会话本失败响应委托实例。
        /// </summary>
        private ILibWBClient.OnOpenSketchBookFailedDelegate m_OnOpenSketchBookFailed;

        /// <summary>
        /// 从服务器移除文档成功响应委托实例。
        /// </summary>
        private ILibWBClient.OnRemoveFromServerSuccessDelegate m_OnRemoveFromServerSuccess;

        /// <summary>
        /// 从服务器移除文档失败响应委托实例。
        /// </summary>
        private ILibWBClient.OnRemoveFromServerFailedDelegate m_OnRemoveFromServerFailed;

        /// <summary>
        /// 成为发布者委托实例。
        /// </summary>
        private ILibWBClient.OnBecomePublisherDelegate m_OnBecomePublisher;

        /// <summary>
        /// 断线委托实例。
        /// </summary>
        private ILibWBClient.OnDisconnectToLiveServerDelegate m_OnDisconnectToLiveServer;

        /// <summary>
        /// 断线重新连接失败委托实例。
        /// </summary>
        private ILibWBClient.OnConnectFailedToLiveServerDelegate m_OnConnectFailedToLiveServer;

        /// <summary>
        /// 通知文档创建失败委托实例。
        /// </summary>
        private ILibWBClient.OnNoticeDocumentCreationFailedDelegate m_OnNoticeDocumentCreationFailed;

        /// <summary>
        /// 托管层调度器，用于解决跨线程问题。
        /// </summary>
        private System.Windows.Threading.Dispatcher m_Dispatcher;

        /// <summary>
        /// Live的客户端对象。
        /// </summary>
        private readonly WhiteboardClientHandle m_WhiteboardClient;

        /// <summary>
        /// 白板客户端事件接收器。
        /// </summary>
        private readonly WhiteboardEventSink m_WBEventSink;

        /// <summary>
        /// 下载器
        /// </summary>
        private IDownloaderCli m_Downloader;


        /// <summary>
        /// 请求冷文档列表成功响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnColdDocumentListUpdateSuccessDelegate OnColdDocumentListUpdateSuccess
        {
            // Synchronized on an instance accessor locks this object, so concurrent add and remove
            // calls on one client cannot lose each other's update of the field. The same lock is
            // shared by every Synchronized accessor in this class.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine returns a new multicast delegate, or value itself when the
                // field is null. Subscribing the same handler twice therefore makes it run twice
                // per raise.
                m_OnColdDocumentListUpdateSuccess = (ILibWBClient.OnColdDocumentListUpdateSuccessDelegate)Delegate.Combine(m_OnColdDocumentListUpdateSuccess, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                // Delegate.Remove drops only the last matching occurrence. With handler A added
                // twice, one remove leaves one A. Removing a handler that was never added leaves
                // the field unchanged, and removing the last handler sets the field to null.
                m_OnColdDocumentListUpdateSuccess = (ILibWBClient.OnColdDocumentListUpdateSuccessDelegate)Delegate.Remove(m_OnColdDocumentListUpdateSuccess, value);
            }
        }

        /// <summary>
        /// 引发请求冷文档列表成功响应事件。
        /// </summary>
        /// <param name="value0">冷文档列表。</param>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnColdDocumentListUpdateSuccess(ColdDocumentItemListCli value0)
        {
            // Copying the field to a local means a concurrent remove cannot make it null between
            // the check and the call. The raise does not take the accessor lock. Handlers run on
            // the thread that called the raise, and an exception from one handler stops the rest
            // of the invocation list.
            ILibWBClient.OnColdDocumentListUpdateSuccessDelegate f = m_OnColdDocumentListUpdateSuccess;
            if (f != null)
                f(value0);
        }

        /// <summary>
        /// 请求冷文档列表失败响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnColdDocumentListUpdateFailedDelegate OnColdDocumentListUpdateFailed
        {
            // Follows the same locking and Combine/Remove rules as the success event.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnColdDocumentListUpdateFailed = (ILibWBClient.OnColdDocumentListUpdateFailedDelegate)Delegate.Combine(m_OnColdDocumentListUpdateFailed, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnColdDocumentListUpdateFailed = (ILibWBClient.OnColdDocumentListUpdateFailedDelegate)Delegate.Remove(m_OnColdDocumentListUpdateFailed, value);
            }
        }

        /// <summary>
        /// 引发请求冷文档列表失败响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnColdDocumentListUpdateFailed()
        {
            // No data is passed on failure, so handlers cannot learn the cause of the failure from
            // this event.
            ILibWBClient.OnColdDocumentListUpdateFailedDelegate f = m_OnColdDocumentListUpdateFailed;
            if (f != null)
                f();
        }

        /// <summary>
        /// 刷新热文档列表响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnHotDocumentListUpdateDelegate OnHotDocumentListUpdate
        {
            // The hot-list event follows the same add and remove pattern.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnHotDocumentListUpdate = (ILibWBClient.OnHotDocumentListUpdateDelegate)Delegate.Combine(m_OnHotDocumentListUpdate, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnHotDocumentListUpdate = (ILibWBClient.OnHotDocumentListUpdateDelegate)Delegate.Remove(m_OnHotDocumentListUpdate, value);
            }
        }

        /// <summary>
        /// 引发刷新热文档列表响应事件。
        /// </summary>
        /// <param name="value0">热文档列表。</param>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnHotDocumentListUpdate(HotDocumentItemListCli value0)
        {
            // Called only by the hot-list helper, which always passes a wrapped list.
            ILibWBClient.OnHotDocumentListUpdateDelegate f = m_OnHotDocumentListUpdate;
            if (f != null)
                f(value0);
        }


        /// <summary>
        /// 收到正在打开的文档ID响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnWillOpenDocumentRecieveDelegate OnWillOpenDocumentRecieve
        {
            // Follows the same accessor pattern, for a handler that takes two strings.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnWillOpenDocumentRecieve = (ILibWBClient.OnWillOpenDocumentRecieveDelegate)Delegate.Combine(m_OnWillOpenDocumentRecieve, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnWillOpenDocumentRecieve = (ILibWBClient.OnWillOpenDocumentRecieveDelegate)Delegate.Remove(m_OnWillOpenDocumentRecieve, value);
            }
        }

        /// <summary>
        /// 引发收到正在打开的文档ID响应事件。
        /// </summary>
        /// <param name="value0">旧文档ID。</param>
        /// <param name="value1">新文档ID。</param>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnWillOpenDocumentRecieve(string value0, string value1)
        {
            // Called by the will-open helper with managed strings and by
            // NotifyWillOpenDocumentRecieveEvent after native conversion; both callers pass old
            // before new.
            ILibWBClient.OnWillOpenDocumentRecieveDelegate f = m_OnWillOpenDocumentRecieve;
            if (f != null)
                f(value0, value1);
        }

        /// <summary>
        /// 打开文档成功响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnOpenDocumentSuccessDelegate OnOpenDocumentSuccess
        {
            // Open-document success subscribers are combined under the instance lock like the
            // other events.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnOpenDocumentSuccess = (ILibWBClient.OnOpenDocumentSuccessDelegate)Delegate.Combine(m_OnOpenDocumentSuccess, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnOpenDocumentSuccess = (ILibWBClient.OnOpenDocumentSuccessDelegate)Delegate.Remove(m_OnOpenDocumentSuccess, value);
            }
        }

        /// <summary>
        /// 引发打开文档成功响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnOpenDocumentSuccess()
        {
            // Reached only through NotifyOpenDocumentResponse when success is true.
            ILibWBClient.OnOpenDocumentSuccessDelegate f = m_OnOpenDocumentSuccess;
            if (f != null)
                f();
        }

        /// <summary>
        /// 打开文档失败响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnOpenDocumentFailedDelegate OnOpenDocumentFailed
        {
            // The failure counterpart uses the same locked Combine and Remove.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnOpenDocumentFailed = (ILibWBClient.OnOpenDocumentFailedDelegate)Delegate.Combine(m_OnOpenDocumentFailed, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnOpenDocumentFailed = (ILibWBClient.OnOpenDocumentFailedDelegate)Delegate.Remove(m_OnOpenDocumentFailed, value);
            }
        }

        /// <summary>
        /// 引发打开文档失败响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnOpenDocumentFailed()
        {
            // Reached through NotifyOpenDocumentResponse when success is false; handlers get no
            // reason.
            ILibWBClient.OnOpenDocumentFailedDelegate f = m_OnOpenDocumentFailed;
            if (f != null)
                f();
        }

        /// <summary>
        /// 发布文档成功响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnPublishDocumentSuccessDelegate OnPublishDocumentSuccess
        {
            // The Publish events are fed by start-share responses; no method in this class is
            // named Publish.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnPublishDocumentSuccess = (ILibWBClient.OnPublishDocumentSuccessDelegate)Delegate.Combine(m_OnPublishDocumentSuccess, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnPublishDocumentSuccess = (ILibWBClient.OnPublishDocumentSuccessDelegate)Delegate.Remove(m_OnPublishDocumentSuccess, value);
            }
        }

        /// <summary>
        /// 引发发布文档成功响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnPublishDocumentSuccess()
        {
            // Raised by NotifyStartShareDocumentResponse when its flag is true.
            ILibWBClient.OnPublishDocumentSuccessDelegate f = m_OnPublishDocumentSuccess;
            if (f != null)
                f();
        }

        /// <summary>
        /// 发布文档失败响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnPublishDocumentFailedDelegate OnPublishDocumentFailed
        {
            // Failed-publish subscribers use the same locked accessors.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnPublishDocumentFailed = (ILibWBClient.OnPublishDocumentFailedDelegate)Delegate.Combine(m_OnPublishDocumentFailed, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnPublishDocumentFailed = (ILibWBClient.OnPublishDocumentFailedDelegate)Delegate.Remove(m_OnPublishDocumentFailed, value);
            }
        }

        /// <summary>
        /// 引发发布文档失败响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnPublishDocumentFailed()
        {
            // Raised by NotifyStartShareDocumentResponse when its flag is false.
            ILibWBClient.OnPublishDocumentFailedDelegate f = m_OnPublishDocumentFailed;
            if (f != null)
                f();
        }

        /// <summary>
        /// 取消发布文档成功响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnUnpublishDocumentSuccessDelegate OnUnpublishDocumentSuccess
        {
            // The Unpublish events correspond to unshare responses.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnUnpublishDocumentSuccess = (ILibWBClient.OnUnpublishDocumentSuccessDelegate)Delegate.Combine(m_OnUnpublishDocumentSuccess, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnUnpublishDocumentSuccess = (ILibWBClient.OnUnpublishDocumentSuccessDelegate)Delegate.Remove(m_OnUnpublishDocumentSuccess, value);
            }
        }

        /// <summary>
        /// 引发取消发布文档成功响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnUnpublishDocumentSuccess()
        {
            // Raised by NotifyUnshareDocumentResponse on true.
            ILibWBClient.OnUnpublishDocumentSuccessDelegate f = m_OnUnpublishDocumentSuccess;
            if (f != null)
                f();
        }

        /// <summary>
        /// 取消发布文档失败响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnUnpublishDocumentFailedDelegate OnUnpublishDocumentFailed
        {
            // Same accessor pattern for the failed unpublish event.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnUnpublishDocumentFailed = (ILibWBClient.OnUnpublishDocumentFailedDelegate)Delegate.Combine(m_OnUnpublishDocumentFailed, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnUnpublishDocumentFailed = (ILibWBClient.OnUnpublishDocumentFailedDelegate)Delegate.Remove(m_OnUnpublishDocumentFailed, value);
            }
        }

        /// <summary>
        /// 引发取消发布文档失败响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnUnpublishDocumentFailed()
        {
            // Raised by NotifyUnshareDocumentResponse on false.
            ILibWBClient.OnUnpublishDocumentFailedDelegate f = m_OnUnpublishDocumentFailed;
            if (f != null)
                f();
        }

        /// <summary>
        /// 删除文档成功响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnDeleteDocumentSuccessDelegate OnDeleteDocumentSuccess
        {
            // Delete events are raised from NotifyDeleteDocumentResponse.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnDeleteDocumentSuccess = (ILibWBClient.OnDeleteDocumentSuccessDelegate)Delegate.Combine(m_OnDeleteDocumentSuccess, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnDeleteDocumentSuccess = (ILibWBClient.OnDeleteDocumentSuccessDelegate)Delegate.Remove(m_OnDeleteDocumentSuccess, value);
            }
        }

        /// <summary>
        /// 引发删除文档成功响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnDeleteDocumentSuccess()
        {
            // Runs for a true delete flag.
            ILibWBClient.OnDeleteDocumentSuccessDelegate f = m_OnDeleteDocumentSuccess;
            if (f != null)
                f();
        }

        /// <summary>
        /// 删除文档失败响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnDeleteDocumentFailedDelegate OnDeleteDocumentFailed
        {
            // Same locked accessors for the failed delete event.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnDeleteDocumentFailed = (ILibWBClient.OnDeleteDocumentFailedDelegate)Delegate.Combine(m_OnDeleteDocumentFailed, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnDeleteDocumentFailed = (ILibWBClient.OnDeleteDocumentFailedDelegate)Delegate.Remove(m_OnDeleteDocumentFailed, value);
            }
        }

        /// <summary>
        /// 引发删除文档失败响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnDeleteDocumentFailed()
        {
            // Runs for a false delete flag.
            ILibWBClient.OnDeleteDocumentFailedDelegate f = m_OnDeleteDocumentFailed;
            if (f != null)
                f();
        }

        /// <summary>
        /// 打开会话本成功响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnOpenSketchBookSuccessDelegate OnOpenSketchBookSuccess
        {
            // Sketch book events are fed by the helper installed as SketchBookCallback.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnOpenSketchBookSuccess = (ILibWBClient.OnOpenSketchBookSuccessDelegate)Delegate.Combine(m_OnOpenSketchBookSuccess, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnOpenSketchBookSuccess = (ILibWBClient.OnOpenSketchBookSuccessDelegate)Delegate.Remove(m_OnOpenSketchBookSuccess, value);
            }
        }

        /// <summary>
        /// 引发打开会话本成功响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnOpenSketchBookSuccess()
        {
            // Raised by NotifyOpenSketchBookResponse on true.
            ILibWBClient.OnOpenSketchBookSuccessDelegate f = m_OnOpenSketchBookSuccess;
            if (f != null)
                f();
        }

        /// <summary>
        /// 打开会话本失败响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnOpenSketchBookFailedDelegate OnOpenSketchBookFailed
        {
            // Same locked Combine and Remove for the failed case.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnOpenSketchBookFailed = (ILibWBClient.OnOpenSketchBookFailedDelegate)Delegate.Combine(m_OnOpenSketchBookFailed, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnOpenSketchBookFailed = (ILibWBClient.OnOpenSketchBookFailedDelegate)Delegate.Remove(m_OnOpenSketchBookFailed, value);
            }
        }

        /// <summary>
        /// 引发打开会话本失败响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnOpenSketchBookFailed()
        {
            // Raised by NotifyOpenSketchBookResponse on false.
            ILibWBClient.OnOpenSketchBookFailedDelegate f = m_OnOpenSketchBookFailed;
            if (f != null)
                f();
        }

        /// <summary>
        /// 从服务器移除文档成功响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnRemoveFromServerSuccessDelegate OnRemoveFromServerSuccess
        {
            // Remove-from-server events are raised from NotifyRemoveFromServerResponse.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnRemoveFromServerSuccess = (ILibWBClient.OnRemoveFromServerSuccessDelegate)Delegate.Combine(m_OnRemoveFromServerSuccess, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnRemoveFromServerSuccess = (ILibWBClient.OnRemoveFromServerSuccessDelegate)Delegate.Remove(m_OnRemoveFromServerSuccess, value);
            }
        }

        /// <summary>
        /// 引发从服务器移除文档成功响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnRemoveFromServerSuccess()
        {
            // Runs for a true flag.
            ILibWBClient.OnRemoveFromServerSuccessDelegate f = m_OnRemoveFromServerSuccess;
            if (f != null)
                f();
        }

        /// <summary>
        /// 从服务器移除文档失败响应事件。
        /// </summary>
        public virtual event ILibWBClient.OnRemoveFromServerFailedDelegate OnRemoveFromServerFailed
        {
            // Same accessor pattern for the failed case.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnRemoveFromServerFailed = (ILibWBClient.OnRemoveFromServerFailedDelegate)Delegate.Combine(m_OnRemoveFromServerFailed, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnRemoveFromServerFailed = (ILibWBClient.OnRemoveFromServerFailedDelegate)Delegate.Remove(m_OnRemoveFromServerFailed, value);
            }
        }

        /// <summary>
        /// 引发从服务器移除文档失败响应事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnRemoveFromServerFailed()
        {
            // Runs for a false flag.
            ILibWBClient.OnRemoveFromServerFailedDelegate f = m_OnRemoveFromServerFailed;
            if (f != null)
                f();
        }

        /// <summary>
        /// 成为发布者事件。
        /// </summary>
        public virtual event ILibWBClient.OnBecomePublisherDelegate OnBecomePublisher
        {
            // The become-publisher event has no arguments.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnBecomePublisher = (ILibWBClient.OnBecomePublisherDelegate)Delegate.Combine(m_OnBecomePublisher, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnBecomePublisher = (ILibWBClient.OnBecomePublisherDelegate)Delegate.Remove(m_OnBecomePublisher, value);
            }
        }

        /// <summary>
        /// 引发成为发布者事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnBecomePublisher()
        {
            // Reached from NotifyBecomePublisherEvent.
            ILibWBClient.OnBecomePublisherDelegate f = m_OnBecomePublisher;
            if (f != null)
                f();
        }

        /// <summary>
        /// 断线事件。
        /// </summary>
        public virtual event ILibWBClient.OnDisconnectToLiveServerDelegate OnDisconnectToLiveServer
        {
            // Disconnect subscribers receive the reason string.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnDisconnectToLiveServer = (ILibWBClient.OnDisconnectToLiveServerDelegate)Delegate.Combine(m_OnDisconnectToLiveServer, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnDisconnectToLiveServer = (ILibWBClient.OnDisconnectToLiveServerDelegate)Delegate.Remove(m_OnDisconnectToLiveServer, value);
            }
        }

        /// <summary>
        /// 引发断线事件。
        /// </summary>
        /// <param name="value0">断线原因描述。</param>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnDisconnectToLiveServer(string value0)
        {
            // Called both by the helper that receives a managed reason and by
            // NotifyDisconnectToLiveServerEvent after native conversion.
            ILibWBClient.OnDisconnectToLiveServerDelegate f = m_OnDisconnectToLiveServer;
            if (f != null)
                f(value0);
        }

        /// <summary>
        /// 断线重新连接失败事件。
        /// </summary>
        public virtual event ILibWBClient.OnConnectFailedToLiveServerDelegate OnConnectFailedToLiveServer
        {
            // Connect-failed subscribers also receive a reason string.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnConnectFailedToLiveServer = (ILibWBClient.OnConnectFailedToLiveServerDelegate)Delegate.Combine(m_OnConnectFailedToLiveServer, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnConnectFailedToLiveServer = (ILibWBClient.OnConnectFailedToLiveServerDelegate)Delegate.Remove(m_OnConnectFailedToLiveServer, value);
            }
        }

        /// <summary>
        /// 引发断线重新连接失败事件。
        /// </summary>
        /// <param name="value0">连接失败原因描述。</param>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnConnectFailedToLiveServer(string value0)
        {
            // Called by the connect-failed helper and by NotifyConnectFailedToLiveServerEvent.
            ILibWBClient.OnConnectFailedToLiveServerDelegate f = m_OnConnectFailedToLiveServer;
            if (f != null)
                f(value0);
        }

        /// <summary>
        /// 通知文档创建失败事件。
        /// </summary>
        public virtual event ILibWBClient.OnNoticeDocumentCreationFailedDelegate OnNoticeDocumentCreationFailed
        {
            // The creation-failed event carries two strings.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnNoticeDocumentCreationFailed = (ILibWBClient.OnNoticeDocumentCreationFailedDelegate)Delegate.Combine(m_OnNoticeDocumentCreationFailed, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnNoticeDocumentCreationFailed = (ILibWBClient.OnNoticeDocumentCreationFailedDelegate)Delegate.Remove(m_OnNoticeDocumentCreationFailed, value);
            }
        }
        /// <summary>
        /// 引发通知文档创建失败事件。
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_OnNoticeDocumentCreationFailed(string value0, string value1)
        {
            // value0 is the reason and value1 the title, in the order the creation-failed helper
            // passes them.
            ILibWBClient.OnNoticeDocumentCreationFailedDelegate f = m_OnNoticeDocumentCreationFailed;
            if (f != null)
                f(value0,value1);
        }

        /// <summary>
        /// Reads two native strings in place instead of receiving managed ones. For each string it
        /// picks the character pointer from the string object's layout and converts it to a managed
        /// string. It then raises the will-open event with the old ID before the new one.
        /// </summary>
        private unsafe void NotifyWillOpenDocumentRecieveEvent(NativeString* oldDocumentID, NativeString* newDocumentID)
        {
            // Starts from the 16-byte inline buffer _Bx._Buf, which holds the text while it fits
            // there.
            sbyte* p = oldDocumentID->_Bx._Buf;
            // When the reserved capacity _Myres is 16 or more, the text is stored outside the
            // object and its address is the object's first word, read here as a 32-bit int. For
            // example, _Myres 15 keeps the inline buffer, while _Myres 31 switches to the stored
            // address.
            if (16U <= oldDocumentID->_Myres)
                p = (sbyte*)(void*)*(int*)oldDocumentID;
            // Utf8UnicodeConverter.ToUnicode builds the managed string from the selected sbyte
            // pointer alone; no length is passed with it.
            System.String managedOldDocumentID = Utf8UnicodeConverter.ToUnicode(p);
            // The new ID is checked separately because the two strings can use different storage,
            // for example a short old ID held inline and a long new ID stored outside.
            sbyte* p2 = newDocumentID->_Bx._Buf;
            if (16U <= newDocumentID->_Myres)
                p2 = (sbyte*)(void*)*(int*)newDocumentID;
            System.String managedNewDocumentID = Utf8UnicodeConverter.ToUnicode(p2);
            raise_OnWillOpenDocumentRecieve(managedOldDocumentID, managedNewDocumentID);
        }

        /// <summary>
        /// Turns one bool into a choice between two argument-less events, so handlers learn only
        /// whether the open succeeded, not why.
        /// </summary>
        private void NotifyOpenDocumentResponse(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            if (success)
            {
                raise_OnOpenDocumentSuccess();
            }
            else
            {
                raise_OnOpenDocumentFailed();
            }
        }

        /// <summary>
        /// A true start-share result raises OnPublishDocumentSuccess and a false one raises
        /// OnPublishDocumentFailed; exactly one of the two fires per call.
        /// </summary>
        private void NotifyStartShareDocumentResponse(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            if (success)
            {
                raise_OnPublishDocumentSuccess();
            }
            else
            {
                raise_OnPublishDocumentFailed();
            }

        }

        /// <summary>
        /// Maps unshare results the same way, onto the Unpublish success and failed events.
        /// </summary>
        private void NotifyUnshareDocumentResponse(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            if (success)
            {
                raise_OnUnpublishDocumentSuccess();
            }
            else
            {
                raise_OnUnpublishDocumentFailed();
            }
        }

        /// <summary>
        /// Maps the delete flag onto OnDeleteDocumentSuccess or OnDeleteDocumentFailed.
        /// </summary>
        private void NotifyDeleteDocumentResponse(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            if (success)
            {
                raise_OnDeleteDocumentSuccess();
            }
            else
            {
                raise_OnDeleteDocumentFailed();
            }

        }


        /// <summary>
        /// Maps the sketch book flag onto OnOpenSketchBookSuccess or OnOpenSketchBookFailed.
        /// </summary>
        private void NotifyOpenSketchBookResponse(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            if (success)
            {
                raise_OnOpenSketchBookSuccess();
            }
            else
            {
                raise_OnOpenSketchBookFailed();
            }

        }

        /// <summary>
        /// Maps the remove flag onto OnRemoveFromServerSuccess or OnRemoveFromServerFailed.
        /// </summary>
        private void NotifyRemoveFromServerResponse(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            if (success)
            {
                raise_OnRemoveFromServerSuccess();
            }
            else
            {
                raise_OnRemoveFromServerFailed();
            }
        }

        /// <summary>
        /// Only raises OnBecomePublisher, so subscribers see the event on whatever thread called
        /// the helper.
        /// </summary>
        private void NotifyBecomePublisherEvent()
        {
            raise_OnBecomePublisher();
        }

        /// <summary>
        /// Uses the same native-string read as the will-open conversion: the inline buffer when
        /// capacity is below 16, otherwise the address stored in the first word. The text is then
        /// converted and raised as the disconnect reason.
        /// </summary>
        private unsafe void NotifyDisconnectToLiveServerEvent(NativeString* reason)
        {
            sbyte* p = reason->_Bx._Buf;
            if (16U <= reason->_Myres)
                p = (sbyte*)(void*)*(int*)reason;
            System.String manageReason = Utf8UnicodeConverter.ToUnicode(p);
            raise_OnDisconnectToLiveServer(manageReason);
        }

        /// <summary>
        /// Converts the connect-failed reason in exactly the same way; only the event raised
        /// differs.
        /// </summary>
        private unsafe void NotifyConnectFailedToLiveServerEvent(NativeString* reason)
        {
            sbyte* p = reason->_Bx._Buf;
            if (16U <= reason->_Myres)
                p = (sbyte*)(void*)*(int*)reason;
            System.String manageReason = Utf8UnicodeConverter.ToUnicode(p);
            raise_OnConnectFailedToLiveServer(manageReason);
        }

        # region IDisposable

        /// <summary>
        /// 释放当前实例占用的资源。
        /// </summary>
        /// <param name="disposing">如果 <paramref name="disposing" /> 为 <c>true</c>，则此方法是从方法 
        /// <see cref="Dispose()"/> 中调用的，需要释放当前对象引用的资源。</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing path touches the fields; with disposing false, nothing is
            // released.
            if (disposing)
            {
                // 释放当前对象引用的，且实现了 System.IDisposable 接口的其他类型的实例所分配的资源。
                try
                {
                    // Disposed inside try, so if this call throws, the finally block still
                    // disposes m_WhiteboardClient; the sink's exception then propagates once the
                    // handle has been released.
                    m_WBEventSink.Dispose();
                }
                finally
                {
                    // Runs whether or not the sink's Dispose succeeded. Dispose does not touch
                    // m_Engine or the callbacks installed on it.
                    m_WhiteboardClient.Dispose();
                }
            }
        }

        /// <summary>
        /// 释放当前实例使用的所有资源。
        /// </summary>
        public void Dispose()
        {
            // 通知当前对象的使用者不要再调用被释放对象拥有的，且实现了 IDisposable 的任何其他对象的 Finalize 方法。
            GC.SuppressFinalize(this);
            // 释放使用当前实例分配的所有资源。
            Dispose(true);
        }

        # endregion

    }
}
