/*
 * Wraps native whiteboard objects, reached through 8-byte blocks, in disposable managed classes
 * and exposes hot document items to managed callers. DocumentItemPointer, ThumbnailPointer,
 * WhiteboardClientHandle and WhiteboardEventSink each own one block: on disposal the word at
 * offset 4 goes to Module1.ReleaseRefCount when it is nonzero, and the block then goes to
 * Module1.delete. Where op_MemberSelection exists, it returns the word at offset 0 as the native
 * object pointer. HotDocumentItemCli owns a DocumentItemPointer and a ThumbnailPointer and caches
 * a document's ID, title, state and thumbnail. It gets callbacks through nested objects that hold
 * it only by WeakReference, so a pending callback does not keep the item alive.
 * HotDocumentItemListCli gives indexed and enumerable read access to a list of such items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace vrms5tools
{
	public class DocumentItemPointer : IDisposable
	{
		/// <summary>
		/// Points at the 8-byte block: offset 0 holds the object word read by op_MemberSelection
		/// and op_Explicit, and offset 4 holds the word released on disposal; it becomes null once
		/// disposed.
		/// </summary>
		private unsafe boost.DocumentItemSharedPtr* sptr;

		~DocumentItemPointer()
		{
			this.Dispose(false);
		}
		/// <summary>
		/// Zero at offset 4 means there is nothing to release, so ReleaseRefCount is skipped; the
		/// block is then passed to Module1.delete with its size 8. Nulling sptr afterwards makes a
		/// second call find null and skip both steps.
		/// </summary>
		private unsafe void DisposeManaged()
		{
			boost.DocumentItemSharedPtr* current = sptr;
			if (current != null)
			{
				uint refCount = (uint)(*(int*)((byte*)current + 4));
				if (refCount != 0u)
				{
					Module1.ReleaseRefCount(refCount);
				}
				Module1.delete((void*)current, 8u);
			}
			sptr = null;
		}
		/// <summary>
		/// Performs the same steps as DisposeManaged, so finalization releases the block exactly as
		/// an explicit Dispose would.
		/// </summary>
		private unsafe void DisposeUnmanaged()
		{
			boost.DocumentItemSharedPtr* current = sptr;
			if (current != null)
			{
				uint refCount = (uint)(*(int*)((byte*)current + 4));
				if (refCount != 0u)
				{
					Module1.ReleaseRefCount(refCount);
				}
				Module1.delete((void*)current, 8u);
			}
			sptr = null;
		}
		/// <summary>
		/// Reinterprets the word at offset 0 as the item pointer without touching the count at
		/// offset 4; it dereferences sptr, so it must not be called after Dispose has set sptr to
		/// null.
		/// </summary>
		public unsafe vrms5.core.whiteboard.IHotDocumentItem* op_MemberSelection()
		{
			return (vrms5.core.whiteboard.IHotDocumentItem*)(*(int*)sptr);
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool op_Explicit()
		{
			bool tmp;

			if (*(int*)sptr != 0)
			{
				tmp = true;
			}
			else {
				tmp = false;
			}
			return tmp;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				DisposeUnmanaged();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class ThumbnailPointer : IDisposable
	{
		private unsafe boost.px* sptr;
		/// <summary>
		/// Zeroes both words of the new 8-byte block, so op_Explicit reports false and disposal
		/// skips ReleaseRefCount until op_Assign fills it; if Module1.Allocate returns null, sptr
		/// stays null.
		/// </summary>
		public unsafe ThumbnailPointer(void* native)
		{
			boost.px* allocated = (boost.px*)Module1.Allocate(8u);
			boost.px* pointer;
			if (allocated != null)
			{
				*(int*)allocated = 0;
				*(int*)((byte*)allocated + 4) = 0;
				pointer = allocated;
			}
			else
			{
				pointer = null;
			}
			sptr = pointer;
		}
		public unsafe ThumbnailPointer()
			: this((void*)null)
		{
		}
		~ThumbnailPointer()
		{
			this.Dispose(false);
		}
		private unsafe void DisposeManaged()
		{
			boost.px* current = sptr;
			if (current != null)
			{
				uint refCount = (uint)(*(int*)((byte*)current + 4));
				if (refCount != 0u)
				{
					Module1.ReleaseRefCount(refCount);
				}
				Module1.delete((void*)current, 8u);
			}
			sptr = null;
		}
		private unsafe void DisposeUnmanaged()
		{
			boost.px* current = sptr;
			if (current != null)
			{
				uint refCount = (uint)(*(int*)((byte*)current + 4));
				if (refCount != 0u)
				{
					Module1.ReleaseRefCount(refCount);
				}
				Module1.delete((void*)current, 8u);
			}
			sptr = null;
		}
		/// <summary>
		/// Hands the owned block and sp to Module1.dag, which decides what the block holds
		/// afterwards; returning this lets calls be chained.
		/// </summary>
		public unsafe ThumbnailPointer op_Assign(boost.px* sp)
		{
			Module1.dag(sptr, sp);
			return this;
		}
		public unsafe vrms5.core.whiteboard.IHotThumbnail* op_MemberSelection()
		{
			return (vrms5.core.whiteboard.IHotThumbnail*)(*(int*)sptr);
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool op_Explicit()
		{
			bool tmp;

			if (*(int*)sptr != 0)
			{
				tmp = true;
			}
			else {
				tmp = false;
			}
			return tmp;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				DisposeUnmanaged();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
namespace libvm5wbWrapper
{
	/// <summary>
	/// Holds a HotDocumentItemCli without keeping it reachable; Target returns null once the item
	/// has been collected.
	/// </summary>
	public class WeakDocumentItemRef
	{
		private WeakReference m_Object;
		public WeakDocumentItemRef(HotDocumentItemCli obj)
		{
			m_Object = new WeakReference(obj);
		}
		public HotDocumentItemCli Target
		{
			get
			{
				// A collected target makes WeakReference.Target null, and casting null yields null
				// rather than throwing.
				return (HotDocumentItemCli)m_Object.Target;
			}
		}
	}

	public class HotDocumentItemCli
		: IDisposable
	{
		public delegate void OnGetThumbnailSuccessDelegate(PageEditorCli pageEditor);
		private OnGetThumbnailSuccessDelegate m_OnGetThumbnailSuccess;
		public event HotDocumentItemCli.OnGetThumbnailSuccessDelegate OnGetThumbnailSuccess
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnGetThumbnailSuccess = (HotDocumentItemCli.OnGetThumbnailSuccessDelegate)Delegate.Combine(m_OnGetThumbnailSuccess, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnGetThumbnailSuccess = (HotDocumentItemCli.OnGetThumbnailSuccessDelegate)Delegate.Remove(m_OnGetThumbnailSuccess, value);
			}
		}
		public delegate void OnGetThumbnailFailedDelegate();
		private OnGetThumbnailFailedDelegate m_OnGetThumbnailFailed;
		public event HotDocumentItemCli.OnGetThumbnailFailedDelegate OnGetThumbnailFailed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnGetThumbnailFailed = (HotDocumentItemCli.OnGetThumbnailFailedDelegate)Delegate.Combine(m_OnGetThumbnailFailed, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnGetThumbnailFailed = (HotDocumentItemCli.OnGetThumbnailFailedDelegate)Delegate.Remove(m_OnGetThumbnailFailed, value);
			}
		}
		public delegate void OnDocumentStateChangedDelegate(WBHotDocumentState_tag state);
		private OnDocumentStateChangedDelegate m_OnDocumentStateChanged;
		public event HotDocumentItemCli.OnDocumentStateChangedDelegate OnDocumentStateChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDocumentStateChanged = (HotDocumentItemCli.OnDocumentStateChangedDelegate)Delegate.Combine(m_OnDocumentStateChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDocumentStateChanged = (HotDocumentItemCli.OnDocumentStateChangedDelegate)Delegate.Remove(m_OnDocumentStateChanged, value);
			}
		}
		private class ThumbnailEventCallbackCli : ThumbnailEventCallbackBase
		{
			public ThumbnailEventCallbackCli(HotDocumentItemCli docuemntItem)
			{
				m_DocuemntItem = new WeakDocumentItemRef(docuemntItem);
			}
			/// <summary>
			/// A null thumbnail means the engine could not get it.
			/// </summary>
			public override void OnCallback(PageEditorCli thumbnail)
			{
				// If the item has already been collected, the callback is dropped and neither
				// event fires.
				HotDocumentItemCli item = this.m_DocuemntItem.Target;
				if (item == null)
					return;
				if (thumbnail != null)
					item.raise_OnGetThumbnailSuccess(thumbnail);
				else
					item.raise_OnGetThumbnailFailed();
			}
			private readonly WeakDocumentItemRef m_DocuemntItem;
		}

		private class DocumentStateChangeEventCallbackCli : pv
		{
			public DocumentStateChangeEventCallbackCli(HotDocumentItemCli docuemntItem)
			{
				m_DocuemntItem = new WeakDocumentItemRef(docuemntItem);
			}
			public override unsafe void OnCallback(vrms5.core.whiteboard.WBHotDocumentState_tag* state)
			{
				HotDocumentItemCli item = this.m_DocuemntItem.Target;
				// Reads the native state as a 32-bit integer and casts it to the managed
				// WBHotDocumentState_tag, so both enums must share numeric values; for example, a
				// native value of 2 becomes the managed member whose value is 2.
				if (item != null)
					item.raise_OnDocumentStateChanged((WBHotDocumentState_tag)(*(int*)state));
			}
			private readonly WeakDocumentItemRef m_DocuemntItem;
		}

		/// <summary>
		/// Owned by this item and disposed by the disposing path of Dispose(bool), together with
		/// m_HotThumbnail.
		/// </summary>
		private readonly vrms5tools.DocumentItemPointer m_DocumentItem;
		private readonly vrms5tools.ThumbnailPointer m_HotThumbnail;

		private readonly string m_DocumentID;
		private readonly string m_Title;
		/// <summary>
		/// Starts as the constructor's state and is then overwritten by the handler subscribed in
		/// the constructor each time OnDocumentStateChanged fires.
		/// </summary>
		private WBHotDocumentState_tag m_State;
		// Native callbacks of this item
		internal readonly ThumbnailEventCallbackBase ThumbnailCallback;
		internal readonly pv StateChangeCallback;

		/// <summary>
		/// Supplied at construction and handed to the thumbnail callback by GetThumbnail; when it
		/// is null, that call raises OnGetThumbnailFailed.
		/// </summary>
		private readonly PageEditorCli m_Thumbnail;

		/// <summary>
		/// Each callback object captures this through a weak reference, so native code that keeps a
		/// callback does not keep the item alive.
		/// </summary>
		internal HotDocumentItemCli(string documentID, string title, WBHotDocumentState_tag state, PageEditorCli thumbnail)
		{
			m_Thumbnail = thumbnail;
			m_DocumentID = documentID;
			m_Title = title;
			m_State = state;
			m_DocumentItem = new vrms5tools.DocumentItemPointer();
			m_HotThumbnail = new vrms5tools.ThumbnailPointer();
			ThumbnailCallback = new ThumbnailEventCallbackCli(this);
			StateChangeCallback = new DocumentStateChangeEventCallbackCli(this);
			// Because this handler is subscribed in the constructor, it is first in the invocation
			// list, so later subscribers already see State updated when they read it.
			OnDocumentStateChanged += delegate (WBHotDocumentState_tag newState) { m_State = newState; };
		}

		public string DocumentID { get { return m_DocumentID; } }
		public string Title { get { return m_Title; } }
		public WBHotDocumentState_tag State { get { return m_State; } }

		/// <summary>
		/// The answer comes through OnGetThumbnailSuccess (the document's first page) or OnGetThumbnailFailed.
		/// </summary>
		public void GetThumbnail()
		{
			// Calls the callback synchronously, so one of the two events fires before this method
			// returns.
			ThumbnailCallback.OnCallback(m_Thumbnail);
		}

		[SpecialName]
		protected void raise_OnGetThumbnailSuccess(PageEditorCli value0)
		{
			HotDocumentItemCli.OnGetThumbnailSuccessDelegate handler = this.m_OnGetThumbnailSuccess;
			if (handler != null)
			{
				handler.Invoke(value0);
			}
		}
		[SpecialName]
		protected void raise_OnGetThumbnailFailed()
		{
			HotDocumentItemCli.OnGetThumbnailFailedDelegate handler = this.m_OnGetThumbnailFailed;
			if (handler != null)
			{
				handler.Invoke();
			}
		}
		[SpecialName]
		protected void raise_OnDocumentStateChanged(WBHotDocumentState_tag value0)
		{
			HotDocumentItemCli.OnDocumentStateChangedDelegate handler = this.m_OnDocumentStateChanged;
			if (handler != null)
			{
				handler.Invoke(value0);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally block still disposes m_DocumentItem if disposing the thumbnail
				// wrapper throws; when Dispose is never called, both wrappers fall back to their
				// own finalizers.
				try
				{
					((IDisposable)m_HotThumbnail).Dispose();
				}
				finally
				{
					((IDisposable)m_DocumentItem).Dispose();
				}
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HotDocumentItemListCli
		: IEnumerable<HotDocumentItemCli>,
			IDisposable
	{
		/// <summary>
		/// Keeps the caller's list by reference without copying, so later changes to it show
		/// through; it may be null, in which case Count returns 0 and the indexer returns null.
		/// </summary>
		public HotDocumentItemListCli(IList<HotDocumentItemCli> itemList)
		{
			m_DocumentItemList = itemList;
		}
		/// <summary>
		/// The initializer runs before either constructor body, so the parameterless constructor
		/// gets an empty list and the other constructor replaces it.
		/// </summary>
		private IList<HotDocumentItemCli> m_DocumentItemList = new List<HotDocumentItemCli>();

		public HotDocumentItemListCli()
		{
		}
		public virtual IEnumerator<HotDocumentItemCli> GetEnumerator()
		{
			return this.m_DocumentItemList.GetEnumerator();
		}
		public virtual IEnumerator GetEnumerator_NonGeneric()
		{
			return this.m_DocumentItemList.GetEnumerator();
		}
		/// <summary>
		/// The non-generic enumerator comes from the same list as the generic one, so both
		/// enumerate the same items in the same order.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator_NonGeneric();
		}
		public int Count
		{
			get
			{
				IList<HotDocumentItemCli> list;
				int tmp;
				list = this.m_DocumentItemList;
				if (list != null)
				{
					tmp = list.Count;
				}
				else {
					tmp = 0;
				}
				return tmp;
			}
		}
		public HotDocumentItemCli this[int index]
		{
			get
			{
				IList<HotDocumentItemCli> list;
				HotDocumentItemCli tmp;
				list = this.m_DocumentItemList;
				if (list != null)
				{
					// An out-of-range index is left to the underlying list, which for List<T>
					// throws ArgumentOutOfRangeException.
					tmp = list[index];
				}
				else {
					tmp = null;
				}
				return tmp;
			}
		}
		/// <summary>
		/// Releases nothing and does not dispose the contained items, which stay owned by whoever
		/// created them.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
namespace boost
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	public struct DocumentItemSharedPtr
	{
		/// <summary>
		/// Releases the count word at offset 4 when it is nonzero, but unlike the wrappers'
		/// disposal it does not pass the block to Module1.delete, so the caller still owns that
		/// memory.
		/// </summary>
		public static unsafe void Release(DocumentItemSharedPtr* sharedPtr)
		{
			uint refCount = (uint)(*(int*)((byte*)sharedPtr + 4));
			if (refCount != 0u)
			{
				Module1.ReleaseRefCount(refCount);
			}
		}
	}
}
namespace libvm5wbWrapper
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct NativeEventSinkHandle
	{
		/// <summary>
		/// Both pointers are reinterpreted as msclr.qi pointers for Module1.DuplicateGcHandleB, so
		/// each must address a valid 4-byte slot of this struct.
		/// </summary>
		public static unsafe void CopyNativeHandle(NativeEventSinkHandle* target, NativeEventSinkHandle* source)
		{
			Module1.DuplicateGcHandleB((msclr.qi*)target, (msclr.qi*)source);
		}
		public static unsafe void DestroyNativeHandle(NativeEventSinkHandle* handle)
		{
			Module1.FreeGcHandle((msclr.qi*)handle);
		}
	}
}
namespace libvm5wbWrapper
{
	public class EventISinkClis
	{
		/// <summary>
		/// A plain holder with no validation; null is accepted and stored.
		/// </summary>
		private IWBEventSinkCli m_iWBEventSinkCli;
		public IWBEventSinkCli iWBEventSinkCli
		{
			get
			{
				return this.m_iWBEventSinkCli;
			}
			set
			{
				this.m_iWBEventSinkCli = value;
			}
		}
		public EventISinkClis()
		{
		}
	}
}
namespace vrms5tools
{
	public class WhiteboardClientHandle : IDisposable
	{
		private unsafe boost.sd* sptr;
		public unsafe WhiteboardClientHandle(void* native)
		{
			// Zeroes both words of the new 8-byte block, so disposal skips ReleaseRefCount until
			// op_Assign fills it; if Module1.Allocate returns null, sptr stays null.
			boost.sd* allocated = (boost.sd*)Module1.Allocate(8u);
			boost.sd* pointer;
			if (allocated != null)
			{
				*(int*)allocated = 0;
				*(int*)((byte*)allocated + 4) = 0;
				pointer = allocated;
			}
			else
			{
				pointer = null;
			}
			sptr = pointer;
		}
		public unsafe WhiteboardClientHandle()
			: this((void*)null)
		{
		}
		~WhiteboardClientHandle()
		{
			this.Dispose(false);
		}
		private unsafe void DisposeManaged()
		{
			boost.sd* current = sptr;
			if (current != null)
			{
				uint refCount = (uint)(*(int*)((byte*)current + 4));
				if (refCount != 0u)
				{
					Module1.ReleaseRefCount(refCount);
				}
				Module1.delete((void*)current, 8u);
			}
			sptr = null;
		}
		private unsafe void DisposeUnmanaged()
		{
			boost.sd* current = sptr;
			if (current != null)
			{
				uint refCount = (uint)(*(int*)((byte*)current + 4));
				if (refCount != 0u)
				{
					Module1.ReleaseRefCount(refCount);
				}
				Module1.delete((void*)current, 8u);
			}
			sptr = null;
		}
		public unsafe WhiteboardClientHandle op_Assign(boost.sd* sp)
		{
			// Hands the owned block and sp to Module1.drg and returns this so calls can be
			// chained.
			Module1.drg(sptr, sp);
			return this;
		}
		public unsafe vrms5.core.whiteboard.WhiteboardClient* op_MemberSelection()
		{
			return (vrms5.core.whiteboard.WhiteboardClient*)(*(int*)sptr);
		}
		/// <summary>
		/// Returns the owned block itself without transferring ownership; it returns null after
		/// Dispose, and the block is freed when this wrapper is disposed.
		/// </summary>
		public unsafe boost.sd* toStd()
		{
			return this.sptr;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				DisposeUnmanaged();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class WhiteboardEventSink : IDisposable
	{
		private unsafe boost.se* sptr;
		public unsafe WhiteboardEventSink(void* native)
		{
			// Zeroes both words of the new 8-byte block, so disposal skips ReleaseRefCount until
			// op_Assign fills it; if Module1.Allocate returns null, sptr stays null.
			boost.se* allocated = (boost.se*)Module1.Allocate(8u);
			boost.se* pointer;
			if (allocated != null)
			{
				*(int*)allocated = 0;
				*(int*)((byte*)allocated + 4) = 0;
				pointer = allocated;
			}
			else
			{
				pointer = null;
			}
			sptr = pointer;
		}
		public unsafe WhiteboardEventSink()
			: this((void*)null)
		{
		}
		~WhiteboardEventSink()
		{
			this.Dispose(false);
		}
		private unsafe void DisposeManaged()
		{
			boost.se* current = sptr;
			if (current != null)
			{
				uint refCount = (uint)(*(int*)((byte*)current + 4));
				if (refCount != 0u)
				{
					Module1.ReleaseRefCount(refCount);
				}
				Module1.delete((void*)current, 8u);
			}
			sptr = null;
		}
		private unsafe void DisposeUnmanaged()
		{
			boost.se* current = sptr;
			if (current != null)
			{
				uint refCount = (uint)(*(int*)((byte*)current + 4));
				if (refCount != 0u)
				{
					Module1.ReleaseRefCount(refCount);
				}
				Module1.delete((void*)current, 8u);
			}
			sptr = null;
		}
		public unsafe WhiteboardEventSink op_Assign(boost.se* sp)
		{
			// Hands the owned block and sp to Module1.drf and returns this so calls can be
			// chained.
			Module1.drf(sptr, sp);
			return this;
		}
		/// <summary>
		/// Returns the owned block without transferring ownership; it returns null after Dispose.
		/// </summary>
		public unsafe boost.se* toStd()
		{
			return this.sptr;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				DisposeUnmanaged();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
namespace libvm5wbWrapper
{
	public class WeakWBClientRef
	{
		private WeakReference m_Object;
		public WeakWBClientRef(LibWBClient obj)
		{
			m_Object = new WeakReference(obj);
		}
		/// <summary>
		/// Returns null once the LibWBClient has been collected, so callers must test the result
		/// before using it.
		/// </summary>
		public LibWBClient Target
		{
			get
			{
				return (LibWBClient)m_Object.Target;
			}
		}
	}
}
