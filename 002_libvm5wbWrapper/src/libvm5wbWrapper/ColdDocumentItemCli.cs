using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using vrms5tools;

namespace libvm5wbWrapper
{
	// @class ColdDocumentItemCli ドキュメント名などの情報を保持するコールドなオブジェクトのCLIクラス
	// @brief ドキュメント名などの情報を保持するコールドなオブジェクトのCLIクラス
	// ライフサイクルはC++側が管理する
	public class ColdDocumentItemCli : IDisposable
	{
		/// <summary>
		/// ネイティブのC++/CLIクラスのポインタ
		/// </summary>
		private readonly ColdDocumentHandle m_ColdDocumentItem;

		/// <summary>
		/// ネイティブのC++/CLIclassのポインタ(thumbnail data)
		/// </summary>
		private readonly ColdThumbnailHandle m_ColdThumbnail;

		private readonly string m_DocumentID;
		private readonly string m_Title;
		private readonly string m_Owner;
		private readonly bool m_IsOwner;
		private readonly ulong m_Timestamp;
		// Native thumbnail callback of this item
		internal readonly ThumbnailEventCallbackBase ThumbnailCallback;

		private readonly PageEditorCli m_Thumbnail;

		internal unsafe ColdDocumentItemCli(string documentID, string title, string owner, bool isOwner, ulong timestamp, PageEditorCli thumbnail)
		{
			m_Thumbnail = thumbnail;
			m_DocumentID = documentID;
			m_Title = title;
			m_Owner = owner;
			m_IsOwner = isOwner;
			m_Timestamp = timestamp;
			m_ColdDocumentItem = new ColdDocumentHandle(null);
			m_ColdThumbnail = new ColdThumbnailHandle(null);
			ThumbnailCallback = new ThumbnailEventCallbackCli(this);
		}

		public string DocumentID { get { return m_DocumentID; } }
		public string Title { get { return m_Title; } }
		public string Owner { get { return m_Owner; } }
		public bool IsOwner { get { return m_IsOwner; } }
		/// <summary>Unix time (seconds) of the last update.</summary>
		public ulong Timestamp { get { return m_Timestamp; } }

		/// <summary>
		/// The answer comes through OnGetThumbnailSuccess (the document's first page) or OnGetThumbnailFailed.
		/// </summary>
		public void GetThumbnail()
		{
			ThumbnailCallback.OnCallback(m_Thumbnail);
		}
        /// <summary>
        /// On success the handler receives the page editor. Failure carries no arguments.
        /// </summary>
        public delegate void OnGetThumbnailSuccessDelegate(PageEditorCli pageEditor);
        public delegate void OnGetThumbnailFailedDelegate();
        public event OnGetThumbnailSuccessDelegate OnGetThumbnailSuccess;
        [SpecialName]
        protected void raise_OnGetThumbnailSuccess(PageEditorCli pageEditor)
        {
            // Copying the handler to a local means a handler removed after the null check cannot
            // turn into a null call.
            OnGetThumbnailSuccessDelegate handler = this.OnGetThumbnailSuccess;
            if (handler != null)
            {
                handler(pageEditor);
            }
        }
        public event OnGetThumbnailFailedDelegate OnGetThumbnailFailed;
        [SpecialName]
        protected void raise_OnGetThumbnailFailed()
        {
            OnGetThumbnailFailedDelegate handler = this.OnGetThumbnailFailed;
            if (handler != null)
            {
                handler();
            }
        }
		// @class ThumbnailEventCallbackCli
		// @brief IColdDocumentItemのThumbnail取得系コールバックを処理するCLI
		private class ThumbnailEventCallbackCli : ThumbnailEventCallbackBase
		{
			/// <summary>
			/// Held weakly so this callback does not keep the document item alive. Target may be
			/// null when a callback arrives.
			/// </summary>
			private readonly ColdDocumentItemWeakRef m_DocuemntItem; // is Native CLI

			/// <summary>
			/// コンストラクター
			/// </summary>
			/// <param name="docuemntItem">Docuemnt item.</param>
			public ThumbnailEventCallbackCli(ColdDocumentItemCli docuemntItem)
			{
                this.m_DocuemntItem = new ColdDocumentItemWeakRef(docuemntItem);
			}

			public override void OnCallback(PageEditorCli thumbnail)
			{
				ColdDocumentItemCli item = this.m_DocuemntItem.Target;
				if (item == null)
					return;
				if (thumbnail != null)
					item.raise_OnGetThumbnailSuccess(thumbnail);
				else
					item.raise_OnGetThumbnailFailed();
			}
		}
		public void Visit()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The thumbnail handle is disposed first. The finally block still disposes the
				// document handle if that first call throws.
				try
				{
					((IDisposable)this.m_ColdThumbnail).Dispose();
				}
				finally
				{
					((IDisposable)this.m_ColdDocumentItem).Dispose();
				}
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
	// @class ColdDocumentItemListCli ドキュメント一覧を取得
	// @brief ColdDocumentCli.GetDocumentItemの戻り値
	public class ColdDocumentItemListCli : global::System.Collections.Generic.IEnumerable<ColdDocumentItemCli>, global::System.IDisposable
	{
		/// <summary>
		/// Starts as an empty list, so a default-constructed instance can be enumerated and
		/// counted.
		/// </summary>
		private global::System.Collections.Generic.IList<ColdDocumentItemCli> m_DocumentItemList = new global::System.Collections.Generic.List<ColdDocumentItemCli>();

		/// <summary>
		/// コンストラクター
		/// </summary>
		public ColdDocumentItemListCli()
		{
		}
		/// <summary>
		/// Keeps the caller's list without copying it, so later changes to that list show through
		/// here. A null list gives Count 0, but enumerating it throws.
		/// </summary>
		public ColdDocumentItemListCli(global::System.Collections.Generic.IList<ColdDocumentItemCli> itemList)
		{
			m_DocumentItemList = itemList;
		}

		/// <summary>
		/// on finalizer call
		/// </summary>
		/// <param name="disposing">true execute when user call Dispose </param>
		/// <remarks> other execute during the finalizer call </remarks>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both branches only drop the reference and dispose none of the items. After this,
			// Count is 0 and the indexer returns null, but GetEnumerator throws
			// NullReferenceException.
			if (disposing)
			{
				// ドキュメント側で回収されるので手動で回収しないよう
				m_DocumentItemList = null;
			}
			else
			{
				// ドキュメント側で回収されるので手動で回収しないよう
				m_DocumentItemList = null;
			}
		}

		/// <summary>
		/// on user call
		/// </summary>
		/// <remarks>
		/// 以下をメソッドをオーバーライドできるように定義する
		/// protected virtual void Dispose(bool disposing)
		/// </remarks>
		public void Dispose()
		{
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
			return;

		}

		/// <summary>
		/// GetEnumerator
		/// </summary>
		/// <returns>IEnumerator ColdDocumentItemCli</returns>
		public virtual global::System.Collections.Generic.IEnumerator<ColdDocumentItemCli> GetEnumerator()
		{
			return m_DocumentItemList.GetEnumerator();
		}

		/// <summary>
		/// 非総称型IEnumerator
		/// </summary>
		/// <returns>非総称型IEnnumerator</returns>
		public virtual global::System.Collections.IEnumerator GetEnumerator_NonGeneric()
		{
			return m_DocumentItemList.GetEnumerator();
		}
		/// <summary>
		/// Routing through the virtual method means an override also covers non-generic
		/// enumeration.
		/// </summary>
		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator_NonGeneric();
		}

		/// <summary>
		/// Collectionインターフェースのメソッド
		/// Count
		/// </summary>
		public int Count
		{
			get
			{
				return m_DocumentItemList == null ? 0 : m_DocumentItemList.Count;
			}
		}
		/// <summary>
		/// IListインターフェースのメソッド
		/// index読み出しのgetter
		/// </summary>
		public ColdDocumentItemCli this[int index]
		{
			// An index outside the list throws from the underlying list.
			get { return m_DocumentItemList == null ? null : m_DocumentItemList[index]; }
		}
	}
}
