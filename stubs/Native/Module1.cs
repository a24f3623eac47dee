// Stand-in: declarations of the native functions of the mixed-mode engine module (the C++/CLI "<Module>" class)
// that the managed wrapper files call. Only the two gcroot getters are managed code; the rest are
// native (no body here): they are reached only from the engine's own callbacks, which this build does not have.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void* @new(uint p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void delete(void* p0, uint p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void eqk(boost.detail.shared_count* a);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern sbyte* dta(std.bx* s);

    // boost::signals2::connection
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void gnb(boost.signals2.connection* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void gek(boost.signals2.connection* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.cb* gga(boost.cb* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.cb* gga(boost.cb* p0, boost.cb* p1);

    // shared_ptr holders of the client, the sinks, renderers and pixel vectors
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.aai* gjf(boost.aai* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.aaj* gje(boost.aaj* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.aak* gjd(boost.aak* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.aal* gjc(boost.aal* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.aam* gjb(boost.aam* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.aai* gln(boost.aai* p0, boost.aai* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void glq(boost.aaj* p0, libv5liteWrapper.V5ConferenceEventSink* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void glr(boost.aak* p0, libv5liteWrapper.V5ChatEventSink* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void gls(boost.aal* p0, libv5liteWrapper.V5DeviceEventSink* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void glt(boost.aam* p0, libv5liteWrapper.V5ShareEventSink* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void giy(boost.aai* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern vrms5.V5Client* gix(boost.aai* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern libv5liteWrapper.V5ConferenceEventSink* giw(boost.aaj* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern libv5liteWrapper.V5ChatEventSink* giv(boost.aak* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern libv5liteWrapper.V5DeviceEventSink* giu(boost.aal* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern libv5liteWrapper.V5ShareEventSink* git(boost.aam* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.bz* exm(boost.bz* p0, boost.bz* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.aae* fmc(boost.aae* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.aae* fmc(boost.aae* p0, boost.aae* p1);

    // permission bits (std::vector<bool>)
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern std.fj* ges(vrms5.ca* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint esj(std.fj* self);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern bool esk(std.fj* self, uint pos);

    // permission flags: the shared flags object, one bit group, and the change signal of a group
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.cb* GetFeatureFlags(V5NativeFeaturePermissions_tag* flags);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.bz* GetPermissionGroup(V5NativeFeaturePermissions_tag* flags, int group);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern boost.signals2.connection* ConnectObserver(boost.bz* bits, WeakReference<libv5liteWrapper.BitArrayObserver> observer);

    // statistics vectors: size() and operator[]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint edi(std.cd* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern std.bx* edh(std.cd* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint eda(std.gc* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoParticipantStatisticsInfo* ecz(std.gc* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint ecy(std.gb* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoMediaConnectionTransportStatisticsInfo* ecx(std.gb* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint ecw(std.ga* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoRoomStatisticsInfo* ecv(std.ga* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint ecu(std.fz* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoRemoteRendererStreamStatisticsInfo* ect(std.fz* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint ecs(std.fy* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoRemoteSpeakerStreamStatisticsInfo* ecr(std.fy* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint ecq(std.fx* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoLocalVideoSourceStatisticsInfo* ecp(std.fx* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint eco(std.fw* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoLocalMicrophoneStatisticsInfo* ecn(std.fw* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint ecm(std.fv* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoLocalSpeakerStatisticsInfo* ecl(std.fv* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint eck(std.fu* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoUserStatisticsInfo* ecj(std.fu* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint edg(std.gf* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoLocalRendererStreamStatisticsInfo* edf(std.gf* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint ede(std.ge* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoRemoteVideoSourceStatisticsInfo* edd(std.ge* v, uint i);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern uint edc(std.gd* v);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern V5VidyoRemoteMicrophoneStatisticsInfo* edb(std.gd* v, uint i);

    // Win32 (user32/gdi32)
    [DllImport("user32.dll")] internal static extern HDC__* GetDC(int hWnd);
    /// <summary>
    /// As with GetDC, hWnd is a 32-bit int in this stub rather than the pointer-sized HWND of the
    /// Win32 signature. The return value is 1 when the DC was released and 0 when it was not.
    /// </summary>
    [DllImport("user32.dll")] internal static extern int ReleaseDC(int hWnd, HDC__* hDC);
    [DllImport("gdi32.dll")] internal static extern int GetDeviceCaps(HDC__* hdc, int index);

    // gcroot slots holding the managed renderer / subscriber
    internal static vrms5cli.VideoRenderer dnv(msclr.aag* root) {
        // The slot is read as a 4-byte int, whereas msclr's gcroot stores its GCHandle as a
        // pointer-sized void*, so the two layouts agree only in a 32-bit process. Like gcroot, the
        // getter then turns the handle back into a GCHandle and casts its Target.
        System.IntPtr handlePtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return (vrms5cli.VideoRenderer)handle.Target;
    }
    internal static vrms5cli.VideoSubscriber flq(msclr.aix* a) {
        IntPtr i = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle ha = ((System.Runtime.InteropServices.GCHandle)i);
        return ((vrms5cli.VideoSubscriber)ha.Target);
    }
}

// Native helpers of the pixel vector holder and the frame copy (no body here).
internal static unsafe class NativeMethods
{
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void ReleaseSharedCount(boost.detail.shared_count* pn);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void Delete(void* p, uint size);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void AssignPixels(std.PixelVector* pixels, VideoRawFrame_tag* frame);
}

// Native boost::signals2 connection helpers (no body here).
internal static unsafe class NativeSignals
{
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void Disconnect(vrms5.signals.Connection* c);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)] internal static extern void Delete(vrms5.signals.Connection* c);
}
