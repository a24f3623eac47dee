/*
 * Owns an 8-byte native block of two 32-bit words, an IColdThumbnail pointer and a reference
 * counter, allocated in the constructor. op_Assign passes this block and a source block to
 * Module1.AssignHandle. op_MemberSelection and op_Explicit read the object word. Both dispose
 * paths release a nonzero counter, free the block and null sptr.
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
    /// ColdThumbnail.
    /// </summary>
    public class ColdThumbnailHandle : IDisposable
    {
        private unsafe boost.RefCountedBlock* sptr;
        public unsafe ColdThumbnailHandle(void* nativeObject)
        {
            boost.RefCountedBlock* block = (boost.RefCountedBlock*)Module1.Allocate(8u);
            boost.RefCountedBlock* result;
            if (block != null)
            {
                *(int*)block = 0;
                *(int*)((nint)block + 4) = 0;
                result = block;
            }
            else
            {
                result = null;
            }
            // If Allocate returned null, sptr stays null, and the dispose paths skip freeing.
            this.sptr = result;
        }
        private unsafe void DisposeCore()
        {
            boost.RefCountedBlock* block = this.sptr;
            if (block != null)
            {
                // The counter sits in the second word at offset 4; zero means there is nothing to
                // release.
                uint counter = (uint)(*(int*)((nint)block + 4));
                if (counter != 0)
                {
                    Module1.ReleaseRefCount(counter);
                }
                Module1.delete((void*)block, 8u);
            }
            // Nulling sptr makes a repeated Dispose a no-op.
            this.sptr = null;
        }

        private unsafe void FinalizeCore()
        {
            boost.RefCountedBlock* block = this.sptr;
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
        public unsafe ColdThumbnailHandle op_Assign(boost.RefCountedBlock* sp)
        {
            Module1.AssignHandle(this.sptr, sp);
            // Returning this lets assignments be chained.
            return this;
        }
        [SpecialName]
        public unsafe IColdThumbnail* op_MemberSelection()
        {
            // Returns the first word reinterpreted as a thumbnail interface pointer.
            return (IColdThumbnail*)(*(int*)this.sptr);
        }
        [SpecialName]
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool op_Explicit()
        {
            int result;
            // Reports true only when the object word is nonzero.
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
            // Both branches free the block in the same way.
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
