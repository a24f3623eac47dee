/*
 * Converts native conference, participant, device and statistics structures into managed objects
 * by reading fields at fixed byte offsets from raw pointers, and wraps native handles in
 * disposable owners. BitArrayObserver keeps a 32-bit BitArray snapshot that Update replaces from a
 * native bit container before raising OnChange. FeatureFlags answers its nine permission indexers
 * by reading one bit from the matching observer's current snapshot. BitArraySharedPtr,
 * FeatureFlagsSharedPtr and AutoDisconnect each release an 8-byte native block on Dispose and then
 * null their pointer, so a second Dispose does nothing. The offset-based constructors depend on
 * the native layout exactly, with pointers four bytes wide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using libv5liteWrapper;
using vrms5tools;
using vrms5;

public class V5RecordStatusCli
{
    public vrms5cli.V5RecordOperateType_tag operate;
    public string displayName;
    public string participantID;
    public V5RecordStatusCli(){}
}

public class V5SpecifiedBandwidthCli
{
    public bool specifiedByAdmin;
    public long upStreamBandwidth;
    public long downStreamBandwidth;
    public long videoquality;
    public V5SpecifiedBandwidthCli(){}
}

public class V5ConferenceStatusCli
{
    public string ConferenceName;
    public string RoomName;
    public string ConferenceURL;
    public string ConferencePinCode;
    public string DocumentSender;
    public string LegacySipAddress;
    public string LegacyH323Address;
    public string TeleConferenceURL;
    public string TeleConferencePasscode;
    public V5RecordStatusCli RecordStartStatus;
    public V5RecordStatusCli RecordStopStatus;
    public long ConferenceStartTime;
    public long ConferenceEndTime;
    public long RemainTime;
    public long PastTime;
    public long NextConferenceStartTime;
    public long NextConferenceEndTime;
    public long MaintenanceStartTime;
    public long MaintenanceRemainTime;
    public long MaintenanceEndTime;
    public V5SpecifiedBandwidthCli SpecifiedBandwidthInfo;
    public bool isReserved;
    public bool isRecoading;
    public bool isLocked;
    public bool allowRecord;
    public vrms5cli.V5RecordingType_tag autoRecord;
    public vrms5cli.V5EnqueteAnswerSaveState_tag enqueteSaveMode;
    /// <summary>
    /// Each Old* field pairs with a current field of the same name and with a *Changed flag, but
    /// nothing in this class compares them or sets them; whoever fills the object must keep the
    /// three in step.
    /// </summary>
    public string OldConferenceName;
    public string OldDocumentSender;
    public long OldRemainTime;
    public long OldNextConferenceStartTime;
    public long OldNextConferenceEndTime;
    public long OldMaintenanceStartTime;
    public long OldMaintenanceRemainTime;
    public long OldMaintenanceEndTime;
    public bool OldisRecoading;
    public bool OldisLocked;
    public bool ConferenceNameChanged;
    public bool DocumentSenderChanged;
    public bool RemainTimeChanged;
    public bool NextConferenceStartTimeChanged;
    public bool NextConferenceEndTimeChanged;
    public bool MaintenanceStartTimeChanged;
    public bool MaintenanceRemainTimeChanged;
    public bool MaintenanceEndTimeChanged;
    public bool isRecoadingChanged;
    public bool isLockedChanged;
    public V5ConferenceStatusCli(){}
}

namespace libv5liteWrapper.signals
{
    public partial class AutoDisconnect : IDisposable
    {
        /// <summary>
        /// Owned native connection block; null once released, and every release path checks for
        /// null first, so that state means nothing is left to free.
        /// </summary>
        private unsafe boost.signals2.connection* p;
        /// <summary>
        /// Calls gnb on the connection, then gek, and only then gives the 8-byte block back through
        /// Module1.delete. Clearing p afterwards is what makes a second Dispose skip all three
        /// calls.
        /// </summary>
        private unsafe void DestroyConnection()
        { 
            boost.signals2.connection* connection = p;
            if (connection != null) Module1.gnb(connection);
            boost.signals2.connection* owned = p;
            if (owned != null)
            {
                Module1.gek(owned);
                Module1.delete((void*)owned, 8u);
            }
            p = null;
        }
        /// <summary>
        /// Performs the same steps as DestroyConnection; Dispose(false) takes this path instead.
        /// </summary>
        private unsafe void FinalizeConnection()
        {
            boost.signals2.connection* connection = p;
            if (connection != null) Module1.gnb(connection);
            boost.signals2.connection* owned = p;
            if (owned != null)
            {
                Module1.gek(owned);
                Module1.delete((void*)owned, 8u);
            }
            p = null;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
             if (disposing)
             {
                 DestroyConnection();
             }
             else
             {
                 FinalizeConnection();
             }
        }
        /// <summary>
        /// Suppressing finalization after the explicit release means the native block is released
        /// only once, through the disposing path.
        /// </summary>
        public void Dispose() {Dispose(true); GC.SuppressFinalize(this);}
    } /* eof AutoDisconnect */
}
namespace libv5liteWrapper
{
    public partial class BitArrayObserver : IBitArrayObserver
    {
        private IBitArrayObserver.ChangeEventHandler OnChangeEvent;
        /// <summary>
        /// Volatile so a reader on another thread sees the whole array that Update most recently
        /// assigned, never a half-built one; Update always swaps in a new array and never edits the
        /// current one in place.
        /// </summary>
        private volatile BitArray target;

        #region IBitArrayObserver members
        public virtual event IBitArrayObserver.ChangeEventHandler OnChange
        {
            // Synchronized add and remove lock on the instance, so concurrent subscribers cannot
            // lose each other's handlers while Delegate.Combine and Delegate.Remove rebuild the
            // list.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add 
            {
                OnChangeEvent = (IBitArrayObserver.ChangeEventHandler) Delegate.Combine(OnChangeEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                OnChangeEvent = (IBitArrayObserver.ChangeEventHandler) Delegate.Remove(OnChangeEvent, value);
            }
        }
        [SpecialName]
        protected virtual void raise_OnChange(libv5liteWrapper.IBitArrayObserver value0)
        {
            // Copying the handler list first means an unsubscribe on another thread between the
            // null check and the call cannot make the call land on null.
            IBitArrayObserver.ChangeEventHandler copylocal;
            copylocal = OnChangeEvent;
            if (copylocal != null) copylocal(value0);
        }
        public virtual BitArray Target { 
            get {return target;}
        }
        #endregion

        private vrms5tools.BitArraySharedPtr m_unmanaged;
        private signals.AutoDisconnect m_onChangeConnection;
        
        /// <summary>
        /// Target starts as 32 cleared bits, so reads before the first Update return false. The
        /// shared pointer wrapper is created before listen receives the native object.
        /// </summary>
        public unsafe BitArrayObserver(boost.bz* @unmanaged)
        {
            target = new BitArray(32);
            m_unmanaged = new vrms5tools.BitArraySharedPtr(@unmanaged);
            listen(this,@unmanaged);
            
        }
        internal unsafe void Update(vrms5.ca* @unmanaged)
        {
            uint i;
            // The new array is always 32 bits long, whatever count the native container reports.
            BitArray new_target = new BitArray(32);
            std.fj* bits;
            bits = Module1.ges((vrms5.ca*)@unmanaged);
            uint count;
             count = Module1.esj(bits);
            // count must be at most 32: BitArray.Set throws ArgumentOutOfRangeException for index
            // 32 or higher, and the throw would come before the swap, leaving target unchanged and
            // OnChange not raised.
            for (i=0; i < count; i += 1U)
            {
                new_target.Set((int) i, Module1.esk(bits, i));
            }
            // Publishing the finished array in one assignment, then raising OnChange, lets
            // handlers read the new Target straight away from the sender they receive.
            target = new_target;
            raise_OnChange(this);            
           
        }
        
    }
}
namespace libv5liteWrapper
{
    /// <summary>
    /// conversion
    /// </summary>
    public partial class Utf8UnicodeConverter
    {
        /// <summary>
        /// Passes the result of Module1.dta to the other ToUnicode overload; the statistics class
        /// further down makes the same two calls directly.
        /// </summary>
        unsafe public static string ToUnicode(std.bx* utf8)
        {
            return ToUnicode(Module1.dta(utf8));
        }

    }

}

namespace vrms5tools
{
    public class BitArraySharedPtr : IDisposable
    {
        private unsafe boost.bz* sptr;
        /// <summary>
        /// Asks Module1.@new for an 8-byte block and has exm build the pointer there from sp. If
        /// the block comes back null, sptr stays null and both release methods then do nothing.
        /// </summary>
        public unsafe BitArraySharedPtr(boost.bz* sp)
        {
            boost.bz* created;
            boost.bz* storage = (boost.bz*)Module1.@new(8u);
            if (storage != null)
            {
                created = Module1.exm(storage, sp);
            }
            else
            {
                created = null;
            }
            sptr = created;
        }
        private unsafe void DestroyPointer()
        {
            boost.bz* owned = sptr;
            if (owned != null)
            {
                // The shared_count sits at byte 4 of the 8-byte block, so eqk receives that
                // address before the block itself is freed; the order matters, since the count
                // lives inside the freed memory.
                Module1.eqk((boost.detail.shared_count*)((byte*)owned + 4));
                Module1.delete((void*)owned, 8u);
            }
            // Nulling sptr turns any later Dispose into a no-op instead of a second release of the
            // same block.
            sptr = null;
        }
        private unsafe void FinalizePointer()
        {
            boost.bz* owned = sptr;
            if (owned != null)
            {
                Module1.eqk((boost.detail.shared_count*)((byte*)owned + 4));
                Module1.delete((void*)owned, 8u);
            }
            sptr = null;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches run the same release steps, so the choice only decides which private
            // method is called.
            if (disposing)
            {
                DestroyPointer();
            }
            else
            {
                FinalizePointer();
            }
        }
        public void Dispose() {Dispose(true); GC.SuppressFinalize(this);}
    }

    /// <summary>
    /// Same ownership scheme as BitArraySharedPtr, but for boost.cb pointers.
    /// </summary>
    public class FeatureFlagsSharedPtr : IDisposable
    {
        private unsafe boost.cb* sptr;
        private unsafe void DestroyPointer()
        {
            boost.cb* owned = sptr;
            if (owned != null)
            {
                Module1.eqk((boost.detail.shared_count*)((byte*)owned + 4));
                Module1.delete((void*)owned, 8u);
            }
            sptr = null;
        }
        private unsafe void FinalizePointer()
        {
            boost.cb* owned = sptr;
            if (owned != null)
            {
                Module1.eqk((boost.detail.shared_count*)((byte*)owned + 4));
                Module1.delete((void*)owned, 8u);
            }
            sptr = null;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                DestroyPointer();
            }
            else
            {
                FinalizePointer();
            }
        }
        public void Dispose() {Dispose(true); GC.SuppressFinalize(this);}
        /// <summary>
        /// Same allocation pattern as BitArraySharedPtr: an 8-byte block from Module1.@new,
        /// initialised by gga with the source pointer, or left null if allocation returns null.
        /// </summary>
        public unsafe FeatureFlagsSharedPtr(boost.cb* sp)
        {
            boost.cb* created;
            boost.cb* storage = (boost.cb*)Module1.@new(8u);
            if (storage != null)
            {
                created = Module1.gga(storage, sp);
            }
            else
            {
                created = null;
            }
            sptr = created;
        }
        /// <summary>
        /// The argument is never read; this overload calls the one-argument gga on the new block,
        /// so it gives a different starting state from passing a source pointer.
        /// </summary>
        public unsafe FeatureFlagsSharedPtr(void* empty)
        {
            boost.cb* created;
            boost.cb* storage = (boost.cb*)Module1.@new(8u);
            if (storage != null)
            {
                created = Module1.gga(storage);
            }
            else
            {
                created = null;
            }
            sptr = created;
        }
    }
}

namespace libv5liteWrapper
{
    public partial class FeatureFlags: IFeatureFlags, IDisposable
    {
        private readonly vrms5tools.FeatureFlagsSharedPtr unmanaged;
        BitArrayObserver conferenceOperation;
        BitArrayObserver quickEnquete;
        BitArrayObserver sharing;
        BitArrayObserver cameraDevice;
        BitArrayObserver microphoneDevice;
        BitArrayObserver speakerDevice;
        BitArrayObserver roomSetting;
        BitArrayObserver whiteboard;
        BitArrayObserver feature;

        public virtual IBitArrayObserver ConferenceOperation { get { return conferenceOperation; } }
        public virtual IBitArrayObserver QuickEnquete { get { return quickEnquete; } }
        public virtual IBitArrayObserver Sharing { get { return sharing; } }
        public virtual IBitArrayObserver CameraDevice { get { return cameraDevice; } }
        public virtual IBitArrayObserver MicrophoneDevice { get { return microphoneDevice; } }
        public virtual IBitArrayObserver SpeakerDevice { get { return speakerDevice; } }
        public virtual IBitArrayObserver RoomSetting { get { return roomSetting; } }
        public virtual IBitArrayObserver Whiteboard { get { return whiteboard; } }
        public virtual IBitArrayObserver Feature { get { return feature; } }

        /// <summary>
        /// Each indexer reads the current snapshot of one observer, so a result reflects the most
        /// recent Update. For example, a V5FeaturePermissionIndex whose value is 3 returns bit 3 of
        /// feature.Target. Any index of 32 or more throws, because every snapshot holds 32 bits.
        /// </summary>
        public virtual bool this[vrms5cli.V5FeaturePermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return feature.Target.Get((int)i); }
        }
        public virtual bool this[vrms5cli.V5WhiteboardPermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return whiteboard.Target.Get((int)i); }
        }
        public virtual bool this[vrms5cli.V5RoomSettingPermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return roomSetting.Target.Get((int)i); }
        }
        public virtual bool this[vrms5cli.V5SpeakerDevicePermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return speakerDevice.Target.Get((int)i); }
        }
        public virtual bool this[vrms5cli.V5MicrophoneDevicePermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return microphoneDevice.Target.Get((int)i); }
        }
        public virtual bool this[vrms5cli.V5CameraDevicePermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return cameraDevice.Target.Get((int)i); }
        }
        public virtual bool this[vrms5cli.V5DesktopSharePermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return sharing.Target.Get((int)i); }
        }
        public virtual bool this[vrms5cli.V5QuickEnquetePermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return quickEnquete.Target.Get((int)i); }
        }
        public virtual bool this[vrms5cli.V5ConferencePermissionIndex i]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return conferenceOperation.Target.Get((int)i); }
        }

        public void gok()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Only the native shared pointer wrapper is released here, and only on the disposing
            // path; Dispose(false) frees nothing.
            if (disposing)
            {
                ((IDisposable)unmanaged).Dispose();
            }
        }
        public void Dispose() {Dispose(true); GC.SuppressFinalize(this);}
    }
}

public class V5ParticipantStatusCli
{
    public vrms5cli.V5DeviceMutedType_tag cameraMuted;
    public vrms5cli.V5DeviceMutedType_tag microphoneMuted;
    public V5ParticipantStatusCli(){}
    /// <summary>
    /// The native status is two consecutive 4-byte integers, camera at byte 0 and microphone at
    /// byte 4, each cast straight to the enum without checking its range.
    /// </summary>
    public unsafe V5ParticipantStatusCli(V5ParticipantStatus_tag* src)
    {
        cameraMuted = (vrms5cli.V5DeviceMutedType_tag)(*(int*)src);
        microphoneMuted = (vrms5cli.V5DeviceMutedType_tag)(*((int*)src + 1));
    }
}

public class V5ParticipantCli
{
    public string id;
    public string displayName;
    public V5ParticipantStatusCli status;
    public libv5liteWrapper.IFeatureFlags permissions;
    public vrms5cli.VM5UserRole_tag role;
    public V5ParticipantCli(){}
    /// <summary>
    /// Native layout read here: id pointer at byte 0, display-name pointer at 4, status pointer at
    /// 12, permissions pointer at 16 and role at 20; bytes 8 to 11 are not read. Both status and
    /// permissions are pointers that are followed, so neither may be null.
    /// </summary>
    public unsafe V5ParticipantCli(V5Participant_tag* src)
    {
        // The id goes through the string(sbyte*) constructor, which decodes with the system ANSI
        // code page, while displayName is decoded as UTF-8; non-ASCII ids can therefore come out
        // differently from names.
        id = new string(*(sbyte**)src);
        displayName = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)src + 4));
        status = new V5ParticipantStatusCli(*(V5ParticipantStatus_tag**)((byte*)src + 12));
        // The permissions pointer at byte 16 goes straight to the FeatureFlags constructor.
        permissions = new libv5liteWrapper.FeatureFlags(*(V5NativeFeaturePermissions_tag**)((byte*)src + 16));
        role = (vrms5cli.VM5UserRole_tag)(*(int*)((byte*)src + 20));
    }
}

public class V5VoiceProcessingCli
{
    public bool echoCancellation;
    public bool audioAGC;
    public unsafe V5VoiceProcessingCli(V5VoiceProcessing_tag* src)
    {
        // Each flag is one byte, with any nonzero value read as true; byte 0 is echo cancellation
        // and byte 1 is AGC.
        echoCancellation = *(byte*)src != 0;
        audioAGC = *((byte*)src + 1) != 0;
    }
    public V5VoiceProcessingCli()
    {
        echoCancellation = false;
        audioAGC = false;
    }
}

public class V5ConferenceInfoCli
{
    public V5ConferenceStatusCli conferenceStatus;
    public V5ParticipantCli[] participants;
    public uint participantNumber;
    public V5ParticipantCli selfParticipant;
    public V5ConferenceInfoCli(){}
}

public class VM5DeviceMuteConfigurationCli
{
    public vrms5cli.VM5DeviceDefaultControlType_tag camera;
    public vrms5cli.VM5DeviceDefaultControlType_tag microphone;
    public vrms5cli.VM5DeviceDefaultControlType_tag speaker;
    /// <summary>
    /// Three consecutive 4-byte enum values: camera at byte 0, microphone at 4, speaker at 8.
    /// </summary>
    public unsafe VM5DeviceMuteConfigurationCli(VM5DeviceDefaultControl_tag* src)
    {
        camera = (vrms5cli.VM5DeviceDefaultControlType_tag)(*(int*)src);
        microphone = (vrms5cli.VM5DeviceDefaultControlType_tag)(*((int*)src + 1));
        speaker = (vrms5cli.VM5DeviceDefaultControlType_tag)(*((int*)src + 2));
    }
    public VM5DeviceMuteConfigurationCli(){}
}

public class VM5AnonymousLabelCli
{
    public string key;
    public string label;
    /// <summary>
    /// Two UTF-8 string pointers, key at byte 0 and label at byte 4.
    /// </summary>
    public unsafe VM5AnonymousLabelCli(VM5AnonymousLabel_tag* src)
    {
        key = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(*(sbyte**)src);
        label = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)src + 4));
    }
    public VM5AnonymousLabelCli(){}
}

public class V5WebAPIUserDataCli
{
    public string displayName;
    public vrms5cli.VM5UserRole_tag role;
    public VM5DeviceMuteConfigurationCli deviceMuteConfig;
    public bool requireNameInput;
    public vrms5cli.VM5SelfViewConfigration_tag selfViewConfig;
    public VM5AnonymousLabelCli anonymousLabel;
    /// <summary>
    /// Layout: name pointer at 0, role at 4, a 12-byte device-mute block embedded at 8 (so it spans
    /// bytes 8 to 19), the one-byte name-input flag at 20, three bytes of padding, the self-view
    /// enum at 24, and the label block at 28 whose two pointers end at byte 36.
    /// </summary>
    public unsafe V5WebAPIUserDataCli(V5ClientUserData_tag* src)
    {
        displayName = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(*(sbyte**)src);
        role = (vrms5cli.VM5UserRole_tag)(*(int*)((byte*)src + 4));
        // The device-mute block is embedded in the structure, not pointed to, so its address is
        // src plus 8 rather than a pointer read from there.
        deviceMuteConfig = new VM5DeviceMuteConfigurationCli((VM5DeviceDefaultControl_tag*)((byte*)src + 8));
        requireNameInput = *((byte*)src + 20) != 0;
        selfViewConfig = (vrms5cli.VM5SelfViewConfigration_tag)(*(int*)((byte*)src + 24));
        // The label block is likewise embedded; its key and label pointers are read at bytes 28
        // and 32 of the user data.
        anonymousLabel = new VM5AnonymousLabelCli((VM5AnonymousLabel_tag*)((byte*)src + 28));
    }
    public V5WebAPIUserDataCli(){}
}

public class V5WebAPIAppDataCli
{
    public Dictionary<string, object> logoURL;
    public string applicationName;
    public string[] enableWhiteboardExtensions;
    public bool isDRMode;
    public V5WebAPIAppDataCli(){}
}

public class V5ChatMessageCli
{
    public string text;
    public string from;
    public string displayName;
    public long timestamp;
    public bool isSelfMessage;
    public V5ChatMessageCli(){}
}

public class V5DeviceNameCli
{
    public string name;
    public string phyDevName;
    public V5DeviceNameCli(){}
}

public class V5ErrorInfoCli
{
    public vrms5cli.V5ErrorCode_tag code_deprecated;
    public vrms5cli.V5Component_tag category;
    public vrms5cli.V5ErrorReason_tag reason;
    public string status;
    public string description;
    public V5ErrorInfoCli(){}
}

public class V5WindowCli
{
    public string appWindowId;
    public string appWindowName;
    public string appWindowAppName;
    public IntPtr appWindowHandle;
    public V5WindowCli(){}
}

public struct V5VideoRectCli
{
    public int xPos;
    public int yPos;
    public uint width;
    public uint height;
    /// <summary>
    /// Four 4-byte integers in x, y, width, height order. Width and height keep their bit pattern
    /// when cast to uint, so a native -1 arrives as 4294967295.
    /// </summary>
    internal unsafe V5VideoRectCli(V5Rect_tag* rect)
    {
        xPos = *(int*)rect;
        yPos = *((int*)rect + 1);
        width = (uint)(*((int*)rect + 2));
        height = (uint)(*((int*)rect + 3));
    }
    /// <summary>
    /// Writes the fields back in the same order and returns the pointer that was passed in. Widths
    /// above int.MaxValue wrap to negative numbers under the default unchecked cast.
    /// </summary>
    [SpecialName]
    internal unsafe V5Rect_tag* op_Implicit(V5Rect_tag* a)
    {
        *(int*)a = xPos;
        *((int*)a + 1) = yPos;
        *((int*)a + 2) = (int)width;
        *((int*)a + 3) = (int)height;
        return a;
    }
}

namespace vrms5cli
{
    public struct LayoutRect
    {
        private System.Windows.Rect rect;
        /// <summary>
        /// Four 8-byte doubles in X, Y, Width, Height order. The default Rect is not Rect.Empty, so
        /// the setters are allowed, but a negative native width or height makes the Rect setter
        /// throw ArgumentException.
        /// </summary>
        public unsafe LayoutRect(V5LayoutRect_tag* rect)
        {
            this.rect = new System.Windows.Rect();
            this.rect.X = *(double*)rect;
            this.rect.Y = *((double*)rect + 1);
            this.rect.Width = *((double*)rect + 2);
            this.rect.Height = *((double*)rect + 3);
        }
        public LayoutRect(System.Windows.Rect rect)
        {
            this.rect = rect;
        }
        [SpecialName]
        public System.Windows.Rect op_Implicit()
        {
            return rect;
        }
        /// <summary>
        /// Writes the four doubles back at the same offsets and returns the pointer that was passed
        /// in.
        /// </summary>
        [SpecialName]
        public unsafe V5LayoutRect_tag* op_Implicit(V5LayoutRect_tag* a)
        {
            *(double*)a = rect.X;
            *((double*)a + 1) = rect.Y;
            *((double*)a + 2) = rect.Width;
            *((double*)a + 3) = rect.Height;
            return a;
        }
    }
}

public class V5DesktopCli
{
    public string sysDesktopId;
    public string sysDesktopName;
    public V5VideoRectCli sysDesktopRect;
    public V5DesktopCli(){}
}

public class V5WindowsAndDesktopsCli
{
    public V5WindowCli[] windows;
    public V5DesktopCli[] desktops;
    public V5WindowsAndDesktopsCli(){}
}

public class V5RomoteSourceChangedCli
{
    public vrms5cli.V5MediaSourceType_tag sourceType;
    public string participantURI;
    public string displayName;
    public string sourceName;
    public V5RomoteSourceChangedCli(){}
}

public class V5VidyoBandwidthStatisticsInfoCli
{
    public ulong actualEncoderBitRate;
    public ulong availableBandwidth;
    public ulong leakyBucketDelay;
    public ulong retransmitBitRate;
    public ulong targetEncoderBitRate;
    public ulong totalTransmitBitRate;
    /// <summary>
    /// Six 64-bit fields in declaration order at bytes 0 to 40, each read as long and cast to ulong
    /// with its bit pattern unchanged.
    /// </summary>
    internal unsafe V5VidyoBandwidthStatisticsInfoCli(V5VidyoBandwidthStatisticsInfo* src)
    {
        actualEncoderBitRate = (ulong)(*(long*)src);
        availableBandwidth = (ulong)(*((long*)src + 1));
        leakyBucketDelay = (ulong)(*((long*)src + 2));
        retransmitBitRate = (ulong)(*((long*)src + 3));
        targetEncoderBitRate = (ulong)(*((long*)src + 4));
        totalTransmitBitRate = (ulong)(*((long*)src + 5));
    }
    public V5VidyoBandwidthStatisticsInfoCli(){}
}

public class V5VidyoLocalRendererStreamStatisticsInfoCli
{
    public uint bufferDropped;
    public uint bufferSize;
    public uint height;
    public string id;
    public string name;
    public uint width;
    /// <summary>
    /// Three 4-byte integers at 0, 4 and 8, then two embedded 24-byte string objects at 12 and 36,
    /// then width at 60, which is 36 plus 24.
    /// </summary>
    internal unsafe V5VidyoLocalRendererStreamStatisticsInfoCli(V5VidyoLocalRendererStreamStatisticsInfo* src)
    {
        bufferDropped = (uint)(*(int*)src);
        bufferSize = (uint)(*(int*)((byte*)src + 4));
        height = (uint)(*(int*)((byte*)src + 8));
        // The string object is embedded in the native structure, so its address is src plus 12,
        // not a pointer read from there.
        id = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((byte*)src + 12)));
        name = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((byte*)src + 36)));
        width = (uint)(*(int*)((byte*)src + 60));
    }
    public V5VidyoLocalRendererStreamStatisticsInfoCli(){}
}
