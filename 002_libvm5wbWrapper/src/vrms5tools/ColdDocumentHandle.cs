/*
 * Owns an 8-byte native block of two 32-bit words: an IColdDocumentItem pointer and a reference
 * counter. The constructor allocates and fills the block, and op_MemberSelection and op_Explicit
 * read the object word. Both dispose paths release a nonzero counter through Module1, free the
 * block and clear sptr.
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
    /// ColdDocumentItem.
    /// </summary>
    public class ColdDocumentHandle : IDisposable
    {
        private unsafe boost.RefCountedDocumentBlock* sptr;
        public unsafe ColdDocumentHandle(void* nativeObject)
        {
            // If Allocate returns null, sptr stays null. The first word holds the object pointer,
            // so op_Explicit reports false only for a null object; the counter word starts at zero.
            boost.RefCountedDocumentBlock* block = (boost.RefCountedDocumentBlock*)Module1.Allocate(8u);
            boost.RefCountedDocumentBlock* result;
            if (block != null)
            {
                *(int*)block = (int)nativeObject;
                *(int*)((nint)block + 4) = 0;
                result = block;
            }
            else
            {
                result = null;
            }
            // The block stays owned by this handle until DisposeCore or FinalizeCore frees it.
            this.sptr = result;
        }
        private unsafe void DisposeCore()
        {
            // The null check covers a failed allocation as well as a handle that has already been
            // disposed.
            boost.RefCountedDocumentBlock* block = this.sptr;
            if (block != null)
            {
                // The counter sits at offset 4; zero means there is no count to release.
                uint counter = (uint)(*(int*)((nint)block + 4));
                if (counter != 0)
                {
                    Module1.ReleaseRefCount(counter);
                }
                // The size passed to delete matches the 8 bytes requested from Allocate.
                Module1.delete((void*)block, 8u);
            }
            // Clearing sptr makes a second Dispose find null and do nothing.
            this.sptr = null;
        }

        private unsafe void FinalizeCore()
        {
            boost.RefCountedDocumentBlock* block = this.sptr;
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
        public unsafe IColdDocumentItem* op_MemberSelection()
        {
            // Returns the object word as stored, reinterpreted as the item interface pointer.
            return (IColdDocumentItem*)(*(int*)this.sptr);
        }
        [SpecialName]
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool op_Explicit()
        {
            int result;
            // Only the object word is tested; the counter word plays no part in the result.
            if (*(int*)this.sptr == 0)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }
            return (byte)result != 0;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches run the same release steps, so the block is freed whichever path runs.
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
