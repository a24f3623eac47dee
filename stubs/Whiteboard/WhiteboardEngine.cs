// Stand-in for the native whiteboard engine behind LibWBClient (vrms5::core::whiteboard::WhiteboardClient, its process
// init/uninit) and for the servers it talks to: the whiteboard portal (stored "cold" documents) and the live server
// (the conference's "hot" documents and who shares which). Documents, pages and annotations are kept in memory;
// every answer goes back through the callbacks LibWBClient registered and through the conference program's event sink.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace libvm5wbWrapper
{
	internal class WhiteboardEngine
	{
		// Page size of a converted document or a blank page, in page units.
		private static readonly Size PageSize = new Size(1280, 720);

		// The engine's own log settings; this stand-in writes no engine log.
		public static void Initialize(string logDirectory, uint rotateFileSize, uint rotateFileCount, WhiteboardLogLevel_tag logLevel)
		{
		}

		private sealed class Document
		{
			public string ID;
			public string Title;
			public string Owner;
			public ulong Timestamp;
			public WBHotDocumentState_tag State;
			public DocumentEditorCli Editor;
			public List<string> ContentIDs = new List<string>();
			public List<HotDocumentItemCli> Items = new List<HotDocumentItemCli>();
		}

		public ColdListCallbackBase ColdListCallback;
		public DocumentEventCallbackBase HotListCallback;
		public WillOpenDocumentCallbackBase WillOpenDocumentCallback;
		public NoticeCreationFailedCallbackBase CreationFailedCallback;
		public BoolCallbackBase OpenDocumentCallback;
		public BoolCallbackBase StartShareCallback;
		public BoolCallbackBase UnshareCallback;
		public BoolCallbackBase SketchBookCallback;
		public VoidCallbackBase BecomePublisherCallback;
		public LiveServerEventCallbackBase DisconnectCallback;
		public LiveServerEventCallbackBase ConnectFailedCallback;

		private readonly object m_Lock = new object();
		private readonly IWBEventSinkCli m_Sink;
		private readonly IDownloaderCli m_Downloader;
		private readonly List<Document> m_Hot = new List<Document>();
		private readonly List<Document> m_Cold = new List<Document>();
		private bool m_PortalConnected;
		private bool m_LiveConnected;
		private string m_LiveURL;
		private string m_ParticipantID;
		private Document m_Shared;

		public WhiteboardEngine(IWBEventSinkCli sink, IDownloaderCli downloader)
		{
			m_Sink = sink;
			m_Downloader = downloader;
		}

		public void ConnectToPortalServer(string url, string conferenceID, string token)
		{
			lock (m_Lock)
				m_PortalConnected = !string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(conferenceID);
		}

		/// <summary>
		/// Needs the portal connection; once connected the conference's document list is sent.
		/// </summary>
		public void ConnectToLiveServer(string url, string conferenceID, string token, string participantID)
		{
			lock (m_Lock)
			{
				m_LiveURL = url;
				m_ParticipantID = participantID;
				ReconnectToLiveServer();
			}
		}

		public void ReconnectToLiveServer()
		{
			lock (m_Lock)
			{
				if (!m_PortalConnected || string.IsNullOrEmpty(m_LiveURL))
				{
					m_LiveConnected = false;
					ConnectFailedCallback.OnCallback(m_PortalConnected ? "no live server" : "not connected to the portal server");
					return;
				}
				m_LiveConnected = true;
				PushHotList();
			}
		}

		public void DisconnectFromPortalServer()
		{
			lock (m_Lock)
			{
				m_PortalConnected = false;
				m_LiveConnected = false;
			}
		}

		/// <summary>
		/// Leaving ends this client's share, then both connections.
		/// </summary>
		public void CloseConnection()
		{
			lock (m_Lock)
			{
				if (m_Shared != null)
					UnshareDocument(m_Shared.ID);
				m_PortalConnected = false;
				m_LiveConnected = false;
			}
		}

		/// <summary>
		/// Starts sharing a new blank document to write on by hand.
		/// </summary>
		public bool HandWriting()
		{
			lock (m_Lock)
			{
				if (!m_LiveConnected)
					return false;
				Document document = NewDocument("HandWriting", 0, null);
				document.State = WBHotDocumentState_tag.WBHotDocumentState_UP_UPLOADED;
				m_Hot.Add(document);
				PushHotList();
				return StartShareDocument(document.ID);
			}
		}

		/// <summary>
		/// Stores the file on the portal and adds it to the conference: listed as uploading, then converted into pages
		/// (one per PDF page, else one); an empty file fails conversion and is taken off the list again.
		/// </summary>
		public void UploadDocument(string title, string path, UploadResponseCallbackBase response)
		{
			lock (m_Lock)
			{
				if (!m_PortalConnected)
				{
					response.OnCallback(false, "not connected to the portal server", title);
					return;
				}
				if (!File.Exists(path))
				{
					response.OnCallback(false, "file not found", title);
					return;
				}
				byte[] content = File.ReadAllBytes(path);
				Document document = NewDocument(title, CountPages(content), null);
				document.State = WBHotDocumentState_tag.WBHotDocumentState_UPLOAD_UPLOADING;
				m_Hot.Add(document);
				PushHotList();
				response.OnCallback(true, document.ID, title);

				if (content.Length == 0)
				{
					m_Hot.Remove(document);
					CreationFailedCallback.OnCallback("conversion failed", title);
					PushHotList();
					return;
				}
				m_Cold.Add(document);
				ChangeState(document, WBHotDocumentState_tag.WBHotDocumentState_UP_UPLOADED);
				foreach (PageEditorCli page in document.Editor.PageEditorList)
					page.LoadBackground(m_Downloader, document.ID);
			}
		}

		private static int CountPages(byte[] content)
		{
			string text = Encoding.GetEncoding("ISO-8859-1").GetString(content);
			if (!text.StartsWith("%PDF"))
				return 1;
			return Math.Max(1, Regex.Matches(text, @"/Type\s*/Page(?!s)").Count);
		}

		/// <summary>
		/// Shares a listed document: the one shared before is unshared, the sink hears that the document will be
		/// published, the item turns shared, and this client becomes the publisher with the document's editor.
		/// </summary>
		public bool StartShareDocument(string documentID)
		{
			lock (m_Lock)
			{
				Document document = m_Hot.Find(x => x.ID == documentID);
				if (!m_LiveConnected || document == null || document.State == WBHotDocumentState_tag.WBHotDocumentState_UPLOAD_UPLOADING)
				{
					StartShareCallback.OnCallback(false);
					return false;
				}
				if (m_Shared != null && m_Shared != document)
					UnshareDocument(m_Shared.ID);
				if (m_Sink != null)
					m_Sink.OnWillPublishRecieved(documentID);
				m_Shared = document;
				document.Editor.IsPublished = true;
				ChangeState(document, WBHotDocumentState_tag.WBHotDocumentState_UP_SHARED);
				StartShareCallback.OnCallback(true);
				BecomePublisherCallback.OnCallback();
				if (m_Sink != null)
					m_Sink.OnStartShareDocument(document.Editor);
				return true;
			}
		}

		public bool UnshareDocument(string documentID)
		{
			lock (m_Lock)
			{
				Document document = m_Shared;
				if (document == null || document.ID != documentID)
				{
					UnshareCallback.OnCallback(false);
					return false;
				}
				m_Shared = null;
				document.Editor.IsPublished = false;
				ChangeState(document, WBHotDocumentState_tag.WBHotDocumentState_UP_UPLOADED);
				UnshareCallback.OnCallback(true);
				if (m_Sink != null)
					m_Sink.OnUnShareDocument(documentID);
				return true;
			}
		}

		/// <summary>
		/// Brings a stored document into the conference as a new listed document with the same content.
		/// </summary>
		public void OpenDocument(string documentID)
		{
			lock (m_Lock)
			{
				Document stored = m_Cold.Find(x => x.ID == documentID);
				if (!m_LiveConnected || stored == null)
				{
					OpenDocumentCallback.OnCallback(false);
					return;
				}
				Document document = NewDocument(stored.Title, stored.ContentIDs.Count, stored);
				document.State = WBHotDocumentState_tag.WBHotDocumentState_UP_UPLOADED;
				m_Hot.Add(document);
				WillOpenDocumentCallback.OnCallback(documentID, document.ID);
				OpenDocumentCallback.OnCallback(true);
				PushHotList();
				foreach (PageEditorCli page in document.Editor.PageEditorList)
					page.LoadBackground(m_Downloader, document.ID);
			}
		}

		public void UpdateColdDocumentList()
		{
			lock (m_Lock)
			{
				if (!m_PortalConnected)
				{
					ColdListCallback.OnCallback(false, null);
					return;
				}
				List<ColdDocumentItemCli> items = new List<ColdDocumentItemCli>();
				foreach (Document document in m_Cold)
					items.Add(new ColdDocumentItemCli(document.ID, document.Title, document.Owner, document.Owner == m_ParticipantID, document.Timestamp, FirstPage(document)));
				ColdListCallback.OnCallback(true, items);
			}
		}

		/// <summary>
		/// Adds a blank page to the shared document to write on, and shows it.
		/// </summary>
		public void StartSketchBook()
		{
			lock (m_Lock)
			{
				if (m_Shared == null)
				{
					SketchBookCallback.OnCallback(false);
					return;
				}
				m_Shared.Editor.AddBlankPage(PageSize);
				SketchBookCallback.OnCallback(true);
			}
		}

		// A document of pageCount pages whose content is its own upload or, for an opened copy, the stored document's;
		// with no pages it gets one blank page.
		private Document NewDocument(string title, int pageCount, Document contentOf)
		{
			Document document = new Document();
			document.ID = Guid.NewGuid().ToString("N");
			document.Title = title;
			document.Owner = m_ParticipantID;
			document.Timestamp = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			List<PageEditorCli> pages = new List<PageEditorCli>();
			for (int i = 0; i < Math.Max(1, pageCount); i++)
			{
				PageEditorCli page = new PageEditorCli(Guid.NewGuid().ToString("N"), PageSize);
				if (pageCount > 0)
				{
					page.ContentID = contentOf != null ? contentOf.ContentIDs[i] : document.ID + "/" + (i + 1);
					document.ContentIDs.Add(page.ContentID);
				}
				pages.Add(page);
			}
			document.Editor = new DocumentEditorCli(document.ID, pages);
			return document;
		}

		private static PageEditorCli FirstPage(Document document)
		{
			IList<PageEditorCli> pages = document.Editor.PageEditorList;
			return pages.Count > 0 ? pages[0] : null;
		}

		// The list holds new items each time; a document's state changes reach the items last sent.
		private void PushHotList()
		{
			List<HotDocumentItemCli> items = new List<HotDocumentItemCli>();
			foreach (Document document in m_Hot)
			{
				HotDocumentItemCli item = new HotDocumentItemCli(document.ID, document.Title, document.State, FirstPage(document));
				document.Items = new List<HotDocumentItemCli> { item };
				items.Add(item);
			}
			HotListCallback.OnCallback(items);
		}

		private unsafe void ChangeState(Document document, WBHotDocumentState_tag state)
		{
			document.State = state;
			foreach (HotDocumentItemCli item in document.Items)
			{
				vrms5.core.whiteboard.WBHotDocumentState_tag nativeState = (vrms5.core.whiteboard.WBHotDocumentState_tag)(int)state;
				item.StateChangeCallback.OnCallback(&nativeState);
			}
		}
	}
}
