/*
 * Combines a session manager and a room list loader into one object. It exposes login state, user
 * identity, server URL and the loaded room list as read-only reactive properties, and relays
 * logout and load-failure events as commands. The constructor wires the polling rules: room list
 * updates resume and refresh when enabled while logged in, stop and clear on logout, and pause
 * when disabled. Start must be called explicitly; it starts both collaborators and logs in with
 * stored credentials if any load. Logins send a hashed password, can persist credentials under a
 * key derived from the Windows account and system disk, and are cached in memory after success.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Reactive.Bindings;
using V5Lite;
using V5LiteCommon;
using V5LiteCommon.Amplitude;
using V5LiteHelper.DR;

namespace V5LiteHelper.RoomList
{
    public partial class RoomListFeature : IDisposable
    {
        private AmplitudeManager amplitudeManager;
        private IPersistenceManager persistenceManager;
        private RoomListSessionManager roomListSessionManager;
        private RoomListUserCredentialsManager roomListUserCredentialsManager;
        private RoomListLoader roomListLoader;

        /// <summary>
        /// Appended to the running string on every round of GetUserCredentialsCryptPassword.
        /// Changing it, or the iteration count, yields a different key than the one credentials and
        /// bookmarks were saved under.
        /// </summary>
        private const string CRYPT_PASSWORD_SALT = "CRYPT_PASSWORD_SALT_PLACEHOLDER";
        /// <summary>
        /// Number of SHA-256 rounds applied when deriving the credentials key.
        /// </summary>
        private const int CRYPT_PASSWORD_ITERATION_COUNT = 6;

        /// <summary>
        /// User id and already-hashed password from the most recent successful LoginInternal call.
        /// They are set only on success and serve as the fallback login source in
        /// TryAutoLoginWithRegisterOrCache.
        /// </summary>
        private string lastLoginInternalUserId;
        private string lastLoginInternalPasswordHash;

        public Reactive.Bindings.ReadOnlyReactiveProperty<LoginState> LoginStatus { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<string> CurrentUserId { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<string> CurrentUserName { get; private set; }
        public Reactive.Bindings.ReactiveCommand<LogoutReason> OnLoggedOut { get; private set; }
        public Reactive.Bindings.ReactiveCommand<RoomListLoadResult> OnRoomListLoadFailed { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<IReadOnlyList<RxRoom>> RoomList { get; private set; }
        public Reactive.Bindings.ReactiveProperty<bool> IsRoomListUpdateEnabled { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<bool> IsInitialRoomListLoadFinished { get; private set; }
        public RoomListBookmarksManager RoomListBookmarksManager { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<string> CurrentServerUrl { get; private set; }

        public RoomListFeature(IPersistenceManager persistenceManager, RoomListSessionManager roomListSessionManager, TimeSpan updateInterval, AmplitudeManager amplitudeManager)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(RoomListFeature)}()");
            this.amplitudeManager = amplitudeManager;
            this.persistenceManager = persistenceManager;
            this.roomListSessionManager = roomListSessionManager;
            this.roomListUserCredentialsManager = new RoomListUserCredentialsManager(persistenceManager);
            this.roomListLoader = new RoomListLoader(this.roomListSessionManager, updateInterval);
            // The bookmarks manager gets the same derived key that protects stored credentials,
            // computed once here.
            this.RoomListBookmarksManager = new RoomListBookmarksManager(persistenceManager, GetUserCredentialsCryptPassword());

            // DistinctUntilChanged drops repeated equal values, and RaiseLatestValueOnSubscribe
            // hands each new subscriber the current value at once. IsLoggedOut is reported until
            // the session manager emits its first state.
            this.LoginStatus =
                this.roomListSessionManager.LoginStatus
                .ToReadOnlyReactiveProperty(LoginState.IsLoggedOut, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.CurrentUserId =
                this.roomListSessionManager.CurrentUserId
                .ToReadOnlyReactiveProperty(null, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.CurrentUserName =
                this.roomListSessionManager.CurrentUserName
                .ToReadOnlyReactiveProperty(null, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.RoomList =
                this.roomListLoader.RoomList
                .ToReadOnlyReactiveProperty(null, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.CurrentServerUrl =
                roomListSessionManager.CurrentPortalServerUri
                .ToReadOnlyReactiveProperty(null, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // A load time of DateTime.MinValue stands for "not loaded yet", so this turns true on
            // the first load time after it.
            this.IsInitialRoomListLoadFinished =
                this.roomListLoader.LastLoadDateTime
                .Select(x => x > DateTime.MinValue)
                .ToReadOnlyReactiveProperty(false, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.OnLoggedOut = new Reactive.Bindings.ReactiveCommand<LogoutReason>();
            // Relays the session manager's logout events through this feature's own command, so
            // consumers subscribe here with the reason intact.
            this.roomListSessionManager.OnLoggedOut.Subscribe((reason) =>
            {
                this.OnLoggedOut.Execute(reason);
            });
            this.OnRoomListLoadFailed = new Reactive.Bindings.ReactiveCommand<RoomListLoadResult>();
            // Relays load failures the same way, passing the loader's result object through
            // unchanged.
            this.roomListLoader.OnRoomListLoadFailed.Subscribe((error) =>
            {
                this.OnRoomListLoadFailed.Execute(error);
            });
            this.IsRoomListUpdateEnabled = new Reactive.Bindings.ReactiveProperty<bool>(false, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // CombineLatest fires when either input changes once both have a value, and the
            // combined stream is not de-duplicated. Example: setting IsRoomListUpdateEnabled to
            // true while LoginStatus is IsLoggedIn yields true and triggers a refresh. So does
            // reaching IsLoggedIn while updates are already enabled. Any repeated true result
            // triggers another refresh.
            this.IsRoomListUpdateEnabled.CombineLatest(this.roomListSessionManager.LoginStatus, (isEnabled, loginStatus) =>
            {
                return (isEnabled && loginStatus == LoginState.IsLoggedIn);
            }).Where(x => x).Subscribe(_ =>
            {
                // Resumes polling at the configured interval, then asks for an immediate refresh
                // so the list does not wait a full interval.
                this.roomListLoader.Resume();
                this.roomListLoader.ForceUpdateRoomList();
            });
            // Both IsLoggingOut and IsLoggedOut suspend with true and clear the list, so rooms
            // disappear as soon as logout begins. Disabling updates below calls Suspend(false) and
            // leaves the list in place.
            this.roomListSessionManager.LoginStatus
            .Where(status => status == LoginState.IsLoggingOut || status == LoginState.IsLoggedOut)
            .Subscribe(_ =>
            {
                this.roomListLoader.Suspend(true);
                this.roomListLoader.ResetRoomList();
            });
            this.IsRoomListUpdateEnabled
            .Where(isEnabled => isEnabled == false)
            .Subscribe(_ =>
            {
                this.roomListLoader.Suspend(false);
            });
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(RoomListFeature)}()");
        }

        /// <summary>
        /// Convenience overload that builds its own session manager from the starter, DR-aware
        /// feature and amplitude manager, then runs the main constructor.
        /// </summary>
        public RoomListFeature(IPersistenceManager persistenceManager, IConferenceApplicationStarter conferenceApplicationStarter, TimeSpan updateInterval, DRAwareFeature drAwareFeature, AmplitudeManager amplitudeManager) : this(persistenceManager, new RoomListSessionManager(persistenceManager, conferenceApplicationStarter, drAwareFeature, amplitudeManager), updateInterval, amplitudeManager)
        {

        }

        /// <summary>
        /// The finalizer passes false, which releases nothing; only an explicit Dispose() disposes
        /// the loader.
        /// </summary>
        ~RoomListFeature()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Only the room list loader is disposed here; the reactive properties and the
        /// subscriptions made in the constructor are left as they are.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.roomListLoader.Dispose();
            }

        }

        // Feature#1の実行前に生成されているため、このモジュールの開始は明示的に外から呼び出す必要がある
        public void Start()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(Start)}()");
            // The session manager is started before the loader, and Stop reverses this order.
            this.roomListSessionManager.Start();
            this.roomListLoader.Start(true);
            string saltAndHash = GetUserCredentialsCryptPassword();
            // Loads stored credentials with the derived key. A null result skips automatic login
            // entirely.
            RoomListUserCredentials credentials = this.roomListUserCredentialsManager.LoadUserCredentials(saltAndHash);
            if (credentials != null)
            {
                // This login task is not awaited, so Start returns before the login finishes.
                // Passing false for saving keeps the stored credentials from being rewritten with
                // the same values.
                Task<LoginResult> loginTask = this.LoginInternal(credentials.UserId, credentials.PasswordHash, false, false);
                if (this.amplitudeManager != null)
                {
                    //
                    // 最終ログインが正常にできたら、自動ログインであることを送信
                    loginTask.ContinueWith(x => { if (x.Result == LoginResult.Success) this.amplitudeManager.SetEventType("Other - Auto Login [ResidentApp]"); });
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(Start)}()");
        }
        public void Stop()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(Stop)}()");
            this.roomListLoader.Stop();
            this.roomListSessionManager.Stop();
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(Stop)}()");
        }
        /// <summary>
        /// Writes each byte as two lowercase hex digits, e.g. {0x0A, 0xFF} becomes "0aff". A
        /// SHA-256 digest gives 64 characters, a SHA-1 digest 40, and an empty array gives "".
        /// </summary>
        private static string Stringify(byte[] value)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < value.Length; ++i)
            {
                builder.AppendFormat("{0:x2}", value[i]);
            }
            return builder.ToString();
        }
        private static string GetUserCredentialsCryptPassword()
        {
            SHA256CryptoServiceProvider sha256 = new SHA256CryptoServiceProvider();
            string domain = Environment.UserDomainName;
            string userName = Environment.UserName;
            string userHash = domain + @"\" + userName;
            string driveLetter = GetSystemDriveDiskId();
            userHash = userHash + @"\" + driveLetter;
            for (int i = 0; i < CRYPT_PASSWORD_ITERATION_COUNT; ++i)
            {
                userHash += CRYPT_PASSWORD_SALT;
                byte[] userHashBytes = Encoding.UTF8.GetBytes(userHash);
                userHash = Stringify(sha256.ComputeHash(userHashBytes));
            }
            return userHash;
        }
        /// <summary>
        /// Returns the 40-character lowercase hex SHA-1 of the UTF-8 password. Login sends and
        /// stores this hash, not the password itself.
        /// </summary>
        private static string GetPasswordHash(string password)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            byte[] passwordHash = sha1.ComputeHash(passwordBytes);
            return Stringify(passwordHash);
        }

        private static TryAutoLoginResult ConvertFromtLoginResultToTryAutoLoginResult(LoginResult loginResult)
        {
            // LoginResultからTryAutoLoginResultへの変換テーブル。
            // RoomListの自動ログイン失敗に関する結果を全てRoomListFeature以下で返した方がいいと判断したため、このような形になっている。
            // VM5LTOP-306により、もとのLoginResultを可能な限り変換しないで返すよう修正。(TryAutoLoginResult自体不要になったがインターフェースは残してある)
            //
            // LoginResult.Success:                         TryAutoLoginResult.Success
            // LoginResult.InvalidUserIdOrPasswordError:    TryAutoLoginResult.InvalidUserIdOrPassowordError
            // LoginResult.CommunicationConnectError:       TryAutoLoginResult.CommunicationConnectError
            // LoginResult.CommunicationNameResolutionError:TryAutoLoginResult.CommunicationNameResolutionError
            // LoginResult.CommunicationTimeoutError        TryAutoLoginResult.CommunicationTimeoutError
            // LoginResult.CommunicationGenericError        TryAutoLoginResult.CommunicationGenericError
            // LoginResult.CancelDRAware                    TryAutoLoginResult.CancelDRAware
            // LoginResult.GenericError                     TryAutoLoginResult.GenericError
            TryAutoLoginResult result;
            switch (loginResult)
            {
                case LoginResult.Success: result = TryAutoLoginResult.Success; break;
                case LoginResult.InvalidUserIdOrPasswordError: result = TryAutoLoginResult.InvalidUserIdOrPassowordError; break;
                case LoginResult.CommunicationConnectError: result = TryAutoLoginResult.CommunicationConnectError; break;
                case LoginResult.CommunicationNameResolutionError: result = TryAutoLoginResult.CommunicationNameResolutionError; break;
                case LoginResult.CommunicationTimeoutError: result = TryAutoLoginResult.CommunicationTimeoutError; break;
                case LoginResult.CommunicationGenericError: result = TryAutoLoginResult.CommunicationGenericError; break;
                case LoginResult.CancelDRAware: result = TryAutoLoginResult.CancelDRAware; break;
                // Any LoginResult not listed above, including values added later, falls back to
                // GenericError.
                default: result = TryAutoLoginResult.GenericError; break;
            }
            return result;
        }

        public async Task<TryAutoLoginResult> TryAutoLogin()
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(Login)}()");
                // Reads a snapshot of the current state, so an attempt already in progress makes
                // this call return at once instead of starting a second login. IsLoggedOut and any
                // other state fall to the default branch.
                switch (this.LoginStatus.Value)
                {
                    // ログインを試みている最中の場合はスキップする。
                    case LoginState.IsLoggingIn:
                    case LoginState.IsLoggingOut:
                        return TryAutoLoginResult.Skipped;
                    case LoginState.IsLoggedIn:
                        return TryAutoLoginResult.AlreadyLoggedIn;
                    default:
                        string saltAndHash = GetUserCredentialsCryptPassword();
                        var userCredentials = this.roomListUserCredentialsManager.LoadUserCredentials(saltAndHash);
                        // 自動ログインが無効な場合。
                        if (userCredentials == null)
                        {
                            return TryAutoLoginResult.Disabled;
                        }
                        else
                        {
                            // Stored credentials already hold the hashed password, so it is passed
                            // on without hashing again. Saving is off because the credentials are
                            // already on disk.
                            var loginResult = await this.LoginInternal(userCredentials.UserId, userCredentials.PasswordHash, false, false);
                            TryAutoLoginResult tryAutoLoginResult = ConvertFromtLoginResultToTryAutoLoginResult(loginResult);
                            // Unlike Start, which uses a continuation, this path awaits the login
                            // and records the auto-login event inline, only on success.
                            if (tryAutoLoginResult == TryAutoLoginResult.Success && this.amplitudeManager != null)
                            {
                                this.amplitudeManager.SetEventType("Other - Auto Login [ResidentApp]");
                            }
                            return tryAutoLoginResult;
                        }
                }
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(Login)}()");
            }
        }
        /// <summary>
        /// Sends the id, hash and manual flag to the session manager, along with the constant 5000.
        /// On success it updates the in-memory login cache before any saving. Failed logins leave
        /// the cache and stored credentials untouched.
        /// </summary>
        private async Task<LoginResult> LoginInternal(string userId, string passwordHash, bool withSavingUserCredentials, bool isManual)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(LoginInternal)}()");
            LoginResult loginResult = await this.roomListSessionManager.Login(userId, passwordHash, isManual, 5000ul);
            //
            // ポータルへのログインに成功した場合
            if (loginResult == LoginResult.Success)
            {
                this.lastLoginInternalUserId = userId;
                this.lastLoginInternalPasswordHash = passwordHash;
                //
                // "ログイン状態を維持する"がチェックされていた場合
                if (withSavingUserCredentials == true)
                {
                    string saltAndHash = GetUserCredentialsCryptPassword();
                    // The portal server URI is read after the successful login, so the saved entry
                    // records the server that accepted these credentials.
                    string portalServerUri = this.roomListSessionManager.CurrentPortalServerUri.Value;
                    // 「ログイン状態を維持する」としてユーザー情報、ポータルサーバーを端末へ保存する。
                    this.roomListUserCredentialsManager.SaveUserCredentials(saltAndHash, portalServerUri, userId, passwordHash);
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(LoginInternal)}()");
            return loginResult;
        }
        /// <summary>
        /// Returns true only when credentials exist and their saved portal URI differs from the
        /// server URL now held by the persistence manager. Null credentials return false, and
        /// matching URIs return false as well.
        /// </summary>
        private bool CheckDeleteUserCredentials(RoomListUserCredentials userCredentials)
        {
            if (userCredentials == null)
            {
                return false;
            }
            string persistenceServer = this.persistenceManager.GetServerURL();
            if (userCredentials.PortalServerUri != persistenceServer)
            {
                return true;
            }
            return false;
        }
        public async Task<LoginResult> Login(string userId, string password, bool withSavingUserCredentials)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(Login)}()");

            // Stored credentials and bookmarks are deleted before the login attempt. An unchecked
            // "keep me logged in" therefore clears them even if this login then fails.
            if (withSavingUserCredentials == false)
            {
                // 「ログイン状態を維持する」がチェックされていない場合は、端末に格納しているユーザー情報、ブックマークを削除する。
                this.roomListUserCredentialsManager.DeleteUserCredentials();
                this.RoomListBookmarksManager.DeleteBookmarks();
            }

            string passwordHash = GetPasswordHash(password);
            // isManual is true here, while every automatic path in this class passes false.
            LoginResult loginResult = await this.LoginInternal(userId, passwordHash, withSavingUserCredentials, true);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(Login)}()");
            return loginResult;
        }
        public async Task<bool> Logout(bool withDeletingUserCredentials)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(Logout)}()");
            // Deletion happens before the logout request, so it takes effect whatever the logout
            // returns. The in-memory login cache is left as it is by this method.
            if (withDeletingUserCredentials == true)
            {
                this.roomListUserCredentialsManager.DeleteUserCredentials();
                this.RoomListBookmarksManager.DeleteBookmarks();
            }
            bool logoutResult = await this.roomListSessionManager.Logout(LogoutReason.UserOperation, 5000ul);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(Logout)}()");
            return logoutResult;
        }
        public async Task<EnterRoomResult> EnterRoom(string roomId)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(EnterRoom)}()");
            // Delegates directly to the session manager; room entry logic lives there.
            EnterRoomResult enterRoomResult = await this.roomListSessionManager.EnterRoom(roomId, 5000ul);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(EnterRoom)}()");
            return enterRoomResult;
        }

        public async Task<TryAutoLoginResult> TryAutoLoginWithRegisterOrCache()
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[In] {nameof(RoomListFeature)}.{nameof(Login)}()");
                // Unlike TryAutoLogin there is no IsLoggedIn case, so an already logged-in session
                // falls to the default branch and logs in again.
                switch (this.LoginStatus.Value)
                {
                    // ログインを試みている最中の場合はスキップする。
                    case LoginState.IsLoggingIn:
                    case LoginState.IsLoggingOut:
                        return TryAutoLoginResult.Skipped;
                    default:
                        string saltAndHash = GetUserCredentialsCryptPassword();
                        var userCredentials = this.roomListUserCredentialsManager.LoadUserCredentials(saltAndHash);

                        LoginResult loginResult;
                        // ユーザー情報があれば、いつもどおり自動ログイン
                        if (userCredentials != null)
                        {
                            loginResult = await this.LoginInternal(userCredentials.UserId, userCredentials.PasswordHash, false, false);
                        }
                        else if (!string.IsNullOrEmpty(lastLoginInternalUserId) && !string.IsNullOrEmpty(lastLoginInternalPasswordHash))
                        {
                            // ユーザー情報が登録されていなかった場合、ログインキャッシュがあれば、それを使ってログインする
                            loginResult = await this.LoginInternal(lastLoginInternalUserId, lastLoginInternalPasswordHash, false, false);
                        }
                        else
                        {
                            return TryAutoLoginResult.Disabled;
                        }

                        return ConvertFromtLoginResultToTryAutoLoginResult(loginResult);
                }
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, $"[Out] {nameof(RoomListFeature)}.{nameof(Login)}()");
            }
        }
    }
}
