// Stand-in: the native parts of the mixed-mode HTTP service module that 001's wrapper files point at.
// The native types are opaque declarations. Of the module functions, only the CRT's operator new/delete
// do work here (on the process heap), so that the wrapper's handles can be made and freed; the
// shared-pointer helpers are native (no body) and are reached only once a native service is set.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace boost {
    public struct bg { }
    public struct bh { }
}
namespace libv5litehttpdwrapper {
    public struct V5HttpdEventSink { }
}
public struct RequestListener { }

internal static unsafe class Module1
{
    internal static void* @new(uint size)
    {
        return (void*)Marshal.AllocHGlobal((int)size);
    }
    internal static void delete(void* p, uint size)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void uk(uint counter);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void yy(boost.bg* p0, boost.bg* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void zf(boost.bh* p0, libv5litehttpdwrapper.V5HttpdEventSink* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void vo(boost.ScopedNativeValue* value);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void __ExceptionPtrCopy(std.exception_ptr* destination, std.exception_ptr* source);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void __ExceptionPtrDestroy(std.exception_ptr* value);
}
