/*
 * Holds managed VideoSubscriber and VideoRenderer objects in native memory through GCHandles
 * stored as 32-bit ints, and works on raw word layouts for byte buffers and callback holders.
 * Create* writes a new handle into a slot, Copy* writes a fresh handle to the same target, and
 * Free* releases a handle and zeroes its slot, so every copied slot needs its own Free. Byte
 * buffers keep three words (start, used end, capacity end); size and capacity are differences of
 * these words, and growth is 1.5 times with an overflow cap. Callback holders are empty while the
 * word at offset 36 is zero, local when it points back at the holder, and filled through the
 * Reset* methods. Heap implementation objects keep a binder at offset 4 and a handle at offset 12
 * (offset 8 for the plain kind), which their Delete, Destruct and Dispose methods free.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Releases the GCHandle whose value is stored as a 32-bit int at a, then zeroes that int so
    /// the slot reads as empty; the slot must hold a live handle on entry.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeSubscriberHandle(msclr.aix* a)
    {
        checked
        {
            // The stored int is widened back to an IntPtr and cast to GCHandle, the reverse of how
            // the Create and Copy methods packed it.
            IntPtr intPtr = new IntPtr(*(int*)a);
            ((GCHandle)intPtr).Free();
            *(int*)a = 0;
        }
    }

    /// <summary>
    /// Makes a second, independent GCHandle to the managed object that r's handle refers to and
    /// writes it into a; r keeps its own handle, so both slots must later be freed separately.
    /// </summary>
    [SpecialName]
    internal static unsafe msclr.aix* CopySubscriberHandle(msclr.aix* a, msclr.aix* r)
    {
        checked
        {
            IntPtr intPtr = new IntPtr(*(int*)r);
            IntPtr intPtr2 = (IntPtr)GCHandle.Alloc(((GCHandle)intPtr).Target);
            *(int*)a = (int)intPtr2.ToPointer();
            return a;
        }
    }

    /// <summary>
    /// Allocates a GCHandle for the VideoSubscriber and stores its value as a 32-bit int at a; the
    /// handle keeps T reachable by the garbage collector until FreeSubscriberHandle runs on this
    /// slot.
    /// </summary>
    internal static unsafe msclr.aix* CreateSubscriberHandle(msclr.aix* a, vrms5cli.VideoSubscriber T)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(T);
        *(int*)a = (int)intPtr.ToPointer();
        return a;
    }

    /// <summary>
    /// Same release-and-zero step as FreeSubscriberHandle, for a slot that holds a VideoRenderer
    /// handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeRendererHandle(msclr.aag* a)
    {
        checked
        {
            IntPtr intPtr = new IntPtr(*(int*)a);
            ((GCHandle)intPtr).Free();
            *(int*)a = 0;
        }
    }

    /// <summary>
    /// Duplicates a renderer handle the same way CopySubscriberHandle does: a fresh handle on the
    /// same target, owned by a.
    /// </summary>
    [SpecialName]
    internal static unsafe msclr.aag* CopyRendererHandle(msclr.aag* a, msclr.aag* r)
    {
        checked
        {
            IntPtr intPtr = new IntPtr(*(int*)r);
            IntPtr intPtr2 = (IntPtr)GCHandle.Alloc(((GCHandle)intPtr).Target);
            *(int*)a = (int)intPtr2.ToPointer();
            return a;
        }
    }

    /// <summary>
    /// Packs a new GCHandle to the VideoRenderer into the int at a; release it with
    /// FreeRendererHandle.
    /// </summary>
    internal static unsafe msclr.aag* CreateRendererHandle(msclr.aag* a, vrms5cli.VideoRenderer T)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(T);
        *(int*)a = (int)intPtr.ToPointer();
        return a;
    }

    /// <summary>
    /// The buffer's first word is its start pointer, so reading it gives the address of the first
    /// byte.
    /// </summary>
    internal static unsafe byte* GetByteVectorFirst(std.adb* a)
    {
        return (byte*)*(int*)a;
    }

    /// <summary>
    /// Clears by setting the used-end word at offset 4 back to the start word, so GetByteVectorSize
    /// becomes 0 while the capacity-end word at offset 8 and the allocation stay as they are.
    /// </summary>
    internal static unsafe void ClearByteVector(std.adb* a)
    {
        *(int*)((byte*)a + 4) = *(int*)a;
    }

    /// <summary>
    /// Stores the buffer's address into the single word at a.
    /// </summary>
    internal static unsafe std.af.__l2.aqg* InitByteVectorGuard(std.af.__l2.aqg* a, std.adb* _This)
    {
        *(int*)a = (int)_This;
        return a;
    }

    /// <summary>
    /// Zeroes all three words (start, used end, capacity end), giving a buffer whose size and
    /// capacity are 0 and which has no allocation.
    /// </summary>
    internal static unsafe std.adb* InitByteVector(std.adb* a)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
        return a;
    }

    /// <summary>
    /// Reads the first word of the two-word holder as the renderer pointer; the second word is not
    /// read.
    /// </summary>
    internal static unsafe vrms5.IVideoRenderer* GetSharedRenderer(boost.aae* a)
    {
        return (vrms5.IVideoRenderer*)*(int*)a;
    }

    /// <summary>
    /// Zeroes both words of the two-word holder; A_0 is ignored, so this does the same as the
    /// one-argument overload further down.
    /// </summary>
    internal static unsafe boost.aae* InitEmptySharedRenderer(boost.aae* a, void* A_0)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        return a;
    }

    /// <summary>
    /// Returns the address of the word at offset 4 rather than its value, so callers can update it
    /// in place.
    /// </summary>
    internal static unsafe byte** GetPointerVectorLast(std.adj* a)
    {
        return (byte**)((byte*)a + 4);
    }

    /// <summary>
    /// The first word sits at offset 0, so the holder's own address doubles as the slot address.
    /// </summary>
    internal static unsafe byte** GetPointerVectorFirst(std.adj* a)
    {
        return (byte**)a;
    }

    internal static unsafe void OrphanPointerVector(std.adj* a)
    {
    }

    /// <summary>
    /// Same three-word zeroing as InitByteVector, applied to the pointer buffer layout.
    /// </summary>
    internal static unsafe std.adj* InitPointerVector(std.adj* a)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
        return a;
    }

    /// <summary>
    /// Reads the first word of the holder as the byte buffer pointer.
    /// </summary>
    internal static unsafe std.adb* GetSharedByteVector(boost.aaf* a)
    {
        return (std.adb*)*(int*)a;
    }

    internal static unsafe void OrphanByteVectorRange(std.adb* a, byte* _First, byte* _Last)
    {
    }

    /// <summary>
    /// Reads the first word as the subscriber pointer, in the same way GetSharedRenderer reads a
    /// renderer pointer.
    /// </summary>
    internal static unsafe vrms5.IVideoSubscriber* GetSharedSubscriber(boost.aah* a)
    {
        return (vrms5.IVideoSubscriber*)*(int*)a;
    }

    /// <summary>
    /// Identical in effect to GetSharedRenderer.
    /// </summary>
    internal static unsafe vrms5.IVideoRenderer* AccessSharedRenderer(boost.aae* a)
    {
        return (vrms5.IVideoRenderer*)*(int*)a;
    }

    /// <summary>
    /// Stores the implementation pointer in the word at byte offset 36, the same word that the
    /// Is*Empty and Is*Local tests read.
    /// </summary>
    internal static unsafe void SetRendererCallbackImpl(std.arf* a, std.arj* _Ptr)
    {
        *(int*)((byte*)a + 36) = (int)_Ptr;
    }

    /// <summary>
    /// Returns the offset-36 word unchanged; 0 means no callback is set.
    /// </summary>
    internal static unsafe std.arj* GetRendererCallbackImpl(std.arf* a)
    {
        return (std.arj*)*(int*)((byte*)a + 36);
    }

    /// <summary>
    /// True when the offset-36 word equals the holder's own address, meaning the implementation
    /// sits inside the storage that GetRendererCallbackStorage returns rather than elsewhere.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRendererCallbackLocal(std.arf* a)
    {
        return (*(int*)((byte*)a + 36) == (int)a ? 1 : 0) != 0;
    }

    /// <summary>
    /// True when no implementation is set; InitRendererCallback leaves the holder in this state.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRendererCallbackEmpty(std.arf* a)
    {
        return (*(int*)((byte*)a + 36) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Notify holder version of the offset-36 setter, with the same layout as the renderer holder.
    /// </summary>
    internal static unsafe void SetNotifyCallbackImpl(std.arg* a, std.ark* _Ptr)
    {
        *(int*)((byte*)a + 36) = (int)_Ptr;
    }

    internal static unsafe std.ark* GetNotifyCallbackImpl(std.arg* a)
    {
        return (std.ark*)*(int*)((byte*)a + 36);
    }

    /// <summary>
    /// Local test for the notify holder: the slot points back at the holder's own address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotifyCallbackLocal(std.arg* a)
    {
        return (*(int*)((byte*)a + 36) == (int)a ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotifyCallbackEmpty(std.arg* a)
    {
        return (*(int*)((byte*)a + 36) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Raw-frame holder version of the offset-36 setter.
    /// </summary>
    internal static unsafe void SetRawFrameCallbackImpl(std.arh* a, std.arl* _Ptr)
    {
        *(int*)((byte*)a + 36) = (int)_Ptr;
    }

    internal static unsafe std.arl* GetRawFrameCallbackImpl(std.arh* a)
    {
        return (std.arl*)*(int*)((byte*)a + 36);
    }

    /// <summary>
    /// Raw-frame local test, comparing the offset-36 word with the holder's address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRawFrameCallbackLocal(std.arh* a)
    {
        return (*(int*)((byte*)a + 36) == (int)a ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRawFrameCallbackEmpty(std.arh* a)
    {
        return (*(int*)((byte*)a + 36) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Layout holder version of the offset-36 setter.
    /// </summary>
    internal static unsafe void SetLayoutCallbackImpl(std.ari* a, std.arm* _Ptr)
    {
        *(int*)((byte*)a + 36) = (int)_Ptr;
    }

    internal static unsafe std.arm* GetLayoutCallbackImpl(std.ari* a)
    {
        return (std.arm*)*(int*)((byte*)a + 36);
    }

    /// <summary>
    /// Layout local test, using the same comparison as the other holders.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLayoutCallbackLocal(std.ari* a)
    {
        return (*(int*)((byte*)a + 36) == (int)a ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLayoutCallbackEmpty(std.ari* a)
    {
        return (*(int*)((byte*)a + 36) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Both views start at offset 0, so only the pointer type changes.
    /// </summary>
    internal static unsafe std.ady* GetPointerVectorVal(std.adj* a)
    {
        return (std.ady*)a;
    }

    internal static unsafe std.adk* GetPointerVectorAllocator(std.adj* a)
    {
        return (std.adk*)a;
    }

    /// <summary>
    /// Parameterless form of the two-word zeroing above.
    /// </summary>
    internal static unsafe boost.aae* InitEmptySharedRenderer(boost.aae* a)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        return a;
    }

    /// <summary>
    /// The inline storage begins at the holder's first byte, which is why the Is*Local tests
    /// compare the slot with the holder's address.
    /// </summary>
    internal static unsafe void* GetRendererCallbackStorage(std.arf* a)
    {
        return a;
    }

    internal static unsafe void* GetNotifyCallbackStorage(std.arg* a)
    {
        return a;
    }

    internal static unsafe void* GetRawFrameCallbackStorage(std.arh* a)
    {
        return a;
    }

    internal static unsafe void* GetLayoutCallbackStorage(std.ari* a)
    {
        return a;
    }

    /// <summary>
    /// Offset-0 views of the three-word pair, the same as for the pointer buffer.
    /// </summary>
    internal static unsafe std.ady* GetByteVectorPairVal(std.adx* a)
    {
        return (std.ady*)a;
    }

    internal static unsafe std.adk* GetByteVectorPairAllocator(std.adx* a)
    {
        return (std.adk*)a;
    }

    /// <summary>
    /// Exchanges the two pointed-to pointers through a temporary; passing the same address twice
    /// leaves the value unchanged.
    /// </summary>
    internal static unsafe void SwapPointers(void** _Left, void** _Right)
    {
        void* intPtr = *_Left;
        *_Left = *_Right;
        *_Right = intPtr;
    }

    internal static unsafe byte* UnfancyBytePointer(byte* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Zeroes the three words; A_0 only selects this overload and is not read.
    /// </summary>
    internal static unsafe std.adx* InitByteVectorPair(std.adx* a, std._Zero_then_variadic_args_t A_0)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
        return a;
    }

    internal static unsafe void DestroyByteRange(byte* _First, byte* _Last, std.adk* _Al)
    {
    }

    /// <summary>
    /// Marks the renderer callback holder empty by zeroing the offset-36 slot; the first 36 bytes
    /// are left as they are.
    /// </summary>
    internal static unsafe std.arf* InitRendererCallback(std.arf* a)
    {
        *(int*)((byte*)a + 36) = 0;
        return a;
    }

    internal static unsafe std.arg* InitNotifyCallback(std.arg* a)
    {
        *(int*)((byte*)a + 36) = 0;
        return a;
    }

    internal static unsafe std.arh* InitRawFrameCallback(std.arh* a)
    {
        *(int*)((byte*)a + 36) = 0;
        return a;
    }

    internal static unsafe std.ari* InitLayoutCallback(std.ari* a)
    {
        *(int*)((byte*)a + 36) = 0;
        return a;
    }

    /// <summary>
    /// Zeroes the three words of the value part.
    /// </summary>
    internal static unsafe std.ady* InitVectorVal(std.ady* a)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
        return a;
    }

    internal static unsafe void ClearByteVectorRange(std.adb* a, byte* __0, byte* __1)
    {
    }

    /// <summary>
    /// Derives a new capacity from the current one (word at offset 8 minus start word). If adding
    /// half again would exceed 2147483647, it returns _Newsize; otherwise it returns the larger of
    /// 1.5 times the capacity and _Newsize. With capacity 10, _Newsize 12 gives 15 and _Newsize 20
    /// gives 20. With capacity 1500000000 the bound is 2147483647 - 750000000 = 1397483647, so
    /// _Newsize is returned.
    /// </summary>
    internal static unsafe uint CalculateByteVectorGrowth(std.adb* a, uint _Newsize)
    {
        uint num = (uint)(*(int*)((byte*)a + 8) - *(int*)a);
        // Writing the test as a subtraction keeps the test itself from overflowing; num + num/2 is
        // computed only after it is known to fit.
        if (num > 2147483647U - (num >> 1))
        {
            return _Newsize;
        }
        uint num2 = num + (num >> 1);
        uint num3;
        if (num2 >= _Newsize)
        {
            num3 = num2;
        }
        else
        {
            num3 = _Newsize;
        }
        return num3;
    }

    /// <summary>
    /// Delegates to CopyBytes, so memmove handles overlapping source and destination ranges.
    /// </summary>
    internal static unsafe void MoveByteRange(std.adb* a, byte* _First, byte* _Last, byte* _Dest)
    {
        CopyBytes(_First, _Last, _Dest, (std.adk*)a);
    }

    /// <summary>
    /// Capacity runs from the start word to the capacity-end word at offset 8; a zeroed buffer
    /// gives 0.
    /// </summary>
    internal static unsafe uint GetByteVectorCapacity(std.adb* a)
    {
        return (uint)(*(int*)((byte*)a + 8) - *(int*)a);
    }

    /// <summary>
    /// Fixes the buffer's size limit at 2147483647, the same bound CalculateByteVectorGrowth checks
    /// against.
    /// </summary>
    internal static unsafe uint GetByteVectorMaxSize(std.adb* a)
    {
        return 2147483647U;
    }

    /// <summary>
    /// Size is the used-end word at offset 4 minus the start word; a buffer from InitByteVector or
    /// ClearByteVector reports 0.
    /// </summary>
    internal static unsafe uint GetByteVectorSize(std.adb* a)
    {
        return (uint)(*(int*)((byte*)a + 4) - *(int*)a);
    }

    internal static unsafe byte* AllocateBytes(std.adk* a, uint _Count)
    {
        if (_Count >= 4096U)
        {
            return (byte*)dbj(_Count);
        }
        if (_Count != 0U)
        {
            void* dest = @new(_Count);
            return (byte*)dest;
        }
        return null;
    }

    internal static unsafe std.adk* GetAllocator(std.adk* a)
    {
        return a;
    }

    /// <summary>
    /// Reports uint.MaxValue as the allocator's limit, which is larger than the buffer's own
    /// 2147483647 limit.
    /// </summary>
    internal static unsafe uint GetAllocatorMaxSize(std.adk* A_0)
    {
        return uint.MaxValue;
    }

    /// <summary>
    /// This method and GetPointerVectorEndSlot both return the address of the offset-8 word.
    /// </summary>
    internal static unsafe byte** GetPointerVectorEnd(std.adj* a)
    {
        return (byte**)((byte*)a + 8);
    }

    internal static unsafe byte** GetPointerVectorEndSlot(std.adj* a)
    {
        return (byte**)((byte*)a + 8);
    }

    /// <summary>
    /// The slot accessors forward to the non-slot versions, so the offsets 4 and 0 are defined in
    /// only one place.
    /// </summary>
    internal static unsafe byte** GetPointerVectorLastSlot(std.adj* a)
    {
        return GetPointerVectorLast(a);
    }

    internal static unsafe byte** GetPointerVectorFirstSlot(std.adj* a)
    {
        return GetPointerVectorFirst(a);
    }

    internal static unsafe std.adk* GetPointerVectorAllocatorSlot(std.adj* a)
    {
        return (std.adk*)a;
    }

    /// <summary>
    /// Same as MoveByteRange; the extra tag argument does not change the copy.
    /// </summary>
    internal static unsafe void MoveByteRangeTagged(std.adb* a, byte* _First, byte* _Last, byte* _Dest, std.ee __0)
    {
        CopyBytes(_First, _Last, _Dest, (std.adk*)a);
    }

    internal static unsafe std.adk* GetByteVectorPairAllocatorSlot(std.adx* a)
    {
        return (std.adk*)a;
    }

    internal static unsafe std.ady* GetPointerVectorValSlot(std.adj* a)
    {
        return (std.ady*)a;
    }

    internal static unsafe std.ady* GetByteVectorPairValSlot(std.adx* a)
    {
        return (std.ady*)a;
    }

    /// <summary>
    /// The Forward*, Pass* and Move*Binder helpers return their argument as is; none of them
    /// duplicates or releases a handle.
    /// </summary>
    internal static unsafe msclr.aag* ForwardRendererHandle(msclr.aag* _Arg)
    {
        return _Arg;
    }

    internal static unsafe msclr.aix* ForwardSubscriberHandle(msclr.aix* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void** ForwardPointer(void** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.aqj* ForwardPlainBinder(std.aqj* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Writes the value fuu returns for the binder into the holder's offset-36 slot, replacing
    /// whatever was there.
    /// </summary>
    internal static unsafe void ResetPlainCallback(std.aor* a, std.aqj* _Val)
    {
        *(int*)((byte*)a + 36) = (int)fuu(_Val);
    }

    internal static unsafe std.arn* ForwardTag(std.arn* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.aqk* ForwardLayoutBinder(std.aqk* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Layout version: the offset-36 slot receives the result of fuw.
    /// </summary>
    internal static unsafe void ResetLayoutCallback(std.ari* a, std.aqk* _Val)
    {
        *(int*)((byte*)a + 36) = (int)fuw(_Val);
    }

    internal static unsafe std.aqm* ForwardRawFrameBinder(std.aqm* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Raw-frame version: the offset-36 slot receives the result of fuy.
    /// </summary>
    internal static unsafe void ResetRawFrameCallback(std.arh* a, std.aqm* _Val)
    {
        *(int*)((byte*)a + 36) = (int)fuy(_Val);
    }

    internal static unsafe std.aqo* ForwardNotifyBinder(std.aqo* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Notify version: the offset-36 slot receives the result of fva.
    /// </summary>
    internal static unsafe void ResetNotifyCallback(std.arg* a, std.aqo* _Val)
    {
        *(int*)((byte*)a + 36) = (int)fva(_Val);
    }

    internal static unsafe std.aqq* ForwardFlagBinder(std.aqq* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Flag version: the offset-36 slot receives the result of fvc.
    /// </summary>
    internal static unsafe void ResetFlagCallback(std.aos* a, std.aqq* _Val)
    {
        *(int*)((byte*)a + 36) = (int)fvc(_Val);
    }

    internal static unsafe std.ara* ForwardRendererBinder(std.ara* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Renderer version: the offset-36 slot receives the result of fve.
    /// </summary>
    internal static unsafe void ResetRendererCallback(std.arf* a, std.ara* _Val)
    {
        *(int*)((byte*)a + 36) = (int)fve(_Val);
    }

    internal static unsafe void DestroyByteRangeTagged(byte* __0, byte* __1, std.adk* __2, std.ee __3)
    {
    }

    /// <summary>
    /// Copies the bytes from _First up to _Last to _Dest with memmove, so overlapping ranges are
    /// allowed, and returns the address just past the last byte written. Copying 5 bytes to address
    /// D returns D + 5; an empty range copies nothing and returns _Dest.
    /// </summary>
    internal static unsafe byte* CopyBytes(byte* _First, byte* _Last, byte* _Dest, std.adk* _Al)
    {
        int num = (int)(_Last - _First);
        memmove(_Dest, _First, (uint)num);
        return _Dest + num;
    }

    /// <summary>
    /// Dereferences both arguments and subtracts the stored addresses as ints, which gives the byte
    /// count between the two positions.
    /// </summary>
    internal static unsafe int GetByteDistance(byte** _First, byte** _Last)
    {
        return *(int*)_Last - *(int*)_First;
    }

    /// <summary>
    /// Releases the subscriber handle at offset 12 of the 16-byte implementation object, then frees
    /// those 16 bytes only when _Dealloc is true; the handle goes first because it lives inside the
    /// memory being freed.
    /// </summary>
    internal static unsafe void DeleteRendererCallbackImpl(std.aro* a, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        FreeSubscriberHandle((msclr.aix*)((byte*)a + 12));
        if (_Dealloc)
        {
            delete(a, 16u);
        }
    }

    /// <summary>
    /// The bound target starts at offset 4, after the object's first word.
    /// </summary>
    internal static unsafe void* GetRendererCallbackTarget(std.aro* a)
    {
        return (byte*)a + 4;
    }

    /// <summary>
    /// Builds the copy with fuc from the binder at offset 4; _Where is not used.
    /// </summary>
    internal static unsafe std.arj* CopyRendererCallbackImpl(std.aro* a, void* _Where)
    {
        return (std.arj*)fuc((std.ara*)((byte*)a + 4));
    }

    /// <summary>
    /// Flag version: the handle at offset 12 is a renderer handle, whereas
    /// DeleteRendererCallbackImpl frees a subscriber handle.
    /// </summary>
    internal static unsafe void DeleteFlagCallbackImpl(std.arp* a, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
        if (_Dealloc)
        {
            delete(a, 16u);
        }
    }

    internal static unsafe void* GetFlagCallbackTarget(std.arp* a)
    {
        return (byte*)a + 4;
    }

    /// <summary>
    /// Uses fud on the offset-4 binder and ignores _Where.
    /// </summary>
    internal static unsafe std.aov* CopyFlagCallbackImpl(std.arp* a, void* _Where)
    {
        return (std.aov*)fud((std.aqq*)((byte*)a + 4));
    }

    /// <summary>
    /// Notify version of the release-then-optionally-free sequence, with the renderer handle at
    /// offset 12.
    /// </summary>
    internal static unsafe void DeleteNotifyCallbackImpl(std.arq* a, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
        if (_Dealloc)
        {
            delete(a, 16u);
        }
    }

    internal static unsafe void* GetNotifyCallbackTarget(std.arq* a)
    {
        return (byte*)a + 4;
    }

    internal static unsafe std.ark* CopyNotifyCallbackImpl(std.arq* a, void* _Where)
    {
        return (std.ark*)fue((std.aqo*)((byte*)a + 4));
    }

    /// <summary>
    /// Raw-frame version of the same sequence.
    /// </summary>
    internal static unsafe void DeleteRawFrameCallbackImpl(std.arr* a, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
        if (_Dealloc)
        {
            delete(a, 16u);
        }
    }

    internal static unsafe void* GetRawFrameCallbackTarget(std.arr* a)
    {
        return (byte*)a + 4;
    }

    internal static unsafe std.arl* CopyRawFrameCallbackImpl(std.arr* a, void* _Where)
    {
        return (std.arl*)fuf((std.aqm*)((byte*)a + 4));
    }

    /// <summary>
    /// Layout version of the same sequence.
    /// </summary>
    internal static unsafe void DeleteLayoutCallbackImpl(std.ars* a, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
        if (_Dealloc)
        {
            delete(a, 16u);
        }
    }

    internal static unsafe void* GetLayoutCallbackTarget(std.ars* a)
    {
        return (byte*)a + 4;
    }

    internal static unsafe std.arm* CopyLayoutCallbackImpl(std.ars* a, void* _Where)
    {
        return (std.arm*)fug((std.aqk*)((byte*)a + 4));
    }

    /// <summary>
    /// The plain implementation object is 12 bytes, so its renderer handle sits at offset 8 and 12
    /// bytes are freed.
    /// </summary>
    internal static unsafe void DeletePlainCallbackImpl(std.art* a, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 8));
        if (_Dealloc)
        {
            delete(a, 12u);
        }
    }

    internal static unsafe void* GetPlainCallbackTarget(std.art* a)
    {
        return (byte*)a + 4;
    }

    internal static unsafe std.aou* CopyPlainCallbackImpl(std.art* a, void* _Where)
    {
        return (std.aou*)fuh((std.aqj*)((byte*)a + 4));
    }

    /// <summary>
    /// Releases the subscriber handle, then frees the 16-byte object only when the low bit of A_0
    /// is set, and returns a in either case. A_0 of 1 or 3 frees the memory; A_0 of 0 or 2 only
    /// releases the handle.
    /// </summary>
    internal static unsafe void* DestructRendererCallbackImpl(std.aro* a, uint A_0)
    {
        FreeSubscriberHandle((msclr.aix*)((byte*)a + 12));
        if ((ulong)A_0 % 2uL != 0UL)
        {
            delete(a, 16u);
        }
        return a;
    }

    /// <summary>
    /// Same low-bit rule as DestructRendererCallbackImpl, but the slot at offset 12 holds a
    /// renderer handle.
    /// </summary>
    internal static unsafe void* DestructFlagCallbackImpl(std.arp* a, uint A_0)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
        if ((ulong)A_0 % 2uL != 0UL)
        {
            delete(a, 16u);
        }
        return a;
    }

    internal static unsafe void* DestructNotifyCallbackImpl(std.arq* a, uint A_0)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
        if ((ulong)A_0 % 2uL != 0UL)
        {
            delete(a, 16u);
        }
        return a;
    }

    internal static unsafe void* DestructRawFrameCallbackImpl(std.arr* a, uint A_0)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
        if ((ulong)A_0 % 2uL != 0UL)
        {
            delete(a, 16u);
        }
        return a;
    }

    internal static unsafe void* DestructLayoutCallbackImpl(std.ars* a, uint A_0)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
        if ((ulong)A_0 % 2uL != 0UL)
        {
            delete(a, 16u);
        }
        return a;
    }

    /// <summary>
    /// Same low-bit rule with the plain layout: handle at offset 8, and 12 bytes freed.
    /// </summary>
    internal static unsafe void* DestructPlainCallbackImpl(std.art* a, uint A_0)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 8));
        if ((ulong)A_0 % 2uL != 0UL)
        {
            delete(a, 12u);
        }
        return a;
    }

    /// <summary>
    /// Releases only the handle and keeps the object's memory, as Delete does when _Dealloc is
    /// false.
    /// </summary>
    internal static unsafe void DisposeRendererCallbackImpl(std.aro* a)
    {
        FreeSubscriberHandle((msclr.aix*)((byte*)a + 12));
    }

    internal static unsafe void DisposeFlagCallbackImpl(std.arp* a)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
    }

    internal static unsafe void DisposeNotifyCallbackImpl(std.arq* a)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
    }

    internal static unsafe void DisposeRawFrameCallbackImpl(std.arr* a)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
    }

    internal static unsafe void DisposeLayoutCallbackImpl(std.ars* a)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 12));
    }

    internal static unsafe void DisposePlainCallbackImpl(std.art* a)
    {
        FreeRendererHandle((msclr.aag*)((byte*)a + 8));
    }

    /// <summary>
    /// Gives the same result as CopyRendererCallbackImpl; A_0 and A_1 are not used.
    /// </summary>
    internal static unsafe std.arj* MoveRendererCallbackImpl(std.aro* a, void* A_0, std.ee A_1)
    {
        return (std.arj*)fuc((std.ara*)((byte*)a + 4));
    }

    internal static unsafe std.aov* MoveFlagCallbackImpl(std.arp* a, void* A_0, std.ee A_1)
    {
        return (std.aov*)fud((std.aqq*)((byte*)a + 4));
    }

    internal static unsafe std.ark* MoveNotifyCallbackImpl(std.arq* a, void* A_0, std.ee A_1)
    {
        return (std.ark*)fue((std.aqo*)((byte*)a + 4));
    }

    internal static unsafe std.arl* MoveRawFrameCallbackImpl(std.arr* a, void* A_0, std.ee A_1)
    {
        return (std.arl*)fuf((std.aqm*)((byte*)a + 4));
    }

    internal static unsafe std.arm* MoveLayoutCallbackImpl(std.ars* a, void* A_0, std.ee A_1)
    {
        return (std.arm*)fug((std.aqk*)((byte*)a + 4));
    }

    internal static unsafe std.aou* MovePlainCallbackImpl(std.art* a, void* A_0, std.ee A_1)
    {
        return (std.aou*)fuh((std.aqj*)((byte*)a + 4));
    }

    /// <summary>
    /// Returns true whatever the binder holds.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TestPlainBinder(std.aqj* _Arg)
    {
        return true;
    }

    internal static unsafe std.aqj* PassPlainBinder(std.aqj* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ResetPlainCallbackTagged(std.aor* a, std.aqj* _Val, std.ee __1)
    {
        *(int*)((byte*)a + 36) = (int)fuu(_Val);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TestLayoutBinder(std.aqk* _Arg)
    {
        return true;
    }

    /// <summary>
    /// Calls fxd with the layout binder at offset 4 and the rectangle argument.
    /// </summary>
    internal static unsafe void InvokeLayoutCallbackImpl(std.ars* a, V5LayoutRect_tag* _Arg)
    {
        fxd((std.aqk*)((byte*)a + 4), _Arg);
    }

    internal static unsafe std.aqk* PassLayoutBinder(std.aqk* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ResetLayoutCallbackTagged(std.ari* a, std.aqk* _Val, std.ee __1)
    {
        *(int*)((byte*)a + 36) = (int)fuw(_Val);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TestRawFrameBinder(std.aqm* _Arg)
    {
        return true;
    }

    /// <summary>
    /// Calls fxe with the raw-frame binder at offset 4 and the frame argument.
    /// </summary>
    internal static unsafe void InvokeRawFrameCallbackImpl(std.arr* a, VideoRawFrame_tag* _Arg)
    {
        fxe((std.aqm*)((byte*)a + 4), _Arg);
    }

    internal static unsafe std.aqm* PassRawFrameBinder(std.aqm* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ResetRawFrameCallbackTagged(std.arh* a, std.aqm* _Val, std.ee __1)
    {
        *(int*)((byte*)a + 36) = (int)fuy(_Val);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TestNotifyBinder(std.aqo* _Arg)
    {
        return true;
    }

    /// <summary>
    /// Calls fxf with the notify binder at offset 4.
    /// </summary>
    internal static unsafe void InvokeNotifyCallbackImpl(std.arq* a, std.bx* _Arg)
    {
        fxf((std.aqo*)((byte*)a + 4), _Arg);
    }

    internal static unsafe std.aqo* PassNotifyBinder(std.aqo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ResetNotifyCallbackTagged(std.arg* a, std.aqo* _Val, std.ee __1)
    {
        *(int*)((byte*)a + 36) = (int)fva(_Val);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TestFlagBinder(std.aqq* _Arg)
    {
        return true;
    }

    /// <summary>
    /// Calls fxg with the flag binder at offset 4 and the bool pointer.
    /// </summary>
    internal static unsafe void InvokeFlagCallbackImpl(std.arp* a, bool* _Arg)
    {
        fxg((std.aqq*)((byte*)a + 4), _Arg);
    }

    internal static unsafe std.aqq* PassFlagBinder(std.aqq* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ResetFlagCallbackTagged(std.aos* a, std.aqq* _Val, std.ee __1)
    {
        *(int*)((byte*)a + 36) = (int)fvc(_Val);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TestRendererBinder(std.ara* _Arg)
    {
        return true;
    }

    /// <summary>
    /// Calls fxh with the renderer binder at offset 4 and the two-word holder.
    /// </summary>
    internal static unsafe void InvokeRendererCallbackImpl(std.aro* a, boost.aae* _Arg)
    {
        fxh((std.ara*)((byte*)a + 4), _Arg);
    }

    internal static unsafe std.ara* PassRendererBinder(std.ara* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ResetRendererCallbackTagged(std.arf* a, std.ara* _Val, std.ee __1)
    {
        *(int*)((byte*)a + 36) = (int)fve(_Val);
    }

    /// <summary>
    /// Duplicates the subscriber handle into offset 4 of the pair; the first word and __2 are not
    /// touched.
    /// </summary>
    internal static unsafe std.ard* InitSubscriberBinderPair(std.ard* a, msclr.aix* _This_arg, std.arn* __2)
    {
        CopySubscriberHandle((msclr.aix*)((byte*)a + 4), _This_arg);
        return a;
    }

    /// <summary>
    /// Renderer version: duplicates the handle into offset 4 and leaves the first word as it is.
    /// </summary>
    internal static unsafe std.aqx* InitRendererBinderPair(std.aqx* a, msclr.aag* _This_arg, std.arn* __2)
    {
        CopyRendererHandle((msclr.aag*)((byte*)a + 4), _This_arg);
        return a;
    }

    /// <summary>
    /// Here the handle sits at offset 0 of the holder.
    /// </summary>
    internal static unsafe std.aqw* InitRendererBinderHandle(std.aqw* a, msclr.aag* _This_arg)
    {
        CopyRendererHandle((msclr.aag*)a, _This_arg);
        return a;
    }

    internal static unsafe byte* GetRawBytePointer(byte* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Same as GetByteDistance; the iterator tag does not affect the result.
    /// </summary>
    internal static unsafe int GetByteDistanceTagged(byte** _First, byte** _Last, std.random_access_iterator_tag __2)
    {
        return *(int*)_Last - *(int*)_First;
    }

    internal static unsafe byte* UnwrapBytePointer(byte* _Src, int __1)
    {
        return _Src;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetTrivialIteratorTag(std._Really_trivial_ptr_iterator_tag* a, byte** _First, byte** _Last)
    {
        return a;
    }

    /// <summary>
    /// Same memmove copy as CopyBytes; the allocator and tag arguments are not used.
    /// </summary>
    internal static unsafe byte* CopyBytesTagged(byte* _First, byte* _Last, byte* _Dest, std.adk* __3, std._Really_trivial_ptr_iterator_tag __4, std.ee __5)
    {
        int num = (int)(_Last - _First);
        memmove(_Dest, _First, (uint)num);
        return _Dest + num;
    }

    /// <summary>
    /// Writes the unwrapped pointer back into the iterator slot.
    /// </summary>
    internal static unsafe void SeekBytePointer(byte** _It, byte* _UIt)
    {
        *_It = _UIt;
    }

    internal static unsafe std.ara* MoveRendererBinder(std.ara* _Val)
    {
        return _Val;
    }

    internal static unsafe std.aqq* MoveFlagBinder(std.aqq* _Val)
    {
        return _Val;
    }

    internal static unsafe std.aqo* MoveNotifyBinder(std.aqo* _Val)
    {
        return _Val;
    }

    internal static unsafe std.aqm* MoveRawFrameBinder(std.aqm* _Val)
    {
        return _Val;
    }

    internal static unsafe std.aqk* MoveLayoutBinder(std.aqk* _Val)
    {
        return _Val;
    }

    internal static unsafe std.aqj* MovePlainBinder(std.aqj* _Val)
    {
        return _Val;
    }

    internal static unsafe std.arj* PassRendererCallbackBase(std.arj* a)
    {
        return a;
    }

    internal static unsafe std.ark* PassNotifyCallbackBase(std.ark* a)
    {
        return a;
    }

    internal static unsafe std.arl* PassRawFrameCallbackBase(std.arl* a)
    {
        return a;
    }

    internal static unsafe std.arm* PassLayoutCallbackBase(std.arm* a)
    {
        return a;
    }

    /// <summary>
    /// Copies the first word as a plain value, then gives the copy its own renderer handle at
    /// offset 4, so destroying either binder frees only that binder's own handle.
    /// </summary>
    internal static unsafe std.aqj* CopyPlainBinder(std.aqj* a, std.aqj* r)
    {
        *(int*)a = *(int*)r;
        CopyRendererHandle((msclr.aag*)((byte*)a + 4), (msclr.aag*)((byte*)r + 4));
        return a;
    }

    /// <summary>
    /// Same two-step copy, applied to the member binder layout.
    /// </summary>
    internal static unsafe std.aqr* CopyRendererMemberBinder(std.aqr* a, std.aqr* r)
    {
        *(int*)a = *(int*)r;
        CopyRendererHandle((msclr.aag*)((byte*)a + 4), (msclr.aag*)((byte*)r + 4));
        return a;
    }

    /// <summary>
    /// Duplicates the handle at offset 0 of r into a.
    /// </summary>
    internal static unsafe std.aqw* CopyRendererHandleHolder(std.aqw* a, std.aqw* r)
    {
        CopyRendererHandle((msclr.aag*)a, (msclr.aag*)r);
        return a;
    }

    /// <summary>
    /// Subscriber version: duplicates the handle at offset 0.
    /// </summary>
    internal static unsafe std.are* CopySubscriberHandleHolder(std.are* a, std.are* r)
    {
        CopySubscriberHandle((msclr.aix*)a, (msclr.aix*)r);
        return a;
    }

    internal static unsafe std.aqy* CopyRendererHandleElement(std.aqy* a, std.aqy* r)
    {
        CopyRendererHandle((msclr.aag*)a, (msclr.aag*)r);
        return a;
    }

    /// <summary>
    /// Returns the rectangle pointer as is.
    /// </summary>
    internal static unsafe V5LayoutRect_tag* ForwardLayoutRect(V5LayoutRect_tag* _Arg)
    {
        return _Arg;
    }
}
