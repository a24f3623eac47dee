/*
 * Provides the construction, teardown, allocation and string helpers that the surrounding
 * unmanaged structures use. They work directly on raw memory at fixed byte offsets, with pointers
 * stored as 32-bit ints. Several objects keep a 32-bit GCHandle in their first word that holds a
 * WeakReference to a BitArrayObserver: AssignObserverHandle allocates that handle, NotifyObserver
 * resolves it to call Update while the observer is alive, and FreeObserverHandle or
 * DestroyAndDelete release it. Every DestroyAndDelete overload runs a teardown call, then frees
 * the storage with the object's byte size only when bit 0 of the flags is set. Allocation goes
 * through Allocate and AllocateAligned, which send requests of 4096 bytes or more to a
 * 32-byte-aligned block that records the raw pointer just below the returned address.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

using libv5liteWrapper;

internal partial class Module1
{
	/// <summary>
	/// Resolves the weak reference through the handle in the object's first word. If the
	/// BitArrayObserver has been collected, TryGetTarget returns false and the update is dropped
	/// without an error.
	/// </summary>
	internal static unsafe void NotifyObserver(libv5liteWrapper.h.__l2.fa* _This, vrms5.ca* unmanaged)
	{
		if (GetObserverReference((msclr.fb*)_This).TryGetTarget(out var observer))
		{
			observer.Update(unmanaged);
		}
	}

	/// <summary>
	/// Copies the handle from _Right by allocating a fresh handle to the same WeakReference. The
	/// two objects then own separate handles, and each must be freed on its own.
	/// </summary>
	internal static unsafe libv5liteWrapper.h.__l2.fa* AssignObserverRoot(libv5liteWrapper.h.__l2.fa* _This, msclr.fb* _Right)
	{
		AssignObserverHandle((msclr.fb*)_This, _Right);
		return _This;
	}

	/// <summary>
	/// Releases only the GCHandle in the first word. The memory of the object itself is left to its
	/// owner, unlike DestroyAndDelete with bit 0 set.
	/// </summary>
	internal static unsafe void Destroy(libv5liteWrapper.h.__l2.fa* _This)
	{
		FreeObserverHandle((msclr.fb*)_This);
	}

	internal static unsafe void Destroy(boost.signals2.slot_base* _This)
	{
		ebo((std.eu*)_This);
	}

	internal static unsafe void Destroy(boost.fd* _This)
	{
		gep((boost.fh*)_This);
	}

	[SecuritySafeCritical]
	internal static unsafe WeakReference<BitArrayObserver> GetObserverReference(msclr.fb* _This)
	{
		// The first 4 bytes hold the handle value as a 32-bit int, which is widened back to a
		// pointer-sized value before conversion.
		nint intPtr = new IntPtr(*(int*)_This);
		// A zeroed slot, as FreeObserverHandle leaves it, makes this conversion throw
		// InvalidOperationException instead of returning null.
		GCHandle gCHandle = (GCHandle)intPtr;
		// The cast throws InvalidCastException if the handle's target is not a
		// WeakReference<BitArrayObserver>.
		return (WeakReference<BitArrayObserver>)gCHandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeObserverHandle(msclr.fb* _This)
	{
		nint intPtr = new IntPtr(*(int*)_This);
		GCHandle gCHandle = (GCHandle)intPtr;
		// The handle is freed first and the slot is zeroed afterwards. A second call on the same
		// object then fails at the conversion rather than freeing the same handle twice.
		gCHandle.Free();
		*(int*)_This = 0;
	}

	[SpecialName]
	internal static unsafe msclr.fb* AssignObserverHandle(msclr.fb* _This, msclr.fb* _Other)
	{
		nint intPtr = new IntPtr(*(int*)_Other);
		GCHandle gCHandle = (GCHandle)intPtr;
		// GCHandle.Alloc with no type argument makes a normal, strong handle to the WeakReference
		// object, while the observer itself stays only weakly held. The new value overwrites
		// whatever _This held; that old value is not freed here.
		IntPtr intPtr2 = (nint)GCHandle.Alloc(gCHandle.Target);
		*(int*)_This = (int)intPtr2.ToPointer();
		return _This;
	}

	internal static unsafe msclr.fb* AssignObserverHandle(msclr.fb* _This, WeakReference<BitArrayObserver> _Val)
	{
		// Wraps a caller-supplied WeakReference in a new handle and stores it in the same 4-byte
		// form that GetObserverReference and FreeObserverHandle read back.
		IntPtr intPtr = (nint)GCHandle.Alloc(_Val);
		*(int*)_This = (int)intPtr.ToPointer();
		return _This;
	}

	internal static unsafe void* DestroyAndDelete(boost.cb* _This, uint __flags)
	{
		// Only the field 4 bytes into the object, viewed as a Boost shared_count, is handed to eqk
		// for teardown.
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
		// With bit 0 clear, the storage is left in place for its owner; with bit 0 set, the 8-byte
		// block is released. The pointer is returned in both cases, so after a freeing call it
		// must not be dereferenced.
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 8u);
		}
		return _This;
	}

	internal static unsafe void* DestroyAndDelete(boost.bz* _This, uint __flags)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 8u);
		}
		return _This;
	}

	internal static unsafe void Destroy(boost.signals2.detail.fl.members_type* _This)
	{
		gfc((boost.jh*)_This);
	}

	internal static unsafe void DestroyString(std.it* _This)
	{
		DestroyStringBuffer((std.jb._Bxty*)_This);
	}

	internal static unsafe void DestroyString(std.iu* _This)
	{
		DestroyStringBuffer((std.jc._Bxty*)_This);
	}

	internal static unsafe void ReleaseSharedCount(boost.cb* _This)
	{
		// Performs the same teardown as DestroyAndDelete for this type but never frees the object;
		// only the shared_count at offset 4 is passed to eqk.
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void ReleaseSharedCount(boost.bz* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void DestroyString(std.ix* _This)
	{
		DestroyStringBuffer((std.jb._Bxty*)_This);
	}

	internal static unsafe void DestroyString(std.iy* _This)
	{
		DestroyStringBuffer((std.jc._Bxty*)_This);
	}

	internal static unsafe void DestroyString(std.jb* _This)
	{
		DestroyStringBuffer((std.jb._Bxty*)_This);
	}

	internal static unsafe void DestroyString(std.jc* _This)
	{
		DestroyStringBuffer((std.jc._Bxty*)_This);
	}

	internal static unsafe void ReleaseSharedCount(boost.mq* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void ReleaseSharedCount(boost.nl* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void ReleaseSharedCount(boost.lh* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	[SpecialName]
	internal static unsafe boost.signals2.slot_base* ConstructSlot(boost.signals2.slot_base* _This, boost.signals2.slot_base* _Right)
	{
		// Both objects are reinterpreted as std.eu and handed to eip; _This is returned so the
		// caller gets back the constructed object.
		eip((std.eu*)_This, (std.eu*)_Right);
		return _This;
	}

	internal static unsafe void ReleaseSharedCount(boost.nm* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void ReleaseSharedCount(boost.nz* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void* DestroyAndDelete(boost.et* _This, uint __flags)
	{
		// The whole object goes to geg first, and only then is it possibly freed, so teardown
		// never touches released memory.
		geg(_This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 8u);
		}
		return _This;
	}

	internal static unsafe void Destroy(std.oh* _This)
	{
		evj((std.no*)_This);
	}

	internal static unsafe void Destroy(std.op* _This)
	{
		gfh((std.ol*)_This);
	}

	internal static unsafe void DestroyCloneImpl(boost.exception_detail.pk* _This)
	{
		// Runs exj on the whole object first, then epv on the clone_base part located 40 bytes in.
		// The other DestroyCloneImpl overloads keep this same order and offset.
		exj(_This);
		epv((boost.exception_detail.clone_base*)((nint)_This + 40L));
	}

	internal static unsafe void DestroyCloneImpl(boost.exception_detail.pm* _This)
	{
		exf(_This);
		epv((boost.exception_detail.clone_base*)((nint)_This + 40L));
	}

	internal static unsafe void DestroyCloneImpl(boost.exception_detail.pp* _This)
	{
		exb(_This);
		epv((boost.exception_detail.clone_base*)((nint)_This + 40L));
	}

	internal static unsafe boost.signals2.slot_base* ConstructSlot(boost.signals2.slot_base* _This)
	{
		eip((std.eu*)_This);
		return _This;
	}

	internal static unsafe void ReleaseSharedCount(boost.mt* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void* DestroyAndDelete(boost.mq* _This, uint __flags)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 8u);
		}
		return _This;
	}

	[SpecialName]
	internal static unsafe libv5liteWrapper.h.__l2.fa* AssignObserverRoot(libv5liteWrapper.h.__l2.fa* _This, libv5liteWrapper.h.__l2.fa* _Right)
	{
		AssignObserverHandle((msclr.fb*)_This, (msclr.fb*)_Right);
		return _This;
	}

	internal static unsafe void* DestroyAndDelete(boost.fn* _This, uint __flags)
	{
		gev(_This);
		if ((__flags & 1u) != 0u)
		{
			// This type occupies 12 bytes, so the release size differs from the 8-byte overloads.
			delete((void*)_This, 12u);
		}
		return _This;
	}

	internal static unsafe void DestroyCountedImpl(boost.detail.qy* _This)
	{
		// Each DestroyCountedImpl overload views the object as a Boost sp_counted_base starting at
		// offset 0 and hands it to eqa.
		eqa((boost.detail.sp_counted_base*)_This);
	}

	internal static unsafe void DestroyCountedImpl(boost.detail.qz* _This)
	{
		eqa((boost.detail.sp_counted_base*)_This);
	}

	internal static unsafe void DestroyCountedImpl(boost.detail.ra* _This)
	{
		eqa((boost.detail.sp_counted_base*)_This);
	}

	internal static unsafe void DestroyCountedImpl(boost.detail.rd* _This)
	{
		eqa((boost.detail.sp_counted_base*)_This);
	}

	internal static unsafe void DestroyCountedImpl(boost.detail.rg* _This)
	{
		eqa((boost.detail.sp_counted_base*)_This);
	}

	internal static unsafe void* DestroyAndDelete(boost.signals2.detail.foreign_void_shared_ptr* _This, uint __flags)
	{
		gee(_This);
		if ((__flags & 1u) != 0u)
		{
			// The foreign pointer wrappers are 4 bytes long, the smallest size freed by any
			// DestroyAndDelete here.
			delete((void*)_This, 4u);
		}
		return _This;
	}

	internal static unsafe void* DestroyAndDelete(boost.es* _This, uint __flags)
	{
		gei(_This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 8u);
		}
		return _This;
	}

	internal static unsafe void* DestroyAndDelete(boost.ew* _This, uint __flags)
	{
		gej(_This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 8u);
		}
		return _This;
	}

	internal static unsafe void* DestroyAndDelete(boost.signals2.detail.foreign_void_weak_ptr* _This, uint __flags)
	{
		gef(_This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 4u);
		}
		return _This;
	}

	internal static unsafe void* DestroyAndDelete(libv5liteWrapper.h.__l2.fa* _This, uint __flags)
	{
		// The GCHandle must be released before the object can be deleted. FreeObserverHandle
		// writes 0 into the object's first word, which would be freed memory if the deletion ran
		// first.
		FreeObserverHandle((msclr.fb*)_This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 4u);
		}
		return _This;
	}

	internal static unsafe void ReleaseSharedCount(boost.vg* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void ReleaseSharedCount(boost.ip* _This)
	{
		eqk((boost.detail.shared_count*)((nint)_This + 4L));
	}

	internal static unsafe void Destroy(boost.vt* _This)
	{
		ggb((boost.optional_detail.vv*)_This);
	}

	internal static unsafe void Destroy(boost.signals2.detail.vw.members_type* _This)
	{
		ggc((boost.vx*)_This);
	}

	internal static unsafe void* DestroyAndDelete(boost.er* _This, uint __flags)
	{
		gfw(_This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 12u);
		}
		return _This;
	}

	internal static unsafe void Destroy(vrms5.ca* _This)
	{
		gft((boost.signals2.fi*)_This);
	}

	internal static unsafe void* DestroyAndDelete(vrms5.FeatureFlags* _This, uint __flags)
	{
		csm(_This);
		if ((__flags & 1u) != 0u)
		{
			// FeatureFlags objects are released as 180-byte blocks after csm tears them down.
			delete((void*)_This, 180u);
		}
		return _This;
	}

	internal static unsafe void DestroyCountedImpl(boost.detail.wl* _This)
	{
		eqa((boost.detail.sp_counted_base*)_This);
	}

	internal static unsafe void DestroyCountedImpl(boost.detail.wm* _This)
	{
		eqa((boost.detail.sp_counted_base*)_This);
	}

	internal static unsafe void DestroyCountedImpl(boost.detail.wn* _This)
	{
		eqa((boost.detail.sp_counted_base*)_This);
	}

	internal static unsafe void* DestroyAndDelete(boost.signals2.mutex* _This, uint __flags)
	{
		gfl(_This);
		if ((__flags & 1u) != 0u)
		{
			// The mutex wrapper is freed as a 24-byte block after gfl runs.
			delete((void*)_This, 24u);
		}
		return _This;
	}

	internal static unsafe void DestroyCloneImpl(boost.exception_detail.ws* _This)
	{
		ggi(_This);
		epv((boost.exception_detail.clone_base*)((nint)_This + 40L));
	}

	/// <summary>
	/// This is the placement form: _Size is ignored and _Where comes back unchanged, so nothing is
	/// allocated and the caller keeps ownership of _Where.
	/// </summary>
	internal static unsafe void* @new(uint _Size, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Compares up to _N 16-bit units as unsigned values and returns -1, 0 or 1. For example, "ab"
	/// against "ac" with _N = 2 matches 'a', drops _N to 1, then stops at 'b' &lt; 'c' and returns
	/// -1. With _N = 0 it returns 0 without reading either buffer.
	/// </summary>
	internal static unsafe int wmemcmp(char* _S1, char* _S2, uint _N)
	{
		if (0 < _N)
		{
			while (*(ushort*)_S1 == *(ushort*)_S2)
			{
				_S1++;
				_S2++;
				if (--_N <= 0)
				{
					return 0;
				}
			}
			int num = -1;
			// The loop only exits here on unequal units, so >= is effectively strict and turns the
			// result into 1.
			if (*(ushort*)_S1 >= (uint)(*(ushort*)_S2))
			{
				num = -num;
			}
			return num;
		}
		return 0;
	}

	internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N)
	{
		// The unit count is doubled into a byte count before memmove, which copies correctly even
		// when the two ranges overlap.
		return (char*)memmove(_S1, _S2, _N * 2);
	}

	internal static int IntMaxValue()
	{
		return int.MaxValue;
	}

	internal static unsafe void Destroy(std.exception_ptr* _This)
	{
		__ExceptionPtrDestroy(_This);
	}

	[SpecialName]
	internal static unsafe std.exception_ptr* CopyExceptionPtr(std.exception_ptr* _This, std.exception_ptr* _Rhs)
	{
		// _This is returned so the call can be used where the copied object is expected.
		__ExceptionPtrCopy(_This, _Rhs);
		return _This;
	}

	internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	internal static unsafe void OrphanAll(std._Container_base0* _This)
	{
	}

	internal static unsafe void AdoptIterator(std._Iterator_base0* _This, void* _Parent)
	{
	}

	[SpecialName]
	internal static unsafe std._Container_base12* ConstructContainerBase(std._Container_base12* _This, std._Container_base12* _Right)
	{
		*(int*)_This = 0;
		return _This;
	}

	internal static unsafe void AdoptIterator(std._Iterator_base12* _This, std._Container_base12* _Parent)
	{
		// With a null parent the iterator is left unchanged; otherwise the parent's first word is
		// copied into the iterator's first word.
		if (_Parent != null)
		{
			*(int*)_This = *(int*)_Parent;
		}
	}

	internal static uint GetAllocationSize(uint _Count)
	{
		return _Count;
	}

	internal static unsafe void* AllocateBytes(uint _Bytes)
	{
		return @new(_Bytes);
	}

	internal static uint GetStringLength(uint _Len)
	{
		return _Len;
	}

	internal static unsafe std.du* ConstructTag(std.du* _This)
	{
		return _This;
	}

	[SpecialName]
	internal static unsafe std.du* ConstructTag(std.du* _This, std.du* _Right)
	{
		return _This;
	}

	/// <summary>
	/// Writes the limit into the int 24 bytes into the sender without any range check, so zero or
	/// negative values are stored exactly as given.
	/// </summary>
	internal static unsafe void SetMaxReportsPerDay(google_breakpad.CrashReportSender* _This, int reports)
	{
		*(int*)((nint)_This + 24L) = reports;
	}

	internal static unsafe sbyte* ReleaseMarshalBuffer(msclr.interop.details.xo* _This)
	{
		// Hands the buffer to the caller: the pointer is read and the slot is zeroed. A later
		// FreeMarshalBuffer on this object then passes 0 to gfj instead of the released buffer.
		int buffer = *(int*)_This;
		*(int*)_This = 0;
		return (sbyte*)buffer;
	}

	internal static unsafe sbyte* GetMarshalBuffer(msclr.interop.details.xo* _This)
	{
		// Returns the buffer without giving it up; the slot keeps owning it.
		return (sbyte*)(*(int*)_This);
	}

	internal static unsafe void FreeMarshalBuffer(msclr.interop.details.xo* _This)
	{
		// Passes the stored buffer to gfj, but the slot keeps its old value afterwards.
		gfj(*(int*)_This);
	}

	/// <summary>
	/// Stores the result of ggm for _size in the first word, overwriting whatever the slot held
	/// before.
	/// </summary>
	internal static unsafe msclr.interop.details.xo* AllocateMarshalBuffer(msclr.interop.details.xo* _This, uint _size)
	{
		*(int*)_This = ggm(_size);
		return _This;
	}

	/// <summary>
	/// Zeroes both words, then replaces the first word with the pointer cyq returns for this
	/// object. The zero in the first word only matters while cyq runs; the second word stays 0.
	/// </summary>
	internal static unsafe std.xl* ConstructTree(std.xl* _This)
	{
		*(int*)_This = 0;
		*(int*)((nint)_This + 4L) = 0;
		*(int*)_This = (int)cyq((std.xu*)_This);
		return _This;
	}

	internal static unsafe void ResetHandler(std.xq* _This, google_breakpad.ExceptionHandler* _Ptr)
	{
		// The old pointer is captured and the new one stored before the old handler is torn down.
		// During ggl and the 200-byte delete, the slot therefore already holds _Ptr. A null old
		// pointer skips the teardown entirely.
		google_breakpad.ExceptionHandler* ptr = (google_breakpad.ExceptionHandler*)(*(int*)_This);
		*(int*)_This = (int)_Ptr;
		if (ptr != null)
		{
			ggl(ptr);
			delete(ptr, 200u);
		}
	}

	internal static unsafe void DestroyHandlerPointer(std.xq* _This)
	{
		// Tears down and frees a non-null handler but does not clear the slot, so this has to be
		// the last use of the object.
		if (*(int*)_This != 0)
		{
			google_breakpad.ExceptionHandler* ptr = *(google_breakpad.ExceptionHandler**)_This;
			ggl(ptr);
			delete(ptr, 200u);
		}
	}

	internal static unsafe std.gs* AssignString(std.gs* _This, std.gs* _Right)
	{
		// Self-assignment is skipped. Otherwise the source characters are read from the object
		// itself when the int at offset 20 is below 8, or from the pointer in its first word when
		// that int is 8 or more. That pointer and the count at offset 16 are then passed to cwn.
		if (_This != _Right)
		{
			char* ptr = (char*)_Right;
			int num;
			if (8u <= (uint)(*(int*)((nint)_Right + 20L)))
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			if ((byte)num != 0)
			{
				ptr = (char*)(*(int*)_Right);
			}
			cwn(_This, ptr, (uint)(*(int*)((nint)_Right + 16L)));
		}
		return _This;
	}

	internal static unsafe std.xt* GetNodeValue(std.xs* _Node)
	{
		// The node pointer sits in the iterator's first word, and the value starts 16 bytes into
		// that node. This is the same offset that Insert passes to dbz.
		return (std.xt*)(*(int*)_Node + 16);
	}

	internal static unsafe void FreeHeadNode(std.xu* _This)
	{
		// Frees the node whose pointer is in the first word as a 64-byte block; the first word
		// itself is not cleared.
		DeallocateNode(GetNodeAllocator(_This), *(std.ya**)_This);
	}

	internal static unsafe std.xn* ConstructTree(std.xn* _This, std.xv* _Parg)
	{
		*(int*)_This = 0;
		*(int*)((nint)_This + 4L) = 0;
		*(int*)_This = (int)cyq((std.xu*)_This);
		return _This;
	}

	/// <summary>
	/// The handler pointer is the first word, so the object's own address doubles as the address of
	/// that field.
	/// </summary>
	internal static unsafe google_breakpad.ExceptionHandler** GetHandlerAddress(std.xw* _This)
	{
		return (google_breakpad.ExceptionHandler**)_This;
	}

	internal static unsafe std.xx* GetDeleter(std.xw* _This)
	{
		return (std.xx*)_This;
	}

	internal static unsafe google_breakpad.ExceptionHandler* GetHandler(std.xq* _This)
	{
		return *(google_breakpad.ExceptionHandler**)_This;
	}

	internal static unsafe void DeleteHandler(std.xx* _This, google_breakpad.ExceptionHandler* _Ptr)
	{
		if (_Ptr != null)
		{
			ggl(_Ptr);
			delete(_Ptr, 200u);
		}
	}

	internal static unsafe void DestroyStringBuffer(std.jb._Bxty* _This)
	{
	}

	/// <summary>
	/// Uses the same rule as AssignString: below 8 at offset 20 the characters start at the object
	/// itself, and at 8 or more the first word points to them.
	/// </summary>
	internal static unsafe char* GetStringPointer(std.jb* _This)
	{
		char* ptr = (char*)_This;
		int num;
		if (8u <= (uint)(*(int*)((nint)_This + 20L)))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		if ((byte)num != 0)
		{
			ptr = (char*)(*(int*)_This);
		}
		return ptr;
	}

	internal static unsafe std.mk* ConstructAllocator(std.mk* _This, std.mk* _Al)
	{
		return _This;
	}

	internal static unsafe std.jb* GetString(std.it* _This)
	{
		return (std.jb*)_This;
	}

	internal static unsafe std.mk* GetAllocator(std.it* _This)
	{
		return (std.mk*)_This;
	}

	internal static unsafe std.mk* GetConstAllocator(std.it* _This)
	{
		return (std.mk*)_This;
	}

	internal static unsafe void AllocateProxy(std.it* _This, std.mk* _Al)
	{
	}

	internal static unsafe void FreeProxy(std.it* _This, std.mk* _Al)
	{
	}

	internal static unsafe void DestroyStringBuffer(std.jc._Bxty* _This)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLargeString(std.jc* _This)
	{
		int num;
		// The byte-character form switches to the stored pointer at 16 or more, not 8.
		// GetStringPointer(std.jc*) must keep the same threshold.
		if (16u <= (uint)(*(int*)((nint)_This + 20L)))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return (byte)num != 0;
	}

	internal static unsafe sbyte* GetStringPointer(std.jc* _This)
	{
		sbyte* result = (sbyte*)_This;
		int num;
		if (16u <= (uint)(*(int*)((nint)_This + 20L)))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		if ((byte)num != 0)
		{
			result = (sbyte*)(*(int*)_This);
		}
		return result;
	}

	internal static unsafe std.il* ConstructAllocator(std.il* _This, std.il* _Al)
	{
		return _This;
	}

	internal static unsafe std.jc* GetString(std.iu* _This)
	{
		return (std.jc*)_This;
	}

	internal static unsafe std.jc* GetConstString(std.iu* _This)
	{
		return (std.jc*)_This;
	}

	internal static unsafe std.il* GetAllocator(std.iu* _This)
	{
		return (std.il*)_This;
	}

	internal static unsafe std.il* GetConstAllocator(std.iu* _This)
	{
		return (std.il*)_This;
	}

	internal static unsafe void OrphanAll(std.iu* _This)
	{
	}

	/// <summary>
	/// Sets the count at offset 16 to 0 and the value at offset 20 to 7, then writes a 0 unit at
	/// the start. Because 7 is below the threshold of 8 used by AssignString and GetStringPointer,
	/// those methods read this object's characters from its own first bytes, where the terminator
	/// was just written.
	/// </summary>
	internal static unsafe void InitEmptyString(std.gs* _This)
	{
		*(int*)((nint)_This + 16L) = 0;
		*(int*)((nint)_This + 20L) = 7;
		*(short*)_This = 0;
	}

	internal static unsafe uint GetMaxSize(std.bx* _This)
	{
		return 2147483647u;
	}

	/// <summary>
	/// Ties return _Left: if both hold 5, the address passed as _Left comes back.
	/// </summary>
	internal static unsafe uint* MaxOf(uint* _Left, uint* _Right)
	{
		uint* result;
		if ((uint)(*(int*)_Left) >= (uint)(*(int*)_Right))
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal static unsafe sbyte* Allocate(std.il* _This, uint _Count)
	{
		void* result = ((_Count >= 4096) ? AllocateAligned(_Count) : ((_Count == 0) ? null : @new(_Count)));
		return (sbyte*)result;
	}

	internal static unsafe void* DestroyAndDelete(google_breakpad.ExceptionHandler* _This, uint __flags)
	{
		ggl(_This);
		if ((__flags & 1u) != 0u)
		{
			// ExceptionHandler objects are always released as 200-byte blocks, the same size
			// ResetHandler, DestroyHandlerPointer and DeleteHandler use.
			delete((void*)_This, 200u);
		}
		return _This;
	}

	internal static unsafe std.xt* AddressOf(std.xt* _Val)
	{
		return _Val;
	}

	internal static unsafe std.xt* DereferenceNode(std.xs* _Node)
	{
		return (std.xt*)(*(int*)_Node + 16);
	}

	internal static unsafe std.xz* GetList(std.xu* _This)
	{
		return (std.xz*)_This;
	}

	internal static unsafe void FreeNode(std.xu* _This, std.ya* _Pnode)
	{
		DeallocateNode(GetNodeAllocator(_This), _Pnode);
	}

	internal static unsafe std.xu* ConstructTree(std.xu* _This, std.xv* _Parg)
	{
		*(int*)_This = 0;
		*(int*)((nint)_This + 4L) = 0;
		*(int*)_This = (int)cyq(_This);
		return _This;
	}

	/// <summary>
	/// Copies the tree's first word, which ConstructTree set from cyq, into the caller's storage
	/// _Tmp and returns _Tmp.
	/// </summary>
	internal static unsafe std.xs* GetHead(std.xn* _Tree, std.xs* _Tmp)
	{
		*(int*)_Tmp = *(int*)_Tree;
		return _Tmp;
	}

	internal static unsafe google_breakpad.ExceptionHandler** GetHandlerAddress(std.yb* _This)
	{
		return (google_breakpad.ExceptionHandler**)_This;
	}

	internal static unsafe std.xx* GetDeleter(std.yb* _This)
	{
		return (std.xx*)_This;
	}

	internal static unsafe google_breakpad.ExceptionHandler** GetFirst(std.xw* _This)
	{
		return (google_breakpad.ExceptionHandler**)_This;
	}

	internal static unsafe std.jb* GetString(std.ix* _This)
	{
		return (std.jb*)_This;
	}

	internal static unsafe std.mk* GetAllocator(std.ix* _This)
	{
		return (std.mk*)_This;
	}

	internal static unsafe std.mk* GetConstAllocator(std.ix* _This)
	{
		return (std.mk*)_This;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLargeString(std.jb* _This)
	{
		int num;
		// Uses the same threshold of 8 as GetStringPointer(std.jb*) and AssignString, so this
		// returns true exactly when those methods read through the stored pointer.
		if (8u <= (uint)(*(int*)((nint)_This + 20L)))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return (byte)num != 0;
	}

	internal static unsafe char* GetConstStringPointer(std.jb* _This)
	{
		char* ptr = (char*)_This;
		int num;
		if (8u <= (uint)(*(int*)((nint)_This + 20L)))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		if ((byte)num != 0)
		{
			ptr = (char*)(*(int*)_This);
		}
		return ptr;
	}

	internal static unsafe std.jb* GetConstString(std.it* _This)
	{
		return (std.jb*)_This;
	}

	internal static unsafe void OrphanAll(std.it* _This)
	{
	}

	internal static unsafe std.jc* GetString(std.iy* _This)
	{
		return (std.jc*)_This;
	}

	internal static unsafe std.jc* GetConstString(std.iy* _This)
	{
		return (std.jc*)_This;
	}

	internal static unsafe std.il* GetAllocator(std.iy* _This)
	{
		return (std.il*)_This;
	}

	internal static unsafe std.il* GetConstAllocator(std.iy* _This)
	{
		return (std.il*)_This;
	}

	/// <summary>
	/// Matches Allocate(std.il*), which takes byte counts up to uint.MaxValue with no clamping.
	/// </summary>
	internal static unsafe uint GetMaxSize(std.il* _This)
	{
		return uint.MaxValue;
	}

	internal static unsafe uint GetMaxSize(std.gs* _This)
	{
		return 2147483646u;
	}

	/// <summary>
	/// Counts are 16-bit units. Above 2147483647, doubling would wrap, so uint.MaxValue bytes are
	/// requested instead. From 2048 units (4096 bytes) on, the block is aligned; 0 returns null.
	/// For example, 100 units become a plain 200-byte block.
	/// </summary>
	internal static unsafe char* Allocate(std.mk* _This, uint _Count)
	{
		char* result = ((_Count > 2147483647u) ? ((char*)AllocateAligned(uint.MaxValue)) : ((!(_Count * 2 < 4096)) ? ((char*)AllocateAligned(_Count * 2)) : ((_Count == 0) ? null : ((char*)@new(_Count * 2)))));
		return result;
	}

	internal static unsafe void AssignChar(char* _Left, char* _Right)
	{
		*(ushort*)_Left = *(ushort*)_Right;
	}

	internal static unsafe char* MoveChars(char* _First1, char* _First2, uint _Count)
	{
		return (char*)memmove(_First1, _First2, _Count * 2);
	}

	/// <summary>
	/// Counts 16-bit units up to the first 0 unit, without the terminator. For example, "hi"
	/// advances ptr by 2 units, a 4-byte difference, and the shift by 1 gives 2. An empty string
	/// returns 0 without entering the loop.
	/// </summary>
	internal static unsafe uint StringLength(char* _First)
	{
		char* ptr = _First;
		if (*(short*)_First != 0)
		{
			do
			{
				ptr++;
			}
			while (*(short*)ptr != 0);
		}
		return (uint)(int)((nint)ptr - (nint)_First >> 1);
	}

	internal static unsafe std.yd* GetValue(std.yc* _This)
	{
		return (std.yd*)_This;
	}

	internal static unsafe std.xz* GetList(std.yd* _This)
	{
		return (std.xz*)_This;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.xk* _Left, std.xk* _Right)
	{
		// Two iterators compare equal exactly when their first words, the node pointers, are the
		// same.
		return (byte)((*(int*)_Left == *(int*)_Right) ? 1u : 0u) == 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Equal(std.xk* _Left, std.xk* _Right)
	{
		return (byte)((*(int*)_Left == *(int*)_Right) ? 1u : 0u) != 0;
	}

	internal static unsafe std.xt* GetNodeValue(std.xk* _Node)
	{
		return (std.xt*)(*(int*)_Node + 16);
	}

	/// <summary>
	/// Only the node pointer is stored in the first word; _Plist is not kept.
	/// </summary>
	internal static unsafe std.xs* ConstructIterator(std.xs* _This, std.ya* _Pnode, std.xz* _Plist)
	{
		*(int*)_This = (int)_Pnode;
		return _This;
	}

	/// <summary>
	/// The first word of _This is a node pointer, and this returns the address of offset 0 inside
	/// that node. GetRoot and GetRightmost return offsets 4 and 8 of the same node.
	/// </summary>
	internal static unsafe std.ya** GetLeftmost(std.xz* _This)
	{
		return (std.ya**)(*(int*)_This);
	}

	internal static unsafe std.ye* GetNodeAllocator(std.xu* _This)
	{
		return (std.ye*)_This;
	}

	/// <summary>
	/// Replaces the first word with the pointer cyq returns, without the zeroing that ConstructTree
	/// performs.
	/// </summary>
	internal static unsafe void CreateHead(std.xu* _This)
	{
		*(int*)_This = (int)cyq(_This);
	}

	internal static unsafe google_breakpad.ExceptionHandler** GetFirst(std.yb* _This)
	{
		return (google_breakpad.ExceptionHandler**)_This;
	}

	internal static unsafe std.jb* GetConstString(std.ix* _This)
	{
		return (std.jb*)_This;
	}

	internal static unsafe uint GetMaxSize(std.mk* _This)
	{
		return 2147483647u;
	}

	internal static unsafe std.ye* GetNodeAllocator(std.yd* _This)
	{
		return (std.ye*)_This;
	}

	internal static unsafe std.xk* IncrementIterator(std.xk* _This)
	{
		// Advances the iterator in place through cys and returns the same iterator.
		cys((std.yf*)_This);
		return _This;
	}

	internal static unsafe std.xk* ConstructIterator(std.xk* _This, std.ya* _Pnode, std.xz* _Plist)
	{
		*(int*)_This = (int)_Pnode;
		return _This;
	}

	internal static unsafe std.ya** GetRightmost(std.xz* _This)
	{
		return (std.ya**)(*(int*)_This + 8);
	}

	internal static unsafe std.ya** GetRoot(std.xz* _This)
	{
		return (std.ya**)(*(int*)_This + 4);
	}

	internal static unsafe std.yf* ConstructIterator(std.yf* _This, std.ya* _Pnode, std.xz* _Plist)
	{
		*(int*)_This = (int)_Pnode;
		return _This;
	}

	internal static unsafe std.ya* Allocate(std.ye* _This, uint _Count)
	{
		// Elements here are 64 bytes each. Counts above 67108863 would wrap when multiplied by 64,
		// so uint.MaxValue is requested instead. From 64 nodes (4096 bytes) on, the block is
		// aligned. For example, 1 node gets a plain 64-byte block.
		void* result = ((_Count > 67108863u) ? AllocateAligned(uint.MaxValue) : ((_Count * 64 >= 4096) ? AllocateAligned(_Count * 64) : ((_Count == 0) ? null : @new(_Count * 64))));
		return (std.ya*)result;
	}

	internal static unsafe uint* MinOf(uint* _Left, uint* _Right)
	{
		uint* result;
		// Ties return _Left here as well, matching MaxOf.
		if ((uint)(*(int*)_Right) >= (uint)(*(int*)_Left))
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal static unsafe std.yg* Insert(std.xl* _This, std.yg* _Result, std.xm* _Val)
	{
		// dby builds a node from _Val. dbz then receives that node, the address 16 bytes into it
		// where GetNodeValue later finds the value, and false as its flag argument.
		std.ya* node = dby((std.xu*)_This, _Val);
		dbz((std.xn*)_This, _Result, false, (std.xt*)((nint)node + 16L), node);
		return _Result;
	}

	/// <summary>
	/// Starting at null lets ResetHandler and DestroyHandlerPointer tell that no handler is owned
	/// yet.
	/// </summary>
	internal static unsafe std.xq* ConstructHandlerPointer(std.xq* _This)
	{
		*(int*)_This = 0;
		return _This;
	}

	internal static unsafe std.gs* Move(std.gs* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.yg* InsertKey(std.xl* _This, std.yg* _Result, std.gs* _Keyval)
	{
		dbc(_This, _Result, _Keyval);
		return _Result;
	}

	internal static unsafe std.gs* Forward(std.gs* _Val)
	{
		return _Val;
	}

	internal static unsafe std.gs* AddressOf(std.gs* _Val)
	{
		return _Val;
	}

	internal static unsafe std.mk* Forward(std.mk* _Arg)
	{
		return _Arg;
	}

	internal static unsafe sbyte* Unfancy(sbyte* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe char* Unfancy(char* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void CopyAllocator(std.mk* _Left, std.mk* _Right)
	{
	}

	internal static unsafe void SwapAllocator(std.mk* _Left, std.mk* _Right)
	{
	}

	internal static unsafe char** AddressOf(char** _Val)
	{
		return _Val;
	}

	internal static unsafe void DestroyPointer(std.mk* __unnamed000, char** _Ptr)
	{
	}

	/// <summary>
	/// Copies the 32-bit pointer value; no ownership moves and nothing is allocated.
	/// </summary>
	internal static unsafe void ConstructPointer(std.mk* __unnamed000, char** _Ptr, char** _Val)
	{
		*(int*)_Ptr = *(int*)_Val;
	}

	internal static unsafe std.jb* AddressOf(std.jb* _Val)
	{
		return _Val;
	}

	internal static unsafe sbyte** AddressOf(sbyte** _Val)
	{
		return _Val;
	}

	internal static unsafe void DestroyPointer(std.il* __unnamed000, sbyte** _Ptr)
	{
	}

	internal static unsafe void ConstructPointer(std.il* __unnamed000, sbyte** _Ptr, sbyte** _Val)
	{
		*(int*)_Ptr = *(int*)_Val;
	}

	internal static unsafe void* Allocate(uint _Bytes)
	{
		// Uses the same byte thresholds as Allocate(std.il*): 4096 or more goes aligned, 0 returns
		// null.
		void* result = ((_Bytes >= 4096) ? AllocateAligned(_Bytes) : ((_Bytes == 0) ? null : @new(_Bytes)));
		return result;
	}

	internal static unsafe std.xt* Forward(std.xt* _Val)
	{
		return _Val;
	}

	internal static unsafe void DeallocateNode(std.ye* _Al, std.ya* _Ptr)
	{
		// Always frees 64 bytes, the per-node size that Allocate(std.ye*) and GetNodeBytes use.
		delete((void*)_Ptr, 64u);
	}

	/// <summary>
	/// Both words of the pair start as 0.
	/// </summary>
	internal static unsafe std.yc* ConstructPair(std.yc* _This, std._One_then_variadic_args_t __unnamed000, std.xv* _Val1, std._Zero_then_variadic_args_t* __unnamed002)
	{
		*(int*)_This = 0;
		*(int*)((nint)_This + 4L) = 0;
		return _This;
	}

	internal static unsafe std.xz* Forward(std.xz* _Val)
	{
		return _Val;
	}

	internal static uint GetCharBytes(uint _Count)
	{
		// Returns _Count * 2. When _Count exceeds 2147483647 it returns uint.MaxValue instead,
		// because 2147483648 units would double to 2^32 and wrap to 0.
		uint num = _Count * 2;
		uint result;
		if (2147483647u < _Count)
		{
			result = uint.MaxValue;
		}
		else
		{
			uint num2 = num;
			result = num2;
		}
		return result;
	}

	internal static unsafe void SwapChars(sbyte* _Left, sbyte* _Right)
	{
		// Swaps the two bytes through a temporary; the same address on both sides leaves the byte
		// unchanged.
		sbyte obj = *_Left;
		*_Left = *_Right;
		*_Right = obj;
	}

	internal static unsafe std.ya** Forward(std.ya** _Val)
	{
		return _Val;
	}

	internal static unsafe void ConstructPointer(std.ye* __unnamed000, std.ya** _Ptr, std.ya** _Val)
	{
		*(int*)_Ptr = *(int*)_Val;
	}

	internal static uint GetNodeBytes(uint _Count)
	{
		// Computes 64 bytes per node. Counts above 67108863 return uint.MaxValue, because 67108864
		// * 64 equals 2^32 and would wrap to 0. For example, 3 nodes give 192 bytes.
		uint num = _Count * 32 * 2;
		uint result;
		if (67108863u < _Count)
		{
			result = uint.MaxValue;
		}
		else
		{
			uint num2 = num;
			result = num2;
		}
		return result;
	}

	internal static unsafe std.mk* Move(std.mk* _This)
	{
		return _This;
	}

	internal static unsafe std.jb._Bxty* Forward(std.jb._Bxty* _This)
	{
		return _This;
	}

	internal static unsafe std.jc._Bxty* Forward(std.jc._Bxty* _This)
	{
		return _This;
	}

	internal static unsafe c.xh* Forward(c.xh* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.gs* ForwardArgument(std.gs* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.xm* Forward(std.xm* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.yg* Insert(std.xn* _Tree, std.yg* _Result, std.xm* _Val)
	{
		std.ya* node = dby((std.xu*)_Tree, _Val);
		dbz(_Tree, _Result, false, (std.xt*)((nint)node + 16L), node);
		return _Result;
	}

	/// <summary>
	/// Takes ownership of _Ptr by storing it as the first word, where GetHandlerAddress and
	/// GetFirst find it.
	/// </summary>
	internal static unsafe std.xw* ConstructHandlerPointer(std.xw* _This, google_breakpad.ExceptionHandler* _Ptr)
	{
		*(int*)_This = (int)_Ptr;
		return _This;
	}

	internal static unsafe std.mk* AddressOf(std.mk* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.il* Forward(std.il* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void CopyAllocator(std.mk* _Left, std.mk* _Right, std.ee __unnamed002)
	{
	}

	internal static unsafe void SwapAllocator(std.mk* _Left, std.mk* _Right, std.ef __unnamed002)
	{
	}

	internal static unsafe char** Forward(char** _Arg)
	{
		return _Arg;
	}

	internal static unsafe sbyte** Forward(sbyte** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void* AllocateAligned(uint _Bytes)
	{
		// The extra 35 bytes cover up to 31 bytes of alignment padding plus the 4-byte slot that
		// stores the raw pointer.
		uint size = _Bytes + 35u;
		// If adding 35 wraps around, size ends up no larger than _Bytes; the request becomes
		// uint.MaxValue instead of a wrapped, too-small size.
		if (size <= _Bytes)
		{
			size = uint.MaxValue;
		}
		void* ptr = @new(size);
		if (ptr != null)
		{
			// Rounds up to a 32-byte boundary at least 4 bytes past the raw block. For example,
			// raw 0x1004 plus 35 is 0x1027, which masks to 0x1020, and 0x1004 is written at
			// 0x101C. The word just below the result lets the raw pointer be recovered later.
			void* result = (void*)(((uint)ptr + 35u) & 0xFFFFFFE0u);
			*(int*)((nint)result - 4L) = (int)ptr;
			return result;
		}
		// @new returned null, so the CRT's invalid-parameter handler is called; the null return
		// after it is reached only if that call returns.
		_invalid_parameter_noinfo_noreturn();
		return null;
	}

	internal static unsafe void DestroyPointer(std.ye* __unnamed000, std.ya** _Ptr)
	{
	}

	internal static unsafe std.xv* Forward(std.xv* _Arg)
	{
		return _Arg;
	}
}
