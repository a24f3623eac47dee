/*
 * Wraps a native shared pointer to a pixel vector, so managed code can reach the vector and
 * release its reference to it.
 */
using System;

namespace vrms5tools
{
    /// <summary>
    /// Managed owner of a native shared pointer to a pixel vector.
    /// </summary>
    public class SharedPixelVector : IDisposable
    {
        private unsafe boost.PixelVectorSharedPtr* sptr;

        private unsafe void ReleaseOnDispose()
        {
            // Copies the field to a local, releases the shared count and deletes the pointer
            // holder, then nulls the field, so a second Dispose finds null and does nothing.
            boost.PixelVectorSharedPtr* ptr = sptr;
            if (ptr != null)
            {
                NativeMethods.ReleaseSharedCount(&ptr->pn);
                NativeMethods.Delete(ptr, 8u);
            }
            sptr = null;
        }

        private unsafe void ReleaseOnFinalize()
        {
            boost.PixelVectorSharedPtr* ptr = sptr;
            if (ptr != null)
            {
                NativeMethods.ReleaseSharedCount(&ptr->pn);
                NativeMethods.Delete(ptr, 8u);
            }
            sptr = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseOnDispose();
            }
            else
            {
                ReleaseOnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the raw vector pointer held inside the shared pointer; VideoFrame.clear uses it
        /// to reset the vector's length.
        /// </summary>
        public unsafe std.PixelVector* op_MemberSelection()
        {
            return sptr->px;
        }
    }
}
