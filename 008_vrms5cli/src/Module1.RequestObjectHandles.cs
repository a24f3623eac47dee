internal partial class Module1 {

    /// <summary>
    /// Resolves the managed object behind a four-byte native slot. The int stored at root is
    /// widened to an IntPtr, turned back into a GCHandle, and the handle's Target is cast to
    /// AcceptJoinConferenceRequestObject. The slot is filled by either dly overload and emptied by
    /// dlx. If dlx has already written 0, the conversion gets IntPtr.Zero, which GCHandle rejects
    /// with InvalidOperationException. A Target of any other type fails at the cast with
    /// InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.AcceptJoinConferenceRequestObject dlw(msclr.abh* root) {
        // Only four bytes are read. This matches how both dly overloads store the handle value,
        // through ToInt32, so the handle value must fit in 32 bits.
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.AcceptJoinConferenceRequestObject)handle.Target;
    }

    /// <summary>
    /// Releases the handle held in the slot, then writes 0 so the slot reads as empty. Each handle
    /// that dly stores must be released exactly once this way, and the target stays alive until
    /// then. A second call on the same slot reads 0 and fails at the GCHandle conversion instead of
    /// freeing anything.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dlx(msclr.abh* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        // Free has to come before the slot is zeroed, because the stored value is the only way to
        // reach the handle. Zeroing afterwards stops readers of this slot from turning a freed
        // value back into a handle.
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Copies a slot. It reads the handle held in other and allocates a second, independent
    /// GCHandle to the same target, then stores that value in root and returns root. Afterwards
    /// root and other each own one handle, so dlx must be called on both. Freeing one leaves the
    /// other valid.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.abh* dly(msclr.abh* root, msclr.abh* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        // Alloc with no type argument gives a Normal handle, which keeps the target from being
        // collected until Free. The object is shared, not duplicated. Example: if other holds
        // handle H1 to object X, root afterwards holds a new handle H2, also to X.
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Gives root a fresh Normal handle to target, stored as a 32-bit int. This is how a slot first
    /// gets its object; dlw reads it back and dlx releases it.
    /// </summary>
    internal static unsafe msclr.abh* dly(msclr.abh* root, libv5liteWrapper.AcceptJoinConferenceRequestObject target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Same slot read as dlw, applied to abg slots. The 32-bit value becomes a GCHandle and its
    /// Target is cast to TranscribeOperateRequestObject.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.TranscribeOperateRequestObject dlz(msclr.abg* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.TranscribeOperateRequestObject)handle.Target;
    }

    /// <summary>
    /// Counterpart to both dmb overloads. It frees the handle and zeroes the abg slot, so a later
    /// dlz on that slot fails rather than returning a released object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dma(msclr.abg* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Gives root its own handle to the object that other refers to. dma must then run once on each
    /// of the two slots.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.abg* dmb(msclr.abg* root, msclr.abg* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Wraps target in a new Normal handle that stays live until dma frees it.
    /// </summary>
    internal static unsafe msclr.abg* dmb(msclr.abg* root, libv5liteWrapper.TranscribeOperateRequestObject target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Reads the DialOutCancelRequest held by an abf slot. A slot zeroed by dmd cannot be read this
    /// way.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.DialOutCancelRequest dmc(msclr.abf* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.DialOutCancelRequest)handle.Target;
    }

    /// <summary>
    /// Frees the abf slot's handle and writes 0. Every handle stored by either dme overload needs
    /// exactly one call here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dmd(msclr.abf* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Copies a handle from other into root as a separate allocation. Example: two slots, two
    /// handles, one object; each slot still needs its own dmd.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.abf* dme(msclr.abf* root, msclr.abf* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Starts an abf slot off holding target.
    /// </summary>
    internal static unsafe msclr.abf* dme(msclr.abf* root, libv5liteWrapper.DialOutCancelRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Casts the Target of the abe slot's handle to DialOutRequest. The slot must hold a live value
    /// written by dmh.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.DialOutRequest dmf(msclr.abe* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.DialOutRequest)handle.Target;
    }

    /// <summary>
    /// Releases and clears an abe slot. The zero written afterwards marks the slot as holding no
    /// handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dmg(msclr.abe* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Allocates a new handle for other's target rather than copying other's handle value. This is
    /// why the copy and the original are freed independently.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.abe* dmh(msclr.abe* root, msclr.abe* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Stores a new handle to target in the abe slot as a 32-bit value.
    /// </summary>
    internal static unsafe msclr.abe* dmh(msclr.abe* root, libv5liteWrapper.DialOutRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Turns the abd slot value back into a handle and returns its Target as a
    /// NoticeAnswerCloseRequest.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.NoticeAnswerCloseRequest dmi(msclr.abd* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.NoticeAnswerCloseRequest)handle.Target;
    }

    /// <summary>
    /// Frees the abd slot's handle and zeroes the slot. Without the zero, a later read would
    /// convert a released handle value.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dmj(msclr.abd* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// After this call, root and other refer to the same NoticeAnswerCloseRequest through two
    /// handles. Each handle keeps that object alive on its own.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.abd* dmk(msclr.abd* root, msclr.abd* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Fills an abd slot with a fresh handle to target.
    /// </summary>
    internal static unsafe msclr.abd* dmk(msclr.abd* root, libv5liteWrapper.NoticeAnswerCloseRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Same lookup for abc slots, typed as NoticeAnswerEnqueteRequest.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.NoticeAnswerEnqueteRequest dml(msclr.abc* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.NoticeAnswerEnqueteRequest)handle.Target;
    }

    /// <summary>
    /// Ends the abc slot's hold on its object by freeing the handle and storing 0.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dmm(msclr.abc* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Duplicates other's reference into root as a new Normal handle. dmm is required on both
    /// afterwards.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.abc* dmn(msclr.abc* root, msclr.abc* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Gives an abc slot its first handle, to target.
    /// </summary>
    internal static unsafe msclr.abc* dmn(msclr.abc* root, libv5liteWrapper.NoticeAnswerEnqueteRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Returns the FinishEnqueteRequest referenced by the handle held in an abb slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.FinishEnqueteRequest dmo(msclr.abb* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.FinishEnqueteRequest)handle.Target;
    }

    /// <summary>
    /// Frees and zeroes an abb slot. It must follow each dmq exactly once.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dmp(msclr.abb* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Copies an abb slot by allocating a second handle to the same target.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.abb* dmq(msclr.abb* root, msclr.abb* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Creates the abb slot's handle from target.
    /// </summary>
    internal static unsafe msclr.abb* dmq(msclr.abb* root, libv5liteWrapper.FinishEnqueteRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Reads the ResumeEnqueteRequest behind an aba slot's 32-bit handle value.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.ResumeEnqueteRequest dmr(msclr.aba* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.ResumeEnqueteRequest)handle.Target;
    }

    /// <summary>
    /// Releases an aba slot, leaving 0 behind.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dms(msclr.aba* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Root receives its own handle to other's ResumeEnqueteRequest. Each of the two handles is
    /// freed separately with dms.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aba* dmt(msclr.aba* root, msclr.aba* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Stores a handle to target into the aba slot.
    /// </summary>
    internal static unsafe msclr.aba* dmt(msclr.aba* root, libv5liteWrapper.ResumeEnqueteRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Reads the PauseEnqueteRequest held through an aaz slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.PauseEnqueteRequest dmu(msclr.aaz* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.PauseEnqueteRequest)handle.Target;
    }

    /// <summary>
    /// Frees the aaz slot's handle, then clears the slot so it no longer names a handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dmv(msclr.aaz* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Produces a second, independent handle in root for the object other holds.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aaz* dmw(msclr.aaz* root, msclr.aaz* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Writes a new handle for target into the aaz slot.
    /// </summary>
    internal static unsafe msclr.aaz* dmw(msclr.aaz* root, libv5liteWrapper.PauseEnqueteRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Casts the Target of an aay slot's handle to AnswerEnqueteRequest.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.AnswerEnqueteRequest dmx(msclr.aay* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.AnswerEnqueteRequest)handle.Target;
    }

    /// <summary>
    /// Frees and zeroes an aay slot. A repeat call reads 0 and fails at the conversion.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dmy(msclr.aay* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Copies other's aay slot into root with a fresh handle to the same target.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aay* dmz(msclr.aay* root, msclr.aay* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Starts an aay slot holding target.
    /// </summary>
    internal static unsafe msclr.aay* dmz(msclr.aay* root, libv5liteWrapper.AnswerEnqueteRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Returns the RequestStartEnqueteRequest referenced from an aax slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.RequestStartEnqueteRequest dna(msclr.aax* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.RequestStartEnqueteRequest)handle.Target;
    }

    /// <summary>
    /// Releases the aax slot's handle and stores 0.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dnb(msclr.aax* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Gives root a separate handle to other's target. Both slots then need dnb.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aax* dnc(msclr.aax* root, msclr.aax* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Stores a fresh handle to target in an aax slot.
    /// </summary>
    internal static unsafe msclr.aax* dnc(msclr.aax* root, libv5liteWrapper.RequestStartEnqueteRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Reads the ReleaseRemotePointingObject behind an aaw slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.ReleaseRemotePointingObject dnd(msclr.aaw* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.ReleaseRemotePointingObject)handle.Target;
    }

    /// <summary>
    /// Frees and zeroes an aaw slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dne(msclr.aaw* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Copies an aaw slot as a new handle to the same object, so the two slots are freed
    /// independently.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aaw* dnf(msclr.aaw* root, msclr.aaw* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Fills an aaw slot with a handle to target.
    /// </summary>
    internal static unsafe msclr.aaw* dnf(msclr.aaw* root, libv5liteWrapper.ReleaseRemotePointingObject target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Returns the RemotePointingObject held through an aav slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.RemotePointingObject dng(msclr.aav* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.RemotePointingObject)handle.Target;
    }

    /// <summary>
    /// Releases the aav slot's handle and marks the slot empty with 0.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dnh(msclr.aav* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Allocates root its own handle to the object that other refers to.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aav* dni(msclr.aav* root, msclr.aav* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Stores a handle to target in an aav slot.
    /// </summary>
    internal static unsafe msclr.aav* dni(msclr.aav* root, libv5liteWrapper.RemotePointingObject target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Casts the Target of an aau slot's handle to RequestRemotePointingObject.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.RequestRemotePointingObject dnj(msclr.aau* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.RequestRemotePointingObject)handle.Target;
    }

    /// <summary>
    /// Frees and clears an aau slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dnk(msclr.aau* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Duplicates other's reference into root as a second handle. dnk must run on each.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aau* dnl(msclr.aau* root, msclr.aau* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Creates an aau slot's handle from target.
    /// </summary>
    internal static unsafe msclr.aau* dnl(msclr.aau* root, libv5liteWrapper.RequestRemotePointingObject target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Reads the CancelRecordRequest behind an aat slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.CancelRecordRequest dnm(msclr.aat* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.CancelRecordRequest)handle.Target;
    }

    /// <summary>
    /// Releases and zeroes an aat slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dnn(msclr.aat* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Gives root an independent handle to other's CancelRecordRequest.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aat* dno(msclr.aat* root, msclr.aat* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Writes a new handle for target into an aat slot.
    /// </summary>
    internal static unsafe msclr.aat* dno(msclr.aat* root, libv5liteWrapper.CancelRecordRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Returns the StopRecordRequest held through an aas slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.StopRecordRequest dnp(msclr.aas* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.StopRecordRequest)handle.Target;
    }

    /// <summary>
    /// Frees the aas slot's handle and stores 0.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dnq(msclr.aas* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Copies an aas slot into root via a fresh Normal handle.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aas* dnr(msclr.aas* root, msclr.aas* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Starts an aas slot holding target.
    /// </summary>
    internal static unsafe msclr.aas* dnr(msclr.aas* root, libv5liteWrapper.StopRecordRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Reads the StartRecordRequest behind an aar slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe libv5liteWrapper.StartRecordRequest dns(msclr.aar* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (libv5liteWrapper.StartRecordRequest)handle.Target;
    }

    /// <summary>
    /// Releases and clears an aar slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void dnt(msclr.aar* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *((int*)root) = 0;
    }

    /// <summary>
    /// Allocates root a second handle to other's StartRecordRequest. Both slots then need dnt.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe msclr.aar* dnu(msclr.aar* root, msclr.aar* other) {
        System.IntPtr otherPtr = new System.IntPtr(*(int*)other);
        System.IntPtr newPtr;
        System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPtr;
        newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(otherHandle.Target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Stores a fresh handle to target in an aar slot.
    /// </summary>
    internal static unsafe msclr.aar* dnu(msclr.aar* root, libv5liteWrapper.StartRecordRequest target) {
        System.IntPtr newPtr = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(target));
        *((int*)root) = newPtr.ToInt32();
        return root;
    }

    /// <summary>
    /// Same slot read for aag slots, returning the handle's Target as a vrms5cli.VideoRenderer.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe vrms5cli.VideoRenderer dnv(msclr.aag* root) {
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (vrms5cli.VideoRenderer)handle.Target;
    }

    /// <summary>
    /// Tears down an aao object in two steps. First, the boost shared_count in its second four-byte
    /// field (byte offset 4) goes to eqk. Then, only when bit 0 of flags is set, the 8-byte object
    /// itself goes to delete. Example: flags = 1 handles the count and frees the memory; flags = 0
    /// or 2 handles the count only. obj is returned in every case.
    /// </summary>
    internal static unsafe void* dnw(boost.aao* obj, uint flags) {
        // This step runs before delete because after delete, obj + 4 no longer lies inside a live
        // object.
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// Same two-step teardown for aan: the shared_count at offset 4 first, then the 8-byte block,
    /// only if flags &amp; 1 is nonzero.
    /// </summary>
    internal static unsafe void* dnx(boost.aan* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// aam version: the count is handled on every call, and the memory is freed only on odd flags.
    /// </summary>
    internal static unsafe void* dny(boost.aam* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// aal version of the offset-4 shared_count teardown, with the delete of 8 bytes gated on bit
    /// 0.
    /// </summary>
    internal static unsafe void* dnz(boost.aal* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// aak version. Example: flags = 3 has bit 0 set, so the object is freed after eqk.
    /// </summary>
    internal static unsafe void* doa(boost.aak* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// aaj version. The returned pointer is still obj even when it has just been freed.
    /// </summary>
    internal static unsafe void* dob(boost.aaj* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// aai version of the same teardown.
    /// </summary>
    internal static unsafe void* doc(boost.aai* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// aah version of the same teardown.
    /// </summary>
    internal static unsafe void* dod(boost.aah* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// aaf version of the same teardown.
    /// </summary>
    internal static unsafe void* doe(boost.aaf* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// aae version of the same teardown.
    /// </summary>
    internal static unsafe void* dof(boost.aae* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// Does only the shared_count step that dnw performs for aao, and never frees obj. The object's
    /// memory stays with whoever owns it.
    /// </summary>
    internal static unsafe void dog(boost.aao* obj) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
    }

    /// <summary>
    /// Count-only step for aan, matching the first half of dnx.
    /// </summary>
    internal static unsafe void doh(boost.aan* obj) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
    }

    /// <summary>
    /// Count-only step for aam.
    /// </summary>
    internal static unsafe void doi(boost.aam* obj) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
    }

    /// <summary>
    /// Count-only step for aal.
    /// </summary>
    internal static unsafe void doj(boost.aal* obj) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
    }

    /// <summary>
    /// Count-only step for aak.
    /// </summary>
    internal static unsafe void dok(boost.aak* obj) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
    }

    /// <summary>
    /// Count-only step for aaj.
    /// </summary>
    internal static unsafe void dol(boost.aaj* obj) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
    }

    /// <summary>
    /// Count-only step for aaf. Unlike doe, nothing is deleted here.
    /// </summary>
    internal static unsafe void dom(boost.aaf* obj) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
    }

    /// <summary>
    /// Reinterprets the adg object at the same address, offset 0, as an optional_detail adt and
    /// passes it to glo. No memory is freed here.
    /// </summary>
    internal static unsafe void dor(boost.adg* obj) {
        glo(((boost.optional_detail.adt*)(obj)));
    }

    /// <summary>
    /// abz version of the offset-4 shared_count teardown, freeing the 8 bytes only when bit 0 of
    /// flags is set.
    /// </summary>
    internal static unsafe void* dot(boost.abz* obj, uint flags) {
        eqk(((boost.detail.shared_count*)((byte*)obj + 4)));
        if (((flags & 1) != 0)) {
            delete(((void*)(obj)), ((uint)(8)));
        }
        return ((void*)(obj));
    }

    /// <summary>
    /// Views counted as its sp_counted_base at the same address, with no offset, and passes it to
    /// eqa. drb, drd, drf, drh and drj do the same for their own types.
    /// </summary>
    internal static unsafe void dqz(boost.detail.ahk* counted) {
        eqa(((boost.detail.sp_counted_base*)(counted)));
    }

    internal static unsafe void drb(boost.detail.ahl* counted) {
        eqa(((boost.detail.sp_counted_base*)(counted)));
    }

    internal static unsafe void drd(boost.detail.ahm* counted) {
        eqa(((boost.detail.sp_counted_base*)(counted)));
    }

    internal static unsafe void drf(boost.detail.ahn* counted) {
        eqa(((boost.detail.sp_counted_base*)(counted)));
    }

    internal static unsafe void drh(boost.detail.aho* counted) {
        eqa(((boost.detail.sp_counted_base*)(counted)));
    }

    internal static unsafe void drj(boost.detail.ahp* counted) {
        eqa(((boost.detail.sp_counted_base*)(counted)));
    }

    /// <summary>
    /// Unlike the offset-4 teardowns, this passes the whole signals2 connection to gek. It then
    /// frees the 8-byte object only if bit 0 of flags is set, and returns the pointer either way.
    /// </summary>
    internal static unsafe void* drn(boost.signals2.connection* connection, uint flags) {
        Module1.gek(((boost.signals2.connection*)(connection)));
        if (((flags & 1) != 0)) {
            delete(((void*)(connection)), ((uint)(8)));
        }
        return ((void*)(connection));
    }

    /// <summary>
    /// Forwards a native voice-translation error to a managed handler. The handler slot sits at
    /// byte offset 4 of the sink. The slot at offset 8 yields the object whose BuildV5ErrorInfo
    /// turns the native error record into a V5ErrorInfoCli.
    /// </summary>
    internal static unsafe void drx(libv5liteWrapper.VM5VoiceTranslationEventSink* sink, V5ErrorInfo_tag* errInfo) {
        msclr.aja* handler = ((msclr.aja*)((byte*)sink + 4));
        // If dsg finds nothing in the handler slot, the error is dropped: errInfo is never read
        // and no V5ErrorInfoCli is built.
        if (dsg(handler) != null) {
            // The conversion runs before dispatch, so OnVoiceTranslationError receives the managed
            // V5ErrorInfoCli rather than the native V5ErrorInfo_tag pointer.
            V5ErrorInfoCli errorInfo = dsa(((msclr.aiz*)((byte*)sink + 8))).BuildV5ErrorInfo(errInfo);
            dsf(handler).OnVoiceTranslationError(errorInfo);
        }
    }
}
