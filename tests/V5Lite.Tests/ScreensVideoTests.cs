/*
 * Covers the video side of the client: the frame layout optimizer, the coordinator that places
 * chat, whiteboard and video areas, the per-participant image API, the participant list driven by
 * engine events, rendering targets, the participant context menu and unread chat counting.
 * Engine-backed tests run a LibV5Lite with a conference event sink on the current dispatcher and
 * pump frames until the expected events arrive. View-model tests instead build RXLibVM5 and its
 * features without constructors, giving them only the reactive properties the code under test
 * reads, so results follow directly from values the test sets on those properties.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Threading;
using libv5liteWrapper;
using Reactive.Bindings;
using Rect = System.Windows.Rect;
using V5Lite.Layout;
using V5Lite.Layout.MassVideoLayout;
using V5Lite.MassVideoLayout;
using V5Lite.Models;
using V5Lite.Preferences;
using vrms5cli;
using Xunit;

namespace V5Lite.Tests
{
    public class ScreensVideoTests
    {
        [Fact]
        public void LayoutOptimizerCentresTheShortRowAboveTheFullRow()
        {
            // The numbers behind the expected frames: each grid cell is 1600/2 by 900/2 = 800x450,
            // a 16:9 frame, and the single top frame sits at x = (1600-800)/2 = 400.
            Rect[] frames = new FrameSizeBasedLayoutOptimizer().OptimizeLayout(new Size(1600, 900), 3);

            // 2x2 grid of 800x450 frames with one cell missing: 1 frame centred on top, 2 below.
            Assert.Equal(new[] { new Rect(400, 0, 800, 450), new Rect(0, 450, 800, 450), new Rect(800, 450, 800, 450) }, frames);
            // No participants gives an empty array, not null.
            Assert.Empty(new FrameSizeBasedLayoutOptimizer().OptimizeLayout(new Size(1600, 900), 0));
        }

        [Fact]
        public void LayoutOptimizerKeepsFramesBetween4To3And16To9()
        {
            // A very wide area: one row of 16:9 frames, centred horizontally.
            Rect[] frames = new FrameSizeBasedLayoutOptimizer().OptimizeLayout(new Size(4000, 450), 2);

            // A height of 450 caps each frame at 800 wide (16:9), so the two frames span 1600 and
            // begin at x = (4000-1600)/2 = 1200.
            Assert.Equal(new[] { new Rect(1200, 0, 800, 450), new Rect(2000, 0, 800, 450) }, frames);
        }

        [Fact]
        public void CoordinatorPutsChatRightOfTheVisualContentsAndVideoBelowTheWhiteboardInPortrait()
        {
            // Disposing the coordinator at the end releases whatever it holds for its area
            // definitions.
            using (var coordinator = new Coordinator())
            {
                coordinator.SetChatVisibility(true);
                // The current definition sets are reactive values that are rebuilt after each Set
                // call, so the latest one is read after every change.
                var baseArea = coordinator.CurrentContentsBaseAreaDefinitionSet.Value;
                Assert.Equal(0, baseArea.VisualContentAreaDefinition.Column);
                Assert.Equal(1, baseArea.ChatAreaDefinition.Column);

                coordinator.SetWhiteboardVisibility(true);
                coordinator.SetVideoCount(1);
                // Portrait stacks whiteboard and video in rows; the landscape check below places
                // them in columns instead.
                coordinator.SetVisualContentOrientation(Coordinator.Orientation.Portrait);
                var visual = coordinator.CurrentVisualContentAreaDefinitionSet.Value;
                Assert.Equal(0, visual.WhiteboardDefinition.Row);
                Assert.Equal(1, visual.VideoDefinition.Row);

                coordinator.SetVisualContentOrientation(Coordinator.Orientation.Landscape);
                visual = coordinator.CurrentVisualContentAreaDefinitionSet.Value;
                Assert.Equal(0, visual.WhiteboardDefinition.Column);
                Assert.Equal(1, visual.VideoDefinition.Column);
            }
        }

        [Fact]
        public async Task SelfImageIsPostedPerParticipantAndAFailedAnswerComesBackAsAnError()
        {
            // GetImage builds a BitmapImage (PresentationCore, absent under Mono), so the shared URL
            // and answer handling of the static image API is driven through SetImage.
            int port = FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                string requestedPath = null, method = null, contentType = null;
                // Answers a single request with a 500 status and an HTML body, so the client sees
                // a failure that is not JSON.
                var serve = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    requestedPath = context.Request.Url.AbsolutePath;
                    method = context.Request.HttpMethod;
                    contentType = context.Request.ContentType;
                    context.Response.StatusCode = 500;
                    byte[] body = Encoding.UTF8.GetBytes("<html>Internal Server Error</html>");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });

                var api = new MultiPointImageAPI($"http://127.0.0.1:{port}/", new NetworkPreference(new PersistenceManager()));
                var result = await api.SetImage("conf1", "user2", "tok3", new byte[] { 1, 2, 3 });
                // Awaiting the server task makes sure the captured path, method and content type
                // are set before they are checked.
                await serve;

                // The path is built from the conference, user and token segments in that order,
                // with a trailing slash.
                Assert.Equal("/api/SetImage/conf1/user2/tok3/", requestedPath);
                Assert.Equal("POST", method);
                Assert.Equal("application/octet-stream", contentType);
                Assert.False(result.IsOK);
                // The non-JSON 500 answer must be turned into a failed result whose detail status
                // is "error", not into an exception.
                Assert.Equal("error", result.detail.status);
            }
        }

        /// <summary>
        /// The participant feature over the engine stand-in, joined as "me".
        /// </summary>
        private static ParticipantFeature JoinAsMe(out V5ConferenceEventSinkCli sink, out LibV5Lite lib)
        {
            // The sink raises its streams on the current dispatcher, which PumpUntil then runs.
            sink = new V5ConferenceEventSinkCli(Dispatcher.CurrentDispatcher);
            lib = new LibV5Lite(new EventISinkClis { iV5ConferenceEventSinkCli = sink });
            // ConferenceFeature's ctor observes on the UI dispatcher (unimplemented in Mono), so the
            // participant feature reads the engine's conference streams as the sink raises them.
            var noLabel = new ReactiveProperty<string>().ToReadOnlyReactiveProperty();
            var conference = Uninitialized<ConferenceFeature>(
                "JoinedConference", sink.JoinedConference, "ParticipantListUpdated", sink.ParticipantListUpdated,
                "ReconnectConference", sink.ReconnectConference, "ParticipantStatusUpdated", sink.ParticipantStatusUpdated,
                "AnonymouseKey", noLabel, "AnonymouseLabel", noLabel);
            var rx = new EngineOnly(lib) { EventSinkClis = new EventSinkClis { V5ConferenceEventSinkCli = sink }, ConferenceFeature = conference };
            var feature = new ParticipantFeature(rx);
            bool linked = false;
            // Subscribed before BeginSession so the link event cannot be raised before anyone is
            // listening.
            sink.SessionLinked.Subscribe(_ => linked = true);
            // No window handle and no callbacks are given, since nothing is rendered.
            lib.StartLogic(IntPtr.Zero, default(libv5liteWrapper.Rect), null, null, null);
            // The portal address uses the reserved .invalid domain, so nothing outside the machine
            // can be reached.
            lib.BeginSession("https://portal.invalid/api/v5lite/client/", "token", "1.0", "uuid");
            // Joining needs a linked session, so the test waits for SessionLinked first.
            ConferenceTests.PumpUntil(() => linked);
            lib.JoinConference("me", null);
            // After the join, the list must hold exactly one entry, the caller's own participant.
            ConferenceTests.PumpUntil(() => feature.Participants.Count == 1);
            return feature;
        }

        private static V5ParticipantCli Remote(string id, string name, bool cameraMuted)
        {
            // Only the camera state is chosen; the microphone is always reported as unmuted.
            var muted = cameraMuted ? V5DeviceMutedType_tag.V5_DEVICE_MUTED_TYPE_TRUE : V5DeviceMutedType_tag.V5_DEVICE_MUTED_TYPE_FALSE;
            // Permissions are set to an empty FeatureFlags so nothing downstream reads a null.
            return new V5ParticipantCli { id = id, displayName = name, permissions = new FeatureFlags(),
                status = new V5ParticipantStatusCli { cameraMuted = muted, microphoneMuted = V5DeviceMutedType_tag.V5_DEVICE_MUTED_TYPE_FALSE } };
        }

        [Fact]
        public void ParticipantListKeepsSelfFirstAndFollowsJoinUpdateAndLeave()
        {
            V5ConferenceEventSinkCli sink;
            LibV5Lite lib;
            var feature = JoinAsMe(out sink, out lib);
            Assert.True(feature.Participants[0].IsSelf);
            Assert.Equal("me", feature.Participants[0].DisplayName);

            // The engine's own self participant is sent back alongside Bob, so the list goes from
            // one entry to two.
            var self = lib.GetSelfParticipant();
            sink.OnParticipantListUpdated(new[] { self, Remote("p2", "Bob", false) }, 2);
            ConferenceTests.PumpUntil(() => feature.Participants.Count == 2);
            Assert.False(feature.Participants[1].IsCamMute.Value);

            // A status update for the existing id p2 must change that entry in place, not add a
            // second Bob.
            sink.OnParticipantStatusUpdated(Remote("p2", "Bob", true));
            ConferenceTests.PumpUntil(() => feature.Participants[1].IsCamMute.Value);

            // the server list no longer holds Bob nor self: Bob leaves, self stays
            sink.OnParticipantListUpdated(new V5ParticipantCli[0], 0);
            ConferenceTests.PumpUntil(() => feature.Participants.Count == 1);
            Assert.True(feature.Participants[0].IsSelf);
        }

        /// <summary>
        /// An object whose ctor needs the WPF application or UI dispatcher, carrying only the given
        /// properties (name, value pairs).
        /// </summary>
        internal static T Uninitialized<T>(params object[] propertyValues)
        {
            var obj = (T)FormatterServices.GetUninitializedObject(typeof(T));
            GC.SuppressFinalize(obj);
            for (int i = 0; i < propertyValues.Length; i += 2)
            {
                typeof(T).GetProperty((string)propertyValues[i]).SetValue(obj, propertyValues[i + 1]);
            }
            return obj;
        }

        [Fact]
        public void RenderingTargetsDrawSelfLastAndCameraMutedOnlyWithTheViewAllPermission()
        {
            // created before the join, as MainWindowVM.SetRx does
            var participants = new ParticipantFeature(new EngineOnly(null) { ConferenceFeature = Uninitialized<ConferenceFeature>(
                "JoinedConference", new Subject<V5ConferenceInfoCli>(), "ParticipantListUpdated", new Subject<V5ParticipantCli[]>(),
                "ReconnectConference", new Subject<V5ConferenceInfoCli>(), "ParticipantStatusUpdated", new Subject<V5ParticipantCli>()) });
            var viewAll = new ReactiveProperty<bool>(false);
            var rx = Uninitialized<RXLibVM5>(
                "ParticipantFeature", participants,
                "SettingsFeature", Uninitialized<SettingsFeature>(
                    "IsSetShowSelfView", new ReactiveProperty<bool>(true),
                    "IsSetAlwaysShowSelfView", new ReactiveProperty<bool>(false),
                    "IsCameraMute", new ReactiveProperty<bool>(false)),
                "PermissionFeature", Uninitialized<PermissionFeature>("IsMassVideoLayoutViewAllParticipants", viewAll));
            var targets = new RenderingTargets(rx);

            // The three-argument ParticipantItem is the self entry; the assertions below show it
            // is drawn last.
            participants.Participants.Add(new ParticipantItem(null, "p1", "me"));
            participants.Participants.Add(new ParticipantItem(null, "p2", "Bob", default(VM5UserRole_tag), false, false, true, true));
            // Carol differs from Bob only in the first flag, and she is left out until view-all is
            // on, so that flag marks her camera as muted.
            participants.Participants.Add(new ParticipantItem(null, "p3", "Carol", default(VM5UserRole_tag), true, false, true, true));
            Assert.Equal(new[] { "Bob", "me" }, targets.GetRenderingTargetParticipants().Select(p => p.DisplayName));
            // Count must match the list: Bob and self make 2.
            Assert.Equal(2, targets.Count.Value);

            // Turning the permission on must update the targets at once, with no new participant
            // event.
            viewAll.Value = true;
            Assert.Equal(new[] { "Bob", "Carol", "me" }, targets.GetRenderingTargetParticipants().Select(p => p.DisplayName));
            Assert.Equal(3, targets.Count.Value);
        }

        [Fact]
        public void RenderingTargetsAreBuiltWhenSelfIsAlreadyListed()
        {
            var participants = new ParticipantFeature(new EngineOnly(null) { ConferenceFeature = Uninitialized<ConferenceFeature>(
                "JoinedConference", new Subject<V5ConferenceInfoCli>(), "ParticipantListUpdated", new Subject<V5ParticipantCli[]>(),
                "ReconnectConference", new Subject<V5ConferenceInfoCli>(), "ParticipantStatusUpdated", new Subject<V5ParticipantCli>()) });
            // Self is already in the list before RenderingTargets is built, so its constructor has
            // to count existing entries, not only later additions.
            participants.Participants.Add(new ParticipantItem(null, "p1", "me"));
            var rx = Uninitialized<RXLibVM5>(
                "ParticipantFeature", participants,
                "SettingsFeature", Uninitialized<SettingsFeature>(
                    "IsSetShowSelfView", new ReactiveProperty<bool>(true),
                    "IsSetAlwaysShowSelfView", new ReactiveProperty<bool>(false),
                    "IsCameraMute", new ReactiveProperty<bool>(false)),
                "PermissionFeature", Uninitialized<PermissionFeature>("IsMassVideoLayoutViewAllParticipants", new ReactiveProperty<bool>(false)));

            var targets = new RenderingTargets(rx);

            Assert.Equal(1, targets.Count.Value);
        }

        [Fact]
        public void ParticipantContextMenuStopsFollowingTheParticipantOnceDisposed()
        {
            var participants = new ParticipantFeature(new EngineOnly(null) { ConferenceFeature = Uninitialized<ConferenceFeature>(
                "JoinedConference", new Subject<V5ConferenceInfoCli>(), "ParticipantListUpdated", new Subject<V5ParticipantCli[]>(),
                "ReconnectConference", new Subject<V5ConferenceInfoCli>(), "ParticipantStatusUpdated", new Subject<V5ParticipantCli>()) });
            var bob = new ParticipantItem(null, "p2", "Bob", default(VM5UserRole_tag), false, false, true, true);
            participants.Participants.Add(bob);
            var on = new ReactiveProperty<bool>(true);
            var rx = Uninitialized<RXLibVM5>(
                "ParticipantFeature", participants,
                "PermissionFeature", Uninitialized<PermissionFeature>(
                    "IsRemoteCamMuteSendAvailabled", on, "IsRemoteCamMuteSystemAvailabled", on, "IsRemoteCamMuteUserAvailabled", on,
                    "IsRemoteMicMuteSendAvailabled", on, "IsRemoteMicMuteSystemAvailabled", on, "IsRemoteMicMuteUserAvailabled", on,
                    "IsKickoutPerticipantsEnabled", on));
            // The menu tracks its participant by the display name "Bob", and every remote-mute and
            // kick-out permission is on.
            var menu = new V5Lite.Controls.ContextMenus.ParticipantViewContextMenuVM(rx, new ReactiveProperty<string>("Bob"),
                new ReactiveProperty<bool>(), new ReactiveProperty<bool>(), new ReactiveCommand(), new ReactiveProperty<bool>(), new ReactiveCommand());

            bob.IsCamMute.Value = true;
            // While Bob's camera is muted, the menu's occupy action is disabled.
            Assert.False(menu.IsOccupyEnable.Value);
            // Disposing must drop the menu's subscriptions to Bob's state.
            menu.Dispose();
            bob.IsCamMute.Value = false;

            // Unmuting after disposal must leave the menu unchanged, which shows it no longer
            // follows Bob.
            Assert.False(menu.IsOccupyEnable.Value);
        }

        [Fact]
        public void UnreadChatCountsOthersMessagesOnlyWhileTheChatIsHiddenUnderTheNameGuiWindowReads()
        {
            var added = new Subject<V5ChatMessageCli>();
            // Only ChatMessageAdded is set, which is all the view model reads to count unread
            // messages.
            var chat = new ChatMessageVM(Uninitialized<RXLibVM5>("ChatFeature", Uninitialized<ChatFeature>("ChatMessageAdded", added)));
            var raised = new System.Collections.Generic.List<string>();
            chat.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            added.OnNext(new V5ChatMessageCli { displayName = "Bob", text = "hi" });
            // A message flagged as the user's own is never counted.
            added.OnNext(new V5ChatMessageCli { displayName = "me", text = "own", isSelfMessage = true });
            Assert.Equal(1, chat.UnreadMessage);
            // The notification is raised under the name "UnreadMessages", not the property's name,
            // and only once for the single counted message.
            Assert.Equal(new[] { "UnreadMessages" }, raised);

            // shown: everything is read and nothing counts until it is hidden again
            chat.IsChatVisible = true;
            added.OnNext(new V5ChatMessageCli { displayName = "Bob", text = "seen" });
            // While the chat is visible, new messages are read at once, so the count stays at 0.
            Assert.Equal(0, chat.UnreadMessage);
            chat.IsChatVisible = false;
            added.OnNext(new V5ChatMessageCli { displayName = "Bob", text = "unseen" });
            // Hiding the chat again starts counting from zero, so only the one new message counts.
            Assert.Equal(1, chat.UnreadMessage);
        }

        private static int FreePort()
        {
            // Port 0 makes the system assign a free loopback port, which is read and then released
            // for the HttpListener to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
