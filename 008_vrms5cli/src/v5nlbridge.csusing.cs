/*
 * Bridges native event-sink objects to managed listener interfaces, and supplies helpers that read
 * and write the native string and vector layouts those callbacks use. Each sink keeps a 32-bit
 * slot at offset 4 holding a GCHandle to a managed listener. The chat and conference sinks also
 * use a slot at offset 8 holding a handle to a CliObjectBuilder, which turns native records into
 * managed objects. A callback reads the listener slot and does nothing when the handle's target is
 * null; otherwise it converts its arguments and calls the matching listener method. Handle slots
 * follow a fixed order: Create allocates the handle, Assign only swaps its target, and Destroy
 * frees it and zeroes the slot, so reads are valid only between Create and Destroy.
 */
using std;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows;
using System.Runtime.InteropServices;
using libv5liteWrapper;

using msclr;
internal unsafe partial class Module1
{
    /// <summary>
    /// Native memmove; every copy helper below goes through it, so overlapping source and
    /// destination ranges are handled correctly, which a forward byte loop would not guarantee.
    /// </summary>
    [DllImport("*", EntryPoint = "memmove", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void* memmove(void* Block0, void* Block1, uint Size);
    /// <summary>
    /// Native comparer for the data blocks inside type_info objects; TypeInfoEquals counts a return
    /// of zero as equal.
    /// </summary>
    [DllImport("*", EntryPoint = "__std_type_info_compare", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __std_type_info_compare(__std_type_info_data* Block0, __std_type_info_data* Block1);

    /// <summary>
    /// Stores the listener as the target of the handle already in the slot at offset 4. No handle
    /// is allocated here, so GcRootVoiceCreate must have filled that slot first.
    /// </summary>
    internal static void VoiceTranslationSetEventSinkCli(VM5VoiceTranslationEventSink* This, IVM5VoiceTranslationEventSinkCli vM5VoiceTranslationEventSinkCli)
    {
        GcRootVoiceAssign((msclr.GcRootVoiceTranslationEventSink*)((int)This + 4), vM5VoiceTranslationEventSinkCli);
    }
    /// <summary>
    /// Detaches the listener by setting the handle's target to null rather than freeing the handle.
    /// The slot stays usable for a later set, and callbacks that check for null simply stop
    /// forwarding.
    /// </summary>
    internal static void VoiceTranslationResetEventSinkCli(VM5VoiceTranslationEventSink* This)
    {
        GcRootVoiceAssign((msclr.GcRootVoiceTranslationEventSink*)((int)This + 4), null);
    }

    /// <summary>
    /// Turns the int stored in the slot back into a GCHandle and returns its target cast to
    /// CliObjectBuilder. A null target comes back as null, and a target of another type makes the
    /// cast throw InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static CliObjectBuilder GcRootBuilderArrow(msclr.GcRootCliObjectBuilder* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        return (CliObjectBuilder)gCHandle.Target;
    }
    /// <summary>
    /// Reads the target exactly as GcRootBuilderArrow does, returning null while the handle holds
    /// no builder.
    /// </summary>
    [SecuritySafeCritical]
    internal static CliObjectBuilder GcRootBuilderGet(msclr.GcRootCliObjectBuilder* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        return (CliObjectBuilder)gCHandle.Target;
    }
    /// <summary>
    /// Replaces the handle's target in place and returns the same slot so calls can chain. The slot
    /// must hold a live handle: once Destroy has zeroed it, turning the zero back into a GCHandle
    /// throws InvalidOperationException.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static msclr.GcRootCliObjectBuilder* GcRootBuilderAssign(msclr.GcRootCliObjectBuilder* This, CliObjectBuilder t)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        gCHandle.Target = t;
        return This;
    }
    /// <summary>
    /// Frees the handle, so native memory no longer keeps the builder reachable, then writes 0 into
    /// the slot. After this, Get, Arrow, Assign or a second Destroy on the slot fail when the zero
    /// is converted back into a handle.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static void GcRootBuilderDestroy(msclr.GcRootCliObjectBuilder* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        gCHandle.Free();
        *(int*)This = 0;
    }
    /// <summary>
    /// Allocates a normal handle with a null target and stores its value as an int in the slot; the
    /// builder is attached later through GcRootBuilderAssign. Until then GcRootBuilderGet returns
    /// null, so the create must come before any read.
    /// </summary>
    [SecuritySafeCritical, DebuggerStepThrough]
    internal static msclr.GcRootCliObjectBuilder* GcRootBuilderCreate(msclr.GcRootCliObjectBuilder* This)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)This = (int)value.ToPointer();
        return This;
    }

    /// <summary>
    /// Returns the voice listener held by the slot's handle, or null when it has been reset.
    /// </summary>
    [SecuritySafeCritical]
    internal static IVM5VoiceTranslationEventSinkCli GcRootVoiceArrow(msclr.GcRootVoiceTranslationEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        return (IVM5VoiceTranslationEventSinkCli)gCHandle.Target;
    }
    /// <summary>
    /// Same lookup as GcRootVoiceArrow: the stored int becomes a GCHandle whose target is cast to
    /// the voice listener interface.
    /// </summary>
    [SecuritySafeCritical]
    internal static IVM5VoiceTranslationEventSinkCli GcRootVoiceGet(msclr.GcRootVoiceTranslationEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        return (IVM5VoiceTranslationEventSinkCli)gCHandle.Target;
    }
    /// <summary>
    /// Swaps the listener in the existing handle; the slot must still hold the handle written by
    /// GcRootVoiceCreate.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static msclr.GcRootVoiceTranslationEventSink* GcRootVoiceAssign(msclr.GcRootVoiceTranslationEventSink* This, IVM5VoiceTranslationEventSinkCli t)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        gCHandle.Target = t;
        return This;
    }
    /// <summary>
    /// Releases the listener handle and zeroes the slot; nothing may read this slot afterwards
    /// until it is created again.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static void GcRootVoiceDestroy(msclr.GcRootVoiceTranslationEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        gCHandle.Free();
        *(int*)This = 0;
    }
    /// <summary>
    /// Unlike the builder slot, the listener handle is allocated holding its first target t
    /// directly. t may be null and can later be replaced through GcRootVoiceAssign.
    /// </summary>
    internal static msclr.GcRootVoiceTranslationEventSink* GcRootVoiceCreate(msclr.GcRootVoiceTranslationEventSink* This, IVM5VoiceTranslationEventSinkCli t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(int*)This = (int)value.ToPointer();
        return This;
    }
    /// <summary>
    /// Counts the bytes before the terminating zero. Example: for "abc" the pointer stops on the
    /// zero after 'c', three bytes past the start, so 3 is returned.
    /// </summary>
    internal static uint CharTraitsLength(sbyte* _First)
    {
        // The loop below steps forward before it tests, so an empty string has to return here;
        // otherwise the scan would begin past its own terminator.
        if (*_First == 0)
        {
            return 0u;
        }
        sbyte* ptr = _First;
        do
        {
            ++ptr;
        }
        while (*ptr != 0);
        return (uint)(ptr - _First);
    }
    /// <summary>
    /// Moves exactly _Count bytes, with overlap allowed, and returns the destination that memmove
    /// gives back; no terminator is written.
    /// </summary>
    internal static sbyte* CharTraitsMove(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        return (sbyte*)(void*)memmove(_First1, _First2, _Count);
    }
    /// <summary>
    /// Reads the first-element pointer from offset 0 and adds two bytes per wide character.
    /// Example: _Pos 3 yields the start address plus 6. The caller must keep _Pos inside the
    /// vector, because the offset is applied without checking the last pointer.
    /// </summary>
    internal static char* WCharVectorAt(std.WCharVector* This, uint _Pos)
    {
        return (char*)((int)(_Pos * 2u) + *(int*)This);
    }
    internal static char* WCharVectorData(std.WCharVector* This)
    {
        // The first word of the vector is its first-element pointer; it is zero for a vector made
        // by WCharVectorBuy with capacity 0.
        return (char*)*(int*)This;
    }
    internal static void WCharVectorDestroy(std.WCharVector* This)
    {
        dth(This);
    }
    /// <summary>
    /// One byte per element, so the position is added straight to the first-element pointer read
    /// from offset 0.
    /// </summary>
    internal static sbyte* CharVectorAt(std.CharVector* This, uint _Pos)
    {
        return (sbyte*)(*(int*)This + (int)_Pos);
    }
    /// <summary>
    /// Size in bytes is the last pointer at offset 4 minus the first pointer at offset 0, which
    /// equals the element count for one-byte chars. A vector from CharVectorCreate, with both words
    /// zero, reports 0.
    /// </summary>
    internal static uint CharVectorSize(std.CharVector* This)
    {
        return (uint)(*(int*)((int)This + 4) - *(int*)This);
    }
    internal static sbyte* CharVectorData(std.CharVector* This)
    {
        return (sbyte*)*(int*)This;
    }
    /// <summary>
    /// Stores the address of the vector object itself in the iterator's first word, not the address
    /// of any element.
    /// </summary>
    internal static std.CharVectorConstIterator* CharVectorConstIteratorCreate(std.CharVectorConstIterator* This, std.CharVector* _This)
    {
        *(int*)This = (int)_This;
        return This;
    }
    internal static void CharVectorDestroy(std.CharVector* This)
    {
        dtk(This);
    }
    /// <summary>
    /// Zeroes the first, last and end pointers, giving an empty vector with no storage; size and
    /// capacity both work out to 0 from this state.
    /// </summary>
    internal static std.CharVector* CharVectorCreate(std.CharVector* This)
    {
        *(int*)This = 0;
        *(int*)((int)This + 4) = 0;
        *(int*)((int)This + 8) = 0;
        return This;
    }
    /// <summary>
    /// Picks between the inline buffer and the heap pointer by the capacity word at offset 20.
    /// Below 16 the characters sit in the first 16 bytes of the object; otherwise the first word
    /// points to them. Example: capacity 15, as set by CharStringTidyInit, returns the object's own
    /// address, while capacity 31 returns the stored pointer.
    /// </summary>
    internal static sbyte* CharStringCStr(std.CharString* This)
    {
        sbyte* result = (sbyte*)This;
        uint num = (uint)*(int*)((int)This + 20);
        if (16u > num)
        {
            return result;
        }
        return (sbyte*)*(int*)This;
    }
    /// <summary>
    /// Copies another string's contents into this one, and skips all work when both pointers name
    /// the same object. The source characters are found by the same capacity-16 rule as
    /// CharStringCStr. The length comes from the size word at offset 16 rather than from a scan for
    /// a terminator.
    /// </summary>
    internal static std.CharString* CharStringAssign(std.CharString* This, std.CharString* _Right)
    {
        if (This != _Right)
        {
            sbyte* ptr3 = (sbyte*)_Right;
            uint num = (uint)*(int*)((int)_Right + 20);
            if (16u <= num)
            {
                ptr3 = (sbyte*)*(int*)_Right;
            }
            dtp(This, ptr3, (uint)*(int*)((int)_Right + 16));
        }
        return This;
    }
    /// <summary>
    /// Gives the address of the last-element word at offset 4, so callers can read or overwrite it
    /// in place.
    /// </summary>
    internal static sbyte** CharStorageLast(std.CharVectorStorage* This)
    {
        return (sbyte**)((int)This + 4);
    }
    /// <summary>
    /// The first-element word sits at offset 0, so the storage address itself is the slot.
    /// </summary>
    internal static sbyte** CharStorageFirst(std.CharVectorStorage* This)
    {
        return (sbyte**)This;
    }
    internal static sbyte** CharStorageFirstConst(std.CharVectorStorage* This)
    {
        return (sbyte**)This;
    }
    /// <summary>
    /// Empty storage: first, last and end all zero, the same state CharVectorCreate produces.
    /// </summary>
    internal static std.CharVectorStorage* CharStorageCreate(std.CharVectorStorage* This)
    {
        *(int*)This = 0;
        *(int*)((int)This + 4) = 0;
        *(int*)((int)This + 8) = 0;
        return This;
    }
    /// <summary>
    /// Wide storage uses the same three-word layout as the byte storage, with last at offset 4.
    /// </summary>
    internal static char** WCharStorageLast(std.WCharVectorStorage* This)
    {
        return (char**)((int)This + 4);
    }
    internal static char** WCharStorageFirst(std.WCharVectorStorage* This)
    {
        return (char**)This;
    }
    /// <summary>
    /// Sets up room for _Newcapacity wide characters and leaves size 0: first and last point to the
    /// new block, and end is _Newcapacity*2 bytes further on. The three words are zeroed first so
    /// that the zero-capacity return leaves a valid empty vector. Example: capacity 10 puts end 20
    /// bytes past first, and WCharVectorCapacity then reports 10.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool WCharVectorBuy(std.WCharVector* This, uint _Newcapacity)
    {
        *(int*)This = 0;
        *(int*)((int)This + 4) = 0;
        *(int*)((int)This + 8) = 0;
        if (_Newcapacity == 0)
        {
            return false;
        }
        // This bound matches the limit returned by WCharVectorMaxSize.
        if (_Newcapacity > 2147483647u)
        {
            dua();
        }
        // The vector's own address is passed as the allocator, as WCharStorageAllocator and
        // WCharPairAllocator do by casting the object's start.
        char* ptr = cxu((std.WCharAllocator*)This, _Newcapacity);
        *(int*)This = (int)ptr;
        *(int*)((int)This + 4) = (int)ptr;
        *(int*)((int)This + 8) = (int)(_Newcapacity * 2) + (int)ptr;
        return true;
    }
    internal static void CharVectorAllocInit(std.CharVectorAllocBase* This, std.CharAllocator* _Al)
    {
    }
    /// <summary>
    /// Puts the string in its empty inline state: size 0, capacity 15 so CharStringCStr picks the
    /// inline buffer, and a zero first byte as terminator. The fields are written without looking
    /// at their previous values.
    /// </summary>
    internal static void CharStringTidyInit(std.CharString* This)
    {
        *(int*)((int)This + 16) = 0;
        *(int*)((int)This + 20) = 15;
        *(sbyte*)This = 0;
    }
    /// <summary>
    /// Measures _Ptr with the same forward scan as CharTraitsLength, then hands on the pointer and
    /// that byte count. An empty input gives a count of 0.
    /// </summary>
    internal static std.CharString* CharStringAssignCStr(std.CharString* This, sbyte* _Ptr)
    {
        sbyte* ptr = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                ++ptr;
            }
            while (*ptr != 0);
        }
        int count = (int)(ptr - _Ptr);
        return dtp(This, _Ptr, (uint)count);
    }
    /// <summary>
    /// End-of-capacity word at offset 8; capacity is this value minus the first word.
    /// </summary>
    internal static sbyte** CharStorageEnd(std.CharVectorStorage* This)
    {
        return (sbyte**)((int)This + 8);
    }
    internal static sbyte** CharStorageLastConst(std.CharVectorStorage* This)
    {
        return (sbyte**)((int)This + 4);
    }
    /// <summary>
    /// The value, allocator and pair views all share the object's start address, so these accessors
    /// apply no offset.
    /// </summary>
    internal static std.CharVectorValue* CharStorageValue(std.CharVectorStorage* This)
    {
        return (std.CharVectorValue*)This;
    }
    internal static std.CharVectorValue* CharStorageValueConst(std.CharVectorStorage* This)
    {
        return (std.CharVectorValue*)This;
    }
    internal static std.CharAllocator* CharStorageAllocator(std.CharVectorStorage* This)
    {
        return (std.CharAllocator*)This;
    }
    internal static void CharStorageDestroy(std.CharVectorStorage* This)
    {
    }
    /// <summary>
    /// End-of-capacity word of the wide storage, also at offset 8.
    /// </summary>
    internal static char** WCharStorageEnd(std.WCharVectorStorage* This)
    {
        return (char**)((int)This + 8);
    }
    internal static std.WCharVectorValue* WCharStorageValue(std.WCharVectorStorage* This)
    {
        return (std.WCharVectorValue*)This;
    }
    internal static std.WCharAllocator* WCharStorageAllocator(std.WCharVectorStorage* This)
    {
        return (std.WCharAllocator*)This;
    }
    internal static void WCharStorageDestroy(std.WCharVectorStorage* This)
    {
    }
    internal static void WCharVectorDestroyRange(std.WCharVector* This, char* _First, char* _Last)
    {

    }
    /// <summary>
    /// Byte span from first to end, halved because each wide character takes two bytes. Example: a
    /// 20-byte block gives 10.
    /// </summary>
    internal static uint WCharVectorCapacity(std.WCharVector* This)
    {
        return ((uint)(*(int*)((int)This + 8)) - (uint)(*(int*)This)) / 2u;
    }
    /// <summary>
    /// Fixed limit of 2147483647 elements, the same bound WCharVectorBuy tests before it allocates.
    /// </summary>
    internal static uint WCharVectorMaxSize(std.WCharVector* This)
    {
        return 2147483647u;
    }
    internal static void CharVectorDestroyRange(std.CharVector* This, sbyte* _First, sbyte* _Last)
    {

    }
    /// <summary>
    /// One-byte elements, so the byte span from first to end is already the element capacity.
    /// </summary>
    internal static uint CharVectorCapacity(std.CharVector* This)
    {
        return (uint)(*(int*)((int)This + 8)) - (uint)(*(int*)This);
    }
    /// <summary>
    /// Same inline-or-heap choice as CharStringCStr, keyed on the capacity word at offset 20 with
    /// the threshold 16.
    /// </summary>
    internal static sbyte* CharStringBaseCStr(std.CharStringBase* This)
    {
        sbyte* result = (sbyte*)This;
        uint num = (uint)*(int*)((int)This + 20);
        if (16u > num)
        {
            return result;
        }
        return (sbyte*)*(int*)This;
    }
    internal static std.CharVectorValue* CharPairValue(std.CharVectorPair* This)
    {
        return (std.CharVectorValue*)This;
    }
    internal static std.CharVectorValue* CharPairValueConst(std.CharVectorPair* This)
    {
        return (std.CharVectorValue*)This;
    }
    internal static std.CharAllocator* CharPairAllocator(std.CharVectorPair* This)
    {
        return (std.CharAllocator*)This;
    }
    internal static sbyte** CharStorageEndConst(std.CharVectorStorage* This)
    {
        return (sbyte**)((int)This + 8);
    }
    internal static std.WCharVectorValue* WCharPairValue(std.WCharVectorPair* This)
    {
        return (std.WCharVectorValue*)This;
    }
    internal static std.WCharAllocator* WCharPairAllocator(std.WCharVectorPair* This)
    {
        return (std.WCharAllocator*)This;
    }
    internal static char** WCharStorageEndConst(std.WCharVectorStorage* This)
    {
        return (char**)((int)This + 8);
    }
    internal static char** WCharStorageFirstConst(std.WCharVectorStorage* This)
    {
        return (char**)This;
    }
    internal static std.WCharAllocator* WCharStorageAllocatorConst(std.WCharVectorStorage* This)
    {
        return (std.WCharAllocator*)This;
    }
    internal static std.WCharAllocator* WCharPairAllocatorConst(std.WCharVectorPair* This)
    {
        return (std.WCharAllocator*)This;
    }
    internal static std.WCharVectorValue* WCharStorageValueConst(std.WCharVectorStorage* This)
    {
        return (std.WCharVectorValue*)This;
    }
    internal static std.WCharVectorValue* WCharPairValueConst(std.WCharVectorPair* This)
    {
        return (std.WCharVectorValue*)This;
    }
    /// <summary>
    /// Identity passthrough; the pointer is returned unchanged.
    /// </summary>
    internal static std.CharString* ForwardCharString(std.CharString* _Arg)
    {
        return _Arg;
    }
    internal static char* ForwardWCharPointer(char* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Leaves all three pointer words zero; the allocator argument is not read.
    /// </summary>
    internal static std.WCharVectorStorage* WCharStorageCreate(std.WCharVectorStorage* This, std.WCharAllocator* _Al)
    {
        *(int*)This = 0;
        *(int*)((int)This + 4) = 0;
        *(int*)((int)This + 8) = 0;
        return This;
    }
    internal static sbyte* ForwardCharPointer(sbyte* _Ptr)
    {
        return _Ptr;
    }
    internal static std.CharString* MoveCharString(std.CharString* _Val)
    {
        return _Val;
    }
    internal static std.CharAllocator* ForwardCharAllocator(std.CharAllocator* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Zeroes the three words of the pair, which start at its first byte.
    /// </summary>
    internal static std.CharVectorPair* CharPairCreate(std.CharVectorPair* This, std._Zero_then_variadic_args_t __formal)
    {
        *(int*)This = 0;
        *(int*)((int)This + 4) = 0;
        *(int*)((int)This + 8) = 0;
        return This;
    }
    internal static void PropagateCharAllocator(std.CharAllocator* _Left, std.CharAllocator* _Right)
    {
    }
    internal static std.CharStringBase* ForwardCharStringBase(std.CharStringBase* _Val)
    {
        return _Val;
    }
    internal static void DestroyWCharRange(char* _First, char* _Last, std.WCharAllocator* _Al)
    {

    }
    internal static void DestroyCharRange(sbyte* _First, sbyte* _Last, std.CharAllocator* _Al)
    {

    }
    /// <summary>
    /// Empty value block with first, last and end all zero.
    /// </summary>
    internal static std.CharVectorValue* CharVectorValueCreate(std.CharVectorValue* This)
    {
        *(int*)This = 0;
        *(int*)((int)This + 4) = 0;
        *(int*)((int)This + 8) = 0;
        return This;
    }
    internal static void CharVectorOrphanRange(std.CharVector* This, sbyte* __formal, sbyte* __formal2)
    {

    }
    /// <summary>
    /// Proposes a new capacity of the current capacity plus half of it, and never less than
    /// _Newsize. Example: capacity 10 gives 15, so a request of 12 returns 15, while a request of
    /// 20 returns 20. If adding the half would pass 2147483647, the requested size is returned as
    /// it stands.
    /// </summary>
    internal static uint CharVectorCalculateGrowth(std.CharVector* This, uint _Newsize)
    {
        uint num = (uint)(*(int*)((int)This + 8)) - (uint)(*(int*)This);
        uint num2 = num >> 1;
        if (num > 2147483647u - num2)
        {
            return _Newsize;
        }
        uint num3 = num2 + num;
        if (num3 < _Newsize)
        {
            return _Newsize;
        }
        return num3;
    }
    /// <summary>
    /// The vector's address stands as the allocator; UninitializedMoveChars never reads that
    /// argument.
    /// </summary>
    internal static void CharVectorMoveRange(std.CharVector* This, sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        UninitializedMoveChars(_First, _Last, _Dest, (std.CharAllocator*)This);
    }
    /// <summary>
    /// Same 2147483647 ceiling that CharVectorCalculateGrowth uses in its overflow test.
    /// </summary>
    internal static uint CharVectorMaxSizeLimit(std.CharVector* This)
    {
        return 2147483647u;
    }
    internal static std.CharAllocator* CharAllocatorSelf(std.CharAllocator* This)
    {
        return This;
    }
    internal static std.CharAllocator* CharStorageAllocatorConst(std.CharVectorStorage* This)
    {
        return (std.CharAllocator*)This;
    }
    /// <summary>
    /// Same byte move as CharVectorMoveRange; the TrueType tag only selects this overload.
    /// </summary>
    internal static void CharVectorMoveRangeTagged(std.CharVector* This, sbyte* _First, sbyte* _Last, sbyte* _Dest, std.TrueType __formal)
    {
        UninitializedMoveChars(_First, _Last, _Dest, (std.CharAllocator*)This);
    }
    internal static std.CharAllocator* CharPairAllocatorConst(std.CharVectorPair* This)
    {
        return (std.CharAllocator*)This;
    }
    internal static std.WCharAllocator* ForwardWCharAllocator(std.WCharAllocator* _Arg)
    {
        return _Arg;
    }
    internal static std.WCharVectorPair* WCharPairCreate(std.WCharVectorPair* This, std._One_then_variadic_args_t __formal, std.WCharAllocator* _Val1)
    {
        *(int*)This = 0;
        *(int*)((int)This + 4) = 0;
        *(int*)((int)This + 8) = 0;
        return This;
    }
    internal static void PropagateCharAllocator(std.CharAllocator* __formal, std.CharAllocator* __formal2, std.PropagateTag __formal3)
    {
    }
    internal static void DestroyWCharRangeTagged(char* __formal, char* __formal2, std.WCharAllocator* __formal3, std.TrueType __formal4)
    {

    }
    internal static void DestroyCharRangeTagged(sbyte* __formal, sbyte* __formal2, std.CharAllocator* __formal3, std.TrueType __formal4)
    {

    }
    /// <summary>
    /// Copies the bytes from _First up to _Last to _Dest with memmove and returns the address just
    /// past the written range. Example: 5 bytes copied to address 0x2000 return 0x2005. _Last must
    /// not be below _First, because the unsigned difference would wrap to a huge count.
    /// </summary>
    internal static sbyte* UninitializedMoveChars(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.CharAllocator* _Al)
    {
        uint num = (uint)_Last - (uint)_First;
        memmove(_Dest, _First, num);
        return (sbyte*)(num + (uint)_Dest);
    }
    /// <summary>
    /// Takes the addresses of two pointer variables and subtracts the values stored in them. The
    /// result is a byte distance, which equals the element count for one-byte chars.
    /// </summary>
    internal static int PointerDistance(sbyte** _First, sbyte** _Last)
    {
        return (*(int*)_Last - *(int*)_First);
    }
    internal static std.WCharVectorValue* WCharVectorValueCreate(std.WCharVectorValue* This)
    {
        *(int*)This = 0;
        *(int*)((int)This + 4) = 0;
        *(int*)((int)This + 8) = 0;
        return This;
    }
    internal static sbyte* UnfancyCharPointer(sbyte* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Same subtraction as PointerDistance; the iterator tag only selects this overload.
    /// </summary>
    internal static int PointerDistanceTagged(sbyte** _First, sbyte** _Last, std.random_access_iterator_tag __formal)
    {
        return (*(int*)_Last - *(int*)_First);
    }
    internal static sbyte* RewrapCharPointer(sbyte* _Src, int __formal)
    {
        return _Src;
    }
    internal static std._Really_trivial_ptr_iterator_tag* TrivialPtrIteratorTagCreate(std._Really_trivial_ptr_iterator_tag* This, sbyte** __formal, sbyte** __formal2)
    {
        return This;
    }
    /// <summary>
    /// Same memmove-based copy as UninitializedMoveChars, returning the end of the written range;
    /// the tag arguments are ignored.
    /// </summary>
    internal static sbyte* UninitializedMoveCharsTagged(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.CharAllocator* __formal, std._Really_trivial_ptr_iterator_tag __formal2, std.TrueType __formal3)
    {
        uint num = (uint)_Last - (uint)_First;
        memmove(_Dest, _First, num);
        return (sbyte*)(num + (uint)_Dest);
    }
    /// <summary>
    /// Writes the raw position back into the iterator's pointer word, so the iterator then refers
    /// to _UIt.
    /// </summary>
    internal static void SeekCharPointer(sbyte** _It, sbyte* _UIt)
    {
        *(int*)_It = (int)_UIt;
    }
    /// <summary>
    /// Copy returning the end of the destination range. Example: copying 8 bytes returns _Dest plus
    /// 8.
    /// </summary>
    internal static sbyte* CopyCharsMemmove(sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        uint num = (uint)_Last - (uint)_First;
        memmove(_Dest, _First, num);
        return (sbyte*)(num + (uint)_Dest);
    }
    /// <summary>
    /// Forwards a microphone energy reading. The listener in the slot at offset 4 is checked first,
    /// so the device id is never converted while no listener is set. The id's bytes are found by
    /// the capacity-16 rule of CharStringCStr and turned into a managed string by
    /// Utf8UnicodeConverter.ToUnicode, and the energy value is passed through unchanged.
    /// </summary>
    internal static void AudioSinkOnSelfMicrophoneAudioEnergyUpdated(V5AudioEventSink* This, std.CharString* deviceId, int audioEnergy)
    {
        IV5AudioEventSinkCli iV5AudioEventSinkCli = GcRootAudioGet((msclr.GcRootAudioEventSink*)((int)This + 4));
        if (iV5AudioEventSinkCli != null)
        {
            string text = Utf8UnicodeConverter.ToUnicode(CharStringCStr(deviceId));
            GcRootAudioArrow((msclr.GcRootAudioEventSink*)((int)This + 4)).OnSelfMicrophoneAudioEnergyUpdated(text, audioEnergy);
        }
    }
    /// <summary>
    /// Points the existing audio handle at the new listener; GcRootAudioCreate must already have
    /// filled the slot.
    /// </summary>
    internal static void AudioSinkSetEventSinkCli(V5AudioEventSink* This, IV5AudioEventSinkCli iV5AudioEventSinkCli)
    {
        GcRootAudioAssign((msclr.GcRootAudioEventSink*)((int)This + 4), iV5AudioEventSinkCli);
    }
    /// <summary>
    /// Nulls the target instead of freeing the handle, so later audio callbacks find null and
    /// return early.
    /// </summary>
    internal static void AudioSinkResetEventSinkCli(V5AudioEventSink* This)
    {
        GcRootAudioAssign((msclr.GcRootAudioEventSink*)((int)This + 4), null);
    }
    /// <summary>
    /// Returns the audio listener target of the slot's handle, or null after a reset.
    /// </summary>
    [SecuritySafeCritical]

    internal static IV5AudioEventSinkCli GcRootAudioArrow(msclr.GcRootAudioEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        return (IV5AudioEventSinkCli)gCHandle.Target;
    }
    /// <summary>
    /// Same lookup as GcRootAudioArrow; the energy callback uses it for its null check.
    /// </summary>
    [SecuritySafeCritical]
    internal static IV5AudioEventSinkCli GcRootAudioGet(msclr.GcRootAudioEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        return (IV5AudioEventSinkCli)gCHandle.Target;
    }  
    /// <summary>
    /// In-place target swap; the slot must still hold a live handle.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static msclr.GcRootAudioEventSink* GcRootAudioAssign(msclr.GcRootAudioEventSink* This, IV5AudioEventSinkCli t)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        gCHandle.Target = t;
        return This;
    }
    /// <summary>
    /// Frees the audio handle and zeroes the slot, after which no read of the slot may follow.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static void GcRootAudioDestroy(msclr.GcRootAudioEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        gCHandle.Free();
        *(int*)This = 0;
    }
    /// <summary>
    /// Allocates the audio handle already holding t, which may be null.
    /// </summary>
    internal static msclr.GcRootAudioEventSink* GcRootAudioCreate(msclr.GcRootAudioEventSink* This, IV5AudioEventSinkCli t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(int*)This = (int)value.ToPointer();
        return This;
    }
    /// <summary>
    /// Converts one native message with the builder at offset 8 and hands the result to the
    /// listener. The builder is used only after a listener is found, so the builder slot must be
    /// assigned before the first listener is set.
    /// </summary>
    internal static void ChatSinkOnChatMessageAdded(V5ChatEventSink* This, V5ChatMessage_tag* message)
    {
        IV5ChatEventSinkCli iV5ChatEventSinkCli = GcRootChatGet((msclr.GcRootChatEventSink*)((int)This + 4));
        if (iV5ChatEventSinkCli != null)
        {
            V5ChatMessageCli v5ChatMessageCli = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuildV5ChatMessage(message);
            GcRootChatArrow((msclr.GcRootChatEventSink*)((int)This + 4)).OnChatMessageAdded(v5ChatMessageCli);
        }
    }
    /// <summary>
    /// Builds a managed array from the length native message pointers, then passes both the array
    /// and the original length. The listener gets length unchanged rather than the array's own
    /// size.
    /// </summary>
    internal static void ChatSinkOnChatLogUpdated(V5ChatEventSink* This, V5ChatMessage_tag** messages, uint length)
    {
        IV5ChatEventSinkCli iV5ChatEventSinkCli = GcRootChatGet((msclr.GcRootChatEventSink*)((int)This + 4));
        if (iV5ChatEventSinkCli != null)
        {
            V5ChatMessageCli[] list = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuildV5ChatMessageArray(messages, length);
            GcRootChatArrow((msclr.GcRootChatEventSink*)((int)This + 4)).OnChatLogUpdated(list, length);
        }
    }
    /// <summary>
    /// Carries no payload, so no builder call is needed; only the listener check comes first.
    /// </summary>
    internal static void ChatSinkOnErrorNotification(V5ChatEventSink* This)
    {
        IV5ChatEventSinkCli iV5ChatEventSinkCli = GcRootChatGet((msclr.GcRootChatEventSink*)((int)This + 4));
        if (iV5ChatEventSinkCli != null)
        {
            GcRootChatArrow((msclr.GcRootChatEventSink*)((int)This + 4)).OnErrorNotification();
        }
    }
    /// <summary>
    /// Retargets the chat handle at the offset-4 slot; the slot must have been created first.
    /// </summary>
    internal static void ChatSinkSetEventSinkCli(V5ChatEventSink* This, IV5ChatEventSinkCli iV5ChatEventSinkCli)
    {
        GcRootChatAssign((msclr.GcRootChatEventSink*)((int)This + 4), iV5ChatEventSinkCli);
    }
    /// <summary>
    /// Clearing the target makes all three chat callbacks skip forwarding without freeing the
    /// handle.
    /// </summary>
    internal static void ChatSinkResetEventSinkCli(V5ChatEventSink* This)
    {
        GcRootChatAssign((msclr.GcRootChatEventSink*)((int)This + 4), null);
    }
    /// <summary>
    /// Returns the chat listener held by the slot's handle, null when cleared.
    /// </summary>
    [SecuritySafeCritical]
    internal static IV5ChatEventSinkCli GcRootChatArrow(msclr.GcRootChatEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        return (IV5ChatEventSinkCli)gCHandle.Target;
    }
    [SecuritySafeCritical]
    internal static IV5ChatEventSinkCli GcRootChatGet(msclr.GcRootChatEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        return (IV5ChatEventSinkCli)gCHandle.Target;
    }
    /// <summary>
    /// Target swap on the existing chat handle; it fails once GcRootChatDestroy has zeroed the
    /// slot.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static msclr.GcRootChatEventSink* GcRootChatAssign(msclr.GcRootChatEventSink* This, IV5ChatEventSinkCli t)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        gCHandle.Target = t;
        return This;
    }
    /// <summary>
    /// Releases the chat handle and zeroes the slot.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static void GcRootChatDestroy(msclr.GcRootChatEventSink* This)
    {
        IntPtr ptr = new IntPtr(*(int*)This);
        GCHandle gCHandle = (GCHandle)ptr;
        gCHandle.Free();
        *(int*)This = 0;
    }
    /// <summary>
    /// The handle starts out holding t, which may be null.
    /// </summary>
    internal static msclr.GcRootChatEventSink* GcRootChatCreate(msclr.GcRootChatEventSink* This, IV5ChatEventSinkCli t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(int*)This = (int)value.ToPointer();
        return This;
    }
    internal static std._Container_base0* IteratorGetContainer(std._Iterator_base0* This)
    {
        return null;
    }
    /// <summary>
    /// Compares the data blocks that begin 4 bytes into each type_info and reports true when the
    /// native comparer returns 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TypeInfoEquals(type_info* This, type_info* _Other)
    {
        return __std_type_info_compare((__std_type_info_data*)((int)This + 4), (__std_type_info_data*)((int)_Other + 4)) == 0;
    }

    /// <summary>
    /// Null-checks what ebe returns for the offset-4 slot, then forwards through what ebd returns
    /// for the same slot. The user and app records are wrapped by the V5WebAPIUserDataCli and
    /// V5WebAPIAppDataCli constructors directly, not by the builder.
    /// </summary>
    internal static void ConferenceSinkOnSessionLinked(V5ConferenceEventSink* This, V5ClientUserData_tag* userInfo, V5ClientAppData_tag* appInfo)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {

            V5WebAPIUserDataCli v5WebAPIUserDataCli = new V5WebAPIUserDataCli(userInfo);
            V5WebAPIAppDataCli v5WebAPIAppDataCli = new V5WebAPIAppDataCli(appInfo);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnSessionLinked(v5WebAPIUserDataCli, v5WebAPIAppDataCli);
        }
    }
    /// <summary>
    /// Error details are converted by the builder at offset 8, so that slot must be assigned before
    /// a listener can receive this callback.
    /// </summary>
    internal static void ConferenceSinkOnBeginSessionFailed(V5ConferenceEventSink* This, V5ErrorInfo_tag* errInfo)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5ErrorInfoCli v5ErrorInfoCli = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuildV5ErrorInfo(errInfo);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnBeginSessionFailed(v5ErrorInfoCli);
        }
    }
    /// <summary>
    /// The required version string goes through the string(sbyte*) constructor, not the
    /// Utf8UnicodeConverter used on the audio path.
    /// </summary>
    internal static void ConferenceSinkOnVersionUnmatched(V5ConferenceEventSink* This, sbyte* requireVersion)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            string text = new string(requireVersion);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnVersionUnmatched(text);
        }
    }
    /// <summary>
    /// The participant is wrapped by the V5ParticipantCli constructor, with no builder involved.
    /// </summary>
    internal static void ConferenceSinkOnParticipantJoined(V5ConferenceEventSink* This, V5Participant_tag* participant)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5ParticipantCli v5ParticipantCli = new V5ParticipantCli(participant);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnParticipantJoined(v5ParticipantCli);
        }
    }
    /// <summary>
    /// Same wrapping as the join callback, forwarded to the status-update method instead.
    /// </summary>
    internal static void ConferenceSinkOnParticipantStatusUpdated(V5ConferenceEventSink* This, V5Participant_tag* participant)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5ParticipantCli v5ParticipantCli = new V5ParticipantCli(participant);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnParticipantStatusUpdated(v5ParticipantCli);
        }
    }
    /// <summary>
    /// Same wrapping again, forwarded to the leave method.
    /// </summary>
    internal static void ConferenceSinkOnParticipantLeaved(V5ConferenceEventSink* This, V5Participant_tag* participant)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5ParticipantCli v5ParticipantCli = new V5ParticipantCli(participant);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnParticipantLeaved(v5ParticipantCli);
        }
    }
    /// <summary>
    /// Both native strings are turned into managed ones with the string(sbyte*) constructor before
    /// the listener is called.
    /// </summary>
    internal static void ConferenceSinkOnReceiveJoinConferenceRequest(V5ConferenceEventSink* This, sbyte* token, sbyte* V5LiteURL)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            string text = new string(token);
            string text2 = new string(V5LiteURL);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnReceiveJoinConferenceRequest(text, text2);
        }
    }
    /// <summary>
    /// Error details are built through the builder at offset 8, as in the begin-session failure.
    /// </summary>
    internal static void ConferenceSinkOnJoinConferenceFailed(V5ConferenceEventSink* This, V5ErrorInfo_tag* errInfo)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5ErrorInfoCli v5ErrorInfoCli = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuildV5ErrorInfo(errInfo);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnJoinConferenceFailed(v5ErrorInfoCli);
        }
    }
    internal static void ConferenceSinkOnReceiveConferenceVideoFrame(V5ConferenceEventSink* This, VideoRawFrame_tag* rawFrame)
    {
        ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
    }
    /// <summary>
    /// The conference record is converted by BuildV5ConferenceInfo on the builder at offset 8
    /// before it is forwarded.
    /// </summary>
    internal static void ConferenceSinkOnJoinedConference(V5ConferenceEventSink* This, V5ConferenceInfo_tag* conferenceInfo)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5ConferenceInfoCli v5ConferenceInfoCli = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuildV5ConferenceInfo(conferenceInfo);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnJoinedConference(v5ConferenceInfoCli);
        }
    }
    /// <summary>
    /// Leave reasons arrive as error info and go through BuildV5ErrorInfo like the failure
    /// callbacks.
    /// </summary>
    internal static void ConferenceSinkOnLeavedConference(V5ConferenceEventSink* This, V5ErrorInfo_tag* errInfo)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5ErrorInfoCli v5ErrorInfoCli = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuildV5ErrorInfo(errInfo);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnLeavedConference(v5ErrorInfoCli);
        }
    }
    /// <summary>
    /// Added and removed sources share the BuidV5RemoteSourceChanged conversion; only the listener
    /// method differs.
    /// </summary>
    internal static void ConferenceSinkOnRemoteSourceAdded(V5ConferenceEventSink* This, V5RemoteSourceChanged_tag* change)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5RomoteSourceChangedCli v5RomoteSourceChangedCli = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuidV5RemoteSourceChanged(change);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnRemoteSourceAdded(v5RomoteSourceChangedCli);
        }
    }
    /// <summary>
    /// Same conversion as the added case, forwarded to OnRemoteSourceRemove.
    /// </summary>
    internal static void ConferenceSinkOnRemoteSourceRemove(V5ConferenceEventSink* This, V5RemoteSourceChanged_tag* change)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5RomoteSourceChangedCli v5RomoteSourceChangedCli = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuidV5RemoteSourceChanged(change);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnRemoteSourceRemove(v5RomoteSourceChangedCli);
        }
    }
    /// <summary>
    /// The builder turns length native participant pointers into an array, and the listener
    /// receives both the array and the original length.
    /// </summary>
    internal static void ConferenceSinkOnParticipantListUpdated(V5ConferenceEventSink* This, V5Participant_tag** participants, uint length)
    {
        IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli = ebe((msclr.GcRootConferenceEventSink*)((int)This + 4));
        if (iV5ConferenceEventSinkCli != null)
        {
            V5ParticipantCli[] list = GcRootBuilderArrow((msclr.GcRootCliObjectBuilder*)((int)This + 8)).BuildV5ParticipantArray(participants, length);
            ebd((msclr.GcRootConferenceEventSink*)((int)This + 4)).OnParticipantListUpdated(list, length);
        }
    }
}
