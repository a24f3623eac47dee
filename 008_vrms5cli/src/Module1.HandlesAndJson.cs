/*
 * Bridges native memory layouts and managed objects for the libv5liteWrapper request types.
 * Managed request objects are kept alive for native code through GCHandle values stored in
 * pointer-sized msclr slots. For each request type, one copy overload allocates a handle for an
 * object and the other allocates a fresh handle to the same target as another slot. A getter casts
 * the target back, and a release function frees the handle and nulls the slot. The wrapper
 * callbacks take a slot 4 bytes into a request wrapper and call ack or nack on the object obtained
 * from it, ignoring the JSON value passed in. The remaining helpers pass count fields at offset 4
 * of boost pointer types on to eqk or eqq, zero or reinterpret small std structures, run a
 * lower-bound search over a node tree, compare character ranges and route window messages.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;


internal partial class Module1 {
    /// <summary>
    /// Hands the count field at byte offset 4 of a to eqk and does nothing else. Here and in the
    /// other one-line boost helpers, the object's first 4 bytes are skipped and only the pointer
    /// type of the field selects the overload.
    /// </summary>
    internal static unsafe void dky(boost.acx* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dlb(boost.acy* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dlc(boost.acz* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dld(boost.ada* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    /// <summary>
    /// Reads the pointer-sized value stored at a, turns it back into a GCHandle and casts its
    /// Target to HideOverlayCursorRequestObject. The handle is not freed, so the object stays
    /// reachable and the slot can be read again. If the slot holds a handle to an object of another
    /// type, the cast throws InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.HideOverlayCursorRequestObject dle(msclr.abn* a) {
        // The slot holds the handle in its IntPtr form, as written by either dlg overload.
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        return (libv5liteWrapper.HideOverlayCursorRequestObject)t.Target;
    }

    /// <summary>
    /// Frees the handle held in the slot and then writes null into it, so the slot no longer names
    /// the freed handle. After this, dle or dlf on the same slot would be converting a null value
    /// instead of a live handle.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void dlf(msclr.abn* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        // t is a copy of the handle value, so the slot can still be cleared after Free has
        // released the handle.
        t.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// Copy form: takes the object that r's handle refers to and allocates a second, independent
    /// handle to it in a. a and r must therefore each be released with dlf on their own, and
    /// freeing one leaves the other's target reachable. The value previously in a is replaced, and
    /// a is returned so the call can be used as an expression.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe msclr.abn* dlg(msclr.abn* a, msclr.abn* r) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)r);
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t.Target);
        *(void**)a = t2.ToPointer();

        return a;
    }

    /// <summary>
    /// Wrapping form: allocates a new normal handle to t and stores it in a. That handle keeps t
    /// alive for the garbage collector until dlf frees it, which is what lets a native structure
    /// hold on to a managed request object. A null t still yields a handle whose Target reads back
    /// as null in dle.
    /// </summary>
    internal static unsafe msclr.abn* dlg(msclr.abn* a, libv5liteWrapper.HideOverlayCursorRequestObject t) {
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t);
        *(void**)a = t2.ToPointer();

        return a;
    }

    /// <summary>
    /// Same handle pattern as dle, dlf and dlg, here for MoveOverlayCursorRequestObject in
    /// msclr.abm slots. dlh reads the target, dli frees the handle and nulls the slot, and both dlj
    /// overloads allocate a new handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.MoveOverlayCursorRequestObject dlh(msclr.abm* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        return (libv5liteWrapper.MoveOverlayCursorRequestObject)t.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void dli(msclr.abm* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        t.Free();
        *(void**)a = null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe msclr.abm* dlj(msclr.abm* a, msclr.abm* r) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)r);
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t.Target);
        *(void**)a = t2.ToPointer();

        return a;
    }

    internal static unsafe msclr.abm* dlj(msclr.abm* a, libv5liteWrapper.MoveOverlayCursorRequestObject t) {
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t);
        *(void**)a = t2.ToPointer();

        return a;
    }

    /// <summary>
    /// Same handle pattern for ShowOverlayCursorRequestObject in msclr.abl slots: dlk reads, dll
    /// frees and nulls, dlm allocates.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.ShowOverlayCursorRequestObject dlk(msclr.abl* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        return (libv5liteWrapper.ShowOverlayCursorRequestObject)t.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void dll(msclr.abl* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        t.Free();
        *(void**)a = null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe msclr.abl* dlm(msclr.abl* a, msclr.abl* r) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)r);
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t.Target);
        *(void**)a = t2.ToPointer();

        return a;
    }

    internal static unsafe msclr.abl* dlm(msclr.abl* a, libv5liteWrapper.ShowOverlayCursorRequestObject t) {
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t);
        *(void**)a = t2.ToPointer();

        return a;
    }

    /// <summary>
    /// Same handle pattern for RemoteMuteControlRequestObject in msclr.abk slots: dln reads, dlo
    /// frees and nulls, dlp allocates.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.RemoteMuteControlRequestObject dln(msclr.abk* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        return (libv5liteWrapper.RemoteMuteControlRequestObject)t.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void dlo(msclr.abk* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        t.Free();
        *(void**)a = null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe msclr.abk* dlp(msclr.abk* a, msclr.abk* r) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)r);
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t.Target);
        *(void**)a = t2.ToPointer();

        return a;
    }

    internal static unsafe msclr.abk* dlp(msclr.abk* a, libv5liteWrapper.RemoteMuteControlRequestObject t) {
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t);
        *(void**)a = t2.ToPointer();

        return a;
    }

    /// <summary>
    /// Same handle pattern for WillStopSharingRequestObject in msclr.abj slots: dlq reads, dlr
    /// frees and nulls, dls allocates.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.WillStopSharingRequestObject dlq(msclr.abj* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        return (libv5liteWrapper.WillStopSharingRequestObject)t.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void dlr(msclr.abj* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        t.Free();
        *(void**)a = null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe msclr.abj* dls(msclr.abj* a, msclr.abj* r) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)r);
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t.Target);
        *(void**)a = t2.ToPointer();

        return a;
    }

    internal static unsafe msclr.abj* dls(msclr.abj* a, libv5liteWrapper.WillStopSharingRequestObject t) {
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t);
        *(void**)a = t2.ToPointer();

        return a;
    }

    /// <summary>
    /// Same handle pattern for WillStartSharingRequestObject in msclr.abi slots: dlt reads, dlu
    /// frees and nulls, dlv allocates.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.WillStartSharingRequestObject dlt(msclr.abi* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        return (libv5liteWrapper.WillStartSharingRequestObject)t.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void dlu(msclr.abi* a) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)a);
        t.Free();
        *(void**)a = null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe msclr.abi* dlv(msclr.abi* a, msclr.abi* r) {
        GCHandle t = (GCHandle)new System.IntPtr(*(void**)r);
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t.Target);
        *(void**)a = t2.ToPointer();

        return a;
    }

    internal static unsafe msclr.abi* dlv(msclr.abi* a, libv5liteWrapper.WillStartSharingRequestObject t) {
        IntPtr t2 = (IntPtr)GCHandle.Alloc(t);
        *(void**)a = t2.ToPointer();

        return a;
    }

    /// <summary>
    /// Same offset-4 shared_count handoff to eqk as dky, for boost.aae.
    /// </summary>
    internal static unsafe void ded(boost.aae* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    /// <summary>
    /// Releases the block at p with Marshal.FreeHGlobal and does not read the deleter object a. p
    /// must therefore come from the HGlobal allocator, such as Marshal.AllocHGlobal, and must not
    /// be released a second time.
    /// </summary>
    internal static unsafe void dee(e.HGlobalDeleter* a, void* p) {
        IntPtr t = new IntPtr(p);
        Marshal.FreeHGlobal(t);
    }

    /// <summary>
    /// Acknowledges through the start-record wrapper, which keeps its msclr slot 4 bytes in. That
    /// slot is passed to dns and ack is called on the result. The JSON argument data is not read.
    /// </summary>
    internal static unsafe void dei(libv5liteWrapper.StartRecordRequestWrapper* a, picojson.value* data) {
        dns((msclr.aar*)((sbyte*)a + 4)).ack();
    }

    /// <summary>
    /// Same as dei for the stop-record wrapper, going through dnp.
    /// </summary>
    internal static unsafe void den(libv5liteWrapper.StopRecordRequestWrapper* a, picojson.value* data) {
        dnp((msclr.aas*)((sbyte*)a + 4)).ack();
    }

    /// <summary>
    /// Same as dei for the cancel-record wrapper, going through dnm.
    /// </summary>
    internal static unsafe void des(libv5liteWrapper.CancelRecordRequestWrapper* a, picojson.value* data) {
        dnm((msclr.aat*)((sbyte*)a + 4)).ack();
    }

    /// <summary>
    /// dex and dey form a pair for the same wrapper type: dex answers with ack and dey with nack.
    /// Both reach the request by passing the slot at offset 4 to dnj, and neither looks at data.
    /// </summary>
    internal static unsafe void dex(libv5liteWrapper.RequestRemotePointingWrapper* a, picojson.value* data) {
        dnj((msclr.aau*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dey(libv5liteWrapper.RequestRemotePointingWrapper* a, picojson.value* data) {
        dnj((msclr.aau*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// ack/nack pair for the remote-pointing wrapper, through dng on the slot at offset 4.
    /// </summary>
    internal static unsafe void dfc(libv5liteWrapper.RemotePointingWrapper* a, picojson.value* data) {
        dng((msclr.aav*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dfd(libv5liteWrapper.RemotePointingWrapper* a, picojson.value* data) {
        dng((msclr.aav*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// ack/nack pair for the release-remote-pointing wrapper, through dnd.
    /// </summary>
    internal static unsafe void dfh(libv5liteWrapper.ReleaseRemotePointingWrapper* a, picojson.value* data) {
        dnd((msclr.aaw*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dfi(libv5liteWrapper.ReleaseRemotePointingWrapper* a, picojson.value* data) {
        dnd((msclr.aaw*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// ack/nack pairs from here through dgr cover the enquete wrappers. Each passes its own msclr
    /// slot type at offset 4 to a different accessor (dna, dmx, dmu, dmr, dmo, dml, dmi) before
    /// calling ack or nack.
    /// </summary>
    internal static unsafe void dfm(libv5liteWrapper.RequestStartEnqueteRequestWrapper* a, picojson.value* data) {
        dna((msclr.aax*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dfn(libv5liteWrapper.RequestStartEnqueteRequestWrapper* a, picojson.value* data) {
        dna((msclr.aax*)((sbyte*)a + 4)).nack();
    }

    internal static unsafe void dfr(libv5liteWrapper.AnswerEnqueteRequestWrapper* a, picojson.value* data) {
        dmx((msclr.aay*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dfs(libv5liteWrapper.AnswerEnqueteRequestWrapper* a, picojson.value* data) {
        dmx((msclr.aay*)((sbyte*)a + 4)).nack();
    }

    internal static unsafe void dfw(libv5liteWrapper.PauseEnqueteRequestWrapper* a, picojson.value* data) {
        dmu((msclr.aaz*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dfx(libv5liteWrapper.PauseEnqueteRequestWrapper* a, picojson.value* data) {
        dmu((msclr.aaz*)((sbyte*)a + 4)).nack();
    }

    internal static unsafe void dgb(libv5liteWrapper.ResumeEnqueteRequestWrapper* a, picojson.value* data) {
        dmr((msclr.aba*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dgc(libv5liteWrapper.ResumeEnqueteRequestWrapper* a, picojson.value* data) {
        dmr((msclr.aba*)((sbyte*)a + 4)).nack();
    }

    internal static unsafe void dgg(libv5liteWrapper.FinishEnqueteRequestWrapper* a, picojson.value* data) {
        dmo((msclr.abb*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dgh(libv5liteWrapper.FinishEnqueteRequestWrapper* a, picojson.value* data) {
        dmo((msclr.abb*)((sbyte*)a + 4)).nack();
    }

    internal static unsafe void dgl(libv5liteWrapper.NoticeAnswerEnqueteRequestWrapper* a, picojson.value* data) {
        dml((msclr.abc*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dgm(libv5liteWrapper.NoticeAnswerEnqueteRequestWrapper* a, picojson.value* data) {
        dml((msclr.abc*)((sbyte*)a + 4)).nack();
    }

    internal static unsafe void dgq(libv5liteWrapper.NoticeAnswerCloseRequestWrapper* a, picojson.value* data) {
        dmi((msclr.abd*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dgr(libv5liteWrapper.NoticeAnswerCloseRequestWrapper* a, picojson.value* data) {
        dmi((msclr.abd*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// ack/nack pair for the dial-out wrapper, through dmf. The dial-out-cancel pair below uses dmc
    /// in the same way.
    /// </summary>
    internal static unsafe void dgv(libv5liteWrapper.DialOutRequestWrapper* a, picojson.value* data) {
        dmf((msclr.abe*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dgw(libv5liteWrapper.DialOutRequestWrapper* a, picojson.value* data) {
        dmf((msclr.abe*)((sbyte*)a + 4)).nack();
    }

    internal static unsafe void dha(libv5liteWrapper.DialOutCancelRequestWrapper* a, picojson.value* data) {
        dmc((msclr.abf*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dhb(libv5liteWrapper.DialOutCancelRequestWrapper* a, picojson.value* data) {
        dmc((msclr.abf*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// ack/nack pair for the transcribe-operate wrapper, through dlz.
    /// </summary>
    internal static unsafe void dhf(libv5liteWrapper.TranscribeOperateRequestWrapper* a, picojson.value* data) {
        dlz((msclr.abg*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dhg(libv5liteWrapper.TranscribeOperateRequestWrapper* a, picojson.value* data) {
        dlz((msclr.abg*)((sbyte*)a + 4)).nack();
    }

    internal static unsafe void dhk(libv5liteWrapper.AcceptJoinConferenceRequestWrapper* a, picojson.value* data) {
        dlw((msclr.abh*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dhl(libv5liteWrapper.AcceptJoinConferenceRequestWrapper* a, picojson.value* data) {
        dlw((msclr.abh*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// The accessor here is dlt, shown above. The call therefore reads the GCHandle at offset 4,
    /// casts its target to WillStartSharingRequestObject and calls ack on it. A slot already
    /// cleared by dlu, or one holding another type, cannot be used this way.
    /// </summary>
    internal static unsafe void dhp(libv5liteWrapper.WillStartSharingRequestWrapper* a, picojson.value* data) {
        dlt((msclr.abi*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dhq(libv5liteWrapper.WillStartSharingRequestWrapper* a, picojson.value* data) {
        dlt((msclr.abi*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// Same as dhp and dhq for stop-sharing, where dlq does the handle lookup and cast.
    /// </summary>
    internal static unsafe void dhu(libv5liteWrapper.WillStopSharingRequestWrapper* a, picojson.value* data) {
        dlq((msclr.abj*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dhv(libv5liteWrapper.WillStopSharingRequestWrapper* a, picojson.value* data) {
        dlq((msclr.abj*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// Remote-mute pair. dln casts the handle target to RemoteMuteControlRequestObject before ack
    /// or nack runs.
    /// </summary>
    internal static unsafe void dhz(libv5liteWrapper.RemoteMuteControlRequestWrapper* a, picojson.value* data) {
        dln((msclr.abk*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dia(libv5liteWrapper.RemoteMuteControlRequestWrapper* a, picojson.value* data) {
        dln((msclr.abk*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// Show-cursor pair through dlk, the getter for msclr.abl slots.
    /// </summary>
    internal static unsafe void die(libv5liteWrapper.ShowOverlayCursorRequestWrapper* a, picojson.value* data) {
        dlk((msclr.abl*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dif(libv5liteWrapper.ShowOverlayCursorRequestWrapper* a, picojson.value* data) {
        dlk((msclr.abl*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// Move-cursor pair through dlh, the getter for msclr.abm slots.
    /// </summary>
    internal static unsafe void dij(libv5liteWrapper.MoveOverlayCursorRequestWrapper* a, picojson.value* data) {
        dlh((msclr.abm*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dik(libv5liteWrapper.MoveOverlayCursorRequestWrapper* a, picojson.value* data) {
        dlh((msclr.abm*)((sbyte*)a + 4)).nack();
    }

    /// <summary>
    /// Hide-cursor pair through dle, the getter for msclr.abn slots defined at the top of this
    /// class.
    /// </summary>
    internal static unsafe void dio(libv5liteWrapper.HideOverlayCursorRequestWrapper* a, picojson.value* data) {
        dle((msclr.abn*)((sbyte*)a + 4)).ack();
    }

    internal static unsafe void dip(libv5liteWrapper.HideOverlayCursorRequestWrapper* a, picojson.value* data) {
        dle((msclr.abn*)((sbyte*)a + 4)).nack();
    }


    /// <summary>
    /// Offset-4 shared_count handoff to eqk for boost.aai. dit below does the same for boost.aah.
    /// </summary>
    internal static unsafe void dis(boost.aai* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dit(boost.aah* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    /// <summary>
    /// weak_count variant: passes the field at offset 4 to eqq instead of eqk. diu through diz all
    /// take this form, differing only in the pointer type.
    /// </summary>
    internal static unsafe void diu(boost.abo* a) {
        eqq((boost.detail.weak_count*)((sbyte*)a + 4));
    }

    internal static unsafe void div(boost.abp* a) {
        eqq((boost.detail.weak_count*)((sbyte*)a + 4));
    }

    internal static unsafe void diw(boost.abq* a) {
        eqq((boost.detail.weak_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dix(boost.abr* a) {
        eqq((boost.detail.weak_count*)((sbyte*)a + 4));
    }

    internal static unsafe void diy(boost.abs* a) {
        eqq((boost.detail.weak_count*)((sbyte*)a + 4));
    }

    internal static unsafe void diz(boost.abt* a) {
        eqq((boost.detail.weak_count*)((sbyte*)a + 4));
    }

    /// <summary>
    /// From here to dkx, each helper passes its shared_count at offset 4 to eqk, differing only in
    /// the boost type of a.
    /// </summary>
    internal static unsafe void dje(boost.abu* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djf(boost.abv* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djg(boost.abw* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djh(boost.abx* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dji(boost.aby* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djj(boost.abz* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djk(boost.aca* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djl(boost.acb* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djm(boost.acc* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djn(boost.acd* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djo(boost.ace* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djp(boost.acf* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djq(boost.acg* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djv(boost.ach* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void djy(boost.aci* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkb(boost.acj* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkc(boost.acl* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkd(boost.acm* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dke(boost.acn* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkf(boost.aco* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkg(boost.acp* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkh(boost.acq* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dki(boost.acr* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkj(boost.acs* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkk(boost.act* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkt(boost.acu* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkw(boost.acv* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    internal static unsafe void dkx(boost.acw* a) {
        eqk((boost.detail.shared_count*)((sbyte*)a + 4));
    }

    /// <summary>
    /// Passes the std.cd member that sits 8 bytes into the state struct to gik and returns a so the
    /// call can be chained. dla below passes the same member to gij.
    /// </summary>
    internal static unsafe VM5RemoteMuteControlState_tag* dkz(VM5RemoteMuteControlState_tag* a) {
        gik((std.cd*)((sbyte*)a + 8));

        return a;
    }

    internal static unsafe void dla(VM5RemoteMuteControlState_tag* a) {
        gij((std.cd*)((sbyte*)a + 8));
    }

    /// <summary>
    /// Returns its argument unchanged, only passing a pointer through under its own type. dbo, dbp,
    /// dcb, dct, dcv, dcx, dcy, dcz, ddc, ddd, dde, ddp, ddu and ddw do the same.
    /// </summary>
    internal static unsafe std._Zero_then_variadic_args_t* dbm(std._Zero_then_variadic_args_t* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Zeroes the two 32-bit words at offsets 0 and 4 and returns a. The tag argument is not used.
    /// dbq below does the same for std.xz.
    /// </summary>
    internal static unsafe std.yd* dbn(std.yd* a, std._Zero_then_variadic_args_t A_0) {
        *(int*)a = 0;
        *(int*)((sbyte*)a + 4) = 0;
        return a;
    }

    internal static unsafe sbyte* dbo(sbyte* _Arg) {
        return _Arg;
    }

    internal static unsafe std.ya** dbp(std.ya** _Arg) {
        return _Arg;
    }

    internal static unsafe std.xz* dbq(std.xz* a) {
        *(int*)a = 0;
        *(int*)((sbyte*)a + 4) = 0;
        return a;
    }

    internal static unsafe std.ye* dbr(std.ye* a) {
        return a;
    }

    /// <summary>
    /// Pure reinterpretation: the same address is returned as another type. dbw, gvy, gwe, gwf,
    /// gwg, gwh, gwi and gwj are also casts of this kind.
    /// </summary>
    internal static unsafe std.xv* dbs(std.xu* a) {
        return (std.xv*)a;
    }

    /// <summary>
    /// Returns the address of the value stored in a tree node. The first 16 bytes of a node hold
    /// its links and flag bytes, so the value starts at offset 16, the same offset that dch and dce
    /// use.
    /// </summary>
    internal static unsafe std.gs* dbt(std.xn* a, std.ya* _Pnode) {
        return (std.gs*)((sbyte*)_Pnode + 16);
    }

    /// <summary>
    /// Writes into iterator b the node that dch finds for _Keyval, and returns b.
    /// </summary>
    internal static unsafe std.xs* dbu(std.xn* a, std.xs* b, std.gs* _Keyval) {
        *(std.ya**)b = dch(a, _Keyval);
        return b;
    }

    /// <summary>
    /// Less-than predicate built on dcp: true only when dcp returns a negative value. a is not
    /// used, and dci and dcn below apply the same test.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool dbv(std.xv* a, std.gs* _Left, std.gs* _Right) {
        return dcp(_Left, _Right) < 0;
    }

    internal static unsafe std.xv* dbw(std.yc* a) {
        return (std.xv*)a;
    }

    internal static unsafe std.gs* dbx(std.xn* a, std.xt* _Val) {
        return (std.gs*)_Val;
    }

    /// <summary>
    /// Stores the ExceptionHandler pointer read from b into the first word of a. The tag argument
    /// only selects this overload.
    /// </summary>
    internal static unsafe std.yb* dca(std.yb* a, std._Zero_then_variadic_args_t __unnamed000, google_breakpad.ExceptionHandler** b) {
        *(google_breakpad.ExceptionHandler**)a = *b;
        return a;
    }

    internal static unsafe std.gs* dcb(std.gs* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Stores pointer b in the first word of a. dcw, ddm and ddr do the same, and ddv reads the
    /// pointer back.
    /// </summary>
    internal static unsafe std.yi* dcc(std.yi* a, std.gs* b) {
        *(std.gs**)a = b;
        return a;
    }

    internal static unsafe std.du* dcd(std.du* a) {
        return a;
    }

    /// <summary>
    /// Builds a node with dda from the piecewise arguments i, o and p. It then passes that node,
    /// its value at offset 16, the hint _Where and result b to ddb, and returns b.
    /// </summary>
    internal static unsafe std.xs* dce(std.xn* a, std.xs* b, std.xk _Where, std.piecewise_construct_t* i, std.yi* o, std.du* p) {
        std.ya* r = dda((std.xu*)a, i, o, p);
        ddb(a, b, _Where, (std.xt*)((sbyte*)r + 16), r);
        return b;
    }

    /// <summary>
    /// Lower-bound search: returns the first node whose value is not less than _Keyval according to
    /// dcp, or the head node when every value is less.
    /// </summary>
    internal static unsafe std.ya* dch(std.xn* a, std.gs* _Keyval) {
        std.ya* b;
        // The container's first word points at the head node, and the word 4 bytes into the head
        // is the node the search starts from.
        std.ya* i = *(std.ya**)a;
        b = *(std.ya**)((sbyte*)i + 4);
        // A nonzero byte at offset 13 marks a nil node. On an empty tree the start node is already
        // nil, so the loop is skipped and the head is returned.
        if (*((sbyte*)b + 13) == 0) {
            do {
                // A value less than the key sends the search right (link at offset 8). Otherwise
                // the node is remembered in i and the search goes left (link at offset 0). With
                // values 1, 3, 5 and a key of 4: 3 is less, so the search moves to 5. 5 is not
                // less, so i becomes 5 and the left link is nil, returning 5. With a key of 6 no
                // node qualifies and i stays the head.
                if (dcp((std.gs*)((sbyte*)b + 16), _Keyval) < 0) {
                    b = *(std.ya**)((sbyte*)b + 8);
                } else {
                    i = b;
                    b = *(std.ya**)b;
                }
            }
            while (*((sbyte*)b + 13) == 0);

        }

        return i;
    }

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool dci(std.gs* _Left, std.gs* _Right) {
        return dcp(_Left, _Right) < 0;
    }

    internal static unsafe std.gs* dcj(std.xt* _Val) {
        return (std.gs*)_Val;
    }

    /// <summary>
    /// Runs dcr on the iterator viewed as std.yf and returns it. dcq below does the same for
    /// std.xk.
    /// </summary>
    internal static unsafe std.xs* dck(std.xs* a) {
        dcr((std.yf*)a);
        return a;
    }

    internal static unsafe std.xz* gvy(std.xu* a) {
        return (std.xz*)a;
    }

    /// <summary>
    /// Hands the node on to dab, with the container viewed as std.ye.
    /// </summary>
    internal static unsafe void dcl(std.xu* a, std.ya* _Pnode) {
        dab((std.ye*)a, _Pnode);
    }

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool dcn(std.xn* a, std.gs* _Left, std.gs* _Right) {
        return dcp(_Left, _Right) < 0;
    }

    internal static unsafe std.yd* gwe(std.yc* a) {
        return (std.yd*)a;
    }

    internal static unsafe std.xz* gwf(std.yd* a) {
        return (std.xz*)a;
    }

    internal static unsafe std.xk* dcq(std.xk* a) {
        dcr((std.yf*)a);
        return a;
    }

    internal static unsafe std.xv* gwi(std.xu* a) {
        return (std.xv*)a;
    }

    internal static unsafe std.xv* gwj(std.yc* a) {
        return (std.xv*)a;
    }

    internal static unsafe std.xt* dct(std.xt* _Arg) {
        return _Arg;
    }

    internal static unsafe google_breakpad.ExceptionHandler** dcv(google_breakpad.ExceptionHandler** _Arg) {
        return _Arg;
    }

    internal static unsafe std.yi* dcw(std.yi* a, std.gs* _This_arg) {
        *(std.gs**)a = _This_arg;
        return a;
    }

    internal static unsafe std.piecewise_construct_t* dcx(std.piecewise_construct_t* _Arg) {
        return _Arg;
    }

    internal static unsafe std.yi* dcy(std.yi* _Arg) {
        return _Arg;
    }

    internal static unsafe std.du* dcz(std.du* _Arg) {
        return _Arg;
    }

    internal static unsafe std.xs* ddc(std.xs* _Arg) {
        return _Arg;
    }

    internal static unsafe bool* ddd(bool* _Arg) {
        return _Arg;
    }

    internal static unsafe std.xs* dde(std.xs* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Zeroes the first 32-bit word of a and returns a. cyt below does the same for std.yf.
    /// </summary>
    internal static unsafe std.xk* cym(std.xk* a) {
        *(int*)a = 0;
        return a;
    }

    /// <summary>
    /// Returns the fixed value 67108863 whatever a holds. ddj below returns the same constant.
    /// </summary>
    internal static unsafe uint ddg(std.xn* a) {
        return 67108863;
    }

    /// <summary>
    /// Returns the 32-bit int stored 4 bytes into a, reinterpreted as unsigned.
    /// </summary>
    internal static unsafe uint ddh(std.xn* a) {
        return (uint)*(int*)((sbyte*)a + 4);
    }

    /// <summary>
    /// Three-way comparison of two character ranges of equal length _Count: -1 or 1 at the first
    /// differing position, 0 if none differs.
    /// </summary>
    internal static unsafe int ddi(char* _First1, char* _First2, uint _Count) {
        // Exactly _Count positions are examined with no check for a terminator, so a zero char is
        // compared like any other. Both ranges must hold at least _Count chars.
        for (; 0 < _Count; --_Count, ++_First1, ++_First2) {
            if (*_First1 != *_First2) {
                // C# char is unsigned, so code units compare as values from 0 to 65535. For
                // example, "ab" against "ac" with _Count 2 returns -1 at the second char, and
                // _Count 0 returns 0 at once.
                return *_First1 < *_First2 ? -1 : 1;
            }
        }

        return 0;
    }

    internal static unsafe std.yf* cyt(std.yf* a) {
        *(int*)a = 0;
        return a;
    }

    internal static unsafe uint ddj(std.ye* A_0) {
        return 67108863;
    }

    internal static unsafe std.ye* gwg(std.xu* a) {
        return (std.ye*)a;
    }

    internal static unsafe std.ye* gwh(std.yd* a) {
        return (std.ye*)a;
    }

    /// <summary>
    /// Returns _Node unchanged. The container and value arguments are not read.
    /// </summary>
    internal static unsafe std.ya* ddl(std.xn* a, std.ya* _Node, std.xt* __unnamed001) {
        return _Node;
    }

    internal static unsafe std.yi* ddm(std.yi* a, std._Exact_args_t __unnamed000, std.gs* _This_arg) {
        *(std.gs**)a = _This_arg;
        return a;
    }

    internal static unsafe char** ddp(char** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Returns a unchanged. The tag argument only selects this overload.
    /// </summary>
    internal static unsafe std.du* ddq(std.du* a, std._Exact_args_t A_0) {
        return a;
    }

    internal static unsafe std.yk* ddr(std.yk* a, std.gs* _Arg) {
        *(std.gs**)a = _Arg;
        return a;
    }

    internal static unsafe std.yi* ddu(std.yi* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Reads back the pointer that dcc, dcw or ddm stored in the first word of the tuple.
    /// </summary>
    internal static unsafe std.gs* ddv(std.yi* _Tuple) {
        return *(std.gs**)_Tuple;
    }

    internal static unsafe std.gs* ddw(std.gs* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Window procedure: message 2 posts a quit request with exit code 0 and returns 0 as handled.
    /// Any other message goes to DefWindowProcW with its original arguments, so the default window
    /// behavior is kept.
    /// </summary>
    internal static unsafe int ddx(HWND__* hWnd, uint message, uint wParam, int lParam) {
        if (2 == message) {
            // PostQuitMessage queues the quit for the thread's message loop instead of ending
            // anything here, which is why the procedure still returns normally.
            PostQuitMessage(0);
            return 0;
        }

        return DefWindowProcW(hWnd, message, wParam, lParam);
    }
}
