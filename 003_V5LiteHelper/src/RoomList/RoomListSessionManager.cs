/*
 * Keeps one login session with a portal server's user and meeting web APIs, and uses it to list
 * rooms with their live status and to start a conference in a chosen room. Login state, the
 * current session and the last login time live in reactive properties that are changed only under
 * lockObj. Login moves IsLoggedOut to IsLoggingIn and then to IsLoggedIn or back to IsLoggedOut.
 * Logout and Stop move IsLoggedIn through IsLoggingOut to IsLoggedOut and raise OnLoggedOut.
 * GetRoomList and EnterRoom first call TryRelogin, which logs in again with the stored credentials
 * once the session's relogin time has passed, one caller at a time. When a DRAware feature is
 * given, login, relogin, room listing and room entry check the service status before their server
 * calls, and a mode switch forces a logout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Preferences;
using V5LiteCommon;
using V5LiteCommon.Amplitude;
using V5LiteCommon.Network;
using V5LiteCommon.Portal.API;
using V5LiteHelper.DR;
using V5LiteHelper.Portal.API;

namespace V5LiteHelper.RoomList
{
    /// <summary>
    /// ルーム一覧セッションマネージャ
    /// </summary>
    public class RoomListSessionManager : IDisposable
    {
        /// <summary>
        /// 永続化マネージャ
        /// </summary>
        private V5Lite.IPersistenceManager persistenceManager;
        /// <summary>
        /// 会議アプリケーションスターター
        /// </summary>
        private IConferenceApplicationStarter conferenceApplicationStarter;
        //自動ログイン処理に入る時間
        private TimeSpan autoLoginInterval;
        //DRAware
        private readonly DRAwareFeature drAwareFeature;
        //Amplitude
        private AmplitudeManager amplitudeManager;

        /// <summary>
        /// ログアウト(internal)
        /// </summary>
        public ReactiveCommand<LogoutReason> OnLoggedOut { get; private set; }
        /// <summary>
        /// ログイン状態
        /// </summary>
        public ReadOnlyReactiveProperty<LoginState> LoginStatus { get; private set; }
        /// <summary>
        /// 最終ログイン時刻
        /// </summary>
        public ReadOnlyReactiveProperty<DateTime> LastLoginDateTime { get; private set; }
        /// <summary>
        /// 現在のポータルサーバーのURI
        /// </summary>
        public ReadOnlyReactiveProperty<string> CurrentPortalServerUri { get; private set; }
        /// <summary>
        /// 現在のユーザーID
        /// </summary>
        public ReadOnlyReactiveProperty<string> CurrentUserId { get; private set; }
        /// <summary>
        /// 現在のユーザー名
        /// </summary>
        public ReadOnlyReactiveProperty<string> CurrentUserName { get; private set; }

        /// <summary>
        /// Disposable
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();
        /// <summary>
        /// 内部ログイン状態
        /// </summary>
        private ReactiveProperty<LoginState> internalLoginStatus;
        /// <summary>
        /// 内部最終ログイン時刻
        /// </summary>
        private ReactiveProperty<DateTime> internalLastLoginDateTime;
        /// <summary>
        /// セッション
        /// </summary>
        private ReactiveProperty<LoginSession> session;
        /// <summary>
        /// Guards internalLoginStatus, session and internalLastLoginDateTime so a state check and
        /// the change that follows it happen together. Login, Logout and TryRelogin release it
        /// before awaiting any web call, so server round trips never hold it. Stop is the one
        /// exception: it starts its server logout while holding the lock.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Obsoluteを作るためのUTCでの「1970/1/1」
        /// </summary>
        private readonly DateTime baseUtcTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// 再ログイン中か
        /// </summary>
        private SemaphoreSlim isReloggingIn = new SemaphoreSlim(1, 1);

        /// <summary>
        /// ログアウト猶予時間
        /// </summary>
        private static readonly TimeSpan LogoutDeadlineInternal = TimeSpan.FromHours(23.75);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoomListSessionManager(V5Lite.IPersistenceManager persistenceManager, IConferenceApplicationStarter conferenceApplicationStarter, TimeSpan autoLoginInterval, DRAwareFeature drAwareFeature = null, AmplitudeManager amplitudeManager = null)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] roomListSessionManager.roomListSessionManager() autoLoginInterval = {0}", autoLoginInterval);

            this.persistenceManager = persistenceManager;
            this.conferenceApplicationStarter = conferenceApplicationStarter;
            this.autoLoginInterval = autoLoginInterval;
            this.drAwareFeature = drAwareFeature;
            this.amplitudeManager = amplitudeManager;

            // Executed by Logout, by Stop, and by TryRelogin when a relogin is rejected for bad
            // credentials, with the LogoutReason as its argument. A failed Login never executes
            // it.
            OnLoggedOut = new ReactiveCommand<LogoutReason>();
            // Starts as IsLoggedOut. With DistinctUntilChanged, setting the state it already has
            // sends no notification; for example, Stop setting IsLoggedOut while already logged
            // out is silent. With RaiseLatestValueOnSubscribe, a new subscriber gets the current
            // state at once.
            internalLoginStatus = new ReactiveProperty<LoginState>(LoginState.IsLoggedOut, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            internalLastLoginDateTime = new ReactiveProperty<DateTime>().AddTo(Disposable);
            session = new ReactiveProperty<LoginSession>().AddTo(Disposable);
            // Public read-only views of the internal properties, so only this class can change
            // login state or the last login time.
            LoginStatus = internalLoginStatus.ToReadOnlyReactiveProperty();
            LastLoginDateTime = internalLastLoginDateTime.ToReadOnlyReactiveProperty();
            // These three follow the session. A null session, at start-up or after any logout,
            // gives null for the server URI, the user id and the member name alike.
            CurrentPortalServerUri = session.Select(x => x?.ServerURL).ToReadOnlyReactiveProperty();
            CurrentUserId = session.Select(x => x?.UserId).ToReadOnlyReactiveProperty();
            CurrentUserName = session.Select(x => x?.MemberName).ToReadOnlyReactiveProperty();

            //DRAware監視
            if (drAwareFeature != null)
            {
                // Reacts only to true values of IsSwitchingMode and logs out with reason DRAware
                // and a 5000 timeout. Subscribe does not wait on the async lambda, so the logout
                // runs on its own. If nobody is logged in, Logout returns at once without
                // executing OnLoggedOut. The subscription is added to Disposable and ends on
                // Dispose.
                drAwareFeature.IsSwitchingMode.Where(x => x).Subscribe(async x => await Logout(LogoutReason.DRAware, 5000)).AddTo(Disposable);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] roomListSessionManager.roomListSessionManager()");
        }

        /// <summary>
        /// Uses a default relogin interval of 23.5 hours, which is a quarter hour shorter than
        /// LogoutDeadlineInternal (23.75 hours). A relogin that falls due at the 23.5 hour mark
        /// therefore still finds the old session inside its logout window.
        /// </summary>
        public RoomListSessionManager(V5Lite.IPersistenceManager persistenceManager, IConferenceApplicationStarter conferenceApplicationStarter, DRAwareFeature drAwareFeature = null, AmplitudeManager amplitudeManager = null)
            : this(persistenceManager, conferenceApplicationStarter, TimeSpan.FromHours(23.5), drAwareFeature, amplitudeManager)
        {

        }

        /// <summary>
        /// Dispose(false) releases nothing, because all cleanup is guarded by the disposing flag.
        /// Subscriptions and the semaphore are freed only through an explicit Dispose call.
        /// </summary>
        ~RoomListSessionManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Disposes the internal reactive properties, the session property and the DRAware
                // subscription, then the semaphore that TryRelogin waits on.
                Disposable.Dispose();
                isReloggingIn.Dispose();
            }
        }


        /// <summary>
        /// ServerURLを判定する
        /// </summary>
        /// <param name="networkPreference"></param>
        /// <param name="drAwareFeature">nullでも可</param>
        /// <returns>ServerURL</returns>
        private static string DetermineServerURL(NetworkPreference networkPreference, DRAwareFeature drAwareFeature)
        {
            // Gives the DRAware feature's URL priority and falls back to the stored preference.
            // For example, a feature whose ServerURL value is null, or no feature at all, means
            // networkPreference.ServerURL is used.
            string serverUrl = null;

            if(drAwareFeature != null)
            {
                serverUrl = drAwareFeature.ServerURL.Value;
            }

            if( serverUrl == null )
            {
                serverUrl = networkPreference.ServerURL;
            }

            return serverUrl;
        }

        /// <summary>
        /// Virtual, so a subclass can supply its own user web API object. The base version passes a
        /// fixed 30000 along with the server URL and preferences. Only Login calls this; TryRelogin
        /// reuses the object kept in the session.
        /// </summary>
        protected virtual User CreateUser(string serverURL, NetworkPreference networkPreference)
        {
            return new User(serverURL, networkPreference, 30000);
        }

        /// <summary>
        /// Virtual factory for the meeting web API. Login stores the result in the session, and
        /// EnterRoom uses it to start meetings.
        /// </summary>
        protected virtual Meeting CreateMeeting(string serverURL, NetworkPreference networkPreference)
        {
            return new Meeting(serverURL, networkPreference);
        }



        /// <summary>
        /// 開始時に呼ぶ
        /// </summary>
        public void Start()
        {
            // Only logs entry and exit. Nothing has to be set up here before Login can be called.
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] roomListSessionManager.Start()");
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] roomListSessionManager.Start()");
        } // public void Start()

        /// <summary>
        /// 終了時に呼ぶ
        /// </summary>
        public void Stop()
        {
            // Synchronous shutdown. It tries a server logout only when fully logged in, and in
            // every case leaves the manager logged out with no session.
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] roomListSessionManager.Stop()");
                bool isLoggedOut = false;

                // Any state other than IsLoggedIn, including a login in progress, skips the server
                // call. That state is then forced to IsLoggedOut and the session cleared without
                // executing OnLoggedOut.
                lock (lockObj)
                {
                    if (internalLoginStatus.Value == LoginState.IsLoggedIn)
                    {
                        internalLoginStatus.Value = LoginState.IsLoggingOut;

                        try
                        {
                            // ログアウトを試す
                            LoginSession currentSession = session.Value;
                            if (currentSession != null)
                            {
                                // Uses the session id and a 5000 timeout. Any exception is logged
                                // and swallowed so that shutdown always reaches the state reset
                                // below.
                                currentSession.UserWebAPI.Logout(currentSession.SessionId, 5000);
                            }
                        }
                        catch (Exception e)
                        {
                            Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.Stop() logout failed.");
                            Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());
                            // 無視
                        }

                        // Records that a real session existed. OnLoggedOut is executed only in
                        // that case, even if the server call failed.
                        isLoggedOut = true;
                    }

                    internalLoginStatus.Value = LoginState.IsLoggedOut;
                    session.Value = null;
                }

                if (isLoggedOut)
                {
                    // Executed after the lock is released, so handlers run without holding lockObj
                    // and see IsLoggedOut with a null session.
                    OnLoggedOut.Execute(LogoutReason.ManagerStopped);
                }
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] roomListSessionManager.Stop()");
            }
        } // public void Stop()


        /// <summary>
        /// 例外からログイン失敗の理由を判定する
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static LoginResult DetermineLoginResult(Exception e)
        {
            // Classifies a login exception by walking its inner-exception chain. For example, a
            // WebAPICommunicationException wrapping an HttpRequestException that wraps a
            // WebException with status Timeout gives CommunicationTimeoutError. The same chain
            // with any other WebException status stays CommunicationGenericError.
            LoginResult result;

            if (e is WebAPICommunicationException)
            {
                result = LoginResult.CommunicationGenericError;

                // Only this exact two-level nesting is examined. A WebException found at any other
                // depth leaves the result at CommunicationGenericError.
                if ((e.InnerException is System.Net.Http.HttpRequestException))
                {
                    if (e.InnerException.InnerException is System.Net.WebException)
                    {
                        var wex = (System.Net.WebException)e.InnerException.InnerException;

                        switch (wex.Status)
                        {
                            // 接続に失敗した
                            case System.Net.WebExceptionStatus.ConnectFailure:
                                result = LoginResult.CommunicationConnectError;
                                break;

                            // 名前解決に失敗した
                            case System.Net.WebExceptionStatus.NameResolutionFailure:
                            case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:




                                result = LoginResult.CommunicationNameResolutionError;
                                break;

                            // タイムアウトした
                            case System.Net.WebExceptionStatus.Timeout:
                                result = LoginResult.CommunicationTimeoutError;
                                break;
                        }
                    }
                }
                else if (e.InnerException is System.Threading.Tasks.TaskCanceledException)
                {
                    // A TaskCanceledException directly inside the communication exception counts
                    // as a timeout. A TaskCanceledException thrown bare, not wrapped, goes to the
                    // final else and becomes GenericError.
                    result = LoginResult.CommunicationTimeoutError;
                }
            }
            else if (e is WebAPIResponseParseException)
            {
                // Response parse failures are reported as GenericError, the same as any exception
                // that is not a communication exception.
                result = LoginResult.GenericError;
            }
            else
            {

                result = LoginResult.GenericError;
            }

            return result;
        }


        /// <summary>
        /// handle data
        /// </summary>
        private void HandleAccountData(User.LoginWithAccountResult result)
        {
            // Without an AmplitudeManager this does nothing. Otherwise it builds an id from the
            // account type. For example, type "member" with member_id "42" gives "member:42", and
            // type "user" with user_id "7" gives "user:7".
            if (amplitudeManager == null)
            {
                return;
            }

            string id;

            if (result.data.type == "user")
            {
                id = string.Format("user:{0}", result.data.user_info.user_id);
            }
            else if (result.data.type == "member")
            {
                id = string.Format("member:{0}", result.data.member_info.member_id);
            }
            else
            {
                // An unrecognised type is logged, and neither SetUserId nor the account data event
                // is sent.
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, "result.data.type is a unknown type : {0}", result.data.type);
                return;
            }

            // For both account types, the account data event is sent with user_info.user_id, not
            // with the prefixed id.
            var userId = result.data.user_info.user_id;
            amplitudeManager.SetUserId(id);
            amplitudeManager.SendEvsatorAccountData(userId);
        } // private void HandleAccountData(User.LoginWithAccountResult result)




        /// <summary>
        /// ログイン
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="passwordHash"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public async Task<LoginResult> Login(string userId, string passwordHash, bool isManual = true, ulong timeout = 5000)
        {
            // On success, publishes a new session and the last login time. Any other outcome
            // returns the login state to IsLoggedOut, so a later Login can try again.
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] roomListSessionManager.Login()");

                lock (lockObj)
                {
                    // Login is accepted only from IsLoggedOut. A call while logging in, logged in
                    // or logging out returns GenericError and leaves the state untouched.
                    if (internalLoginStatus.Value != LoginState.IsLoggedOut)
                    {
                        // すでにログイン中
                        return LoginResult.GenericError;
                    }

                    // Setting IsLoggingIn inside the same lock reserves the login, so a concurrent
                    // second Login is refused by the check above.
                    internalLoginStatus.Value = LoginState.IsLoggingIn;
                }

                // V2対応
                if (drAwareFeature != null)
                {
                    try
                    {
                        // A false status or a failed check both clear the session and restore
                        // IsLoggedOut before returning. Without this reset the state would stay
                        // IsLoggingIn and every later Login would be refused.
                        if (!(await drAwareFeature.CheckServiceStatusAsync()))
                        {
                            lock (lockObj)
                            {
                                session.Value = null;
                                internalLoginStatus.Value = LoginState.IsLoggedOut;
                            }
                            return LoginResult.CancelDRAware;
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.Login() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());

                        lock (lockObj)
                        {
                            session.Value = null;
                            internalLoginStatus.Value = LoginState.IsLoggedOut;
                        }
                        return LoginResult.GenericError;
                    }
                }


                LoginResult result;
                LoginSession newSession;
                LoginState newLoginState;
                try
                {
                    // Network preferences are read from the persistence manager on every login, so
                    // changed settings or a changed server URL apply to the next Login.
                    var networkPreference = new NetworkPreference(persistenceManager);
                    networkPreference.Load();
                    var serverURL = DetermineServerURL(networkPreference, drAwareFeature);

                    User userWebAPI = CreateUser(serverURL, networkPreference);

                    // The status from the server is read as 1 for success and 0 for a wrong user
                    // id or password. Any other value gives GenericError.
                    var loginResult = await userWebAPI.LoginWithAccount(userId, passwordHash, timeout);

                    switch (loginResult.status)
                    {
                        case 1:
                            // Account data goes to analytics before the session is built, and only
                            // on a successful login.
                            HandleAccountData(loginResult);
                            var meetingWebAPI = CreateMeeting(serverURL, networkPreference);

                            // Both times are measured from one reading of now. With the default
                            // interval, a login at 10:00 falls due for relogin at 09:30 the next
                            // day, and its logout deadline is 09:45.
                            var now = DateTime.Now;
                            result = LoginResult.Success;
                            // The session keeps the user id and password hash so TryRelogin can
                            // log in again without the caller. It also keeps both web API objects
                            // and the server URL, which later calls reuse.
                            newSession = new LoginSession(loginResult.data.session, now + autoLoginInterval, now + LogoutDeadlineInternal, userId, passwordHash, loginResult.data.member_info.member_name, userWebAPI, meetingWebAPI, serverURL);
                            newLoginState = LoginState.IsLoggedIn;
                            break;

                        case 0:
                            result = LoginResult.InvalidUserIdOrPasswordError;
                            newSession = null;
                            newLoginState = LoginState.IsLoggedOut;
                            break;

                        default:
                            result = LoginResult.GenericError;
                            newSession = null;
                            newLoginState = LoginState.IsLoggedOut;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.Login() WebAPI failed");
                    Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());

                    // Any exception from loading preferences, building the APIs or the login call
                    // ends here. It is classified by the exception chain, and the manager stays
                    // logged out.
                    result = DetermineLoginResult(e);

                    newSession = null;
                    newLoginState = LoginState.IsLoggedOut;
                }

                // Session and state are committed together under the lock, so readers never see
                // IsLoggedIn without a session. The last login time changes only when a session
                // was created.
                lock (lockObj)
                {
                    session.Value = newSession;
                    internalLoginStatus.Value = newLoginState;

                    if (newSession != null)
                    {
                        internalLastLoginDateTime.Value = DateTime.Now;
                    }
                }

                return result;
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] roomListSessionManager.Login()");
            }
        }


        /// <summary>
        /// ログアウト
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Logout(LogoutReason reason = LogoutReason.UserOperation, ulong timeout = 5000)
        {
            try
            {
                // The analytics user id is cleared first, even when no one is logged in and the
                // method returns early.
                if(amplitudeManager != null)
                {
                    amplitudeManager.SetUserId(null);
                }
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] roomListSessionManager.Logout()");

                lock (lockObj)
                {
                    // Any state other than IsLoggedIn, including logging in or logging out,
                    // returns true with no server call and no OnLoggedOut.
                    if (internalLoginStatus.Value != LoginState.IsLoggedIn)
                    {
                        return true;
                    }

                    internalLoginStatus.Value = LoginState.IsLoggingOut;
                }

                bool result;

                try
                {
                    // The session is read outside the lock. This works because the IsLoggingOut
                    // state set above stops Login and TryRelogin from replacing it meanwhile. A
                    // server status of 1 is the only one that counts as success.
                    var currentSession = session.Value;
                    var loginResult = await currentSession.UserWebAPI.Logout(currentSession.SessionId, timeout);
                    switch (loginResult.status)
                    {
                        case 1:
                            result = true;
                            break;

                        default:
                            result = false;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.Logout() Logout failed");
                    Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());

                    result = false;
                }

                // Local state is cleared whatever the server answered. A false result reports only
                // that the server-side logout failed; the manager is logged out either way.
                lock (lockObj)
                {
                    session.Value = null;
                    internalLoginStatus.Value = LoginState.IsLoggedOut;
                }

                // Executed after the state is cleared, so handlers see IsLoggedOut and a null
                // session.
                OnLoggedOut.Execute(reason);
                return result;
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] roomListSessionManager.Logout()");
            }
        }

        /// <summary>
        /// 再ログイン（必要なら）
        /// </summary>
        /// <returns></returns>
        private async Task<LoginResult> TryRelogin()
        {
            // Returns Success when the session is still valid or has just been renewed. Any other
            // LoginResult means no usable session; GetRoomList and EnterRoom translate it into
            // their own result types.
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] roomListSessionManager.TryRelogin()");
            // The semaphore admits one relogin at a time. A second caller waits, then finds the
            // renewed ReloginDateTime in the future and returns Success without logging in again.
            // WaitAsync sits before the try so that Release in finally runs only after a
            // successful wait.
            await isReloggingIn.WaitAsync();
            try
            {
                LoginSession oldSession;
                lock (lockObj)
                {
                    // A manager that is not fully logged in gets GenericError. TryRelogin never
                    // starts a login from a logged-out state.
                    if (internalLoginStatus.Value != LoginState.IsLoggedIn)
                    {
                        // ログアウトしている
                        return LoginResult.GenericError;
                    }

                    if (session.Value == null)
                    {
                        // 万一セッションが無くなってしまったら、メソッドを抜ける（実際はこちらに到達する見込みなし）
                        return LoginResult.GenericError;
                    }

                    // The common case is that the relogin time has not come yet, so callers go
                    // straight on with the existing session.
                    if (session.Value.ReloginDateTime > DateTime.Now)
                    {
                        // まだ再ログイン時刻ではない
                        return LoginResult.Success;
                    }

                    // A snapshot is taken so the network work below runs outside the lock and
                    // works on one consistent session.
                    oldSession = session.Value;
                }

                // この時点では新しいWebAPIを生成してはいけない

                // ログアウトデッドライン判定
                if (oldSession.LogoutDeadline >= DateTime.Now)
                {
                    // ログアウト猶予時間内であればログアウトを試みる(失敗しても続行)
                    try
                    {
                        // The old session is logged out only while its deadline has not passed.
                        // With default settings, a call between 23.5 and 23.75 hours after login
                        // tries this logout, and a later call skips it. Errors are ignored, and
                        // the relogin goes ahead.
                        await oldSession.UserWebAPI.Logout(oldSession.SessionId, 5000);
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.TryRelogin() Logout WebAPI failed");
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());
                        // 無視
                    }
                }

                // V2対応
                if (drAwareFeature != null)
                {
                    try
                    {
                        if (!(await drAwareFeature.CheckServiceStatusAsync()))
                        {
                            // Returning here changes no state. The session stays logged in with
                            // its relogin time already passed, so the next call tries the relogin
                            // again.
                            return LoginResult.CancelDRAware;
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.TryRelogin() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());

                        return LoginResult.GenericError;
                    }
                }

                LoginResult result;
                LoginSession newSession;
                LoginState newLoginState;
                try
                {
                    // Logs in again with the stored credentials through the existing user API
                    // object and a fixed 5000 timeout.
                    User.LoginWithAccountResult loginResult = await oldSession.UserWebAPI.LoginWithAccount(oldSession.UserId, oldSession.PasswordHash, 5000);

                    switch (loginResult.status)
                    {
                        case 1:
                            result = LoginResult.Success;

                            var now = DateTime.Now;
                            // The new session keeps the old web API objects and server URL. A
                            // changed server setting therefore applies only after a fresh Login,
                            // not after a relogin. Unlike Login, no account data is sent to
                            // analytics here.
                            newSession = new LoginSession(
                                loginResult.data.session,
                                now + autoLoginInterval,
                                now + LogoutDeadlineInternal,
                                oldSession.UserId,
                                oldSession.PasswordHash,
                                loginResult.data.member_info.member_name,
                                oldSession.UserWebAPI,
                                oldSession.MeetingWebAPI,
                                oldSession.ServerURL
                            );
                            newLoginState = LoginState.IsLoggedIn;
                            break;

                        case 0:
                            result = LoginResult.InvalidUserIdOrPasswordError;
                            newSession = null;
                            newLoginState = LoginState.IsLoggedOut;
                            break;

                        default:
                            result = LoginResult.GenericError;
                            newSession = null;
                            newLoginState = LoginState.IsLoggedOut;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.TryRelogin() LoginWithAccount WebAPI failed");
                    Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());

                    result = DetermineLoginResult(e);

                    newSession = null;
                    newLoginState = LoginState.IsLoggedOut;
                }

                lock (lockObj)
                {
                    // The result is committed only if the manager is still logged in. If Logout or
                    // Stop ran during the awaits, the state is no longer IsLoggedIn, so the
                    // renewed session is dropped and GenericError returned.
                    if (internalLoginStatus.Value == LoginState.IsLoggedIn)
                    {
                        session.Value = newSession;
                        // On any failure, network errors included, this sets IsLoggedOut with a
                        // null session. OnLoggedOut is executed only when the server rejected the
                        // stored credentials.
                        internalLoginStatus.Value = newLoginState;

                        if (newSession != null)
                        {
                            internalLastLoginDateTime.Value = DateTime.Now;
                        }
                        else if (result == LoginResult.InvalidUserIdOrPasswordError)
                        {
                            // アカウント情報が変更された
                            OnLoggedOut.Execute(LogoutReason.ReloginInvalidUserIdOrPasswordError);
                        }
                    }
                    else
                    {
                        result = LoginResult.GenericError;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Catches anything else thrown inside the try and reports it as GenericError. The
                // finally still releases the semaphore.
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.TryRelogin() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());
                return LoginResult.GenericError;
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] roomListSessionManager.TryRelogin()");
                this.isReloggingIn.Release();
            }
        }

        /// <summary>
        /// 予約のタイムスタンプを変換する
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        private DateTime ConvertReservationTimestamp(long timestamp)
        {
            // The timestamp is taken as seconds since 1970-01-01 UTC and converted to the
            // machine's local zone. For example, 0 on a UTC+9
            // machine becomes 1970-01-01 09:00.
            var timespan = TimeSpan.FromSeconds(timestamp);

            // Adding a TimeSpan to baseUtcTime keeps DateTimeKind.Utc, which ConvertTimeFromUtc
            // accepts. The result follows the machine's local time zone, daylight saving included.
            return TimeZoneInfo.ConvertTimeFromUtc(baseUtcTime + timespan, TimeZoneInfo.Local); //Windowsの時間帯の設定
        } // private DateTime ConvertReservationTimestamp(long timestamp)

        /// <summary>
        /// ログインからルーム一覧取得失敗の理由を判定する
        /// </summary>
        /// <param name="reloginResult"></param>
        /// <returns></returns>
        private static RoomListLoadResult DetermineRoomListLoadResult(LoginResult reloginResult)
        {
            // Translates a failed relogin into a room-list result. CancelDRAware and the
            // communication errors keep their meaning; GenericError and any other value become
            // GenericError.
            switch (reloginResult)
            {
                case LoginResult.InvalidUserIdOrPasswordError:
                    return RoomListLoadResult.InvalidUserIdOrPasswordError;

                case LoginResult.CommunicationConnectError:
                    return RoomListLoadResult.CommunicationConnectError;

                case LoginResult.CommunicationNameResolutionError:
                    return RoomListLoadResult.CommunicationNameResolutionError;

                case LoginResult.CommunicationTimeoutError:

                    return RoomListLoadResult.CommunicationTimeoutError;

                case LoginResult.CommunicationGenericError:


                    return RoomListLoadResult.CommunicationGenericError;

                case LoginResult.CancelDRAware:
                    return RoomListLoadResult.CancelDRAware;

                default:
                    return RoomListLoadResult.GenericError;
            }
        }

        /// <summary>
        /// 例外から諸々の失敗理由を判定する。
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static RoomListLoadResult DetermineRoomListLoadResult(Exception e)
        {
            // Uses the same chain inspection as the login classifier and gives RoomListLoadResult
            // values. For example, a communication exception wrapping a TaskCanceledException
            // becomes CommunicationTimeoutError, and a FormatException becomes GenericError.
            RoomListLoadResult result;

            if (e is WebAPICommunicationException)
            {
                result = RoomListLoadResult.CommunicationGenericError;

                if ((e.InnerException is System.Net.Http.HttpRequestException))
                {
                    if (e.InnerException.InnerException is System.Net.WebException)
                    {
                        var wex = (System.Net.WebException)e.InnerException.InnerException;

                        switch (wex.Status)
                        {
                            // 接続に失敗した
                            case System.Net.WebExceptionStatus.ConnectFailure:
                                result = RoomListLoadResult.CommunicationConnectError;
                                break;

                            // 名前解決に失敗した
                            case System.Net.WebExceptionStatus.NameResolutionFailure:
                            case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:




                                result = RoomListLoadResult.CommunicationNameResolutionError;
                                break;

                            // タイムアウトした
                            case System.Net.WebExceptionStatus.Timeout:
                                result = RoomListLoadResult.CommunicationTimeoutError;
                                break;
                        }
                    }
                }
                else if (e.InnerException is System.Threading.Tasks.TaskCanceledException)
                {
                    result = RoomListLoadResult.CommunicationTimeoutError;
                }
            }
            else if (e is WebAPIResponseParseException)
            {
                result = RoomListLoadResult.GenericError;
            }
            else
            {

                result = RoomListLoadResult.GenericError;
            }

            return result;
        }

        /// <summary>
        /// ルーム一覧を取得する
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<GetRoomListResult> GetRoomList(CancellationToken? cancellationToken = default(CancellationToken?))
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] roomListSessionManager.GetRoomList()");
                // The same timeout of 30000 is passed to both GetRoomList and GetRoomStatus below.
                const uint timeout = 30000;

                {
                    // Makes sure the session is current before any room call. A failed relogin is
                    // translated straight into the returned result with a null room list.
                    LoginResult result = await TryRelogin();
                    if (result != LoginResult.Success)
                    {
                        return new GetRoomListResult(DetermineRoomListLoadResult(result), null);
                    }
                }

                LoginSession session;
                lock (lockObj)
                {
                    // If a concurrent Logout ran after the relogin, this path returns null rather
                    // than a GetRoomListResult. Callers must handle a null result as well as a
                    // failure result.
                    if (internalLoginStatus.Value != LoginState.IsLoggedIn)
                    {
                        // ログアウトしている
                        Logging.Instance.Log(VM5LoggingBase.Level.Debug, "roomListSessionManager.GetRoomList() not logged in");
                        return null;
                    }
                    session = this.session.Value;
                }

                // V2対応
                if (drAwareFeature != null)
                {
                    try
                    {
                        // The service status is checked both before the room list call and again
                        // before the room status call, so a switch between them cancels the load.
                        if (!(await drAwareFeature.CheckServiceStatusAsync()))
                        {
                            return new GetRoomListResult(RoomListLoadResult.CancelDRAware, null);
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.GetRoomList() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());

                        return new GetRoomListResult(RoomListLoadResult.GenericError, null);
                    }
                }

                User.GetRoomListResult roomListResult = await session.UserWebAPI.GetRoomList(session.SessionId, timeout, cancellationToken);
                if (roomListResult.status != APIResult.Success)
                {
                    // The one failure told apart is Failure with the message "ROOM_NOTFOUND",
                    // reported as RoomNotFound. Every other non-success status is GenericError.
                    if (roomListResult.status == APIResult.Failure && roomListResult.error_msg == "ROOM_NOTFOUND")
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Debug, "roomListSessionManager.GetRoomList() Room Not Found");
                        return new GetRoomListResult(RoomListLoadResult.RoomNotFound, null);
                    }

                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "roomListSessionManager.GetRoomList() GetRoomList failed");
                    return new GetRoomListResult(RoomListLoadResult.GenericError, null);
                }

                // The list keeps the server's room order for the result. The dictionary lets
                // status entries find their room by id, and the id list is sent in the status
                // request.
                var roomList = new List<Room>();
                var roomDictionary = new Dictionary<string, Room>();
                var roomIdList = new List<string>();

                foreach (var roomListResultRoom in roomListResult.data.rooms.room)
                {
                    // max_seat goes through int.Parse, so a non-numeric value throws a
                    // FormatException, and the catch below turns it into GenericError. If a room
                    // id appears twice, the dictionary keeps only the later Room, so the earlier
                    // entry in the list never gets its status.
                    var newRoom = new Room(
                        roomListResultRoom.room_info.room_id,
                        roomListResultRoom.room_info.room_name,
                        int.Parse(roomListResultRoom.room_info.max_seat)
                    );

                    roomList.Add(newRoom);
                    roomDictionary[roomListResultRoom.room_info.room_id] = newRoom;
                    roomIdList.Add(roomListResultRoom.room_info.room_id);
                }

                // V2対応
                if (drAwareFeature != null)
                {
                    try
                    {
                        if (!(await drAwareFeature.CheckServiceStatusAsync()))
                        {
                            return new GetRoomListResult(RoomListLoadResult.CancelDRAware, null);
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.GetRoomList() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());

                        return new GetRoomListResult(RoomListLoadResult.GenericError, null);
                    }
                }

                // Fetches the status for every listed room in one request, with the session id and
                // the same timeout.
                User.GetRoomStatusResult roomStatus = await session.UserWebAPI.GetRoomStatus(session.SessionId, roomIdList.ToArray(), timeout, cancellationToken);
                if (roomStatus.status != APIResult.Success)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "roomListSessionManager.GetRoomList() GetRoomStatus failed");
                    return new GetRoomListResult(RoomListLoadResult.GenericError, null);
                }

                // Each status entry updates the room with the same id. An id that was not in the
                // room list throws KeyNotFoundException and fails the whole load. A listed room
                // with no status entry keeps its constructor defaults: no meeting, zero
                // participants and empty lists.
                foreach (var room in roomStatus.data.room_status)
                {
                    var participants = new List<Room.Participant>();

                    foreach (var participant in room.participants.participant)
                    {
                        var newParticipant = new Room.Participant(
                            participant.participant_name
                        );
                        participants.Add(newParticipant);
                    }

                    var reservations = new List<Room.Reservation>();

                    foreach (var reservation in room.reservations.reservation)
                    {
                        // Start and end timestamps are converted to local DateTime values with
                        // ConvertReservationTimestamp before the Reservation is built.
                        var start = ConvertReservationTimestamp(reservation.reservation_start_date);
                        var end = ConvertReservationTimestamp(reservation.reservation_end_date);

                        var newReservation = new Room.Reservation(
                            reservation.reservation_session,
                            reservation.meeting_id,
                            reservation.reservation_name,
                            reservation.status,
                            start,
                            end
                        );
                        reservations.Add(newReservation);
                    }

                    // Update swaps in the meeting id, the participant count and both new lists on
                    // the Room already in roomList, so the returned list reflects the status.
                    roomDictionary[room.room_id].Update(
                        room.meeting_id,
                        room.pcount,
                        participants,
                        reservations
                    );
                }

                // On success the rooms come back in the order the server listed them.
                return new GetRoomListResult(RoomListLoadResult.Success, roomList);
            }
            catch (Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.GetRoomList() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());
                // Any exception from the room calls, from parsing, or from a missing dictionary
                // key becomes a failure result with a null list.
                return new GetRoomListResult(DetermineRoomListLoadResult(e), null);
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] roomListSessionManager.GetRoomList()");
            }
        }


        /// <summary>
        /// ログインからルーム-入室のエラーを判定する
        /// </summary>
        /// <param name="reloginResult"></param>
        /// <returns></returns>
        private static EnterRoomResult DetermineEnterRoom(LoginResult reloginResult)
        {
            // Translates a failed relogin for EnterRoom. CancelDRAware has no case of its own
            // here, so a relogin cancelled by DRAware comes back as GenericError. In GetRoomList
            // the same result comes back as CancelDRAware.
            switch (reloginResult)
            {
                case LoginResult.InvalidUserIdOrPasswordError:
                    return EnterRoomResult.InvalidUserIdOrPasswordError;

                case LoginResult.CommunicationConnectError:
                    return EnterRoomResult.CommunicationConnectError;

                case LoginResult.CommunicationNameResolutionError:
                    return EnterRoomResult.CommunicationNameResolutionError;

                case LoginResult.CommunicationTimeoutError:
                    return EnterRoomResult.CommunicationTimeoutError;

                case LoginResult.CommunicationGenericError:
                    return EnterRoomResult.CommunicationGenericError;

                case LoginResult.GenericError:
                default:
                    return EnterRoomResult.GenericError;
            }
        }



        /// <summary>
        /// 例外から諸々の失敗理由を判定する。
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static EnterRoomResult DetermineEnterRoom(Exception e)
        {
            // The same exception-chain rules as the login and room-list classifiers, giving
            // EnterRoomResult values. For example, a NameResolutionFailure or
            // ProxyNameResolutionFailure status gives CommunicationNameResolutionError.
            EnterRoomResult result;

            if (e is WebAPICommunicationException)
            {
                result = EnterRoomResult.CommunicationGenericError;

                if ((e.InnerException is System.Net.Http.HttpRequestException))
                {
                    if (e.InnerException.InnerException is System.Net.WebException)
                    {
                        var wex = (System.Net.WebException)e.InnerException.InnerException;

                        switch (wex.Status)
                        {
                            // 接続に失敗した
                            case System.Net.WebExceptionStatus.ConnectFailure:
                                result = EnterRoomResult.CommunicationConnectError;
                                break;

                            // 名前解決に失敗した
                            case System.Net.WebExceptionStatus.NameResolutionFailure:
                            case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:
                                result = EnterRoomResult.CommunicationNameResolutionError;
                                break;

                            // タイムアウトした
                            case System.Net.WebExceptionStatus.Timeout:
                                result = EnterRoomResult.CommunicationTimeoutError;
                                break;
                        }
                    }
                }
                else if (e.InnerException is System.Threading.Tasks.TaskCanceledException)
                {
                    result = EnterRoomResult.CommunicationTimeoutError;
                }
            }
            else if (e is WebAPIResponseParseException)
            {
                result = EnterRoomResult.GenericError;
            }
            else
            {
                result = EnterRoomResult.GenericError;
            }

            return result;
        }

        /// <summary>
        /// 選択した会議に参加しているか
        /// </summary>
        /// <param name="roomId">会議ID</param>
        /// <param name="timeout">タイムアウト</param>
        /// <returns></returns>
        public async Task<EnterRoomResult> EnterRoom(string roomId, ulong timeout = 5000)
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] roomListSessionManager.EnterRoom()");

                {
                    // Renews the session first if it is due, so Meeting.Start gets a current
                    // session id.
                    LoginResult result = await TryRelogin();
                    if (result != LoginResult.Success)
                    {
                        return DetermineEnterRoom(result);
                    }
                }

                LoginSession session;
                lock (lockObj)
                {
                    if (internalLoginStatus.Value != LoginState.IsLoggedIn)
                    {
                        // ログアウトしている
                        Logging.Instance.Log(VM5LoggingBase.Level.Debug, "roomListSessionManager.EnterRoom() not logged in");
                        // Unlike GetRoomList, which returns null in this case, losing the login
                        // after the relogin gives GenericError here.
                        return EnterRoomResult.GenericError;
                    }
                    session = this.session.Value;
                }

                //V5アプリ起動前の自動再ログイン中
                if (!conferenceApplicationStarter.CanStartNewConference())
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "roomListSessionManager.EnterRoom() cannot start new conference");
                    // Checking the starter before calling the server means no meeting is started
                    // while the starter is refusing new conferences.
                    return EnterRoomResult.Busy;
                }

                // V2対応
                if (drAwareFeature != null)
                {
                    try
                    {
                        if (!(await drAwareFeature.CheckServiceStatusAsync()))
                        {
                            return EnterRoomResult.CancelDRAware;
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.GetRoomList() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());

                        return EnterRoomResult.GenericError;
                    }
                }


                // Starts the meeting for the room with the caller's timeout and the FromRoomList
                // login type. A status of 1 means success; any other value gives GenericError.
                Meeting.StartResult meetingResult = await session.MeetingWebAPI.Start(session.SessionId, roomId, Meeting.NativeLoginType.FromRoomList, timeout);
                switch (meetingResult.status)
                {
                    case 1:
                        //V5アプリを起動する
                        if (conferenceApplicationStarter.CanStartNewConference())
                        {
                            // The starter is asked again because it may have become busy during
                            // the await. A null member name is passed as an empty string, together
                            // with the session's server URL and the token the server returned.
                            string memberName = (session.MemberName != null) ? session.MemberName : string.Empty;
                            conferenceApplicationStarter.StartNewConference(session.ServerURL, meetingResult.data.token, memberName);
                            return EnterRoomResult.Success;
                        }
                        else
                        {
                            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "roomListSessionManager.EnterRoom() cannot start new conference");
                            return EnterRoomResult.Busy;
                        }

                    default:
                        return EnterRoomResult.GenericError;
                }
            }
            catch (Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, "roomListSessionManager.EnterRoom() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, e.ToString());
                // Exceptions from the meeting call or the starter are classified by their
                // inner-exception chain.
                return DetermineEnterRoom(e);
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] roomListSessionManager.EnterRoom()");
            }
        } // public async Task<EnterRoomResult> EnterRoom(string roomId, ulong timeout = 5000)

        /// <summary>
        /// ログインセッション
        /// </summary>
        private class LoginSession
        {
            /// <summary>
            /// セッションID
            /// </summary>
            internal string SessionId { get; private set; }
            /// <summary>
            /// 再ログイン時刻
            /// </summary>
            internal DateTime ReloginDateTime { get; private set; }
            /// <summary>
            /// ログアウト猶予時刻（これを超えていたらログアウト失敗（ログインはする))
            /// </summary>
            internal DateTime LogoutDeadline { get; private set; }
            /// <summary>
            /// ユーザーID
            /// </summary>
            internal string UserId { get; private set; }
            /// <summary>
            /// パスワードハッシュ
            /// </summary>
            internal string PasswordHash { get; private set; }
            /// <summary>
            /// メンバー名
            /// </summary>
            internal string MemberName { get; private set; }
            /// <summary>
            /// ユーザーWebAPI
            /// </summary>
            internal User UserWebAPI { get; private set; }
            /// <summary>
            /// 会議WebAPI
            /// </summary>
            internal Meeting MeetingWebAPI { get; private set; }
            /// <summary>
            /// ServerURL
            /// </summary>
            internal string ServerURL { get; private set; }

            /// <summary>
            /// A session is never changed after it is built. Login and TryRelogin replace it as a
            /// whole, so a caller that copied it under the lock keeps consistent values through its
            /// awaits.
            /// </summary>
            internal LoginSession(string sessionId, DateTime reloginDateTime, DateTime logoutDeadline, string userId, string passwordHash, string memberName, User userWebAPI, Meeting meetingWebAPI, string serverURL)
            {
                this.SessionId = sessionId;
                this.ReloginDateTime = reloginDateTime;
                this.LogoutDeadline = logoutDeadline;
                this.UserId = userId;
                this.PasswordHash = passwordHash;
                this.MemberName = memberName;
                this.UserWebAPI = userWebAPI;
                this.MeetingWebAPI = meetingWebAPI;
                this.ServerURL = serverURL;
            }
        } // private class LoginSession

        /// <summary>
        /// ルーム
        /// </summary>
        public class Room
        {
            /// <summary>
            /// ルームID
            /// </summary>
            public string ID { get; private set; }
            /// <summary>
            /// 会議ID
            /// </summary>
            public string MeetingID { get; private set; }
            /// <summary>
            /// ルームの名称
            /// </summary>
            public string Name { get; private set; }
            /// <summary>
            /// 最大参加者数
            /// </summary>
            public int MaxParticipantCount { get; private set; }

            /// <summary>
            /// 参加者数
            /// </summary>
            public int ParticipantCount { get; private set; }
            /// <summary>
            /// 参加者リスト
            /// </summary>
            public IReadOnlyList<Participant> Participants { get; private set; }
            /// <summary>
            /// 予約リスト
            /// </summary>
            public IReadOnlyList<Reservation> Reservations { get; private set; }

            /// <summary>
            /// A new Room has no meeting, zero participants and empty lists until GetRoomList calls
            /// Update with the room's status.
            /// </summary>
            public Room(string id, string name, int maxParticipants)
            {
                this.ID = id;
                this.Name = name;
                this.MaxParticipantCount = maxParticipants;

                this.MeetingID = null;
                this.ParticipantCount = 0;
                this.Participants = new List<Participant>();
                this.Reservations = new List<Reservation>();
            }

            /// <summary>
            /// Assigns the given lists directly as the Room's participant and reservation lists. It
            /// replaces all four status values at once and does not merge them with the previous
            /// ones.
            /// </summary>
            public void Update(string meetingID, int currentParticipants, IReadOnlyList<Participant> participants, IReadOnlyList<Reservation> reservations)
            {
                this.MeetingID = meetingID;
                this.ParticipantCount = currentParticipants;
                this.Participants = participants;
                this.Reservations = reservations;
            }

            /// <summary>
            /// 参加者
            /// </summary>
            public class Participant
            {
                /// <summary>
                /// 名称
                /// </summary>
                public string Name { get; private set; }

                public Participant(string name)
                {
                    this.Name = name;
                }
            } // public class Participant

            /// <summary>
            /// 予約
            /// </summary>
            public class Reservation
            {
                /// <summary>
                /// ID
                /// </summary>
                public string ID { get; private set; }
                /// <summary>
                /// 会議ID
                /// </summary>
                public string MeetingID { get; private set; }
                /// <summary>
                /// 会議名称
                /// </summary>
                public string Name { get; private set; }
                /// <summary>
                /// 会議状態
                /// </summary>
                public State Status { get; private set; }
                /// <summary>
                /// 開始日時
                /// </summary>
                public DateTime StartDateTime { get; private set; }
                /// <summary>
                /// 終了日時
                /// </summary>
                public DateTime EndDateTime { get; private set; }

                /// <summary>
                /// The status string must match exactly, case included. Any other text, null
                /// included, becomes Unknown. For example, "Now" maps to Unknown, while "now" maps
                /// to Now.
                /// </summary>
                public Reservation(string id, string meetingID, string name, string status, DateTime startDateTime, DateTime endDateTime)
                {
                    this.ID = id;
                    this.MeetingID = meetingID;
                    this.Name = name;

                    switch (status)
                    {
                        case "wait":
                            this.Status = State.Wait;
                            break;

                        case "now":
                            this.Status = State.Now;
                            break;

                        case "end":
                            this.Status = State.End;
                            break;

                        case "extension":
                            this.Status = State.Extension;
                            break;

                        case "extension_next_start":
                            this.Status = State.ExtensionNextStart;
                            break;

                        default:
                            this.Status = State.Unknown;
                            break;
                    }

                    this.StartDateTime = startDateTime;
                    this.EndDateTime = endDateTime;
                } // public Reservation(string id, string meetingID, string name, string status, DateTime startDateTime, DateTime endDateTime)

                /// <summary>
                /// 状態
                /// </summary>
                public enum State
                {
                    /// <summary>
                    /// 不明
                    /// </summary>
                    Unknown = 0,
                    /// <summary>
                    /// 開始前
                    /// </summary>
                    Wait,
                    /// <summary>
                    /// 開催中
                    /// </summary>
                    Now,
                    /// <summary>
                    /// 終了済み
                    /// </summary>
                    End,
                    /// <summary>
                    /// 延長
                    /// </summary>
                    Extension,
                    /// <summary>
                    /// 次の予定が開始時刻
                    /// </summary>
                    ExtensionNextStart,
                    /// <summary>
                    /// ESP is a second name for the same value as ExtensionNextStart, so a
                    /// comparison with either one matches the same reservations.
                    /// </summary>
                    ESP = ExtensionNextStart,
                } // public enum State
            } // public class Reservation
        } // public class Room

        /// <summary>
        /// 一覧取得結果
        /// </summary>
        public class GetRoomListResult
        {
            /// <summary>
            /// 結果
            /// </summary>
            public RoomListLoadResult Result { get; private set; }
            /// <summary>
            /// ルームリスト
            /// </summary>
            public IReadOnlyList<Room> RoomList { get; private set; }

            /// <summary>
            /// The constructor is internal, so instances come only from this assembly. RoomList is
            /// null on every result except Success.
            /// </summary>
            internal GetRoomListResult(RoomListLoadResult type, IReadOnlyList<Room> roomList)
            {
                this.Result = type;
                this.RoomList = roomList;
            }
        }
    } // public class RoomListSessionManager
} // namespace V5LiteHelper.RoomList
