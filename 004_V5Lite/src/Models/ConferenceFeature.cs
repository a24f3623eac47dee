/*
 * Wraps a conference library's reactive event source for a WPF-style user interface. Most library
 * event streams are re-published with ObserveOn(uiDispatcher), so subscribers run on the
 * dispatcher thread. Latest-value state is derived from those events as ReactiveProperty objects:
 * conference info, participant list, conference status, role flags and connection parameters. The
 * constructor builds all of these once, in an order where later properties read earlier ones.
 * Join, reconnect and leave events drive IsInConference, IsReconnecting and the participant
 * collection, and the session-linked event supplies role, anonymous-label and app data.
 * JoinConference and BeginSession forward calls to the library, whose later events flow back
 * through these streams.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Reactive.Bindings.Helpers;

namespace V5Lite.Models
{
    /// <summary>
    /// Works only through its two injected interfaces: RXLibVM5 for calls into the library and
    /// RXSource for the library's events. Dispose releases whatever was registered in the shared
    /// CompositeDisposable.
    /// </summary>
    public class ConferenceFeature : IDisposable
    {
        /// <summary>
        /// 接続開始に成功した
        /// </summary>
        public IObservable<SessionLinkedArgs> SessionLinked { get; private set; }
        /// <summary>
        /// バージョン不一致
        /// </summary>
        public IObservable<string> VersionUnmatched { get; private set; }
        /// <summary>
        /// 接続開始に失敗した
        /// </summary>
        public IObservable<V5ErrorInfoCli> BeginSessionFailed { get; private set; }
        /// <summary>
        /// 他ユーザが入室した
        /// </summary>
        public IObservable<V5ParticipantCli> ParticipantJoined { get; private set; }
        /// <summary>
        /// 他ユーザが退室した
        /// </summary>
        public IObservable<V5ParticipantCli> ParticipantLeft { get; private set; }
        /// <summary>
        /// 入室承認を求められた
        /// </summary>
        public IObservable<ReceiveJoinConferenceRequestArgs> ReceiveJoinConferenceRequest { get; private set; }
        /// <summary>
        /// 入室失敗
        /// </summary>
        public IObservable<V5ErrorInfoCli> JoinConferenceFailed { get; private set; }
        /// <summary>
        /// 入室成功
        /// </summary>
        public IObservable<V5ConferenceInfoCli> JoinedConference { get; private set; }
        /// <summary>
        /// 部屋から退出してイベントを受け取る時点では切断済
        /// </summary>
        public IObservable<V5ErrorInfoCli> LeavedConference { get; private set; }
        /// <summary>
        /// Holds the latest conference info from a join or a successful reconnect. It starts as an
        /// empty V5ConferenceInfoCli rather than null, so SelfParticipant reads selfParticipant
        /// from that default object before any join.
        /// </summary>
        public ReactiveProperty<V5ConferenceInfoCli> ConferenceInfo { get; private set; }
        /// <summary>
        /// Follows ConferenceInfo but skips null infos, so it keeps the previous participant when a
        /// null info arrives.
        /// </summary>
        public ReadOnlyReactiveProperty<V5ParticipantCli> SelfParticipant { get; private set; }
        /// <summary>
        /// ゲスト(ローカルユーザー)かどうか
        /// ログアウトや他端末ログインで使われるかもしれない
        /// </summary>
        public ReactiveProperty<bool> IsGuest { get; private set; }
        /// <summary>
        /// 参加者リストが更新された
        /// </summary>
        public IObservable<V5ParticipantCli[]> ParticipantListUpdated { get; private set; }
        /// <summary>
        /// 参加者リストを公開する
        /// </summary>
        public ReactiveProperty<System.Collections.ObjectModel.ObservableCollection<Participant>> Participants { get; private set; }

        /// <summary>
        /// Pulled from the library on each JoinedConference and null until the first join.
        /// </summary>
        public ReactiveProperty<libv5liteWrapper.ILibV5Lite.ConnectionParam> ConnectionParam { get; private set; }
        /// <summary>
        /// ConferenceId, MassimageServerAddress and Token are projections of ConnectionParam. Each
        /// holds an empty string until a non-null parameter object arrives.
        /// </summary>
        public ReactiveProperty<string> ConferenceId { get; private set; }
        public ReactiveProperty<string> MassimageServerAddress { get; private set; }

        /// <summary>
        /// 再接続に成功した
        /// </summary>
        public IObservable<V5ConferenceInfoCli> ReconnectConference { get; private set; }
        /// <summary>
        /// 正常に退室した
        /// </summary>
        public IObservable<V5ErrorInfoCli> LeftNormally { get; private set; }
        /// <summary>
        /// 管理者に拒否された
        /// </summary>
        public IObservable<RejectedArgs> Rejected { get; private set; }
        /// <summary>
        /// 自分を拒否した管理者
        /// </summary>
        public ReactiveProperty<V5ParticipantCli> Rejecter { get; private set; }
        /// <summary>
        /// 正常でない退室をした。拒否された場合は含まれない
        /// </summary>
        public IObservable<V5ErrorInfoCli> LeftAbnormally { get; private set; }
        /// <summary>
        /// 他の参加者の状態が更新された
        /// </summary>
        public IObservable<V5ParticipantCli> ParticipantStatusUpdated { get; private set; }
        /// <summary>
        /// 会議の状態が更新された
        /// </summary>
        public IObservable<V5ConferenceStatusCli> ConferenceStatusUpdated { get; private set; }
        /// <summary>
        /// 会議の状態を公開
        /// </summary>
        public ReadOnlyReactiveProperty<V5ConferenceStatusCli> Status { get; private set; }
        /// <summary>
        /// 会議名を変更できなかった 変更に失敗しても国江名はそのまま使われる
        /// </summary>
        public IObservable<string> ConferenceNameChangeFailed { get; private set; }
        /// <summary>
        /// リモート入力デバイスが追加された
        /// </summary>
        public IObservable<V5RomoteSourceChangedCli> RemoteSourceAdded { get; private set; }
        /// <summary>
        /// リモート入力デバイスが削除された
        /// </summary>
        public IObservable<V5RomoteSourceChangedCli> RemoteSourceRemoved { get; private set; }
        /// <summary>
        /// マルチ配信対象が更新された
        /// </summary>
        public IObservable<int> SelectedParticipantsUpdated { get; private set; }
        /// <summary>
        /// ライブラリで内部的なエラーが発生した
        /// </summary>
        public IObservable<V5ErrorInfoCli> AsyncError { get; private set; }

        /// <summary>
        /// 招待メールの送信に成功した
        /// </summary>
        public IObservable<InviteMailIsSentArgs> InviteMailIsSent { get; private set; }


        /// <summary>
        /// 共有画像表示ウィンドウのWindowHandle
        /// </summary>
        public IObservable<IntPtr> FloatingWindow { get; private set; }

        /// <summary>
        /// 秘書モード開始
        /// </summary>
        public IObservable<System.Reactive.Unit> PastTimeStart { get; private set; }
        /// <summary>
        /// 秘書モード終了
        /// </summary>
        public IObservable<System.Reactive.Unit> PastTimeStop { get; private set; }
        /// <summary>
        /// 統計情報の取得に成功した
        /// </summary>
        public IObservable<V5ConferenceStatisticsInfoCli> ConferenceStatisticsNotice { get; private set; }
        /// <summary>
        /// 会議システム・EvsaTorBoxのメンテナンス通知
        /// </summary>
        public IObservable<NowMaintenanceArgs> NowMaintenance { get; private set; }
        /// <summary>
        /// 会議終了の時刻になった
        /// </summary>
        public IObservable<int> ConferenceEndTimeOverNotice { get; private set; }
        /// <summary>
        /// FatalErrorが発生
        /// </summary>
        public IObservable<V5ErrorInfoCli> LibFatalError { get; private set; }
        /// <summary>
        /// レガシー端末のコールアウト結果
        /// </summary>
        public IObservable<CalloutLegacyDeviceResultArgs> CalloutLegacyDeviceResult { get; private set; }
        /// <summary>
        /// CPU使用率警告情報
        /// </summary>
        public IObservable<Vrms5.V5AppCPUWarningCli> CPUUsageWarningInfo { get; private set; }
        /// <summary>
        /// 会議人数超過警告情報
        /// </summary>
        public IObservable<Vrms5.V5AppParticipantLimitCli> ParticipantLimitInfo { get; private set; }
        /// <summary>
        /// ストリームアラーム通知
        /// </summary>
        public IObservable<Vrms5.V5AppStreamAlarmCli> StreamAlarmInfo { get; private set; }

        /// <summary>
        /// DialoutFailed through CancelJoinParticipant are library events re-delivered on the UI
        /// dispatcher. The two join-participant streams also log each item before switching
        /// threads.
        /// </summary>
        public IObservable<string> DialoutFailed { get; private set; }
        public IObservable<global::V5VideoAddressCli[]> VideoAddressListUpdate { get; private set; }
        public IObservable<Vrms5.VM5ConfirmJoinParticipantCli> ConfirmJoinParticipant { get; private set; }
        public IObservable<Vrms5.VM5CancelJoinParticipantCli> CancelJoinParticipant { get; private set; }
        /// <summary>
        /// 国コードリスト更新通知
        /// </summary>
        public IObservable<CountryCodesListUpdateArgs> CountryCodesListUpdate { get; private set; }
        public IObservable<Vrms5.VM5ResultJoinParticipantCli> ResultJoinParticipant { get; private set; }
        public IObservable<System.Reactive.Unit> JoinToLobbySuccess { get; private set; }

        /// <summary>
        /// The flags and strings below come from the SessionLinked payload. Each keeps its initial
        /// false or null until the first session links.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsContactCenterMode { get; private set; }
        public ReadOnlyReactiveProperty<string> AnonymouseLabel { get; private set; }
        public ReadOnlyReactiveProperty<string> AnonymouseKey { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsCustomer { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsUser { get; private set; }
        public IReadOnlyReactiveProperty<string[]> WhiteboardFilenameExtension { get; private set; }


        /// <summary>
        /// Gives access to V5Library, SharingFeature and PersistenceManager. It is used both to
        /// pull data after events and for the forwarded commands.
        /// </summary>
        private IRXLibVM5 RXLibVM5 { get; set; }
        /// <summary>
        /// Supplies the raw event observables. Most are wrapped with ObserveOn in the constructor,
        /// while RejecterReceived and ReconnectRunning are consumed directly.
        /// </summary>
        private IConferenceRXSource RXSource { get; set; }
        /// <summary>
        /// Collects the properties and subscriptions passed to AddTo so that Dispose(true) releases
        /// them together.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        // Properties used for SmokeTest Mode
        public ReactiveProperty<string> PortalURL { get; private set; }
        /// <summary>
        /// Set only from ConnectionParam after a join, never from the token argument passed to
        /// BeginSession.
        /// </summary>
        public ReactiveProperty<string> Token { get; private set; }
        public ReactiveProperty<string> AppVersion { get; private set; }

        /// <summary>
        /// True after a join or reconnect and false after a leave or a failed join; starts false.
        /// </summary>
        public ReactiveProperty<bool> IsInConference { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsBandWidthSpecifiedByAdmin { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsReconnecting { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsDRMode { get; private set; }


        /// <summary>
        /// Construction order matters because later properties read earlier ones at build time.
        /// ConnectionParam must exist before ConferenceId, Token and MassimageServerAddress, and
        /// Rejecter before Rejected. Reordering would dereference a null property and throw.
        /// </summary>
        public ConferenceFeature(IRXLibVM5 rxLibVM5, IConferenceRXSource rxSource, Dispatcher uiDispatcher)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] ConferenceFeature");

            RXLibVM5 = rxLibVM5;
            this.RXSource = rxSource;
            // ObserveOn moves each notification onto the dispatcher's thread. Each subscriber to a
            // wrapped stream gets its own subscription to the source.
            SessionLinked = RXSource.SessionLinked.ObserveOn(uiDispatcher);
            SessionLinked.Subscribe(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature SessionLinked role : {0}", x.UserData.Value.role));
            VersionUnmatched = RXSource.VersionUnmatched.ObserveOn(uiDispatcher);
            BeginSessionFailed = RXSource.BeginSessionFailed.ObserveOn(uiDispatcher);
            ParticipantJoined = RXSource.ParticipantJoined.ObserveOn(uiDispatcher);
            ParticipantLeft = RXSource.ParticipantLeaved.ObserveOn(uiDispatcher);
            ReceiveJoinConferenceRequest = RXSource.ReceiveJoinConferenceRequest.ObserveOn(uiDispatcher);
            JoinConferenceFailed = RXSource.JoinConferenceFailed.ObserveOn(uiDispatcher);
            JoinedConference = RXSource.JoinedConference.ObserveOn(uiDispatcher);
            LeavedConference = RXSource.LeavedConference.ObserveOn(uiDispatcher);

            // Starts false and is refreshed from the library on every join. DistinctUntilChanged
            // suppresses repeats, such as two joins that both return false.
            IsGuest = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            JoinedConference.Subscribe(x => IsGuest.Value = RXLibVM5.V5Library.IsGuest());

            // On each join the connection parameters are pulled from the library rather than read
            // from the event payload. The log line prints a fixed placeholder instead of the
            // token.
            ConnectionParam = JoinedConference
                .Select(_ => RXLibVM5.V5Library.GetConnectionParam())
                .Do(param => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "ConferenceFeature Token : {0}", "****"))
                .ToReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            // The Where drops the initial null that ConnectionParam replays to new subscribers, so
            // the property stays empty until a join supplies parameters.
            ConferenceId = ConnectionParam
                .Where(param => param != null)
                .Select(param => param.ConferenceID)
                .ToReactiveProperty(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            MassimageServerAddress = ConnectionParam
                .Where(param => param != null)
                .Select(param => param.MassimageServerAddress)
                .ToReactiveProperty(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            Token = ConnectionParam
                .Where(param => param != null)
                .Select(param => param.Token)
                .ToReactiveProperty(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            ReconnectConference = RXSource.ReconnectConference.ObserveOn(uiDispatcher);
            // Merges the initial join with successful reconnects, so whichever arrived last is the
            // current info.
            ConferenceInfo = JoinedConference.Merge(ReconnectConference).ToReactiveProperty(new V5ConferenceInfoCli(), ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            SelfParticipant = ConferenceInfo.Where(a => a != null).Select(a => a.selfParticipant).ToReadOnlyReactiveProperty()
                .AddTo(Disposable);

            ParticipantListUpdated = RXSource.ParticipantListUpdated.ObserveOn(uiDispatcher);
            // Rebuilds the collection from whichever of three sources fired last: a list update, a
            // join or a reconnect. Null arrays are dropped, so the previous collection stays.
            Participants = ParticipantListUpdated.Merge(JoinedConference.Select(info => info.participants))
                .Merge(ReconnectConference.Select(info => info.participants))
                .Where(x => x != null)
                .Select(x =>
                {
                    // A fresh collection is built every time, so DistinctUntilChanged sees a new
                    // reference and always raises. For example, an array of three participants
                    // yields a new collection of three wrappers even when the members are
                    // unchanged.
                    var a = new System.Collections.ObjectModel.ObservableCollection<Participant>();
                    for (int i = 0; i < x.Length; i++)
                    {
                        a.Add(new Participant(x[i]));
                    }
                    return a;
                })
                .ToReactiveProperty(new System.Collections.ObjectModel.ObservableCollection<Participant>(),
                ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Leaves that are neither normal nor rejections are treated as abnormal
            LeftNormally = RXSource.LeavedConference
                .Where(a => IsNormalyLeave(a.reason))
                .ObserveOn(uiDispatcher);
            // The three leave filters are disjoint and together cover every reason, so each leave
            // event reaches exactly one of LeftNormally, Rejected and LeftAbnormally. Filtering
            // runs on the source thread, before ObserveOn.
            LeftAbnormally = RXSource.LeavedConference
                .Where(a => !IsNormalyLeave(a.reason) && !IsRejected(a.reason))
                .ObserveOn(uiDispatcher);

            // Keeps the last administrator reported by the library and is not reset on leave. A
            // later rejection with no new RejecterReceived therefore reuses the previous value.
            Rejecter = RXSource.RejecterReceived.ToReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            // Reads Rejecter.Value when the leave event passes the filter. RejecterReceived has to
            // fire before the rejecting leave event for the args to carry that administrator.
            Rejected = RXSource.LeavedConference
                .Where(a => IsRejected(a.reason))
                .Select(errInfo => new RejectedArgs(Rejecter.Value, errInfo))
                .ObserveOn(uiDispatcher);

            ParticipantStatusUpdated = RXSource.ParticipantStatusUpdated.ObserveOn(uiDispatcher);
            // Patches the matching entry of the current collection in place instead of rebuilding
            // the list.
            ParticipantStatusUpdated.Subscribe(x =>
            {
                // Searches linearly and stops at the first matching ID, so an update for an ID not
                // in the list changes nothing. Only the camera and microphone mute flags are
                // copied; the other fields of x.status are ignored.
                foreach (Participant j in Participants.Value)
                {
                    if (j.ID == x.id)
                    {
                        // Mutates the existing Status object. Neither the Participants property
                        // nor the collection reports a change, so readers see the new flags only
                        // when they next read them.
                        j.Status.cameraMuted = x.status.cameraMuted;
                        j.Status.microphoneMuted = x.status.microphoneMuted;
                        break;
                    }
                }
            });

            ConferenceStatusUpdated = RXSource.ConferenceStatusUpdated.ObserveOn(uiDispatcher);
            // Full snapshots from join and reconnect share one property with incremental
            // ConferenceStatusUpdated events, and whichever came last wins. It stays null until
            // the first of them.
            Status = JoinedConference.Select(a => a.conferenceStatus)
                .Merge(ReconnectConference.Select(a => a.conferenceStatus))
                .Merge(ConferenceStatusUpdated)
                .ToReadOnlyReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            ConferenceNameChangeFailed = RXSource.ConferenceNameChangeFailed.ObserveOn(uiDispatcher);
            RemoteSourceAdded = RXSource.RemoteSourceAdded.ObserveOn(uiDispatcher);
            RemoteSourceRemoved = RXSource.RemoteSourceRemoved.ObserveOn(uiDispatcher);
            SelectedParticipantsUpdated = RXSource.SelectedParticipantsUpdated.ObserveOn(uiDispatcher);
            AsyncError = RXSource.AsyncError.ObserveOn(uiDispatcher);

            InviteMailIsSent = RXSource.InviteMailIsSent.ObserveOn(uiDispatcher);
            FloatingWindow = RXSource.FloatingWindow.ObserveOn(uiDispatcher);
            PastTimeStart = RXSource.PastTimeStart.ObserveOn(uiDispatcher);
            PastTimeStop = RXSource.PastTimeStop.ObserveOn(uiDispatcher);
            ConferenceStatisticsNotice = RXSource.ConferenceStatisticsNotice.ObserveOn(uiDispatcher);
            NowMaintenance = RXSource.NowMaintenance.ObserveOn(uiDispatcher);
            ConferenceEndTimeOverNotice = RXSource.ConferenceEndTimeOverNotice.ObserveOn(uiDispatcher);
            LibFatalError = RXSource.LibFatalError.ObserveOn(uiDispatcher);
            CalloutLegacyDeviceResult = RXSource.CalloutLegacyDeviceResult.ObserveOn(uiDispatcher);
            CPUUsageWarningInfo = RXSource.CPUUsageWarningInfo.ObserveOn(uiDispatcher);
            ParticipantLimitInfo = RXSource.ParticipantLimitInfo.ObserveOn(uiDispatcher);
            StreamAlarmInfo = RXSource.StreamAlarmInfo.ObserveOn(uiDispatcher);

            DialoutFailed = RXSource.DialoutFailed.ObserveOn(uiDispatcher);
            VideoAddressListUpdate = RXSource.VideoAddressListUpdate.ObserveOn(uiDispatcher);
            ConfirmJoinParticipant = RXSource.ConfirmJoinParticipant
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature ConfirmJoinParticipant displayName : {0}, token : {1}", x.displayName, x.token))
                .ObserveOn(uiDispatcher);
            CancelJoinParticipant = RXSource.CancelJoinParticipant
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature CancelJoinParticipant displayName : {0}, result : {1}, token : {2}", x.displayName, x.result, x.token))
                .ObserveOn(uiDispatcher);
            ResultJoinParticipant = RXSource.ResultJoinParticipant.ObserveOn(uiDispatcher);
            JoinToLobbySuccess = RXSource.JoinToLobbySuccess.ObserveOn(uiDispatcher);

            // True for every role except User, so once a session links it is always the opposite
            // of IsUser. For example, a Customer role gives IsContactCenterMode true, IsCustomer
            // true and IsUser false.
            IsContactCenterMode = SessionLinked
                .Select(x => (x.UserData.Value.role != vrms5cli.VM5UserRole_tag.VM5UserRole_User) ? true : false)
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature IsContactCenterMode x : {0}", x))
                .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // The label and key pair feeds DisplayNameConverter; both stay null until a session
            // links.
            AnonymouseLabel = SessionLinked.Select(x => x.UserData.Value.anonymousLabel.label)
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature AnonymouseLabel x : [{0}]", x))
                .ToReadOnlyReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            AnonymouseKey = SessionLinked.Select(x => x.UserData.Value.anonymousLabel.key)
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature AnonymouseKey x : [{0}]", x))
                .ToReadOnlyReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            IsCustomer = SessionLinked.Select(x => (x.UserData.Value.role == vrms5cli.VM5UserRole_tag.VM5UserRole_Customer) ? true : false)
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature IsCustomer x : {0}", x))
                .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            IsUser = SessionLinked.Select(x => (x.UserData.Value.role == vrms5cli.VM5UserRole_tag.VM5UserRole_User) ? true : false)
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature IsUser x : {0}", x))
                .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Read from AppData rather than UserData and null until a session links.
            WhiteboardFilenameExtension = SessionLinked.Select(x => x.AppData.Value.enableWhiteboardExtensions)
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature WhiteboardFilenameExtension x : {0}", x))
                .ToReadOnlyReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            IsDRMode = SessionLinked.Select(args => args.AppData.Value.isDRMode)
                .Do(isDR => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature IsDRMode : {0}", isDR))
                .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            CountryCodesListUpdate = RXSource.CountryCodesListUpdate.ObserveOn(uiDispatcher);

            // Initializing SmokeTest-related properties
            PortalURL = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            AppVersion = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            IsInConference = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Only these four subscriptions write IsInConference. It stays true while
            // reconnecting, because only leaves and failed joins clear it.
            JoinedConference.Subscribe(_ => IsInConference.Value = true).AddTo(Disposable);
            ReconnectConference.Subscribe(_ => IsInConference.Value = true).AddTo(Disposable);
            LeavedConference.Subscribe(_ => IsInConference.Value = false).AddTo(Disposable);
            JoinConferenceFailed.Subscribe(_ => IsInConference.Value = false).AddTo(Disposable);

            JoinedConference.Subscribe(_ => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[SmokeTest] Succeeded to enter the room")).AddTo(Disposable);

            // Starts true and ignores statuses without bandwidth info. It keeps its last value,
            // including the initial true, until a status carries SpecifiedBandwidthInfo.
            IsBandWidthSpecifiedByAdmin = Status.Where(x => (x != null && x.SpecifiedBandwidthInfo != null)).Select(x => x.SpecifiedBandwidthInfo.specifiedByAdmin)
                .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "  ConferenceFeature IsBandWidthSpecifiedByAdmin x : {0}", x))
                .ToReadOnlyReactiveProperty(true, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            // ReconnectRunning turns this on, and a successful reconnect or any leave, whatever
            // its reason, turns it off. For example, running, running, reconnected yields true
            // then false, with the second true suppressed as a duplicate. The final ObserveOn
            // moves the two RXSource inputs onto the dispatcher; ReconnectConference is already
            // there.
            IsReconnecting = RXSource.ReconnectRunning.Select(_ => true)
                        .Merge(ReconnectConference.Select(_ => false))
                        .Merge(RXSource.LeavedConference.Select(_ => false))
                        .Do(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "ConferenceFeature#IsReconnecting : {0}", x))
                        .ObserveOn(uiDispatcher)
                        .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[Out] ConferenceFeature");
        }

        /// <summary>
        /// Dispose(false) releases nothing, since only the disposing branch touches Disposable.
        /// </summary>
        ~ConferenceFeature()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// CompositeDisposable ignores repeated Dispose calls, so a second Dispose here has no
        /// further effect.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing) Disposable.Dispose();
        }

        /// <summary>
        /// Both a plain OK and an explicit LeaveConference reason count as normal.
        /// </summary>
        private bool IsNormalyLeave(vrms5cli.V5ErrorReason_tag reason)
        {
            return ((reason == vrms5cli.V5ErrorReason_tag.V5ErrorReason_OK) ||
                    (reason == vrms5cli.V5ErrorReason_tag.V5ErrorReason_LeaveConference));
        }

        private bool IsRejected(vrms5cli.V5ErrorReason_tag reason)
        {
            return (reason == vrms5cli.V5ErrorReason_tag.V5ErrorReason_RejectJoinConference);
        }

        /// <summary>
        /// Replaces the anonymous key with its label and returns any other name unchanged. For
        /// example, with key "k1" and label "Visitor", "k1" gives "Visitor" and "Member1" gives
        /// "Member1". Before a session links both values are null, so a null name returns null.
        /// </summary>
        public string DisplayNameConverter(string displayname)
        {
            if (displayname == AnonymouseKey.Value)
                return AnonymouseLabel.Value;
            else
                return displayname;
        }

        /// <summary>
        /// A snapshot of one V5ParticipantCli, taken whenever the list is rebuilt. Only Status
        /// changes afterwards, because ParticipantStatusUpdated writes into that object.
        /// </summary>
        public class Participant
        {
            public string DisplayName { get; private set; }
            public string ID { get; private set; }
            public libv5liteWrapper.IFeatureFlags Permissions { get; private set; }
            public vrms5cli.VM5UserRole_tag Role { get; private set; }
            public V5ParticipantStatusCli Status { get; private set; }

            public Participant(V5ParticipantCli participantCli)
            {
                DisplayName = participantCli.displayName;
                ID = participantCli.id;
                Permissions = participantCli.permissions;
                Role = participantCli.role;
                Status = participantCli.status;
            }

            public override string ToString()
            {
                // Formats all five fields on one line; Status and Permissions print through their
                // own ToString.
                return string.Format("ID:{0}, DisplayName:{1}, Role:{2}, Status:{3}, permissions:{4}", ID, DisplayName, Role, Status, Permissions);
            }
        }

        /// <summary>
        /// ConferenceInfoCliを作成してからセッション開始すると何かクラッシュすることがあるようなので、
        /// 画面からロジックを呼ぶ形だとやりにくい
        /// </summary>
        public vrms5cli.V5CODE_tag JoinConference(string displayName, V5PasswdInfoCli passwdInfo, SharingFeatureBase.SharingAPIType sharingAPIType)
        {
            // Sets the sharing API type first, then joins and returns the library's code.
            // IsInConference does not change from this return value, only when JoinedConference or
            // JoinConferenceFailed fires later.
            RXLibVM5.SharingFeature.SetSharingAPIType(sharingAPIType);
            return RXLibVM5.V5Library.JoinConference(displayName, passwdInfo);
        }

        /// <summary>
        /// SmokeTestでの入室のトリガ
        /// </summary>
        /// <param name="portalUrl"></param>
        /// <param name="token"></param>
        /// <param name="appVersion"></param>
        /// <returns></returns>
        public vrms5cli.V5CODE_tag BeginSession(string portalUrl, string token, string appVersion)
        {
            // The token is masked in the log and not stored. PortalURL and AppVersion keep the
            // values passed in, and the library also receives the persisted UUID from
            // PersistenceManager.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "CenferenceFeature#BeginSession portalUrl : {0}, token : {1}, appVersion : {2}", portalUrl, "****", appVersion);
            PortalURL.Value = portalUrl;
            AppVersion.Value = appVersion;
            return RXLibVM5.V5Library.BeginSession(portalUrl, token, appVersion, RXLibVM5.PersistenceManager.GetUUID());
        }
    }
}
