/*
 * Wraps a conference library's event sources for a WPF client and re-publishes each raw
 * notification so that subscribers receive it on the UI dispatcher. It also derives reactive state
 * from those notifications. Join and reconnect notifications feed conference info, connection
 * parameters, status, the participant list and the in-conference flag. Leave notifications are
 * split by reason into normal, rejected and abnormal streams, and session-link data yields role,
 * anonymity and whiteboard properties. The constructor builds every stream, so the object is
 * usable as soon as it exists; BeginSession and JoinConference only forward requests to the
 * library, whose later notifications drive all the derived state.
 */
using System;
using V5Lite.Models;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using libv5liteWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using vrms5cli;
using Vrms5;

namespace V5LiteHelper.Models
{
    /// <summary>
    /// Most public streams here are ObserveOn wrappers with no sharing, so each subscriber gets its
    /// own subscription to the underlying RXSource stream. The ReactiveProperty members instead
    /// subscribe once, when built, and cache the latest value.
    /// </summary>
    public class ConferenceFeature : IDisposable
    {
        // 参加者情報。会議情報の参加者と異なり、参加時刻が無いパターンがある。
        public class Participant
        {
            // 表示名
            public string DisplayName { get; private set; }
            // ID
            public string ID { get; private set; }
            // 権限
            public IFeatureFlags Permissions { get; private set; }
            // ロール
            public VM5UserRole_tag Role { get; private set; }
            // 状態情報
            public V5ParticipantStatusCli Status { get; private set; }
            // コンストラクター
            public Participant(V5ParticipantCli participantCli)
            {
                // Takes the five fields from the library object once, at construction. Afterwards
                // this snapshot changes only through the mute update in the outer constructor,
                // which writes into Status.
                this.DisplayName = participantCli.displayName;
                this.ID = participantCli.id;
                this.Permissions = participantCli.permissions;
                this.Role = participantCli.role;
                this.Status = participantCli.status;
            }

            /// <summary>
            /// ToString
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Used for logging and debugging. Permissions and Status print through their own
                // ToString, so their part of the text depends on those types.
                return string.Format("ID:{0}, DisplayName:{1}, Role:{2}, Status:{3}, Permissions:{4}", this.ID, this.DisplayName,
                    this.Role, this.Status, this.Permissions);
            }
        }

        #region  イベント通知

        public IObservable<SessionLinkedArgs> SessionLinked { get; private set; }

        public IObservable<string>  VersionUnmatched { get; private set; }

        public IObservable<V5ErrorInfoCli> BeginSessionFailed { get; private set; }
        public IObservable<V5ParticipantCli> ParticipantJoined { get; private set; }
        public IObservable<V5ParticipantCli> ParticipantLeft { get; private set; }
        public IObservable<ReceiveJoinConferenceRequestArgs> ReceiveJoinConferenceRequest { get; private set; }
        public IObservable<V5ErrorInfoCli> JoinConferenceFailed { get; private set; }
        public IObservable<V5ConferenceInfoCli> JoinedConference { get; private set; }
        public IObservable<V5ErrorInfoCli> LeavedConference { get; private set; }
        public ReactiveProperty<V5ConferenceInfoCli> ConferenceInfo { get; private set; }
        public ReadOnlyReactiveProperty<V5ParticipantCli> SelfParticipant { get; private set; }
        public ReactiveProperty<bool> IsGuest { get; private set; }

        public IObservable<V5ParticipantCli[]> ParticipantListUpdated { get; private set; }
        public ReactiveProperty<ObservableCollection<Participant>> Participants { get; private set; }
        public ReactiveProperty<ILibV5Lite.ConnectionParam> ConnectionParam { get; private set; }
        public ReactiveProperty<string> ConferenceId { get; private set; }
        public ReactiveProperty<string> MassimageServerAddress { get; private set; }


        public IObservable<V5ConferenceInfoCli> ReconnectConference { get; private set; }
        public IObservable<V5ErrorInfoCli> LeftNormally { get; private set; }
        public IObservable<RejectedArgs> Rejected { get; private set; }
        public ReactiveProperty<V5ParticipantCli> Rejecter { get; private set; }
        public IObservable<V5ErrorInfoCli> LeftAbnormally { get; private set; }
        public IObservable<V5ParticipantCli> ParticipantStatusUpdated { get; private set; }

        // 会議ステータスリスト   
        public IObservable<V5ConferenceStatusCli> ConferenceStatusUpdated { get; private set; }
        // 会議ステータス
        public ReadOnlyReactiveProperty<V5ConferenceStatusCli> Status { get; private set; }

        public IObservable<string> ConferenceNameChangeFailed { get; private set; }
        // リモート接続ソース追加通知
        public IObservable<V5RomoteSourceChangedCli> RemoteSourceAdded { get; private set; }
        // リモート接続ソース削除通知
        public IObservable<V5RomoteSourceChangedCli> RemoteSourceRemoved { get; private set; }
        // ユーザーが選択した機器の台数
        public IObservable<int> SelectedParticipantsUpdated { get; private set; }
        // 非同期エラー通知
        public IObservable<V5ErrorInfoCli> AsyncError { get; private set; }
        // 本招待用のメールが送信されたことを通知する
        public IObservable<InviteMailIsSentArgs> InviteMailIsSent { get; private set; }
        // 録画・ライブ放送停止前に確認ダイアログを表示する
        public IObservable<IntPtr> FloatingWindow { get; private set; }
        // 会議経過時間表示開始
        public IObservable<Unit> PastTimeStart { get; private set; }
        // 会議経過時間表示停止 
        public IObservable<Unit> PastTimeStop { get; private set; }
        // 会議統計情報
        public IObservable<V5ConferenceStatisticsInfoCli> ConferenceStatisticsNotice { get; private set; }
        // 会議システムメンテナンス中のため会議に参加できない
        public IObservable<NowMaintenanceArgs> NowMaintenance { get; private set; }
        // 会議終了時間超過後の継続に使用する通知
        public IObservable<int> ConferenceEndTimeOverNotice { get; private set; }

        /// <summary>
        /// 異常な状態を通知する。
        /// 発生後はライブラリ内のスレッドを含めて何も処理されないので、
        /// ただちにリソースを開放する等の処理をしなければならない。
        /// </summary>
        public IObservable<V5ErrorInfoCli> LibFatalError { get; private set; }

        //　レガシー機器へのコールアウト結果
        public IObservable<CalloutLegacyDeviceResultArgs> CalloutLegacyDeviceResult { get; private set; }
        
        // 拠点のCPU使用率通知
        public IObservable<Vrms5.V5AppCPUWarningCli> CPUUsageWarningInfo { get; private set; }

        // 参加人数上限通知
        public IObservable<Vrms5.V5AppParticipantLimitCli> ParticipantLimitInfo { get; private set; }

        // 配信品質低下通知
        public IObservable<Vrms5.V5AppStreamAlarmCli> StreamAlarmInfo { get; private set; }

        // ダイアルアウト参加処理失敗通知
        public IObservable<string> DialoutFailed { get; private set; }

        // ビデオアドレス一覧更新通知
        public IObservable<V5VideoAddressCli[]> VideoAddressListUpdate { get; private set; }

        // 参加者承認の通知
        public IObservable<Vrms5.VM5ConfirmJoinParticipantCli> ConfirmJoinParticipant { get; private set; }

        // 参加者案内のキャンセル通知
        public IObservable<Vrms5.VM5CancelJoinParticipantCli> CancelJoinParticipant { get; private set; }

        // 国名リスト更新完了通知
        public IObservable<CountryCodesListUpdateArgs> CountryCodesListUpdate { get; private set; }

        // 参加者に対する案内に対する応答結果
        public IObservable<Vrms5.VM5ResultJoinParticipantCli> ResultJoinParticipant { get; private set; }

        /// <summary>
        /// 会議に参加していない場合のロビー参加成功通知
        /// </summary>
        public IObservable<Unit> JoinToLobbySuccess { get; private set; }

        #endregion イベント通知

        #region プロパティ

        // ユーザー情報デシリアライズ済み
        // 受付利用時の応対者
        public ReadOnlyReactiveProperty<bool> IsContactCenterMode { get; private set; }
        // 匿名情報（ラベル）
        public ReadOnlyReactiveProperty<string> AnonymouseLabel { get; private set; }
        // 匿名情報（キー）
        public ReadOnlyReactiveProperty<string> AnonymouseKey { get; private set; }
        // 受付利用時のお客様
        public ReadOnlyReactiveProperty<bool> IsCustomer { get; private set; }

        // アプリケーションバリュー情報デシリアライズ済み
        // ホワイトボードの画像ファイル拡張子
        public IReadOnlyReactiveProperty<string[]> WhiteboardFilenameExtension { get; private set; }

        #endregion プロパティ

        /// <summary>
        /// Holds the subscriptions and properties chained with AddTo. Disposing it ends only those
        /// members; anything built without AddTo is not reached by it.
        /// </summary>
        private CompositeDisposable Disposable = new CompositeDisposable();
        /// <summary>
        /// Supplies the library for direct calls (IsGuest, GetConnectionParam, JoinConference,
        /// BeginSession) and the persistence manager that provides the device UUID.
        /// </summary>
        private IRXLibVM5 RXLibVM5 { get; set; }
        /// <summary>
        /// Supplies every raw notification stream that the constructor turns into dispatcher-bound
        /// streams and derived properties.
        /// </summary>
        private IConferenceRXSource RXSource { get; set; }

        // URL
        public ReactiveProperty<string> PortalURL { get; private set; }
        // トークン
        public ReactiveProperty<string> Token { get; private set; }
        // AppVersion
        public ReactiveProperty<string> AppVersion { get; private set; }

        // 会議に参加しているか
        public ReactiveProperty<bool> IsInConference { get; private set; }

        // コンストラクター
        public ConferenceFeature(IRXLibVM5 rxLibVM5, IConferenceRXSource rxSource, Dispatcher uiDispatcher)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[In] ConferenceFeature");
            this.RXLibVM5 = rxLibVM5;
            this.RXSource = rxSource;

            // This subscription only logs. The role it reads from x.UserData.Value is the same
            // data the role and anonymity properties below are built from.
            this.SessionLinked = this.RXSource.SessionLinked.ObserveOn(uiDispatcher);
            this.SessionLinked.Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ConferenceFeature SessionLinked role : {0}", x.UserData.Value.role);
            });
            this.VersionUnmatched = this.RXSource.VersionUnmatched.ObserveOn(uiDispatcher);
            this.BeginSessionFailed = this.RXSource.BeginSessionFailed.ObserveOn(uiDispatcher);
            this.ParticipantJoined = this.RXSource.ParticipantJoined.ObserveOn(uiDispatcher);
            this.ParticipantLeft = this.RXSource.ParticipantLeaved.ObserveOn(uiDispatcher);
            this.ReceiveJoinConferenceRequest = this.RXSource.ReceiveJoinConferenceRequest.ObserveOn(uiDispatcher);
            this.JoinConferenceFailed = this.RXSource.JoinConferenceFailed.ObserveOn(uiDispatcher);
            this.JoinedConference = this.RXSource.JoinedConference.ObserveOn(uiDispatcher);
            this.LeavedConference = this.RXSource.LeavedConference.ObserveOn(uiDispatcher);

            // Starts false and is recomputed from the library on every join notification; a
            // reconnect does not refresh it. DistinctUntilChanged suppresses a repeat notification
            // when the value is unchanged.
            this.IsGuest = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged).AddTo(this.Disposable);
            this.JoinedConference.Subscribe(x =>
            {
                // ゲストかの状態は接続中に変わる場合がある
                this.IsGuest.Value = this.RXLibVM5.V5Library.IsGuest();
            });

            // Each join triggers a fresh GetConnectionParam call, and the Do logs the token
            // masked. No initial value is given, so the property starts as null, which is why the
            // three projections below filter out null. With DistinctUntilChanged, a parameter
            // object equal to the previous one is not re-published.
            this.ConnectionParam = this.JoinedConference
                .Select(_ => this.RXLibVM5.V5Library.GetConnectionParam())
                .Do(param => Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "ConferenceFeature Token : {0}", MaskSecret(param.Token)))
                .ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged)
                .AddTo(this.Disposable);

            // ConferenceId, MassimageServerAddress and Token are projections of the same parameter
            // object. Each starts as string.Empty and keeps its last value after leaving, because
            // nothing in this class resets them.
            this.ConferenceId = this.ConnectionParam
                .Where(param => param != null)
                .Select(param => param.ConferenceID)
                .ToReactiveProperty(string.Empty, ReactivePropertyMode.DistinctUntilChanged)
                .AddTo(this.Disposable);

            this.MassimageServerAddress = this.ConnectionParam
                .Where(param => param != null)
                .Select(param => param.MassimageServerAddress)
                .ToReactiveProperty(string.Empty, ReactivePropertyMode.DistinctUntilChanged)
                .AddTo(this.Disposable);

            this.Token = this.ConnectionParam
                .Where(param => param != null)
                .Select(param => param.Token)
                .ToReactiveProperty(string.Empty, ReactivePropertyMode.DistinctUntilChanged)
                .AddTo(this.Disposable);

            // Reconnect notifications update ConferenceInfo and Status the same way joins do, and
            // they also set IsInConference. They do not refresh IsGuest, ConnectionParam or the
            // participant list.
            this.ReconnectConference = this.RXSource.ReconnectConference.ObserveOn(uiDispatcher);
            // 会議情報
            this.ConferenceInfo = this.JoinedConference
                .Merge(this.ReconnectConference)
                .ToReactiveProperty(new V5ConferenceInfoCli(), mode: ReactivePropertyMode.DistinctUntilChanged);
            // 自身の参加者情報を抜き出し
            this.SelfParticipant = this.ConferenceInfo.Where(a => a != null).Select(a => a.selfParticipant)
                .ToReadOnlyReactiveProperty(null, mode: ReactivePropertyMode.DistinctUntilChanged).AddTo(this.Disposable);
            //  次の2条件で参加者情報を取得する必要がある
            //  トークショー招待プレゼンターのページ遷移時、会議IDチェック成功時に今存在している参加者情報
            //      PresenterInviteページ遷移時にParticipantListUpdatedが通知されていない
            //      → 既に発生済みのParticipantListUpdatedが取得できない
            //      VM5LibraryのConferenceIDCheckし、成功した時点で発火するSelectConferenceSucceededも同時は不可
            //  PresenterInviteページ遷移完了後、ParticipantListUpdatedが通知
            //      → ReadOnlyReactiveProperty<Participant[]>は通知が起こらない
            //      → ReactiveProperty<Participant[]>は初期値が無いので最初のViewの表示が起こらない
            this.ParticipantListUpdated = this.RXSource.ParticipantListUpdated.ObserveOn(uiDispatcher);
            //  通知初期値として会議情報の参加者情報から取得し後続にParticipantListUpdated情報を流すことにより対応する
            //  ObservableなのでSubscribeしないと接続してこない（View側から操作不要）
            this.Participants = this.ParticipantListUpdated
                .Merge(this.JoinedConference.Select(a => a.participants))
                .Where(x => x.Length >= 0)
                .Select(x => {
                    // Participantのコレクション
                    var participantCollections = new ObservableCollection<Participant>();
                    // Every notification, whether a full list update or the participant array
                    // carried by a join, builds a brand-new collection in the same order. For
                    // example, an array of three participants yields a new three-item collection
                    // that replaces the old one. An empty array yields an empty collection, since
                    // the filter above passes any length. Views therefore see list changes by
                    // observing Participants itself, because the collection is replaced rather
                    // than mutated.
                    for (int i = 0; i < x.Length; ++i)
                    {
                        // Each element is wrapped in its own Participant snapshot. No
                        // de-duplication by ID is done, so repeated entries stay repeated.
                        participantCollections.Add(new Participant(x[i]));
                    }
                    // The property's initial value is an empty collection, so a view bound before
                    // any list arrives sees no participants rather than null.
                    return participantCollections; })
                .ToReactiveProperty(new ObservableCollection<Participant>());

            // 物理的に接続が切れたのか？ (通信障害や認証NGなどはここから通知される)
            this.LeftNormally = this.RXSource.LeavedConference.Where(a => IsNormalyLeave(a.reason)).ObserveOn(uiDispatcher);
            // Leave reasons are split three ways: quitting the conference or a waiting-webinar
            // timeout counts as normal, participant-rejected goes to Rejected, and every other
            // reason lands here. Each leave therefore appears in exactly one of the three streams,
            // besides LeavedConference, which carries all of them. These filters run on the raw
            // source before the switch to the UI dispatcher.
            this.LeftAbnormally = this.RXSource.LeavedConference.Where(a => IsNormalyLeave(a.reason) == false && IsRejected(a.reason) == false).ObserveOn(uiDispatcher);
            // Keeps the last rejecter reported, starting at null. It is never cleared here, so a
            // later rejection with no new rejecter notice reuses the previous value.
            this.Rejecter = this.RXSource.RejecterReceived.ToReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged).AddTo(this.Disposable);
            // The rejecter is read when the leave notification arrives, before the hop to the UI
            // thread. A RejecterReceived notice must therefore come first for RejectedArgs to name
            // the right rejecter; otherwise it carries null or an older value. Each subscriber to
            // Rejected runs this filter and this read separately.
            this.Rejected = this.RXSource.LeavedConference.Where(a => IsRejected(a.reason)).Select(errInfo => new RejectedArgs(this.Rejecter.Value, errInfo)).ObserveOn(uiDispatcher);

            // 参加者ステータス更新
            this.ParticipantStatusUpdated = this.RXSource.ParticipantStatusUpdated.ObserveOn(uiDispatcher);
            // Looks up the participant by ID in the current collection and overwrites only the
            // camera and microphone mute flags in its existing Status object, stopping at the
            // first match. Other status fields are left as they were, and an unknown ID changes
            // nothing. Because the collection is not replaced, Participants raises no notification
            // for this change.
            this.ParticipantStatusUpdated.Subscribe(x =>
            {
                foreach(var xxx in this.Participants.Value)
                {
                    if(xxx.ID == x.id)
                    {
                        xxx.Status.cameraMuted = x.status.cameraMuted;
                        xxx.Status.microphoneMuted = x.status.microphoneMuted;
                        break;
                    }
                }
            });

            // 会議ステータス更新
            this.ConferenceStatusUpdated = this.RXSource.ConferenceStatusUpdated.ObserveOn(uiDispatcher);
            // 会議に参加したタイミング、ReconnectConferenceが通知された時だけ取得できる会議ステータスを監視
            // ConferenceStatusUpdatedを監視することで取得できる
            this.Status = this.JoinedConference.Select(a => a.conferenceStatus)
                .Merge(this.ReconnectConference.Select(a => a.conferenceStatus))
                .Merge(this.ConferenceStatusUpdated)
                .ToReadOnlyReactiveProperty(null, mode: ReactivePropertyMode.DistinctUntilChanged);

            // From here to VideoAddressListUpdate, each notification passes through unchanged
            // except that it is delivered on the UI dispatcher.
            this.ConferenceNameChangeFailed = this.RXSource.ConferenceNameChangeFailed.ObserveOn(uiDispatcher);
            this.RemoteSourceAdded = this.RXSource.RemoteSourceAdded.ObserveOn(uiDispatcher);
            this.RemoteSourceRemoved = this.RXSource.RemoteSourceRemoved.ObserveOn(uiDispatcher);
            this.SelectedParticipantsUpdated = this.RXSource.SelectedParticipantsUpdated.ObserveOn(uiDispatcher);
            this.AsyncError = this.RXSource.AsyncError.ObserveOn(uiDispatcher);
            this.InviteMailIsSent = this.RXSource.InviteMailIsSent.ObserveOn(uiDispatcher);
            this.FloatingWindow = this.RXSource.FloatingWindow.ObserveOn(uiDispatcher);
            this.PastTimeStart = this.RXSource.PastTimeStart.ObserveOn(uiDispatcher);
            this.PastTimeStop = this.RXSource.PastTimeStop.ObserveOn(uiDispatcher);
            this.ConferenceStatisticsNotice = this.RXSource.ConferenceStatisticsNotice.ObserveOn(uiDispatcher);
            this.NowMaintenance = this.RXSource.NowMaintenance.ObserveOn(uiDispatcher);
            this.ConferenceEndTimeOverNotice = this.RXSource.ConferenceEndTimeOverNotice.ObserveOn(uiDispatcher);
            // Like the others, this is delivered on the UI dispatcher, so subscribers see it only
            // once the dispatcher runs the queued notification.
            this.LibFatalError = this.RXSource.LibFatalError.ObserveOn(uiDispatcher);
            this.CalloutLegacyDeviceResult = this.RXSource.CalloutLegacyDeviceResult.ObserveOn(uiDispatcher);
            this.CPUUsageWarningInfo = this.RXSource.CPUUsageWarningInfo.ObserveOn(uiDispatcher);
            this.ParticipantLimitInfo = this.RXSource.ParticipantLimitInfo.ObserveOn(uiDispatcher);
            this.StreamAlarmInfo = this.RXSource.StreamAlarmInfo.ObserveOn(uiDispatcher);
            this.DialoutFailed = this.RXSource.DialoutFailed.ObserveOn(uiDispatcher);
            this.VideoAddressListUpdate = this.RXSource.VideoAddressListUpdate.ObserveOn(uiDispatcher);
            // The Do runs on the source's thread before the UI hop and logs the token masked.
            // Because the stream is not shared, it runs once per subscriber.
            this.ConfirmJoinParticipant = this.RXSource.ConfirmJoinParticipant
                .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ConferenceFeature ConfirmJoinParticipant displayName : {0}, token : {1}",
                    x.displayName, MaskSecret(x.token)))
                .ObserveOn(uiDispatcher);
            this.CancelJoinParticipant = this.RXSource.CancelJoinParticipant
                .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ConferenceFeature CancelJoinParticipant displayName : {0}, result : {1}, token : {2}",
                    x.displayName, x.result, MaskSecret(x.token)))
                .ObserveOn(uiDispatcher);
            this.ResultJoinParticipant = this.RXSource.ResultJoinParticipant.ObserveOn(uiDispatcher);
            this.JoinToLobbySuccess = this.RXSource.JoinToLobbySuccess.ObserveOn(uiDispatcher);
            // The four user-data properties and WhiteboardFilenameExtension hold their type's
            // default (false or null) until the first SessionLinked, then follow each new session
            // link. They are built from the dispatcher-bound SessionLinked, so their values change
            // on the UI thread.
            this.IsContactCenterMode = this.SessionLinked
                .Select(x=> x.UserData.Value.role == vrms5cli.VM5UserRole_tag.VM5UserRoleContactPerson)
                .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ConferenceFeature IsContactCenterMode x : {0}", x))
                .ToReadOnlyReactiveProperty();
            // The label and key come from the same user-data record, so they change together on
            // each session link; DisplayNameConverter uses them as a pair.
            this.AnonymouseLabel = this.SessionLinked
                .Select(x => x.UserData.Value.anonymousLabel.label)
                .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ConferenceFeature AnonymouseLabel x : [{0}]", x))
                .ToReadOnlyReactiveProperty();
            this.AnonymouseKey = this.SessionLinked
                .Select(x => x.UserData.Value.anonymousLabel.key)
                .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ConferenceFeature AnonymouseKey x : [{0}]", x))
                .ToReadOnlyReactiveProperty();
            // IsCustomer and IsContactCenterMode test for different roles, so at most one of them
            // is true for a given session link.
            this.IsCustomer = this.SessionLinked
                .Select(x => x.UserData.Value.role == vrms5cli.VM5UserRole_tag.VM5UserRoleCustomer)
                .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ConferenceFeature IsCustomer x : {0}", x))
                .ToReadOnlyReactiveProperty();
            // Taken from the application data rather than the user data, and refreshed on every
            // session link.
            this.WhiteboardFilenameExtension = this.SessionLinked
                .Select(x => x.AppData.Value.enableWhiteboardExtensions)
                .Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ConferenceFeature WhiteboardFilenameExtension x : {0}", x))
                .ToReadOnlyReactiveProperty();

            this.CountryCodesListUpdate = this.RXSource.CountryCodesListUpdate.ObserveOn(uiDispatcher);

            // PortalURL and AppVersion start empty and change only through BeginSession.
            this.PortalURL = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged);
            this.AppVersion = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged);

            // Set true after a join or reconnect, and false after any leave or failed join, by the
            // subscriptions that follow.
            this.IsInConference = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);

            // These subscriptions attach to the dispatcher-bound streams, so the flag changes on
            // the UI thread. A leave for any reason, normal or not, clears it.
            this.JoinedConference.Subscribe(_ => { this.IsInConference.Value = true; }).AddTo(this.Disposable);
            this.ReconnectConference.Subscribe(_ => { this.IsInConference.Value = true; }).AddTo(this.Disposable);
            this.LeavedConference.Subscribe(_ => { this.IsInConference.Value = false; }).AddTo(this.Disposable);
            this.JoinConferenceFailed.Subscribe(_ => { this.IsInConference.Value = false; }).AddTo(this.Disposable);

            // Logs a fixed marker line on each successful join, independently of the other join
            // subscriptions.
            this.JoinedConference.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[SmokeTest] Succeeded to enter the room");
            }).AddTo(this.Disposable);

            Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[Out] ConferenceFeature");
        }

        /// <summary>
        /// The finalizer passes false, which does no work, so the subscriptions end only when
        /// Dispose is called explicitly.
        /// </summary>
        ~ConferenceFeature()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Only the disposing path releases the CompositeDisposable. Calling Dispose twice is
        /// harmless, because a CompositeDisposable ignores repeat disposal.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }

        #region Privateメソッド

        /// <summary>
        /// Returns true for exactly two reasons: the conference was quit, or the waiting webinar
        /// timed out. LeftNormally uses it directly and LeftAbnormally uses it negated.
        /// </summary>
        private bool IsNormalyLeave(V5ErrorReason_tag reason)
        {
            var normaly = reason == vrms5cli.V5ErrorReason_tag.VM5ErrorReasonConferenceQuitted;
            normaly = normaly || reason == vrms5cli.V5ErrorReason_tag.VM5ErrorReasonWaitingWebinarTimeup;
            return normaly;
        }

        /// <summary>
        /// Tests a single reason. It routes those leaves to Rejected and also keeps them out of
        /// LeftAbnormally.
        /// </summary>
        private bool IsRejected(V5ErrorReason_tag reason)
        {
            return reason == vrms5cli.V5ErrorReason_tag.VM5ErrorReasonParticipantRejected;
        }

        // ログ出力用に秘匿情報を伏せる
        private static string MaskSecret(string secret)
        {
            // Null and empty strings come back unchanged, so logs still show a missing value.
            // Anything else becomes "***", which also hides its length.
            return string.IsNullOrEmpty(secret) ? secret : "***";
        }

        #endregion Privateメソッド

        #region Publicメソッド

        /// <summary>
        /// Maps the anonymous key to its display label. For example, with key K and label L,
        /// passing K returns L, while any other name is returned unchanged. Before any session
        /// link, both key and label are null, so a null name returns null.
        /// </summary>
        public string DisplayNameConverter( string displayname )
        {
            if ( displayname == AnonymouseKey.Value )
            {
                return AnonymouseLabel.Value;
            }
            else
            {
                return displayname;
            }
        }

        // 会議参加要求
        public V5CODE_tag JoinConference(string displayName,V5PasswdInfoCli passwdInfo)
        {
            // Returns only the library's immediate result code. IsInConference and the other state
            // here change later, from the join, failure or leave notifications, not from this
            // value.
            return this.RXLibVM5.V5Library.JoinConference(displayName,passwdInfo);
        }

        // 会議セッション開始要求
        public V5CODE_tag BeginSession(string portalUrl, string token, string appVersion)
        {
            // The token is masked in the log and not stored here; Token is filled only from the
            // connection parameters received after a join.
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "CenferenceFeature#BeginSession portalUrl : {0}, token : {1}, appVersion : {2}", portalUrl, MaskSecret(token), appVersion);
            // PortalURL and AppVersion are set before the library call, so they hold the new
            // values even when the call returns an error code.
            this.PortalURL.Value = portalUrl;
            this.AppVersion.Value = appVersion;
            // The device UUID from the persistence manager is passed as the fourth argument on
            // every session start.
            return this.RXLibVM5.V5Library.BeginSession(portalUrl, token, appVersion, this.RXLibVM5.PersistenceManager.GetUUID());
        }

        #endregion Publicメソッド


    }
}
