/*
 * Owns a heap-allocated 8-byte boost shared pointer to a native V5Client. The constructor
 * allocates the block and initializes it through Module1.gjf, ignoring rawPointer. op_Assign,
 * reset and op_MemberSelection pass the block to native helpers. Dispose and the finalizer hand
 * the shared_count at offset 4 to Module1.eqk, free the block and null sptr.
 */
using System;

namespace vrms5tools {
    // V5Clientのshared_ptrを保持する
    public unsafe class ClientSharedPtr : IDisposable {
        private boost.aai* sptr;

        public ClientSharedPtr(void* rawPointer) {
            boost.aai* created;
            // If allocation returns null, sptr stays null and disposal skips the release.
            var memory = (boost.aai*)Module1.@new(8u);
            if (memory != null) {
                created = Module1.gjf(memory);
            } else {
                created = null;
            }
            sptr = created;
        }
        /// <summary>
        /// Identical to passing null, since the pointer argument is never read.
        /// </summary>
        public ClientSharedPtr() : this(null) {
        }
        private void destruct() {
            boost.aai* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            // Nulling sptr makes a second Dispose, or a later finalizer, skip the release and
            // free.
            sptr = null;
        }
        private void finalize() {
            boost.aai* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        /// <summary>
        /// Returns this, so an assignment can be used as an expression.
        /// </summary>
        public ClientSharedPtr op_Assign(boost.aai* sp) {
            Module1.gln(sptr, sp);
            return this;
        }
        public void reset() {
            Module1.giy(sptr);
        }
        public vrms5.V5Client* op_MemberSelection() {
            return Module1.gix(sptr);
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                destruct();
            } else {
                finalize();
            }
        }

        ~ClientSharedPtr() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
