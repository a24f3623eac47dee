/*
 * Keeps managed objects reachable from native memory by storing GCHandle values as 32-bit integers
 * in a native slot, either at the first word or at byte offset 4 of a block. It turns those
 * integers back into handles to read, copy, retarget or free them. The pointer-event wrappers
 * resolve a stored handle to a V5RemotePointer and forward move coordinates, show flags or delete
 * notices to its dispach methods. The share-event wrappers forward to an IV5ShareEventSinkCli but
 * skip the call while the handle's target is null. Other helpers set, read, clear and test a
 * pointer-sized slot at byte offset 36 of std structures. Every allocated handle needs exactly one
 * free; freeing zeroes the slot, and converting a zero slot back to a GCHandle throws.
 */
using System;

partial class Module1
{
    [System.Security.SecurityCriticalAttribute]
    [System.Diagnostics.DebuggerStepThroughAttribute]
    internal static unsafe void fdj(msclr.anq* a) {
        // The stored handle value is read from the slot's first word. Freeing it lets the target
        // be collected, and zeroing the word marks the slot as empty.
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        ha.Free();
        *((int*)a) = 0;
    }

    internal static unsafe msclr.anq* fdk(msclr.anq* a, libv5liteWrapper.IV5DeviceEventSinkCli t) {
        // A new handle is allocated so the sink stays reachable while only native memory refers to
        // it. The handle value is written into the 4-byte slot, and fdj is the routine that
        // releases an anq slot.
        IntPtr ng = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        *((int*)a) = (int)ng.ToPointer();
        return a;
    }

    /// <summary>
    /// Each of these routines only registers a callback with _atexit_m: fdp here, fdt and fdx
    /// below. The callback itself runs when that exit list is processed.
    /// </summary>
    internal static unsafe void fdo() {
        _atexit_m(&fdp);
    }

    internal static unsafe void fds() {
        _atexit_m(&fdt);
    }

    internal static unsafe void fdw() {
        _atexit_m(&fdx);
    }

    internal static unsafe void fdz(libv5liteWrapper.f.g.__l2.aok* a, V5Point_tag* pt) {
        // The point's two 32-bit fields are read at byte offsets 0 and 4 and passed in that order.
        // For example, a point holding 10 then 20 arrives as dispachOnPointMove(10, 20).
        feo(((msclr.aol*)a)).dispachOnPointMove( *((int*)pt), *((int*)((byte*)pt + 4)));
    }

    /// <summary>
    /// Assigns by copying through feq, which allocates a second handle to b's target so a and b can
    /// each be freed on their own. Any handle already in a is overwritten, not freed.
    /// </summary>
    internal static unsafe libv5liteWrapper.f.g.__l2.aok* fea(libv5liteWrapper.f.g.__l2.aok* a, msclr.aol* b) {
        feq(((msclr.aol*)a), b);
        return a;
    }

    internal static unsafe void feb(libv5liteWrapper.f.g.__l2.aom* a, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool show) {
        // The handle in the wrapper's first word is resolved through feo, so the slot must still
        // hold a live handle when this runs.
        feo(((msclr.aol*)a)).dispachOnPointShow(show);
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aom* fec(libv5liteWrapper.f.g.__l2.aom* a, msclr.aol* b) {
        feq(((msclr.aol*)a), b);
        return a;
    }

    internal static unsafe void fed(libv5liteWrapper.f.g.__l2.aon* a) {
        // No argument is passed; a delete notice only tells the resolved remote pointer to run its
        // delete dispatch.
        feo(((msclr.aol*)a)).dispachOnPointDelete();
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aon* fee(libv5liteWrapper.f.g.__l2.aon* a, msclr.aol* b) {
        feq(((msclr.aol*)a), b);
        return a;
    }

    /// <summary>
    /// Releases the handle held by a move wrapper and zeroes its slot. After this, any dispatch
    /// through the same wrapper throws while converting the zero.
    /// </summary>
    internal static unsafe void fef(libv5liteWrapper.f.g.__l2.aok* a) {
        fep(((msclr.aol*)a));
    }

    /// <summary>
    /// The same address is passed on to feu, read as an aot.
    /// </summary>
    internal static unsafe void feg(std.aoo* a) {
        feu(((std.aot*)a));
    }

    /// <summary>
    /// Same release as fef, here for a show wrapper.
    /// </summary>
    internal static unsafe void feh(libv5liteWrapper.f.g.__l2.aom* a) {
        fep(((msclr.aol*)a));
    }

    internal static unsafe void fei(std.aop* a) {
        fet(((std.aos*)a));
    }

    /// <summary>
    /// Same release as fef, here for a delete wrapper.
    /// </summary>
    internal static unsafe void fej(libv5liteWrapper.f.g.__l2.aon* a) {
        fep(((msclr.aol*)a));
    }

    internal static unsafe void fek(std.aoq* a) {
        fes(((std.aor*)a));
    }

    /// <summary>
    /// Copy-assignment between two move wrappers. The source keeps its own handle, and the
    /// destination gets a fresh handle to the same target.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe libv5liteWrapper.f.g.__l2.aok* fea(libv5liteWrapper.f.g.__l2.aok* a, libv5liteWrapper.f.g.__l2.aok* A_0) {
        feq(((msclr.aol*)a), ((msclr.aol*)A_0));
        return a;
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe libv5liteWrapper.f.g.__l2.aom* fec(libv5liteWrapper.f.g.__l2.aom* a, libv5liteWrapper.f.g.__l2.aom* A_0) {
        feq(((msclr.aol*)a), ((msclr.aol*)A_0));
        return a;
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe libv5liteWrapper.f.g.__l2.aon* fee(libv5liteWrapper.f.g.__l2.aon* a, libv5liteWrapper.f.g.__l2.aon* A_0) {
        feq(((msclr.aol*)a), ((msclr.aol*)A_0));
        return a;
    }

    internal static unsafe void fel(std.aor* a) {
        fes(a);
    }

    internal static unsafe void fem(std.aos* a) {
        fet(a);
    }

    internal static unsafe void fen(std.aot* a) {
        feu(a);
    }

    /// <summary>
    /// The slot is converted back to its handle and the target is cast to V5RemotePointer. A zero
    /// slot throws at the conversion, and a target of any other type throws at the cast.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute]
    internal static unsafe libv5liteWrapper.V5RemotePointer feo(msclr.aol* a) {
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        return ((libv5liteWrapper.V5RemotePointer)ha.Target);
    }

    /// <summary>
    /// Shared release for all point wrappers. The handle is freed and the slot is set to zero, so
    /// it must not be freed again.
    /// </summary>
    [System.Security.SecurityCriticalAttribute]
    [System.Diagnostics.DebuggerStepThroughAttribute]
    internal static unsafe void fep(msclr.aol* a) {
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        ha.Free();
        *((int*)a) = 0;
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe msclr.aol* feq(msclr.aol* a, msclr.aol* r) {
        // Reads r's handle and allocates a new handle to the same target instead of copying the
        // integer. Each slot then owns its own handle, so freeing one leaves the other valid.
        IntPtr i = new System.IntPtr(*(int*)r);
        System.IntPtr ha;
        System.Runtime.InteropServices.GCHandle o = ((System.Runtime.InteropServices.GCHandle)i);
        ha = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(o.Target);
        *((int*)a) = (int)ha.ToPointer();
        return a;
    }

    /// <summary>
    /// Allocates a handle directly from the object. The caller must later release the slot through
    /// fep.
    /// </summary>
    internal static unsafe msclr.aol* feq(msclr.aol* a, libv5liteWrapper.V5RemotePointer t) {
        IntPtr ng = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        *((int*)a) = (int)ng.ToPointer();
        return a;
    }

    internal static unsafe IRemotePointer* fer(boost.aiw* a) {
        // The first word is read as an address and returned as an IRemotePointer pointer. If the
        // word is zero, the result is a null pointer.
        return (IRemotePointer*)(*((int*)a));
    }

    /// <summary>
    /// Stores the pointer in the slot at byte offset 36 of an aor. In this file, few reads that
    /// slot, fex and fey test it, and ffp clears it.
    /// </summary>
    internal static unsafe void fev(std.aor* a, std.aou* _Ptr) {
        *((int*)((byte*)a + 36)) = (int)_Ptr;
    }

    internal static unsafe std.aou* few(std.aor* a) {
        return (std.aou*)(*((int*)((byte*)a + 36)));
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fex(std.aor* a) {
        // True when the offset-36 slot holds the structure's own address. For example, with a at
        // 0x1000 and 0x1000 in the slot, the result is true. When the slot points anywhere else,
        // both this and fey are false.
        return ((byte)(((int)(*((int*)((byte*)a + 36))) == ((int)a))? 1 : 0)) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fey(std.aor* a) {
        // True only when the offset-36 slot is zero, as it is right after ffp.
        return ((byte)(((int)(*((int*)((byte*)a + 36))) == ((int)0))? 1 : 0)) != 0;
    }

    /// <summary>
    /// The same set, read and test routines as for aor, here for aos. The slot is again at offset
    /// 36.
    /// </summary>
    internal static unsafe void fez(std.aos* a, std.aov* _Ptr) {
        *((int*)((byte*)a + 36)) = (int)_Ptr;
    }

    internal static unsafe std.aov* ffa(std.aos* a) {
        return (std.aov*)(*((int*)((byte*)a + 36)));
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ffb(std.aos* a) {
        return ((byte)(((int)(*((int*)((byte*)a + 36))) == ((int)a))? 1 : 0)) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ffc(std.aos* a) {
        return ((byte)(((int)(*((int*)((byte*)a + 36))) == ((int)0))? 1 : 0)) != 0;
    }

    /// <summary>
    /// The same set, read and test routines as for aor, here for aot. The slot is again at offset
    /// 36.
    /// </summary>
    internal static unsafe void ffd(std.aot* a, std.aow* _Ptr) {
        *((int*)((byte*)a + 36)) = (int)_Ptr;
    }

    internal static unsafe std.aow* ffe(std.aot* a) {
        return (std.aow*)(*((int*)((byte*)a + 36)));
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fff(std.aot* a) {
        return ((byte)(((int)(*((int*)((byte*)a + 36))) == ((int)a))? 1 : 0)) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ffg(std.aot* a) {
        return ((byte)(((int)(*((int*)((byte*)a + 36))) == ((int)0))? 1 : 0)) != 0;
    }

    /// <summary>
    /// Returns the structure's own address unchanged, the same value fex compares the slot against.
    /// </summary>
    internal static unsafe void* ffh(std.aor* a) {
        return ((void*)a);
    }

    internal static unsafe void* ffi(std.aos* a) {
        return ((void*)a);
    }

    internal static unsafe void* ffj(std.aot* a) {
        return ((void*)a);
    }

    /// <summary>
    /// Zeroes the offset-36 slot and returns the structure, so that fey reports true afterwards.
    /// </summary>
    internal static unsafe std.aor* ffp(std.aor* a) {
        *((int*)((byte*)a + 36)) = ((int)0);
        return a;
    }

    internal static unsafe std.aos* ffq(std.aos* a) {
        *((int*)((byte*)a + 36)) = ((int)0);
        return a;
    }

    internal static unsafe std.aot* ffr(std.aot* a) {
        *((int*)((byte*)a + 36)) = ((int)0);
        return a;
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aok* ffs(libv5liteWrapper.f.g.__l2.aok* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Whatever fhx returns for _Val is stored as a 32-bit value in the aot's offset-36 slot.
    /// </summary>
    internal static unsafe void fft(std.aot* a, libv5liteWrapper.f.g.__l2.aok* _Val) {
        *((int*)((byte*)a + 36)) = (int)fhx(_Val);
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aom* ffu(libv5liteWrapper.f.g.__l2.aom* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Whatever fhz returns for _Val is stored in the aos's offset-36 slot.
    /// </summary>
    internal static unsafe void ffv(std.aos* a, libv5liteWrapper.f.g.__l2.aom* _Val) {
        *((int*)((byte*)a + 36)) = (int)fhz(_Val);
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aon* ffw(libv5liteWrapper.f.g.__l2.aon* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Whatever fib returns for _Val is stored in the aor's offset-36 slot.
    /// </summary>
    internal static unsafe void ffx(std.aor* a, libv5liteWrapper.f.g.__l2.aon* _Val) {
        *((int*)((byte*)a + 36)) = (int)fib(_Val);
    }

    /// <summary>
    /// The handle sits at byte offset 4 of an 8-byte block and is always freed first. The block
    /// itself is deleted with size 8 only when _Dealloc is true, so a caller that releases the
    /// memory elsewhere passes false.
    /// </summary>
    internal static unsafe void ffy(std.aox* a, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc) {
        libv5liteWrapper.f.g.__l2.aon* resource = ((libv5liteWrapper.f.g.__l2.aon*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
        if (_Dealloc) {
            delete(((void*)a), ((uint)8));
        }
    }

    /// <summary>
    /// Returns the address of the wrapped handle holder, which is 4 bytes past the block's start.
    /// </summary>
    internal static unsafe void* ffz(std.aox* a) {
        return ((void*)((byte*)a + 4));
    }

    /// <summary>
    /// _Where is not used. The result is what fhp returns for the holder at offset 4.
    /// </summary>
    internal static unsafe std.aou* fgc(std.aox* a, void* _Where) {
        return ((std.aou*)fhp(((libv5liteWrapper.f.g.__l2.aon*)((byte*)a + 4))));
    }

    /// <summary>
    /// Same release pattern as ffy, here for the show-wrapper holder at offset 4.
    /// </summary>
    internal static unsafe void fgd(std.aoy* a, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc) {
        libv5liteWrapper.f.g.__l2.aom* resource = ((libv5liteWrapper.f.g.__l2.aom*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
        if (_Dealloc) {
            delete(((void*)a), ((uint)8));
        }
    }

    internal static unsafe void* fge(std.aoy* a) {
        return ((void*)((byte*)a + 4));
    }

    internal static unsafe std.aov* fgh(std.aoy* a, void* _Where) {
        return ((std.aov*)fhq(((libv5liteWrapper.f.g.__l2.aom*)((byte*)a + 4))));
    }

    /// <summary>
    /// Same release pattern as ffy, here for the move-wrapper holder at offset 4.
    /// </summary>
    internal static unsafe void fgi(std.aoz* a, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc) {
        libv5liteWrapper.f.g.__l2.aok* resource = ((libv5liteWrapper.f.g.__l2.aok*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
        if (_Dealloc) {
            delete(((void*)a), ((uint)8));
        }
    }

    internal static unsafe void* fgj(std.aoz* a) {
        return ((void*)((byte*)a + 4));
    }

    internal static unsafe std.aow* fgm(std.aoz* a, void* _Where) {
        return ((std.aow*)fhr(((libv5liteWrapper.f.g.__l2.aok*)((byte*)a + 4))));
    }

    /// <summary>
    /// Same release as ffy, but deletion is driven by bit 0 of A_0 alone: 1 or 3 delete the block,
    /// while 0 or 2 do not. The block's address is returned either way, even after it has been
    /// deleted.
    /// </summary>
    internal static unsafe void* fgn(std.aox* a, uint A_0) {
        libv5liteWrapper.f.g.__l2.aon* resource = ((libv5liteWrapper.f.g.__l2.aon*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
        if ((A_0 & 1) != 0) {
            delete(((void*)a), ((uint)8));
        }
        return ((void*)a);
    }

    internal static unsafe void* fgo(std.aoy* a, uint A_0) {
        libv5liteWrapper.f.g.__l2.aom* resource = ((libv5liteWrapper.f.g.__l2.aom*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
        if ((A_0 & 1) != 0) {
            delete(((void*)a), ((uint)8));
        }
        return ((void*)a);
    }

    internal static unsafe void* fgp(std.aoz* a, uint A_0) {
        libv5liteWrapper.f.g.__l2.aok* resource = ((libv5liteWrapper.f.g.__l2.aok*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
        if ((A_0 & 1) != 0) {
            delete(((void*)a), ((uint)8));
        }
        return ((void*)a);
    }

    /// <summary>
    /// Frees only the handle at offset 4 and leaves the block's memory to its owner. The next three
    /// routines follow the same pattern for each wrapper kind.
    /// </summary>
    internal static unsafe void fgq(std.aox* a) {
        libv5liteWrapper.f.g.__l2.aon* resource = ((libv5liteWrapper.f.g.__l2.aon*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
    }

    internal static unsafe void fgr(std.aoy* a) {
        libv5liteWrapper.f.g.__l2.aom* resource = ((libv5liteWrapper.f.g.__l2.aom*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
    }

    internal static unsafe void fgs(std.aoz* a) {
        libv5liteWrapper.f.g.__l2.aok* resource = ((libv5liteWrapper.f.g.__l2.aok*)((byte*)a + 4));
        fep(((msclr.aol*)resource));
    }

    /// <summary>
    /// Both extra arguments are ignored. The result depends only on the holder at offset 4, as in
    /// fgc.
    /// </summary>
    internal static unsafe std.aou* fgt(std.aox* a, void* A_0, std.ee A_1) {
        return ((std.aou*)fhp(((libv5liteWrapper.f.g.__l2.aon*)((byte*)a + 4))));
    }

    internal static unsafe std.aov* fgu(std.aoy* a, void* A_0, std.ee A_1) {
        return ((std.aov*)fhq(((libv5liteWrapper.f.g.__l2.aom*)((byte*)a + 4))));
    }

    internal static unsafe std.aow* fgv(std.aoz* a, void* A_0, std.ee A_1) {
        return ((std.aow*)fhr(((libv5liteWrapper.f.g.__l2.aok*)((byte*)a + 4))));
    }

    /// <summary>
    /// Always returns true; the argument is not read.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fgw(libv5liteWrapper.f.g.__l2.aok* _Arg) {
        return ((byte)1) != 0;
    }

    /// <summary>
    /// Dispatches a move through the holder at offset 4, reading the coordinates at offsets 0 and 4
    /// of b.
    /// </summary>
    internal static unsafe void fgx(std.aoz* a, V5Point_tag* b) {
        feo(((msclr.aol*)((byte*)a + 4))).dispachOnPointMove( *((int*)b), *((int*)((byte*)b + 4)));
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aok* fgy(libv5liteWrapper.f.g.__l2.aok* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Behaves like fft; the third argument is not used.
    /// </summary>
    internal static unsafe void fgz(std.aot* a, libv5liteWrapper.f.g.__l2.aok* _Val, std.ee __unnamed001) {
        *((int*)((byte*)a + 36)) = (int)fhx(_Val);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fha(libv5liteWrapper.f.g.__l2.aom* _Arg) {
        return ((byte)1) != 0;
    }

    internal static unsafe void fhb(std.aoy* a, bool* b) {
        // The flag is read as a raw byte, so any nonzero value counts as true; for example, a
        // stored 2 becomes true.
        bool show = (*((byte*)b) != 0)? true : false;
        feo(((msclr.aol*)((byte*)a + 4))).dispachOnPointShow(show);
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aom* fhc(libv5liteWrapper.f.g.__l2.aom* _Arg) {
        return _Arg;
    }

    internal static unsafe void fhd(std.aos* a, libv5liteWrapper.f.g.__l2.aom* _Val, std.ee __unnamed001) {
        *((int*)((byte*)a + 36)) = (int)fhz(_Val);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fhe(libv5liteWrapper.f.g.__l2.aon* _Arg) {
        return ((byte)1) != 0;
    }

    internal static unsafe void fhf(std.aox* a) {
        feo(((msclr.aol*)((byte*)a + 4))).dispachOnPointDelete();
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aon* fhg(libv5liteWrapper.f.g.__l2.aon* _Arg) {
        return _Arg;
    }

    internal static unsafe void fhh(std.aor* a, libv5liteWrapper.f.g.__l2.aon* _Val, std.ee __unnamed001) {
        *((int*)((byte*)a + 36)) = (int)fib(_Val);
    }

    /// <summary>
    /// Returns its argument unchanged, as do the other one-line pass-through routines below.
    /// </summary>
    internal static unsafe libv5liteWrapper.f.g.__l2.aon* fhj(libv5liteWrapper.f.g.__l2.aon* _Val) {
        return _Val;
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aom* fhl(libv5liteWrapper.f.g.__l2.aom* _Val) {
        return _Val;
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aok* fhn(libv5liteWrapper.f.g.__l2.aok* _Val) {
        return _Val;
    }

    internal static unsafe std.aou* fhs(std.aou* a) {
        return a;
    }

    /// <summary>
    /// Copy-assigns a delete wrapper through feq, giving a its own handle to A_0's target.
    /// </summary>
    internal static unsafe libv5liteWrapper.f.g.__l2.aon* gyf(libv5liteWrapper.f.g.__l2.aon* a, libv5liteWrapper.f.g.__l2.aon* A_0) {
        feq(((msclr.aol*)a), ((msclr.aol*)A_0));
        return a;
    }

    internal static unsafe std.aov* fht(std.aov* a) {
        return a;
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aom* gye(libv5liteWrapper.f.g.__l2.aom* a, libv5liteWrapper.f.g.__l2.aom* A_0) {
        feq(((msclr.aol*)a), ((msclr.aol*)A_0));
        return a;
    }

    internal static unsafe std.aow* fhu(std.aow* a) {
        return a;
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aok* gyd(libv5liteWrapper.f.g.__l2.aok* a, libv5liteWrapper.f.g.__l2.aok* A_0) {
        feq(((msclr.aol*)a), ((msclr.aol*)A_0));
        return a;
    }

    internal static unsafe V5Point_tag* fhv(V5Point_tag* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Overload that ignores both arguments and always returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fgw(libv5liteWrapper.f.g.__l2.aok* A_0, std.ef A_1) {
        return ((byte)1) != 0;
    }

    /// <summary>
    /// Same move dispatch as fdz, resolving the handle in the wrapper's first word.
    /// </summary>
    internal static unsafe void fhw(libv5liteWrapper.f.g.__l2.aok* a, V5Point_tag* b) {
        feo(((msclr.aol*)a)).dispachOnPointMove( *((int*)b), *((int*)((byte*)b + 4)));
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fha(libv5liteWrapper.f.g.__l2.aom* A_0, std.ef A_1) {
        return ((byte)1) != 0;
    }

    /// <summary>
    /// The flag is read as a byte and any nonzero value becomes true before dispatch.
    /// </summary>
    internal static unsafe void fhy(libv5liteWrapper.f.g.__l2.aom* a, bool* b) {
        bool show = (*((byte*)b) != 0)? true : false;
        feo(((msclr.aol*)a)).dispachOnPointShow(show);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fhe(libv5liteWrapper.f.g.__l2.aon* A_0, std.ef A_1) {
        return ((byte)1) != 0;
    }

    internal static unsafe void fia(libv5liteWrapper.f.g.__l2.aon* a) {
        feo(((msclr.aol*)a)).dispachOnPointDelete();
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aon* fic(libv5liteWrapper.f.g.__l2.aon* _Arg) {
        return _Arg;
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aom* fie(libv5liteWrapper.f.g.__l2.aom* _Arg) {
        return _Arg;
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aok* fig(libv5liteWrapper.f.g.__l2.aok* _Arg) {
        return _Arg;
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aok* fii(libv5liteWrapper.f.g.__l2.aok* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Move dispatch on _Obj, with the coordinates taken from byte offsets 0 and 4 of the point.
    /// </summary>
    internal static unsafe void fij(libv5liteWrapper.f.g.__l2.aok* _Obj, V5Point_tag* a) {
        feo(((msclr.aol*)_Obj)).dispachOnPointMove( *((int*)a), *((int*)((byte*)a + 4)));
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aom* fik(libv5liteWrapper.f.g.__l2.aom* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Show dispatch on _Obj, where any nonzero flag byte is treated as true.
    /// </summary>
    internal static unsafe void fil(libv5liteWrapper.f.g.__l2.aom* _Obj, bool* a) {
        bool b = (*((byte*)a) != 0)? true : false;
        feo(((msclr.aol*)_Obj)).dispachOnPointShow(b);
    }

    internal static unsafe libv5liteWrapper.f.g.__l2.aon* fim(libv5liteWrapper.f.g.__l2.aon* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Delete dispatch on _Obj; nothing is read besides the handle.
    /// </summary>
    internal static unsafe void fin(libv5liteWrapper.f.g.__l2.aon* _Obj) {
        feo(((msclr.aol*)_Obj)).dispachOnPointDelete();
    }

    internal static unsafe void fio(libv5liteWrapper.f.g.__l2.aok* _Obj, V5Point_tag* a) {
        feo(((msclr.aol*)_Obj)).dispachOnPointMove( *((int*)a), *((int*)((byte*)a + 4)));
    }

    internal static unsafe void fip(libv5liteWrapper.f.g.__l2.aom* _Obj, bool* a) {
        bool b = (*((byte*)a) != 0)? true : false;
        feo(((msclr.aol*)_Obj)).dispachOnPointShow(b);
    }

    internal static unsafe void fiq(libv5liteWrapper.f.g.__l2.aon* _Obj) {
        feo(((msclr.aol*)_Obj)).dispachOnPointDelete();
    }

    /// <summary>
    /// The holder is at byte offset 4. The target is checked first because fjd retargets the handle
    /// to null instead of freeing it. After a detach the notification is skipped rather than
    /// failing on a null target.
    /// </summary>
    internal static unsafe void fja(libv5liteWrapper.V5ShareEventSink* a) {
        libv5liteWrapper.V5ShareEventSink* resource = ((libv5liteWrapper.V5ShareEventSink*)((byte*)a + 4));
        if (fjf(((msclr.apm*)resource)) != null) {
            fje(((msclr.apm*)resource)).onAppWindowShareListChanged();
        }
    }

    /// <summary>
    /// Same null-target guard as fja, forwarding the system desktop list change instead.
    /// </summary>
    internal static unsafe void fjb(libv5liteWrapper.V5ShareEventSink* a) {
        libv5liteWrapper.V5ShareEventSink* resource = ((libv5liteWrapper.V5ShareEventSink*)((byte*)a + 4));
        if (fjf(((msclr.apm*)resource)) != null) {
            fje(((msclr.apm*)resource)).onSysDesktopShareListChanged();
        }
    }

    /// <summary>
    /// Retargets the existing handle rather than allocating a new one, so the slot must already
    /// hold a handle from fji. The integer stored in the block does not change.
    /// </summary>
    internal static unsafe void fjc(libv5liteWrapper.V5ShareEventSink* a, libv5liteWrapper.IV5ShareEventSinkCli iV5ShareEventSinkCli) {
        fjg(((msclr.apm*)((byte*)a + 4)), iV5ShareEventSinkCli);
    }

    /// <summary>
    /// Detaches by setting the target to null. The handle stays allocated, so fja and fjb stay
    /// callable and simply do nothing.
    /// </summary>
    internal static unsafe void fjd(libv5liteWrapper.V5ShareEventSink* a) {
        fjg(((msclr.apm*)((byte*)a + 4)), null);
    }

    /// <summary>
    /// Resolves the handle and casts its target to the sink interface. A null target comes back as
    /// null.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute]
    internal static unsafe libv5liteWrapper.IV5ShareEventSinkCli fje(msclr.apm* a) {
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        return ((libv5liteWrapper.IV5ShareEventSinkCli)ha.Target);
    }

    [System.Security.SecuritySafeCriticalAttribute]
    internal static unsafe libv5liteWrapper.IV5ShareEventSinkCli fjf(msclr.apm* a) {
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        return ((libv5liteWrapper.IV5ShareEventSinkCli)ha.Target);
    }

    /// <summary>
    /// The handle value is converted back and its Target is replaced, which changes the shared
    /// handle entry. The stored integer therefore points at the new object with no rewrite.
    /// </summary>
    [System.Security.SecurityCriticalAttribute]
    [System.Diagnostics.DebuggerStepThroughAttribute]
    internal static unsafe msclr.apm* fjg(msclr.apm* a, libv5liteWrapper.IV5ShareEventSinkCli t) {
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        ha.Target = t;
        return a;
    }

    /// <summary>
    /// Frees the sink handle and zeroes the slot. After this, fje, fjf and fjg throw on the zero
    /// value.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute]
    [System.Security.SecurityCriticalAttribute]
    internal static unsafe void fjh(msclr.apm* a) {
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        ha.Free();
        *((int*)a) = 0;
    }

    /// <summary>
    /// Allocates a handle to t and stores it in the slot. This is the allocation that fjg and fjd
    /// later retarget.
    /// </summary>
    internal static unsafe msclr.apm* fji(msclr.apm* a, libv5liteWrapper.IV5ShareEventSinkCli t) {
        IntPtr ng = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        *((int*)a) = (int)ng.ToPointer();
        return a;
    }

    internal static unsafe void fjl() {
        _atexit_m(&fjm);
    }

    internal static unsafe void fjp() {
        _atexit_m(&fjq);
    }

    /// <summary>
    /// Swaps the word at byte offset 4 between the two connections through a temporary, leaving
    /// each first word in place. For example, a holding 5 and other holding 9 end with 9 and 5.
    /// </summary>
    internal static unsafe void fjv(vrms5.signals.Connection* a, vrms5.signals.Connection* other) {
        void* p = (void*)(*((int*)((byte*)a + 4)));
        *((int*)((byte*)a + 4)) = *((int*)((byte*)other + 4));
        *((int*)((byte*)other + 4)) = (int)p;
    }

    internal static unsafe void fjx() {
        _atexit_m(&fjy);
    }

    /// <summary>
    /// The handle holder sits at byte offset 4 and is released through flt.
    /// </summary>
    internal static unsafe void fjz(std.aqj* a) {
        std.aqw* resource = ((std.aqw*)((byte*)a + 4));
        flt(((msclr.aag*)resource));
    }

    /// <summary>
    /// The resource is two levels deep, at offset 4 of an inner block that itself starts at offset
    /// 4, so it lies 8 bytes from a. The inner pointer is used only to compute that address.
    /// </summary>
    internal static unsafe void fka(std.aqk* a) {
        std.aqx* inner;
        std.aqy* resource = ((std.aqy*)((byte*)(inner = ((std.aqx*)((byte*)a + 4))) + 4));
        flt(((msclr.aag*)resource));
    }

    /// <summary>
    /// The same address is passed on to fmg, read as an ari.
    /// </summary>
    internal static unsafe void fkb(std.aql* a) {
        fmg(((std.ari*)a));
    }

    internal static unsafe void fkc(std.aqm* a) {
        std.aqx* inner;
        std.aqy* resource = ((std.aqy*)((byte*)(inner = ((std.aqx*)((byte*)a + 4))) + 4));
        flt(((msclr.aag*)resource));
    }

    internal static unsafe void fkd(std.aqn* a) {
        fmf(((std.arh*)a));
    }

    internal static unsafe void fke(std.aqo* a) {
        std.aqx* inner;
        std.aqy* resource = ((std.aqy*)((byte*)(inner = ((std.aqx*)((byte*)a + 4))) + 4));
        flt(((msclr.aag*)resource));
    }

    internal static unsafe void fkf(std.aqp* a) {
        fme(((std.arg*)a));
    }

    internal static unsafe void fkg(std.aqq* a) {
        std.aqx* inner;
        std.aqy* resource = ((std.aqy*)((byte*)(inner = ((std.aqx*)((byte*)a + 4))) + 4));
        flt(((msclr.aag*)resource));
    }

    internal static unsafe void fkh(std.aqr* a) {
        std.aqw* resource = ((std.aqw*)((byte*)a + 4));
        flt(((msclr.aag*)resource));
    }

    /// <summary>
    /// The first word is copied as a plain integer, while the holder at offset 4 is copy-assigned
    /// through flu. The two parts are copied differently, the second presumably by flu.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe std.aqj* fki(std.aqj* a, std.aqj* A_0) {
        *((int*)a) = *((int*)A_0);
        flu(((msclr.aag*)((byte*)a + 4)), ((msclr.aag*)((byte*)A_0 + 4)));
        return a;
    }

    internal static unsafe void fkj(std.aqs* a) {
        std.aqx* inner;
        std.aqy* resource = ((std.aqy*)((byte*)(inner = ((std.aqx*)((byte*)a + 4))) + 4));
        flt(((msclr.aag*)resource));
    }

    internal static unsafe void fkl(std.aqt* a) {
        std.aqx* inner;
        std.aqy* resource = ((std.aqy*)((byte*)(inner = ((std.aqx*)((byte*)a + 4))) + 4));
        flt(((msclr.aag*)resource));
    }

    internal static unsafe void fkn(std.aqu* a) {
        std.aqx* inner;
        std.aqy* resource = ((std.aqy*)((byte*)(inner = ((std.aqx*)((byte*)a + 4))) + 4));
        flt(((msclr.aag*)resource));
    }

    internal static unsafe void fkp(std.aqv* a) {
        std.aqx* inner;
        std.aqy* resource = ((std.aqy*)((byte*)(inner = ((std.aqx*)((byte*)a + 4))) + 4));
        flt(((msclr.aag*)resource));
    }

    /// <summary>
    /// The structure itself is treated as the holder and released through flt.
    /// </summary>
    internal static unsafe void fkr(std.aqw* a) {
        flt(((msclr.aag*)a));
    }

    /// <summary>
    /// Same two-part copy as fki: a raw first word, then flu for the holder at offset 4.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe std.aqr* fks(std.aqr* a, std.aqr* A_0) {
        *((int*)a) = *((int*)A_0);
        flu(((msclr.aag*)((byte*)a + 4)), ((msclr.aag*)((byte*)A_0 + 4)));
        return a;
    }

    internal static unsafe void fkt(std.aqx* a) {
        std.aqy* resource = ((std.aqy*)((byte*)a + 4));
        flt(((msclr.aag*)resource));
    }

    internal static unsafe void fky(std.aqy* a) {
        flt(((msclr.aag*)a));
    }

    /// <summary>
    /// Copy-assigns one holder into another through flu and returns the destination.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe std.aqw* fkz(std.aqw* a, std.aqw* A_0) {
        flu(((msclr.aag*)a), ((msclr.aag*)A_0));
        return a;
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe std.aqy* flb(std.aqy* a, std.aqy* A_0) {
        flu(((msclr.aag*)a), ((msclr.aag*)A_0));
        return a;
    }

    /// <summary>
    /// Same two-level layout as fka, with the resource 8 bytes from a, but released through flr as
    /// an aix holder.
    /// </summary>
    internal static unsafe void fld(std.ara* a) {
        std.ard* inner;
        std.are* resource = ((std.are*)((byte*)(inner = ((std.ard*)((byte*)a + 4))) + 4));
        flr(((msclr.aix*)resource));
    }

    internal static unsafe void fle(std.arb* a) {
        fmd(((std.arf*)a));
    }

    internal static unsafe void flf(std.arc* a) {
        std.ard* inner;
        std.are* resource = ((std.are*)((byte*)(inner = ((std.ard*)((byte*)a + 4))) + 4));
        flr(((msclr.aix*)resource));
    }

    /// <summary>
    /// The holder at offset 4 is released through flr.
    /// </summary>
    internal static unsafe void flh(std.ard* a) {
        std.are* resource = ((std.are*)((byte*)a + 4));
        flr(((msclr.aix*)resource));
    }

    internal static unsafe void flj(std.are* a) {
        flr(((msclr.aix*)a));
    }

    /// <summary>
    /// Copy-assigns an aix holder through fls and returns the destination.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    internal static unsafe std.are* fll(std.are* a, std.are* A_0) {
        fls(((msclr.aix*)a), ((msclr.aix*)A_0));
        return a;
    }

    /// <summary>
    /// Each of these four routines passes its pointer unchanged to the matching fmd, fme, fmf or
    /// fmg routine.
    /// </summary>
    internal static unsafe void flm(std.arf* a) {
        fmd(a);
    }

    internal static unsafe void fln(std.arg* a) {
        fme(a);
    }

    internal static unsafe void flo(std.arh* a) {
        fmf(a);
    }

    internal static unsafe void flp(std.ari* a) {
        fmg(a);
    }

    /// <summary>
    /// Resolves an aix holder's handle and casts its target to VideoSubscriber. A zero slot throws
    /// at the conversion, and a target of another type throws at the cast.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute]
    internal static unsafe vrms5cli.VideoSubscriber flq(msclr.aix* a) {
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        return ((vrms5cli.VideoSubscriber)ha.Target);
    }
}
