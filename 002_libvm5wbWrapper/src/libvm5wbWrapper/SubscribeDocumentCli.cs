/*
 * Holds what is seen when viewing a document without write access: a published flag, the published
 * page and a list of PageSummaryCli. The pointer constructor reads these from a native struct at
 * fixed byte offsets. It converts the page string from UTF-8 and walks a contiguous array of
 * 80-byte page summaries from a begin pointer to an end pointer. The internal constructor takes
 * ready-made values instead.
 */
using System;
using System.Collections.Generic;
using vrms5.core.whiteboard;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace libvm5wbWrapper
{
    /// <summary>
    /// 書き込み権限のないドキュメントを見たときのデータを保存するクラス
    /// </summary>
    public class SubscribeDocumentCli : IDisposable
    {
        /// <summary>
        /// データの流通可能 ⇒ true
        /// </summary>
        private bool m_IsPublished;

        /// <summary>
        /// 公開するページ
        /// </summary>
        private System.String m_PublishedPage;

        /// <summary>
        /// ドキュメントに存在するページの一覧
        /// </summary>
        private System.Collections.Generic.List<PageSummaryCli> m_PageSummaryList;
        internal SubscribeDocumentCli(bool isPublished, string publishedPage, System.Collections.Generic.List<PageSummaryCli> pageSummaryList)
        {
            this.m_IsPublished = isPublished;
            this.m_PublishedPage = publishedPage;
            // The list is stored as given, not copied, so later changes by the caller show through
            // PageSummaryList.
            this.m_PageSummaryList = pageSummaryList;
        }
        public unsafe SubscribeDocumentCli(vrms5.core.whiteboard.IDocumentEditor.SubscribedDocumentData* data)
        {
            // The first byte of the struct is the flag, and any nonzero byte counts as true.
            this.m_IsPublished = (*(byte*)data != 0);
            std.NativeString* page = (std.NativeString*)((nint)data + 4);
            // A string whose capacity word at offset 20 is below 16 keeps its characters inline in
            // the struct; otherwise the first word points at separately allocated storage, the
            // same rule PageSummaryCli.GetStringData applies.
            sbyte* pageText = *(uint*)((nint)page + 20) < 16u ? (sbyte*)page : *(sbyte**)page;
            this.m_PublishedPage = Utf8UnicodeConverter.ToUnicode(pageText);
            this.m_PageSummaryList = new System.Collections.Generic.List<PageSummaryCli>();
            // Offsets 28 and 32 hold the begin and end pointers of the summary array.
            vrms5.core.whiteboard.IDocumentEditor.PageSummary* current = *(vrms5.core.whiteboard.IDocumentEditor.PageSummary**)((nint)data + 28);
            vrms5.core.whiteboard.IDocumentEditor.PageSummary* end = *(vrms5.core.whiteboard.IDocumentEditor.PageSummary**)((nint)data + 28 + 4);
            // If begin equals end the array is empty, and the list stays empty.
            while (current != end)
            {
                this.m_PageSummaryList.Add(new PageSummaryCli(current));
                // Each step advances by 80 bytes, the size of one native summary; for example,
                // begin 0x1000 and end 0x10A0 yield two entries.
                current = (vrms5.core.whiteboard.IDocumentEditor.PageSummary*)((nint)current + 80);
            }
        }

        private void DisposeCore()
        {
        }
        private void FinalizeCore()
        {
        }

        /// <summary>
        /// データの流通可能 ⇒ true
        /// * データを流通可能 
        /// </summary>
        public bool IsPublished
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return this.m_IsPublished; }
        }
        /// <summary>
        /// 公開するページ
        /// </summary>
        public String PublishedPage
        {
            get { return this.m_PublishedPage; }
        }
        /// <summary>
        /// ドキュメントに存在するページの一覧
        /// </summary>
        public IList<PageSummaryCli> PageSummaryList
        {
            // This returns the stored list itself, so callers can modify it through IList.
            get { return this.m_PageSummaryList; }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DisposeCore();
            }
            else
            {
                this.FinalizeCore();
            }
        }

        /// <summary>
        ///  Calls the protected Dispose method.
        ///  Dispose(true) executes when the user code calls Dispose.
        ///  Dispose(false) executes during the finalizer call.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            return;
        }
    }
}
