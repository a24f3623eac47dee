/*
 * Keeps one PIN-code join session with the portal server alive, refreshes the room's status on a
 * timer, and lets the caller enter the room's conference. Start fetches room information once and
 * then launches a background thread running UpdateMain. After Resume, that thread polls every
 * update interval, logs in again once the relogin interval has passed, and publishes its results
 * through the LastRoomInfo and LastUpdateRoomInfoResult reactive properties. threadSemaphore
 * guards the thread and its three wait events. sessionSemaphore serializes every method that reads
 * or replaces sessionId, so a relogin never overlaps a room query, an entry or a logout. Stop ends
 * the thread and logs the session out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using V5Lite.Preferences;
using Reactive.Bindings;
using V5LiteCommon.Network;
using V5LiteCommon.Portal.API;

namespace V5LiteHelper.PinCodeJoin
{
    /// <summary>
    /// PinCode 参加セッション クラス
    /// </summary>
    public class PinCodeJoinSession : IDisposable
    {
        /// <summary>
        /// PinCode 参加Feature
        /// </summary>
        private PinCodeJoinFeature pinCodeJoinFeature = null;

        /// <summary>
        /// 設定保存
        /// </summary>
        private V5Lite.IPersistenceManager persistenceManager = null;

        /// <summary>
        /// 会議アプリケーション起動
        /// </summary>
        private IConferenceApplicationStarter conferenceApplicationStarter = null;

        /// <summary>
        /// PinCode
        /// </summary>
        private string pinCode = null;

        /// <summary>
        /// サーバURL
        /// </summary>
        public string ServerUrl { get; private set; }

        /// <summary>
        /// セッションID（エラー時は null ）
        /// </summary>
        private string sessionId = null;

        /// <summary>
        /// ROOM ID
        /// </summary>
        private string roomId = null;

        /// <summary>
        /// Meeting ID
        /// </summary>
        private string meetingId = null;

        /// <summary>
        /// 会議室名
        /// </summary>
        private string roomName = null;

        /// <summary>
        /// 最大入室人数
        /// </summary>
        private int maxParticipants = 0;

        /// <summary>
        /// ReceptionInfoのスレッド用セマフォ
        /// </summary>
        private SemaphoreSlim threadSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// SessionIDとSessionID参照部分のアクセス排他制御用セマフォ
        /// </summary>
        private SemaphoreSlim sessionSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// ReceptionInfoのタイマー処理間隔
        /// </summary>
        private System.TimeSpan updateInterval = new System.TimeSpan();

        /// <summary>
        /// ReceptionInfoのタイマー処理スレッド（エラー時は null）
        /// </summary>
        private Thread updateThread = null;

        /// <summary>
        /// ReceptionInfoのタイマー処理スレッド動作指示用イベント
        /// </summary>
        private ManualResetEvent updatingEvent = null;

        /// <summary>
        /// ReceptionInfoのタイマー処理スレッド再実行用イベント
        /// </summary>
        private AutoResetEvent forceUpdatingEvent = null;

        /// <summary>
        /// ReceptionInfoのタイマー処理スレッド終了用イベント
        /// </summary>
        private ManualResetEvent abortingEvent = null;

        /// <summary>
        /// 最後に再ログインした日付
        /// </summary>
        private DateTime lastLoginDateTime = new DateTime();

        /// <summary>
        /// 再ログインの間隔
        /// </summary>
        private TimeSpan reloginInterval = new TimeSpan();

        /// <summary>
        /// DR-Aware判定ロジック実装オブジェクト。
        /// </summary>
        private readonly DR.DRAwareFeature drAwareFeature = null;

        /// <summary>
        /// サーバURLの確定
        /// </summary>
        /// <param name="networkPreference">ネットワーク設定</param>
        /// <param name="drAwareFeature">DR-Aware判定ロジック実装オブジェクト。DR機能がサポートされない場合は null。</param>
        private static string DetermineServerURL(NetworkPreference networkPreference, DR.DRAwareFeature drAwareFeature)
        {
            // Prefers the DR-Aware URL. If there is no DR-Aware feature, or its URL value is null,
            // it falls back to the URL stored in the network preferences.
            string url = null;
            if (drAwareFeature != null)
            {
                url = drAwareFeature.ServerURL.Value;
            }
            if (url == null)
            {
                url = networkPreference.ServerURL;
            }
            return url;
        }

        /// <summary>
        /// V5Liteサーバへの通信クライアントオブジェクトの生成(User)
        /// </summary>
        /// <param name="serverUrl">サーバURL</param>
        /// <returns></returns>
        protected virtual Portal.API.User CreateUser(string serverUrl, NetworkPreference networkPreference)
        {
            // Protected virtual factory, so a subclass can supply a different client for the
            // room-status, login and logout calls. Each call site builds a new client from freshly
            // loaded network preferences.
            return new Portal.API.User(serverUrl, networkPreference, 5000u);
        }

        /// <summary>
        /// V5Liteサーバへの通信クライアントオブジェクトの生成(Meeting)
        /// </summary>
        /// <param name="serverUrl">サーバURL</param>
        /// <returns></returns>
        protected virtual Portal.API.Meeting CreateMeeting(string serverUrl, NetworkPreference networkPreference)
        {
            // Same factory pattern for the meeting client that EnterRoom uses to obtain a
            // conference token.
            return new Portal.API.Meeting(serverUrl, networkPreference);
        }

        /// <summary>
        /// 会議室に入室する
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<EnterRoomResult> EnterRoom()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.EnterRoom()");
            // Held for the whole method so a background relogin cannot replace or clear sessionId
            // between the check below and the Start request.
            await sessionSemaphore.WaitAsync();
            try
            {
                // sessionId is null after a relogin that failed past its logout step. Entry is
                // then refused without contacting the server.
                if (this.sessionId == null)
                {
                    return EnterRoomResult.GenericError;
                }
                // Checked before the network round trip, so a busy client makes no server request
                // at all.
                if (!this.conferenceApplicationStarter.CanStartNewConference())
                {
                    return EnterRoomResult.Busy;
                }

                // DR-Awareなログイン先を決定。
                if (this.drAwareFeature != null)
                {
                    // A false status and any exception from the check both yield CancelDRAware,
                    // and no meeting request is made.
                    try
                    {
                        bool isMain = await this.drAwareFeature.CheckServiceStatusAsync();
                        if (!isMain)
                        {
                            return EnterRoomResult.CancelDRAware;
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "PinCodeJoinSession.EnterRoom() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, e.ToString());
                        return EnterRoomResult.CancelDRAware;
                    }
                }

                // Preferences are reloaded on each call, so settings saved since the session began
                // apply to this request.
                NetworkPreference networkPreference = new NetworkPreference(this.persistenceManager);
                networkPreference.Load();
                // Asks the server to start the meeting for this room with the current session, in
                // PIN-code login mode. The returned data carries the token handed to the starter
                // below.
                Portal.API.Meeting.StartResult ret = await this.CreateMeeting(this.ServerUrl, networkPreference).Start(this.sessionId, this.roomId, Portal.API.Meeting.NativeLoginType.WithPinCode);
                // Any non-success status collapses to GenericError. Only thrown exceptions are
                // classified more finely.
                if (ret.status != APIResult.Success)
                {
                    return EnterRoomResult.GenericError;
                }
                // Checked again because the awaited server call leaves time for another conference
                // to begin. In that case the token just obtained is not used.
                if (!this.conferenceApplicationStarter.CanStartNewConference())
                {
                    return EnterRoomResult.Busy;
                }
                // Passes the server URL, the token and the owning feature's current user name to
                // the starter. Success means the launch was requested.
                this.conferenceApplicationStarter.StartNewConference(this.ServerUrl, ret.data.token, pinCodeJoinFeature.CurrentUserName);
                return EnterRoomResult.Success;
            }
            catch (Exception e)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "PinCodeJoinFeature.EnterRoom() : exception occurred");
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, e.ToString());
                // Exceptions from the DR check are handled above. All others, including failures
                // of the meeting request, are translated by the same nesting rules used in Relogin
                // and UpdateRoomInfo.
                return DetermineEnterRoomResult(e);
            }
            finally
            {
                // Released in finally so every return path frees the semaphore, including the
                // early Busy, GenericError and DR-Aware exits.
                this.sessionSemaphore.Release();
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.EnterRoom()");
            }
        }

        /// <summary>
        /// EnterRoomResultの判定
        /// </summary>
        /// <param name="e">例外</param>
        /// <returns></returns>
        static private EnterRoomResult DetermineEnterRoomResult(Exception e)
        {
            // Classifies by exception nesting. A WebAPICommunicationException is narrowed to a
            // specific communication error in two cases: when it wraps an HttpRequestException
            // whose inner WebException has a recognised status, or when it directly wraps a
            // TaskCanceledException. Example: outer WebAPICommunicationException, inner
            // HttpRequestException, innermost WebException with Status NameResolutionFailure gives
            // CommunicationNameResolutionError. A status such as SecureChannelFailure keeps
            // CommunicationGenericError.
            EnterRoomResult result = EnterRoomResult.GenericError;
            if (e is WebAPICommunicationException)
            {
                result = EnterRoomResult.CommunicationGenericError;
                if (e.InnerException is System.Net.Http.HttpRequestException)
                {
                    if (e.InnerException.InnerException is System.Net.WebException)
                    {
                        switch (((System.Net.WebException)e.InnerException.InnerException).Status)
                        {
                            case System.Net.WebExceptionStatus.ConnectFailure:
                                result = EnterRoomResult.CommunicationConnectError;
                                break;
                            case System.Net.WebExceptionStatus.NameResolutionFailure:
                            case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:
                                result = EnterRoomResult.CommunicationNameResolutionError;
                                break;
                            case System.Net.WebExceptionStatus.Timeout:
                                result = EnterRoomResult.CommunicationTimeoutError;
                                break;
                        }
                    }
                }
                else if (e.InnerException is System.Threading.Tasks.TaskCanceledException)
                {
                    // A cancelled HTTP task counts as a timeout.
                    result = EnterRoomResult.CommunicationTimeoutError;
                }
            }
            else if (e is WebAPIResponseParseException)
            {
                // Parse failures map to GenericError, the same value the method starts with and
                // the one used for every other exception type.
                result = EnterRoomResult.GenericError;
            }
            else
            {
                result = EnterRoomResult.GenericError;
            }

            return result;
        }

        /// <summary>
        /// 入室結果種別
        /// </summary>
        public enum EnterRoomResult
        {
            /// <summary>
            /// 成功
            /// </summary>
            Success,
            /// <summary>
            /// Alias sharing the value of Success, so a comparison with either name gives the same
            /// answer.
            /// </summary>
            Succeeded = Success,
            /// <summary>
            /// 他の会議に参加中
            /// </summary>
            Busy,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationConnectError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationNameResolutionError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationTimeoutError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationGenericError,
            /// <summary>
            /// その他のエラー
            /// </summary>
            GenericError,
            /// <summary>
            /// DR-Awareの判定が規定回数の間 main ではなかったため中断。
            /// </summary>
            CancelDRAware,
        }

        /// <summary>
        /// 予約情報
        /// </summary>
        public class ReservationInfo
        {
            /// <summary>
            /// 予約ID
            /// </summary>
            public string ID { get; private set; }

            /// <summary>
            /// 名称
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// 予約開始日時
            /// </summary>
            public DateTime StartDateTime { get; private set; }

            /// <summary>
            /// 予約終了日時
            /// </summary>
            public DateTime EndDateTime { get; private set; }

            /// <summary>
            /// 予約情報
            /// </summary>
            /// <param name="id">予約ID</param>
            /// <param name="name">名称</param>
            /// <param name="startDateTime">予約開始日時</param>
            /// <param name="endDateTime">予約終了日時</param>
            public ReservationInfo(string id, string name, DateTime startDateTime, DateTime endDateTime)
            {
                // Set once and never changed. The start and end times come from
                // ConvertReservationTimestamp and are therefore already in the machine's local
                // time.
                this.ID = id;
                this.Name = name;
                this.StartDateTime = startDateTime;
                this.EndDateTime = endDateTime;
            }
        }

        /// <summary>
        /// 参加者情報
        /// </summary>
        public class ParticipantInfo
        {
            /// <summary>
            /// 参加者名
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// 参加者情報
            /// </summary>
            /// <param name="name">参加者名</param>
            public ParticipantInfo(string name)
            {
                this.Name = name;
            }
        }

        /// <summary>
        /// 会議室情報
        /// </summary>
        public class RoomInfo
        {
            /// <summary>
            /// 会議室名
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
            /// 参加者
            /// </summary>
            public IReadOnlyCollection<ParticipantInfo> Participants { get; private set; }

            /// <summary>
            /// 予約情報（予約情報が存在しない場合は null）
            /// </summary>
            public ReservationInfo Reservation { get; private set; }

            /// <summary>
            /// 会議室情報
            /// </summary>
            /// <param name="name">会議室名</param>
            /// <param name="maxParticipantCount">最大参加者数</param>
            /// <param name="participants">参加者</param>
            /// <param name="reservation">予約情報</param>
            public RoomInfo(string name, int maxParticipantCount, IReadOnlyCollection<ParticipantInfo> participants, ReservationInfo reservation)
            {
                this.Name = name;
                this.MaxParticipantCount = maxParticipantCount;
                // Copies the caller's collection, so later changes to it do not alter this
                // snapshot. A null collection makes the List constructor throw
                // ArgumentNullException.
                this.Participants = new List<ParticipantInfo>(participants);
                // Taken from the copy at construction, so the count always matches Participants.
                this.ParticipantCount = this.Participants.Count;
                // Null when the room status has no reservation whose meeting ID matches the
                // session's meeting.
                this.Reservation = reservation;
            }
        }

        /// <summary>
        /// 取得した会議室情報
        /// </summary>
        public ReactiveProperty<RoomInfo> LastRoomInfo { get; private set; }

        /// <summary>
        /// 最後に取得した会議室情報の更新結果
        /// </summary>
        public ReactiveProperty<UpdateRoomInfoResult> LastUpdateRoomInfoResult { get; private set; }

        /// <summary>
        /// 再ログイン結果
        /// </summary>
        private enum ReloginResult
        {
            /// <summary>
            /// 成功
            /// </summary>
            Success,
            /// <summary>
            /// PinCodeが無効
            /// </summary>
            InvalidPinCode,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationConnectError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationNameResolutionError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationTimeoutError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationGenericError,
            /// <summary>
            /// その他のエラー
            /// </summary>
            GenericError,
            /// <summary>
            /// DR-Awareの判定が規定回数の間 main ではなかったため中断。
            /// </summary>
            CancelDRAware,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pinCodeJoinFeature_">PinCode参加Feature</param>
        /// <param name="serverUrl_">サーバURL</param>
        /// <param name="sessionId_">セッションID</param>
        /// <param name="roomId_">ROOM ID</param>
        /// <param name="meetingId_">Meeting ID</param>
        /// <param name="updateInterval_">受付状況取得のタイマー処理間隔</param>
        /// <param name="persistenceManager_">設定保存</param>
        /// <param name="conferenceApplicationStarter_">会議アプリケーション起動</param>
        /// <param name="drAwareFeature_">DR-Aware判定ロジック実装オブジェクト。DR機能がサポートされない場合は null。</param>
        public PinCodeJoinSession(
            PinCodeJoinFeature pinCodeJoinFeature_,
            V5Lite.IPersistenceManager persistenceManager_,
            IConferenceApplicationStarter conferenceApplicationStarter_,
            TimeSpan updateInterval_,
            TimeSpan reloginInterval_,
            DateTime loginDateTime_,
            string pinCode_,
            string serverUrl_,
            string sessionId_,
            string roomId_,
            string meetingId_,
            DR.DRAwareFeature drAwareFeature_)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.PinCodeJoinSession()");
            this.pinCodeJoinFeature = pinCodeJoinFeature_;
            this.persistenceManager = persistenceManager_;
            this.conferenceApplicationStarter = conferenceApplicationStarter_;
            // The session is created already logged in. The URL, session ID, room ID and meeting
            // ID come from a login the caller performed, and pinCode is kept so Relogin can log in
            // again with it.
            this.ServerUrl = serverUrl_;
            this.pinCode = pinCode_;
            this.sessionId = sessionId_;
            this.roomId = roomId_;
            this.meetingId = meetingId_;
            this.updateInterval = updateInterval_;
            this.reloginInterval = reloginInterval_;
            // Seeds the relogin clock. UpdateMain relogs once DateTime.Now reaches this value plus
            // reloginInterval, so the value is compared as a local time.
            this.lastLoginDateTime = loginDateTime_;
            // Starts with an empty placeholder room: empty name, zero seats, no participants, no
            // reservation. Subscribers therefore never see null. DistinctUntilChanged uses default
            // equality, and RoomInfo does not override Equals, so every new RoomInfo assigned
            // later is published even when its contents match the previous one.
            this.LastRoomInfo = new ReactiveProperty<RoomInfo>(new RoomInfo(string.Empty, 0, new List<ParticipantInfo>(), null), ReactivePropertyMode.DistinctUntilChanged);
            // Starts as Success. With DistinctUntilChanged, a result repeated on every tick (for
            // example the same communication error) notifies subscribers only when it first
            // appears.
            this.LastUpdateRoomInfoResult = new ReactiveProperty<UpdateRoomInfoResult>(UpdateRoomInfoResult.Success, ReactivePropertyMode.DistinctUntilChanged);
            this.drAwareFeature = drAwareFeature_;
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.PinCodeJoinSession()");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~PinCodeJoinSession()
        {
            // The finalizer path passes false, so the semaphores are left alone, but Stop still
            // runs.
            Dispose(false);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Prevents the finalizer from running Stop a second time after explicit disposal.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 解放の実処理
        /// </summary>
        /// <param name="diposing">解放メソッドから呼ばれた場合は true 、ファイナライザから呼ばれた場合は false</param>
        protected virtual void Dispose(bool diposing)
        {
            // Blocks until Stop completes, which joins the update thread and, if the thread was
            // running, logs the session out. When Start never created a thread, Stop does nothing
            // beyond taking and releasing the semaphore.
            Stop().Wait();

            if (diposing)
            {
                if (this.threadSemaphore != null) this.threadSemaphore.Dispose();
                if (this.sessionSemaphore != null) this.sessionSemaphore.Dispose();
            }
        }

        /// <summary>
        /// 開始結果種別
        /// </summary>
        public enum StartResult
        {
            /// <summary>
            /// 成功
            /// </summary>
            Success,
            /// <summary>
            /// 会議終了
            /// </summary>
            ConferenceFinished,
            /// <summary>
            /// サーバ接続不能
            /// </summary>
            CommunicationConnectError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationNameResolutionError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationTimeoutError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationGenericError,
            /// <summary>
            /// その他のエラー
            /// </summary>
            GenericError,
            /// <summary>
            /// DR-Awareの判定が規定回数の間 main ではなかったため中断。
            /// </summary>
            CancelDRAware,
        }

        /// <summary>
        /// タイマー処理を開始
        /// </summary>
        public async System.Threading.Tasks.Task<StartResult> Start()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.ReloadRoomInfo()");
            // threadSemaphore makes Start, Stop, Suspend and Resume mutually exclusive. The thread
            // and its events are therefore never replaced while another of these methods is using
            // them.
            await this.threadSemaphore.WaitAsync();
            try
            {
                // A session runs at most one update thread. A second Start returns GenericError
                // and leaves the running thread untouched.
                if (this.updateThread != null)
                {
                    return StartResult.GenericError;
                }

                // The first room fetch runs on the caller's path, so its outcome is returned
                // directly. Success has no case and falls through to thread creation; every other
                // result returns without starting a thread.
                switch (await UpdateRoomInfo())
                {
                    case UpdateRoomInfoResult.ConferenceFinished:
                        return StartResult.ConferenceFinished;
                    case UpdateRoomInfoResult.CommunicationConnectError:
                        return StartResult.CommunicationConnectError;
                    case UpdateRoomInfoResult.CommunicationNameResolutionError:
                        return StartResult.CommunicationNameResolutionError;
                    case UpdateRoomInfoResult.CommunicationTimeoutError:
                        return StartResult.CommunicationTimeoutError;
                    case UpdateRoomInfoResult.CommunicationGenericError:
                        return StartResult.CommunicationGenericError;
                    case UpdateRoomInfoResult.CancelDRAware:
                        return StartResult.CancelDRAware;
                    case UpdateRoomInfoResult.GenericError:
                        return StartResult.GenericError;
                }

                // Events are created before the thread starts because UpdateMain waits on them at
                // once. updatingEvent starts unset, so the new thread sits idle until Resume sets
                // it.
                this.updatingEvent = new ManualResetEvent(false);
                this.forceUpdatingEvent = new AutoResetEvent(false);
                this.abortingEvent = new ManualResetEvent(false);
                this.updateThread = new Thread(this.UpdateMain);
                // Periodic refreshing begins only after Resume. Until then the room information is
                // whatever the fetch above produced.
                this.updateThread.Start();

                return StartResult.Success;
            }
            finally
            {
                this.threadSemaphore.Release();
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.ReloadRoomInfo()");
            }
        }

        /// <summary>
        /// タイマー処理を停止
        /// </summary>
        public async System.Threading.Tasks.Task Stop()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.Stop()");
            // Held across the join, so Suspend and Resume cannot touch the events of a thread that
            // is being torn down.
            await this.threadSemaphore.WaitAsync();
            if (this.updateThread != null)
            {
                // abortingEvent is a ManualResetEvent and stays set. The loop therefore ends at
                // whichever of its two waits the thread is in, even while suspended.
                this.abortingEvent.Set();
                // Join blocks until the current iteration finishes, including any relogin or room
                // fetch already in progress.
                this.updateThread.Join();
                this.updateThread = null;
                // Reached only when a thread existed, that is after a successful Start. Logout's
                // own failures are logged and not thrown.
                await Logout();
            }
            this.threadSemaphore.Release();
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.Stop()");
        }

        /// <summary>
        /// タイマー処理を一時停止
        /// </summary>
        public void Suspend()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.Suspend()");
            // Synchronous wait, so Suspend blocks the calling thread while Start or Stop holds the
            // semaphore.
            this.threadSemaphore.Wait();
            if (this.updateThread != null)
            {
                // Resetting updatingEvent parks the thread at its first wait. An iteration that
                // has already passed that wait still finishes, so at most one more refresh can
                // happen after Suspend.
                this.updatingEvent.Reset();
            }
            this.threadSemaphore.Release();
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.Suspend()");
        }

        /// <summary>
        /// タイマー処理を再開
        /// </summary>
        public void Resume()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.Resume()");
            this.threadSemaphore.Wait();
            if (this.updateThread != null)
            {
                // forceUpdatingEvent is set first so that, once updatingEvent releases the thread,
                // its interval wait returns at once. The room is then refreshed immediately rather
                // than after a full interval. Being an AutoResetEvent, the signal is consumed by
                // that one wait. Calling Resume while already running likewise forces one
                // immediate refresh.
                this.forceUpdatingEvent.Set();
                this.updatingEvent.Set();
            }
            this.threadSemaphore.Release();
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.Resume()");
        }

        /// <summary>
        /// 更新スレッドメイン処理
        /// </summary>
        private void UpdateMain()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.UpdateMain()");
            while (true)
            {
                // WaitAny reports the lowest index among signaled handles. abortingEvent at index
                // 0 therefore wins when both are set, and the loop ends even while running.
                int index = WaitHandle.WaitAny(new WaitHandle[] { this.abortingEvent, this.updatingEvent });
                if (index == 0)
                {
                    break;
                }

                // Returns 1 when Resume forces a refresh and WaitHandle.WaitTimeout when
                // updateInterval elapses; both fall through to a refresh. Example: with a
                // 10-second interval and no Resume, a refresh starts about every 10 seconds plus
                // the time the previous refresh took.
                int v = WaitHandle.WaitAny(new WaitHandle[] { this.abortingEvent, this.forceUpdatingEvent }, this.updateInterval);
                if (v == 0)
                {
                    break;
                }

                UpdateRoomInfoResult result;

                // Local time, compared first against the login time given to the constructor and
                // afterwards against the tick times recorded below.
                DateTime currentDateTime = System.DateTime.Now;
                // Example: with a reloginInterval of 30 minutes and the last login at 10:00, the
                // first tick at or after 10:30 relogs before fetching room information.
                if (currentDateTime >= this.lastLoginDateTime + this.reloginInterval)
                {
                    var reloginTask = this.Relogin();
                    // This dedicated thread blocks on the async work. Because a newly created
                    // Thread has no synchronization context, the awaited continuations run on pool
                    // threads and do not wait on this one.
                    reloginTask.Wait();
                    if (reloginTask.Result != ReloginResult.Success)
                    {
                        switch (reloginTask.Result)
                        {
                            case ReloginResult.InvalidPinCode:
                                // The PIN login was rejected, meaning the PIN no longer admits to
                                // the room. Subscribers see this as ConferenceFinished.
                                result = UpdateRoomInfoResult.ConferenceFinished;
                                break;
                            case ReloginResult.CommunicationConnectError:
                                result = UpdateRoomInfoResult.CommunicationConnectError;
                                break;
                            case ReloginResult.CommunicationNameResolutionError:
                                result = UpdateRoomInfoResult.CommunicationNameResolutionError;
                                break;
                            case ReloginResult.CommunicationTimeoutError:
                                result = UpdateRoomInfoResult.CommunicationTimeoutError;
                                break;
                            case ReloginResult.CommunicationGenericError:
                                result = UpdateRoomInfoResult.CommunicationGenericError;
                                break;
                            case ReloginResult.CancelDRAware:
                                result = UpdateRoomInfoResult.CancelDRAware;
                                break;
                            default:
                                result = UpdateRoomInfoResult.GenericError;
                                break;
                        }

                        // After a failed relogin the room fetch is skipped and lastLoginDateTime
                        // is left unchanged, so the next tick attempts the relogin again. If the
                        // failure occurred after sessionId was cleared, Relogin returns
                        // GenericError on each later tick.
                        this.LastUpdateRoomInfoResult.Value = result;
                        continue;
                    }
                    // Records the time this tick began, not when the relogin finished. The next
                    // relogin is due reloginInterval after this tick.
                    this.lastLoginDateTime = currentDateTime;
                }

                // Runs after any relogin, so the query uses the freshly issued session ID.
                var task = this.UpdateRoomInfo();
                task.Wait();
                this.LastUpdateRoomInfoResult.Value = task.Result;
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.UpdateMain()");
        }

        /// <summary>
        /// 再ログイン
        /// </summary>
        /// <returns>再ログイン結果</returns>
        private async System.Threading.Tasks.Task<ReloginResult> Relogin()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.Relogin()");
            // Holding sessionSemaphore keeps UpdateRoomInfo, EnterRoom and Logout from using the
            // session while it is being replaced.
            await this.sessionSemaphore.WaitAsync();
            try
            {
                // A null sessionId left by an earlier failed relogin makes every later attempt
                // stop here with GenericError.
                if (this.sessionId == null)
                {
                    return ReloginResult.GenericError;
                }
                // DR-Awareなログイン先を決定。
                if (this.drAwareFeature != null)
                {
                    try
                    {
                        // A false status and any exception from the check both yield
                        // CancelDRAware. The existing session is then left logged in and
                        // unchanged.
                        bool isMain = await this.drAwareFeature.CheckServiceStatusAsync();
                        if (!isMain)
                        {
                            return ReloginResult.CancelDRAware;
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "PinCodeJoinSession.Relogin() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, e.ToString());
                        return ReloginResult.CancelDRAware;
                    }
                }

                NetworkPreference networkPreference = new NetworkPreference(this.persistenceManager);
                networkPreference.Load();
                Portal.API.User webAPI = this.CreateUser(this.ServerUrl, networkPreference);
                // The old session is logged out before the new login. If this call throws,
                // sessionId keeps its old value and the catch below classifies the error.
                await webAPI.Logout(this.sessionId);
                // From here until the new session is stored, any failure leaves sessionId null.
                this.sessionId = null;

                Portal.API.User.LoginWithPinCodeResult result = await webAPI.LoginWithPinCode(this.pinCode);
                if (result.status != APIResult.Success)
                {
                    // Every non-success status from the PIN login is reported as InvalidPinCode.
                    return ReloginResult.InvalidPinCode;
                }

                // The PIN must still resolve to the same room and the same meeting. Otherwise the
                // result is GenericError and no session is stored.
                if (this.roomId != result.data.room_id ||
                    this.meetingId != result.data.meeting_id)
                {
                    return ReloginResult.GenericError;
                }

                // This is the only path that restores sessionId after it has been cleared above.
                this.sessionId = result.data.session;

                return ReloginResult.Success;
            }
            catch (Exception e)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "PinCodeJoinFeature.Relogin() : exception occurred");
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, e.ToString());
                // Exceptions are classified by DetermineReloginResult, which applies the same
                // nesting rules as the other two classifiers.
                return DetermineReloginResult(e);
            }
            finally
            {
                this.sessionSemaphore.Release();
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.Relogin()");
            }
        }

        /// <summary>
        /// ReloginResultの判定
        /// </summary>
        /// <param name="e">例外</param>
        /// <returns></returns>
        static private ReloginResult DetermineReloginResult(Exception e)
        {
            // Same mapping as DetermineEnterRoomResult, producing ReloginResult values.
            // InvalidPinCode never comes from an exception, only from a failed login status.
            // Example: a WebAPICommunicationException wrapping a TaskCanceledException gives
            // CommunicationTimeoutError.
            ReloginResult result = ReloginResult.GenericError;
            if (e is WebAPICommunicationException)
            {
                result = ReloginResult.CommunicationGenericError;
                if (e.InnerException is System.Net.Http.HttpRequestException)
                {
                    if (e.InnerException.InnerException is System.Net.WebException)
                    {
                        switch (((System.Net.WebException)e.InnerException.InnerException).Status)
                        {
                            case System.Net.WebExceptionStatus.ConnectFailure:
                                result = ReloginResult.CommunicationConnectError;
                                break;
                            case System.Net.WebExceptionStatus.NameResolutionFailure:
                            case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:
                                result = ReloginResult.CommunicationNameResolutionError;
                                break;
                            case System.Net.WebExceptionStatus.Timeout:
                                result = ReloginResult.CommunicationTimeoutError;
                                break;
                        }
                    }
                }
                else if (e.InnerException is System.Threading.Tasks.TaskCanceledException)
                {
                    result = ReloginResult.CommunicationTimeoutError;
                }
            }
            else if (e is WebAPIResponseParseException)
            {
                result = ReloginResult.GenericError;
            }
            else
            {
                result = ReloginResult.GenericError;
            }

            return result;
        }

        #region 内部メソッド

        /// <summary>
        /// 予約開始・終了日時（epochの秒）を日時に変換する。
        /// </summary>
        /// <param name="timestamp">epochの秒。</param>
        /// <returns>日時。</returns>
        /// <remarks>
        /// 4.8 ミラーです。
        /// 基準日時 = 1970年1月1日
        /// TimeSpan の値 = sec 秒
        /// 参照先 = epoch（UTC） + sec（UTC） = 現在日時（UTC）
        /// 上記から得た現在日時（UTC）を、現在の OS のタイムゾーンから見た現在の日時に変換している。
        /// </remarks>
        private DateTime ConvertReservationTimestamp(long timestamp)
        {
            // 日時を求める
            var baseUtcTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Seconds counted from 1970-01-01 UTC; a negative value gives a time before 1970. A
            // value too large for TimeSpan or for DateTime throws, and UpdateRoomInfo's catch
            // turns that into GenericError.
            var dt = TimeSpan.FromSeconds(timestamp);
            // ConvertTimeFromUtc requires a UTC-kind input, which baseUtcTime provides. The
            // conversion follows the machine's current zone rules, including daylight saving.
            var dividedDateTime = TimeZoneInfo.ConvertTimeFromUtc(baseUtcTime + dt, TimeZoneInfo.Local);

            // The result is the server timestamp converted to the machine's local zone. For
            // example, timestamp 3600 is 01:00 UTC on 1 January 1970; on a machine set to UTC the
            // method returns 01:00, and on a machine set to UTC+2 it returns 03:00.
            return dividedDateTime;
        }

        /// <summary>
        /// 会議室情報更新結果種別
        /// </summary>
        public enum UpdateRoomInfoResult
        {
            /// <summary>
            /// 成功
            /// </summary>
            Success,
            /// <summary>
            /// Alias with the same value as Success.
            /// </summary>
            Succeeded = Success,
            /// <summary>
            /// 会議終了
            /// </summary>
            ConferenceFinished,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationConnectError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationNameResolutionError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationTimeoutError,
            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationGenericError,
            /// <summary>
            /// その他のエラー
            /// </summary>
            GenericError,
            /// <summary>
            /// DR-Awareの判定が規定回数の間 main ではなかったため中断。
            /// </summary>
            CancelDRAware,
        }

        /// <summary>
        /// 会議室情報更新
        /// </summary>
        /// <returns>会議室情報更新結果</returns>
        private async System.Threading.Tasks.Task<UpdateRoomInfoResult> UpdateRoomInfo()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.ReloadRoomInfo()");
            // Held for the whole query so a relogin cannot swap sessionId partway through.
            // UpdateMain's relogin and fetch therefore run strictly one after the other.
            await this.sessionSemaphore.WaitAsync();
            try
            {
                // No server call is made when there is no valid session.
                if (this.sessionId == null)
                {
                    return UpdateRoomInfoResult.GenericError;
                }
                // DR-Awareなログイン先を決定。
                if (this.drAwareFeature != null)
                {
                    try
                    {
                        // A false status and any exception from the check both yield CancelDRAware
                        // before any room request is sent.
                        bool isMain = await this.drAwareFeature.CheckServiceStatusAsync();
                        if (!isMain)
                        {
                            return UpdateRoomInfoResult.CancelDRAware;
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "PinCodeJoinSession.ReloadRoomInfo() CheckServiceStatusAsync failed");
                        Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, e.ToString());
                        return UpdateRoomInfoResult.CancelDRAware;
                    }
                }

                NetworkPreference networkPreference = new NetworkPreference(this.persistenceManager);
                networkPreference.Load();
                // One client instance serves both the detail request and the status request below.
                Portal.API.User webAPI = this.CreateUser(this.ServerUrl, networkPreference);

                // First request: the room's details, which give its name and seat limit.
                var roomDetailData = await webAPI.GetRoomDetail(this.sessionId, this.roomId);
                if (roomDetailData.status != APIResult.Success)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "PinCodeJoinFeature.ReloadRoomInfo() : GetRoomDetail() failed");
                    return UpdateRoomInfoResult.GenericError;
                }
                // Stored in fields before the status request. If that request then fails, the
                // fields hold the new values but LastRoomInfo does not.
                this.roomName = roomDetailData.data.room_info.room_name;
                // max_seat arrives as text. A value that does not parse as an int yields 0 seats.
                if (!int.TryParse(roomDetailData.data.room_info.max_seat, out this.maxParticipants))
                {
                    this.maxParticipants = 0;
                }

                // Second request: the live status of this one room.
                var result = await webAPI.GetRoomStatus(this.sessionId, new string[] { this.roomId });
                if (result.status != APIResult.Success)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "PinCodeJoinFeature.ReloadRoomInfo() : GetRoomStatus() failed");
                    return UpdateRoomInfoResult.GenericError;
                }
                // An empty status list is treated as an error. Since only one room ID was
                // requested, only the first entry is read.
                if (result.data.room_status.Count == 0)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "PinCodeJoinFeature.ReloadRoomInfo() : no room status");
                    return UpdateRoomInfoResult.GenericError;
                }

                Portal.API.User.GetRoomStatusResult.GetRoomStatusResultRoomStatus status = result.data.room_status[0];
                // The room now reports a different meeting from the one this session joined, so
                // the conference is treated as finished and LastRoomInfo keeps its previous value.
                if (this.meetingId != status.meeting_id)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "PinCodeJoinFeature.ReloadRoomInfo() : conference finished");
                    return UpdateRoomInfoResult.ConferenceFinished;
                }

                // Participants are copied in server order, keeping only their names.
                var participants = new List<ParticipantInfo>();
                foreach (var p in status.participants.participant)
                {
                    participants.Add(new ParticipantInfo(p.participant_name));
                }

                ReservationInfo reservationInfo = null;
                // Only the first reservation whose meeting ID matches is used. With no match,
                // Reservation stays null.
                foreach (var res in status.reservations.reservation)
                {
                    if (res.meeting_id == this.meetingId)
                    {
                        // Both server dates are epoch seconds, converted here to local time.
                        DateTime start = this.ConvertReservationTimestamp(res.reservation_start_date);
                        DateTime end = this.ConvertReservationTimestamp(res.reservation_end_date);

                        // reservation_session becomes the ReservationInfo ID.
                        reservationInfo = new ReservationInfo(res.reservation_session, res.reservation_name, start, end);
                        break;
                    }
                }

                // Published only after both requests succeed. A failed refresh leaves the last
                // good snapshot visible, and only LastUpdateRoomInfoResult changes.
                this.LastRoomInfo.Value = new RoomInfo(roomName, maxParticipants, participants, reservationInfo);

                return UpdateRoomInfoResult.Success;
            }
            catch (Exception e)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "PinCodeJoinFeature.ReloadRoomInfo() : exception occurred");
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, e.ToString());
                // DetermineReloadRoomInfoResult maps the exception; failures of the DR check never
                // reach this point.
                return DetermineReloadRoomInfoResult(e);
            }
            finally
            {
                this.sessionSemaphore.Release();
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.ReloadRoomInfo()");
            }
        }

        /// <summary>
        /// ReloadRoomInfoResultの判定
        /// </summary>
        /// <param name="e">例外</param>
        /// <returns></returns>
        static private UpdateRoomInfoResult DetermineReloadRoomInfoResult(Exception e)
        {
            // Same nesting rules again, producing UpdateRoomInfoResult values. ConferenceFinished
            // never comes from an exception. Example: a WebException with ConnectFailure, wrapped
            // as described, gives CommunicationConnectError.
            UpdateRoomInfoResult result = UpdateRoomInfoResult.GenericError;
            if (e is WebAPICommunicationException)
            {
                result = UpdateRoomInfoResult.CommunicationGenericError;
                if (e.InnerException is System.Net.Http.HttpRequestException)
                {
                    if (e.InnerException.InnerException is System.Net.WebException)
                    {
                        switch (((System.Net.WebException)e.InnerException.InnerException).Status)
                        {
                            case System.Net.WebExceptionStatus.ConnectFailure:
                                result = UpdateRoomInfoResult.CommunicationConnectError;
                                break;
                            case System.Net.WebExceptionStatus.NameResolutionFailure:
                            case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:
                                result = UpdateRoomInfoResult.CommunicationNameResolutionError;
                                break;
                            case System.Net.WebExceptionStatus.Timeout:
                                result = UpdateRoomInfoResult.CommunicationTimeoutError;
                                break;
                        }
                    }
                }
                else if (e.InnerException is System.Threading.Tasks.TaskCanceledException)
                {
                    result = UpdateRoomInfoResult.CommunicationTimeoutError;
                }
            }
            else if (e is WebAPIResponseParseException)
            {
                result = UpdateRoomInfoResult.GenericError;
            }
            else
            {
                result = UpdateRoomInfoResult.GenericError;
            }

            return result;
        }

        /// <summary>
        /// ログアウト
        /// </summary>
        private async System.Threading.Tasks.Task Logout()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] PinCodeJoinSession.Logout()");
            // Serialized with the other session users, so it cannot log out a session that Relogin
            // is in the middle of replacing.
            await this.sessionSemaphore.WaitAsync();
            try
            {
                // No request is made when there is no session to end.
                if (this.sessionId == null)
                {
                    return;
                }
                NetworkPreference networkPreference = new NetworkPreference(this.persistenceManager);
                networkPreference.Load();
                // No DR check is made here, and sessionId keeps its value after the logout.
                await this.CreateUser(this.ServerUrl, networkPreference).Logout(this.sessionId);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so Stop and Dispose complete even when the
                // server cannot be reached.
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "PinCodeJoinFeature.Logout() : exception occurred");
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, e.ToString());
            }
            finally
            {
                this.sessionSemaphore.Release();
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] PinCodeJoinSession.Logout()");
            }
        }
        #endregion
    }
}
