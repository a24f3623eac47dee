// Stand-in for the C++/CLI runtime pieces of the whiteboard wrapper DLL (its <Module> global functions): CRT new/delete,
// boost::shared_ptr assignment and release, msclr gcroot copies, and the engine's process uninit.
using System;
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
	public static void* Allocate(uint size) { return (void*)Marshal.AllocHGlobal((int)size); }
	public static void delete(void* p, uint size) { Marshal.FreeHGlobal((IntPtr)p); }

	// No native object is ever shared here: every block keeps a zero count, so nothing is released.
	public static void ReleaseRefCount(uint counter) { }

	// shared_ptr assignment: the 8-byte block [object, count] is copied.
	public static void AssignHandle(boost.RefCountedBlock* target, boost.RefCountedBlock* source) { *(long*)target = *(long*)source; }
	public static void dag(boost.px* target, boost.px* source) { *(long*)target = *(long*)source; }
	public static void drg(boost.sd* target, boost.sd* source) { *(long*)target = *(long*)source; }
	public static void drf(boost.se* target, boost.se* source) { *(long*)target = *(long*)source; }

	public static void CopyNativeValue(msclr.NativeValue* target, msclr.NativeValue* source) { *(int*)target = *(int*)source; }
	public static void DestroyNativeValue(msclr.NativeValue* target) { *(int*)target = 0; }
	public static void DuplicateGcHandleB(msclr.qi* target, msclr.qi* source) { *(int*)target = *(int*)source; }
	public static void FreeGcHandle(msclr.qi* handle) { *(int*)handle = 0; }

	public static void UninitLibVM5WBCli() { }
}
