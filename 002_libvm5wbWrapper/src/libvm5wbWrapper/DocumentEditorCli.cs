/*
 * Holds the editing state of one shared document: a native editor handle, the document ID, the
 * list of page editors and the current page. Readers of the page count, the current page index and
 * the page list all lock on the same list, so they see it in a consistent state while it changes.
 * The protected raise_ helpers fire the page-change, subscribe, page-added and page-removed
 * events, and Dispose releases the native handle.
 */
namespace libvm5wbWrapper
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using vrms5tools;

    /// <summary>
    /// 共有中ドキュメントのエディタ。ページ切替・ツール・マウス入力を受け、結果をイベントで返す。
    /// </summary>
    public partial class DocumentEditorCli : IDisposable
    {
        public delegate void OnChangePageDelegate(PageEditorCli pageEditor);
        public delegate void OnSubscribeDocumentDelegate(SubscribeDocumentCli data);
        public delegate void OnPageAddedDelegate(PageEditorCli pageEditor);
        public delegate void OnPageRemovedDelegate(IList<PageEditorCli> pageEditors);

        public event OnChangePageDelegate OnChangePage;
        public event OnSubscribeDocumentDelegate OnSubscribeDocument;
        public event OnPageAddedDelegate OnPageAdded;
        public event OnPageRemovedDelegate OnPageRemoved;

        /// <summary>
        /// Released only through Dispose(true).
        /// </summary>
        private readonly DocumentEditorHandle m_DocumentEditor = new DocumentEditorHandle();

        private readonly string m_DocumentID;
        private readonly List<PageEditorCli> m_PageEditorList = new List<PageEditorCli>();
        private PageEditorCli m_CurrentPage;

        public string DocumentID { get { return m_DocumentID; } }

        /// <summary>
        /// The count is read under the same lock as CurrentPageNumber and PageEditorList, so it
        /// matches the list those members see.
        /// </summary>
        public uint MaxPageNumber { get { lock (m_PageEditorList) { return (uint)m_PageEditorList.Count; } } }

        /// <summary>0 から始まる現在ページ番号（ページがなければ 0）。</summary>
        public uint CurrentPageNumber { get { lock (m_PageEditorList) { return (uint)Math.Max(m_PageEditorList.IndexOf(m_CurrentPage), 0); } } }

        /// <summary>ページ一覧のコピー。</summary>
        public IList<PageEditorCli> PageEditorList { get { lock (m_PageEditorList) { return new List<PageEditorCli>(m_PageEditorList); } } }

        protected void raise_OnChangePage(PageEditorCli value0)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null delegate to invoke; the other raise_
            // helpers follow the same pattern.
            OnChangePageDelegate handler = this.OnChangePage;
            if (handler != null)
                handler(value0);
        }

        protected void raise_OnSubscribeDocument(SubscribeDocumentCli value0)
        {
            OnSubscribeDocumentDelegate handler = this.OnSubscribeDocument;
            if (handler != null)
                handler(value0);
        }

        protected void raise_OnPageAdded(PageEditorCli value0)
        {
            OnPageAddedDelegate handler = this.OnPageAdded;
            if (handler != null)
                handler(value0);
        }

        protected void raise_OnPageRemoved(IList<PageEditorCli> value0)
        {
            OnPageRemovedDelegate handler = this.OnPageRemoved;
            if (handler != null)
                handler(value0);
        }

        /// <summary>
        /// The attribute lets corrupted-state exceptions thrown in this method reach handlers here;
        /// when disposing is false, nothing is released.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                m_DocumentEditor.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The handle has already been released, so the runtime is told not to run a finalizer
            // for this object.
            GC.SuppressFinalize(this);
        }
    }
}
