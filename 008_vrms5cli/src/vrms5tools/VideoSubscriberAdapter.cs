/*
 * Owns a boost shared pointer block for a native IVideoSubscriber and frees it on disposal or
 * finalization, with the same release-then-free steps as the other SharedPtr holders.
 * op_MemberSelection reads the subscriber pointer straight out of the block.
 */
using System;

namespace vrms5tools {
    // IVideoSubscriberのshared_ptrを保持する
    public unsafe class VideoSubscriberAdapter : IDisposable {
        private boost.aah* sptr;

        private void destruct() {
            boost.aah* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            // Nulling sptr makes a repeated Dispose, or a later finalizer, skip both steps.
            sptr = null;
        }
        private void finalize() {
            boost.aah* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                destruct();
            } else {
                finalize();
            }
        }

        ~VideoSubscriberAdapter() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        public vrms5.IVideoSubscriber* op_MemberSelection() {
            // Reads the first pointer-sized value in the block as the subscriber pointer, so it
            // works only while sptr is set.
            return *(vrms5.IVideoSubscriber**)sptr;
        }
    }
}
