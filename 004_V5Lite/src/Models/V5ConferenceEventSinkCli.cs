/*
 * Receives conference notifications from the native V5 library wrapper through
 * IV5ConferenceEventSinkCli callbacks and republishes each one as a Reactive Extensions stream for
 * the rest of the application. Each callback logs its entry, pushes its arguments (sometimes
 * packed into an args object) into a private Subject, and the matching public property exposes
 * that subject through AsObservable. A few callbacks also keep shared state: the join, reconnect
 * and status handlers store ConferenceInfo and ConferenceStatus and derive RecordingStatus values
 * for two ReactiveProperty members, while the pointing handlers replace the ShareWindow held by a
 * third. Subjects do not replay, so consumers must subscribe before the events they need arrive,
 * and Dispose releases all subjects together.
 */
using libv5liteWrapper;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive;
using Vrms5;
using vrms5cli;
using V5LiteCommon;
using Reactive.Bindings;
using System.Windows;
using System.Windows.Threading;

namespace V5Lite.Models
{
    /// <summary>
    /// Implements the native callback interface and the application's stream-source interfaces on
    /// one object, so the same instance can be handed to the library as a sink and to consumers as
    /// a source. BindableBase supplies the change notification raised by the ConferenceInfo and
    /// ConferenceStatus setters.
    /// </summary>
    public class V5ConferenceEventSinkCli : BindableBase, IV5ConferenceEventSinkCli,
        IConferenceRXSource, IQuestionnaireRXSource, ISharingRXSource, ITranslationRXSource, IDisposable
    {
        // 会議開始情報情報
        private Subject<SessionLinkedArgs> sessionLinked;
        /// <summary>
        /// Fed only by OnSessionLinked, which packs the user data and application data into one
        /// SessionLinkedArgs so that a single OnNext carries both.
        /// </summary>
        public IObservable<SessionLinkedArgs> SessionLinked { get; private set; }
        
        // V5LiteServerバージョン不一致
        private Subject<string> versionUnmatched;
        /// <summary>
        /// Carries the version string the server requires, exactly as passed to OnVersionUnmatched.
        /// </summary>
        public IObservable<string> VersionUnmatched { get; private set; }

        // 会議開始に失敗
        private Subject<V5ErrorInfoCli> beginSessionFailed;
        /// <summary>
        /// Carries the library's error object unchanged; nothing in this class inspects it before
        /// publishing.
        /// </summary>
        public IObservable<V5ErrorInfoCli> BeginSessionFailed { get; private set; }

        // 参加者が参加
        private Subject<V5ParticipantCli> participantJoined;
        /// <summary>
        /// Fed by OnParticipantJoined, which reads the participant's displayName for its log first,
        /// so the participant must be non-null for anything to be published.
        /// </summary>
        public IObservable<V5ParticipantCli> ParticipantJoined { get; private set; }

        // 参加者が退出
        private Subject<V5ParticipantCli> participantLeaved;
        /// <summary>
        /// Same payload type and same non-null requirement as ParticipantJoined, since
        /// OnParticipantLeaved also logs displayName before publishing.
        /// </summary>
        public IObservable<V5ParticipantCli> ParticipantLeaved { get; private set; }

        // ゲストがミーティング参加を申し込んだ
        private Subject<ReceiveJoinConferenceRequestArgs> receiveJoinConferenceRequest;
        /// <summary>
        /// Each notification pairs the token with the URL; the URL may arrive as null, as the
        /// handler's own note says, and is forwarded unchanged inside the args object.
        /// </summary>
        public IObservable<ReceiveJoinConferenceRequestArgs> ReceiveJoinConferenceRequest { get; private set; }

        // 会議に参加失敗
        private Subject<V5ErrorInfoCli> joinConferenceFailed;
        public IObservable<V5ErrorInfoCli> JoinConferenceFailed { get; private set; }

        // 会議に参加成功
        private Subject<V5ConferenceInfoCli> joinedConference;
        /// <summary>
        /// By the time this fires, ConferenceInfo already refers to the same object, because
        /// OnJoinedConference assigns the property before publishing.
        /// </summary>
        public IObservable<V5ConferenceInfoCli> JoinedConference { get; private set; }

        // 参加者リストが更新された
        private Subject<V5ParticipantCli[]> participantListUpdated;
        /// <summary>
        /// Carries only the array; the count passed beside it to OnParticipantListUpdated is not
        /// forwarded, so subscribers rely on the array's Length.
        /// </summary>
        public IObservable<V5ParticipantCli[]> ParticipantListUpdated { get; private set; }

        // 会議にリコネクト成功
        private Subject<V5ConferenceInfoCli> reconnectConference;
        /// <summary>
        /// Published from the UI dispatcher rather than the caller's thread, and before
        /// ConferenceInfo is replaced, so a subscriber reading ConferenceInfo during this
        /// notification still sees the previous conference object.
        /// </summary>
        public IObservable<V5ConferenceInfoCli> ReconnectConference { get; private set; }

        // 会議から退出
        private Subject<V5ErrorInfoCli> leavedConference;
        /// <summary>
        /// Carries the error info as the leave result; OnLeavedConference reads its reason and
        /// status for the log before publishing.
        /// </summary>
        public IObservable<V5ErrorInfoCli> LeavedConference { get; private set; }

        // 参加拒否
        private Subject<V5ParticipantCli> rejecterReceived;
        /// <summary>
        /// Fed by OnRcvRejectParticipant with the participant object as received.
        /// </summary>
        public IObservable<V5ParticipantCli> RejecterReceived { get; private set; }

        // 参加者の状態が更新された
        private Subject<V5ParticipantCli> participantStatusUpdated;
        /// <summary>
        /// Each push follows a log line that reads displayName, status and permissions, so the
        /// participant must be non-null.
        /// </summary>
        public IObservable<V5ParticipantCli> ParticipantStatusUpdated{ get; private set; }

        // ミーティングの式次第が更新された
        private Subject<V5ConferenceStatusCli> conferenceStatusUpdated;
        /// <summary>
        /// Fires before ConferenceStatus and ConferenceInfo.conferenceStatus are updated, so
        /// subscribers should take the new state from the pushed value rather than from those
        /// properties.
        /// </summary>
        public IObservable<V5ConferenceStatusCli> ConferenceStatusUpdated { get; private set; }

        // ミーティング名の変更失敗
        private Subject<string> conferenceNameChangeFailed;
        /// <summary>
        /// Carries the conference name that is still current after the rename was refused.
        /// </summary>
        public IObservable<string> ConferenceNameChangeFailed { get; private set; }

        // 共有表示追加
        private Subject<V5RomoteSourceChangedCli> remoteSourceAdded;
        /// <summary>
        /// Added and removed share V5RomoteSourceChangedCli, so one subscriber shape can handle
        /// both streams.
        /// </summary>
        public IObservable<V5RomoteSourceChangedCli> RemoteSourceAdded { get; private set; }
        
        // 共有表示削除
        private Subject<V5RomoteSourceChangedCli> remoteSourceRemoved;
        public IObservable<V5RomoteSourceChangedCli> RemoteSourceRemoved { get; private set; }
        
        // 選択されている参加者が更新された
        private Subject<int> selectedParticipantsUpdated;
        /// <summary>
        /// Carries the number of selected participants, not their identities.
        /// </summary>
        public IObservable<int> SelectedParticipantsUpdated{ get; private set; }
        
        // 非同期通信結果
        private Subject<V5ErrorInfoCli> asyncError;
        /// <summary>
        /// Carries the error info from OnAsyncError unchanged.
        /// </summary>
        public IObservable<V5ErrorInfoCli> AsyncError{ get; private set; }

        // V5RemotePointerオブジェクト追加
        private Subject<V5RemotePointer> remotePointerObjectAdded;
        /// <summary>
        /// Carries the pointer instance exactly as the library passed it.
        /// </summary>
        public IObservable<V5RemotePointer> RemotePointerObjectAdded { get; private set; }
        
        // 招集メール発送結果
        private Subject<InviteMailIsSentArgs> inviteMailIsSent;
        /// <summary>
        /// Packs the error info, the status string and the mail address into one
        /// InviteMailIsSentArgs per result.
        /// </summary>
        public IObservable<InviteMailIsSentArgs> InviteMailIsSent { get; private set; }

        // フローティングウィンドウ作成
        private Subject<IntPtr> floatingWindow;
        /// <summary>
        /// Carries a raw window handle; this class neither wraps nor releases it.
        /// </summary>
        public IObservable<IntPtr> FloatingWindow { get; private set; }

        // 経過時間計測開始
        private Subject<Unit> pastTimeStart;
        /// <summary>
        /// Signals with Unit because the start and stop callbacks have no payload; OnPastTimeStart
        /// reads the elapsed value from ConferenceInfo only for its log.
        /// </summary>
        public IObservable<Unit> PastTimeStart { get; private set; }

        // 経過時間計測停止
        private Subject<Unit> pastTimeStop;
        public IObservable<Unit> PastTimeStop { get; private set; }

        // ミーティング監視情報通知イベント
        private Subject<V5ConferenceStatisticsInfoCli> conferenceStatisticsNotice;
        /// <summary>
        /// Carries the statistics object as received, with no local copy kept.
        /// </summary>
        public IObservable<V5ConferenceStatisticsInfoCli> ConferenceStatisticsNotice { get; private set; } 

        // メンテナンス通知
        private Subject<NowMaintenanceArgs> nowMaintenance;
        /// <summary>
        /// Packs the two maintenance timestamps, passed through as longs without conversion.
        /// </summary>
        public IObservable<NowMaintenanceArgs> NowMaintenance { get; private set; } 

        // ミーティング終了時間超過通知
        private Subject<int> conferenceEndTimeOverNotice;
        /// <summary>
        /// Carries the number of minutes past the scheduled end, as passed to
        /// OnConferenceEndTimeOverNotice.
        /// </summary>
        public IObservable<int> ConferenceEndTimeOverNotice { get; private set; }

        // LibFatalErrorイベント
        private Subject<V5ErrorInfoCli> libFatalError;
        /// <summary>
        /// Published without any local cleanup; any reaction to the error is left to subscribers.
        /// </summary>
        public IObservable<V5ErrorInfoCli> LibFatalError { get; private set; }
        
        // 画面共有開始
        private Subject<string> watchShare;
        /// <summary>
        /// Carries the uri that identifies the share being displayed.
        /// </summary>
        public IObservable<string> WatchShare { get; private set; }

        // 画面共有受信終了
        private Subject<Unit> unwatchShare;
        /// <summary>
        /// Unit only: the receive-end notification has no payload.
        /// </summary>
        public IObservable<Unit> UnwatchShare { get; private set; }

        // 自己の画面共有状態変更
        private Subject<SharingStateCli> selfSharingStateChanged;
        /// <summary>
        /// Each push is preceded by a log of selfRenderingState and type, so the state object must
        /// be non-null.
        /// </summary>
        public IObservable<SharingStateCli> SelfSharingStateChanged { get; private set; }

        // レガシー機器発呼結果通知
        private Subject<CalloutLegacyDeviceResultArgs> calloutLegacyDeviceResult;
        /// <summary>
        /// Packs the success flag with the dialled address.
        /// </summary>
        public IObservable<CalloutLegacyDeviceResultArgs> CalloutLegacyDeviceResult { get; private set; }

        // CPU高負荷イベント
        private Subject<V5AppCPUWarningCli> cpuUsageWarningInfo;
        public IObservable<V5AppCPUWarningCli> CPUUsageWarningInfo { get; private set; }

        // 参加者数制限イベント
        private Subject<V5AppParticipantLimitCli> participantLimitInfo;
        public IObservable<V5AppParticipantLimitCli> ParticipantLimitInfo { get; private set; }

        // 配信状況外部通知イベント
        private Subject<V5AppStreamAlarmCli> streamAlarmInfo;
        public IObservable<V5AppStreamAlarmCli> StreamAlarmInfo { get; private set; }

        // 招聘失敗
        private Subject<string> dialoutFailed;
        /// <summary>
        /// Carries the address that could not be reached.
        /// </summary>
        public IObservable<string> DialoutFailed { get; private set; }

        // 抽出・録画・ライブ配信用外部送出アドレス情報
        private Subject<V5VideoAddressCli[]> videoAddressListUpdate;
        /// <summary>
        /// Carries the address array as received, with no count beside it.
        /// </summary>
        public IObservable<V5VideoAddressCli[]> VideoAddressListUpdate { get; private set; }

        // 参加者参加許可要求申請
        private Subject<VM5ConfirmJoinParticipantCli> confirmJoinParticipant;
        public IObservable<VM5ConfirmJoinParticipantCli> ConfirmJoinParticipant { get; private set; }

        // 参加者参加取消通知
        private Subject<VM5CancelJoinParticipantCli> cancelJoinParticipant;
        public IObservable<VM5CancelJoinParticipantCli> CancelJoinParticipant { get; private set; }

        // ミーティング記録状態通知
        private Subject<V5ResultRecordStatusInfoCli> resultRecordStatus;
        public IObservable<V5ResultRecordStatusInfoCli> ResultRecordStatus { get; private set; }

        // 市外局番情報更新
        private Subject<CountryCodesListUpdateArgs> countryCodesListUpdate;
        /// <summary>
        /// Packs the code array together with the count passed beside it; unlike the participant
        /// list, this count is kept.
        /// </summary>
        public IObservable<CountryCodesListUpdateArgs> CountryCodesListUpdate { get; private set; } 

        // 許可・拒否の結果
        private Subject<VM5ResultJoinParticipantCli> resultJoinParticipant;
        /// <summary>
        /// Carries the permit or reject result object unchanged.
        /// </summary>
        public IObservable<VM5ResultJoinParticipantCli> ResultJoinParticipant { get; private set; }

        // ロビーへの入場成功
        private Subject<Unit> joinToLobbySuccess;
        public IObservable<Unit> JoinToLobbySuccess { get; private set; }

        // 文字起こし言語情報の更新
        private Subject<TranscribeSpeachLangUpdateArgs> transcribeSpeachLangUpdate;
        /// <summary>
        /// Packs the language type with the source and translation language arrays.
        /// </summary>
        public IObservable<TranscribeSpeachLangUpdateArgs> TranscribeSpeachLangUpdate { get; private set; }

        // 文字起こし状態の更新
        private Subject<V5TransStateInfoCli[]> transcribeStateInfo;
        public IObservable<V5TransStateInfoCli[]> TranscribeStateInfo { get; private set; }

        // 文字起こしログ更新
        private Subject<object[]> transcribeLogUpdate;
        /// <summary>
        /// Elements are untyped objects, so subscribers must cast each entry to the log type they
        /// expect.
        /// </summary>
        public IObservable<object[]> TranscribeLogUpdate { get; private set; }

        // 文字起こし操作要求の受信
        private Subject<V5TransOperateReceivedCli> transcribeOperateReceived;
        public IObservable<V5TransOperateReceivedCli> TranscribeOperateReceived { get; private set; }

        // 操作要求もしくは代理投票要求の結果
        private Subject<V5TransOperateInfoCli> transcribeOperateInfo;
        public IObservable<V5TransOperateInfoCli> TranscribeOperateInfo { get; private set; }

        // アンケート作成失敗
        private Subject <V5ErrorInfoCli> createQuestionnaireIsFailed;
        /// <summary>
        /// Failure and success of creation arrive on separate streams, so a caller waiting for
        /// either must subscribe to both.
        /// </summary>
        public IObservable<V5ErrorInfoCli> CreateQuestionnaireIsFailed { get; private set; }
        
        // アンケート作成成功
        private Subject<string> createQuestionnaireIsSuccess;
        /// <summary>
        /// Carries only the identifier of the created questionnaire.
        /// </summary>
        public IObservable<string> CreateQuestionnaireIsSuccess { get; private set; }
        
        // アンケート詳細取得失敗
        private Subject <V5ErrorInfoCli> questionnaireDetailIsFailed;
        public IObservable<V5ErrorInfoCli> QuestionnaireDetailIsFailed { get; private set; }

        // アンケート詳細取得成功
        private Subject<QuestionnaireDetailIsSuccessArgs> questionnaireDetailIsSuccess;
        /// <summary>
        /// Packs the questionnaire with its attribute array.
        /// </summary>
        public IObservable<QuestionnaireDetailIsSuccessArgs> QuestionnaireDetailIsSuccess { get; private set; } 

        // アンケート一覧取得失敗
        private Subject<V5ErrorInfoCli> questionnaireListIsFailed;
        public IObservable<V5ErrorInfoCli> QuestionnaireListIsFailed { get; private set; }

        // アンケート一覧取得成功
        private Subject<Enquete[]> questionnaireListIsSuccess;
        /// <summary>
        /// Carries the questionnaire array as received.
        /// </summary>
        public IObservable<Enquete[]> QuestionnaireListIsSuccess { get; private set; }

        // アンケート集計
        private Subject<QuestionnaireAnswerAggregateArgs> questionnaireAnswerAggregate;
        /// <summary>
        /// First of two streams fed by each aggregate callback; it carries the identifier, info,
        /// answer count, aggregate list, attribute count and answer list.
        /// </summary>
        public IObservable<QuestionnaireAnswerAggregateArgs> QuestionnaireAnswerAggregate { get; private set; }
        
        // アンケート集計（回答） 
        private Subject<QuestionnaireAnswerAggregateForQuestionerArgs> questionnaireAnswerAggregateForQuestioner;
        /// <summary>
        /// Second stream from the same callback, always pushed right after
        /// QuestionnaireAnswerAggregate; it carries the question type with the answer list, the
        /// unanswered list and the version-mismatch flag, the last two of which appear only here.
        /// </summary>
        public IObservable<QuestionnaireAnswerAggregateForQuestionerArgs> QuestionnaireAnswerAggregateForQuestioner { get; private set; }

        // アンケート集計終了通知
        private Subject<Unit> questionnaireAggregateEnd;
        /// <summary>
        /// Unit only: the end-of-aggregation callback has no payload.
        /// </summary>
        public IObservable<Unit> QuestionnaireAggregateEnd { get; private set; }

        // アンケート終了
        private Subject<string> questionnaireAnswerFinish;
        public IObservable<string> QuestionnaireAnswerFinish { get; private set; }

        // アンケート一時停止
        private Subject<string> questionnaireAnswerPause;
        /// <summary>
        /// Pause and finish both carry just the questionnaire identifier.
        /// </summary>
        public IObservable<string> QuestionnaireAnswerPause { get; private set; }

        // アンケート再開
        private Subject<QuestionnaireAnswerResumeArgs> questionnaireAnswerResume;
        /// <summary>
        /// Packs identifier, info, attribute count and label list for the resumed questionnaire.
        /// </summary>
        public IObservable<QuestionnaireAnswerResumeArgs> QuestionnaireAnswerResume { get; private set; }

        // アンケート開始
        private Subject<QuestionnaireQuestionStartArgs> questionnaireQuestionStart;
        /// <summary>
        /// Adds to the resume payload a flag telling whether answering starts out paused.
        /// </summary>
        public IObservable<QuestionnaireQuestionStartArgs> QuestionnaireQuestionStart { get; private set; }

        // 画面共有開始成功
        private Subject<PublishSharingStateCli> startSharing;
        /// <summary>
        /// Start and stop both carry PublishSharingStateCli, so one subscriber shape serves both
        /// streams.
        /// </summary>
        public IObservable<PublishSharingStateCli> StartSharing { get; private set; }

        // 画面共有配信終了
        private Subject<PublishSharingStateCli> stopSharing;
        public IObservable<PublishSharingStateCli> StopSharing { get; private set; }

        // リモートミュート操作通知
        private Subject<VM5RemoteMuteControlInfoCli> remoteMuteControlInfo;
        /// <summary>
        /// Carries the mute request object; its displayName, device and muteState are logged after
        /// publishing.
        /// </summary>
        public IObservable<VM5RemoteMuteControlInfoCli> RemoteMuteControlInfo { get; private set;}

        public ReactiveProperty<RecordResult> RecordingResultAtServer { get; private set; }
        /// <summary>
        /// Set by OnJoinedConference and OnReconnectConference from the status delivered with the
        /// conference info, so it reflects the recording state of the latest join or reconnect.
        /// </summary>
        public ReactiveProperty<RecordingStatus> RecordingStateAtJoinConference { get; private set; }
        /// <summary>
        /// Set only when a status update reports that the recording flag changed, so it holds the
        /// latest recording transition rather than every status update.
        /// </summary>
        public ReactiveProperty<RecordingStatus> RecordingStateUpdate { get; private set; }
        /// <summary>
        /// Replaced with a new ShareWindow by each pointing approval or disapproval; it starts as a
        /// not-allowed window with an empty uri and zero size.
        /// </summary>
        public ReactiveProperty<ShareWindow> PointingAuthorityOnSharedWindow { get; private set; }

        /// <summary>
        /// One stream for both outcomes: OnSendOverlayCursorApproval pushes true and
        /// OnSendOverlayCursorDisapproval pushes false.
        /// </summary>
        public IObservable<bool> SendOverlayCursorApproval { get; private set; }
        private Subject<bool> sendOverlayCursorApproval;
        /// <summary>
        /// Show and move share the payload type, so subscribers read the pid and x, y coordinates
        /// the same way for both.
        /// </summary>
        public IObservable<VM5RcvOverlayCursorCli> ShowOverlayCursor { get; private set; }
        private Subject<VM5RcvOverlayCursorCli> showOverlayCursor;
        public IObservable<VM5RcvOverlayCursorCli> MoveOverlayCursor { get; private set; }
        private Subject<VM5RcvOverlayCursorCli> moveOverlayCursor;
        /// <summary>
        /// Carries only the pid string of the cursor to hide, not a full cursor record.
        /// </summary>
        public IObservable<string> HideOverlayCursor { get; private set; }
        private Subject<string> hideOverlayCursor;
        /// <summary>
        /// Signals the start of a reconnect; the matching success arrives later through
        /// ReconnectConference.
        /// </summary>
        public IObservable<Unit> ReconnectRunning { get; private set; }
        private Subject<Unit> reconnectRunning;

        /// <summary>
        /// Backing field for ConferenceInfo; replaced on join and on reconnect, and its
        /// conferenceStatus member is overwritten in place by status updates.
        /// </summary>
        private V5ConferenceInfoCli conferenceInfo;
        public V5ConferenceInfoCli ConferenceInfo
        {
            get { return conferenceInfo; }
            // Raises PropertyChanged only when the whole object is replaced; changes to members of
            // the stored object, such as the status write in OnConferenceStatusUpdated, pass
            // without a notification for this property.
            set { conferenceInfo = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Stored only by OnConferenceStatusUpdated; join and reconnect leave it as it was, so it
        /// stays null until the first status update arrives.
        /// </summary>
        private V5ConferenceStatusCli conferenceStatus;
        public V5ConferenceStatusCli ConferenceStatus
        {
            get { return conferenceStatus; }
            set { conferenceStatus = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Created by the property initializer, which runs before the constructor body, so every
        /// AddTo call in the constructor has a container to register with; disposing it disposes
        /// every subject registered there.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// In the code shown only OnReconnectConference uses this dispatcher, to move its work onto
        /// that dispatcher's thread.
        /// </summary>
        private Dispatcher uiDispatcher;

        public V5ConferenceEventSinkCli(Dispatcher uiDispatcher)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(V5ConferenceEventSinkCli)}()");

            this.uiDispatcher = uiDispatcher;
            // Each pair below creates a subject, registers it for disposal with AddTo, which
            // returns the same subject, and exposes it through AsObservable so consumers can
            // subscribe but cannot cast back to a Subject and push values; the pairs are
            // independent, so their order does not matter.
            sessionLinked = new Subject<SessionLinkedArgs>().AddTo(Disposable);
            SessionLinked = sessionLinked.AsObservable();

            versionUnmatched = new Subject<string>().AddTo(Disposable);
            VersionUnmatched = versionUnmatched.AsObservable();

            beginSessionFailed = new Subject<V5ErrorInfoCli>().AddTo(Disposable);
            BeginSessionFailed = beginSessionFailed.AsObservable();

            participantJoined = new Subject<V5ParticipantCli>().AddTo(Disposable);
            ParticipantJoined = participantJoined.AsObservable();

            participantLeaved = new Subject<V5ParticipantCli>().AddTo(Disposable);
            ParticipantLeaved = participantLeaved.AsObservable();

            receiveJoinConferenceRequest = new Subject<ReceiveJoinConferenceRequestArgs>().AddTo(Disposable);
            ReceiveJoinConferenceRequest = receiveJoinConferenceRequest.AsObservable();

            joinConferenceFailed = new Subject<V5ErrorInfoCli>().AddTo(Disposable);
            JoinConferenceFailed = joinConferenceFailed.AsObservable();

            joinedConference = new Subject<V5ConferenceInfoCli>().AddTo(Disposable);
            JoinedConference = joinedConference.AsObservable();

            participantListUpdated = new Subject<V5ParticipantCli[]>().AddTo(Disposable);
            ParticipantListUpdated = participantListUpdated.AsObservable();

            leavedConference = new Subject<V5ErrorInfoCli>().AddTo(Disposable);
            LeavedConference = leavedConference.AsObservable();

            reconnectConference = new Subject<V5ConferenceInfoCli>().AddTo(Disposable);
            ReconnectConference = reconnectConference.AsObservable();

            rejecterReceived = new Subject<V5ParticipantCli>().AddTo(Disposable);
            RejecterReceived = rejecterReceived.AsObservable();

            participantStatusUpdated  = new Subject<V5ParticipantCli>().AddTo(Disposable);
            ParticipantStatusUpdated  = participantStatusUpdated.AsObservable();

            conferenceStatusUpdated = new Subject<V5ConferenceStatusCli>().AddTo(Disposable);
            ConferenceStatusUpdated = conferenceStatusUpdated.AsObservable();

            conferenceNameChangeFailed = new Subject<string>().AddTo(Disposable);
            ConferenceNameChangeFailed = conferenceNameChangeFailed.AsObservable();

            remoteSourceAdded = new Subject<V5RomoteSourceChangedCli>().AddTo(Disposable);
            RemoteSourceAdded = remoteSourceAdded.AsObservable();

            remoteSourceRemoved = new Subject<V5RomoteSourceChangedCli>().AddTo(Disposable);
            RemoteSourceRemoved = remoteSourceRemoved.AsObservable();

            selectedParticipantsUpdated = new Subject<int>().AddTo(Disposable);
            SelectedParticipantsUpdated = selectedParticipantsUpdated.AsObservable();

            asyncError = new Subject<V5ErrorInfoCli>().AddTo(Disposable);
            AsyncError = asyncError.AsObservable();
            
            remotePointerObjectAdded = new Subject<V5RemotePointer>().AddTo(Disposable);
            RemotePointerObjectAdded = remotePointerObjectAdded.AsObservable();

            inviteMailIsSent = new Subject<InviteMailIsSentArgs>().AddTo(Disposable);
            InviteMailIsSent = inviteMailIsSent.AsObservable();

            floatingWindow = new Subject<IntPtr>().AddTo(Disposable);
            FloatingWindow = floatingWindow.AsObservable();

            pastTimeStart = new Subject<Unit>().AddTo(Disposable);
            PastTimeStart = pastTimeStart.AsObservable();

            pastTimeStop = new Subject<Unit>().AddTo(Disposable);
            PastTimeStop = pastTimeStop.AsObservable();

            conferenceStatisticsNotice = new Subject<V5ConferenceStatisticsInfoCli>().AddTo(Disposable);
            ConferenceStatisticsNotice = conferenceStatisticsNotice.AsObservable();

            nowMaintenance = new Subject<NowMaintenanceArgs>().AddTo(Disposable);
            NowMaintenance = nowMaintenance.AsObservable();

            conferenceEndTimeOverNotice = new Subject<int>().AddTo(Disposable);
            ConferenceEndTimeOverNotice = conferenceEndTimeOverNotice.AsObservable();

            libFatalError = new Subject<V5ErrorInfoCli>().AddTo(Disposable);
            LibFatalError = libFatalError.AsObservable();


            watchShare = new Subject<string>().AddTo(Disposable);
            WatchShare = watchShare.AsObservable();

            unwatchShare = new Subject<Unit>().AddTo(Disposable);
            UnwatchShare = unwatchShare.AsObservable();

            selfSharingStateChanged = new Subject<SharingStateCli>().AddTo(Disposable);
            SelfSharingStateChanged = selfSharingStateChanged.AsObservable();

            calloutLegacyDeviceResult = new Subject<CalloutLegacyDeviceResultArgs>().AddTo(Disposable);
            CalloutLegacyDeviceResult = calloutLegacyDeviceResult.AsObservable();

            cpuUsageWarningInfo  = new Subject<V5AppCPUWarningCli>().AddTo(Disposable);
            CPUUsageWarningInfo  = cpuUsageWarningInfo.AsObservable();

            participantLimitInfo  = new Subject<V5AppParticipantLimitCli>().AddTo(Disposable);
            ParticipantLimitInfo  = participantLimitInfo.AsObservable();

            streamAlarmInfo  = new Subject<V5AppStreamAlarmCli>().AddTo(Disposable);
            StreamAlarmInfo  = streamAlarmInfo.AsObservable();

            dialoutFailed = new Subject<string>().AddTo(Disposable);
            DialoutFailed = dialoutFailed.AsObservable();

            videoAddressListUpdate = new Subject<V5VideoAddressCli[]>().AddTo(Disposable);
            VideoAddressListUpdate = videoAddressListUpdate.AsObservable();

            confirmJoinParticipant = new Subject<VM5ConfirmJoinParticipantCli>().AddTo(Disposable);
            ConfirmJoinParticipant = confirmJoinParticipant.AsObservable();

            cancelJoinParticipant = new Subject<VM5CancelJoinParticipantCli>().AddTo(Disposable);
            CancelJoinParticipant = cancelJoinParticipant.AsObservable();

            resultRecordStatus = new Subject<V5ResultRecordStatusInfoCli>().AddTo(Disposable);
            ResultRecordStatus = resultRecordStatus.AsObservable();

            countryCodesListUpdate = new Subject<CountryCodesListUpdateArgs>().AddTo(Disposable);
            CountryCodesListUpdate = countryCodesListUpdate.AsObservable();

            resultJoinParticipant = new Subject<VM5ResultJoinParticipantCli>().AddTo(Disposable);
            ResultJoinParticipant = resultJoinParticipant.AsObservable();

            joinToLobbySuccess = new Subject<Unit>().AddTo(Disposable);
            JoinToLobbySuccess = joinToLobbySuccess.AsObservable();

            transcribeSpeachLangUpdate = new Subject<TranscribeSpeachLangUpdateArgs>().AddTo(Disposable);
            TranscribeSpeachLangUpdate = transcribeSpeachLangUpdate.AsObservable();

            transcribeStateInfo = new Subject<V5TransStateInfoCli[]>().AddTo(Disposable);
            TranscribeStateInfo = transcribeStateInfo.AsObservable();

            transcribeLogUpdate = new Subject<object[]>().AddTo(Disposable);
            TranscribeLogUpdate = transcribeLogUpdate.AsObservable();

            transcribeOperateReceived = new Subject<V5TransOperateReceivedCli>().AddTo(Disposable);
            TranscribeOperateReceived = transcribeOperateReceived.AsObservable();

            transcribeOperateInfo = new Subject<V5TransOperateInfoCli>().AddTo(Disposable);
            TranscribeOperateInfo = transcribeOperateInfo.AsObservable();

            createQuestionnaireIsFailed = new Subject<V5ErrorInfoCli>().AddTo(Disposable);
            CreateQuestionnaireIsFailed = createQuestionnaireIsFailed.AsObservable();
            
            createQuestionnaireIsSuccess = new Subject<string>().AddTo(Disposable);
            CreateQuestionnaireIsSuccess = createQuestionnaireIsSuccess.AsObservable();
            
            questionnaireDetailIsFailed = new Subject<V5ErrorInfoCli>().AddTo(Disposable);
            QuestionnaireDetailIsFailed = questionnaireDetailIsFailed.AsObservable();

            questionnaireDetailIsSuccess = new Subject<QuestionnaireDetailIsSuccessArgs>().AddTo(Disposable);
            QuestionnaireDetailIsSuccess = questionnaireDetailIsSuccess.AsObservable();

            questionnaireListIsFailed = new Subject<V5ErrorInfoCli>().AddTo(Disposable);
            QuestionnaireListIsFailed = questionnaireListIsFailed.AsObservable();

            questionnaireListIsSuccess = new Subject<Enquete[]>().AddTo(Disposable);
            QuestionnaireListIsSuccess = questionnaireListIsSuccess.AsObservable();

            questionnaireAnswerAggregate = new Subject<QuestionnaireAnswerAggregateArgs>().AddTo(Disposable);
            QuestionnaireAnswerAggregate = questionnaireAnswerAggregate.AsObservable();

            questionnaireAnswerAggregateForQuestioner = new Subject<QuestionnaireAnswerAggregateForQuestionerArgs>().AddTo(Disposable);
            QuestionnaireAnswerAggregateForQuestioner = questionnaireAnswerAggregateForQuestioner.AsObservable();

            questionnaireAggregateEnd = new Subject<Unit>().AddTo(Disposable);
            QuestionnaireAggregateEnd = questionnaireAggregateEnd.AsObservable();
            
            questionnaireAnswerFinish = new Subject<string>().AddTo(Disposable);
            QuestionnaireAnswerFinish = questionnaireAnswerFinish.AsObservable();

            questionnaireAnswerPause = new Subject<string>().AddTo(Disposable);
            QuestionnaireAnswerPause = questionnaireAnswerPause.AsObservable();

            questionnaireAnswerResume = new Subject<QuestionnaireAnswerResumeArgs>().AddTo(Disposable);
            QuestionnaireAnswerResume = questionnaireAnswerResume.AsObservable();

            questionnaireQuestionStart = new Subject<QuestionnaireQuestionStartArgs>().AddTo(Disposable);
            QuestionnaireQuestionStart = questionnaireQuestionStart.AsObservable();

            startSharing =  new Subject<PublishSharingStateCli>().AddTo(Disposable);
            StartSharing =  startSharing.AsObservable();

            stopSharing  =  new Subject<PublishSharingStateCli>().AddTo(Disposable);
            StopSharing  =  stopSharing.AsObservable();

            remoteMuteControlInfo  =  new Subject<VM5RemoteMuteControlInfoCli>().AddTo(Disposable);
            RemoteMuteControlInfo  =  remoteMuteControlInfo.AsObservable();

            // Created with the library's default mode, which pushes the current value to each new
            // subscriber and skips assignments equal to the current value; RecordingStatus does
            // not override Equals, so every newly built instance counts as a change.
            RecordingResultAtServer = new ReactiveProperty<RecordResult>();
            RecordingStateAtJoinConference = new ReactiveProperty<RecordingStatus>();
            RecordingStateUpdate = new ReactiveProperty<RecordingStatus>();
            // Passes the mode explicitly along with a starting value: new subscribers receive the
            // current ShareWindow at once, and because ShareWindow has no Equals override, each
            // newly built instance is pushed even when its fields match the previous one; the
            // starting value also means subscribers never receive null here.
            PointingAuthorityOnSharedWindow = new ReactiveProperty<ShareWindow>(new ShareWindow(false, string.Empty, new Size(0, 0)), ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Approval and disapproval both feed this one subject, which is why it is typed as
            // bool rather than Unit.
            sendOverlayCursorApproval  =  new Subject<bool>().AddTo(Disposable);
            SendOverlayCursorApproval  =  sendOverlayCursorApproval.AsObservable();

            showOverlayCursor  =  new  Subject<VM5RcvOverlayCursorCli>().AddTo(Disposable);
            ShowOverlayCursor  =  showOverlayCursor.AsObservable();

            moveOverlayCursor  =  new  Subject<VM5RcvOverlayCursorCli>().AddTo(Disposable);
            MoveOverlayCursor  =  moveOverlayCursor.AsObservable();

            hideOverlayCursor  =  new Subject<string>().AddTo(Disposable);
            HideOverlayCursor  =  hideOverlayCursor.AsObservable();

            reconnectRunning  =  new Subject<Unit>().AddTo(Disposable);
            ReconnectRunning  =  reconnectRunning.AsObservable();

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(V5ConferenceEventSinkCli)}()");
        }

        /// <summary>
        /// Calls Dispose(false), which skips the subject cleanup, so subjects are released only by
        /// an explicit Dispose call.
        /// </summary>
        ~V5ConferenceEventSinkCli()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            // Takes the managed branch of Dispose(bool), disposing every subject registered with
            // AddTo.
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            // Managed objects are touched only on the explicit path; during finalization they may
            // already have been collected, so nothing runs when diposing is false.
            if (diposing)
            {
                // After this, pushing into any registered subject throws ObjectDisposedException,
                // so the library must stop calling the handlers once the sink is disposed.
                Disposable.Dispose();
            }
        }

        /* web api        */

        /// @brief セッション開始完了
        /// api.beginSessionからの処理成功時に発生するイベント。
        /// @param[out] userData ユーザー情報
        /// @param[out] appData アプリケーション情報
        /// @return void
        public void OnSessionLinked(V5WebAPIUserDataCli userData, V5WebAPIAppDataCli appData)
        {
            // Both arguments are wrapped in one args object because a Subject carries a single
            // value; subscribers unpack them from SessionLinkedArgs.
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnSessionLinked)}()");

            sessionLinked.OnNext(new SessionLinkedArgs(userData, appData));
        }

        /// @brief V5Liteサーバのバージョンが本クライアントとマッチしない
        /// api.beginSessionからの処理失敗時に発生するイベント。
        /// @param[out] requireVersion 期待するバージョン
        /// @return void
        public void OnVersionUnmatched(string requireVersion)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnVersionUnmatched)}()");

            // Only the required version is passed on; the client's own version is not part of the
            // notification.
            versionUnmatched.OnNext(requireVersion);
        }

        /// @brief セッション開始エラー
        /// api.beginSession からの処理失敗時に発生するイベント。
        /// @param[out] errInfo エラー情報
        /// @return void
        public void OnBeginSessionFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnBeginSessionFailed)}()");

            // Forwards the error object unchanged; no stored conference state is cleared on this
            // path.
            beginSessionFailed.OnNext(errInfo);
        }

        /* ミーティング */

        /// @brief 参加者参加通知
        /// server側から他の参加者がミーティングに参加したと通知を受けた時に発生する通知
        /// @param[out] participant 参加者
        /// @return void
        public void OnParticipantJoined(V5ParticipantCli participant)
        {
            // Reads participant.displayName for the log before publishing, so a null participant
            // stops the method here.
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnParticipantJoined({0})", participant.displayName);

            // Pushes synchronously on the caller's thread; every subscriber runs before this
            // method returns and logs its exit.
            participantJoined.OnNext(participant);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnParticipantJoined)}()");
        }

        /// @brief 参加者退出通知
        /// server側から他の参加者がミーティングに退出したと通知を受けた時に発生する通知
        /// @param[out] participant 参加者
        /// @return void
        public void OnParticipantLeaved(V5ParticipantCli participant)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnParticipantLeaved({0})", participant.displayName);

            // Same synchronous push as OnParticipantJoined; removing the participant from any list
            // is left to subscribers.
            participantLeaved.OnNext(participant);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnParticipantLeaved)}()");
        }

        /// @brief ゲストがミーティング参加を申し込んだ
        /// server側からゲストがミーティングへの参加を申し込んだと通知を受けた時に発生する通知
        /// @param[out] token 認証トークン
        /// @param[out] V5LiteURL V5Liteシーム用URL(ブラウザからアクセスした場合は、nullになります)
        /// @return void
        public void OnReceiveJoinConferenceRequest(string token, string v5LiteUrl)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnReceiveJoinConferenceRequest)}()");
            // The token is never written to the log: a non-empty token appears as three asterisks
            // and a null or empty one as an empty string.
            Logging.Instance.Log(Logging.Level.DEBUG, "OnReceiveJoinConferenceRequest:Token={0}", string.IsNullOrEmpty(token) ? string.Empty : "***");
            Logging.Instance.Log(Logging.Level.DEBUG, "OnReceiveJoinConferenceRequest:URL={0}", v5LiteUrl);

            // Both values travel together in one args object, with the URL left null when the
            // library sends null.
            receiveJoinConferenceRequest.OnNext(new ReceiveJoinConferenceRequestArgs(token, v5LiteUrl));
        }

        /// @brief ミーティング参加エラー
        /// @param[out] errInfo エラー情報
        /// @return void
        public void OnJoinConferenceFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnJoinConferenceFailed)}()");

            // Forwards the error only; ConferenceInfo keeps whatever it held before the failed
            // attempt.
            joinConferenceFailed.OnNext(errInfo);
        }

        /// @brief ミーティングに参加成功
        /// @param[out] conferenceInfo ミーティング情報
        /// @return void
        public void OnJoinedConference(V5ConferenceInfoCli conferenceInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnJoinedConference)}()");

            // Assigned before publishing so that any subscriber reading ConferenceInfo, or
            // listening to PropertyChanged, sees the new conference while handling the join.
            ConferenceInfo = conferenceInfo;

            // Subscribers run here, before RecordingStateAtJoinConference is updated below, so
            // during this notification that property still holds the value from any earlier join.
            joinedConference.OnNext(conferenceInfo);

            // Reads the status through the freshly stored ConferenceInfo, the same object as
            // conferenceInfo.conferenceStatus; it must be non-null for the debug logging below.
            V5ConferenceStatusCli conferenceStatus = ConferenceInfo.conferenceStatus;
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: participantNumber={0}", conferenceInfo.participantNumber);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: ConferenceName={0}", conferenceStatus.ConferenceName);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: RoomName={0}", conferenceStatus.RoomName);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: ConferenceURL={0}", conferenceStatus.ConferenceURL);
            // Masks the PIN like the token: after conversion to a string, a non-empty value logs
            // as three asterisks and an empty one as an empty string.
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: ConferencePinCode={0}", string.IsNullOrEmpty(Convert.ToString(conferenceStatus.ConferencePinCode)) ? string.Empty : "***");
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: DocumentSender={0}", conferenceStatus.DocumentSender);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: LegacySipAddress={0}", conferenceStatus.LegacySipAddress);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: LegacyH323Address={0}", conferenceStatus.LegacyH323Address);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: ConferenceStartTime={0}", conferenceStatus.ConferenceStartTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: ConferenceEndTime={0}", conferenceStatus.ConferenceEndTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: RemainTime={0}", conferenceStatus.RemainTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: PastTime={0}", conferenceStatus.PastTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: MaintenanceStartTime={0}", conferenceStatus.MaintenanceStartTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: MaintenanceRemainTime={0}", conferenceStatus.MaintenanceRemainTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: MaintenanceEndTime={0}", conferenceStatus.MaintenanceEndTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: isReserved={0}", conferenceStatus.isReserved);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: isRecoading={0}", conferenceStatus.isRecoading);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: OldConferenceName={0}", conferenceStatus.OldConferenceName);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: OldDocumentSender={0}", conferenceStatus.OldDocumentSender);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: OldRemainTime={0}", conferenceStatus.OldRemainTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: OldMaintenanceStartTime={0}", conferenceStatus.OldMaintenanceStartTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: OldMaintenanceRemainTime={0}", conferenceStatus.OldMaintenanceRemainTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: OldMaintenanceEndTime={0}", conferenceStatus.OldMaintenanceEndTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: OldisRecoading={0}", conferenceStatus.OldisRecoading);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: OldisLocked={0}", conferenceStatus.OldisLocked);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: ConferenceNameChanged={0}", conferenceStatus.ConferenceNameChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: DocumentSenderChanged={0}", conferenceStatus.DocumentSenderChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: RemainTimeChanged={0}", conferenceStatus.RemainTimeChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: MaintenanceStartTimeChanged={0}", conferenceStatus.MaintenanceStartTimeChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: MaintenanceRemainTimeChanged={0}", conferenceStatus.MaintenanceRemainTimeChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: MaintenanceEndTimeChanged={0}", conferenceStatus.MaintenanceEndTimeChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: isRecoadingChanged={0}", conferenceStatus.isRecoadingChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: isLockedChanged={0}", conferenceStatus.isLockedChanged);
            // selfParticipant is dereferenced here, so the join info must carry the local
            // participant.
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: selfParticipant.id={0}", conferenceInfo.selfParticipant.id);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: displayName={0}", conferenceInfo.selfParticipant.displayName);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnJoinedConference: autoRecord={0}", conferenceInfo.conferenceStatus.autoRecord);

            // Derives the join-time recording state; for example isRecoading true, a
            // RecordStartStatus whose displayName is host, and autoRecord VM5_RT_AUTO give
            // RecordingStatus(true, host, AUTO).
            RecordingStateAtJoinConference.Value = CreateRecordingStatus(conferenceInfo.conferenceStatus);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnJoinedConference)}()");
        }

        /// @brief ミーティングから退出完了
        /// api.leaveConferenceFromWith からの処理完了時に発生する通知。
        /// @param[out] errInfo エラー情報
        /// @return void
        public void OnLeavedConference(V5ErrorInfoCli errInfo)
        {
            // Reads reason and status before publishing, so errInfo must be non-null.
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnLeavedConference() Reason : {0}, Status : {1}", errInfo.reason, errInfo.status);

            // The leave result is published without clearing ConferenceInfo or ConferenceStatus;
            // both keep their last values.
            leavedConference.OnNext(errInfo);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnLeavedConference)}()");
        }

        /// @brief 参加者リストが更新された
        /// 自動でServer側に追従して更新され、V5LiteアプリケーションにI/Fを通して通知される。
        /// @param[out] participants 更新された参加者
        /// @param[out] length 参加者の数
        /// @return void
        public void OnParticipantListUpdated(V5ParticipantCli[] participants, uint length)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnParticipantListUpdated)}()");

            // Only the array is published; length is dropped here.
            participantListUpdated.OnNext(participants);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnParticipantListUpdated)}()");
        }

        /// @brief 会議に参加している参加者の状態が更新された
        /// @param[out] participant 会議に参加している参加者の情報
        /// @return void
        public void OnParticipantStatusUpdated(V5ParticipantCli participant)
        {
            // Logs name, status and permissions in one line before publishing, so participant must
            // be non-null.
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnParticipantStatusUpdated() Name: {0}, Status: {1}, Permission: {2}", participant.displayName, participant.status, participant.permissions);

            participantStatusUpdated.OnNext(participant);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnParticipantStatusUpdated)}()");
        }

        public void OnConferenceStatusUpdated(V5ConferenceStatusCli conferenceStatus)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnConferenceStatusUpdated)}()");

            // The recording stream changes only when the library flags a change in recording
            // state, so an update whose only change is, say, RemainTimeChanged leaves
            // RecordingStateUpdate untouched.
            if (conferenceStatus.isRecoadingChanged)
            {
                RecordingStateUpdate.Value = CreateRecordingStatus(conferenceStatus);
            }

            // Published before the stored state changes, so during this notification
            // ConferenceStatus and ConferenceInfo.conferenceStatus still hold the previous status;
            // subscribers can compare against them or use the pushed value.
            conferenceStatusUpdated.OnNext(conferenceStatus);

            // Setting the property raises PropertyChanged for ConferenceStatus.
            ConferenceStatus = conferenceStatus;
            // Writes into the stored ConferenceInfo so later readers, such as OnPastTimeStart, see
            // the new status; this requires a join or reconnect to have stored ConferenceInfo
            // first, and it raises no PropertyChanged for ConferenceInfo.
            ConferenceInfo.conferenceStatus = conferenceStatus;

            // From here on the log reads the stored ConferenceStatus, which now equals the pushed
            // value.
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: participantNumber={0}", ConferenceInfo.participantNumber);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: ConferenceName={0}", ConferenceStatus.ConferenceName);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: RoomName={0}", ConferenceStatus.RoomName);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: ConferenceURL={0}", ConferenceStatus.ConferenceURL);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: ConferencePinCode={0}", string.IsNullOrEmpty(Convert.ToString(ConferenceStatus.ConferencePinCode)) ? string.Empty : "***");
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: DocumentSender={0}", ConferenceStatus.DocumentSender);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: LegacySipAddress={0}", ConferenceStatus.LegacySipAddress);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: LegacyH323Address={0}", ConferenceStatus.LegacyH323Address);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: ConferenceStartTime={0}", ConferenceStatus.ConferenceStartTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: ConferenceEndTime={0}", ConferenceStatus.ConferenceEndTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: RemainTime={0}", ConferenceStatus.RemainTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: PastTime={0}", ConferenceStatus.PastTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: MaintenanceStartTime={0}", ConferenceStatus.MaintenanceStartTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: MaintenanceRemainTime={0}", ConferenceStatus.MaintenanceRemainTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: MaintenanceEndTime={0}", ConferenceStatus.MaintenanceEndTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: isReserved={0}", ConferenceStatus.isReserved);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: isRecoading={0}", ConferenceStatus.isRecoading);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: OldConferenceName={0}", ConferenceStatus.OldConferenceName);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: OldDocumentSender={0}", ConferenceStatus.OldDocumentSender);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: OldRemainTime={0}", ConferenceStatus.OldRemainTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: OldMaintenanceStartTime={0}", ConferenceStatus.OldMaintenanceStartTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: OldMaintenanceRemainTime={0}", ConferenceStatus.OldMaintenanceRemainTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: OldMaintenanceEndTime={0}", ConferenceStatus.OldMaintenanceEndTime);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: OldisRecoading={0}", ConferenceStatus.OldisRecoading);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: OldisLocked={0}", ConferenceStatus.OldisLocked);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: ConferenceNameChanged={0}", ConferenceStatus.ConferenceNameChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: DocumentSenderChanged={0}", ConferenceStatus.DocumentSenderChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: RemainTimeChanged={0}", ConferenceStatus.RemainTimeChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: MaintenanceStartTimeChanged={0}", ConferenceStatus.MaintenanceStartTimeChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: MaintenanceRemainTimeChanged={0}", ConferenceStatus.MaintenanceRemainTimeChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: MaintenanceEndTimeChanged={0}", ConferenceStatus.MaintenanceEndTimeChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: isRecoadingChanged={0}", ConferenceStatus.isRecoadingChanged);
            Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceStatusUpdated: isLockedChanged={0}", ConferenceStatus.isLockedChanged);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnConferenceStatusUpdated)}()");
        }

        /// <summary>
        /// Builds the immutable RecordingStatus used by the join, reconnect and status-update
        /// paths, combining the recording flag, a user name and the recording type.
        /// </summary>
        private RecordingStatus CreateRecordingStatus(V5ConferenceStatusCli conferenceStatus)
        {
            string recUser = string.Empty;
            // While recording, the name comes from the record-start entry; otherwise it comes from
            // the record-stop entry.
            if (conferenceStatus != null && conferenceStatus.isRecoading)
            {
                // A missing start entry yields an empty string instead of an exception.
                recUser = conferenceStatus.RecordStartStatus != null ? conferenceStatus.RecordStartStatus.displayName : string.Empty;
            }
            else
            {
                // Same fallback for the stop entry: when RecordStopStatus is null the name is an
                // empty string.
                recUser = conferenceStatus.RecordStopStatus != null ? conferenceStatus.RecordStopStatus.displayName : string.Empty;
            }

            RecordingStatus.RecordType recType;
            // Maps the library's recording type onto RecordType one to one; any value outside the
            // three known cases is treated as MANUAL, so VM5_RT_FORCE gives FORCE while an
            // unlisted value gives MANUAL.
            switch (conferenceStatus.autoRecord)
            {
                case V5RecordingType_tag.VM5_RT_MANUAL:
                    recType = RecordingStatus.RecordType.MANUAL;
                    break;
                case V5RecordingType_tag.VM5_RT_AUTO:
                    recType = RecordingStatus.RecordType.AUTO;
                    break;
                case V5RecordingType_tag.VM5_RT_FORCE:
                    recType = RecordingStatus.RecordType.FORCE;
                    break;
                default:    
                    recType = RecordingStatus.RecordType.MANUAL;
                    break;
            }

            // Worked example: isRecoading false, RecordStopStatus null and autoRecord VM5_RT_AUTO
            // produce RecordingStatus(false, empty string, AUTO).
            return new RecordingStatus(conferenceStatus.isRecoading, recUser, recType);
        }

        /// @brief ミーティング名変更失敗
        /// api.updateConferenceNameから変更失敗時に発生する。
        /// @param[out] nowConferenceName 現在の会議名
        /// @return void
        public void OnConferenceNameChangeFailed(string nowConferenceName)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnConferenceNameChangeFailed)}()");

            // Publishes the name still in force so subscribers can restore it in the display.
            conferenceNameChangeFailed.OnNext(nowConferenceName);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnConferenceNameChangeFailed)}()");
        }

        /// @brief 共有表示追加イベント
        /// 画面共有を表示の通知。
        /// @param[out] added 追加情報
        /// @return void
        public void OnRemoteSourceAdded(V5RomoteSourceChangedCli added)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnRemoteSourceAdded)}()");

            // Forwards the added-source info unchanged; no list of sources is kept here.
            remoteSourceAdded.OnNext(added);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnRemoteSourceAdded)}()");
        }

        /// @brief 共有表示削除イベント
        /// 画面共有を非表示の通知。
        /// @param[out] removed 非表示の情報
        /// @return void
        public void OnRemoteSourceRemove(V5RomoteSourceChangedCli removed)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnRemoteSourceRemove)}()");

            // Forwards the removed-source info unchanged, mirroring OnRemoteSourceAdded.
            remoteSourceRemoved.OnNext(removed);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnRemoteSourceRemove)}()");
        }

        /// @brief 選択されている参加者が更新された
        /// @param[out] number 選択されている参加者の人数
        /// @return void
        public void OnSelectedParticipantsUpdated(int number)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnSelectedParticipantsUpdated({0})", number);

            // The count is logged on entry and on exit around the synchronous push.
            selectedParticipantsUpdated.OnNext(number);

            Logging.Instance.Log(Logging.Level.NORMAL, "[Out] OnSelectedParticipantsUpdated({0})", number);
        }

        /// @brief 会議にリコネクト成功
        /// @param[out] conferenceInfo 会議情報
        /// @return void
        public void OnReconnectConference(V5ConferenceInfoCli conferenceInfo)
        {
            // BeginInvoke queues the work on the UI dispatcher and returns at once, so the
            // library's callback thread is released before subscribers, ConferenceInfo and the
            // recording property are updated; the other handlers, by contrast, run synchronously
            // on whatever thread calls them.
            uiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnReconnectConference)}()");

                // Published before ConferenceInfo is replaced, so subscribers still see the
                // previous conference object in that property; this order is the reverse of
                // OnJoinedConference.
                reconnectConference.OnNext(conferenceInfo);
                ConferenceInfo = conferenceInfo;
                // Refreshes the join-time recording property from the reconnect snapshot, with the
                // same derivation OnJoinedConference uses, so the recording property follows the
                // latest snapshot.
                RecordingStateAtJoinConference.Value = CreateRecordingStatus(conferenceInfo.conferenceStatus);

                Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnReconnectConference)}()");
            }));
        }

        /// @brief 非同期通信イベント
        /// @param[out] errInfo エラー情報
        /// @return void
        public void OnAsyncError(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnAsyncError)}()");

            // Forwards the error object unchanged to AsyncError subscribers.
            asyncError.OnNext(errInfo);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnAsyncError)}()");
        }

        /// @brief 共有表示ウィンドウポインティング許可通知イベント
        /// @param[out] window 表示ウィンドウ情報
        /// @return void
        public void OnSharingWindowPointingApproval(V5RemoteDesktopInfo window)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnSharingWindowPointingApproval)}()");

            // Converts the library's width and height into a WPF Size; for example a 1280 by 720
            // window gives Size(1280, 720), and WPF's Size rejects negative dimensions with an
            // ArgumentException.
            PointingAuthorityOnSharedWindow.Value = new ShareWindow(
                isAllow: true,
                uri: window.Uri,
                size: new System.Windows.Size(window.Size.width, window.Size.height));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnSharingWindowPointingApproval)}()");
        }

        /// @brief 共有表示ウィンドウポインティング剥奪通知イベント
        /// @param[out] uri 表示ウィンドウ情報
        /// @return void
        public void OnSharingWindowPointingDisapproval(string uri)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnSharingWindowPointingDisapproval)}()");

            // Revocation keeps the uri but resets the size to 0 by 0, the same shape as the
            // starting value, so subscribers tell the states apart by IsAllow and uri.
            PointingAuthorityOnSharedWindow.Value = new ShareWindow(
                isAllow: false,
                uri: uri,
                size: new System.Windows.Size(0, 0));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnSharingWindowPointingDisapproval)}()");
        }

        /// @biief ミーティング記録状態通知
        /// api.startRecord,api.stopRecordからの処理完了時に発生する通知。
        /// 通知内容はミーティング記録を開始/終了したユーザー、ミーティング記録状態、ミーティング記録ファイルセンタのURL、指定したRoomパスワード
        /// @param[out] status 記録結果情報
        /// @return void
        public void OnResultRecordStatus(V5ResultRecordStatusInfoCli status)
        {
            // status must be non-null because its status and reason are logged before publishing.
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnResultRecordStatus status : {0}, reason : {1}", status.status, status.reason);

            resultRecordStatus.OnNext(status);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnResultRecordStatus)}()");
        }

        /// @brief V5RemotePointerオブジェクト追加
        /// ポインティング機能が有効な共有を受信した場合に発生する。
        /// @param[out] pointer V5RemotePointerのインスタンス
        /// @return void
        public void OnRemotePointerObjectAdded(V5RemotePointer pointer)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnRemotePointerObjectAdded)}()");

            // Pushes the pointer object itself, so subscribers share the library's instance.
            remotePointerObjectAdded.OnNext(pointer);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnRemotePointerObjectAdded)}()");

        }

        /// @brief 招集メール発送結果
        /// scene.inviteParticipantsByMail関数実行後に送られてくる
        /// @param[out] errInfo エラー情報
        ///  status メール結果(status値は"success","visibledParticipantMax","invisibledParticipantMax","sendingError")
        ///  mailAddress どのメールアドレスにメールを送ったか
        /// @return void
        public void OnInviteMailIsSent(V5ErrorInfoCli errInfo, string status, string mailAddress)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnInviteMailIsSent)}()");

            // One args object per mail result, so each address's outcome arrives as its own
            // notification.
            inviteMailIsSent.OnNext(new InviteMailIsSentArgs(errInfo, status, mailAddress));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnInviteMailIsSent)}()");
        }

        /// @brief フローティングウィンドウ作成
        /// @param[out] hWnd ウィンドウハンドル
        /// @return void
        public void OnFloatingWindow(IntPtr hWnd)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnFloatingWindow)}()");

            // The handle is pushed as a plain IntPtr; subscribers decide what to do with the
            // window.
            floatingWindow.OnNext(hWnd);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnFloatingWindow)}()");
        }

        /// @brief 参加拒否
        /// @return void
        public void OnRcvRejectParticipant(V5ParticipantCli participant)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnRcvRejectParticipant)}()");

            // Forwards the participant object to RejecterReceived.
            rejecterReceived.OnNext(participant);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnRcvRejectParticipant)}()");
        }

        /// @brief 経過時間計測:開始
        /// 経過時間計測開始要求を実行したときに発生する
        /// @return void
        public void OnPastTimeStart()
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnPastTimeStart)}()");

            // Reads the elapsed time from the stored ConferenceInfo, so a join or reconnect must
            // have stored it before this callback arrives.
            Logging.Instance.Log(Logging.Level.DEBUG, "OnPastTimeStart:PastTime={0}", ConferenceInfo.conferenceStatus.PastTime);
            // Unit carries no data; subscribers read any elapsed value from the conference state
            // themselves.
            pastTimeStart.OnNext(Unit.Default);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnPastTimeStart)}()");
        }

        /// @brief 経過時間計測:停止
        /// 経過時間計測終了要求を実行したときに発生する
        /// @return void
        public void OnPastTimeStop()
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnPastTimeStop)}()");

            // No stored state changes on stop; only the Unit signal is sent.
            pastTimeStop.OnNext(Unit.Default);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnPastTimeStop)}()");
        }

        /// @brief ミーティング監視情報:監視通知
        /// @param[out] info 監視情報
        /// @return void
        public void OnConferenceStatisticsNotice(V5ConferenceStatisticsInfoCli info)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnConferenceStatisticsNotice)}()");

            // Forwards the statistics object without keeping a copy.
            conferenceStatisticsNotice.OnNext(info);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnConferenceStatisticsNotice)}()");
        }
        
        /// @brief 会議室定期メンテナンス通知
        /// @param[out] maintenanceStartTime  メンテナンスの開始時間(タイムスタンプ)
        /// @param[out] maintenanceEndTime  メンテナンスの終了時間(タイムスタンプ)
        /// @return void
        public void OnNowMaintenance(long maintenanceStartTime, long maintenanceEndTime)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnNowMaintenance)}()");

            // Both timestamps are passed through untouched; no conversion to DateTime happens
            // here.
            nowMaintenance.OnNext(new NowMaintenanceArgs(maintenanceStartTime, maintenanceEndTime));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnNowMaintenance)}()");
        }

        /// @brief ミーティング終了時間超過通知
        /// 終了時刻をxx分間経過した場合
        /// @param[out] minute 終了時刻を何分経過したか
        /// @return void
        public void OnConferenceEndTimeOverNotice(int minute)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnConferenceEndTimeOverNoticeEvent({0})", minute);

            // The minute count is logged on entry and exit and published as an int.
            conferenceEndTimeOverNotice.OnNext(minute);

            Logging.Instance.Log(Logging.Level.NORMAL, "[Out] OnConferenceEndTimeOverNoticeEvent({0})", minute);
        }

        /// @brief Shared回復不可能なエラーを通知
        /// @param[out] errInfo エラー情報
        ///  内部エラーを通知
        ///   reason 　メッセージ
        ///   status  結果
        /// @return void
        public void OnLibFatalError(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnLibFatalError)}()");

            // Publishes the fatal error without any local cleanup; reaction is left to
            // subscribers.
            libFatalError.OnNext(errInfo);
        }

        /// @brief アンケート作成失敗通知
        /// @param[out] errInfo エラー情報
        /// @return void
        public void OnCreateEnqueteIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnCreateEnqueteIsFailed)}()");
            
            // Failure is published on its own stream; success arrives through
            // OnCreateEnqueteIsSuccess instead.
            createQuestionnaireIsFailed.OnNext(errInfo);
            
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnCreateEnqueteIsFailed)}()");
        }
        
        /// @brief アンケート作成成功通知
        /// @param[out] enqueteID 作成したアンケートのID
        /// @return void
        public void OnCreateEnqueteIsSuccess(string enqueteID)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnCreateEnqueteIsSuccess)}()");
            
            createQuestionnaireIsSuccess.OnNext(enqueteID);
            
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnCreateEnqueteIsSuccess)}()");
        }
        
        /// @brief アンケート詳細（設問と選択肢）取得失敗通知
        /// @param[out] errInfo エラー情報
        /// @return void
        public void OnEnqueteDetailIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteDetailIsFailed)}()");
            
            questionnaireDetailIsFailed.OnNext(errInfo);
            
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteDetailIsFailed)}()");
        }

        /// @brief アンケート詳細（設問と選択肢）取得成功通知
        /// @param[out] enquete アンケート詳細
        /// @param[out] attrList アンケート設問/選択肢
        /// @return void
        public void OnEnqueteDetailIsSuccess(Enquete enquete, EnqueteAttribute[] attrList)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteDetailIsSuccess)}()");
            
            // Packs the questionnaire and its attribute array into one args object.
            questionnaireDetailIsSuccess.OnNext(new QuestionnaireDetailIsSuccessArgs(enquete, attrList));
            
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteDetailIsSuccess)}()");
        }
        
        /// @brief アンケート一覧取得失敗通知
        /// @param[out] errInfo エラー情報
        /// @return void
        public void OnEnqueteListIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteListIsFailed)}()");
            
            // Failure of the list request is kept apart from the detail and creation failures,
            // each on its own stream.
            questionnaireListIsFailed.OnNext(errInfo);
            
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteListIsFailed)}()");
        }
        
        /// @brief アンケート一覧取得成功通知
        /// @param[out] enqueteList アンケート詳細
        /// @return void
        public void OnEnqueteListIsSuccess(Enquete[] enqueteList)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteListIsSuccess)}()");
            
            // Forwards the array unchanged, including when it is empty.
            questionnaireListIsSuccess.OnNext(enqueteList);
            
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteListIsSuccess)}()");
        }
        
        /// @brief アンケート集計通知
        /// @param[out] enqueteID アンケート集計を通知する設問ID
        /// @param[out] enqueteInfo アンケート設問情報
        /// @param[out] numAnswers 回答者数
        /// @param[out] aggregateList 集計通知情報 : 随時更新   設問番号としての意味ではない。
        /// @param[out] attrCount 設問/選択肢情報数
        /// @param[out] answerList 集計通知情報 : 全量    設問の番号と集計された数値の連想配列が返される。
        /// @param[out] unanswerList 未回答者リスト
        /// @param[out] mismatchVer  アンケートバージョン不一致フラグ
        /// @return void
        public void OnEnqueteAnswerAggregate(string enqueteID, EnqueteInfo enqueteInfo, int numAnswers, int[] aggregateList, uint attrCount, EnqueteAnswerAggregate[] answerList, EnqueteAnswerUnanswered[] unAnswerList, bool mismatchVer)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteAnswerAggregate)}()");
            
            // One callback feeds two streams in fixed order: the full aggregate first, then the
            // questioner view; subscribers of the second can rely on the first having been
            // notified already.
            questionnaireAnswerAggregate.OnNext(new QuestionnaireAnswerAggregateArgs(enqueteID, enqueteInfo, numAnswers, aggregateList, attrCount, answerList));
            // enqueteInfo is read for its QuestionType, so it must be non-null; unAnswerList and
            // mismatchVer reach subscribers only through this stream.
            questionnaireAnswerAggregateForQuestioner.OnNext(new QuestionnaireAnswerAggregateForQuestionerArgs(enqueteInfo.QuestionType, answerList, unAnswerList, mismatchVer));
            
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteAnswerAggregate)}()");
        }

        /// @brief アンケート集計終了通知
        /// @return void
        public void OnEnqueteAnswerAggregateEnd()
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteAnswerAggregateEnd)}()");
            
            // Unit only: the end of aggregation has no payload.
            questionnaireAggregateEnd.OnNext(Unit.Default);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteAnswerAggregateEnd)}()");
        }

        /// @brief アンケート終了通知
        /// @param[out] enqueteID 終了したアンケートのID
        /// @return void
        public void OnEnqueteAnswerFinish(string enqueteID)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteAnswerFinish)}()");
            
            // Carries only the questionnaire identifier.
            questionnaireAnswerFinish.OnNext(enqueteID);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteAnswerFinish)}()");
        }
        
        /// @brief アンケート一時停止通知
        /// @param[out] enqueteID 一時停止するアンケートのID
        /// @return void
        public void OnEnqueteAnswerPause(string enqueteID)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteAnswerPause)}()");
            
            // Carries only the questionnaire identifier, like the finish notification.
            questionnaireAnswerPause.OnNext(enqueteID);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteAnswerPause)}()");
        }

        /// @brief アンケート再開通知
        /// @param[out] enqueteID 再開したの設問情報
        /// @param[out] enqueteInfo 再開したの設問情報
        /// @param[out] attrCount 設問/選択肢情報数
        /// @param[out] attrLabelList 設問/選択肢情報
        /// @return void
        public void OnEnqueteAnswerResume(string enqueteID, EnqueteInfo enqueteInfo, uint attrCount, EnqueteAttributeLabel[] attrLabelList)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteAnswerResume)}()");
            
            // Packs all four resume arguments into one args object.
            questionnaireAnswerResume.OnNext(new QuestionnaireAnswerResumeArgs(enqueteID, enqueteInfo, attrCount, attrLabelList));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteAnswerResume)}()");
        }

        /// @brief アンケート開始通知
        /// @param[out] enqueteID アンケート開始するアンケートのID
        /// @param[out] enqueteInfo 選択されたアンケートの情報
        /// @param[out] attrCount 設問/選択肢情報数
        /// @param[out] attrLabelList 設問/選択肢情報
        /// @param[out] pauseAnswerEnquete アンケート回答一時停止になっているか
        /// @return void
        public void OnEnqueteQuestionStart(string enqueteID, EnqueteInfo enqueteInfo, uint attrCount, EnqueteAttributeLabel[] attrLabelList, bool pauseAnswerEnquete)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnEnqueteQuestionStart)}()");
            
            // Packs the start arguments, including whether answering starts paused, into one args
            // object.
            questionnaireQuestionStart.OnNext(new QuestionnaireQuestionStartArgs(enqueteID, enqueteInfo, attrCount, attrLabelList, pauseAnswerEnquete));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnEnqueteQuestionStart)}()");
        }

        /// @brief 画面共有開始通知
        /// 受信準備が完了し、画面共有表示時に発生する。
        /// @param[out] uri 共有表示を識別するユニーク文字列(uri:局所打合側での接続先)
        /// @return void
        public void OnWatchShare(string uri)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnWatchShare)}()");

            // Forwards the share uri unchanged.
            watchShare.OnNext(uri);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnWatchShare)}()");
        }

        /// @brief 画面共有受信終了通知
        /// ネットワーク切断などで共有受信が終了した場合に発生する
        /// @return void
        public void OnUnwatchShare()
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnUnwatchShare)}()");

            // Unit only: the end of receiving carries no identifier, so subscribers cannot tell
            // which share ended from this signal alone.
            unwatchShare.OnNext(Unit.Default);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnUnwatchShare)}()");
        }

        /// @brief 自己の画面共有状態通知
        /// @param[out] sharingState 自己の画面共有状態
        /// @return void
        public void OnSelfSharingState(SharingStateCli sharingState)
        {
            // Logs selfRenderingState and type before publishing, so sharingState must be
            // non-null.
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnSelfSharingState selfRenderingState : {0}, type : {1}", sharingState.selfRenderingState, sharingState.type);

            selfSharingStateChanged.OnNext(sharingState);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnSelfSharingState)}");
        }

        /// @brief レガシー機器への発呼結果通知
        /// @param[out] result 発呼結果
        /// @param[out] address 発呼アドレス
        /// @return void
        public void OnCalloutLegacyDeviceResult(bool result, string address)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnCalloutLegacyDeviceResult)}()");

            // Packs the success flag and the address into one args object.
            calloutLegacyDeviceResult.OnNext(new CalloutLegacyDeviceResultArgs(result, address));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnCalloutLegacyDeviceResult)}()");
        }

        /// @brief CPU高負荷警告を通知
        /// @param[out] info CPU高負荷情報
        /// @return void
        public void OnCPUUsageWarningInfo(V5AppCPUWarningCli info)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnCPUUsageWarningInfo)}()");

            // Forwards the CPU warning object unchanged.
            cpuUsageWarningInfo.OnNext(info);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnCPUUsageWarningInfo)}()");
        }

        /// @brief 参加者数制限を通知
        /// @param[out] info 参加者数制限情報
        /// @return void
        public void OnParticipantLimitInfo(V5AppParticipantLimitCli info)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnParticipantLimitInfo)}()");

            // Forwards the participant-limit object unchanged.
            participantLimitInfo.OnNext(info);
        }

        /// @brief ハードウェア使用状況警告を通知
        /// @param[out] info 配信状況外部通知情報
        /// @return void
        public void OnStreamAlarmInfo(V5AppStreamAlarmCli info)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnStreamAlarmInfo)}()");

            // Forwards the stream alarm object unchanged.
            streamAlarmInfo.OnNext(info);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnStreamAlarmInfo)}()");
        }

        /// @brief 招聘結果通知
        /// @param[out] address 招聘に失敗したアドレス
        /// @return void
        public void OnDialoutFailed(string address)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnDialoutFailed)}()");

            // Forwards only the failed address; no error object accompanies it.
            dialoutFailed.OnNext(address);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnDialoutFailed)}()");
        }

        /// @brief アドレス情報の更新通知
        /// @param[out] address アドレス情報
        /// @return void
        public void OnVideoAddressListUpdate(V5VideoAddressCli[] address)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnVideoAddressListUpdate)}()");

            // Forwards the address array unchanged.
            videoAddressListUpdate.OnNext(address);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnVideoAddressListUpdate)}()");
        }
        
        /// @brief 市外局番情報の更新通知
        /// @param[out] codes 市外局番情報
        /// @param[out] num 市外局番情報数
        /// @return void
        public void OnCountryCodesListUpdate(V5CountryCodeCli[] codes, int num)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnVideoAddressListUpdate)}()");
            
            // Packs the codes with num into one args object, keeping the count the library sent.
            countryCodesListUpdate.OnNext(new CountryCodesListUpdateArgs(codes, num));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnVideoAddressListUpdate)}()");
        }

        /// @brief 文字起こし言語情報の更新通知
        /// @param[out] speechSourceLangList 音声の言語リスト情報
        /// @param[out] speechTransLangList  翻訳先の言語リスト情報
        /// @return void
        public void OnTranscribeSpeachLangUpdate(VM5SpeechLanguageType_tag type, V5TransSpeechLangCli[] speechSourceLangList, V5TransSpeechLangCli[] speechTransLangList)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnTranscribeSpeachLangUpdate)}()");

            // Packs the language type with both language arrays.
            transcribeSpeachLangUpdate.OnNext(new TranscribeSpeachLangUpdateArgs(type, speechSourceLangList, speechTransLangList));

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnTranscribeSpeachLangUpdate)}()");
        }

        /// @brief 文字起こし状態の更新通知
        /// @param[out] stateList 文字起こし状態情報のリスト
        /// @return void
        public void OnTranscribeStateInfo(V5TransStateInfoCli[] stateList)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnTranscribeStateInfo)}()");

            // Forwards the state array unchanged.
            transcribeStateInfo.OnNext(stateList);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnTranscribeStateInfo)}()");
        }

        /// @brief 文字起こしログ更新通知
        /// @param[out] transLogList 文字起こしログリスト
        /// @return void
        public void OnTranscribeLogUpdate(object[] transLogList)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnTranscribeLogUpdate)}()");

            // The list is forwarded as object[] without inspecting or casting its elements.
            transcribeLogUpdate.OnNext(transLogList);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnTranscribeLogUpdate)}()");
        }

        /// @brief 文字起こし操作要求の受信
        /// @param[out] operationRequest 操作要求
        /// @return void
        public void OnTranscribeOperateReceived(V5TransOperateReceivedCli operationRequest)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnTranscribeOperateReceived)}()");

            // Forwards the received request unchanged.
            transcribeOperateReceived.OnNext(operationRequest);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnTranscribeOperateReceived)}()");
        }

        /// @brief 操作要求もしくは代理投票要求の結果
        /// @param[out] operateInfo 操作要求もしくは代理投票要求の結果
        /// @return void
        public void OnTranscribeOperateInfo(V5TransOperateInfoCli operateInfo)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnTranscribeOperateInfo)}()");

            // Forwards the result object unchanged.
            transcribeOperateInfo.OnNext(operateInfo);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnTranscribeOperateInfo)}()");
        }

        /// @brief 許可・拒否の結果通知
        /// @param[out] result 許可・拒否の結果
        /// @return void
        public void OnResultJoinParticipant(VM5ResultJoinParticipantCli result)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnResultJoinParticipant)}()");

            // Forwards the permit or reject result unchanged.
            resultJoinParticipant.OnNext(result);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnResultJoinParticipant)}()");
        }

        /// @brief ロビーへの入場成功通知
        /// @return void
        public void OnJoinToLobbySuccess()
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnJoinToLobbySuccess)}()");

            // Unit only: entering the lobby carries no payload.
            joinToLobbySuccess.OnNext(Unit.Default);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnJoinToLobbySuccess)}()");
        }

        /// @brief 参加者の参加許可要求申請
        /// @param[out] participant 申請を行った参加者
        /// @return void
        public void OnConfirmJoinParticipant(VM5ConfirmJoinParticipantCli participant)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnConfirmJoinParticipant)}()");

            // Forwards the request object; answering it is left to subscribers.
            confirmJoinParticipant.OnNext(participant);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnConfirmJoinParticipant)}()");
        }

        /// @brief 申請している参加者が参加の要求を取消し(キャンセル)したことの通知
        /// @param[out] participant 参加取消しをした参加者
        /// @return void
        public void OnCancelJoinParticipant(VM5CancelJoinParticipantCli participant)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnCancelJoinParticipant)}()");

            // Forwards the cancellation object so subscribers can drop the pending request.
            cancelJoinParticipant.OnNext(participant);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnCancelJoinParticipant)}()");
        }

        /// @brief 画面共有開始成功通知
        /// @param[out]state 画面共有状態
        /// @return void
        public void OnStartSharing(PublishSharingStateCli state)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnStartSharing)}()");

            // Forwards the sharing state reported when sharing started.
            startSharing.OnNext(state);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnStartSharing)}()");
        }

        /// @brief 画面共有配信終了通知
        /// @param[out] 自分の表示を反映する
        /// @return void
        public void OnStopSharing(PublishSharingStateCli state)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnStopSharing)}()");
            
            // Forwards the sharing state reported when sharing stopped.
            stopSharing.OnNext(state);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnStopSharing)}()");
        }

        /// @brief リモートミュート操作受信通知
        /// @param[out] info 操作情報
        /// @return void
        public void OnRemoteMuteControlInfo(VM5RemoteMuteControlInfoCli info)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnRemoteMuteControlInfo)}");

            // Publishes the mute request; the log after it reads displayName, device and muteState
            // from info, so info must be non-null.
            remoteMuteControlInfo.OnNext(info);

            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnRemoteMuteControlInfo Name : {0}, Device : {1}, State : {2}", info.displayName, info.device, info.muteState);
        }

        /// @brief オーバーレイカーソル情報送信許可
        /// @return void
        public void OnSendOverlayCursorApproval()
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnSendOverlayCursorApproval)}()");
            // Approval and disapproval share sendOverlayCursorApproval, so one subscription
            // receives both; approval pushes true.
            sendOverlayCursorApproval.OnNext(true);
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnSendOverlayCursorApproval)}()");
        }

        /// @brief オーバーレイカーソル情報送信拒否
        /// @return void
        public void OnSendOverlayCursorDisapproval()
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnSendOverlayCursorDisapproval)}()");
            // Disapproval pushes false into the same subject.
            sendOverlayCursorApproval.OnNext(false);
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnSendOverlayCursorDisapproval)}()");
        }

        /// @brief オーバーレイカーソル表示
        /// @param[out] vm5RcvOverlayCursorCli オーバーレイカーソル情報
        /// @return void
        public void OnShowOverlayCursor(VM5RcvOverlayCursorCli vm5RcvOverlayCursorCli)
        {
            // Logs pid and coordinates before publishing, so the cursor object must be non-null;
            // it is then pushed unchanged.
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnShowOverlayCursor() PID: {0}, X: {1}, Y: {2}", vm5RcvOverlayCursorCli.pid, vm5RcvOverlayCursorCli.x, vm5RcvOverlayCursorCli.y);
            showOverlayCursor.OnNext(vm5RcvOverlayCursorCli);
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnShowOverlayCursor)}()");
        }

        /// @brief オーバーレイカーソル移動
        /// @param[out] vm5RcvOverlayCursorCli オーバーレイカーソル情報
        /// @return void
        public void OnMoveOverlayCursor(VM5RcvOverlayCursorCli vm5RcvOverlayCursorCli)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnMoveOverlayCursor() PID: {0}, X: {1}, Y: {2}", vm5RcvOverlayCursorCli.pid, vm5RcvOverlayCursorCli.x, vm5RcvOverlayCursorCli.y);
            // Same logging and push as show; only the target subject differs.
            moveOverlayCursor.OnNext(vm5RcvOverlayCursorCli);
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnMoveOverlayCursor)}()");
        }

        /// @brief オーバーレイカーソル非表示
        /// @param[out] pid オーバーレイカーソルを消すプロセスユニーク番号文字列
        /// @return void
        public void OnHideOverlayCursor(string pid)
        {
            Logging.Instance.Log(Logging.Level.NORMAL, "[In] OnHideOverlayCursor() PID: {0}", pid);
            // Only the pid string is pushed.
            hideOverlayCursor.OnNext(pid);
            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnHideOverlayCursor)}()");

        }

        /// @brief 再接続が開始された
        /// 会議の再接続開始時に呼ばれる。再接続に入った事の通知
        /// @return void
        public void OnReconnectRunning()
        {
            Logging.Instance.Log(Logging.Level.NORMAL, $"[In] {nameof(OnReconnectRunning)}()");

            // Only signals the start; ConferenceInfo stays unchanged until OnReconnectConference
            // runs.
            reconnectRunning.OnNext(Unit.Default);

            Logging.Instance.Log(Logging.Level.NORMAL, $"[Out] {nameof(OnReconnectRunning)}()");
        }

        /// <summary>
        /// These explicit implementations forward each interface call to the public method of the
        /// same name, so a call through IV5ConferenceEventSinkCli and a direct call share one path;
        /// any change belongs in the public method.
        /// </summary>
        void IV5ConferenceEventSinkCli.OnSessionLinked(V5WebAPIUserDataCli userInfo, V5WebAPIAppDataCli appInfo)
        {
            OnSessionLinked(userInfo, appInfo);
        }

        void IV5ConferenceEventSinkCli.OnBeginSessionFailed(V5ErrorInfoCli errInfo)
        {
            OnBeginSessionFailed(errInfo);
        }

        void IV5ConferenceEventSinkCli.OnVersionUnmatched(string requireVersion)
        {
            OnVersionUnmatched(requireVersion);
        }

        void IV5ConferenceEventSinkCli.OnParticipantJoined(V5ParticipantCli participant)
        {
            OnParticipantJoined(participant);
        }

        void IV5ConferenceEventSinkCli.OnParticipantStatusUpdated(V5ParticipantCli participant)
        {
            OnParticipantStatusUpdated(participant);
        }

        void IV5ConferenceEventSinkCli.OnParticipantLeaved(V5ParticipantCli participant)
        {
            OnParticipantLeaved(participant);
        }

        void IV5ConferenceEventSinkCli.OnReceiveJoinConferenceRequest(string token, string V5LiteURL)
        {
            // The interface's V5LiteURL parameter is forwarded as v5LiteUrl; only the name
            // differs.
            OnReceiveJoinConferenceRequest(token, V5LiteURL);
        }

        void IV5ConferenceEventSinkCli.OnJoinConferenceFailed(V5ErrorInfoCli errInfo)
        {
            OnJoinConferenceFailed(errInfo);
        }

        void IV5ConferenceEventSinkCli.OnJoinedConference(V5ConferenceInfoCli conferenceInfo)
        {
            OnJoinedConference(conferenceInfo);
        }

        void IV5ConferenceEventSinkCli.OnLeavedConference(V5ErrorInfoCli errInfo)
        {
            OnLeavedConference(errInfo);
        }

        void IV5ConferenceEventSinkCli.OnRemoteSourceAdded(V5RomoteSourceChangedCli added)
        {
            OnRemoteSourceAdded(added);
        }

        void IV5ConferenceEventSinkCli.OnRemoteSourceRemove(V5RomoteSourceChangedCli removed)
        {
            OnRemoteSourceRemove(removed);
        }

        void IV5ConferenceEventSinkCli.OnParticipantListUpdated(V5ParticipantCli[] participants, uint length)
        {
            // length is forwarded here, and the public method then leaves it out of the published
            // value.
            OnParticipantListUpdated(participants, length);
        }

        void IV5ConferenceEventSinkCli.OnConferenceStatusUpdated(V5ConferenceStatusCli conferenceStatus)
        {
            OnConferenceStatusUpdated(conferenceStatus);
        }

        void IV5ConferenceEventSinkCli.OnAsyncError(V5ErrorInfoCli errInfo)
        {
            OnAsyncError(errInfo);
        }

        void IV5ConferenceEventSinkCli.OnInviteMailIsSent(V5ErrorInfoCli errInfo, string statusStr, string mailAddressStr)
        {
            OnInviteMailIsSent(errInfo, statusStr, mailAddressStr);
        }

        void IV5ConferenceEventSinkCli.OnConferenceNameChangeFailed(string requireVersion)
        {
            // The interface's requireVersion parameter is passed on as nowConferenceName, so it
            // carries the current conference name into ConferenceNameChangeFailed.
            OnConferenceNameChangeFailed(requireVersion);
        }

        void IV5ConferenceEventSinkCli.OnConferenceStatisticsNotice(V5ConferenceStatisticsInfoCli confStatInfo)
        {
            OnConferenceStatisticsNotice(confStatInfo);
        }

        void IV5ConferenceEventSinkCli.OnConferenceEndTimeOverNotice(int minutes)
        {
            OnConferenceEndTimeOverNotice(minutes);
        }

        /// <summary>
        /// Each member has an explicit integer value, so casting an int to RecordResult maps by
        /// number; for example 3 gives RECORDING_FAILED_TIMEOUT.
        /// </summary>
        public enum RecordResult
        {
            IDLE = 0,
            RECORDING = 1,
            RECORDING_CANCELED = 2,
            RECORDING_FAILED_TIMEOUT = 3,
            RECORDING_FAILED_VIDYO_SERVER_ERROR = 4,
            RECORDING_FAILED_PORTAL_SERVER_ERROR = 5,
            RECORDING_FAILED_SERVER_CAPACITY_SHORTAGE = 6,
            RECORDING_FAILED_SERVER_CLOSE = 7,
            RECORDING_FAILED_UNKNOWN = 8
        }

        /// <summary>
        /// Immutable snapshot: every property has a private setter and is set only by the
        /// constructor, so an instance cannot change after it is pushed into a ReactiveProperty;
        /// with no Equals override, two instances with identical fields still count as different
        /// values.
        /// </summary>
        public class RecordingStatus
        {
            public bool IsRecording { get; private set; }
            public string UserName { get; private set; }
            public RecordType Type { get; private set; }

            /// <summary>
            /// Mirrors the three V5RecordingType_tag cases handled in CreateRecordingStatus, which
            /// also uses MANUAL for any other value.
            /// </summary>
            public enum RecordType
            {
                MANUAL = 0,
                AUTO = 1,
                FORCE = 2
            }

            public RecordingStatus(bool isRecording, string userName, RecordType type)
            {
                this.IsRecording = isRecording;
                this.UserName = userName;
                this.Type = type;
            }
        }

        /// <summary>
        /// Immutable like RecordingStatus and likewise without an Equals override, which is why
        /// PointingAuthorityOnSharedWindow's DistinctUntilChanged mode still forwards every new
        /// instance.
        /// </summary>
        public class ShareWindow
        {
            public bool IsAllow { get; private set; }
            public string URI { get; private set; }
            /// <summary>
            /// Uses System.Windows.Size, so width and height are doubles and cannot be negative.
            /// </summary>
            public Size Size { get; private set; }

            public ShareWindow(bool isAllow, string uri, Size size)
            {
                this.IsAllow = isAllow;
                this.URI = uri;
                this.Size = size;
            }

        }
    }
}
