using System;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using vrms5.core.whiteboard;
using libvm5wbWrapper;
namespace libvm5wbWrapper
{
    // @class PageSummaryCli
    // @brief メタフォルダ内のページの概要情報
    public class PageSummaryCli : IDisposable
    {
        /// <summary>
        /// ページのID
        /// </summary>
        private string m_ID;

        /// <summary>
        /// ページがBlank状態かどうかの判定条件のひとつ。z状態でコンテンツの中身が空の場合はブランク。
        /// </summary>
        private string m_Content;

        /// <summary>
        /// ページがBlank状態かどうかの判定条件のひとつ。コンテンツタイプが空の場合はブランク。
        /// </summary>
        private string m_ContentType;

        /// <summary>
        /// ページのサイズ 単位mm 1が1mm
        /// </summary>
        private Size m_Size;

        /// <summary>
        /// Native layout: strings at offsets 0, 24 and 48, followed by two floats. The value at
        /// offset 76 becomes the width and the value at offset 72 becomes the height. Each entry
        /// spans 80 bytes.
        /// </summary>
        internal PageSummaryCli(string id, string content, string contentType, Size size)
        {
            m_ID = id;
            m_Content = content;
            m_ContentType = contentType;
            m_Size = size;
        }

        public unsafe PageSummaryCli(vrms5.core.whiteboard.IDocumentEditor.PageSummary* pageSummary)
        {
            // The UTF-8 text is copied into managed strings, so the native summary can be freed
            // once construction returns.
            m_ID = Utf8UnicodeConverter.ToUnicode(GetStringData((std.NativeString*)pageSummary));
            m_Content = Utf8UnicodeConverter.ToUnicode(GetStringData((std.NativeString*)((nint)pageSummary + 24)));
            m_ContentType = Utf8UnicodeConverter.ToUnicode(GetStringData((std.NativeString*)((nint)pageSummary + 48)));
            m_Size = new Size(*(float*)((nint)pageSummary + 76), *(float*)((nint)pageSummary + 72));
        }

        /// <summary>
        /// 文字列の先頭を返す。容量が16未満なら内部バッファ、それ以外は確保済み領域。
        /// </summary>
        private static unsafe sbyte* GetStringData(std.NativeString* text)
        {
            if (*(uint*)((nint)text + 20) < 16u)
            {
                return (sbyte*)text;
            }
            return *(sbyte**)text;
        }

        /// <summary>
        /// Every field is a managed copy, so disposing releases nothing and the properties stay
        /// readable afterwards.
        /// </summary>
        private void DisposeCore()
        {
        }
        private void FinalizeCore()
        {
        }

        /// <summary>
        /// Gets the pageId you specified.
        /// </summary>
        /// <value>The pageId you specified..</value>
        public string ID
        {
            get { return m_ID; }
        }
        /// <summary>
        /// Gets the content you specified.
        /// </summary>
        /// <value>The content you specified.</value>
        public string Content
        {
            get { return m_Content; }
        }
        /// <summary>
        /// Gets the content type.
        /// </summary>
        /// <value>The content type.</value>
        public string ContentType
        {
            get { return m_ContentType; }
        }
        /// <summary>
        /// Gets the size you specified.
        /// </summary>
        /// <value>The size you specified.</value>
        public Size Size
        {
            get { return m_Size; }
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
