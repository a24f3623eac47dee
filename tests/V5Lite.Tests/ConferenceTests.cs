/*
 * Tests of the conference side of the app. One test drives LibV5Lite through begin session, join,
 * camera mute and leave, catching each sink event with a TaskCompletionSource. Others check how
 * error reasons and statuses become resource messages, and how ResidentApplicationProxy maps entry
 * strings and raises one event per helper message. The mute-button test builds SettingsFeature and
 * RXLibVM5 without constructors, turns on a camera permission bit, and watches the command's
 * enablement and the values it writes. PumpUntil runs this thread's dispatcher so that work posted
 * to it can land before the assertions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using libv5liteWrapper;
using Reactive.Bindings;
using V5Lite.Messages;
using V5Lite.Models;
using V5LiteConnection.Messages;
using vrms5cli;
using Xunit;
using Res = V5LiteCommon.Properties.Resources;

namespace V5Lite.Tests
{
    /// <summary>
    /// The app's engine wrapper as the features under test read it: the engine stand-in, the rest
    /// set by a test where it needs it.
    /// </summary>
    internal class EngineOnly : IRXLibVM5
    {
        /// <summary>
        /// Only V5Library is set here, so every other property reads null unless a test assigns it.
        /// </summary>
        public EngineOnly(ILibV5Lite lib) { V5Library = lib; }
        public V5LiteCommon.Amplitude.AmplitudeManager AmplitudeManager { get; set; }
        public ILibV5Lite V5Library { get; set; }
        public libvm5wbWrapper.ILibWBClient V5WBLibrary { get; set; }
        public V5Lite.Whiteboard.WBPageFileDownloader WBPageFileDownloader { get; set; }
        public IPersistenceManager PersistenceManager { get; set; }
        public EventSinkClis EventSinkClis { get; set; }
        public RecordingFeature RecordingFeature { get; set; }
        public SettingsFeature SettingsFeature { get; set; }
        public PermissionFeature PermissionFeature { get; set; }
        public ConferenceFeature ConferenceFeature { get; set; }
        public PointingFeature PointingFeature { get; set; }
        public SharingFeature SharingFeature { get; set; }
        public TranslationFeature TranslationFeature { get; set; }
        public QuestionnaireFeature QuestionnaireFeature { get; set; }
        public WhiteboardFeature WhiteboardFeature { get; set; }
        public WhiteboardSettingFeature WhiteboardSettingFeature { get; set; }
        public ParticipantFeature ParticipantFeature { get; set; }
        public MassVideoLayoutFeature MassVideoLayoutFeature { get; set; }
        public V5Lite.Models.OverlayCursorFeature.SendOverlayCursorFeature SendOverlayCursorFeature { get; set; }
        public V5Lite.Models.OverlayCursorFeature.ReceiveOverlayCursorFeature ReceiveOverlayCursorFeature { get; set; }
        public BandWidthFeature BandWidthFeature { get; set; }
        public VideoLimitationFeature VideoLimitationFeature { get; set; }
        public ChatFeature ChatFeature { get; set; }
        public BandWidthExtensionFeature BandWidthExtensionFeature { get; set; }
        public V5LiteCommon.Models.IServiceStatusFeature ServiceStatusFeature { get; set; }
    }

    public class ConferenceTests
    {
        /// <summary>
        /// Runs the current thread's dispatcher until the condition holds (5 s at most).
        /// </summary>
        internal static void PumpUntil(Func<bool> condition)
        {
            // The deadline uses wall-clock time, so the loop gives up after about 5 seconds
            // however many passes it has made.
            var until = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < until)
            {
                var frame = new DispatcherFrame();
                // The Background-priority callback ends the frame, so PushFrame returns once the
                // queued work of higher priority has run. Without this pump, events posted to this
                // thread's dispatcher would never run and the condition would stay false.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                // The sleep lets other threads make progress between pumps instead of spinning.
                Thread.Sleep(10);
            }
            // The condition is checked one last time, so a change that lands after the deadline
            // still passes; a timeout fails here rather than hanging.
            Assert.True(condition());
        }

        /// <summary>
        /// The engine stand-in answers through V5ConferenceEventSinkCli, whose streams are what
        /// ConferenceFeature wraps (its own ObserveOn(Dispatcher) needs what Mono's WindowsBase lacks).
        /// </summary>
        [Fact]
        public void ConferenceSinkFollowsTheEngineFromSessionToLeave()
        {
            var sink = new V5ConferenceEventSinkCli(Dispatcher.CurrentDispatcher);
            var lib = new LibV5Lite(new EventISinkClis { iV5ConferenceEventSinkCli = sink });
            var linked = new TaskCompletionSource<SessionLinkedArgs>();
            var joined = new TaskCompletionSource<V5ConferenceInfoCli>();
            var updated = new TaskCompletionSource<V5ParticipantCli>();
            var left = new TaskCompletionSource<V5ErrorInfoCli>();
            // Subscriptions come before StartLogic so the first event of each kind is not missed.
            // TrySetResult keeps only the first value; a repeated event, such as several
            // participant updates, returns false instead of throwing.
            sink.SessionLinked.Subscribe(x => linked.TrySetResult(x));
            sink.JoinedConference.Subscribe(x => joined.TrySetResult(x));
            sink.ParticipantStatusUpdated.Subscribe(x => updated.TrySetResult(x));
            sink.LeavedConference.Subscribe(x => left.TrySetResult(x));

            lib.StartLogic(IntPtr.Zero, default(Rect), null, null, null);
            lib.BeginSession("https://portal.invalid/api/v5lite/client/", "token", "1.0", "uuid");
            // Wait blocks without pumping this thread's dispatcher, so these events must arrive
            // without that pump. After 5000 ms Wait returns false and the assertion fails instead
            // of the test hanging.
            Assert.True(linked.Task.Wait(5000));
            lib.JoinConference("me", null);
            Assert.True(joined.Task.Wait(5000));
            Assert.Equal("me", joined.Task.Result.selfParticipant.displayName);
            // The sink keeps the very object it delivered through JoinedConference, not a copy.
            Assert.Same(joined.Task.Result, sink.ConferenceInfo);
            lib.MuteCamera(true);
            Assert.True(updated.Task.Wait(5000));
            // A camera mute comes back as a participant status update whose cameraMuted is TRUE.
            Assert.Equal(V5DeviceMutedType_tag.V5_DEVICE_MUTED_TYPE_TRUE, updated.Task.Result.status.cameraMuted);
            lib.LeaveConferenceAsync();
            Assert.True(left.Task.Wait(5000));

            // ConferenceFeature's split of the leave reasons: the engine's leave is normal, a lost
            // connection is abnormal, a system reject is a rejection
            var feature = FormatterServices.GetUninitializedObject(typeof(ConferenceFeature));
            // The rules are private instance methods found by name. If one is renamed, GetMethod
            // returns null and Invoke throws NullReferenceException, so the test fails loudly. The
            // reason is boxed into the argument array.
            bool Split(string rule, V5ErrorReason_tag reason) => (bool)typeof(ConferenceFeature)
                .GetMethod(rule, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(feature, new object[] { reason });
            // Whatever reason the engine reported on the real leave above must count as a normal
            // leave.
            Assert.True(Split("IsNormalyLeave", left.Task.Result.reason));
            Assert.False(Split("IsNormalyLeave", V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_CONNECTION_LOST));
            Assert.False(Split("IsRejected", V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_CONNECTION_LOST));
            Assert.True(Split("IsRejected", V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_CONFERENCE_SYSTEM_REJECT));
        }

        /// <summary>
        /// Status defaults to empty, so the tests that pass only a reason build errors with no
        /// status.
        /// </summary>
        private static V5ErrorInfoCli Error(V5ErrorReason_tag reason, string status = "")
        {
            return new V5ErrorInfoCli { reason = reason, status = status };
        }

        [Fact]
        public void JoinFailureWithStatus486IsShownAsNoVacancy()
        {
            var info = JoinConferenceErrorMessage.GetMessageInfo(Error(V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_RESULT_NG, "486"));
            // With status "486" the message starts with the no-vacancy label followed by a line
            // break, so more text follows on the next line.
            Assert.StartsWith(Res.LABEL_NO_VACANCY + "\n", info.Message);
            Assert.Equal(Res.LABEL_ERROR, info.Title);
        }

        [Fact]
        public void LeaveMessageTellsStreamServerLossAndNothingForANormalLeave()
        {
            var lost = LeavedConferenceErrorMessage.GetMessageInfo(Error(V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_CONNECTION_LOST));
            Assert.StartsWith(Res.ERROR_DISCONNECTED_STREAM_SVR, lost.Message);
            var left = LeavedConferenceErrorMessage.GetMessageInfo(Error(V5ErrorReason_tag.V5_APP_LEAVE_CONFERENCE_REASON_SUCCESS));
            // A successful leave yields an empty message, so there is nothing to show.
            Assert.Equal(string.Empty, left.Message);
        }

        [Fact]
        public void AsyncMessageForACameraMuteFailure()
        {
            var info = AsyncErrorMessage.GetMessageInfo(Error(V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_CAMERA_MUTE_FAILED));
            Assert.StartsWith(Res.ERROR_CANT_MUTE_CAMERA, info.Message);
        }

        [Fact]
        public void LibFatalMessageForARejectedSession()
        {
            var info = LibFatalErrorMessage.GetMessageInfo(Error(V5ErrorReason_tag.V5_FATAL_STATUS_CHANGE_FAILED_REJECT_BEGIN_SESSION));
            Assert.StartsWith(Res.ERROR_APP_INTERNAL, info.Message);
        }

        [Fact]
        public void BeginSessionMessageForAPortalRefusal()
        {
            var info = BeginSessionFailedErrorMessage.GetMessageInfo(Error(V5ErrorReason_tag.V5_PORTAL_START_CONFERENCE_SESSION_HTTP_RESPONSE_RESULT_NG));
            Assert.StartsWith(Res.ERROR_CANT_GET_CONF_INFO, info.Message);
        }

        [Fact]
        public void EntryMethodStringsMapToHowTheRoomIsEntered()
        {
            // "conf" skips the room-enter window and "rejoin" maps to Rejoin; both "https" and
            // null fall to the window.
            Assert.Equal(ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow, ResidentApplicationProxy.ToConferenceEntryMethod("conf"));
            Assert.Equal(ResidentApplicationProxy.ConferenceEntryMethod.Rejoin, ResidentApplicationProxy.ToConferenceEntryMethod("rejoin"));
            Assert.Equal(ResidentApplicationProxy.ConferenceEntryMethod.ConferenceRoomEnterWindow, ResidentApplicationProxy.ToConferenceEntryMethod("https"));
            Assert.Equal(ResidentApplicationProxy.ConferenceEntryMethod.ConferenceRoomEnterWindow, ResidentApplicationProxy.ToConferenceEntryMethod(null));
        }

        [Fact]
        public void ProxyRaisesOneEventPerHelperMessage()
        {
            var proxy = new ResidentApplicationProxy();
            ResidentApplicationProxy.ConferenceConnectionInfo info = null;
            ResidentApplicationProxy.SharingConferenceConnectionInfo sharingInfo = null;
            var raised = new List<string>();
            // The two info events store their payloads; the four order events record their names
            // in the order they are raised.
            proxy.ConferenceConnectionInfoReceived += x => info = x;
            proxy.SharingConferenceConnectionInfoReceived += x => sharingInfo = x;
            proxy.ApplyBandWidthSettingsOrderReceived += () => raised.Add("bandwidth");
            proxy.ShowConnectionStatusOrderReceived += () => raised.Add("status");
            proxy.ExitOrderReceived += () => raised.Add("exit");
            proxy.RejoinConferenceResponseReceived += () => raised.Add("rejoin");

            // Only the token, the "rejoin" entry, the "sha1" hash type, the count 300 and "user1"
            // are checked below.
            proxy.OnClientConnectionMessageReceived(MessageBody.ConferenceConnectionInfoResponce("tok", "https://portal.invalid/", "rejoin", "", "hashed", "sha1", 300, "salt", "user1"));
            proxy.OnClientConnectionMessageReceived(MessageBody.SharingOnlyConferenceConnectionInfoResponce("user2"));
            proxy.OnClientConnectionMessageReceived(MessageBody.ApplyBandWidthSettingsOrder());
            proxy.OnClientConnectionMessageReceived(MessageBody.ShowConnectionStatusOrder());
            proxy.OnClientConnectionMessageReceived(MessageBody.ExitOrder());
            proxy.OnClientConnectionMessageReceived(MessageBody.RejoinConferenceResponse());
            // Pumping lets any handler posted to this thread's dispatcher run before the order and
            // the payloads are checked.
            PumpUntil(() => raised.Count == 4);

            Assert.Equal(new[] { "bandwidth", "status", "exit", "rejoin" }, raised);
            Assert.Equal("tok", info.Token);
            Assert.Equal(ResidentApplicationProxy.ConferenceEntryMethod.Rejoin, info.EntryMethod);
            // The string "sha1" arrives as the enum V5_HASH_TYPE_SHA1, and the hash count 300 as
            // an unsigned 300u.
            Assert.Equal(V5HashType_tag.V5_HASH_TYPE_SHA1, info.PasswordInfo.hashType);
            Assert.Equal(300u, info.PasswordInfo.hashCount);
            Assert.Equal("user1", info.EventDataUserId);
            Assert.Equal("user2", sharingInfo.EventDataUserId);
            // A sharing-only info carries a user id but no password info.
            Assert.Null(sharingInfo.PasswordInfo);
            // a connection info without a token is refused
            Assert.Throws<System.ServiceModel.CommunicationException>(() => proxy.OnClientConnectionMessageReceived(MessageBody.ConferenceConnectionInfoResponce(null, "https://portal.invalid/", "", "", "", "")));
        }

        [Fact]
        public void ProxyCloseWithoutAConnectionDoesNothing()
        {
            // Closing a proxy that never connected must not throw; the test has no assertion
            // beyond that.
            new ResidentApplicationProxy().Close();
        }

        /// <summary>
        /// The pre-join window's and the meeting's mute buttons (SettingsFeature's own ctor observes
        /// on the UI dispatcher, which Mono lacks: it carries only the values that the buttons use).
        /// </summary>
        [Fact]
        public void MuteButtonWritesTheStoredMuteAndIsEnabledByDeviceAndPermission()
        {
            // Builds T without running its constructor, then sets properties from name/value
            // pairs. An odd-length list overruns the array, and an unknown name makes GetProperty
            // return null and SetValue throw.
            T Uninitialized<T>(params object[] propertyValues)
            {
                var obj = (T)FormatterServices.GetUninitializedObject(typeof(T));
                // The finalizer is suppressed so it never runs on an object whose constructor
                // never ran.
                GC.SuppressFinalize(obj);
                for (int i = 0; i < propertyValues.Length; i += 2)
                {
                    typeof(T).GetProperty((string)propertyValues[i]).SetValue(obj, propertyValues[i + 1]);
                }
                return obj;
            }
            // One shared empty list stands for both microphone and speaker, so neither has a
            // device.
            var noDevice = new ReactiveProperty<List<SettingsFeature.DeviceListItem>>(new List<SettingsFeature.DeviceListItem>());
            var settings = Uninitialized<SettingsFeature>(
                "IsCameraMute", new ReactiveProperty<bool>(false), "IsMicMute", new ReactiveProperty<bool>(false), "IsSpeakerMute", new ReactiveProperty<bool>(false),
                "IsCameraMuteOnRegistory", new ReactiveProperty<bool>(false), "IsMicMuteOnRegistory", new ReactiveProperty<bool>(false), "IsSpeakerMuteOnRegistory", new ReactiveProperty<bool>(false),
                "CameraDeviceList", new ReactiveProperty<List<SettingsFeature.DeviceListItem>>(new List<SettingsFeature.DeviceListItem> { new SettingsFeature.DeviceListItem("cam1", "Camera") }),
                "MicDeviceList", noDevice, "SpeakerDeviceList", noDevice);
            var lib = new LibV5Lite(null);
            // Only SettingsFeature and PermissionFeature are set on RXLibVM5. PermissionFeature is
            // built normally over the wrapper holding this lib, so it sees lib's permission bits.
            var rx = Uninitialized<RXLibVM5>("SettingsFeature", settings, "PermissionFeature", new PermissionFeature(new EngineOnly(lib)));
            var buttons = new ChangeMuteOnOffCommandVM(rx);

            // a camera, but the engine has not allowed its mute yet (CanExecute follows on the UI scheduler)
            PumpUntil(() => !buttons.ChangeCameraMuteOnOffCommand.CanExecute());
            // A 32-bit set with only the camera-mute bit on; Update takes the whole set at once.
            var bits = new System.Collections.BitArray(32);
            bits.Set((int)V5CameraDevicePermissionIndex.V5_PERMISSION_BIT_IDX_CAMERA_MUTE, true);
            ((BitArrayObserver)lib.FeaturePermissions.CameraDevice).Update(bits);
            // Turning on the bit alone makes the command executable, since the camera device
            // already exists.
            PumpUntil(() => buttons.ChangeCameraMuteOnOffCommand.CanExecute());

            // the press writes the input that SettingsFeature stores and applies to the engine
            buttons.ChangeCameraMuteOnOffCommand.Execute();
            // One press turns the stored mute from false to true, and the button's IsCameraMute
            // shows the same value.
            Assert.True(settings.IsCameraMuteOnRegistory.Value);
            Assert.True(buttons.IsCameraMute.Value);
            // a mute the meeting imposed (remote mute) is lifted by one press
            settings.IsMicMute.Value = true;
            buttons.ChangeMicrophoneMuteOnOffCommand.Execute();
            // One press clears IsMicMute even though the stored value was never true.
            Assert.False(settings.IsMicMute.Value);
        }
    }
}
