/*
 * Owns an 8-byte native holder whose first 4 bytes point to a video renderer and whose next 4 hold
 * a boost shared_count. Both constructors allocate the holder with Module1.@new and fill it
 * through Module1.fmc, and sptr stays null if the allocation returns null. On Dispose or
 * finalization, the shared_count is passed to Module1.eqk, the holder is freed and sptr is set to
 * null.
 */
using System;
using System.Runtime.InteropServices;

namespace vrms5tools
{
    /// <summary>
    /// ネイティブのビデオレンダラー共有ポインタを保持するクラス
    /// </summary>
    public class VideoRendererSharedPtr : IDisposable
    {
        unsafe private boost.aae* sptr;

        unsafe public VideoRendererSharedPtr(boost.aae* sp)
        {
            boost.aae* holder = (boost.aae*)Module1.@new(8u);
            if (holder != null)
            {
                sptr = Module1.fmc(holder, sp);
            }
            else
            {
                sptr = null;
            }
        }

        unsafe public VideoRendererSharedPtr(void* unused)
        {
            boost.aae* holder = (boost.aae*)Module1.@new(8u);
            if (holder != null)
            {
                sptr = Module1.fmc(holder);
            }
            else
            {
                sptr = null;
            }
        }

        unsafe private void ReleasePointer()
        {
            boost.aae* current = sptr;
            if (current != null)
            {
                Module1.eqk((boost.detail.shared_count*)((byte*)current + 4));
                Module1.delete((void*)current, 8u);
            }
            // Setting sptr to null makes a second release do nothing.
            sptr = null;
        }

        unsafe private void ReleasePointerOnFinalize()
        {
            boost.aae* current = sptr;
            if (current != null)
            {
                Module1.eqk((boost.detail.shared_count*)((byte*)current + 4));
                Module1.delete((void*)current, 8u);
            }
            sptr = null;
        }

        /// <summary>
        /// Returns the raw holder, which remains owned by this object and is freed on Dispose;
        /// callers must not keep it beyond that point.
        /// </summary>
        unsafe public boost.aae* toStd()
        {
            return sptr;
        }

        ~VideoRendererSharedPtr()
        {
            Dispose(false);
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleasePointer();
            }
            else
            {
                ReleasePointerOnFinalize();
            }
        }
        public void Dispose()
        {
            // SuppressFinalize runs after the release, so the finalizer will not run the release
            // path again.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        unsafe public vrms5.IVideoRenderer* op_MemberSelection()
        {
            // Reads the renderer pointer from the holder's first 4 bytes, so this is valid only
            // while sptr is not null.
            return *(vrms5.IVideoRenderer**)sptr;
        }
    }
}
