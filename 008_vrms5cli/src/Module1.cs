/*
 * Declares the native entry points and pinned static fields that Module1 uses to call into
 * unmanaged code. Every method is an extern with no managed body, so a call passes its raw
 * pointers and values straight to native code, and the interop layer does not check them. Two
 * binding styles appear. Externs with MethodImplOptions.Unmanaged and PreserveSig have their
 * native body in the module itself and are not looked up in a DLL by name. DllImport externs name
 * a calling convention for Win32 and C runtime functions. Most pointers refer to native C++
 * objects from std, boost, picojson and google_breakpad types, so the caller is responsible for
 * their lifetime and layout. Sizes, window messages and counts use 32-bit uint and int, the widths
 * of an x86 process.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Runtime;

internal partial class Module1
{
    /// <summary>
    /// DecodePointer undoes EncodePointer using a secret that belongs to the process. Only a value
    /// that EncodePointer produced in this same process decodes back to the original address;
    /// decoding a raw pointer gives an unrelated value. The ReliabilityContract lets the call sit
    /// inside a constrained execution region, since it promises to succeed without corrupting
    /// state.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint="DecodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer (void* _Ptr);

    /// <summary>
    /// The encoded result can't be dereferenced and has to go back through DecodePointer before
    /// use. Encoding null does not give null, so a slot holding an encoded empty pointer can't be
    /// tested against zero directly.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint="EncodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    public static extern unsafe void* EncodePointer (void* _Ptr);

    /// <summary>
    /// FixedAddressValueType keeps this value-type static at one address for the life of the app
    /// domain, so native code may hold a pointer to it without the garbage collector moving it. The
    /// d.Progress value is stored inline in that fixed storage.
    /// </summary>
    [FixedAddressValueType]
    internal static d.Progress cmu;
    /// <summary>
    /// Pinned like cmu, so native code that reads this int through its address sees managed writes
    /// at once, with no copy in between.
    /// </summary>
    [FixedAddressValueType]
    internal static int cmw;
    [FixedAddressValueType]
    internal static d.Progress cmx;
    [FixedAddressValueType]
    internal static int cnc;
    [FixedAddressValueType]
    internal static d.Progress cnd;
    /// <summary>
    /// A C# bool takes one byte in memory, so native code reading this field by address must read a
    /// single byte, not a four-byte BOOL.
    /// </summary>
    [FixedAddressValueType]
    internal static bool cnf;
    [FixedAddressValueType]
    internal static d.Progress cng;
    /// <summary>
    /// The element type is delegate*&lt;void&gt;, a parameterless unmanaged function pointer. Each
    /// element can be called from C# without allocating a delegate, and the fixed address keeps
    /// native pointers to this field valid.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Untyped pointer: the type of its target is known only to whoever writes it, so every reader
    /// has to cast to that same type.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* cnt;
    [FixedAddressValueType]
    internal static int cnu;
    /// <summary>
    /// Unsigned, so decrementing it at zero wraps to 4294967295 instead of going negative.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Subtracting this pointer from __onexitend_app_domain as C# pointers gives an element count,
    /// not a byte count. On x86, addresses 0x1000 and 0x1010 differ by 16 bytes, which is 4
    /// function pointers of 4 bytes each.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// With no DllImport, the Unmanaged flag binds this extern to a native body inside the module.
    /// MarshalAs U1 reads only one byte of the return, which matches a one-byte native bool;
    /// reading four bytes could pick up stray upper bytes and turn false into true.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gdu(picojson.value* p0);

    /// <summary>
    /// Same shape as gdu: one picojson.value pointer in and a one-byte bool out. A null or dangling
    /// pointer is passed straight through to native code.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gdv(picojson.value* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gdw(picojson.value* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gdx(picojson.value* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gdy(picojson.value* p0);

    /// <summary>
    /// A pointer return is not marshalled, so the bool here is read in place from native memory,
    /// and writing through the pointer changes that memory. C# bool is one byte, the same size as a
    /// native bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool* gdz(picojson.value* p0);

    /// <summary>
    /// Pointer returns pass through unchanged, so a null native result arrives as null and has to
    /// be checked before it is dereferenced.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.bx* gea(picojson.value* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.eg* geb(picojson.value* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.eh* gec(picojson.value* p0);

    /// <summary>
    /// The pointed-to value is an 8-byte IEEE double with the same layout as a C# double, so it can
    /// be read or written through the pointer directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double* ged(picojson.value* p0);

    /// <summary>
    /// Void functions that take one pointer report nothing back. A C++ exception thrown inside one
    /// reaches managed callers as an SEHException, not as a return value.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gee(boost.signals2.detail.foreign_void_shared_ptr* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gef(boost.signals2.detail.foreign_void_weak_ptr* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void geg(boost.et* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void geh(boost.signals2.expired_slot* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gei(boost.es* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gej(boost.ew* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gek(boost.signals2.connection* p0);

    /// <summary>
    /// The uint argument can't be negative. Casting a negative C# int to it without checking wraps,
    /// so -1 becomes 4294967295.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5Desktop_tag* gel(std.ff* p0, uint p1);

    /// <summary>
    /// Casting this uint result to int turns any value above 2147483647 into a negative number,
    /// which matters when it is compared against int indexes.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint gem(std.ff* p0);

    /// <summary>
    /// Same parameter and return shape as gel and gem, but for std.fg and V5Window_tag.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5Window_tag* gen(std.fg* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint geo(std.fg* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gep(boost.fh* p0);

    /// <summary>
    /// p3 is boost.signals2's connect_position value, whose at_front and at_back members choose
    /// where a connection goes in a signal's slot order. The result is a connection pointer of the
    /// same type as p1.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.signals2.connection* geq(boost.signals2.fi* p0, boost.signals2.connection* p1, boost.signals2.fc* p2, boost.signals2.connect_position p3);

    /// <summary>
    /// ger and ges both take a vrms5.ca pointer; gfu and gfv later take that same pointer together
    /// with a std.bx or std.fj pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.signals2.fi* ger(vrms5.ca* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.fj* ges(vrms5.ca* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void geu(boost.signals2.detail.fl* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gev(boost.fn* p0);

    /// <summary>
    /// Two std.gi pointers in and a one-byte bool out. The U1 marshalling has the same reason as in
    /// gdu.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gew(std.gi* p0, std.gi* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.fe* gex(std.gi* p0);

    /// <summary>
    /// gey and gez have identical parameter types, so the compiler can't catch one being called in
    /// place of the other.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.gi* gey(std.gk* p0, std.gi* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.gi* gez(std.gk* p0, std.gi* p1);

    /// <summary>
    /// gfa and gfb also share a signature: a std.eg pointer in and a picojson.value pointer out.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe picojson.value* gfa(std.eg* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe picojson.value* gfb(std.eg* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfc(boost.jh* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfd(boost.signals2.detail.le* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfe(boost.signals2.detail.mw* p0);

    /// <summary>
    /// Both arguments and the result have the same pointer type, so the returned address can be
    /// passed straight into another such call.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.fd* gff(boost.fd* p0, boost.fd* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfg(std.nw* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfh(std.ol* p0);

    /// <summary>
    /// The second parameter is a nested native type under libv5liteWrapper.h.__l2; its C# struct
    /// layout has to match the native one byte for byte.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.signals2.fc* gfi(boost.signals2.fc* p0, libv5liteWrapper.h.__l2.fa* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0);

    /// <summary>
    /// gfj is overloaded: this form takes a size and the form further down does not. C# picks the
    /// native entry point by argument count, so adding or dropping the uint changes which function
    /// runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfj(void* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfk(boost.bad_function_call* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfl(boost.signals2.mutex* p0);

    /// <summary>
    /// The two vrms5.ca** arguments point at pointer slots. Pointer arithmetic between them counts
    /// ca* elements, which are 4 bytes each on x86.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.vf* gfm(std.vf* p0, vrms5.ca** p1, vrms5.ca** p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe vrms5.ca** gfn(std.vh* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfo(std.vh* p0);

    /// <summary>
    /// p1 is a std.vf struct passed by value, so its bytes are copied onto the native stack. A C#
    /// layout that differs from the native one shifts every byte that follows.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.vh* gfp(std.vh* p0, std.vf p1, std.vi* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.vi* gfq(std.vi* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe vrms5.FeatureFlags* gfr(boost.vg* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe vrms5.FeatureFlags* gfs(boost.cb* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gft(boost.signals2.fi* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfu(vrms5.ca* p0, std.bx* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfv(vrms5.ca* p0, std.fj* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfw(boost.er* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint* gfx(std.cc* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint gfy(std.cc* p0);

    /// <summary>
    /// This is the only 64-bit integer argument in these declarations; the sizes elsewhere are
    /// uint. On x86 it takes two stack slots.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.fj* gfz(std.fj* p0, ulong p1);

    /// <summary>
    /// gga is overloaded with a two-argument form below, and C# picks between them by argument
    /// count.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.cb* gga(boost.cb* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggb(boost.optional_detail.vv* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggc(boost.vx* p0);

    /// <summary>
    /// ggd and ggf differ only in their second argument, boost.cb against boost.vg, and both return
    /// a boost.bz pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.bz* ggd(boost.bz* p0, boost.cb* p1, vrms5.ca* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.vg* gge(boost.vg* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.bz* ggf(boost.bz* p0, boost.vg* p1, vrms5.ca* p2);

    /// <summary>
    /// The two-argument gga has both parameters and the result of the same type, so calls can be
    /// chained on the returned address.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.cb* gga(boost.cb* p0, boost.cb* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe vrms5.ca* ggg(vrms5.ca* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggh(boost.detail.wc* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggi(boost.exception_detail.ws* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggj(boost.exception_detail.wt* p0);

    /// <summary>
    /// DllImport with SetLastError=true makes the marshaller save the thread's last Win32 error
    /// right after the call, to be read with Marshal.GetLastWin32Error. Cdecl means the caller pops
    /// the arguments. __std_terminate ends the process and does not return.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __std_terminate();

    /// <summary>
    /// sbyte* is the C# view of a native char*. A managed string has to be turned into bytes and
    /// pinned or copied to native memory first, because a raw pointer gets no string marshalling.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggk(sbyte* p0);

    /// <summary>
    /// Takes a google_breakpad.ExceptionHandler pointer, the object from the Breakpad
    /// crash-reporting library.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggl(google_breakpad.ExceptionHandler* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* ggm(uint p0);

    /// <summary>
    /// The result is a google_breakpad.ReportResult enum value returned by value. p0 is the
    /// CrashReportSender the call works on, and the other four arguments are native std objects
    /// passed by address.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe google_breakpad.ReportResult ggo(google_breakpad.CrashReportSender* p0, std.gs* p1, std.xl* p2, std.xl* p3, std.gs* p4);

    /// <summary>
    /// The result has the same type as p0, so it can be used at once as the sender for ggo.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe google_breakpad.CrashReportSender* ggp(google_breakpad.CrashReportSender* p0, std.gs* p1);

    /// <summary>
    /// WideCharToMultiByte(codePage, flags, source, sourceChars, dest, destBytes, defaultChar,
    /// usedDefault). With destBytes 0 it returns the size needed. With sourceChars -1 the count
    /// includes the terminator, so U+00E9 converted to UTF-8 (code page 65001) gives 3 bytes: 2 for
    /// the character and 1 for the zero. For UTF-8, defaultChar and usedDefault must be null.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    /// <summary>
    /// The single-argument overload of gfj; see the two-argument form for how C# chooses between
    /// them.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gfj(void* p0);

    /// <summary>
    /// These C++ runtime exception helpers take untyped pointers, so each one has to receive memory
    /// laid out the way the runtime expects; no type check happens at the boundary.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    /// <summary>
    /// Returns the size as an int with no arguments, so the result depends only on the runtime and
    /// not on any particular exception.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// StdCall, unlike the neighbouring Cdecl helpers, so the callee pops the arguments. p0 is the
    /// exception object and p1 the throw info that describes its type. The call raises a C++
    /// exception and does not return.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    /// <summary>
    /// Calls the C runtime's invalid-parameter handler and then ends the process, even if a custom
    /// handler returns.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    /// <summary>
    /// Copies an exception_ptr held in untyped storage. Each copy created here needs a matching
    /// __ExceptionPtrDestroy.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrDestroy(void* p0);

    /// <summary>
    /// Frees the message text in a __std_exception_data only when that record's free flag is set,
    /// so a record that points at a literal is left alone.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

    /// <summary>
    /// p0 is the source record and p1 the destination. The message is duplicated when it is owned,
    /// so the two records can be destroyed independently.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    /// <summary>
    /// memmove(dest, source, bytes) copies correctly even when the ranges overlap and returns dest.
    /// The byte count is a 32-bit uint here.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    /// <summary>
    /// DefWindowProcW(hwnd, message, wParam, lParam) does the default handling for any message a
    /// window procedure doesn't handle. Here wParam is uint and lParam and the result are int, the
    /// x86 widths of WPARAM, LPARAM and LRESULT.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DefWindowProcW(HWND__* p0, uint p1, uint p2, int p3);

    /// <summary>
    /// Posts WM_QUIT with this exit code to the calling thread's queue. A GetMessage loop then
    /// returns 0 and ends, and the code is carried in the message's wParam.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PostQuitMessage(int p0);

    /// <summary>
    /// Sends WM_PAINT straight to the window procedure, bypassing the queue, and only when the
    /// update region is not empty.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int UpdateWindow(HWND__* p0);

    /// <summary>
    /// The result tells whether the window was visible before the call, not whether the call
    /// worked. Zero means it was hidden.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ShowWindow(HWND__* p0, int p1);

    /// <summary>
    /// Returns the previous value at index p1. A previous value of 0 looks the same as failure, so
    /// the last error has to be cleared before the call to tell the two apart. Negative indexes
    /// select window attributes, such as -16 for GWL_STYLE.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetWindowLongW(HWND__* p0, int p1, int p2);

    /// <summary>
    /// Reads a 32-bit window value. Negative p1 values select system attributes, and non-negative
    /// ones are byte offsets into the extra window memory set up at class registration.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetWindowLongW(HWND__* p0, int p1);

    /// <summary>
    /// Argument order: extended style, class name, title, style, x, y, width, height, parent, menu,
    /// instance, creation parameter. p1 may be the ushort atom from RegisterClassExW placed in the
    /// pointer's low word. Null is returned on failure, and the error is saved because of
    /// SetLastError.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* CreateWindowExW(uint p0, char* p1, char* p2, uint p3, int p4, int p5, int p6, int p7, HWND__* p8, HMENU__* p9, HINSTANCE__* p10, void* p11);

    /// <summary>
    /// Returns the class atom, or 0 on failure. Registering a name that is already registered
    /// fails, so a second registration of the same class gets 0.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ushort RegisterClassExW(tagWNDCLASSEXW* p0);

    /// <summary>
    /// Stock GDI objects belong to the system and don't need to be deleted after use.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* GetStockObject(int p0);

    /// <summary>
    /// With a null instance, p1 is a predefined cursor id placed in the pointer's low word, for
    /// example 32512 for the standard arrow.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HICON__* LoadCursorW(HINSTANCE__* p0, char* p1);

    /// <summary>
    /// With a null instance, p1 is a predefined icon id in the pointer's low word, for example
    /// 32512 for the default application icon.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HICON__* LoadIconW(HINSTANCE__* p0, char* p1);

    /// <summary>
    /// A null name returns the running executable's module handle. No reference is added, so the
    /// handle needs no FreeLibrary.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HINSTANCE__* GetModuleHandleW(char* p0);

    /// <summary>
    /// A std.bx pointer and a uint in, a std.bx pointer of the same type out.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.bx* ggq(std.bx* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe picojson.value* ggr(picojson.value* p0, std.bx* p1);

    /// <summary>
    /// A one-byte bool for a picojson.value and a std.bx, marshalled as U1 like gdu.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool ggs(picojson.value* p0, std.bx* p1);

    /// <summary>
    /// The order of the MethodImplOptions flags doesn't matter: Unmanaged | PreserveSig is the same
    /// value as PreserveSig | Unmanaged.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggt(IAsyncRequest* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe IAsyncRequest* ggu(IAsyncRequest* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggv(boost.ej* p0);

    /// <summary>
    /// The returned char pointer gets no marshalling. Marshal.PtrToStringAnsi would read it only up
    /// to the first zero byte, so it helps only if the native text ends with one.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* ggw(std.aaq* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ggx(std.aaq* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.aaq* ggy(std.aaq* p0, std.aaq* p1);

    /// <summary>
    /// ggz and gha work on a std.adb: one returns a byte pointer for a uint, and the other takes a
    /// byte pointer back.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe byte* ggz(std.adb* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gha(std.adb* p0, byte* p1);

    /// <summary>
    /// The four declarations starting here all take a std.adc: one returns a V5Device pointer for a
    /// uint, one returns a uint, one returns nothing, and one takes two std.adc pointers.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5Device* ghb(std.adc* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint ghc(std.adc* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ghd(std.adc* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.adc* ghe(std.adc* p0, std.adc* p1);

    /// <summary>
    /// Many declarations from here come in pairs. One takes a boost type and returns a pointer to a
    /// V5 or VM5 type. The other takes two pointers of a boost type and returns that same type.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe VM5TranslatorLanguage_tag* ghf(boost.acs* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5VoiceProcessing_tag* ghg(boost.acp* p0);

    /// <summary>
    /// Both parameters and the result are boost.acp pointers; ghg reads a V5VoiceProcessing_tag
    /// pointer from the same type.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acp* ghh(boost.acp* p0, boost.acp* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5Participant_tag* ghi(boost.abx* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abx* ghj(boost.abx* p0, boost.abx* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5ConferenceStatus_tag* ghk(boost.abw* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abw* ghl(boost.abw* p0, boost.abw* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.ade* ghm(boost.aby* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aby* ghn(boost.aby* p0, boost.aby* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abz* gho(std.ade* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint ghp(std.ade* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ghq(std.ade* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.ade* ghr(std.ade* p0, std.ade* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5ParticipantWrapper_tag* ghs(boost.abz* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abz* ght(boost.abz* p0, boost.abz* p1);

    /// <summary>
    /// Returns a one-byte bool for a boost.abu, marshalled as U1 like the picojson checks above.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool ghu(boost.abu* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5PasswordInfo_tag* ghv(boost.abu* p0);

    /// <summary>
    /// ghw and the two-argument ghx share a signature, so only the name chooses which native code
    /// runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abu* ghw(boost.abu* p0, boost.abu* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abu* ghx(boost.abu* p0, boost.abu* p1);

    /// <summary>
    /// The one-argument ghx overload; C# picks it over the two-argument form by argument count.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abu* ghx(boost.abu* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5WindowsAndDesktops* ghy(boost.aca* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aca* ghz(boost.aca* p0, boost.aca* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5DeviceConfiguration* gia(boost.abv* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abv* gib(boost.abv* p0, boost.abv* p1);

    /// <summary>
    /// Returns a vrms5.IVideoSubscriber pointer read from a boost.aah. gzf is the matching
    /// two-pointer form.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe vrms5.IVideoSubscriber* gic(boost.aah* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aah* gzf(boost.aah* p0, boost.aah* p1);

    /// <summary>
    /// gid, gie, gif and gig all take a std.adf pointer. gie also takes a V5EnqueteAttribute_tag
    /// pointer, and gid takes a uint.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gid(std.adf* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gie(std.adf* p0, V5EnqueteAttribute_tag* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gif(std.adf* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.adf* gig(std.adf* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gih(std.cd* p0, uint p1);

    /// <summary>
    /// gii and gzh have the same parameter types, so swapping them compiles without any warning.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gii(std.cd* p0, std.bx* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gzh(std.cd* p0, std.bx* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gij(std.cd* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.cd* gik(std.cd* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gil(boost.adg* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.bx* gim(boost.adg* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint gin(std.bx* p0);

    /// <summary>
    /// Returns a raw char pointer with no marshalling; gin on the same std.bx returns a uint.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* gio(std.bx* p0);

    /// <summary>
    /// gip and giq share a signature: a std.bx and a std.ic in, a std.ic pointer out.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.ic* gip(std.bx* p0, std.ic* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.ic* giq(std.bx* p0, std.ic* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.bx* gwl(std.bx* p0, std.bx* p1);

    /// <summary>
    /// The seven functions from here to gix each read one pointer from one boost type: audio, voice
    /// translation, share, device, chat and conference sinks from aao down to aaj, then a
    /// vrms5.V5Client from aai.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe libv5liteWrapper.V5AudioEventSink* gir(boost.aao* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe libv5liteWrapper.VM5VoiceTranslationEventSink* gis(boost.aan* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe libv5liteWrapper.V5ShareEventSink* git(boost.aam* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe libv5liteWrapper.V5DeviceEventSink* giu(boost.aal* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe libv5liteWrapper.V5ChatEventSink* giv(boost.aak* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe libv5liteWrapper.V5ConferenceEventSink* giw(boost.aaj* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe vrms5.V5Client* gix(boost.aai* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void giy(boost.aai* p0);

    /// <summary>
    /// Each declaration from here to gjf takes and returns a pointer of the same boost type. The
    /// types are the same aai to aao used by the sink readers above.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aao* giz(boost.aao* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aan* gja(boost.aan* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aam* gjb(boost.aam* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aal* gjc(boost.aal* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aak* gjd(boost.aak* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aaj* gje(boost.aaj* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aai* gjf(boost.aai* p0);

    /// <summary>
    /// Takes a std.aaq and a char pointer, so the text has to be in native memory already.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.aaq* gjg(std.aaq* p0, sbyte* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.aaq* gjh(std.aaq* p0);

    /// <summary>
    /// gjj through gjo pair boost.abo to abt with boost.aaj to aao in order, aaj with abo up to aao
    /// with abt. Each also takes a boost.detail.sp_empty by value, a tag from boost's shared_ptr
    /// internals.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abo* gjj(boost.abo* p0, boost.aaj* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abp* gjk(boost.abp* p0, boost.aak* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abq* gjl(boost.abq* p0, boost.aal* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abr* gjm(boost.abr* p0, boost.aam* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abs* gjn(boost.abs* p0, boost.aan* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abt* gjo(boost.abt* p0, boost.aao* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.abu* gjp(boost.abu* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.adg* gjq(boost.adg* p0, std.bx* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gjr(boost.abz* p0, void* p1);

    /// <summary>
    /// From here to glm, each msclr type from aar to abn builds a boost type from acb to ada, and
    /// the next declaration takes that boost type as its second argument and returns a boost.ej
    /// pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acb* gjs(boost.acb* p0, msclr.aar* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gjt(boost.ej* p0, boost.acb* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acc* gju(boost.acc* p0, msclr.aas* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gjv(boost.ej* p0, boost.acc* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acd* gjw(boost.acd* p0, msclr.aat* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gjx(boost.ej* p0, boost.acd* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ace* gjy(boost.ace* p0, msclr.aau* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gjz(boost.ej* p0, boost.ace* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acf* gka(boost.acf* p0, msclr.aav* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkb(boost.ej* p0, boost.acf* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acg* gkc(boost.acg* p0, msclr.aaw* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkd(boost.ej* p0, boost.acg* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ach* gke(boost.ach* p0, msclr.aax* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkf(boost.ej* p0, boost.ach* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aci* gkg(boost.aci* p0, msclr.aay* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkh(boost.ej* p0, boost.aci* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acj* gki(boost.acj* p0, msclr.aaz* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkj(boost.ej* p0, boost.acj* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acl* gkk(boost.acl* p0, msclr.aba* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkl(boost.ej* p0, boost.acl* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acm* gkm(boost.acm* p0, msclr.abb* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkn(boost.ej* p0, boost.acm* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acn* gko(boost.acn* p0, msclr.abc* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkp(boost.ej* p0, boost.acn* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aco* gkq(boost.aco* p0, msclr.abd* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkr(boost.ej* p0, boost.aco* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acq* gks(boost.acq* p0, msclr.abe* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkt(boost.ej* p0, boost.acq* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acr* gku(boost.acr* p0, msclr.abf* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gkv(boost.ej* p0, boost.acr* p1, boost.detail.sp_empty p2);

    /// <summary>
    /// boost.acs gets only this one-argument same-type form, not an msclr builder; ghf reads a
    /// VM5TranslatorLanguage_tag from it.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acs* gkw(boost.acs* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.act* gkx(boost.act* p0, msclr.abg* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gky(boost.ej* p0, boost.act* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acu* gkz(boost.acu* p0, msclr.abh* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gla(boost.ej* p0, boost.acu* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acv* glb(boost.acv* p0, msclr.abi* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* glc(boost.ej* p0, boost.acv* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acw* gld(boost.acw* p0, msclr.abj* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gle(boost.ej* p0, boost.acw* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acx* glf(boost.acx* p0, msclr.abk* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* glg(boost.ej* p0, boost.acx* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acy* glh(boost.acy* p0, msclr.abl* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* gli(boost.ej* p0, boost.acy* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.acz* glj(boost.acz* p0, msclr.abm* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* glk(boost.ej* p0, boost.acz* p1, boost.detail.sp_empty p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ada* gll(boost.ada* p0, msclr.abn* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.ej* glm(boost.ej* p0, boost.ada* p1, boost.detail.sp_empty p2);

    /// <summary>
    /// Two boost.aai pointers in and one out, the same pattern as the other two-pointer same-type
    /// functions.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aai* gln(boost.aai* p0, boost.aai* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glo(boost.optional_detail.adt* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.adg* glp(boost.adg* p0);

    /// <summary>
    /// glq through glv hand each wrapper event sink to the boost type that the matching giw to gir
    /// reads it back from, aaj with the conference sink up to aao with the audio sink.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glq(boost.aaj* p0, libv5liteWrapper.V5ConferenceEventSink* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glr(boost.aak* p0, libv5liteWrapper.V5ChatEventSink* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gls(boost.aal* p0, libv5liteWrapper.V5DeviceEventSink* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glt(boost.aam* p0, libv5liteWrapper.V5ShareEventSink* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glu(boost.aan* p0, libv5liteWrapper.VM5VoiceTranslationEventSink* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glv(boost.aao* p0, libv5liteWrapper.V5AudioEventSink* p1);

    /// <summary>
    /// From here to gmu, each declaration takes one boost.detail pointer and returns nothing. The
    /// types run in order from aej to afh, one type per function.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glw(boost.detail.aej* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glx(boost.detail.aek* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gly(boost.detail.ael* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void glz(boost.detail.aem* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gma(boost.detail.aen* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmb(boost.detail.aeo* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmc(boost.detail.aep* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmd(boost.detail.aeq* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gme(boost.detail.aer* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmf(boost.detail.aes* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmg(boost.detail.aet* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmh(boost.detail.aeu* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmi(boost.detail.aev* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmj(boost.detail.aew* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmk(boost.detail.aex* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gml(boost.detail.aey* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmm(boost.detail.aez* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmn(boost.detail.afa* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmo(boost.detail.afb* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmp(boost.detail.afc* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmq(boost.detail.afd* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmr(boost.detail.afe* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gms(boost.detail.aff* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmt(boost.detail.afg* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmu(boost.detail.afh* p0);

    /// <summary>
    /// Cdecl with SetLastError, taking a char pointer; the text bytes must already be in native
    /// memory.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmv(sbyte* p0);

    /// <summary>
    /// Failure shows up only in the returned V5CODE_tag; the interop layer never turns a status
    /// code into an exception.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern V5CODE_tag gmw();

    /// <summary>
    /// The two char pointers get no marshalling. The four uint arguments and the V5LogLevel and
    /// V5PlatformType enums are passed by value, and the status comes back as a V5CODE_tag.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe V5CODE_tag gmx(sbyte* p0, V5LogLevel p1, sbyte* p2, uint p3, uint p4, uint p5, V5PlatformType p6);

    /// <summary>
    /// The client rectangle always starts at 0,0, so right and bottom give the size; an 800 by 600
    /// client area gives {0, 0, 800, 600}.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetClientRect(HWND__* p0, tagRECT* p1);

    /// <summary>
    /// A DllImport that takes and returns a boost.aai pointer using Cdecl, so the caller pops the
    /// argument.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.aai* gmy(boost.aai* p0);

    /// <summary>
    /// atoi reports no error: "12ab" gives 12 and "abc" gives 0, so 0 can't be told apart from bad
    /// input. strtol below reports where parsing stopped.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int atoi(sbyte* p0);

    /// <summary>
    /// ThisCall passes p0 in ECX on x86 as the C++ this pointer, so p0 has to be the Connection the
    /// member function works on.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gmz(vrms5.signals.Connection* p0);

    /// <summary>
    /// The first argument is the this object, and the result has the same type, so calls can be
    /// chained on the returned address.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe vrms5.signals.Connection* gyg(vrms5.signals.Connection* p0, vrms5.signals.Connection* p1);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe vrms5.signals.Connection* fju(vrms5.signals.Connection* p0);

    /// <summary>
    /// gna takes two boost.signals2.connection pointers and returns one; gnb takes one and returns
    /// nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.signals2.connection* gna(boost.signals2.connection* p0, boost.signals2.connection* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gnb(boost.signals2.connection* p0);

    /// <summary>
    /// gnc, gnd, gne, gnf, gny and gob each take one event sink interface pointer, one sink type
    /// per function.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gnc(IVM5VoiceTranslationEventSink* p0);

    /// <summary>
    /// MultiByteToWideChar(codePage, flags, source, sourceBytes, dest, destChars). With destChars 0
    /// it returns the size needed. With sourceBytes -1 the count includes the terminator, so "abc"
    /// gives 4.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gnd(IV5AudioEventSink* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gne(IV5ChatEventSink* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gnf(IV5ConferenceEventSink* p0);

    /// <summary>
    /// gng, gnh, gni and gnj work with std.akl and std.akn: gnh reads a std.akm from a std.akl, and
    /// gni returns a uint for a std.akn.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.akl* gng(std.akl* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.akm* gnh(std.akl* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint gni(std.akn* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.akl* gnj(std.akn* p0, std.akl* p1);

    /// <summary>
    /// Returns an int read from a boost.akp. gnm and gnn read double pointers from the same type.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int gnk(boost.akp* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.oe* gnl(std.ny* p0, std.oe* p1);

    /// <summary>
    /// The result is a pointer to a pointer, so two dereferences reach the
    /// VM5TransStateLogInfo_tag, and either level may be null.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe VM5TransStateLogInfo_tag** gnm(boost.akp* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe VM5TransSpeechInfo_tag** gnn(boost.akp* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.ok* gno(std.ok* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gnp(boost.exception_detail.ama* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gnq(boost.exception_detail.amb* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe boost.fn* gnr(boost.fn* p0, boost.fn* p1);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void gns();

    /// <summary>
    /// calloc(count, size) returns count × size bytes, all zero; calloc(4, 8) gives 32 zero bytes.
    /// It returns null when memory runs out or when the product would overflow.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* calloc(uint p0, uint p1);

    /// <summary>
    /// Converts a multibyte sequence to a wide char using the conversion state p3 and the locale
    /// data p4. Both have to stay the same objects across calls that continue one sequence.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _Mbrtowc(char* p0, sbyte* p1, uint p2, _Mbstatet* p3, _Cvtvec* p4);

    /// <summary>
    /// Returns 0 when both records describe the same type, like strcmp, so a nonzero result means
    /// the types differ.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __std_type_info_compare(__std_type_info_data* p0, __std_type_info_data* p1);

    /// <summary>
    /// These three ThisCall functions take a std._Locinfo as the this pointer in ECX; gnt also
    /// fills the caller's _Cvtvec and returns it.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe _Cvtvec* gnt(std._Locinfo* p0, _Cvtvec* p1);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ushort* gnu(std._Locinfo* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ushort* gnv(std._Locinfo* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.nx* gnw(std.nx* p0);

    /// <summary>
    /// A one-byte bool from a boost.signals2.detail object and two std.mv pointers, marshalled as
    /// U1.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool gnx(boost.signals2.detail.of* p0, std.mv* p1, std.mv* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gny(IV5DeviceEventSink* p0);

    /// <summary>
    /// gnz and goa share a Cdecl signature that takes a char pointer, so the name alone chooses the
    /// native entry point.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gnz(sbyte* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void goa(sbyte* p0);

    /// <summary>
    /// strtol(text, end, base) sets *end to the first unparsed char. Base 0 detects the prefix, so
    /// "0x1A" gives 26 and "017" gives 15. On overflow it returns 2147483647 or -2147483648 and
    /// sets errno to ERANGE, 34.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strtol(sbyte* p0, sbyte** p1, int p2);

    /// <summary>
    /// Returns the address of the calling thread's errno, so the value has to be read on the same
    /// thread right after the call that set it.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int* _errno();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gob(IV5ShareEventSink* p0);

    /// <summary>
    /// Every GetDC has to be matched by ReleaseDC on the same window, or the device context stays
    /// taken.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ReleaseDC(HWND__* p0, HDC__* p1);

    /// <summary>
    /// Index 88, LOGPIXELSX, returns 96 at 100 percent scaling and 144 at 150 percent. A process
    /// that isn't DPI-aware is told 96 whatever the scaling.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetDeviceCaps(HDC__* p0, int p1);

    /// <summary>
    /// A null window returns the device context for the whole screen; it still needs ReleaseDC with
    /// a null window.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HDC__* GetDC(HWND__* p0);

    /// <summary>
    /// Another ThisCall member on vrms5.signals.Connection; p0 is the this pointer passed in ECX.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void goc(vrms5.signals.Connection* p0);

    /// <summary>
    /// Calls the invalid-parameter handler. If a custom handler returns, execution carries on after
    /// this call, unlike the noreturn form.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// Runs the registered exit and termination routines and flushes streams, but leaves the
    /// process running.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    /// <summary>
    /// The delay is in milliseconds and rounded to the system timer tick. Sleep(0) only gives up
    /// the rest of the time slice to ready threads of the same priority.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Ends the process at once without running atexit handlers, so _cexit work is skipped.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    /// <summary>
    /// Sets the C runtime's global stack-protection cookie. It has to run before any function that
    /// checks the cookie returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Calls the current terminate handler, which by default aborts; this call does not return to
    /// its caller.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();
}
