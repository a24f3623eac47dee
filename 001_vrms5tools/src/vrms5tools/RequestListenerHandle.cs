/*
 * Owns one 8-byte native block, allocated with both 32-bit words zeroed, whose first word the
 * member-selection operator reads back as a RequestListener pointer. op_Assign passes the current
 * block and another block of the same type to Module1.yy, then returns this same handle so that
 * assignments can be chained. Disposal by either path reads the second word and passes it to
 * Module1.uk when it is nonzero. It then frees the block through Module1.delete and nulls the
 * field, which makes repeated disposal a no-op.
 */
using System;

namespace vrms5tools
{
    public class RequestListenerHandle : IDisposable
    {
        private unsafe boost.bg* sptr;

        /// <summary>
        /// The pointer argument is never read; the parameterless constructor forwards null here, so
        /// both constructors build the same zeroed block.
        /// </summary>
        public unsafe RequestListenerHandle(void* unused)
        {
            boost.bg* shared = (boost.bg*)Module1.@new(8u);
            if (shared != null)
            {
                int* words = (int*)shared;
                words[0] = 0;
                words[1] = 0;
            }
            sptr = shared;
        }

        public unsafe RequestListenerHandle() : this(null)
        {
        }

        ~RequestListenerHandle()
        {
            Dispose(false);
        }

        private unsafe void ReleaseSharedPointer()
        {
            boost.bg* shared = sptr;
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
            boost.bg* shared = sptr;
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

        [System.Runtime.CompilerServices.SpecialName]
        public unsafe RequestListenerHandle op_Assign(boost.bg* sp)
        {
            Module1.yy(sptr, sp);
            return this;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public unsafe RequestListener* op_MemberSelection()
        {
            return *(RequestListener**)sptr;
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
