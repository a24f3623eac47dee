/*
 * Describes read-only permission flags grouped by category. Each group is exposed as an observer
 * over a BitArray, and overloaded indexers return single flags, with the enum type of the index
 * choosing which overload is called.
 */
using System.Collections;
using System.Runtime.InteropServices;
using vrms5cli;

namespace libv5liteWrapper {
  public interface IFeatureFlags {
    IBitArrayObserver ConferenceOperation { get; }
    IBitArrayObserver QuickEnquete { get; }
    IBitArrayObserver Sharing { get; }
    IBitArrayObserver CameraDevice { get; }
    IBitArrayObserver MicrophoneDevice { get; }
    IBitArrayObserver SpeakerDevice { get; }
    IBitArrayObserver RoomSetting { get; }
    IBitArrayObserver Whiteboard { get; }
    IBitArrayObserver Feature { get; }
    /// <summary>
    /// U1 marshalling makes each returned bool cross the native boundary as a single byte rather
    /// than the default four-byte form.
    /// </summary>
    bool this[V5FeaturePermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool this[V5WhiteboardPermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool this[V5RoomSettingPermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool this[V5SpeakerDevicePermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool this[V5MicrophoneDevicePermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool this[V5CameraDevicePermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool this[V5DesktopSharePermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool this[V5QuickEnquetePermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
    bool this[V5ConferencePermissionIndex i] { [return: MarshalAs(UnmanagedType.U1)] get; }
  };
  public interface IBitArrayObserver {
    /// <summary>
    /// Handlers receive the observer itself, so one handler can serve several groups and read the
    /// changed bits through Target.
    /// </summary>
    delegate void ChangeEventHandler( IBitArrayObserver bits );
    event ChangeEventHandler OnChange;
    BitArray Target { get; }
  }
}
