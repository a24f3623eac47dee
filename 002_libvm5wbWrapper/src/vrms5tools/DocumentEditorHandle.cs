/*
 * Owns an 8-byte native block of two 32-bit words, an IDocumentEditor pointer and a reference
 * counter, and frees it on disposal. op_MemberSelection reads the first word as the editor
 * pointer. DisposeCore and FinalizeCore both release a nonzero counter through Module1, free the
 * block and set sptr to null.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System;
using System.Runtime.InteropServices;
using vrms5.core.whiteboard;
using libvm5wbWrapper;
using System.Windows;
using System.Runtime.ExceptionServices;
namespace vrms5tools
{
    /// <summary>
    /// DocumentEditor.
    /// </summary>
    public class DocumentEditorHandle : IDisposable
    {
        private unsafe boost.RefCountedDocumentEditorBlock* sptr;

        private unsafe void DisposeCore()
        {
            boost.RefCountedDocumentEditorBlock* block = this.sptr;
            // Skips the release steps when sptr is null, as after an earlier Dispose.
            if (block != null)
            {
                // The counter occupies bytes 4 to 7; only a nonzero value is passed to
                // ReleaseRefCount.
                uint counter = (uint)(*(int*)((nint)block + 4));
                if (counter != 0)
                {
                    Module1.ReleaseRefCount(counter);
                }
                // Frees exactly the 8 bytes that the two-word layout occupies.
                Module1.delete((void*)block, 8u);
            }
            // Setting sptr to null ensures the block is freed only once.
            this.sptr = null;
        }

        private unsafe void FinalizeCore()
        {
            boost.RefCountedDocumentEditorBlock* block = this.sptr;
            if (block != null)
            {
                uint counter = (uint)(*(int*)((nint)block + 4));
                if (counter != 0)
                {
                    Module1.ReleaseRefCount(counter);
                }
                Module1.delete((void*)block, 8u);
            }
            this.sptr = null;
        }

        [SpecialName]
        public unsafe IDocumentEditor* op_MemberSelection()
        {
            // Dereferences sptr and returns the stored word as the editor interface pointer.
            return (IDocumentEditor*)(*(int*)this.sptr);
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
