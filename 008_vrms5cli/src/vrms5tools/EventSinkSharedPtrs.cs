/*
 * Four holders share one shape, each owning an 8-byte boost shared pointer to a different native
 * event sink: conference, chat, device and share. Each constructor allocates the block with
 * Module1.@new, ignores its pointer argument and initializes the block through its own Module1
 * helper. assign and op_MemberSelection pass sptr to native helpers, and toStd hands out the block
 * itself. Dispose and the finalizer run identical steps: hand the shared_count at offset 4 to
 * Module1.eqk, free the 8 bytes, then null sptr so repeating them does nothing.
 */
using System;

using libv5liteWrapper;

namespace vrms5tools {
    // 空のコンストラクタが必要
    public unsafe class ConferenceEventSinkSharedPtr : IDisposable {
        /// <summary>
        /// Null when allocation failed or after disposal.
        /// </summary>
        private boost.aaj* sptr;

        /// <summary>
        /// rawPointer is never read; the new block goes to Module1.gje, and its result becomes
        /// sptr.
        /// </summary>
        public ConferenceEventSinkSharedPtr(void* rawPointer) {
            boost.aaj* created;
            var memory = (boost.aaj*)Module1.@new(8u);
            if (memory != null) {
                created = Module1.gje(memory);
            } else {
                created = null;
            }
            sptr = created;
        }
        public ConferenceEventSinkSharedPtr() : this(null) {
        }
        /// <summary>
        /// Releases the count before freeing, since the count lives inside the freed block.
        /// </summary>
        private void destruct() {
            boost.aaj* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        /// <summary>
        /// Same steps as destruct, reached from the finalizer.
        /// </summary>
        private void finalize() {
            boost.aaj* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        public void assign(V5ConferenceEventSink* p) {
            Module1.glq(sptr, p);
        }
        public V5ConferenceEventSink* op_MemberSelection() {
            return Module1.giw(sptr);
        }
        /// <summary>
        /// Returns the owned block itself, so the caller's pointer is left dangling once this
        /// object is disposed or finalized.
        /// </summary>
        public boost.aaj* toStd() {
            return sptr;
        }
        /// <summary>
        /// Both paths do the same work, so disposal and finalization behave alike.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                destruct();
            } else {
                finalize();
            }
        }

        ~ConferenceEventSinkSharedPtr() {
            Dispose(false);
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Mirrors ConferenceEventSinkSharedPtr for V5ChatEventSink, with Module1.gjd, glr and giv in
    /// place of gje, glq and giw.
    /// </summary>
    public unsafe class ChatEventSinkSharedPtr : IDisposable {
        private boost.aak* sptr;

        /// <summary>
        /// Same pattern as ConferenceEventSinkSharedPtr, holding a chat event sink; rawPointer is ignored.
        /// </summary>
        public ChatEventSinkSharedPtr(void* rawPointer) {
            boost.aak* created;
            var memory = (boost.aak*)Module1.@new(8u);
            if (memory != null) {
                created = Module1.gjd(memory);
            } else {
                created = null;
            }
            sptr = created;
        }
        public ChatEventSinkSharedPtr() : this(null) {
        }
        private void destruct() {
            boost.aak* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        private void finalize() {
            boost.aak* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        public void assign(V5ChatEventSink* p) {
            Module1.glr(sptr, p);
        }
        public V5ChatEventSink* op_MemberSelection() {
            return Module1.giv(sptr);
        }
        /// <summary>
        /// Same lifetime rule as ConferenceEventSinkSharedPtr.toStd: valid only until disposal.
        /// </summary>
        public boost.aak* toStd() {
            return sptr;
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                destruct();
            } else {
                finalize();
            }
        }

        ~ChatEventSinkSharedPtr() {
            Dispose(false);
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Mirrors ConferenceEventSinkSharedPtr for V5DeviceEventSink, using Module1.gjc, gls and giu.
    /// </summary>
    public unsafe class DeviceEventSinkSharedPtr : IDisposable {
        private boost.aal* sptr;

        public DeviceEventSinkSharedPtr(void* rawPointer) {
            boost.aal* created;
            var memory = (boost.aal*)Module1.@new(8u);
            if (memory != null) {
                created = Module1.gjc(memory);
            } else {
                created = null;
            }
            sptr = created;
        }
        public DeviceEventSinkSharedPtr() : this(null) {
        }
        private void destruct() {
            boost.aal* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        private void finalize() {
            boost.aal* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        public void assign(V5DeviceEventSink* p) {
            Module1.gls(sptr, p);
        }
        public V5DeviceEventSink* op_MemberSelection() {
            return Module1.giu(sptr);
        }
        /// <summary>
        /// Valid only until this object is disposed or finalized.
        /// </summary>
        public boost.aal* toStd() {
            return sptr;
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                destruct();
            } else {
                finalize();
            }
        }

        ~DeviceEventSinkSharedPtr() {
            Dispose(false);
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Mirrors ConferenceEventSinkSharedPtr for V5ShareEventSink, using Module1.gjb, glt and git.
    /// </summary>
    public unsafe class ShareEventSinkSharedPtr : IDisposable {
        private boost.aam* sptr;

        public ShareEventSinkSharedPtr(void* rawPointer) {
            boost.aam* created;
            var memory = (boost.aam*)Module1.@new(8u);
            if (memory != null) {
                created = Module1.gjb(memory);
            } else {
                created = null;
            }
            sptr = created;
        }
        public ShareEventSinkSharedPtr() : this(null) {
        }
        private void destruct() {
            boost.aam* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        private void finalize() {
            boost.aam* p = sptr;
            if (p != null) {
                Module1.eqk((boost.detail.shared_count*)((byte*)p + 4));
                Module1.delete((void*)p, 8u);
            }
            sptr = null;
        }
        public void assign(V5ShareEventSink* p) {
            Module1.glt(sptr, p);
        }
        public V5ShareEventSink* op_MemberSelection() {
            return Module1.git(sptr);
        }
        /// <summary>
        /// Valid only until this object is disposed or finalized.
        /// </summary>
        public boost.aam* toStd() {
            return sptr;
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                destruct();
            } else {
                finalize();
            }
        }

        ~ShareEventSinkSharedPtr() {
            Dispose(false);
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
