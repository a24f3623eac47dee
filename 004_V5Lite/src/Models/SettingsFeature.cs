/*
 * Holds the app's audio, video, device and self-view settings as reactive properties, seeding most
 * of them from the persistence manager and writing user changes back to it. The constructor wires
 * every rule: changes are delivered on the UI dispatcher, then persisted, forwarded to the V5
 * library (mute, voice processing, layout, self-view rendering, device selection), or both.
 * Session-link data from the conference source can override the self-view choice and the
 * per-device mute defaults. Library device events flow back through the FromLib properties into
 * the lists and selected items the UI binds to. Most properties are added to one
 * CompositeDisposable that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace V5Lite.Models
{
    /// <summary>
    /// Instances own the reactive properties they create, so callers should call Dispose when the
    /// settings are no longer needed.
    /// </summary>
    public class SettingsFeature : IDisposable
    {
        /// <summary>
        /// Library wrapper used for every device, mute, layout, voice-processing and self-view
        /// call, and the source of the device and conference event sinks subscribed in the
        /// constructor.
        /// </summary>
        private IRXLibVM5 rxLibVM5;
        /// <summary>
        /// Store that supplies the initial value of most settings and receives every persisted
        /// change from the subscriptions below.
        /// </summary>
        private IPersistenceManager persistenceManager;
        public ReactiveProperty<bool> IsShowNotification { get; private set; }
        public ReactiveProperty<bool> IsAEC { get; private set; }
        public ReactiveProperty<bool> IsAGC { get; private set; }

        /// <summary>
        /// Name of the last camera the user picked; it is persisted on every change and is updated
        /// only when the user selects an item whose Id differs from the one the library reports.
        /// </summary>
        public ReactiveProperty<string> CameraDeviceName { get; private set; }
        /// <summary>
        /// Bound selection: the user sets it, and so does the list/id pipeline. Only a non-null
        /// value whose Id differs from CameraDeviceIdFromLib makes the library switch devices.
        /// </summary>
        public ReactiveProperty<DeviceListItem> CameraDeviceSelectedItem { get; private set; }
        /// <summary>
        /// Replaced as a whole with each list from the library and never modified in place, so
        /// bindings see a new reference on every update.
        /// </summary>
        public ReactiveProperty<List<DeviceListItem>> CameraDeviceList { get; private set; }
        /// <summary>
        /// Id the library last reported as selected for the camera; null before any event and again
        /// after an unselect event.
        /// </summary>
        private ReactiveProperty<string> CameraDeviceIdFromLib { get; set; }
        /// <summary>
        /// Latest camera list built by GetDeviceList. Each call returns a new List, and
        /// DistinctUntilChanged compares lists by reference, so every list-changed event passes
        /// through.
        /// </summary>
        private ReactiveProperty<List<DeviceListItem>> CameraDeviceListFromLib { get; set; }

        /// <summary>
        /// The microphone group follows the same rules as the camera group: the name is persisted,
        /// the selected item drives SelectDevice, and the FromLib pair reflects library events.
        /// </summary>
        public ReactiveProperty<string> MicDeviceName { get; private set; }
        public ReactiveProperty<DeviceListItem> MicDeviceSelectedItem { get; private set; }
        public ReactiveProperty<List<DeviceListItem>> MicDeviceList { get; private set; }
        private ReactiveProperty<string> MicDeviceIdFromLib { get; set; }
        private ReactiveProperty<List<DeviceListItem>> MicDeviceListFromLib { get; set; }

        /// <summary>
        /// The speaker group mirrors the camera and microphone groups, with its library calls made
        /// for V5DeviceTypeSpeaker.
        /// </summary>
        public ReactiveProperty<string> SpeakerDeviceName { get; private set; }
        public ReactiveProperty<DeviceListItem> SpeakerDeviceSelectedItem { get; private set; }
        public ReactiveProperty<List<DeviceListItem>> SpeakerDeviceList { get; private set; }
        private ReactiveProperty<string> SpeakerDeviceIdFromLib { get; set; }
        private ReactiveProperty<List<DeviceListItem>> SpeakerDeviceListFromLib { get; set; }

        public ReactiveProperty<bool> IsShowParticipantName { get; private set; }
        public ReactiveProperty<bool> IsFlipSelfView { get; private set; }
        /// <summary>
        /// Rendering type derived from IsSetShowSelfView and IsSetAlwaysShowSelfView. Each change
        /// and each conference join sends it to SetSelfViewRenderingRawFrame.
        /// </summary>
        private ReadOnlyReactiveProperty<vrms5cli.VM5SelfViewRenderingType_tag> IsShowSelfView { get; set; }
        /// <summary>
        /// Self-view flag for the current session. It is false until the first SessionLinked value
        /// arrives, after which it is forced by the session config or read from persistence.
        /// </summary>
        public ReactiveProperty<bool> IsSetShowSelfView { get; private set; }
        /// <summary>
        /// Write gate: while it is true, each value of IsSetShowSelfView is saved with
        /// SetDisplaySelfView. It starts false, so nothing is written until another component sets
        /// it.
        /// </summary>
        public ReactiveProperty<bool> ShowSelfViewWantWriteRegistry { get; private set; }

        /// <summary>
        /// Session-derived "always show" flag, mapped the same way as IsSetShowSelfView but falling
        /// back to GetAlwaysShowSelfView.
        /// </summary>
        public ReactiveProperty<bool> IsSetAlwaysShowSelfView { get; private set; }
        /// <summary>
        /// Write gate for IsSetAlwaysShowSelfView, working the same way as
        /// ShowSelfViewWantWriteRegistry.
        /// </summary>
        public ReactiveProperty<bool> AlwaysShowSelfViewWantWriteRegistry { get; private set; }

        public ReactiveProperty<bool> IsParticipantViewUniform { get; private set; }

        /// <summary>
        /// Effective mute states sent to the library: the session default when one applies,
        /// otherwise the persisted user choice.
        /// </summary>
        public ReactiveProperty<bool> IsCameraMute { get; private set; }
        public ReactiveProperty<bool> IsMicMute { get; private set; }
        public ReactiveProperty<bool> IsSpeakerMute { get; private set; }

        /// <summary>
        /// The user's persisted mute choices, loaded at construction. They are written back only
        /// while the matching UseDefault flag is false.
        /// </summary>
        public ReactiveProperty<bool> IsCameraMuteOnRegistory { get; private set; }
        public ReactiveProperty<bool> IsMicMuteOnRegistory { get; private set; }
        public ReactiveProperty<bool> IsSpeakerMuteOnRegistory { get; private set; }

        /// <summary>
        /// True when the session's mute config for that device is anything other than Assign, which
        /// makes the session's default override the persisted choice. False before any session
        /// link, so persisted values apply until then.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> UseDefaultCameraMute { get; private set; }
        public ReadOnlyReactiveProperty<bool> UseDefaultMicMute { get; private set; }
        public ReadOnlyReactiveProperty<bool> UseDefaultSpeakerMute { get; private set; }

        /// <summary>
        /// Session default mute value per device: true whenever the config field is any value other
        /// than the enum's zero value.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsDefaultCameraMute { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsDefaultMicMute { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsDefaultSpeakerMute { get; private set; }

        /// <summary>
        /// Persisted flat-layout flag; it combines with VideoModeIsFullFlat to choose the layout
        /// sent to the library.
        /// </summary>
        public ReactiveProperty<bool> VideoModeIsFlat { get; private set; }
        /// <summary>
        /// Starts false on every construction and is never persisted; while it is true it overrides
        /// VideoModeIsFlat.
        /// </summary>
        public ReactiveProperty<bool> VideoModeIsFullFlat { get; private set; }

        /// <summary>
        /// Session-link stream re-delivered on the UI dispatcher; both self-view flags and all six
        /// mute-default properties are derived from it.
        /// </summary>
        public IObservable<SessionLinkedArgs> SessionLinked { get; private set; }
        public IObservable<V5ConferenceInfoCli> JoinedConference { get; private set; }

        private IConferenceRXSource RXSource { get; set; }

        /// <summary>
        /// Collects the properties registered with AddTo so that Dispose(true) releases them
        /// together.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// The order of steps matters: each property must exist before any CombineLatest or
        /// subscription that reads it, such as the UseDefault properties read by the persistence
        /// subscriptions. Library event handlers marshal through uiDispatcher.BeginInvoke, so the
        /// FromLib properties change only on the UI thread.
        /// </summary>
        public SettingsFeature(IRXLibVM5 rxLibVM5, IPersistenceManager persistenceManager, IConferenceRXSource rxSource, System.Windows.Threading.Dispatcher uiDispatcher)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[In] SettingsFeature");

            this.rxLibVM5 = rxLibVM5;
            this.persistenceManager = persistenceManager;
            RXSource = rxSource;

            // DistinctUntilChanged suppresses repeated equal values, and
            // RaiseLatestValueOnSubscribe hands each subscriber the current value at once. As a
            // result, every persistence subscriber below runs once at construction with the value
            // just loaded.
            IsShowNotification = new ReactiveProperty<bool>(
                this.persistenceManager.GetShowNotification(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            IsAEC = new ReactiveProperty<bool>(
                this.persistenceManager.GetEchoCancellation(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            IsAGC = new ReactiveProperty<bool>(
                this.persistenceManager.GetAudioAGC(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            CameraDeviceName = new ReactiveProperty<string>(
                this.persistenceManager.GetCameraDeviceName(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            // No initial value is given, so the selection starts as null. Its subscriber takes the
            // "null" logging path for that value and calls no library method.
            CameraDeviceSelectedItem = new ReactiveProperty<DeviceListItem>(

            ).AddTo(Disposable);

            CameraDeviceList = new ReactiveProperty<List<DeviceListItem>>(
                new List<DeviceListItem>(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            // Libから受け取った値
            CameraDeviceIdFromLib = new ReactiveProperty<string>().AddTo(Disposable);

            // Libから受け取った値
            CameraDeviceListFromLib = new ReactiveProperty<List<DeviceListItem>>(
                new List<DeviceListItem>(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            MicDeviceName = new ReactiveProperty<string>(
                this.persistenceManager.GetMicrophoneDeviceName(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            MicDeviceSelectedItem = new ReactiveProperty<DeviceListItem>(

            ).AddTo(Disposable);

            MicDeviceList = new ReactiveProperty<List<DeviceListItem>>(
                new List<DeviceListItem>(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            // Libから受け取った値
            MicDeviceIdFromLib = new ReactiveProperty<string>().AddTo(Disposable);

            // Libから受け取った値
            MicDeviceListFromLib = new ReactiveProperty<List<DeviceListItem>>(
                new List<DeviceListItem>(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            SpeakerDeviceName = new ReactiveProperty<string>(
                this.persistenceManager.GetSpeakerDeviceName(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            SpeakerDeviceSelectedItem = new ReactiveProperty<DeviceListItem>(

            ).AddTo(Disposable);

            SpeakerDeviceList = new ReactiveProperty<List<DeviceListItem>>(
                new List<DeviceListItem>(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            // Libから受け取った値
            SpeakerDeviceIdFromLib = new ReactiveProperty<string>().AddTo(Disposable);

            // Libから受け取った値
            SpeakerDeviceListFromLib = new ReactiveProperty<List<DeviceListItem>>(
                new List<DeviceListItem>(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            IsShowParticipantName = new ReactiveProperty<bool>(
                this.persistenceManager.GetIsShowParticipantName(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            IsFlipSelfView = new ReactiveProperty<bool>(
                this.persistenceManager.GetFlipSelfView(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            VideoModeIsFlat = new ReactiveProperty<bool>(
                this.persistenceManager.GetVideoModeIsFlat(),
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            // The full-flat layout is always off when the object is created, whatever the previous
            // run used.
            VideoModeIsFullFlat = new ReactiveProperty<bool>(
                false,
                mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
            ).AddTo(Disposable);

            // All downstream session-derived values are produced on the UI dispatcher through this
            // ObserveOn.
            SessionLinked = RXSource.SessionLinked.ObserveOn(uiDispatcher);

            // Maps the session's self-view config: ForceShow and ForceAlwaysShow give true,
            // ForceHide gives false, and any other value reads the persisted display flag. For
            // example, a session with ForceHide turns self-view off even if the stored flag is
            // true.
            IsSetShowSelfView = SessionLinked.Select(x =>
            {
                switch (x.UserData.Value.selfViewConfig)
                {
                    case vrms5cli.VM5SelfViewConfigration_tag.VM5SelfViewConfigrationForceShow:
                        return true;

                    case vrms5cli.VM5SelfViewConfigration_tag.VM5SelfViewConfigrationForceHide:
                        return false;

                    case vrms5cli.VM5SelfViewConfigration_tag.VM5SelfViewConfigrationForceAlwaysShow:
                        return true;

                    default:
                        return this.persistenceManager.GetDisplaySelfView();
                }
            }).ToReactiveProperty(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            // Nothing sets this gate to true in this class, so persistence of the show flag
            // depends on another component setting it.
            ShowSelfViewWantWriteRegistry = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            // ForceAlwaysShow maps to true here, as it does for IsSetShowSelfView.
            // Combined below, this yields the AlwaysOn rendering type for that setting.
            IsSetAlwaysShowSelfView = SessionLinked.Select(x =>
            {
                switch (x.UserData.Value.selfViewConfig)
                {
                    case vrms5cli.VM5SelfViewConfigration_tag.VM5SelfViewConfigrationForceShow:
                        return true;

                    case vrms5cli.VM5SelfViewConfigration_tag.VM5SelfViewConfigrationForceHide:
                        return false;

                    case vrms5cli.VM5SelfViewConfigration_tag.VM5SelfViewConfigrationForceAlwaysShow:
                        return true;

                    default:
                        return this.persistenceManager.GetAlwaysShowSelfView();
                }
            }).ToReactiveProperty(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            AlwaysShowSelfViewWantWriteRegistry = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            IsParticipantViewUniform = new ReactiveProperty<bool>(
                            this.persistenceManager.GetIsParticipantViewUniform(),
                             mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe
                         ).AddTo(Disposable);

            // The persisted mute states per device. They feed the effective mute only when the
            // session leaves that device on Assign.
            IsCameraMuteOnRegistory = new ReactiveProperty<bool>(this.persistenceManager.GetCameraMuteState(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            IsMicMuteOnRegistory = new ReactiveProperty<bool>(this.persistenceManager.GetMicrophoneMuteState(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            IsSpeakerMuteOnRegistory = new ReactiveProperty<bool>(this.persistenceManager.GetSpeakerMuteState(), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            SessionLinked.ObserveOn(uiDispatcher)
                   .ObserveOn(uiDispatcher)
                   .Subscribe(_ =>
                   {
                   });

            // CombineLatestでPropertyをする都合上、subscribeを行っている
            UseDefaultCameraMute = SessionLinked.Select(x => x.UserData.Value.deviceMuteConfig.camera != vrms5cli.VM5DeviceDefaultControlType_tag.VM5DeviceDefaultControlTypeAssign)
                .ToReadOnlyReactiveProperty(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // Example: when the microphone config is Assign, UseDefaultMicMute is false and
            // IsMicMute follows IsMicMuteOnRegistory. Any other config value makes IsMicMute
            // follow IsDefaultMicMute instead.
            UseDefaultMicMute = SessionLinked.Select(x => x.UserData.Value.deviceMuteConfig.microphone != vrms5cli.VM5DeviceDefaultControlType_tag.VM5DeviceDefaultControlTypeAssign)
                .ToReadOnlyReactiveProperty(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            UseDefaultSpeakerMute = SessionLinked.Select(x => x.UserData.Value.deviceMuteConfig.speaker != vrms5cli.VM5DeviceDefaultControlType_tag.VM5DeviceDefaultControlTypeAssign)
                .ToReadOnlyReactiveProperty(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Each compares its field with the enum's zero value, so a config of Assign also
            // counts as muted here unless Assign is that zero value. The value is ignored in that
            // case anyway, because UseDefault is false.
            IsDefaultCameraMute = SessionLinked.Select(x => x.UserData.Value.deviceMuteConfig.camera != 0)
                .ToReadOnlyReactiveProperty(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            IsDefaultMicMute = SessionLinked.Select(x => x.UserData.Value.deviceMuteConfig.microphone != 0)
                .ToReadOnlyReactiveProperty(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            IsDefaultSpeakerMute = SessionLinked.Select(x => x.UserData.Value.deviceMuteConfig.speaker != 0)
                .ToReadOnlyReactiveProperty(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Saves the user's camera mute only when no session default applies. Because ObserveOn
            // queues the call, UseDefaultCameraMute.Value is read when the call runs, not when the
            // value changed.
            IsCameraMuteOnRegistory.ObserveOn(uiDispatcher).Subscribe((x) =>
            {
                if (UseDefaultCameraMute.Value == false)
                {
                    this.persistenceManager.SetCameraMuteState(x);
                }
            });

            IsMicMuteOnRegistory.ObserveOn(uiDispatcher).Subscribe((x) =>
            {
                if (UseDefaultMicMute.Value == false)
                {
                    this.persistenceManager.SetMicrophoneMuteState(x);
                }
            });

            IsSpeakerMuteOnRegistory.ObserveOn(uiDispatcher).Subscribe((x) =>
            {
                if (UseDefaultSpeakerMute.Value == false)
                {
                    this.persistenceManager.SetSpeakerMuteState(x);
                }
            });


            // Picks the effective camera mute. Example: useDefault=true, defaultMute=true,
            // registoryMute=false gives true, so the camera is muted whatever the user stored.
            // useDefault=false gives registoryMute. It emits once all three sources have values,
            // which happens at construction.
            IsCameraMute = UseDefaultCameraMute.CombineLatest(
                IsDefaultCameraMute,
                IsCameraMuteOnRegistory,
                (useDefault, defaultMute, registoryMute) =>
                {
                    if (useDefault == true)
                    {
                        return defaultMute;
                    }
                    else
                    {
                        return registoryMute;
                    }
                }
            ).ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            // Same selection for the microphone, with the same three inputs as the camera rule.
            IsMicMute = UseDefaultMicMute.CombineLatest(
                IsDefaultMicMute,
                IsMicMuteOnRegistory,
                (useDefault, defaultMute, registoryMute) =>
                {
                    if (useDefault == true)
                    {
                        return defaultMute;
                    }
                    else
                    {
                        return registoryMute;
                    }
                }
            ).ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            // Same selection for the speaker, with the same three inputs as the camera rule.
            IsSpeakerMute = UseDefaultSpeakerMute.CombineLatest(
                IsDefaultSpeakerMute,
                IsSpeakerMuteOnRegistory,
                (useDefault, defaultMute, registoryMute) =>
                {
                    if (useDefault == true)
                    {
                        return defaultMute;
                    }
                    else
                    {
                        return registoryMute;
                    }
                }
            ).ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            // 変更を記録する

            IsShowNotification.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                // Each toggle below is persisted on the UI thread; because of
                // RaiseLatestValueOnSubscribe, this first runs at construction with the value just
                // loaded.
                this.persistenceManager.SetShowNotification(x);
            });
            // Persists the echo-cancellation flag and then sends both voice flags together.
            // Construction therefore queues SetVoiceProcessing twice, once from IsAEC and once
            // from IsAGC, each reading the current values when it runs.
            IsAEC.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                this.persistenceManager.SetEchoCancellation(x);
                SetVoiceProcessing();
            });
            IsAGC.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                this.persistenceManager.SetAudioAGC(x);
                SetVoiceProcessing();
            });
            // Only user selections that switch devices change the name, so persisted names always
            // come from chosen list items or from the stored value.
            CameraDeviceName.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                this.persistenceManager.SetCameraDeviceName(x);
            });
            // Switches the camera only when the item differs from what the library already
            // reports. When the pipeline below sets the item to match the library's id, the check
            // fails, so the library's own selection is never sent back to it.
            CameraDeviceSelectedItem.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                if (x != null && x.Id != CameraDeviceIdFromLib.Value)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CameraDeviceList Subscribe \"{0}\" : \"{1}\"", x.Name, x.Id);
                    rxLibVM5.V5Library.SelectDevice(vrms5cli.V5DeviceType_tag.V5DeviceTypeCamera, x.Id);
                    CameraDeviceName.Value = x.Name;
                }
                else
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CameraDeviceList Subscribe null");
                }
            });
            MicDeviceName.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                this.persistenceManager.SetMicrophoneDeviceName(x);
            });
            // Same guard as the camera: null items and the library's current id are ignored. An
            // accepted selection also writes a TRANSLATE_START-level log entry.
            MicDeviceSelectedItem.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                if (x != null && x.Id != MicDeviceIdFromLib.Value)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  MicDeviceList Subscribe \"{0}\" : \"{1}\"", x.Name, x.Id);
                    rxLibVM5.V5Library.SelectDevice(vrms5cli.V5DeviceType_tag.V5DeviceTypeMicrophone, x.Id);
                    MicDeviceName.Value = x.Name;
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRANSLATE_START, "[translation][Non Error] SettingsFeature::MicDeviceIndex micId:{0} micName:{1}", x.Id, x.Name);
                }
                else
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  MicDeviceList Subscribe null");
                }
            });
            SpeakerDeviceName.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                this.persistenceManager.SetSpeakerDeviceName(x);
            });
            // Same guard as the camera, applied to the speaker selection.
            SpeakerDeviceSelectedItem.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                if (x != null && x.Id != SpeakerDeviceIdFromLib.Value)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SpeakerDeviceList Subscribe \"{0}\" : \"{1}\"", x.Name, x.Id);
                    rxLibVM5.V5Library.SelectDevice(vrms5cli.V5DeviceType_tag.V5DeviceTypeSpeaker, x.Id);
                    SpeakerDeviceName.Value = x.Name;
                }
                else
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SpeakerDeviceList Subscribe null");
                }
            });

            IsShowParticipantName.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                this.persistenceManager.SetIsShowParticipantName(x);
            });

            IsFlipSelfView.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                this.persistenceManager.SetFlipSelfView(x);
            });

            // Vidyo からの設定
            IsSetShowSelfView.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                // Only logs the session-derived flag; the library call happens through
                // IsShowSelfView.
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature IsSetShowSelfView : {0}",
                    x
                );
            });

            IsSetAlwaysShowSelfView.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature IsAlwaysShowSelfView : {0}",
                    x
                );
            });

            // FullFlat takes priority over Flat. Example: flat=true, fullFlat=false gives
            // VM5VideoLayoutFlat; fullFlat=true gives VM5VideoLayoutFullFlat whatever flat is;
            // both false gives Normal. There is no ObserveOn, so SetLayoutMode runs on the thread
            // that changed either flag, including once during construction.
            VideoModeIsFlat.CombineLatest(
                VideoModeIsFullFlat,
                (flat, fullFlat) =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "SettingsFeature VideoModeIsFlat : {0}, VideoModeIsFullFlat : {1}",
                        flat,
                        fullFlat
                    );

                    if (fullFlat == true)
                    {
                        return vrms5cli.VM5VideoLayoutMode_tag.VM5VideoLayoutFullFlat;
                    }
                    if (flat == true)
                    {
                        return vrms5cli.VM5VideoLayoutMode_tag.VM5VideoLayoutFlat;
                    }
                    return vrms5cli.VM5VideoLayoutMode_tag.VM5VideoLayoutNormal;
                }
            )
            .Do(mode =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "SettingsFeature VM5VideoLayoutMode : {0}",
                    mode
                );
            })
            .Subscribe(SetLayoutMode);

            // Persists synchronously on the thread that set the value, with no dispatcher hop.
            VideoModeIsFlat.Subscribe(f => {
                this.persistenceManager.SetVideoModeIsFlat(f);
            });

            // The selector returns the gate value, so each emission passes only while the gate is
            // true. Example: once the gate is true, a later session link that turns
            // IsSetShowSelfView false emits again and saves false.
            IsSetShowSelfView.CombineLatest(
                ShowSelfViewWantWriteRegistry,
                (a, b) => b
            )
            .Where(x => x == true)
            .Subscribe(_ =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  Write ShowSelfViewWantWriteRegistry {0}",
                    IsSetShowSelfView.Value
                );
                this.persistenceManager.SetDisplaySelfView(IsSetShowSelfView.Value);
            });

            // Same gate for the always-show flag. What it saves is IsSetAlwaysShowSelfView, even
            // though the log line prints IsSetShowSelfView.
            IsSetAlwaysShowSelfView.CombineLatest(
                AlwaysShowSelfViewWantWriteRegistry,
                (a, b) => b
            )
            .Where(x => x == true)
            .Subscribe(_ =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  Write AlwaysShowSelfViewWantWriteRegistry {0}",
                    IsSetShowSelfView.Value
                );
                this.persistenceManager.SetAlwaysShowSelfView(IsSetAlwaysShowSelfView.Value);
            });

            // AlwaysOn results only when both flags are true; every other combination yields Off.
            // The AlwaysOn initial value is replaced as soon as both sources emit, and they do so
            // at construction.
            IsShowSelfView = IsSetShowSelfView.CombineLatest(
                IsSetAlwaysShowSelfView,
                (selfView, always) =>
                {
                    if (selfView)
                    {
                        return always ?
                            vrms5cli.VM5SelfViewRenderingType_tag.VM5SelfViewRenderingTypeAlwaysOn : // always
                            vrms5cli.VM5SelfViewRenderingType_tag.VM5SelfViewRenderingTypeOff;
                    }
                    else
                    {
                        return vrms5cli.VM5SelfViewRenderingType_tag.VM5SelfViewRenderingTypeOff;
                    }
                }
            ).ToReadOnlyReactiveProperty(vrms5cli.VM5SelfViewRenderingType_tag.VM5SelfViewRenderingTypeAlwaysOn, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Each distinct rendering type is pushed to the library on the UI thread.
            IsShowSelfView.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature IsShowSelfView x : {0}",
                    x
                );
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Call] rxLibVM5.V5Library.SetSelfViewRenderingRawFrame {0}",
                    x
                );
                this.rxLibVM5.V5Library.SetSelfViewRenderingRawFrame(x);
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Return] rxLibVM5.V5Library.SetSelfViewRenderingRawFrame");
            });

            IsParticipantViewUniform.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature IsCameraMute x : {0}",
                    x
                );

                // Persists the participant-view setting; the log text above is shared with the
                // camera-mute entry and does not name this setting.
                this.persistenceManager.SetIsParticipantViewUniform(x);
            });


            // Every change in the effective camera mute, whatever its cause, reaches the library
            // through SetMuteDeive.
            IsCameraMute.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature IsCameraMute x : {0}",
                    x
                );

                SetMuteDeive(DeviceType.Camera, x);
            });

            IsMicMute.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature IsMicMute x : {0}",
                    x
                );

                SetMuteDeive(DeviceType.Microphone, x);
            });

            IsSpeakerMute.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature IsSpeakerMute x : {0}",
                    x
                );

                SetMuteDeive(DeviceType.Speaker, x);
            });

            // Library callbacks are marshalled to the UI thread, where the current list is fetched
            // fresh rather than taken from the event.
            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnVideoDeviceListChangedEvent += () =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnVideoDeviceListChangedEvent");
                    CameraDeviceListFromLib.Value = GetDeviceList(vrms5cli.V5DeviceType_tag.V5DeviceTypeCamera);
                }));
            };

            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnAudioInDeviceListChangedEvent += () =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnAudioInDeviceListChangedEvent");
                    MicDeviceListFromLib.Value = GetDeviceList(vrms5cli.V5DeviceType_tag.V5DeviceTypeMicrophone);
                }));
            };
            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnAudioOutDeviceListChangedEvent += () =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnAudioOutDeviceListChangedEvent");
                    SpeakerDeviceListFromLib.Value = GetDeviceList(vrms5cli.V5DeviceType_tag.V5DeviceTypeSpeaker);
                }));
            };

            // Records the library's selected camera id, which the list/id pipeline matches against
            // the current list.
            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnVideoDeviceSelectedEvent += (id) =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnVideoDeviceSelectedEvent id : {0}",
                        id
                    );
                    CameraDeviceIdFromLib.Value = id;
                }));
            };
            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnAudioInDeviceSelectedEvent += (id) =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnAudioInDeviceSelectedEvent id : {0}",
                        id
                    );
                    MicDeviceIdFromLib.Value = id;
                }));
            };
            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnAudioOutDeviceSelectedEvent += (id) =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnAudioOutDeviceSelectedEvent id : {0}",
                        id
                    );
                    SpeakerDeviceIdFromLib.Value = id;
                }));
            };

            // Clearing the id makes the pipeline below find no match, so the displayed camera
            // selection becomes null.
            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnVideoDeviceUnselectedEvent += () =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnVideoDeviceUnselectedEvent");
                    CameraDeviceIdFromLib.Value = null;
                }));
            };

            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnAudioInDeviceUnselectedEvent += () =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnAudioInDeviceUnselectedEvent");
                    MicDeviceIdFromLib.Value = null;
                }));
            };

            rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnAudioOutDeviceUnselectedEvent += () =>
            {
                uiDispatcher.BeginInvoke(new Action(() =>
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature OnAudioOutDeviceUnselectedEvent");
                    SpeakerDeviceIdFromLib.Value = null;
                }));
            };

            // リストは更新されているが、Selectedにすぐ反映されないため
            CameraDeviceListFromLib.CombineLatest(
                CameraDeviceIdFromLib,
                (deviceListFromLib, deviceIdFromLib) =>
                {
                    // Linear search for the first item whose Id equals the library's id (ordinal
                    // ==). An empty list or no match leaves value null. Example: list [A, B] with
                    // id "B" gives (list, B). Both inputs emit at construction, so the first
                    // result is (empty list, null).
                    var key = deviceListFromLib;
                    DeviceListItem value = null;
                    foreach (var item in deviceListFromLib)
                    {
                        if (item.Id == deviceIdFromLib)
                        {
                            value = item;
                            break;
                        }
                    }
                    return new KeyValuePair<List<DeviceListItem>, DeviceListItem>(key, value);
                }
            ).ObserveOn(uiDispatcher).Subscribe(x =>
            {
                // The KeyValuePair carries the list as Key and the matched item (possibly null) as
                // Value.
                if (x.Value != null)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(CameraDeviceListFromLib, CameraDeviceIdFromLib).Subscribe SelectedDevice : \"{0}\" : \"{1}\"", x.Value.Name, x.Value.Id);
                }
                else
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(CameraDeviceListFromLib, CameraDeviceIdFromLib).Subscribe SelectedDevice : null");
                }
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(CameraDeviceListFromLib, CameraDeviceIdFromLib).Subscribe DeviceList :");
                foreach (var item in x.Key)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(CameraDeviceListFromLib, CameraDeviceIdFromLib).Subscribe    \"{0}\" : \"{1}\"", item.Name, item.Id);
                }
                CameraDeviceSelectedItem.Value = null;  // 表示が更新されないことがあるため、ダミーの操作を入れる
                // The list is set before the item so the bound selection can be found in it.
                // Neither the null nor the matched item triggers SelectDevice, because the
                // selection subscriber ignores null and the library's own id.
                CameraDeviceList.Value = x.Key;
                CameraDeviceSelectedItem.Value = x.Value;
            });

            MicDeviceListFromLib.CombineLatest(
                MicDeviceIdFromLib,
                (deviceListFromLib, deviceIdFromLib) =>
                {
                    // Same lookup for the microphone list and the microphone id reported by the
                    // library.
                    var key = deviceListFromLib;
                    DeviceListItem value = null;
                    foreach (var item in deviceListFromLib)
                    {
                        if (item.Id == deviceIdFromLib)
                        {
                            value = item;
                            break;
                        }
                    }
                    return new KeyValuePair<List<DeviceListItem>, DeviceListItem>(key, value);
                }
            ).ObserveOn(uiDispatcher).Subscribe(x =>
            {
                if (x.Value != null)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(MicDeviceListFromLib, MicDeviceIdFromLib).Subscribe SelectedDevice : \"{0}\" : \"{1}\"", x.Value.Name, x.Value.Id);
                }
                else
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(MicDeviceListFromLib, MicDeviceIdFromLib).Subscribe SelectedDevice : null");
                }
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(MicDeviceListFromLib, MicDeviceIdFromLib).Subscribe DeviceList :");
                foreach (var item in x.Key)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(MicDeviceListFromLib, MicDeviceIdFromLib).Subscribe    \"{0}\" : \"{1}\"", item.Name, item.Id);
                }
                MicDeviceSelectedItem.Value = null;  // 表示が更新されないことがあるため、ダミーの操作を入れる
                // Same list-then-item order as the camera, so the microphone subscriber sees only
                // null or the library's own id.
                MicDeviceList.Value = x.Key;
                MicDeviceSelectedItem.Value = x.Value;
            });

            SpeakerDeviceListFromLib.CombineLatest(
                SpeakerDeviceIdFromLib,
                (deviceListFromLib, deviceIdFromLib) =>
                {
                    // Same lookup for the speaker list and the speaker id reported by the library.
                    var key = deviceListFromLib;
                    DeviceListItem value = null;
                    foreach (var item in deviceListFromLib)
                    {
                        if (item.Id == deviceIdFromLib)
                        {
                            value = item;
                            break;
                        }
                    }
                    return new KeyValuePair<List<DeviceListItem>, DeviceListItem>(key, value);
                }
            ).ObserveOn(uiDispatcher).Subscribe(x =>
            {
                if(x.Value != null)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(SpeakerDeviceListFromLib, SpeakerDeviceIdFromLib).Subscribe SelectedDevice : \"{0}\" : \"{1}\"", x.Value.Name, x.Value.Id);
                }
                else
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(SpeakerDeviceListFromLib, SpeakerDeviceIdFromLib).Subscribe SelectedDevice : null");
                }
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(SpeakerDeviceListFromLib, SpeakerDeviceIdFromLib).Subscribe DeviceList :");
                foreach (var item in x.Key)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  CombineLatest(SpeakerDeviceListFromLib, SpeakerDeviceIdFromLib).Subscribe    \"{0}\" : \"{1}\"", item.Name, item.Id);
                }
                SpeakerDeviceSelectedItem.Value = null;      // 表示が更新されないことがあるため、ダミーの操作を入れる
                // Same order for the speaker; the library's own selection is not sent back to it.
                SpeakerDeviceList.Value = x.Key;
                SpeakerDeviceSelectedItem.Value = x.Value;
            });

            // Conference-join stream re-delivered on the UI dispatcher.
            JoinedConference = RXSource.JoinedConference.ObserveOn(uiDispatcher);

            // On each join, the current self-view rendering type is sent again, even if it has not
            // changed since the last push.
            JoinedConference.ObserveOn(uiDispatcher).Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "  SettingsFeature JoinedConference x : {0}",
                        x
                );

                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Call] rxLibVM5.V5Library.SetSelfViewRenderingRawFrame {0}",
                    IsShowSelfView.Value
                );
                this.rxLibVM5.V5Library.SetSelfViewRenderingRawFrame(IsShowSelfView.Value);
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Return] rxLibVM5.V5Library.SetSelfViewRenderingRawFrame");
            });

            // リモートミュートの通知
            rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.RemoteMuteControlInfo.Where(x => (x.device == vrms5cli.VM5RemoteMuteControlDeviceType_tag.VM5RemoteMuteControlDeviceTypeCamera) &&
                                                                        (x.muteState == true)
            ).ObserveOn(uiDispatcher).Subscribe(x =>
            {
                // A remote mute request overwrites the effective camera mute, and the subscriber
                // above then calls MuteCamera(true). The persisted choice is not changed, and the
                // next emission of the combined sources replaces this value. Requests with
                // muteState false match neither filter and are ignored.
                IsCameraMute.Value = true;
            });

            rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.RemoteMuteControlInfo.Where(x => (x.device == vrms5cli.VM5RemoteMuteControlDeviceType_tag.VM5RemoteMuteControlDeviceTypeMicrophone) &&
                                                                        (x.muteState == true)
            ).ObserveOn(uiDispatcher).Subscribe(x =>
            {
                // Same handling for remote microphone mute; the speaker has no remote-mute handler
                // here.
                IsMicMute.Value = true;
            });

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Out] SettingsFeature");
        }

        /// <summary>
        /// The finalizer passes false, so it releases nothing.
        /// </summary>
        ~SettingsFeature()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// With diposing true, it disposes every property registered through AddTo;
        /// CompositeDisposable ignores repeated Dispose calls.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// Immutable id/name pair. Lists hold these by reference, and the selection logic compares
        /// them by Id.
        /// </summary>
        public class DeviceListItem
        {
            public string Id { get; private set; }
            public string Name { get; private set; }

            public DeviceListItem(string id, string name)
            {
                Id = id;
                Name = name;
            }
        }

        /// <summary>
        /// Converts the library's device entries to DeviceListItem in the same order. Each call
        /// returns a new list, which is empty if the library reports no devices.
        /// </summary>
        private List<DeviceListItem> GetDeviceList(vrms5cli.V5DeviceType_tag deviceType)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[In] GetDeviceList DeviceType : {0}",
                deviceType
            );

            var deviceList = rxLibVM5.V5Library.GetDeviceList(deviceType);
            var result = new List<DeviceListItem>();
            foreach(var device in deviceList)
            {
                result.Add(new DeviceListItem(device.id, device.name));
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Out] GetDeviceList");
            return result;
        }

        /// <summary>
        /// Exact, case-sensitive match on the literal; any other string is returned unchanged, and
        /// a null argument throws at Equals.
        /// </summary>
        private string LocalizeSameAsSystemString(string str)
        {
            if (str.Equals("Same as system"))
            {
                return V5LiteCommon.Properties.Resources.LABEL_VIDYO_SAME_AS_SYSTEM;
            }
            return str;
        }

        /// <summary>
        /// Sends both flags in one call, so a change to either one also resends the current value
        /// of the other.
        /// </summary>
        private void SetVoiceProcessing()
        {
            var voiceProcessing = new V5VoiceProcessingCli();
            voiceProcessing.audioAGC = IsAGC.Value;
            voiceProcessing.echoCancellation = IsAEC.Value;

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Call] libV5Lite.SetVoiceProcessing() AudioAGc={0}, EchoCancellation={1}"
                , voiceProcessing.audioAGC, voiceProcessing.echoCancellation);

            rxLibVM5.V5Library.SetVoiceProcessing(voiceProcessing);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Return] libV5Lite.SetVoiceProcessing()");
        }

        /// <summary>
        /// Local selector for SetMuteDeive, covering the three devices whose mute is managed here.
        /// </summary>
        enum DeviceType
        {
            Camera,
            Microphone,
            Speaker
        };

        /// <summary>
        /// Routes a mute state to the matching library call. The default branch only logs, for
        /// values outside the three named members.
        /// </summary>
        private void SetMuteDeive(DeviceType type, bool isMute)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[In] SetMuteDeive Type : {0}, isMute {1}",
                type,
                isMute
            );

            switch (type)
            {
                case DeviceType.Camera:
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Call] V5Library.MuteCamera : {0} ",
                        isMute
                    );
                    this.rxLibVM5.V5Library.MuteCamera(isMute);
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Return] V5Library.MuteCamera");
                    break;

                case DeviceType.Microphone:
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Call] V5Library.MuteMicrophone : {0} ",
                        isMute
                    );
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRANSLATE_START, "[translation][Non Error] SettingsFeature::SetMuteDeive() V5Library.MuteMicrophone({0})",
                        isMute
                    );
                    this.rxLibVM5.V5Library.MuteMicrophone(isMute);
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Return] V5Library.MuteMicrophone"
                    );

                    break;

                case DeviceType.Speaker:
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Call] V5Library.Speaker : {0} ",
                        isMute
                    );
                    this.rxLibVM5.V5Library.MuteSpeaker(isMute);
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Return] V5Library.Speaker");
                    break;

                default:
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRANSLATE_START, "  Unknown Type : {0}", type);
                    break;
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Out] SetMuteDeive");
        }

        /// <summary>
        /// Forwards the layout chosen by the VideoModeIsFlat/VideoModeIsFullFlat combination to the
        /// library, with entry and exit logging.
        /// </summary>
        private void SetLayoutMode(vrms5cli.VM5VideoLayoutMode_tag videoLayoutMode)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[In] SetLayoutMode({0})", videoLayoutMode);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Call] rxLibVM5.V5Library..SetVideoLayout({0})", videoLayoutMode);

            rxLibVM5.V5Library.SetVideoLayout(videoLayoutMode);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Return] rxLibVM5.V5Library.SetVideoLayout()");
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "[Out] SetLayoutMode()");
        }
    }
}
