/*
 * Drives the sharing-only entry, the quality settings, the connection status text and the
 * whiteboard share button without opening windows. StartPortal serves a local HTTP portal that
 * records each request's URL and body and answers with one of two fixed JSON bodies; other test
 * classes reuse it. Engine-backed view models run against the libv5lite wrapper, and objects that
 * need the application or UI dispatcher are built without running a constructor, with only the
 * properties the code under test reads. Updates scheduled on the UI are waited for with
 * ConferenceTests.PumpUntil, and tests that change persisted preferences put them back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using V5Lite.Models;
using V5Lite.Preferences;
using V5Lite.SharingOnlyMode;
using Xunit;

namespace V5Lite.Tests
{
    /// <summary>
    /// Sharing-only entry, quality preferences and connection status (004). Classes holding WPF
    /// types (windows, Visibility fields) do not load under Mono, so the entry is driven through the
    /// portal calls that EntryWindowVM makes; the sharing feature raises its results through
    /// Dispatcher.Invoke(Action), which Mono's WindowsBase lacks, so it is not run here.
    /// </summary>
    [Collection("registry")]
    public class ScreensSharingTests
    {
        /// <summary>A portal on 127.0.0.1 answering pin_login and meeting start with the given JSON.</summary>
        internal static HttpListener StartPortal(string pinLoginJson, string startJson, List<string> requests)
        {
            // Port 0 lets the system pick a free loopback port; the probe is stopped so the
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Serves requests one at a time in the background until the listener is stopped.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once the listener is stopped or closed, and that ends
                    // the loop.
                    try { context = await listener.GetContextAsync(); } catch { return; }
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // Locked because the test thread reads the list while this loop may still be
                    // adding to it.
                    lock (requests) { requests.Add(context.Request.RawUrl + " " + body); }
                    // Only URLs containing action_pin_login get the first body; every other
                    // request, such as meeting start, gets the second.
                    var bytes = Encoding.UTF8.GetBytes(context.Request.RawUrl.Contains("action_pin_login") ? pinLoginJson : startJson);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Closing the response sends it, which completes the client's awaited request.
                    context.Response.Close();
                }
            });
            return listener;
        }

        private static NetworkPreference Direct()
        {
            // Turns the proxy off so requests go straight to the loopback portal whatever proxy
            // setting is stored.
            return new NetworkPreference(new PersistenceManager()) { UseProxySetting = false };
        }

        [Fact]
        public void SharingPinLoginThenMeetingStartGivesTheToken()
        {
            var requests = new List<string>();
            var listener = StartPortal(
                "{\"status\":1,\"data\":{\"session\":\"S1\",\"room_id\":\"R9\"}}",
                "{\"status\":1,\"data\":{\"token\":\"TOKEN-7\"}}", requests);
            try
            {
                string url = listener.Prefixes.Single();
                // The session and room id returned by the PIN login feed straight into the meeting
                // start below, as the entry flow uses them.
                var login = new Portal.API.User(url, Direct()).PinLogin("1234", "sharing").Result;
                Assert.True(login.IsSuccess);
                var start = new Portal.API.Meeting(url, login.data.session, Direct()).Start(login.data.room_id).Result;

                Assert.Equal("TOKEN-7", start.data.token);
                // Each record is the raw URL followed by the body, so the form fields are matched
                // as name=value text.
                Assert.Contains(requests, r => r.Contains("api/v5lite/user/?action_pin_login") && r.Contains("pin_cd=1234") && r.Contains("login_mode=sharing"));
                Assert.Contains(requests, r => r.Contains("api/v5lite/user/meeting/?action_start") && r.Contains("n2my_session=S1") && r.Contains("room_id=R9"));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void SharingPinLoginErrorCodeIsMappedToItsMessage()
        {
            // A failure answer has status 0 and carries its code under error_info.error_cd.
            var listener = StartPortal("{\"status\":0,\"error_info\":{\"error_cd\":\"901\"}}", "{}", new List<string>());
            try
            {
                var login = new Portal.API.User(listener.Prefixes.Single(), Direct()).PinLogin("1234", "sharing").Result;
                Assert.True(login.IsFailure);

                // A known code maps to its own title and message; an unknown code such as 555
                // falls back to the generic error-code label with the code filled in.
                var message = PinLoginErrorMessage.GetErrorMessageInfo(login.error_info.error_cd);
                Assert.Equal(V5LiteCommon.Properties.Resources.SHARING_MEETING_HAS_NOT_STARTED_ERROR_TITLE, message.Title);
                Assert.Equal(V5LiteCommon.Properties.Resources.SHARING_MEETING_HAS_NOT_STARTED_ERROR_MESSAGE, message.Message);
                Assert.Equal(string.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, "555"), PinLoginErrorMessage.GetErrorMessageInfo("555").Message);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void QualityChoicesAreSavedAndAppliedToTheEngine()
        {
            var pm = new PersistenceManager();
            var bandWidthBefore = new BandWidthPreference(pm);
            bandWidthBefore.Load();
            // The video limit is read straight from the persistence manager, since no preference
            // object wraps it here.
            uint maxVideosBefore = pm.GetMaxNumberOfVideo();
            try
            {
                var engine = new libv5liteWrapper.LibV5Lite(new libv5liteWrapper.EventISinkClis());
                // Every feature shares the one persistence manager, so changes made through the
                // view model land in the same stored settings that are read back below.
                var rx = new EngineOnly(engine);
                rx.BandWidthFeature = new BandWidthFeature(rx, pm);
                rx.VideoLimitationFeature = new VideoLimitationFeature(rx, pm);
                rx.BandWidthExtensionFeature = new BandWidthExtensionFeature(rx, pm);
                rx.WhiteboardSettingFeature = new WhiteboardSettingFeature(pm);
                var vm = new QualitySettingVM(rx, new Reactive.Bindings.ReactiveProperty<bool>(true), new Reactive.Bindings.ReactiveProperty<bool>(true));

                // Setting the view model's values is all the test does: each change must be saved
                // and pushed to the engine with no explicit save call.
                vm.IsAdvanced.Value = true;
                vm.SelectedSendBandWidth.Value = V5LiteCommon.BandWidthItem.BPS_384k;
                vm.MaxNumberOfVideoPreferenceVM.SelectedMaxNumberOfVideo.Value = MaxNumberOfVideoItem.MP_4;

                // A new manager and preference read back what was stored, not what is cached in
                // the objects above.
                var saved = new BandWidthPreference(new PersistenceManager());
                saved.Load();
                Assert.True(saved.IsAdvanced);
                Assert.Equal(V5LiteCommon.BandWidthItem.BPS_384k.KBPS, saved.SendBandWidth);
                // The engine receives the send limit as an int count of kilobits per second.
                Assert.Equal((int)V5LiteCommon.BandWidthItem.BPS_384k.KBPS, engine.SendMaxKBPS);
                Assert.Equal(4u, new PersistenceManager().GetMaxNumberOfVideo());
                Assert.Equal(4u, engine.MaxParticipants);
            }
            finally
            {
                bandWidthBefore.Save();
                pm.SetMaxNumberOfVideo(maxVideosBefore);
            }
        }

        /// <summary>Gives every array field an empty array and every object field an instance, as the engine fills them.</summary>
        private static T Filled<T>(T value, int depth = 0)
        {
            // Only public instance fields are filled; strings stay null, value types keep their
            // defaults, and array fields get zero-length arrays.
            foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var type = field.FieldType;
                if (type.IsArray)
                {
                    field.SetValue(value, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (depth < 4 && type.IsClass && type != typeof(string))
                {
                    field.SetValue(value, Filled(System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type), depth + 1));
                }
            }
            return value;
        }

        [Fact]
        public void ConnectionStatusTextShowsTheEngineStatistics()
        {
            var engine = new libv5liteWrapper.LibV5Lite(new libv5liteWrapper.EventISinkClis());
            // Creating the view model must start the engine's statistics, and disposing it must
            // stop them.
            var vm = new ConnectionStatusWindowVM(engine);
            Assert.True(engine.IsStatisticsStarted);

            var info = Filled(new V5ConferenceStatisticsInfoCli());
            var mic = Filled(new V5VidyoLocalMicrophoneStatisticsInfoCli());
            mic.name = "Desk Mic";
            // Replaces the empty microphone array from Filled with a single named device.
            info.vidyoStatisticsInfo.localMicrophoneStats = new[] { mic };
            vm.UpdateStatus(info);

            // The status text is built from sections separated by "\n" lines, and each device line
            // carries its name.
            Assert.Contains("---- Local Microphone\n[Device] Name: Desk Mic\n", vm.ConnectionStatus);
            vm.Dispose();
            Assert.False(engine.IsStatisticsStarted);
        }

        /// <summary>An object whose ctor needs the WPF application or UI dispatcher, carrying only the given properties.</summary>
        private static T Uninitialized<T>(params object[] propertyValues)
        {
            // No constructor runs, so every field keeps its default until a property is set below.
            var obj = (T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));
            // Suppressing finalization keeps a finalizer from running on an object whose
            // constructor never ran.
            GC.SuppressFinalize(obj);
            for (int i = 0; i < propertyValues.Length; i += 2)
            {
                // Arguments come in name, value pairs; a name without a matching public property
                // makes GetProperty return null and this call throw.
                typeof(T).GetProperty((string)propertyValues[i]).SetValue(obj, propertyValues[i + 1]);
            }
            return obj;
        }

        [Fact]
        public void WhiteboardShareButtonIsEnabledWhenTheSelectedDocumentFinishesUploading()
        {
            var selected = new Reactive.Bindings.ReactiveProperty<WhiteboardFeature.WhiteBoardListItem>();
            var whiteboard = Uninitialized<WhiteboardFeature>(
                "IsShareWhiteboard", new Reactive.Bindings.ReactiveProperty<bool>(false),
                "BeginToBlankRequestCommand", new Reactive.Bindings.ReactiveCommand(),
                "SelectedItem", selected);
            var rx = Uninitialized<RXLibVM5>(
                "PermissionFeature", Uninitialized<PermissionFeature>(
                    "IsWhiteboardDocumentConvertEnabled", new Reactive.Bindings.ReactiveProperty<bool>(true),
                    "IsWhiteboardPortalStorageUsable", new Reactive.Bindings.ReactiveProperty<bool>(true)),
                "V5WBLibrary", new libvm5wbWrapper.LibWBClient(new libvm5wbWrapper.EventISinkClis(), null, null),
                "WhiteboardFeature", whiteboard);
            // Both permission flags are true, so only the selected document's upload state decides
            // whether the share button is enabled.
            var vm = new ShareWhiteBoardGridVM(rx);

            // The item's Status is the reactive property the view model watches, so changing it
            // later must flow through without a new selection.
            var status = new Reactive.Bindings.ReactiveProperty<libvm5wbWrapper.WBHotDocumentState_tag>(libvm5wbWrapper.WBHotDocumentState_tag.WBHotDocumentState_UPLOAD_UPLOADING);
            selected.Value = Uninitialized<WhiteboardFeature.WhiteBoardListItem>("Status", status);
            // the selection reaches the view model on the UI scheduler
            ConferenceTests.PumpUntil(() => vm.SelectedItem.Value != null);
            // The button stays disabled while the selected document is still uploading.
            Assert.False(vm.IsWhiteboardShareButtonEnabled.Value);

            status.Value = libvm5wbWrapper.WBHotDocumentState_tag.WBHotDocumentState_UP_UPLOADED;
            ConferenceTests.PumpUntil(() => vm.IsWhiteboardShareButtonEnabled.Value);
            // Once enabled, the button takes the BlueButton style.
            Assert.Equal("BlueButton", vm.WhiteboardShareButtonStyleName.Value);
        }
    }
}
