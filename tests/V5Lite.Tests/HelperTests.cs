/*
 * Exercises the helper's portal clients and its login, room-list, PIN-join, rejoin,
 * connection-check and status features against FakePortal. FakePortal is an in-process HTTP
 * listener on a free loopback port that answers by action key and logs each request for WasAsked.
 * Tests that need the stored server URL run their body inside WithServerUrl, which swaps the URL
 * in and restores it afterwards. Asynchronous outcomes are awaited with Until's bounded polling.
 * RecordingStarter captures the url|token|name a feature would launch. Where a constructor needs
 * the running application, the object is built uninitialized and filled through Set by reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Xml.Linq;
using V5LiteHelper;
using V5LiteHelper.CustomScheme;
using V5LiteHelper.PinCodeJoin;
using V5LiteHelper.Preferences;
using V5LiteHelper.Portal.API;
using V5LiteHelper.RejoinConference;
using V5LiteHelper.RoomList;
using libv5litehttpdwrapper;
using libv5liteWrapper;
using V5Lite;
using V5Lite.Preferences;
using V5LiteConnection.Messages;
using Xunit;

namespace V5Lite.Tests
{
    /// <summary>A portal on 127.0.0.1: answers each "?action_x" (or path) with the JSON set for it and records what was asked.</summary>
    sealed class FakePortal : IDisposable
    {
        /// <summary>
        /// Closing this listener in Dispose makes the pending GetContext throw, which ends the
        /// serving loop.
        /// </summary>
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Ends in '/', as HttpListener prefixes must. Clients get this exact string as their
        /// portal URL, and RecordingStarter entries start with it.
        /// </summary>
        public readonly string Url;
        /// <summary>
        /// Reply body per key. A test may overwrite an entry mid-test so that the next call of that
        /// action gets a failure answer.
        /// </summary>
        public readonly ConcurrentDictionary<string, string> Answers = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// One entry per request, formatted as 'key query body', in arrival order.
        /// </summary>
        public readonly ConcurrentQueue<string> Asked = new ConcurrentQueue<string>();

        public FakePortal()
        {
            Url = "http://127.0.0.1:" + HelperTests.FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // Requests are served one at a time on a pool thread, so the constructor returns as
            // soon as the listener is started.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    // After Dispose closes the listener, GetContext throws, and returning ends the
                    // task.
                    try { c = listener.GetContext(); } catch { return; }
                    // Both the query and the body are logged, because WasAsked searches the whole
                    // entry, whichever part carries the parameters.
                    var body = new StreamReader(c.Request.InputStream).ReadToEnd();
                    var query = c.Request.Url.Query.TrimStart('?');
                    // The key is the first '&'-separated query part that starts with action_,
                    // taken as it stands, so Answers keys must equal that part exactly. When there
                    // is no such part, the URL path is used, as for /ClientAppCheckResult/.
                    var key = query.Split('&').FirstOrDefault(p => p.StartsWith("action_")) ?? c.Request.Url.AbsolutePath;
                    Asked.Enqueue(key + " " + query + " " + body);
                    // Keys without an entry get {"status":0}. The login test shows that a status
                    // of 0 reads as failure (IsFailure).
                    var bytes = Encoding.UTF8.GetBytes(Answers.TryGetValue(key, out var a) ? a : "{\"status\":0}");
                    c.Response.ContentType = "application/json";
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Close completes the response so that the client's read ends.
                    c.Response.Close();
                }
            });
            // Happy-path defaults. Account login gives session S1 and member_name Member, the
            // display name the room-list test expects. PIN login gives room R1 and meeting M1.
            Answers["action_login_with_account"] = "{\"status\":1,\"data\":{\"type\":\"member\",\"session\":\"S1\",\"member_info\":{\"member_id\":\"m1\",\"member_name\":\"Member\"}}}";
            Answers["action_login_with_pincode"] = "{\"status\":1,\"data\":{\"session\":\"P1\",\"room_id\":\"R1\",\"meeting_id\":\"M1\"}}";
            Answers["action_get_room_list"] = "{\"status\":1,\"data\":{\"rooms\":{\"room\":[{\"room_info\":{\"room_id\":\"R1\",\"max_seat\":\"10\",\"room_name\":\"Room 1\"}}]}}}";
            Answers["action_get_room_detail"] = "{\"status\":1,\"data\":{\"room_info\":{\"room_id\":\"R1\",\"max_seat\":\"10\",\"room_name\":\"Room 1\"},\"options\":{}}}";
            // One status for R1 with pcount 1, which the PIN-join test reads as a participant
            // count of 1. The reservation test rewrites the empty reservation list.
            Answers["action_get_room_status"] = "{\"status\":1,\"data\":{\"room_status\":[{\"room_id\":\"R1\",\"meeting_id\":\"M1\",\"pin_cd\":\"1234\",\"status\":1,\"pcount\":1,"
                + "\"participants\":{\"participant\":[{\"participant_name\":\"Alice\"}]},\"reservations\":{\"reservation\":[]}}]}}";
            // start returns token T1, which both the room-list and the PIN-join tests expect to
            // see passed to the starter.
            Answers["action_start"] = "{\"status\":1,\"data\":{\"token\":\"T1\"}}";
            Answers["action_logout"] = "{\"status\":1}";
            // These two answer with a result field rather than only a status. They give the tokens
            // CT and VT.
            Answers["action_connection_checker"] = "{\"status\":1,\"result\":\"OK\",\"token\":\"CT\",\"conferenceAddress\":\"conf.test\"}";
            Answers["action_regenerate_token"] = "{\"result\":\"OK\",\"token\":\"VT\"}";
            // Keyed by path, because the conference-side check call is logged under its path
            // rather than under an action_ part.
            Answers["/ClientAppCheckResult/"] = "{\"status\":1}";
        }

        /// <summary>
        /// The trailing space in key + " " makes the key match exactly, so a key that merely begins
        /// with the same text does not count. The part may appear anywhere in the query or the
        /// body.
        /// </summary>
        public bool WasAsked(string key, string part) => Asked.Any(x => x.StartsWith(key + " ") && x.Contains(part));

        public void Dispose() => listener.Close();
    }

    /// <summary>Stands where App's ConferenceApplicationStarter stands: records the conference it is asked to start.</summary>
    sealed class RecordingStarter : IConferenceApplicationStarter
    {
        /// <summary>
        /// Each launch is stored as portalURI|token|displayName, so a single string comparison
        /// checks all three values.
        /// </summary>
        public readonly List<string> Started = new List<string>();
        /// <summary>
        /// Returns true on every call, so a feature asking this starter can always launch.
        /// </summary>
        public bool CanStartNewConference() => true;
        public void StartNewConference(string portalURI, string token, string displayName) => Started.Add(portalURI + "|" + token + "|" + displayName);
    }

    /// <summary>
    /// Busy flag that the local HTTP service reads when it answers /alive.
    /// </summary>
    sealed class Status : IConferenceApplicationStatus
    {
        public bool IsBusy { get; set; }
    }

    /// <summary>
    /// Tests in the registry collection run one after another. These tests write stored preferences
    /// such as the server URL, and running them in parallel would let them overwrite each other.
    /// </summary>
    [Collection("registry")]
    public class HelperTests
    {
        /// <summary>
        /// Binding port 0 lets the OS pick a free loopback port. The port is read and the listener
        /// stopped so that the caller can bind that port itself.
        /// </summary>
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void Until(Func<bool> condition)
        {
            // Polls every 50 ms, at most 200 times, which is about 10 seconds.
            for (int i = 0; i < 200 && !condition(); i++) Thread.Sleep(50);
            // The final assert runs once more after the loop, so a condition that never became
            // true fails the test instead of letting it pass.
            Assert.True(condition());
        }

        /// <summary>Runs body with the portal URL stored as the server preference, then puts the old one back.</summary>
        static async Task WithServerUrl(string url, Func<PersistenceManager, Task> body)
        {
            var pm = new PersistenceManager();
            // The current value is kept so that finally can put it back even when body throws,
            // leaving the preference as it was for other tests.
            var old = pm.GetServerURL();
            pm.SetServerURL(url);
            try { await body(pm); }
            finally { pm.SetServerURL(old); }
        }

        [Fact]
        public void SchemeLinksGiveJoinCheckAndTerminateInfo()
        {
            // portalURI arrives percent-encoded and comes back decoded. The absent password
            // parameter reads as an empty string, not null.
            var join = Parser.ParseToJoinConferenceInfo("mtg5-helper:?token=T1&portalURI=https%3A%2F%2Fportal.test%2F&entryMethod=https&defaultDisplayName=Bob");
            Assert.Equal(("T1", "https://portal.test/", "https", "Bob", ""), (join.Token, join.PortalURI, join.EntryMethod, join.DefaultDisplayName, join.Password));

            // type=check selects the check form, whose conferenceURI is decoded the same way.
            var check = Parser.ParseToStartCheckInfo("mtg5-helper:?type=check&token=T2&conferenceURI=https%3A%2F%2Fconf.test%2F");
            Assert.Equal(("T2", "https://conf.test/"), (check.Token, check.ConferenceURI));

            Assert.Equal("helper", Parser.ParseToTerminateAppInfo("mtg5-helper:?terminateApp=helper").AppName);

            // A link without a token gives a null Token rather than an empty one. Text that is not
            // a scheme link gives a null PortalURI instead of throwing.
            var noToken = Parser.ParseToJoinConferenceInfo("mtg5-helper:?portalURI=https%3A%2F%2Fportal.test%2F");
            Assert.Null(noToken.Token);
            Assert.Null(Parser.ParseToJoinConferenceInfo("not a link").PortalURI);
        }

        [Fact]
        public void LocalHttpServiceAnswersAliveWithBusyOrIdle()
        {
            // The service holds this object and reads IsBusy on each request, so changing it
            // between calls changes the next answer.
            var status = new Status();
            using (var httpd = new HttpdWrapper(new V5HttpdEventSinkCli(status)))
            using (var web = new WebClient())
            {
                var port = FreePort();
                Assert.Equal(V5HTTPDStart.OK, httpd.HTTPDStart(port));
                var alive = "http://127.0.0.1:" + port + "/alive";
                // /alive answers 2 while IsBusy is false and 1 once it is set.
                Assert.Equal("2", web.DownloadString(alive));
                status.IsBusy = true;
                Assert.Equal("1", web.DownloadString(alive));
                httpd.HTTPDStop();
            }
        }

        [Fact]
        public async Task PortalClientsPostTheirActionsAndReadTheAnswers()
        {
            using (var portal = new FakePortal())
            {
                // The network settings come from stored preferences, but the portal address is
                // passed directly, so no server URL needs to be stored here.
                var net = new NetworkPreference(new PersistenceManager());
                var user = new User(portal.Url, net);

                var login = await user.LoginWithAccount("id1", "hash1");
                Assert.Equal("S1", login.data.session);
                // The password hash travels as the pw parameter, found in either the logged query
                // or the body.
                Assert.True(portal.WasAsked("action_login_with_account", "pw=hash1"));
                Assert.Equal("Room 1", (await user.GetRoomList("S1")).data.rooms.room[0].room_info.room_name);
                Assert.Equal("M1", (await user.LoginWithPinCode("1234")).data.meeting_id);
                Assert.True(portal.WasAsked("action_login_with_pincode", "pin_cd=1234"));
                // Logging in WithPinCode makes start send is_pincode_login=1. RoomListFeature's
                // account path sends is_native_login=1 instead.
                Assert.Equal("T1", (await new Meeting(portal.Url, net).Start("S1", "R1", Meeting.NativeLoginType.WithPinCode)).data.token);
                Assert.True(portal.WasAsked("action_start", "is_pincode_login=1"));

                // Client reads the result-style answers: ConnectionCheck yields CT and
                // RegenerateToken yields VT.
                var client = new Client(portal.Url, net);
                Assert.Equal("CT", (await client.ConnectionCheck("uuid1")).token);
                Assert.Equal("VT", (await client.RegenerateToken("T1")).token);

                // This Meeting is the conference-side API. It takes the token T9 in its
                // constructor and sends it to the path-keyed check endpoint.
                var check = await new V5LiteHelper.Conference.API.Meeting(portal.Url, "T9", net).Start();
                Assert.Equal(1, check.status);
                Assert.True(portal.WasAsked("/ClientAppCheckResult/", "token=T9"));

                // With this answer the next account login comes back as a failure result carrying
                // error code 100, checked through IsFailure rather than by catching an exception.
                portal.Answers["action_login_with_account"] = "{\"status\":0,\"error_info\":{\"error_cd\":\"100\"}}";
                Assert.True((await user.LoginWithAccount("id1", "bad")).IsFailure);
            }
        }

        [Fact]
        public async Task RoomListLoginRefreshesRoomsAndEnteringStartsTheConference()
        {
            using (var portal = new FakePortal())
            {
                await WithServerUrl(portal.Url, async pm =>
                {
                    var starter = new RecordingStarter();
                    var feature = new RoomListFeature(pm, starter, TimeSpan.FromSeconds(15), null, null);
                    try
                    {
                        feature.Start();
                        Assert.Equal(LoginResult.Success, await feature.Login("id1", "secret", false));
                        // Turning updates on starts the room-list refresh. Its result arrives
                        // later, so the count of one room is polled.
                        feature.IsRoomListUpdateEnabled.Value = true;
                        Until(() => feature.RoomList.Value != null && feature.RoomList.Value.Count == 1);
                        Assert.Equal("Room 1", feature.RoomList.Value[0].Name.Value);

                        // Entering R1 calls start and hands the starter the portal URL, the token
                        // T1 and the member_name from the login answer.
                        Assert.Equal(EnterRoomResult.Success, await feature.EnterRoom("R1"));
                        Assert.Equal(new[] { portal.Url + "|T1|Member" }, starter.Started);
                        Assert.True(portal.WasAsked("action_start", "is_native_login=1"));

                        // A status of 0 with no error code makes the following login fail. Logout
                        // comes first, so that Login sends a fresh request, and the result is
                        // InvalidUserIdOrPasswordError.
                        portal.Answers["action_login_with_account"] = "{\"status\":0}";
                        await feature.Logout(false);
                        Assert.Equal(LoginResult.InvalidUserIdOrPasswordError, await feature.Login("id1", "wrong", false));
                    }
                    finally
                    {
                        feature.Stop();
                        feature.Dispose();
                    }
                });
            }
        }

        [Fact]
        public async Task PinJoinLogsInRefreshesTheRoomAndEnters()
        {
            using (var portal = new FakePortal())
            {
                await WithServerUrl(portal.Url, async pm =>
                {
                    var starter = new RecordingStarter();
                    var feature = new PinCodeJoinFeature(pm, starter, TimeSpan.FromSeconds(15), null);
                    // The name set here is the display name the starter later receives, as the
                    // Guest in the expected entry shows.
                    feature.SetCurrentUserName("Guest");

                    var login = await feature.LoginWithPinCode("1234");
                    Assert.Equal(PinCodeJoinFeature.LoginWithPinCodeResult.Success, login.Result);
                    var session = login.Session;
                    // Start fills LastRoomInfo from the portal's answers for R1.
                    Assert.Equal(PinCodeJoinSession.StartResult.Success, await session.Start());
                    Assert.Equal(("Room 1", 1), (session.LastRoomInfo.Value.Name, session.LastRoomInfo.Value.ParticipantCount));
                    Assert.Equal(PinCodeJoinSession.EnterRoomResult.Success, await session.EnterRoom());
                    Assert.Equal(new[] { portal.Url + "|T1|Guest" }, starter.Started);
                    // The session is stopped and disposed before the failing PIN login below.
                    await session.Stop();
                    session.Dispose();

                    // Error code 100 on a PIN login maps to InvalidPinCode.
                    portal.Answers["action_login_with_pincode"] = "{\"status\":0,\"error_info\":{\"error_cd\":\"100\"}}";
                    Assert.Equal(PinCodeJoinFeature.LoginWithPinCodeResult.InvalidPinCode, (await feature.LoginWithPinCode("0000")).Result);
                });
            }
        }

        [Fact]
        public void RejoinStartsOnlyWithRequestNewTokenAndOldProcessGone()
        {
            using (var portal = new FakePortal())
            using (var feature = new RejoinConferenceFeature(new PersistenceManager()))
            {
                feature.Start();
                // A rejoin in app mode normal against the fake portal with old token OLD. The
                // remaining arguments are passed as given.
                var request = new RejoinConferenceRequestInfo(MessageBody.RejoinConferenceRequest("normal", portal.Url, "OLD", "pw", "raw", "", 0));

                // An exit notice with no rejoin in progress returns false.
                Assert.False(feature.ReceiveConferenceApplicationExited());
                Assert.True(feature.StartRejoining(request));
                // The new token is requested as soon as rejoining starts, before the old process
                // has exited.
                Until(() => portal.WasAsked("action_regenerate_token", "token=OLD"));
                // Gives the feature time to publish a start request if it were going to. The null
                // check that follows therefore shows the request is held until the exit notice.
                Thread.Sleep(200);
                Assert.Null(feature.StartConferenceApplicationRequest.Value);

                // The exit notice releases the held request, which carries the regenerated token
                // VT, the portal URL and the app mode.
                Assert.True(feature.ReceiveConferenceApplicationExited());
                Until(() => feature.StartConferenceApplicationRequest.Value != null);
                Assert.Equal(("VT", portal.Url, "normal"), (feature.StartConferenceApplicationRequest.Value.Token, feature.StartConferenceApplicationRequest.Value.PortalUrl, feature.StartConferenceApplicationRequest.Value.AppMode));
                Assert.Equal(RejoinConferenceFeature.RejoiningState.Completed, feature.Status.Value);

                // An NG answer makes the token request fail. Start is called again before a second
                // rejoin, which ends Aborted without any start request.
                portal.Answers["action_regenerate_token"] = "{\"result\":\"NG\",\"detail\":{\"status\":\"1\",\"description\":\"expired\"}}";
                feature.Start();
                Assert.True(feature.StartRejoining(request) && feature.ReceiveConferenceApplicationExited());
                Until(() => feature.Status.Value == RejoinConferenceFeature.RejoiningState.Aborted);
                Assert.Null(feature.StartConferenceApplicationRequest.Value);
            }
        }

        [Fact]
        public async Task AutoLoginWhileLoggedInGivesAlreadyLoggedIn()
        {
            using (var portal = new FakePortal())
            {
                await WithServerUrl(portal.Url, async pm =>
                {
                    var feature = new RoomListFeature(pm, new RecordingStarter(), TimeSpan.FromSeconds(15), null, null);
                    try
                    {
                        feature.Start();
                        Assert.Equal(LoginResult.Success, await feature.Login("id1", "secret", false));
                        // After an explicit Login, TryAutoLogin reports AlreadyLoggedIn and leaves
                        // the login state as it was.
                        Assert.Equal(TryAutoLoginResult.AlreadyLoggedIn, await feature.TryAutoLogin());
                        Assert.Equal(LoginState.IsLoggedIn, feature.LoginStatus.Value);
                    }
                    finally
                    {
                        feature.Stop();
                        feature.Dispose();
                    }
                });
            }
        }

        /// <summary>
        /// CallerFilePath fills in this source file's compile-time path, so the XAML is found in
        /// the source tree regardless of which folder the tests run from.
        /// </summary>
        static string SourceFolder([CallerFilePath] string file = "") => Path.GetDirectoryName(file);

        /// <summary>Reads a {Binding Path} markup value.</summary>
        static string BindingPath(XElement element, string attribute)
        {
            var value = (string)element.Attribute(attribute);
            // Takes the text after '{Binding ' up to the first ',' or '}'. For example, '{Binding
            // NetworkTab, Mode=OneWay}' gives 'NetworkTab'. An absent attribute gives null.
            return value == null ? null : value.Substring("{Binding ".Length).Split(',', '}')[0].Trim();
        }

        [Fact]
        public void NetworkPreferenceIsSavedThroughTheCommandThePreferencesWindowBinds()
        {
            // the Apply button of the network tab, and the view model path its Command binding takes
            var xaml = XDocument.Load(Path.Combine(SourceFolder(), "..", "..", "003_V5LiteHelper", "src", "Preferences", "PreferencesWindow.xaml"));
            // The Apply button is found by its Click handler name. Single throws if no button, or
            // more than one, uses that handler.
            var apply = xaml.Descendants().Single(e => e.Name.LocalName == "Button" && (string)e.Attribute("Click") == "SettingButton_Click");
            // Ancestors come nearest first, so Reverse orders the DataContext paths from the
            // window root down. The button's Command path ends the chain, which is walked from
            // PreferencesWindowVM. Following the XAML this way keeps the test in step with
            // whatever the window actually binds.
            var path = apply.Ancestors().Reverse().Select(e => BindingPath(e, "DataContext")).Where(p => p != null)
                .Concat(new[] { BindingPath(apply, "Command") });

            var pm = new PersistenceManager();
            // The current network settings are loaded so that finally can save them back over the
            // test values.
            var old = new NetworkPreference(pm);
            old.Load();
            try
            {
                var roomList = new RoomListFeature(pm, new RecordingStarter(), TimeSpan.FromSeconds(15), null, null);
                var network = new NetworkPreferenceVM(pm);
                var vm = new PreferencesWindowVM(new ServerPreferenceVM(pm), network, new BandWidthPreferenceTabVM(pm), new AccountInfoVM(roomList, new Reactive.Bindings.ReactiveCommand()));
                var changed = 0;
                // Counts how many times the window view model reports a network change.
                vm.NetworkPreferenceChanged += () => changed++;
                network.UseProxySetting.Value = true;
                network.UseSystemProxy.Value = false;
                network.ServerName.Value = "proxy.test";
                network.PortNumber.Value = "8080";

                object bound = vm;
                foreach (var name in path)
                {
                    // Each name is read as a public property of the previous value, mirroring how
                    // WPF resolves the nested DataContext bindings.
                    bound = bound.GetType().GetProperty(name).GetValue(bound);
                }
                ((System.Windows.Input.ICommand)bound).Execute(null);

                // A fresh NetworkPreference loads from storage, so the assert sees what was
                // persisted rather than what the view model holds.
                var saved = new NetworkPreference(pm);
                saved.Load();
                Assert.Equal((true, false, "proxy.test", "8080"), (saved.UseProxySetting, saved.UseSystemProxy, saved.ServerName, saved.PortNumber));
                Assert.Equal(1, changed);
            }
            finally
            {
                old.Save();
            }
        }

        static void Set(object target, string member, object value)
        {
            // Instance members, public or not, because the fields of uninitialized objects are
            // often private.
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var property = target.GetType().GetProperty(member, flags);
            // Tries a property first and falls back to a field of the same name.
            if (property != null) property.SetValue(target, value);
            else target.GetType().GetField(member, flags).SetValue(target, value);
        }

        /// <summary>
        /// The check's session on the helper's own engine model. RXLibVM5's constructor reads
        /// Application.Current and ConferenceFeature's hands the sink's streams to the dispatcher,
        /// neither of which Mono has: their parts are put together here, the streams left unmoved.
        /// </summary>
        [Fact]
        public void ConnectionCheckSessionRunsOnTheHelpersOwnEngineModel()
        {
            // The sink is given the test thread's dispatcher.
            var sink = new V5LiteHelper.Models.V5ConferenceEventSinkCli(Dispatcher.CurrentDispatcher);
            // GetUninitializedObject skips the constructors, leaving every field null or default
            // until Set fills the ones this session uses.
            var rx = (V5LiteHelper.Models.RXLibVM5)FormatterServices.GetUninitializedObject(typeof(V5LiteHelper.Models.RXLibVM5));
            var conference = (V5LiteHelper.Models.ConferenceFeature)FormatterServices.GetUninitializedObject(typeof(V5LiteHelper.Models.ConferenceFeature));
            Set(rx, "V5Library", new LibV5Lite(new EventISinkClis { iV5ConferenceEventSinkCli = sink }));
            Set(rx, "persistenceManager", new PersistenceManager());
            Set(rx, "v5ConferenceEventSinkCli", sink);
            // The two objects are linked both ways so that calls can pass between them.
            Set(rx, "ConferenceFeature", conference);
            Set(conference, "RXLibVM5", rx);
            // BeginSession stores the portal URL into this property, which is checked once the
            // session has run.
            Set(conference, "PortalURL", new Reactive.Bindings.ReactiveProperty<string>());
            Set(conference, "AppVersion", new Reactive.Bindings.ReactiveProperty<string>());

            // as ConnectionCheckFeature: join once the session links, leave once joined
            var steps = new ConcurrentQueue<string>();
            // Each handler records its step before triggering the next one, so the queue order
            // mirrors the chain.
            sink.SessionLinked.Subscribe(_ => { steps.Enqueue("linked"); rx.ConferenceFeature.JoinConference("Win Connection Test", new HashGenerator(200, 500).Generate(string.Empty)); });
            sink.JoinedConference.Subscribe(_ => { steps.Enqueue("joined"); rx.V5Library.LeaveConferenceAsync(); });
            sink.LeavedConference.Subscribe(_ => steps.Enqueue("left"));
            // Starts the engine with a zero window handle and an empty rectangle.
            rx.V5Library.StartLogic(IntPtr.Zero, default(Rect), null, null, null);
            // BeginSession returns V5OK at once. The link, join and leave events follow later,
            // hence the poll for three steps.
            Assert.Equal(vrms5cli.V5CODE_tag.V5OK, rx.ConferenceFeature.BeginSession("https://portal.invalid/", "CT", "1.0"));
            Until(() => steps.Count == 3);
            Assert.Equal(new[] { "linked", "joined", "left" }, steps);
            Assert.Equal("https://portal.invalid/", rx.ConferenceFeature.PortalURL.Value);

            // the check's Dispose releases the helper's sink through its RXLibVM5
            rx.Dispose();
            // Subscribing to the released stream throws, which shows that Dispose reached the
            // sink.
            Assert.Throws<ObjectDisposedException>(() => sink.SessionLinked.Subscribe(_ => { }));
        }

        /// <summary>A status site whose first headline fetch fails; later fetches find no headline.</summary>
        sealed class FailingOnceStatusSite : V5LiteCommon.Models.IServiceStatusFeature
        {
            /// <summary>
            /// Counted with Interlocked so that only one call can be the first, even if calls
            /// overlap.
            /// </summary>
            int calls;
            public bool IsStatusSiteAvailabled => true;
            /// <summary>
            /// The exception is thrown inside GetHeadline itself rather than returned as a faulted
            /// task.
            /// </summary>
            public Task<V5LiteCommon.Models.Headline> GetHeadline() => Interlocked.Increment(ref calls) == 1
                ? throw new InvalidOperationException("status site down") : Task.FromResult<V5LiteCommon.Models.Headline>(null);
            public Task<V5LiteCommon.Models.IncidentInfo> GetIncidentInfo(string incidentId) => Task.FromResult<V5LiteCommon.Models.IncidentInfo>(null);
            public IEnumerable<V5LiteCommon.Models.IncidentInfo> GetAllLocalIncidents() => new V5LiteCommon.Models.IncidentInfo[0];
            public V5LiteCommon.Models.IncidentInfo GetLoacalIncident(string incidentId) => null;
            public V5LiteCommon.Models.IncidentInfo GetResolvedLocalIncident() => null;
            public Task<IEnumerable<V5LiteCommon.Models.IncidentInfo>> UpdateLocalIncidents(V5LiteCommon.Models.Headline headline) => Task.FromResult(GetAllLocalIncidents());
            public void CleanupLocalIncidents(IEnumerable<V5LiteCommon.Models.IncidentInfo> localIncidents) { }
            public void Dispose() { }
        }

        [Fact]
        public async Task ServiceStatusCheckRunsAgainAfterAFailedCheck()
        {
            using (var dr = new V5LiteHelper.DR.DRAwareFeature(new PersistenceManager(), new FailingOnceStatusSite()))
            {
                await Assert.ThrowsAsync<InvalidOperationException>(() => dr.CheckServiceStatusAsync());
                var second = dr.CheckServiceStatusAsync();
                // Racing the second check against a 5-second delay turns a check that never
                // completes into a failed assertion rather than a hung test.
                Assert.Same(second, await Task.WhenAny(second, Task.Delay(5000)));
                // With no headline to report, the second check returns true.
                Assert.True(await second);
            }
        }

        [Fact]
        public async Task RoomStatusWithAnEmptyReservationArrayGivesNoReservations()
        {
            using (var portal = new FakePortal())
            {
                // Replaces the reservations object with an empty array, the other JSON shape under
                // test.
                portal.Answers["action_get_room_status"] = portal.Answers["action_get_room_status"].Replace("{\"reservation\":[]}", "[]");
                var status = await new User(portal.Url, new NetworkPreference(new PersistenceManager())).GetRoomStatus("S1", new[] { "R1" });
                Assert.Empty(status.data.room_status[0].reservations.reservation);
            }
        }

        /// <summary>Hands out one portal client whose first token request times out, as WebAPIBase2 reports a timeout.</summary>
        sealed class TimingOutOnceRejoin : RejoinConferenceFeature
        {
            /// <summary>
            /// The base URL uses port 1, but RegenerateToken is overridden, so this client sends no
            /// request.
            /// </summary>
            sealed class TimingOutOnceClient : Client
            {
                int calls;
                public TimingOutOnceClient() : base("http://127.0.0.1:1/", new NetworkPreference(new PersistenceManager())) { }
                /// <summary>
                /// The first call throws a communication exception wrapping a
                /// TaskCanceledException. Later calls return OK with token VT.
                /// </summary>
                public override Task<RegenerateTokenResult> RegenerateToken(string sessionToken, ulong timeout = 5000, CancellationToken? cancellationToken = null) => Interlocked.Increment(ref calls) == 1
                    ? throw new V5LiteCommon.Network.WebAPICommunicationException("timeout", new TaskCanceledException())
                    : Task.FromResult(new RegenerateTokenResult { result = "OK", token = "VT" });
            }

            /// <summary>
            /// A single shared instance, so the call count spans every client the feature asks for.
            /// </summary>
            readonly Client client = new TimingOutOnceClient();
            public TimingOutOnceRejoin() : base(new PersistenceManager()) { }
            /// <summary>
            /// The feature obtains its portal client through this method, so the override hands it
            /// the scripted client.
            /// </summary>
            protected override Client CreateClient(string serverUrl, NetworkPreference networkPreference) => client;
        }

        [Fact]
        public void RejoinRetriesATimedOutTokenRequest()
        {
            using (var feature = new TimingOutOnceRejoin())
            {
                feature.Start();
                Assert.True(feature.StartRejoining(new RejoinConferenceRequestInfo(MessageBody.RejoinConferenceRequest("normal", "http://127.0.0.1:1/", "OLD", "pw", "raw", "", 0))));
                Assert.True(feature.ReceiveConferenceApplicationExited());
                // Reaching Completed with token VT shows the feature asked again after the first
                // request threw.
                Until(() => feature.Status.Value == RejoinConferenceFeature.RejoiningState.Completed);
                Assert.Equal("VT", feature.StartConferenceApplicationRequest.Value.Token);
            }
        }

        /// <summary>
        /// The connection check against a portal that refuses it. The constructor's engine model
        /// reads Application.Current (see above), so the parts that the portal step uses are set here.
        /// </summary>
        [Fact]
        public async Task ConnectionCheckEndsWhenThePortalRefusesIt()
        {
            using (var portal = new FakePortal())
            {
                // Result ERROR with detail status 3. The test expects ConnectionFailed, not
                // NetworkError or ServerBusy, to fire.
                portal.Answers["action_connection_checker"] = "{\"status\":1,\"result\":\"ERROR\",\"detail\":{\"status\":\"3\"}}";
                await WithServerUrl(portal.Url, pm =>
                {
                    // Built uninitialized for the same reason as the engine-model test. Only the
                    // members Execute touches are filled.
                    var check = (V5LiteHelper.ConnectionCheck.ConnectionCheckFeature)FormatterServices.GetUninitializedObject(typeof(V5LiteHelper.ConnectionCheck.ConnectionCheckFeature));
                    Set(check, "persistenceManager", pm);
                    Set(check, "IsChecking", new Reactive.Bindings.ReactiveProperty<bool>());
                    Set(check, "PortalResultSuccess", new Reactive.Bindings.ReactiveProperty<bool>());
                    Set(check, "ErrorCode", new Reactive.Bindings.ReactiveProperty<string>());
                    Set(check, "LinkURL", new Reactive.Bindings.ReactiveProperty<Uri>());
                    // Each outcome command gets a real ReactiveCommand, so whichever one the check
                    // fires has an object behind it.
                    foreach (var command in new[] { "ConnectionFailed", "NetworkError", "ServerBusy" })
                    {
                        Set(check, command, new Reactive.Bindings.ReactiveCommand());
                    }
                    var failed = 0;
                    check.ConnectionFailed.Subscribe(_ => failed++);

                    check.Execute();
                    // Until blocks inside the body, so the server URL stays set until the check
                    // has ended.
                    Until(() => failed == 1 && !check.IsChecking.Value);
                    // The body has nothing to await; the completed task satisfies WithServerUrl's
                    // task-returning delegate.
                    return Task.CompletedTask;
                });
            }
        }

        /// <summary>
        /// Counts finalizer-driven disposals instead of performing them. An explicit Dispose still
        /// reaches the base class.
        /// </summary>
        sealed class CountingFinalizerPinSession : PinCodeJoinSession
        {
            /// <summary>
            /// Static, because the finalizer runs after the instance can no longer be reached.
            /// </summary>
            public static int FinalizerDisposes;
            public CountingFinalizerPinSession()
                : base(null, new PersistenceManager(), null, TimeSpan.FromSeconds(15), TimeSpan.FromHours(1), DateTime.Now, "1234", "http://127.0.0.1:1/", null, "R1", "M1", null) { }
            protected override void Dispose(bool diposing)
            {
                // In the standard dispose pattern, true comes from Dispose() and false from the
                // finalizer.
                if (diposing) base.Dispose(true);
                else Interlocked.Increment(ref FinalizerDisposes);
            }
        }

        /// <summary>
        /// Kept out of line so that no reference to the session survives in the test method's frame
        /// when it collects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DisposeAPinSession() => new CountingFinalizerPinSession().Dispose();

        [Fact]
        public void ADisposedPinSessionIsNotDisposedAgainByItsFinalizer()
        {
            DisposeAPinSession();
            GC.Collect();
            // Waiting for pending finalizers before reading the count means 0 shows that the
            // finalizer never called Dispose(false) on the disposed session.
            GC.WaitForPendingFinalizers();
            Assert.Equal(0, CountingFinalizerPinSession.FinalizerDisposes);
        }
    }
}
