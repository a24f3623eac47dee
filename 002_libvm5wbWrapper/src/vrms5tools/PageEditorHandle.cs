/*
 * Holds a pointer to a native shared block that stores the editor interface pointer and releases
 * it once, on Dispose or at finalization.
 */
namespace vrms5tools
{
  using System;
  using System.Runtime.InteropServices;
  public unsafe class PageEditorHandle : IDisposable {
    private unsafe boost.SharedBlockHeader* sptr;
    unsafe private void ReleaseOnDispose() {
      unsafe { 
        boost.SharedBlockHeader* p = sptr;
        if (p != null) {
          // The 32-bit value at byte offset 4 of the block, if nonzero, goes to ReleaseRefCount
          // before the block itself is deleted.
          uint m = *(uint*)((byte*)p + 4);
          if (m != 0) { 
            Module1.ReleaseRefCount(m);
          }
          Module1.delete(p, 8);
        }
        // With the pointer cleared, a second release finds null and does nothing.
        sptr = null;
      }
    }
    unsafe private void ReleaseOnFinalize() {
      unsafe { 
        boost.SharedBlockHeader* p = sptr;
        if (p != null) {
          uint m = *(uint*)((byte*)p + 4);
          if (m != 0) { 
            Module1.ReleaseRefCount(m);
          }
          Module1.delete(p, 8);
        }
        sptr = null;
      }
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((disposing != false)) {
        ReleaseOnDispose();
      }
      else {
        ReleaseOnFinalize();
      }
    }
    public void Dispose() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    ~PageEditorHandle() {
      Dispose(false);
    }
    unsafe public vrms5.core.whiteboard.IPageEditor* op_MemberSelection() {
      // Returns the interface pointer stored first in the block; valid only while sptr is
      // non-null.
      return *(vrms5.core.whiteboard.IPageEditor**)(sptr);
    }
  }
}
