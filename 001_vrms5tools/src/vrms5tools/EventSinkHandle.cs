/*
 * Owns one 8-byte native block, allocated in the constructor with both 32-bit words zeroed, and
 * gives managed code access to the event sink pointer held in its first word. SetEventSink passes
 * the block and a sink pointer to Module1.zf, the member-selection operator reads the first word
 * back as a sink pointer, and toStd exposes the raw block. Disposal, whether explicit or by
 * finalizer, reads the second word and hands it to Module1.uk when it is nonzero. It then frees
 * the block with Module1.delete and clears the field, so a second dispose finds null and does
 * nothing.
 */
using System;

namespace vrms5tools
{
    public class EventSinkHandle : IDisposable
    {
        private unsafe boost.bh* sptr;

        public unsafe EventSinkHandle(void* unused)
        {
            boost.bh* shared = (boost.bh*)Module1.@new(8u);
            // If allocation returns null, the field is stored as null and both release paths skip
            // it.
            if (shared != null)
            {
                int* words = (int*)shared;
                words[0] = 0;
                words[1] = 0;
            }
            sptr = shared;
        }

        public unsafe EventSinkHandle() : this(null)
        {
        }

        ~EventSinkHandle()
        {
            Dispose(false);
        }

        private unsafe void ReleaseSharedPointer()
        {
            boost.bh* shared = sptr;
            if (shared != null)
            {
                uint counter = ((uint*)shared)[1];
                if (counter != 0u)
                {
                    Module1.uk(counter);
                }
                Module1.delete(shared, 8u);
            }
            sptr = null;
        }

        private unsafe void ReleaseSharedPointerOnFinalize()
        {
            boost.bh* shared = sptr;
            if (shared != null)
            {
                uint counter = ((uint*)shared)[1];
                if (counter != 0u)
                {
                    Module1.uk(counter);
                }
                Module1.delete(shared, 8u);
            }
            sptr = null;
        }

        public unsafe void SetEventSink(libv5litehttpdwrapper.V5HttpdEventSink* p)
        {
            Module1.zf(sptr, p);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public unsafe libv5litehttpdwrapper.V5HttpdEventSink* op_MemberSelection()
        {
            return *(libv5litehttpdwrapper.V5HttpdEventSink**)sptr;
        }

        public unsafe boost.bh* toStd()
        {
            return sptr;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseSharedPointer();
            }
            else
            {
                ReleaseSharedPointerOnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
