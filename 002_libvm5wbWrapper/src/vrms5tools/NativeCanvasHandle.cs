/*
 * Owns one native block pointer and frees it on disposal. The value at offset 4, when nonzero,
 * goes to Module1.ReleaseRefCount, then the 8-byte block is deleted and the pointer cleared.
 * op_MemberSelection reads the canvas pointer from the block's start.
 */
namespace vrms5tools
{
	using System;

	public class NativeCanvasHandle : IDisposable
	{
		private unsafe global::boost.NativeCanvasBlock* sptr;

		private unsafe void ReleaseOnDispose()
		{
			global::boost.NativeCanvasBlock* f = sptr;
			if (f != null)
			{
				uint m = (uint)(*(int*)((nint)f + 4));
				if (m != 0u)
				{
					global::Module1.ReleaseRefCount(m);
				}
				global::Module1.delete(f, 8u);
			}
			// Clearing sptr makes a second release skip its body, because the null check then
			// fails.
			sptr = null;
		}

		private unsafe void ReleaseOnFinalize()
		{
			global::boost.NativeCanvasBlock* f = sptr;
			if (f != null)
			{
				uint m = (uint)(*(int*)((nint)f + 4));
				if (m != 0u)
				{
					global::Module1.ReleaseRefCount(m);
				}
				global::Module1.delete(f, 8u);
			}
			sptr = null;
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				ReleaseOnDispose();
				return;
			}
			ReleaseOnFinalize();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public unsafe global::vrms5.core.whiteboard.IViewerCanvas* op_MemberSelection()
		{
			// Needs sptr still set; after disposal it is null.
			return (global::vrms5.core.whiteboard.IViewerCanvas*)(*(int*)sptr);
		}
	}
}
