/*
 * Logs in to a portal server with a PIN code and, on success, builds a PinCodeJoinSession for the
 * meeting it joins. LoginWithPinCode first asks the optional DR-Aware feature whether its service
 * is running. It then loads network settings from the persistence manager and picks the server
 * URL, preferring the DR-Aware value and falling back to the saved setting. Next it creates a
 * portal user through the overridable CreateUser and calls its PIN login. Every outcome becomes a
 * LoginWithPinCodeResult, and only Success carries a session. Exceptions raised during the login
 * are caught, logged and classified by DetermineLoginWithPinCodeResult.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using V5Lite;
using V5Lite.Preferences;
using V5LiteCommon;
using V5LiteCommon.Network;
using V5LiteCommon.Portal.API;
using V5LiteHelper.Portal.API;

namespace V5LiteHelper.PinCodeJoin
{
    /// <summary>
    /// ピンコード参加機能。
    /// </summary>
    public class PinCodeJoinFeature
    {

        /// <summary>
        /// ログイン with ピンコードの結果。
        /// </summary>
        public enum LoginWithPinCodeResult
        {
            /// <summary>
            /// 成功。
            /// </summary>
            Success,
            /// <summary>
            /// ピンコードが無効。
            /// </summary>
            InvalidPinCode,
            /// <summary>
            /// 会議が開始していない。
            /// </summary>
            ConferenceNotStarted,
            /// <summary>
            /// 通信エラー（接続エラー）
            /// </summary>
            CommunicationConnectError,
            /// <summary>
            /// 通信エラー（名前解決エラー）
            /// </summary>
            CommunicationNameResolutionError,
            /// <summary>
            /// 通信エラー（タイムアウト）
            /// </summary>
            CommunicationTimeoutError,
            /// <summary>
            /// 通信エラー（その他）
            /// </summary>
            CommunicationGenericError,
            /// <summary>
            /// そのほかの失敗。
            /// </summary>
            GenericError,
            /// <summary>
            /// DR-Aware確認がキャンセルされた。
            /// </summary>
            CancelDRAware
        }

        /// <summary>
        /// ログイン with ピンコードの結果にセッション情報を追加したもの。
        /// </summary>
        public class LoginWithPinCodeResultWithSession
        {
            /// <summary>
            /// ログイン with ピンコードの結果
            /// </summary>
            public LoginWithPinCodeResult Result
            {
                get;
                private set;
            }

            /// <summary>
            /// ピンコード参加セッション。
            /// </summary>
            public PinCodeJoinSession Session
            {
                get;
                private set;
            }

            /// <summary>
            /// Internal, so results are built only inside this assembly. Every non-Success result
            /// created in this file passes a null session, so callers should read Session only when
            /// Result is Success.
            /// </summary>
            internal LoginWithPinCodeResultWithSession(LoginWithPinCodeResult result, PinCodeJoinSession session)
            {
                Result = result;
                Session = session;
            }
        }

        /// <summary>
        /// PersistenceManager
        /// </summary>
        private IPersistenceManager persistenceManager;

        /// <summary>
        /// 会議アプリケーションスターター
        /// </summary>
        private IConferenceApplicationStarter conferenceApplicationStarter;

        /// <summary>
        /// ConferencePreference更新インターバル
        /// </summary>
        private TimeSpan updateInterval;

        /// <summary>
        /// DR-Awareに関連する処理。
        /// </summary>
        private readonly DR.DRAwareFeature drAwareFeature;

        /// <summary>
        /// 現在参加しているピンコードを保持しているユーザー。
        /// </summary>
        public string CurrentUserName { get; private set; }

        /// <summary>
        /// ピンコード参加機能を初期化する。
        /// </summary>
        /// <param name="persistenceManager_">３つの設定を保存する永続化マネージャ。</param>
        /// <param name="conferenceApplicationStarter_">会議アプリケーションスターター。</param>
        /// <param name="updateInterval_">ConfereneceクラスのConferencePreference更新インターバル。</param>
        /// <param name="drAwareFeature_">DR-Aware関連機能。</param>
        public PinCodeJoinFeature(
            IPersistenceManager persistenceManager_,
            IConferenceApplicationStarter conferenceApplicationStarter_,
            TimeSpan updateInterval_,
            DR.DRAwareFeature drAwareFeature_)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] PinCodeJoinFeature.PinCodeJoinFeature()");

            // The four dependencies are stored as given, with no null checks. drAwareFeature may
            // be null, and LoginWithPinCode and DetermineServerURL then skip every DR-Aware step.
            // The other three fields are passed on unchanged to each session this feature creates.
            persistenceManager = persistenceManager_;
            conferenceApplicationStarter = conferenceApplicationStarter_;
            this.updateInterval = updateInterval_;
            this.drAwareFeature = drAwareFeature_;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PinCodeJoinFeature.PinCodeJoinFeature()");
        }

        /// <summary>
        /// 現在参加しているピンコードを保持しているユーザーを設定する処理。
        /// </summary>
        /// <param name="currentUserName_">設定するユーザー名（ドメイン付き）。</param>
        public void SetCurrentUserName(String currentUserName_)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] PinCodeJoinFeature.PinCodeJoinFeature()");

            // Stored as given, null included. No method in this class reads the value back.
            CurrentUserName = currentUserName_;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PinCodeJoinFeature.PinCodeJoinFeature()");
        }

        /// <summary>
        /// 使用するサーバのURLを決める処理。
        /// </summary>
        /// <param name="networkPreference">ネットワーク設定。</param>
        /// <param name="drAwareFeature">DR-Aware関連機能。</param>
        /// <returns>使用するサーバのURL。</returns>
        private static String DetermineServerURL(NetworkPreference networkPreference, V5LiteHelper.DR.DRAwareFeature drAwareFeature)
        {
            // Example: if a DR-Aware feature exists and its ServerURL holds a value, that value is
            // returned. If the feature is null or its value is null, the saved network setting's
            // ServerURL is used instead. An empty string from DR-Aware is not null, so it is
            // returned as is and the network setting is not consulted.
            String serverUrl = null;
            if (drAwareFeature != null)
            {
                serverUrl = drAwareFeature.ServerURL.Value;
            }
            if (serverUrl == null)
            {
                //ネットワーク設定からサーバーを参照
                serverUrl = networkPreference.ServerURL;
            }
            return serverUrl;
        }

        /// <summary>
        /// ポータルAPIのユーザーを生成する処理。
        /// </summary>
        /// <param name="serverUrl">接続先サーバのURL。</param>
        /// <param name="networkPreference">ネットワーク設定。</param>
        /// <returns>ポータルAPIのユーザー。</returns>
        protected virtual V5LiteHelper.Portal.API.User CreateUser(String serverUrl,
                NetworkPreference networkPreference)
        {
            // Overridable factory, so a subclass can supply its own portal user. The default
            // passes along the chosen URL and the loaded network preference.
            return new V5LiteHelper.Portal.API.User(serverUrl,
                            networkPreference, 5000);
        }

        /// <summary>
        /// ピンコードでログインした結果を返す処理。
        /// </summary>
        /// <param name="pincode">ピンコード。</param>
        /// <returns>ピンコードでログインした結果。</returns>
        public async Task<LoginWithPinCodeResultWithSession> LoginWithPinCode(String pincode)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] PinCodeJoinFeature.LoginWithPinCode()");

            try
            {
                // With no DR-Aware feature, the service check is skipped and the login goes
                // straight to the settings step.
                if (drAwareFeature != null)
                {
                    // DR-Aware関連サービスの稼働状況を確認
                    try
                    {
                        // 1.9.0 FB-16809 [クライアントウィルス対策ソフトとの連携]詳細設定画面を開く前に、サービスの稼働状況を確認する
                        if (await drAwareFeature.CheckServiceStatusAsync() == false)
                        {
                            // A check that returns false is reported as CancelDRAware. A check
                            // that throws gives the same result, so callers cannot tell the two
                            // cases apart.
                            return new LoginWithPinCodeResultWithSession(LoginWithPinCodeResult.CancelDRAware, null);
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.WARN, "PinCodeJoinFeature.LoginWithPinCode() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(VM5LoggingBase.Level.WARN, e.ToString());

                        return new LoginWithPinCodeResultWithSession(LoginWithPinCodeResult.CancelDRAware, null);
                    }
                }

                // 諸情報の取得。
                NetworkPreference networkPreference = new NetworkPreference(persistenceManager);
                // Settings are reloaded on every call, so changes saved since the previous login
                // are used without recreating this feature.
                networkPreference.Load();

                // 使用するサーバを決める。
                String serverUrl = DetermineServerURL(networkPreference, drAwareFeature);

                // ユーザーを生成する。
                V5LiteHelper.Portal.API.User user = CreateUser(serverUrl, networkPreference);

                // ログイン日時を記録。
                DateTime loginDateTime = DateTime.Now;

                // Assigned on every path below before it is used: in the failure branch from the
                // error code, otherwise Success.
                LoginWithPinCodeResult result;

                // If this call throws, the rest of the block is skipped and the outer catch
                // classifies the exception. A returned non-Success status is instead handled by
                // the error-code mapping below.
                V5LiteHelper.Portal.API.User.LoginWithPinCodeResult loginWithPinCodeResult = await user.LoginWithPinCode(pincode, 5000);

                // Failure statuses are mapped by error_cd. "100" gives InvalidPinCode, "901" gives
                // ConferenceNotStarted, and any other code gives GenericError.
                if (loginWithPinCodeResult.status != APIResult.Success)
                {
                    //ログイン失敗

                    // エラーメッセージの設定。
                    if (loginWithPinCodeResult.error_info.error_cd == "100")
                    {
                        result = LoginWithPinCodeResult.InvalidPinCode;
                    }
                    else if (loginWithPinCodeResult.error_info.error_cd == "901")
                    {
                        result = LoginWithPinCodeResult.ConferenceNotStarted;
                    }
                    else
                    {
                        result = LoginWithPinCodeResult.GenericError;
                    }

                    // No session is created for a rejected login.
                    return new LoginWithPinCodeResultWithSession(result, null);
                }

                // loginDateTime was taken before the login request was sent, so the 23.5-hour
                // relogin interval counts from the start of the request, not from the reply. The
                // session also receives this feature itself and the PIN code.
                PinCodeJoinSession session = CreatePinCodeJoinSession(this, persistenceManager,
                    conferenceApplicationStarter,
                    updateInterval,
                    TimeSpan.FromHours(23.5),  // 再ログイン間隔（23.5時間）
                    loginDateTime,
                    pincode,
                    serverUrl,
                    loginWithPinCodeResult.data.session,
                    loginWithPinCodeResult.data.room_id,
                    loginWithPinCodeResult.data.meeting_id,
                    drAwareFeature);

                // Reached only when the portal returned Success and the session was constructed
                // without throwing.
                result = LoginWithPinCodeResult.Success;

                return new LoginWithPinCodeResultWithSession(result, session);
            }
            catch (Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, "PinCodeJoinFeature.LoginWithPinCode() : exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, e.ToString());

                // Only exceptions end up here; rejected logins have already returned through the
                // error-code mapping.
                return new LoginWithPinCodeResultWithSession(DetermineLoginWithPinCodeResult(e), null);
            }
            finally
            {
                // Runs on every exit, including the early CancelDRAware returns and the failure
                // return.
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PinCodeJoinFeature.LoginWithPinCode()");
            }
        }

        /// <summary>
        /// ピンコードセッションのインスタンスを生成する処理。
        /// </summary>
        /// <param name="pinCodeJoinFeature_">ピンコード参加機能のインスタンス。</param>
        /// <param name="persistenceManager_">３つの設定を保存する永続化マネージャ。</param>
        /// <param name="conferenceApplicationStarter_">会議アプリケーションスターター。</param>
        /// <param name="updateInterval_">ConfereneceクラスのConferencePreference更新インターバル。</param>
        /// <param name="reloginInterval_">更新インターバル。</param>
        /// <param name="loginDateTime">ログインした時間</param>
        /// <param name="pincode_">ピンコード。</param>
        /// <param name="serverUrl_">サーバのURL。</param>
        /// <param name="sessionId_">セッションID。</param>
        /// <param name="roomId_">セッションに紐づいたルームID。</param>
        /// <param name="meetingId_">セッションに紐づいた会議ID。</param>
        /// <param name="drAwareFeature_">DR-Aware関連機能。</param>
        /// <returns>セッションのインスタンス。</returns>
        protected virtual PinCodeJoinSession CreatePinCodeJoinSession(
            PinCodeJoinFeature pinCodeJoinFeature_,
            IPersistenceManager persistenceManager_,
            IConferenceApplicationStarter conferenceApplicationStarter_,
            TimeSpan updateInterval_,
            TimeSpan reloginInterval_,
            DateTime loginDateTime,
            String pincode_,
            String serverUrl_,
            String sessionId_,
            String roomId_,
            String meetingId_,
            DR.DRAwareFeature drAwareFeature_
        )
        {
            // Overridable, so a subclass can substitute the session object. This default forwards
            // every argument unchanged and in the same order.
            return new PinCodeJoinSession(pinCodeJoinFeature_, persistenceManager_, conferenceApplicationStarter_, updateInterval_, reloginInterval_, loginDateTime, pincode_, serverUrl_, sessionId_, roomId_, meetingId_, drAwareFeature_);
        }

        /// <summary>
        /// Maps an exception thrown during login onto a result by checking its type and then its
        /// inner exceptions, at most two levels deep.
        /// </summary>
        private static LoginWithPinCodeResult DetermineLoginWithPinCodeResult(Exception e)
        {
            LoginWithPinCodeResult result;

            // Only WebAPICommunicationException can yield the specific Communication results. It
            // starts as CommunicationGenericError and is refined only when the chain below
            // matches.
            if (e is WebAPICommunicationException)
            {
                result = LoginWithPinCodeResult.CommunicationGenericError;

                if (e.InnerException is HttpRequestException)
                {
                    if (e.InnerException.InnerException is WebException)
                    {
                        // Example: WebAPICommunicationException, wrapping an HttpRequestException,
                        // wrapping a WebException with Status NameResolutionFailure, gives
                        // CommunicationNameResolutionError. Any status not listed, such as
                        // SecureChannelFailure, leaves CommunicationGenericError.
                        switch (((WebException)e.InnerException.InnerException).Status)
                        {
                            case WebExceptionStatus.ConnectFailure:
                                result = LoginWithPinCodeResult.CommunicationConnectError;
                                break;
                            case WebExceptionStatus.NameResolutionFailure:
                            case WebExceptionStatus.ProxyNameResolutionFailure:
                                result = LoginWithPinCodeResult.CommunicationNameResolutionError;
                                break;
                            case WebExceptionStatus.Timeout:
                                result = LoginWithPinCodeResult.CommunicationTimeoutError;
                                break;
                        }
                    }
                }
                else if (e.InnerException is TaskCanceledException)
                {
                    // A TaskCanceledException directly inside the communication exception is
                    // reported as a timeout, the same as a WebException with Status Timeout.
                    result = LoginWithPinCodeResult.CommunicationTimeoutError;
                }
            }
            else if (e is WebAPIResponseParseException)
            {
                // Response parse failures and every other exception type both end as GenericError.
                result = LoginWithPinCodeResult.GenericError;
            }
            else
            {
                result = LoginWithPinCodeResult.GenericError;
            }

            return result;
        }
    }
}
