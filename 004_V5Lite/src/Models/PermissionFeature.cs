/*
 * Mirrors the permission bits held by the library's feature permission object as bool
 * ReactiveProperty values that views can bind to. Two paths feed them. Seven OnChange handlers,
 * attached by AddFeatureFlagsDelegates, copy bits into plain properties for the camera,
 * conference, microphone, quick enquete, sharing, speaker and room setting groups.
 * Observable.FromEvent pipelines built in the constructor turn a group's OnChange into a read of
 * one bit for the whiteboard, mass video, remote mute, overlay cursor, pop-out, right-click and
 * token properties. Both paths ignore the event argument and re-read the bit through the shared
 * permissions indexer, and the bits are not read at construction, so each property keeps its
 * initial value until its group first raises OnChange.
 */
namespace V5Lite.Models
{
	using Reactive.Bindings.Extensions;
	using System;
	using V5LiteCommon;
	using System.Reactive;
	using System.Reactive.Disposables;
	using libv5liteWrapper;
	using V5Lite.Util;
	using System.Reactive.Linq;
	using Reactive.Bindings;
	using vrms5cli;

	/// <summary>
	/// The owner must call Dispose. The finalizer path does no cleanup, so without it the group
	/// handlers and pipeline handlers stay attached to the permission groups.
	/// </summary>
	public class PermissionFeature : IDisposable
	{
		/// <summary>
		/// These sixteen properties are written only by ConferenceOperation_OnChange, one bit each
		/// from the conference operation group. They start false.
		/// </summary>
		public ReactiveProperty<bool> IsInvitePerticipantsEnabled { get; private set; }
		public ReactiveProperty<bool> IsKickoutPerticipantsEnabled { get; private set; }
		public ReactiveProperty<bool> IsRoomLockEnabled { get; private set; }
		public ReactiveProperty<bool> IsChangeConferenceNameEnabled { get; private set; }
		public ReactiveProperty<bool> IsRecordingConferenceEnabled { get; private set; }
		public ReactiveProperty<bool> IsLegacyDeviceCalloutEnabled { get; private set; }
		public ReactiveProperty<bool> IsTVConferenceCooperetionEnabled { get; private set; }
		public ReactiveProperty<bool> IsTeleConferenceCalloutEnabled { get; private set; }
		public ReactiveProperty<bool> IsTeleConferenceLocalCallinEnabled { get; private set; }
		public ReactiveProperty<bool> IsTeleConferenceLowCallinEnabled { get; private set; }
		public ReactiveProperty<bool> IsTeleConferenceFreedialCallinEnabled { get; private set; }
		public ReactiveProperty<bool> IsTeleConferenceCallAvailabilityEnabled { get; private set; }
		public ReactiveProperty<bool> IsTranslationSystemAvailabilityEnabled { get; private set; }
		public ReactiveProperty<bool> IsTranslationUserAvailabilityEnabled { get; private set; }
		public ReactiveProperty<bool> IsTranslationRoomAvailabilityEnabled { get; private set; }
		public ReactiveProperty<bool> IsTranslationTranscribeClientEnabled { get; private set; }
		/// <summary>
		/// Written by QuickEnquete_OnChange from the quick enquete group. They start false.
		/// </summary>
		public ReactiveProperty<bool> IsQuickEnqueteReaderEnabled { get; private set; }
		public ReactiveProperty<bool> IsQuickEnqueteAnswererEnabled { get; private set; }
		public ReactiveProperty<bool> IsQuickEnqueteOwnerEnabled { get; private set; }
		/// <summary>
		/// These four come from the sharing group through Sharing_OnChange. The next two come from
		/// the same group through pipelines built in the constructor.
		/// </summary>
		public ReactiveProperty<bool> IsRemotePointingEnabled { get; private set; }
		public ReactiveProperty<bool> IsDesktopShareOwnerEnabled { get; private set; }
		public ReactiveProperty<bool> IsSharingDesktopEnabled { get; private set; }
		public ReactiveProperty<bool> IsSharingApplicationEnabled { get; private set; }
		public ReactiveProperty<bool> IsSharingOverlayCursorSendAvailable { get; private set; }
		public ReactiveProperty<bool> IsSharingOverlayCursorReceiveAvailable { get; private set; }
		/// <summary>
		/// This is an intermediate pop-out bit from the sharing group. It only feeds
		/// IsSharingFramePopOutAvailable and is not exposed.
		/// </summary>
		private ReactiveProperty<bool> IsSharingFramePopOutAvailableUnderPermissionExtension { get; set; }
		/// <summary>
		/// Each of these three is written by the handler of its own device group: camera,
		/// microphone or speaker.
		/// </summary>
		public ReactiveProperty<bool> IsCameraDeviceMuteEnabled { get; private set; }
		public ReactiveProperty<bool> IsMicrophoneDeviceMuteEnabled { get; private set; }
		public ReactiveProperty<bool> IsSpeakerDeviceMuteEnabled { get; private set; }

		/// <summary>
		/// The chat properties come from the room setting group. Receive and send start true and
		/// are overwritten only while the read/write extension bit is set.
		/// </summary>
		public ReactiveProperty<bool> IsChatAvailableEnabled { get; private set; }
		public ReactiveProperty<bool> IsChatRWExtEnabled { get; private set; }
		public ReactiveProperty<bool> IsChatRecvEnabled { get; private set; }
		public ReactiveProperty<bool> IsChatSendEnabled { get; private set; }
		/// <summary>
		/// The whiteboard, mass video layout and remote mute properties below are pipeline outputs.
		/// They are assigned in the constructor, start false, and are never written by the group
		/// handlers.
		/// </summary>
		public ReactiveProperty<bool> IsWhiteboardSystemAvailabled { get; private set; }
		public ReactiveProperty<bool> IsWhiteboardAvailabled { get; private set; }
		public ReactiveProperty<bool> IsWhiteboardDocumentConvertEnabled { get; private set; }
		public ReactiveProperty<bool> IsWhiteboardPortalStorageUsable { get; private set; }
		public ReactiveProperty<bool> IsMassVideoLayoutSystemAvailabled { get; private set; }
		public ReactiveProperty<bool> IsMassVideoLayoutUserAndRoomAvailabled { get; private set; }
		public ReactiveProperty<bool> IsMassVideoLayoutViewAllParticipants { get; private set; }
		/// <summary>
		/// This intermediate conference bit is used only as the second input of
		/// IsImageFrameRightClickAvailable.
		/// </summary>
		private ReactiveProperty<bool> IsImageFrameRightClickAvailableUnderPermissionExtension { get; set; }
		/// <summary>
		/// True only while both the system bit and the user-and-room multipoint bit are true.
		/// </summary>
		public ReactiveProperty<bool> IsMassVideoLayoutAvailabled { get; private set; }

		/// <summary>
		/// These are remote camera mute bits from the camera device group. Each has its own
		/// pipeline, separate from CameraDevice_OnChange.
		/// </summary>
		public ReactiveProperty<bool> IsRemoteCamMuteSendAvailabled { get; private set; }
		public ReactiveProperty<bool> IsRemoteCamMuteReceiveAvailabled { get; private set; }
		public ReactiveProperty<bool> IsRemoteCamMuteSystemAvailabled { get; private set; }
		public ReactiveProperty<bool> IsRemoteCamMuteUserAvailabled { get; private set; }

		/// <summary>
		/// These are remote microphone mute bits from the microphone device group. Each has its own
		/// pipeline, separate from MicrophoneDevice_OnChange.
		/// </summary>
		public ReactiveProperty<bool> IsRemoteMicMuteSendAvailabled { get; private set; }
		public ReactiveProperty<bool> IsRemoteMicMuteReceiveAvailabled { get; private set; }
		public ReactiveProperty<bool> IsRemoteMicMuteSystemAvailabled { get; private set; }
		public ReactiveProperty<bool> IsRemoteMicMuteUserAvailabled { get; private set; }

		public ReactiveProperty<bool> IsRegenerateTokenApiAvailable { get; private set; }
		/// <summary>
		/// This feature group bit decides whether the right-click result follows the conference bit
		/// or is forced to true.
		/// </summary>
		private ReactiveProperty<bool> IsRightClickProhibitionOverridden { get; set; }
		/// <summary>
		/// This is the combined right-click result. The constructor shows the rule that joins the
		/// feature bit and the conference bit.
		/// </summary>
		public ReactiveProperty<bool> IsImageFrameRightClickAvailable { get; private set; }
		/// <summary>
		/// This feature group bit decides whether the pop-out result follows the sharing bit or is
		/// forced to true.
		/// </summary>
		private ReactiveProperty<bool> IsSharingFramePopOutProhibitionOverridden { get; set; }
		public ReactiveProperty<bool> IsSharingFramePopOutAvailable { get; private set; }

		/// <summary>
		/// Owns every property and pipeline. Disposing it completes the properties and unsubscribes
		/// the FromEvent pipelines, which detaches their OnChange handlers.
		/// </summary>
		private CompositeDisposable Disposable { get; } = new CompositeDisposable();
		private IRXLibVM5 rxLibVM5;
		/// <summary>
		/// Read once in the constructor. Every handler and pipeline reads bits through this
		/// reference, so they all see the object that existed at construction.
		/// </summary>
		private IFeatureFlags permissions;

		/// <summary>
		/// Creation order matters here. The handler-fed properties must exist before
		/// AddFeatureFlagsDelegates attaches handlers that write them. Each combined property must
		/// be built after the properties it combines, because CombineLatest is given the references
		/// as they stand at that point and throws on null.
		/// </summary>
		public PermissionFeature(IRXLibVM5 rxLibVM5)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.In, "[In] PermissionFeature");

			this.rxLibVM5 = rxLibVM5;

			// Every pipeline and handler below reads bits through this indexer. It must be set
			// before AddFeatureFlagsDelegates runs and before any pipeline is built.
			this.permissions = this.rxLibVM5.V5Library.FeaturePermissions;

			// Plain properties use the default mode, so setting Value to the value it already
			// holds raises nothing to subscribers.
			this.IsInvitePerticipantsEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsKickoutPerticipantsEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsRoomLockEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsChangeConferenceNameEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsRecordingConferenceEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsLegacyDeviceCalloutEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTVConferenceCooperetionEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTeleConferenceCalloutEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTeleConferenceLocalCallinEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTeleConferenceLowCallinEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTeleConferenceFreedialCallinEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTeleConferenceCallAvailabilityEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTranslationSystemAvailabilityEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTranslationUserAvailabilityEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTranslationRoomAvailabilityEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsTranslationTranscribeClientEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsQuickEnqueteReaderEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsQuickEnqueteAnswererEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsQuickEnqueteOwnerEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsRemotePointingEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsDesktopShareOwnerEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsSharingDesktopEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsSharingApplicationEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsCameraDeviceMuteEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsMicrophoneDeviceMuteEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsSpeakerDeviceMuteEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsChatAvailableEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			this.IsChatRWExtEnabled = new ReactiveProperty<bool>().AddTo(Disposable);
			// Receive and send start true, unlike every other flag. They keep that value until a
			// room setting change arrives with the read/write extension bit set.
			this.IsChatRecvEnabled = new ReactiveProperty<bool>(true).AddTo(Disposable);
			this.IsChatSendEnabled = new ReactiveProperty<bool>(true).AddTo(Disposable);

			// These logging subscriptions are not added to Disposable; they end when the
			// properties are disposed. Under the default mode each one logs the current initial
			// value immediately on subscribe, and afterwards only actual changes.
			this.IsInvitePerticipantsEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsInvitePerticipantsEnabled.Subscribe x : {0}", x);
			});
			this.IsKickoutPerticipantsEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsKickoutPerticipantsEnabled.Subscribe x : {0}", x);
			});
			this.IsRoomLockEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsRoomLockEnabled.Subscribe x : {0}", x);
			});
			this.IsChangeConferenceNameEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsChangeConferenceNameEnabled.Subscribe x : {0}", x);
			});
			this.IsRecordingConferenceEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsRecordingConferenceEnabled.Subscribe x : {0}", x);
			});
			this.IsLegacyDeviceCalloutEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsLegacyDeviceCalloutEnabled.Subscribe x : {0}", x);
			});
			this.IsTVConferenceCooperetionEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTVConferenceCooperetionEnabled.Subscribe x : {0}", x);
			});
			this.IsTeleConferenceCalloutEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTeleConferenceCalloutEnabled.Subscribe x : {0}", x);
			});
			this.IsTeleConferenceLocalCallinEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTeleConferenceLocalCallinEnabled.Subscribe x : {0}", x);
			});
			this.IsTeleConferenceLowCallinEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTeleConferenceLowCallinEnabled.Subscribe x : {0}", x);
			});
			this.IsTeleConferenceFreedialCallinEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTeleConferenceFreedialCallinEnabled.Subscribe x : {0}", x);
			});
			this.IsTeleConferenceCallAvailabilityEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTeleConferenceCallAvailabilityEnabled.Subscribe x : {0}", x);
			});
			this.IsTranslationSystemAvailabilityEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTranslationSystemAvailabilityEnabled.Subscribe x : {0}", x);
			});
			this.IsTranslationUserAvailabilityEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTranslationUserAvailabilityEnabled.Subscribe x : {0}", x);
			});
			this.IsTranslationRoomAvailabilityEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTranslationRoomAvailabilityEnabled.Subscribe x : {0}", x);
			});
			this.IsTranslationTranscribeClientEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsTranslationTranscribeClientEnabled.Subscribe x : {0}", x);
			});
			this.IsQuickEnqueteReaderEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsQuickEnqueteReaderEnabled.Subscribe x : {0}", x);
			});
			this.IsQuickEnqueteAnswererEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsQuickEnqueteAnswererEnabled.Subscribe x : {0}", x);
			});
			this.IsQuickEnqueteOwnerEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsQuickEnqueteOwnerEnabled.Subscribe x : {0}", x);
			});
			this.IsRemotePointingEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsRemotePointingEnabled.Subscribe x : {0}", x);
			});
			this.IsDesktopShareOwnerEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsDesktopShareOwnerEnabled.Subscribe x : {0}", x);
			});
			this.IsSharingDesktopEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsSharingDesktopEnabled.Subscribe x : {0}", x);
			});
			this.IsSharingApplicationEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsSharingApplicationEnabled.Subscribe x : {0}", x);
			});
			this.IsCameraDeviceMuteEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsCameraDeviceMuteEnabled.Subscribe x : {0}", x);
			});
			this.IsMicrophoneDeviceMuteEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsMicrophoneDeviceMuteEnabled.Subscribe x : {0}", x);
			});
			this.IsSpeakerDeviceMuteEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsSpeakerDeviceMuteEnabled.Subscribe x : {0}", x);
			});
			this.IsChatAvailableEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsChatAvailableEnabled.Subscribe x : {0}", x);
			});
			this.IsChatRWExtEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsChatRWExtEnabled.Subscribe x : {0}", x);
			});
			this.IsChatRecvEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsChatRecvEnabled.Subscribe x : {0}", x);
			});
			this.IsChatSendEnabled.Subscribe(x => {
				Logging.Instance.Log(VM5LoggingBase.Level.In, "  PermissionFeature IsChatSendEnabled.Subscribe x : {0}", x);
			});

			// Attaches the seven group handlers. From here on, any OnChange of those groups writes
			// into the properties created above.
			this.AddFeatureFlagsDelegates();

			// The adapter drops the bits argument and emits Unit, and Select then re-reads the
			// whiteboard bit from the indexer. ToReactiveProperty subscribes at once, so the
			// handler is attached now and stays attached until Disposable is disposed.
			// DistinctUntilChanged stops repeated OnChange events with an unchanged bit from
			// raising again.
			this.IsWhiteboardSystemAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Whiteboard.OnChange += changeHandler,
					changeHandler => this.permissions.Whiteboard.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5WhiteboardPermissionIndex.V5_PERMISSION_BIT_IDX_WHITEBOARD_AVAILABILITY])
				.Do(wbAvailability =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "WHITEBOARD_SYSTEM_AVAILABILITY changed to {0}.", wbAvailability))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// Same pattern with the drawing bit. Each whiteboard property attaches its own
			// handler, so one whiteboard change runs four handlers, each reading a different bit.
			this.IsWhiteboardAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Whiteboard.OnChange += changeHandler,
					changeHandler => this.permissions.Whiteboard.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5WhiteboardPermissionIndex.V5_PERMISSION_BIT_IDX_WHITEBOARD_DRAWING_AVAILABILITY])
				.Do(wbAvailability =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "WHITEBOARD_AVAILABILITY changed to {0}.", wbAvailability))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// The document convert bit uses the same whiteboard pattern. Its log line is written
			// only for changes that pass the preceding Select, before the distinct filter, so it
			// can repeat an unchanged value.
			this.IsWhiteboardDocumentConvertEnabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Whiteboard.OnChange += changeHandler,
					changeHandler => this.permissions.Whiteboard.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5WhiteboardPermissionIndex.V5_PERMISSION_BIT_IDX_WHITEBOARD_DOCUMENT_CONVERT_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "WHITEBOARD_DOCUMENT_CONVERT changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);


			this.IsWhiteboardPortalStorageUsable =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Whiteboard.OnChange += changeHandler,
					changeHandler => this.permissions.Whiteboard.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5WhiteboardPermissionIndex.V5_PERMISSION_BIT_IDX_WHITEBOARD_PORTAL_STORAGE_USABLE])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "WHITEBOARD_PORTAL_STORAGE_USABLE changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// ConferenceFeatureFlagObservable wraps the same FromEvent pattern for the conference
			// operation group. That group also drives ConferenceOperation_OnChange, and nothing
			// here fixes the order in which the two kinds of listener run for one change.
			this.IsMassVideoLayoutSystemAvailabled = this
				.ConferenceFeatureFlagObservable(V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_SYSTEM_AVAILABILITY)
				.Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_SYSTEM_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsMassVideoLayoutUserAndRoomAvailabled = this
				.ConferenceFeatureFlagObservable(V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_USER_AND_ROMM_AVAILABILITY)
				.Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_USER_AND_ROMM_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsMassVideoLayoutViewAllParticipants = this
				.ConferenceFeatureFlagObservable(V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_VIEWING_AVAILABILITY)
				.Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_VIEWING_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// This is the private input of the right-click combination and is not bound directly.
			this.IsImageFrameRightClickAvailableUnderPermissionExtension = this
				.ConferenceFeatureFlagObservable(V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_IMAGE_FRAME_RIGHT_CLICK_AVAILABILITY)
				.Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_IMAGE_FRAME_RIGHT_CLICK_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// CombineLatest emits once both sources have produced a value. Both sources replay
			// their current value on subscribe, so it emits false && false = false at once.
			// Example: system true and user false gives false; when the user bit later turns true,
			// it gives true.
			this.IsMassVideoLayoutAvailabled = Observable
				.CombineLatest(this.IsMassVideoLayoutSystemAvailabled, this.IsMassVideoLayoutUserAndRoomAvailabled, (system, user) => system && user)
				.Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Info, "PermissionFeature#IsMassVideoLayoutAvailabled changed to {0}", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// Each of the four remote camera pipelines attaches its own handler to the camera
			// device group. They run alongside CameraDevice_OnChange, which only updates
			// IsCameraDeviceMuteEnabled.
			this.IsRemoteCamMuteSendAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.CameraDevice.OnChange += changeHandler,
					changeHandler => this.permissions.CameraDevice.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5CameraDevicePermissionIndex.V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_SEND_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_SEND_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsRemoteCamMuteReceiveAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.CameraDevice.OnChange += changeHandler,
					changeHandler => this.permissions.CameraDevice.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5CameraDevicePermissionIndex.V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_RECEIVE_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_RECEIVE_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsRemoteCamMuteSystemAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.CameraDevice.OnChange += changeHandler,
					changeHandler => this.permissions.CameraDevice.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5CameraDevicePermissionIndex.V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_SYSTEM_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_SYSTEM_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsRemoteCamMuteUserAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.CameraDevice.OnChange += changeHandler,
					changeHandler => this.permissions.CameraDevice.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5CameraDevicePermissionIndex.V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_USER_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_USER_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// The remote microphone pipelines mirror the camera ones. MicrophoneDevice_OnChange
			// only covers the local mute bit of this group.
			this.IsRemoteMicMuteSendAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.MicrophoneDevice.OnChange += changeHandler,
					changeHandler => this.permissions.MicrophoneDevice.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5MicrophoneDevicePermissionIndex.V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_SEND_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_SEND_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsRemoteMicMuteReceiveAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.MicrophoneDevice.OnChange += changeHandler,
					changeHandler => this.permissions.MicrophoneDevice.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5MicrophoneDevicePermissionIndex.V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_RECEIVE_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_RECEIVE_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsRemoteMicMuteSystemAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.MicrophoneDevice.OnChange += changeHandler,
					changeHandler => this.permissions.MicrophoneDevice.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5MicrophoneDevicePermissionIndex.V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_SYSTEM_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_SYSTEM_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsRemoteMicMuteUserAvailabled =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.MicrophoneDevice.OnChange += changeHandler,
					changeHandler => this.permissions.MicrophoneDevice.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5MicrophoneDevicePermissionIndex.V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_USER_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_USER_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// The overlay cursor and pop-out bits are read from the sharing group here.
			// Sharing_OnChange handles the desktop share bits of that same group.
			this.IsSharingOverlayCursorSendAvailable =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Sharing.OnChange += changeHandler,
					changeHandler => this.permissions.Sharing.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_OVERLAY_CURSOR_SEND])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_SHARING_OVERLAY_CURSOR_SEND changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			this.IsSharingOverlayCursorReceiveAvailable =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Sharing.OnChange += changeHandler,
					changeHandler => this.permissions.Sharing.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_OVERLAY_CURSOR_RECEIVE])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_SHARING_OVERLAY_CURSOR_RECEIVE changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// Kept private: its value matters only through IsSharingFramePopOutAvailable.
			this.IsSharingFramePopOutAvailableUnderPermissionExtension =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Sharing.OnChange += changeHandler,
					changeHandler => this.permissions.Sharing.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_FRAME_POP_OUT_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_SHARING_FRAME_POP_OUT_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// This reads from the feature group, which gets no handler in
			// AddFeatureFlagsDelegates. This pipeline and the two other feature-group pipelines
			// below are its only listeners in this class.
			this.IsRightClickProhibitionOverridden =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Feature.OnChange += changeHandler,
					changeHandler => this.permissions.Feature.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5FeaturePermissionIndex.V5_PERMISSION_BIT_IDX_FEATURE_RIGHT_CLICK_SYSTEM_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_FEATURE_RIGHT_CLICK_SYSTEM_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// The rule is a ? b : true. While the feature bit a is false, the result is true
			// whatever b is. Once a is true, the result equals the conference bit b. Traced:
			// a=false, b=false gives true; a=true, b=false gives false; a=true, b=true gives true.
			// Both sources replay false on subscribe, so this property becomes true during
			// construction despite its initial value of false.
			this.IsImageFrameRightClickAvailable = Observable
				.CombineLatest(this.IsRightClickProhibitionOverridden, this.IsImageFrameRightClickAvailableUnderPermissionExtension, (a, b) => a ? b : true)
				.Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Info,
					"IsImageFrameRightClickAvailable changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// This is the feature-group pop-out bit. It is combined below in the same way as the
			// right-click bit.
			this.IsSharingFramePopOutProhibitionOverridden =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Feature.OnChange += changeHandler,
					changeHandler => this.permissions.Feature.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5FeaturePermissionIndex.V5_PERMISSION_BIT_IDX_FEATURE_SHARING_FRAMEPOP_OUT_SYSTEM_AVAILABILITY])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_FEATURE_SHARING_FRAMEPOP_OUT_SYSTEM_AVAILABILITY changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// Same rule as the right-click flag. With the feature bit false the result is true;
			// with it true, the result follows the sharing pop-out bit. It also turns true during
			// construction from the two replayed false inputs.
			this.IsSharingFramePopOutAvailable = Observable
				.CombineLatest(
					this.IsSharingFramePopOutProhibitionOverridden,
					this.IsSharingFramePopOutAvailableUnderPermissionExtension,
					(a, b) => a ? b : true)
				.Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Info,
					"IsSharingFramePopOutAvailable changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			// This is the only exposed feature-group flag that is not combined with another bit.
			this.IsRegenerateTokenApiAvailable =
				Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.Feature.OnChange += changeHandler,
					changeHandler => this.permissions.Feature.OnChange -= changeHandler)
					.Select(_ => this.permissions[V5FeaturePermissionIndex.V5_PERMISSION_BIT_IDX_FEATURE_SUPPORTED_API_REGENERATE_TOKEN])
				.Do(x =>
					Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5_PERMISSION_BIT_IDX_FEATURE_SUPPORTED_API_REGENERATE_TOKEN changed to {0}.", x))
				.ToReactiveProperty(initialValue: false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
				.AddTo(this.Disposable);

			Logging.Instance.Log(VM5LoggingBase.Level.In, "[Out] PermissionFeature");
		}

		/// <summary>
		/// Returns a cold observable: nothing is attached to ConferenceOperation until
		/// ToReactiveProperty subscribes, and each call attaches its own handler. The Select lambda
		/// captures bitIndex, so each caller reads its own bit on every change of the group.
		/// </summary>
		private IObservable<bool> ConferenceFeatureFlagObservable(V5ConferencePermissionIndex bitIndex) =>
			Observable
				.FromEvent<IBitArrayObserver.ChangeEventHandler, Unit>(
					h => bits => h(Unit.Default),
					changeHandler => this.permissions.ConferenceOperation.OnChange += changeHandler,
					changeHandler => this.permissions.ConferenceOperation.OnChange -= changeHandler)
					.Select(_ => this.permissions[bitIndex]);

		/// <summary>
		/// Passes false, which skips all cleanup. Handlers and properties are released only by an
		/// explicit Dispose.
		/// </summary>
		~PermissionFeature()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Removing the group handlers before disposing the properties keeps a late OnChange from
		/// writing Value into a property that is already disposed.
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				this.RemoveFeatureFlagsDelegates();
				Disposable.Dispose();
			}
		}

		/// <summary>
		/// Each handler here must be removed with the same method group in
		/// RemoveFeatureFlagsDelegates. The whiteboard and feature groups get no handler here and
		/// are served only by pipelines.
		/// </summary>
		private void AddFeatureFlagsDelegates()
		{
			this.permissions.CameraDevice.OnChange += this.CameraDevice_OnChange;
			this.permissions.ConferenceOperation.OnChange += this.ConferenceOperation_OnChange;
			this.permissions.MicrophoneDevice.OnChange += this.MicrophoneDevice_OnChange;
			this.permissions.QuickEnquete.OnChange += this.QuickEnquete_OnChange;
			this.permissions.Sharing.OnChange += this.Sharing_OnChange;
			this.permissions.SpeakerDevice.OnChange += this.SpeakerDevice_OnChange;
			this.permissions.RoomSetting.OnChange += this.RoomSetting_OnChange;
		}

		private void RemoveFeatureFlagsDelegates()
		{
			this.permissions.CameraDevice.OnChange -= this.CameraDevice_OnChange;
			this.permissions.ConferenceOperation.OnChange -= this.ConferenceOperation_OnChange;
			this.permissions.MicrophoneDevice.OnChange -= this.MicrophoneDevice_OnChange;
			this.permissions.QuickEnquete.OnChange -= this.QuickEnquete_OnChange;
			this.permissions.Sharing.OnChange -= this.Sharing_OnChange;
			this.permissions.SpeakerDevice.OnChange -= this.SpeakerDevice_OnChange;
			this.permissions.RoomSetting.OnChange -= this.RoomSetting_OnChange;
		}

		/// <summary>
		/// Ignores its argument and re-reads four sharing bits on every change of the group. The
		/// overlay cursor and pop-out bits of that group are left to the pipelines.
		/// </summary>
		private void Sharing_OnChange(IBitArrayObserver bits)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.In, "[In] Sharing_OnChange()");

			this.IsDesktopShareOwnerEnabled.Value = this.permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_DESKTOP_SHARE_OWNER];
			this.IsRemotePointingEnabled.Value = this.permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_REMOTE_POINTING];
			this.IsSharingDesktopEnabled.Value = this.permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_DESKTOP_SHARE_USER];
			this.IsSharingApplicationEnabled.Value = this.permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_APPLICATION_SHARE_USER];

			Logging.Instance.Log(VM5LoggingBase.Level.In, "[Out] Sharing_OnChange()");
		}

		/// <summary>
		/// Copies three quick enquete bits. Each property raises only if its own bit actually
		/// changed.
		/// </summary>
		private void QuickEnquete_OnChange(IBitArrayObserver bits)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.In, "[In] QuickEnquete_OnChange()");

			this.IsQuickEnqueteOwnerEnabled.Value = this.permissions[V5QuickEnquetePermissionIndex.V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_MANAGER];
			this.IsQuickEnqueteAnswererEnabled.Value = this.permissions[V5QuickEnquetePermissionIndex.V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_ANSWERER];
			this.IsQuickEnqueteReaderEnabled.Value = this.permissions[V5QuickEnquetePermissionIndex.V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_VIEWER];

			Logging.Instance.Log(VM5LoggingBase.Level.In, "[Out] QuickEnquete_OnChange()");
		}

		/// <summary>
		/// Copies all sixteen conference bits on every change of the group, whichever bit changed.
		/// Properties whose bit is unchanged raise nothing.
		/// </summary>
		private void ConferenceOperation_OnChange(IBitArrayObserver bits)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.In, "[In] ConferenceOperation_OnChange()");

			this.IsInvitePerticipantsEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_CONFERENCE_INVITE_A_PARTICIPANT];
			this.IsChangeConferenceNameEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_CONFERENCE_CHANGE_CONFERENCE_NAME];
			this.IsKickoutPerticipantsEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_CONFERENCE_KICK_OUT_A_PARTICIPANT];
			this.IsRecordingConferenceEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_CONFERENCE_RECORD_CONFERENCE];
			this.IsRoomLockEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_CONFERENCE_LOCK_CONFERENCE];
			this.IsLegacyDeviceCalloutEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_LEGACY_CALLOUT_INVITE];
			this.IsTVConferenceCooperetionEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TVCALL_INVITE];
			this.IsTeleConferenceCalloutEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TELECALL_CALLOUT];
			this.IsTeleConferenceLocalCallinEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TELECALL_LOCAL_CALLIN_INFO];
			this.IsTeleConferenceLowCallinEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TELECALL_LOW_CALLIN_INFO];
			this.IsTeleConferenceFreedialCallinEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TELECALL_FREE_CALLIN_INFO];
			this.IsTeleConferenceCallAvailabilityEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TELECALL_AVAILABILITY];
			this.IsTranslationSystemAvailabilityEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TRANSLATION_BASE_SYSTEM_AVAILABILITY];
			this.IsTranslationUserAvailabilityEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TRANSLATION_USER_AVAILABILITY];
			this.IsTranslationRoomAvailabilityEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TRANSLATION_BASE_ROOM_AVAILABILITY];
			this.IsTranslationTranscribeClientEnabled.Value = this.permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_TRANSLATION_TRANSCRIBE_CLIENT_AVAILABILITY];

			Logging.Instance.Log(VM5LoggingBase.Level.In, "[Out] ConferenceOperation_OnChange()");
		}

		/// <summary>
		/// Copies only the local camera mute bit. The remote mute bits of this group are handled by
		/// the constructor's pipelines.
		/// </summary>
		private void CameraDevice_OnChange(IBitArrayObserver bits)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.In, "[In] CameraDevice_OnChange()");

			this.IsCameraDeviceMuteEnabled.Value = this.permissions[V5CameraDevicePermissionIndex.V5_PERMISSION_BIT_IDX_CAMERA_MUTE];

			Logging.Instance.Log(VM5LoggingBase.Level.In, "[Out] CameraDevice_OnChange()");
		}

		/// <summary>
		/// Copies only the local microphone mute bit. The remote mute bits of this group are
		/// handled by the constructor's pipelines.
		/// </summary>
		private void MicrophoneDevice_OnChange(IBitArrayObserver bits)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.In, "[In] MicrophoneDevice_OnChange()");

			this.IsMicrophoneDeviceMuteEnabled.Value = this.permissions[V5MicrophoneDevicePermissionIndex.V5_PERMISSION_BIT_IDX_MICROPHONE_MUTE];

			Logging.Instance.Log(VM5LoggingBase.Level.In, "[Out] MicrophoneDevice_OnChange()");
		}

		/// <summary>
		/// The speaker group supplies just this one flag in this class.
		/// </summary>
		private void SpeakerDevice_OnChange(IBitArrayObserver bits)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.In, "[In] SpeakerDevice_OnChange()");

			this.IsSpeakerDeviceMuteEnabled.Value = this.permissions[V5SpeakerDevicePermissionIndex.V5SpeakerDevicePermissionIndex_V5_PERMISSION_BIT_IDX_SPEAKER_MUTE];

			Logging.Instance.Log(VM5LoggingBase.Level.In, "[Out] SpeakerDevice_OnChange()");
		}

		/// <summary>
		/// Chat availability and the extension bit are copied on every change. Receive and send are
		/// copied only when the extension bit is true.
		/// </summary>
		private void RoomSetting_OnChange(IBitArrayObserver bits)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.In, "[In] RoomSetting_OnChange()");

			this.IsChatAvailableEnabled.Value = this.permissions[V5RoomSettingPermissionIndex.V5_PERMISSION_BIT_IDX_ROOMSETTING_TEXTCHAT_AVAILABILITY];
			// This must be set before the check below, so that the check uses the extension bit
			// from this change and not the previous one.
			this.IsChatRWExtEnabled.Value = this.permissions[V5RoomSettingPermissionIndex.V5_PERMISSION_BIT_IDX_ROOMSETTING_TEXTCHAT_READ_WRITE_EXTENSION_AVAILABILITY];

			// When the extension bit is false, receive and send keep whatever they last held. That
			// is true from construction, or the values copied during the last change that had the
			// extension set. Example: extension true with receive false sets IsChatRecvEnabled to
			// false; a later change that clears the extension leaves it false.
			if (this.IsChatRWExtEnabled.Value)
			{
				this.IsChatRecvEnabled.Value = this.permissions[V5RoomSettingPermissionIndex.V5_PERMISSION_BIT_IDX_ROOMSETTING_TEXTCHAT_RECEIVE];
				this.IsChatSendEnabled.Value = this.permissions[V5RoomSettingPermissionIndex.V5_PERMISSION_BIT_IDX_ROOMSETTING_TEXTCHAT_SEND];
			}


			Logging.Instance.Log(VM5LoggingBase.Level.In, "[Out] RoomSetting_OnChange()");
		}
	}
}
