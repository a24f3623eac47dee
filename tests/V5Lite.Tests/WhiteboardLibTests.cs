/*
 * Runs the whiteboard wrapper client end to end through xUnit. Connect builds a client with a
 * recording Sink, appends every hot document list it publishes to a caller's list, and connects it
 * to the portal and live servers. The tests upload temporary files, then check the hot and cold
 * lists, the share and unshare callbacks, and freehand and text editing on a shared page's canvas.
 * SharedBlankDocument and SharedDocument hand a shared editor to other tests;
 * WhiteboardScreensTests uses SharedDocument.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using libvm5wbWrapper;
using Xunit;

namespace V5Lite.Tests
{
    public class WhiteboardLibTests
    {
        /// <summary>
        /// Records each callback as "verb id" in Calls, in the order the client raises them, and
        /// keeps the editor from the latest OnStartShareDocument so tests can draw on it.
        /// </summary>
        private class Sink : IWBEventSinkCli
        {
            public readonly List<string> Calls = new List<string>();
            public DocumentEditorCli Editor;
            public void OnStartShareDocument(DocumentEditorCli editor) { Editor = editor; Calls.Add("start " + editor.DocumentID); }
            public void OnUnShareDocument(string documentID) { Calls.Add("unshare " + documentID); }
            public void OnWillPublishRecieved(string documentID) { Calls.Add("will " + documentID); }
        }

        /// <summary>
        /// The hot-list handler goes on before either connect call, so lists published while
        /// connecting are kept too; hotLists.Last() is always the newest list.
        /// </summary>
        private static LibWBClient Connect(Sink sink, List<HotDocumentItemListCli> hotLists)
        {
            var client = new LibWBClient(new EventISinkClis { iWBEventSinkCli = sink }, null, null);
            client.OnHotDocumentListUpdate += hotLists.Add;
            client.ConnectToPotalServer("portal", "conference", "token");
            client.ConnectToLiveServer("live", "conference", "token", "me");
            return client;
        }

        /// <summary>
        /// The content decides what the upload produces: an empty file fails conversion, and text
        /// or PDF markers give a document.
        /// </summary>
        private static string TempFile(string content)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void UploadedDocumentIsListedHotAndColdAndItsItemFollowsTheUploadState()
        {
            var hotLists = new List<HotDocumentItemListCli>();
            var client = Connect(new Sink(), hotLists);
            string uploadedId = null;
            var states = new List<WBHotDocumentState_tag>();
            // Added after Connect's handler, so it runs second on each update and watches the
            // state of the newest item in that list.
            client.OnHotDocumentListUpdate += list => list[list.Count - 1].OnDocumentStateChanged += states.Add;

            // A failed upload fails the test with its reason; a successful one records the id the
            // client assigned.
            client.DocumentUploadRequest("a.pdf", TempFile("%PDF /Type /Pages /Type /Page /Type /Page"), (id, title) => uploadedId = id, (reason, title) => Assert.True(false, reason));

            var item = hotLists.Last().Single();
            Assert.Equal(uploadedId, item.DocumentID);
            Assert.Equal("a.pdf", item.Title);
            // The event reports WBHotDocumentState_UP_UPLOADED once, while the item's State
            // property reads the separate DOCUMENT_STATE_UPLOADED member.
            Assert.Equal(WBHotDocumentState_tag.WBHotDocumentState_UP_UPLOADED, Assert.Single(states));
            Assert.Equal(WBHotDocumentState_tag.DOCUMENT_STATE_UPLOADED, item.State);

            ColdDocumentItemListCli cold = null;
            client.OnColdDocumentListUpdateSuccess += list => cold = list;
            // The cold list arrives through OnColdDocumentListUpdateSuccess before this call
            // returns, and the uploader is marked as its owner.
            client.UpdateColdDocumentList();
            Assert.Equal(uploadedId, cold.Single().DocumentID);
            Assert.True(cold.Single().IsOwner);
        }

        [Fact]
        public void DocumentThatCannotBeConvertedIsReportedAndTakenOffTheList()
        {
            var hotLists = new List<HotDocumentItemListCli>();
            var client = Connect(new Sink(), hotLists);
            string failed = null;
            client.OnNoticeDocumentCreationFailed += (reason, title) => failed = title;

            // The upload callbacks are no-ops here, so the failure is observed only through
            // OnNoticeDocumentCreationFailed, which carries the title.
            client.DocumentUploadRequest("empty.pdf", TempFile(""), (id, title) => { }, (reason, title) => { });

            Assert.Equal("empty.pdf", failed);
            // The failed item is gone: the newest hot list is empty.
            Assert.Equal(0, hotLists.Last().Count);
        }

        [Fact]
        public void SharingHandsTheEditorToTheSinkAndUnsharingTellsItTheDocument()
        {
            var sink = new Sink();
            var hotLists = new List<HotDocumentItemListCli>();
            var client = Connect(sink, hotLists);
            var published = 0;
            // Both events bump one counter, so 2 means each fired once during the share.
            client.OnPublishDocumentSuccess += () => published++;
            client.OnBecomePublisher += () => published++;
            client.DocumentUploadRequest("a.txt", TempFile("text"), (i, t) => { }, (r, t) => { });
            var item = hotLists.Last().Single();

            Assert.True(client.StartShareDocumentRequest(item.DocumentID));
            Assert.Equal(WBHotDocumentState_tag.WBHotDocumentState_UP_SHARED, item.State);
            Assert.Equal(2, published);
            Assert.True(client.UnshareDocumentRequest(item.DocumentID));
            // A second unshare of the same document returns false.
            Assert.False(client.UnshareDocumentRequest(item.DocumentID));

            // The sink hears will-publish before start and unshare last, each with the same
            // document id.
            Assert.Equal(new[] { "will " + item.DocumentID, "start " + item.DocumentID, "unshare " + item.DocumentID }, sink.Calls);
            // After unsharing, the item returns from UP_SHARED to the uploaded state.
            Assert.Equal(WBHotDocumentState_tag.DOCUMENT_STATE_UPLOADED, item.State);
        }

        /// <summary>
        /// Shares a blank handwriting page without uploading anything. HandWritingRequest sets
        /// sink.Editor through OnStartShareDocument. The page handler must be attached before
        /// Subscribe, because Subscribe is what delivers the first page.
        /// </summary>
        private static DocumentEditorCli SharedBlankDocument()
        {
            var sink = new Sink();
            var client = Connect(sink, new List<HotDocumentItemListCli>());
            Assert.True(client.HandWritingRequest());
            PageEditorCli shown = null;
            sink.Editor.OnChangePage += page => shown = page;
            sink.Editor.Subscribe();
            Assert.NotNull(shown);
            return sink.Editor;
        }

        /// <summary>Uploads the file and shares it: the editor reaches the sink as the conference program gets it.</summary>
        internal static DocumentEditorCli SharedDocument(string content)
        {
            var sink = new Sink();
            var hotLists = new List<HotDocumentItemListCli>();
            var client = Connect(sink, hotLists);
            client.DocumentUploadRequest("doc.pdf", TempFile(content), (i, t) => { }, (r, t) => { });
            // Single throws unless the upload left exactly one hot item, so the share always
            // targets that upload.
            Assert.True(client.StartShareDocumentRequest(hotLists.Last().Single().DocumentID));
            return sink.Editor;
        }

        [Fact]
        public unsafe void ColdDocumentHandleRefersToTheObjectItIsGiven()
        {
            int item = 0;
            // The handle wraps a raw pointer. op_Explicit is true for the address of a local and
            // false for null, and both handles are disposed by the using blocks.
            using (var handle = new vrms5tools.ColdDocumentHandle(&item))
            using (var empty = new vrms5tools.ColdDocumentHandle(null))
            {
                Assert.True(handle.op_Explicit());
                Assert.False(empty.op_Explicit());
            }
        }

        [Fact]
        public void StrokesStayOnThePageThroughClearAndUndo()
        {
            var editor = SharedBlankDocument();
            var page = editor.PageEditorList[0];
            // kTOOL_OBJECT acts as the pen here. Each pass presses at (10,10), drags by (5,0) and
            // releases at (15,10), drawing two identical strokes.
            editor.SetTool(WhiteboardToolType_tag.kTOOL_OBJECT);
            for (int i = 0; i < 2; i++)
            {
                editor.MouseDown(new Point(10, 10), 0);
                editor.MouseDraggedDelta(new Point(5, 0), 0);
                editor.MouseUp(new Point(15, 10), 0);
            }
            // The first stroke holds just the press and release points, (10,10) and (15,10).
            var stroke = (FreehandAnnotationCli)page.Canvas.Annotations[0];
            Assert.Equal(new[] { new Point(10, 10), new Point(15, 10) }, stroke.Points);

            // ClearCanvas empties the page. The first Undo brings back both strokes (count 2), and
            // the second undoes the second stroke, leaving one.
            page.ClearCanvas();
            Assert.Empty(page.Canvas.Annotations);
            page.Undo();
            Assert.Equal(2, page.Canvas.GetAnnotationClis<FreehandAnnotationCli>(vrms5.core.whiteboard.WBEditAnnotationType_tag.WBEDITANNOTATION_FREEHAND).Count);
            page.Undo();
            Assert.Single(page.Canvas.Annotations);
        }

        [Fact]
        public void CommittedTextReplacesItsEditBoxAndCancelledTextLeavesNothing()
        {
            var editor = SharedBlankDocument();
            var canvas = editor.PageEditorList[0].Canvas;
            editor.SetTool(WhiteboardToolType_tag.WBToolType_Text);

            // A press with the text tool opens an editable box as the only annotation. Moving it
            // by (2,3) from (20,30) puts the committed text at (22,33).
            editor.MouseDown(new Point(20, 30), 0);
            var box = (EditableTextAnnotationCli)canvas.Annotations.Single();
            box.MoveDelta(new Point(2, 3));
            box.SetText("hello");
            box.Commit();
            // Commit replaces the edit box with a plain TextAnnotationCli.
            var text = (TextAnnotationCli)canvas.Annotations.Single();
            Assert.Equal("hello", text.Text);
            Assert.Equal(new Point(22, 33), new Point(text.X, text.Y));

            // A second box is opened and cancelled. Only the earlier committed text remains, as
            // the very same instance.
            editor.MouseDown(new Point(50, 50), 0);
            canvas.Annotations.OfType<EditableTextAnnotationCli>().Single().Cancel();
            Assert.Same(text, canvas.Annotations.Single());
        }
    }
}
