/*
 * Converts callbacks from the conference library into Reactive Extensions streams and a few
 * bindable state values for the UI layer. The library calls the sink through
 * IV5ConferenceEventSinkCli, or the public On... methods are called directly; each method logs and
 * then pushes its arguments, sometimes wrapped in an args object, into a private Subject. The
 * Subject is exposed read-only as an IObservable. A few callbacks also update shared state:
 * ConferenceInfo, ConferenceStatus, the recording ReactiveProperties and the shared-window
 * pointing property. OnJoinedConference or OnReconnectConference must run before status or
 * past-time callbacks, because those read ConferenceInfo. Only reconnect is moved onto the UI
 * dispatcher; every other callback notifies subscribers on the caller's own thread.
 */
using libv5liteWrapper;
using V5Lite;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Threading;
using Vrms5;
using V5Lite.Models;
using V5LiteCommon;


namespace V5LiteHelper.Models
{
    /// <summary>
    /// Each event is pushed with Subject.OnNext, which calls subscribers synchronously. An
    /// exception thrown by a subscriber therefore propagates back into the callback that raised it.
    /// Subjects do not replay values, so an observer that subscribes after an event has fired never
    /// sees it. The ReactiveProperty members differ: they hold and re-send their latest value.
    /// </summary>
    public class V5ConferenceEventSinkCli :
        BindableBase,
        IV5ConferenceEventSinkCli,
        IDisposable,
        IConferenceRXSource,
        IQuestionnaireRXSource,
        ISharingRXSource,
        ITranslationRXSource
    {
        #region Disposable パターン実装
        /// <summary>
        /// Owns every Subject created in the constructor. AddTo registers each one here, so one
        /// Dispose call completes and releases all of them together.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// The finalizer passes false, and Dispose(bool) only releases the subjects when it gets
        /// true. Finalization therefore touches no managed objects.
        /// </summary>
        ~V5ConferenceEventSinkCli()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes all subjects held in Disposable. After this, the Rx subjects reject further
        /// OnNext calls, so library callbacks should no longer be routed to this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// A subclass can override this to release its own resources, but it should call the base
        /// version with the same flag so the subjects are still disposed.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }
        #endregion

        #region 変数

        #region リアクティブフィールド

        /// <summary>
        /// Every Subject below has one public IObservable counterpart, assigned in the constructor.
        /// The sink pushes values into the Subject, while consumers subscribe through the read-only
        /// property.
        /// </summary>
        Subject<SessionLinkedArgs> sessionLinked;
        Subject<string> versionUnmatched;
        Subject<V5ErrorInfoCli> beginSessionFailed;
        Subject<V5ParticipantCli> participantJoined;
        Subject<V5ParticipantCli> participantLeaved;
        Subject<ReceiveJoinConferenceRequestArgs> receiveJoinConferenceRequest;
        Subject<V5ErrorInfoCli> joinConferenceFailed;
        Subject<V5ConferenceInfoCli> joinedConference;
        /// <summary>
        /// Carries only the participant array. The length value supplied with the callback is not
        /// pushed into this stream.
        /// </summary>
        Subject<V5ParticipantCli[]> participantListUpdated;
        Subject<V5ConferenceInfoCli> reconnectConference;
        Subject<V5ErrorInfoCli> leavedConference;
        Subject<V5ParticipantCli> rejecterReceived;
        Subject<V5ParticipantCli> participantStatusUpdated;
        Subject<V5ConferenceStatusCli> conferenceStatusUpdated;
        Subject<string> conferenceNameChangeFailed;
        Subject<V5RomoteSourceChangedCli> remoteSourceAdded;
        Subject<V5RomoteSourceChangedCli> remoteSourceRemoved;
        Subject<int> selectedParticipantsUpdated;
        Subject<V5ErrorInfoCli> asyncError;
        Subject<V5RemotePointer> remotePointerObjectAdded;
        Subject<InviteMailIsSentArgs> inviteMailIsSent;
        /// <summary>
        /// Carries a native window handle. The sink passes it on unchanged and never dereferences
        /// it.
        /// </summary>
        Subject<IntPtr> floatingWindow;
        /// <summary>
        /// The Unit-typed subjects carry no data. Only the fact that the callback happened is
        /// published.
        /// </summary>
        Subject<Unit> pastTimeStart;
        Subject<Unit> pastTimeStop;
        Subject<V5ConferenceStatisticsInfoCli> conferenceStatisticsNotice;
        Subject<NowMaintenanceArgs> nowMaintenance;
        Subject<int> conferenceEndTimeOverNotice;
        Subject<V5ErrorInfoCli> libFatalError;
        Subject<string> watchShare;
        Subject<Unit> unwatchShare;
        Subject<SharingStateCli> selfSharingStateChanged;
        Subject<CalloutLegacyDeviceResultArgs> calloutLegacyDeviceResult;
        Subject<V5AppCPUWarningCli> cpuUsageWarningInfo;
        Subject<V5AppParticipantLimitCli> participantLimitInfo;
        Subject<V5AppStreamAlarmCli> streamAlarmInfo;
        Subject<string> dialoutFailed;
        Subject<V5VideoAddressCli[]> videoAddressListUpdate;
        Subject<VM5ConfirmJoinParticipantCli> confirmJoinParticipant;
        Subject<VM5CancelJoinParticipantCli> cancelJoinParticipant;
        Subject<V5ResultRecordStatusInfoCli> resultRecordStatus;
        Subject<CountryCodesListUpdateArgs> countryCodesListUpdate;
        Subject<VM5ResultJoinParticipantCli> resultJoinParticipant;
        Subject<Unit> joinToLobbySuccess;
        Subject<TranscribeSpeachLangUpdateArgs> transcribeSpeachLangUpdate;
        Subject<V5TransStateInfoCli[]> transcribeStateInfo;
        /// <summary>
        /// Published as a plain object array. Subscribers have to cast each element themselves.
        /// </summary>
        Subject<Object[]> transcribeLogUpdate;
        Subject<V5TransOperateReceivedCli> transcribeOperateReceived;
        Subject<V5TransOperateInfoCli> transcribeOperateInfo;
        Subject<V5ErrorInfoCli> createQuestionnaireIsFailed;
        Subject<string> createQuestionnaireIsSuccess;
        Subject<V5ErrorInfoCli> questionnaireDetailIsFailed;
        Subject<QuestionnaireDetailIsSuccessArgs> questionnaireDetailIsSuccess;
        Subject<V5ErrorInfoCli> questionnaireListIsFailed;
        Subject<Enquete[]> questionnaireListIsSuccess;
        Subject<QuestionnaireAnswerAggregateArgs> questionnaireAnswerAggregate;
        Subject<QuestionnaireAnswerAggregateForQuestionerArgs> questionnaireAnswerAggregateForQuestioner;
        Subject<Unit> questionnaireAggregateEnd;
        Subject<string> questionnaireAnswerFinish;
        Subject<string> questionnaireAnswerPause;
        Subject<QuestionnaireAnswerResumeArgs> questionnaireAnswerResume;
        Subject<QuestionnaireQuestionStartArgs> questionnaireQuestionStart;
        Subject<PublishSharingStateCli> startSharing;
        Subject<PublishSharingStateCli> stopSharing;
        Subject<VM5RemoteMuteControlInfoCli> remoteMuteControlInfo;
        /// <summary>
        /// Fed by two callbacks. Approval pushes true and disapproval pushes false, so subscribers
        /// read the state from the value rather than from separate streams.
        /// </summary>
        Subject<Boolean> sendOverlayCursorApproval;
        Subject<VM5RcvOverlayCursorCli> showOverlayCursor;
        Subject<VM5RcvOverlayCursorCli> moveOverlayCursor;
        Subject<string> hideOverlayCursor;
        Subject<Unit> reconnectRunning;

        #endregion リアクティブフィールド

        /// <summary>
        /// Backing store for ConferenceInfo. It is null until OnJoinedConference or
        /// OnReconnectConference assigns it, and status and past-time callbacks dereference it.
        /// </summary>
        V5ConferenceInfoCli conferenceInfo;
        /// <summary>
        /// Backing store for ConferenceStatus. Only OnConferenceStatusUpdated assigns it, so the
        /// value stays null after a join until the first status update arrives.
        /// </summary>
        V5ConferenceStatusCli conferenceStatus;

        /// <summary>
        /// Dispatcher captured at construction. Only OnReconnectConference uses it, to queue its
        /// work onto the UI thread.
        /// </summary>
        Dispatcher uiDispatcher;

        #endregion 変数

        #region property

        /// <summary>
        /// Each IObservable here wraps its Subject through AsObservable. Consumers can subscribe
        /// but cannot cast back to the Subject and inject values.
        /// </summary>
        public IObservable<SessionLinkedArgs> SessionLinked { get; private set; }
        public IObservable<String> VersionUnmatched { get; private set; }
        public IObservable<V5ErrorInfoCli> BeginSessionFailed { get; private set; }
        public IObservable<V5ParticipantCli> ParticipantJoined { get; private set; }
        public IObservable<V5ParticipantCli> ParticipantLeaved { get; private set; }
        public IObservable<ReceiveJoinConferenceRequestArgs> ReceiveJoinConferenceRequest { get; private set; }
        public IObservable<V5ErrorInfoCli> JoinConferenceFailed { get; private set; }
        public IObservable<V5ConferenceInfoCli> JoinedConference { get; private set; }
        public IObservable<V5ParticipantCli[]> ParticipantListUpdated { get; private set; }
        public IObservable<V5ConferenceInfoCli> ReconnectConference { get; private set; }
        public IObservable<V5ErrorInfoCli> LeavedConference { get; private set; }
        public IObservable<V5ParticipantCli> RejecterReceived { get; private set; }
        public IObservable<V5ParticipantCli> ParticipantStatusUpdated { get; private set; }
        public IObservable<V5ConferenceStatusCli> ConferenceStatusUpdated { get; private set; }
        public IObservable<String> ConferenceNameChangeFailed { get; private set; }
        public IObservable<V5RomoteSourceChangedCli> RemoteSourceAdded { get; private set; }
        public IObservable<V5RomoteSourceChangedCli> RemoteSourceRemoved { get; private set; }
        public IObservable<Int32> SelectedParticipantsUpdated { get; private set; }
        public IObservable<V5ErrorInfoCli> AsyncError { get; private set; }
        public IObservable<V5RemotePointer> RemotePointerObjectAdded { get; private set; }
        public IObservable<InviteMailIsSentArgs> InviteMailIsSent { get; private set; }
        public IObservable<IntPtr> FloatingWindow { get; private set; }
        public IObservable<Unit> PastTimeStart { get; private set; }
        public IObservable<Unit> PastTimeStop { get; private set; }
        public IObservable<V5ConferenceStatisticsInfoCli> ConferenceStatisticsNotice { get; private set; }
        public IObservable<NowMaintenanceArgs> NowMaintenance { get; private set; }
        public IObservable<Int32> ConferenceEndTimeOverNotice { get; private set; }
        public IObservable<V5ErrorInfoCli> LibFatalError { get; private set; }
        public IObservable<String> WatchShare { get; private set; }
        public IObservable<Unit> UnwatchShare { get; private set; }
        public IObservable<SharingStateCli> SelfSharingStateChanged { get; private set; }
        public IObservable<CalloutLegacyDeviceResultArgs> CalloutLegacyDeviceResult { get; private set; }
        public IObservable<V5AppCPUWarningCli> CPUUsageWarningInfo { get; private set; }
        public IObservable<V5AppParticipantLimitCli> ParticipantLimitInfo { get; private set; }
        public IObservable<V5AppStreamAlarmCli> StreamAlarmInfo { get; private set; }
        public IObservable<String> DialoutFailed { get; private set; }
        public IObservable<V5VideoAddressCli[]> VideoAddressListUpdate { get; private set; }
        public IObservable<VM5ConfirmJoinParticipantCli> ConfirmJoinParticipant { get; private set; }
        public IObservable<VM5CancelJoinParticipantCli> CancelJoinParticipant { get; private set; }
        public IObservable<V5ResultRecordStatusInfoCli> ResultRecordStatus { get; private set; }
        public IObservable<CountryCodesListUpdateArgs> CountryCodesListUpdate { get; private set; }
        public IObservable<VM5ResultJoinParticipantCli> ResultJoinParticipant { get; private set; }
        public IObservable<Unit> JoinToLobbySuccess { get; private set; }
        public IObservable<TranscribeSpeachLangUpdateArgs> TranscribeSpeachLangUpdate { get; private set; }
        public IObservable<V5TransStateInfoCli[]> TranscribeStateInfo { get; private set; }
        public IObservable<Object[]> TranscribeLogUpdate { get; private set; }
        public IObservable<V5TransOperateReceivedCli> TranscribeOperateReceived { get; private set; }
        public IObservable<V5TransOperateInfoCli> TranscribeOperateInfo { get; private set; }
        public IObservable<V5ErrorInfoCli> CreateQuestionnaireIsFailed { get; private set; }
        public IObservable<string> CreateQuestionnaireIsSuccess { get; private set; }
        public IObservable<V5ErrorInfoCli> QuestionnaireDetailIsFailed { get; private set; }
        public IObservable<QuestionnaireDetailIsSuccessArgs> QuestionnaireDetailIsSuccess { get; private set; }
        public IObservable<V5ErrorInfoCli> QuestionnaireListIsFailed { get; private set; }
        public IObservable<Enquete[]> QuestionnaireListIsSuccess { get; private set; }
        public IObservable<QuestionnaireAnswerAggregateArgs> QuestionnaireAnswerAggregate { get; private set; }
        public IObservable<QuestionnaireAnswerAggregateForQuestionerArgs> QuestionnaireAnswerAggregateForQuestioner { get; private set; }
        public IObservable<Unit> QuestionnaireAggregateEnd { get; private set; }
        public IObservable<string> QuestionnaireAnswerFinish { get; private set; }
        public IObservable<string> QuestionnaireAnswerPause { get; private set; }
        public IObservable<QuestionnaireAnswerResumeArgs> QuestionnaireAnswerResume { get; private set; }
        public IObservable<QuestionnaireQuestionStartArgs> QuestionnaireQuestionStart { get; private set; }
        public IObservable<PublishSharingStateCli> StartSharing { get; private set; }
        public IObservable<PublishSharingStateCli> StopSharing { get; private set; }
        public IObservable<VM5RemoteMuteControlInfoCli> RemoteMuteControlInfo { get; private set; }
        /// <summary>
        /// サーバーでの録画結果を取得・設定する
        /// </summary>
        public ReactiveProperty<RecordResult> RecordingResultAtServer { get; private set; }
        /// <summary>
        /// 会議参加時に取得した相手の録画状況を取得・設定する
        /// </summary>
        public ReactiveProperty<RecordingStatus> RecordingStateAtJoinConference { get; private set; }
        /// <summary>
		/// 会議情報更新イベントで取得した最新の録画状況を取得・設定する
		/// </summary>
        public ReactiveProperty<RecordingStatus> RecordingStateUpdate { get; private set; }
        /// <summary>
        /// 共有ウィンドウのポインティングについて情報を取得・設定する
        /// </summary>
        public ReactiveProperty<ShareWindow> PointingAuthorityOnSharedWindow { get; private set; }
        /// <summary>
        /// オーバーレイカーソルのポインティングに関する情報を取得・設定する
        /// </summary>
        public IObservable<Boolean> SendOverlayCursorApproval { get; private set; }
        /// <summary>
        /// These overlay-cursor streams carry the received cursor object for show and move events.
        /// For hide they carry only the string identifier passed to OnHideOverlayCursor.
        /// </summary>
        public IObservable<VM5RcvOverlayCursorCli> ShowOverlayCursor { get; private set; }
        public IObservable<VM5RcvOverlayCursorCli> MoveOverlayCursor { get; private set; }
        public IObservable<string> HideOverlayCursor { get; private set; }
        public IObservable<Unit> ReconnectRunning { get; private set; }

        /// <summary>
        /// 会議情報を取得・設定する
        /// </summary>
        /// <value>The conference info.</value>
        public V5ConferenceInfoCli ConferenceInfo
        {
            // Returns whatever the last join or reconnect stored. OnConferenceStatusUpdated
            // changes its conferenceStatus member in place, and that change does not raise a
            // property-changed notification for ConferenceInfo.
            get { return conferenceInfo; }
            set
            {
                // The field is stored before the notification is raised, so any listener that
                // re-reads the property sees the new value.
                conferenceInfo = value;
                RaisePropertyChanged("ConferenceInfo");
            }
        }
        /// <summary>
        /// 会議ステータス情報を取得・設定する
        /// </summary>
        /// <value>The conference status.</value>
        public V5ConferenceStatusCli ConferenceStatus
        {
            get { return conferenceStatus; }
            set
            {
                // Raises a change notification on every assignment, even when the same object is
                // assigned again, because the setter does no equality check.
                conferenceStatus = value;
                RaisePropertyChanged("ConferenceStatus");
            }
        }
        #endregion property

        #region constructor

        /// <summary>
        /// Creates every Subject and its read-only view, plus the bindable properties. Events can
        /// be raised as soon as construction finishes, without any further initialization call.
        /// </summary>
        public V5ConferenceEventSinkCli(Dispatcher uiDispatcher)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] V5ConferenceEventSinkCli()");

            // Kept only for OnReconnectConference. Passing a dispatcher that is not the UI
            // thread's would make reconnect notifications run on that dispatcher's thread instead.
            this.uiDispatcher = uiDispatcher;
            // AddTo, from Reactive.Bindings.Extensions, adds the new Subject to Disposable and
            // returns it, so creation and registration happen in one expression.
            sessionLinked = new Subject<SessionLinkedArgs>().AddTo(Disposable);
            // AsObservable is applied once here and the result is cached in the property. Every
            // subscriber shares the same wrapper around the Subject.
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
            participantStatusUpdated = new Subject<V5ParticipantCli>().AddTo(Disposable);
            ParticipantStatusUpdated = participantStatusUpdated.AsObservable();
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
            cpuUsageWarningInfo = new Subject<V5AppCPUWarningCli>().AddTo(Disposable);
            CPUUsageWarningInfo = cpuUsageWarningInfo.AsObservable();
            participantLimitInfo = new Subject<V5AppParticipantLimitCli>().AddTo(Disposable);
            ParticipantLimitInfo = participantLimitInfo.AsObservable();
            streamAlarmInfo = new Subject<V5AppStreamAlarmCli>().AddTo(Disposable);
            StreamAlarmInfo = streamAlarmInfo.AsObservable();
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
            transcribeLogUpdate = new Subject<Object[]>().AddTo(Disposable);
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
            startSharing = new Subject<PublishSharingStateCli>().AddTo(Disposable);
            StartSharing = startSharing.AsObservable();
            stopSharing = new Subject<PublishSharingStateCli>().AddTo(Disposable);
            StopSharing = stopSharing.AsObservable();
            remoteMuteControlInfo = new Subject<VM5RemoteMuteControlInfoCli>().AddTo(Disposable);
            RemoteMuteControlInfo = remoteMuteControlInfo.AsObservable();

            // Uses the default ReactiveProperty constructor, so the initial value is
            // default(RecordResult), which is IDLE (0). Nothing in this class assigns it later.
            RecordingResultAtServer = new ReactiveProperty<RecordResult>();
            // Starts as null because RecordingStatus is a class. It is set when a conference is
            // joined.
            RecordingStateAtJoinConference = new ReactiveProperty<RecordingStatus>();
            // Starts as null and is set only when a status update reports that the recording flag
            // changed. Subscribers should expect null before the first such update.
            RecordingStateUpdate = new ReactiveProperty<RecordingStatus>();
            // Starts as a disallowed window with an empty URI and a 0x0 size.
            // RaiseLatestValueOnSubscribe sends the current value to each new subscriber.
            // DistinctUntilChanged compares with default equality, and ShareWindow does not
            // override Equals, so every newly built instance counts as a change, even one with
            // identical content.
            PointingAuthorityOnSharedWindow = new ReactiveProperty<ShareWindow>(new ShareWindow(false, string.Empty, new Size(0, 0)), ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // The overlay-cursor and reconnect subjects are created after the recording
            // properties, but they are registered in Disposable the same way as the earlier
            // subjects.
            sendOverlayCursorApproval = new Subject<Boolean>().AddTo(Disposable);
            SendOverlayCursorApproval = sendOverlayCursorApproval.AsObservable();
            showOverlayCursor = new Subject<VM5RcvOverlayCursorCli>().AddTo(Disposable);
            ShowOverlayCursor = showOverlayCursor.AsObservable();
            moveOverlayCursor = new Subject<VM5RcvOverlayCursorCli>().AddTo(Disposable);
            MoveOverlayCursor = moveOverlayCursor.AsObservable();
            hideOverlayCursor = new Subject<string>().AddTo(Disposable);
            HideOverlayCursor = hideOverlayCursor.AsObservable();
            reconnectRunning = new Subject<Unit>().AddTo(Disposable);
            ReconnectRunning = reconnectRunning.AsObservable();
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] V5ConferenceEventSinkCli()");
        }

        #endregion constructor

        #region メソッド
        #region public メソッド

        public void OnSessionLinked(V5WebAPIUserDataCli userData, V5WebAPIAppDataCli appData)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnSessionLinked()");
            // Combines the user and application data into one SessionLinkedArgs, so subscribers
            // get both from a single event.
            sessionLinked.OnNext(new SessionLinkedArgs(userData, appData));
        }

        public void OnVersionUnmatched(string requireVersion)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnVersionUnmatched()");
            // The required version string is published unchanged, and no comparison is made here.
            versionUnmatched.OnNext(requireVersion);
        }

        /// <summary>
        /// セッションの確立に失敗したことを画面に通知する
        /// </summary>
        /// <param name="errInfo">An error information.</param>
        public void OnBeginSessionFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnBeginSessionFailed()");
            // Publishes the error object as received. This method does not stop or retry the
            // session itself.
            beginSessionFailed.OnNext(errInfo);
        }

        public void OnParticipantJoined(V5ParticipantCli participant)
        {
            // The participant is dereferenced for the log before it is published, so this callback
            // requires a non-null participant.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnParticipantJoined({0})", participant.displayName);
            participantJoined.OnNext(participant);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnParticipantJoined()");
        }

        public void OnParticipantLeaved(V5ParticipantCli participant)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnParticipantLeaved({0})", participant.displayName);
            participantLeaved.OnNext(participant);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnParticipantLeaved()");
        }

        public void OnReceiveJoinConferenceRequest(string token, string v5LiteUrl)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnReceiveJoinConferenceRequest()");
            // The token is masked in the log. A null or empty token is written as it is, and any
            // other value becomes "***", so the log shows whether a token arrived without exposing
            // it.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnReceiveJoinConferenceRequest:Token={0}", string.IsNullOrEmpty(token) ? token : "***");
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnReceiveJoinConferenceRequest:URL={0}", v5LiteUrl);
            // The token and the URL travel together in one args object. Subscribers receive the
            // raw, unmasked token.
            receiveJoinConferenceRequest.OnNext(new ReceiveJoinConferenceRequestArgs(token, v5LiteUrl));
        }

        /// <summary>
        /// 会議への入室に失敗したことを画面に通知する
        /// </summary>
        /// <param name="errInfo">An error information.</param>
        public void OnJoinConferenceFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnJoinConferenceFailed()");
            joinConferenceFailed.OnNext(errInfo);
        }

        /// <summary>
        /// 会議に入室したことを画面に通知する
        /// </summary>
        /// <param name="conferenceInfo">A conference info.</param>
        public void OnJoinedConference(V5ConferenceInfoCli conferenceInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnJoinedConference()");
            // ConferenceInfo is assigned before the event is published. A JoinedConference
            // subscriber that reads ConferenceInfo therefore sees the newly joined conference.
            this.ConferenceInfo = conferenceInfo;
            // Subscribers run at this point. RecordingStateAtJoinConference is updated only
            // further down, so during this notification it still holds the previous conference's
            // value, or null.
            joinedConference.OnNext(conferenceInfo);
            // Reads the status nested inside the join info. This requires conferenceInfo and its
            // conferenceStatus to be non-null, as do the log lines that follow.
            var conferenceStatus = this.ConferenceInfo.conferenceStatus;

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: participantNumber={0}", conferenceInfo.participantNumber);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: ConferenceName={0}", conferenceStatus.ConferenceName);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: RoomName={0}", conferenceStatus.RoomName);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: ConferenceURL={0}", conferenceStatus.ConferenceURL);
            // Masked in the same way as the join token. A non-empty PIN such as "1234" is logged
            // as "***", and a missing PIN is logged as it is.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: ConferencePinCode={0}", string.IsNullOrEmpty(conferenceStatus.ConferencePinCode) ? conferenceStatus.ConferencePinCode : "***");
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: DocumentSender={0}", conferenceStatus.DocumentSender);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: LegacySipAddress={0}", conferenceStatus.LegacySipAddress);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: LegacyH323Address={0}", conferenceStatus.LegacyH323Address);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: ConferenceStartTime={0}", conferenceStatus.ConferenceStartTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: ConferenceEndTime={0}", conferenceStatus.ConferenceEndTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: RemainTime={0}", conferenceStatus.RemainTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: PastTime={0}", conferenceStatus.PastTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: MaintenanceStartTime={0}", conferenceStatus.MaintenanceStartTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: MaintenanceRemainTime={0}", conferenceStatus.MaintenanceRemainTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: MaintenanceEndTime={0}", conferenceStatus.MaintenanceEndTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: isReserved={0}", conferenceStatus.isReserved);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: isRecoading={0}", conferenceStatus.isRecoading);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: OldConferenceName={0}", conferenceStatus.OldConferenceName);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: OldDocumentSender={0}", conferenceStatus.OldDocumentSender);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: OldRemainTime={0}", conferenceStatus.OldRemainTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: OldMaintenanceStartTime={0}", conferenceStatus.OldMaintenanceStartTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: OldMaintenanceRemainTime={0}", conferenceStatus.OldMaintenanceRemainTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: OldMaintenanceEndTime={0}", conferenceStatus.OldMaintenanceEndTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: OldisRecoading={0}", conferenceStatus.OldisRecoading);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: OldisLocked={0}", conferenceStatus.OldisLocked);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: ConferenceNameChanged={0}", conferenceStatus.ConferenceNameChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: DocumentSenderChanged={0}", conferenceStatus.DocumentSenderChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: RemainTimeChanged={0}", conferenceStatus.RemainTimeChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: MaintenanceStartTimeChanged={0}", conferenceStatus.MaintenanceStartTimeChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: MaintenanceRemainTimeChanged={0}", conferenceStatus.MaintenanceRemainTimeChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: MaintenanceEndTimeChanged={0}", conferenceStatus.MaintenanceEndTimeChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: isRecoadingChanged={0}", conferenceStatus.isRecoadingChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: isLockedChanged={0}", conferenceStatus.isLockedChanged);
            // selfParticipant is dereferenced here, so the join info must include the local
            // participant.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: selfParticipant.id={0}", conferenceInfo.selfParticipant.id);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: displayName={0}", conferenceInfo.selfParticipant.displayName);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnJoinedConference: autoRecord={0}", conferenceInfo.conferenceStatus.autoRecord);


            // Builds the recording state from the join-time status and stores it. Setting a fresh
            // RecordingStatus always notifies subscribers, because instances are compared by
            // reference.
            RecordingStateAtJoinConference.Value = CreateRecordingStatus(conferenceInfo.conferenceStatus);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnJoinedConference()");
        }

        public void OnLeavedConference(V5ErrorInfoCli errInfo)
        {
            // reason and status are read before publishing, so errInfo must be non-null.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnLeavedConference() Reason : {0}, Status : {1}", errInfo.reason, errInfo.status);
            leavedConference.OnNext(errInfo);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnLeavedConference()");
        }

        /// <summary>
        /// 現在の参加者一覧を取得したことを画面に通知する
        /// </summary>
        /// <param name="participants">An V5 participant[].</param>
        /// <param name="length">uint.</param>
        public void OnParticipantListUpdated(V5ParticipantCli[] participants, uint length)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnParticipantListUpdated()");
            // Only the array is pushed. The length argument goes no further than this method.
            participantListUpdated.OnNext(participants);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnParticipantListUpdated()");
        }

        public void OnParticipantStatusUpdated(V5ParticipantCli participant)
        {
            // Logs display name, status and permissions, then forwards the participant object
            // unchanged.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnParticipantStatusUpdated() Name: {0}, Status: {1}, Permission: {2}", participant.displayName, participant.status, participant.permissions);
            participantStatusUpdated.OnNext(participant);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnParticipantStatusUpdated()");
        }

        public void OnConferenceStatusUpdated(V5ConferenceStatusCli conferenceStatus)
        {

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnConferenceStatusUpdated()");

            // Recording state is rebuilt only when the library marks the recording flag as
            // changed. Updates that leave recording unchanged keep the previous
            // RecordingStateUpdate value, which avoids spurious notifications.
            if (conferenceStatus.isRecoadingChanged)
            {
                RecordingStateUpdate.Value = CreateRecordingStatus(conferenceStatus);
            }

            // Subscribers are notified before the status is stored. While they run, the
            // ConferenceStatus property and ConferenceInfo.conferenceStatus still hold the
            // previous status.
            conferenceStatusUpdated.OnNext(conferenceStatus);

            // Assigning through the property raises a ConferenceStatus change notification for
            // bound views.
            ConferenceStatus = conferenceStatus;
            // Mutates the stored conference info in place, so later readers such as
            // OnPastTimeStart see the latest status. ConferenceInfo must already be set by a join
            // or reconnect.
            ConferenceInfo.conferenceStatus = conferenceStatus;

            // Participant count comes from ConferenceInfo, while the remaining lines read the
            // status just stored, so the log always reflects the post-update values.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: participantNumber={0}", this.ConferenceInfo.participantNumber);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: ConferenceName={0}", this.ConferenceStatus.ConferenceName);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: RoomName={0}", this.ConferenceStatus.RoomName);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: ConferenceURL={0}", this.ConferenceStatus.ConferenceURL);
            // Same PIN masking as at join: a set value is replaced by "***" and an unset value is
            // logged unchanged.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: ConferencePinCode={0}", string.IsNullOrEmpty(this.ConferenceStatus.ConferencePinCode) ? this.ConferenceStatus.ConferencePinCode : "***");
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: DocumentSender={0}", this.ConferenceStatus.DocumentSender);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: LegacySipAddress={0}", this.ConferenceStatus.LegacySipAddress);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: LegacyH323Address={0}", this.ConferenceStatus.LegacyH323Address);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: ConferenceStartTime={0}", this.ConferenceStatus.ConferenceStartTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: ConferenceEndTime={0}", this.ConferenceStatus.ConferenceEndTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: RemainTime={0}", this.ConferenceStatus.RemainTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: PastTime={0}", this.ConferenceStatus.PastTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: MaintenanceStartTime={0}", this.ConferenceStatus.MaintenanceStartTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: MaintenanceRemainTime={0}", this.ConferenceStatus.MaintenanceRemainTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: MaintenanceEndTime={0}", this.ConferenceStatus.MaintenanceEndTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: isReserved={0}", this.ConferenceStatus.isReserved);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: isRecoading={0}", this.ConferenceStatus.isRecoading);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: OldConferenceName={0}", this.ConferenceStatus.OldConferenceName);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: OldDocumentSender={0}", this.ConferenceStatus.OldDocumentSender);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: OldRemainTime={0}", this.ConferenceStatus.OldRemainTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: OldMaintenanceStartTime={0}", this.ConferenceStatus.OldMaintenanceStartTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: OldMaintenanceRemainTime={0}", this.ConferenceStatus.OldMaintenanceRemainTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: OldMaintenanceEndTime={0}", this.ConferenceStatus.OldMaintenanceEndTime);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: OldisRecoading={0}", this.ConferenceStatus.OldisRecoading);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: OldisLocked={0}", this.ConferenceStatus.OldisLocked);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: ConferenceNameChanged={0}", this.ConferenceStatus.ConferenceNameChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: DocumentSenderChanged={0}", this.ConferenceStatus.DocumentSenderChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: RemainTimeChanged={0}", this.ConferenceStatus.RemainTimeChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: MaintenanceStartTimeChanged={0}", this.ConferenceStatus.MaintenanceStartTimeChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: MaintenanceRemainTimeChanged={0}", this.ConferenceStatus.MaintenanceRemainTimeChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: MaintenanceEndTimeChanged={0}", this.ConferenceStatus.MaintenanceEndTimeChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: isRecoadingChanged={0}", this.ConferenceStatus.isRecoadingChanged);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnConferenceStatusUpdated: isLockedChanged={0}", this.ConferenceStatus.isLockedChanged);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnConferenceStatusUpdated()");
        }

        /// <summary>
        /// 録画状態オブジェクトを作成
        /// </summary>
        /// <param name="conferenceStatus">会議ステータス情報</param>
        /// <returns>録画状態オブジェクト</returns>
        private RecordingStatus CreateRecordingStatus(V5ConferenceStatusCli conferenceStatus)
        {
            // 開始ユーザがいない場合はstring.Emptyを表示したい
            string userName = string.Empty;

            // When recording is on, the name comes from whoever started the recording. Otherwise
            // it comes from whoever stopped it. In both cases a missing status entry yields an
            // empty name.
            if (conferenceStatus != null && conferenceStatus.isRecoading)
            {
                // Example: isRecoading true with RecordStartStatus.displayName "A" gives "A". With
                // RecordStartStatus null it gives an empty string.
                userName = conferenceStatus.RecordStartStatus != null ? conferenceStatus.RecordStartStatus.displayName : string.Empty;
            }
            else
            {
                // Example: isRecoading false with RecordStopStatus.displayName "B" gives "B". A
                // fresh conference with no stop entry gives an empty string.
                userName = conferenceStatus.RecordStopStatus != null ? conferenceStatus.RecordStopStatus.displayName : string.Empty;
            }

            // The library's recording type is mapped explicitly rather than cast, so the local
            // enum stays independent of the native numbering.
            RecordingStatus.RecordType recordType;
            // オプション設定
            switch (conferenceStatus.autoRecord)
            {
                // MANNUAL = 0
                case vrms5cli.V5RecordingType_tag.V5RecordingType_MANUAL:
                    recordType = RecordingStatus.RecordType.MANUAL;
                    break;
                // AUTO = 1
                case vrms5cli.V5RecordingType_tag.V5RecordingType_AUTO:
                    recordType = RecordingStatus.RecordType.AUTO;
                    break;
                // FORCE = 2
                case vrms5cli.V5RecordingType_tag.V5RecordingType_FORCE:
                    recordType = RecordingStatus.RecordType.FORCE;
                    break;
                // Any value outside the three known types falls back to MANUAL, so an unrecognized
                // setting is treated as manual recording.
                default:
                    recordType = RecordingStatus.RecordType.MANUAL;
                    break;
            }

            // Example: isRecoading true, RecordStartStatus null, autoRecord FORCE yields
            // RecordingStatus(true, empty name, FORCE).
            return new RecordingStatus(conferenceStatus.isRecoading, userName, recordType);
        }

        public void OnConferenceNameChangeFailed(string nowConferenceName)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnConferenceNameChangeFailed()");
            conferenceNameChangeFailed.OnNext(nowConferenceName);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnConferenceNameChangeFailed()");
        }

        public void OnRemoteSourceAdded(V5RomoteSourceChangedCli added)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnRemoteSourceAdded()");
            remoteSourceAdded.OnNext(added);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnRemoteSourceAdded()");
        }

        public void OnRemoteSourceRemove(V5RomoteSourceChangedCli removed)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnRemoteSourceRemove()");
            remoteSourceRemoved.OnNext(removed);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnRemoteSourceRemove()");
        }


        /// <summary>
        /// 登録メンバーの中で、現在会議に参加している人数が変更されたと画面に通知する
        /// </summary>
        /// <param name="number">Int32.</param>
        public void OnSelectedParticipantsUpdated(Int32 number)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnSelectedParticipantsUpdated({0})", number);
            selectedParticipantsUpdated.OnNext(number);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnSelectedParticipantsUpdated({0})", number);
        }

        /// <summary>
        /// セッション再接続したことを画面に通知する
        /// </summary>
        /// <param name="conferenceInfo">A V5ConferenceInfoCli.</param>
        public void OnReconnectConference(V5ConferenceInfoCli conferenceInfo)
        {
            // BeginInvoke queues the work and returns at once. The library's thread does not wait
            // for the UI, and the logging, publishing and assignment all happen later on the
            // dispatcher thread.
            uiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnReconnectConference()");
                // Unlike the join path, the event is published before ConferenceInfo is replaced.
                // Reconnect subscribers that read ConferenceInfo during the callback still see the
                // previous conference info.
                reconnectConference.OnNext(conferenceInfo);
                // Replaces the stored info on the UI thread. Status updates arriving meanwhile on
                // another thread may still modify the previous object until this line runs.
                this.ConferenceInfo = conferenceInfo;
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnReconnectConference()");
            }));
        }


        /// <summary>
        /// asyncPostメソッドで、エラーレスポンスの受信が発生したことを通知する
        /// </summary>
        /// <param name="errInfo">An error information.</param>
        public void OnAsyncError(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnAsyncError()");
            asyncError.OnNext(errInfo);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnAsyncError()");
        }

        /// <summary>
        /// 共有ウィンドウのポインティングについて情報を設定する
        /// </summary>
        /// <param name="window">情報</param>
        public void OnSharingWindowPointingApproval(V5RemoteDesktopInfo window)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnSharingWindowPointingApproval()");
            // Approval stores allowed = true with the window's URI and its width and height. For
            // example, a 1280x720 window becomes Size(1280, 720).
            PointingAuthorityOnSharedWindow.Value = new ShareWindow(true, window.Uri, new Size(window.Size.width, window.Size.height));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnSharingWindowPointingApproval()");
        }

        /// <summary>
        /// 共有ウィンドウのポインティングについて情報を削除する
        /// </summary>
        /// <param name="uri">URI.</param>
        public void OnSharingWindowPointingDisapproval(string uri)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnSharingWindowPointingDisapproval()");
            // Disapproval keeps the URI but resets the size to 0x0. A new instance is created each
            // time, so subscribers are notified even if the previous value was identical.
            PointingAuthorityOnSharedWindow.Value = new ShareWindow(false, uri, new Size(0, 0));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnSharingWindowPointingDisapproval()");
        }

        /// <summary>
        /// サーバーの録画結果を通知する
        /// </summary>
        /// <param name="status">録画結果情報</param>
        public void OnResultRecordStatus(V5ResultRecordStatusInfoCli status)
        {
            // status and reason are read for the log, so status must be non-null. The object is
            // then published unchanged, and RecordingResultAtServer is not touched here.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnResultRecordStatus status : {0}, reason : {1}", status.status, status.reason);
            resultRecordStatus.OnNext(status);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnResultRecordStatus()");
        }

        /// <summary>
        /// ポインターオブジェクトの受信結果を通知する
        /// </summary>
        /// <param name="pointer">ポインター情報</param>
        public void OnRemotePointerObjectAdded(V5RemotePointer pointer)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnRemotePointerObjectAdded()");
            remotePointerObjectAdded.OnNext(pointer);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnRemotePointerObjectAdded()");
        }


        public void OnInviteMailIsSent(V5ErrorInfoCli errInfo, string status, string mailAddress)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnInviteMailIsSent()");
            // Combines the error info, the status string and the mail address into one args object
            // for subscribers.
            inviteMailIsSent.OnNext(new InviteMailIsSentArgs(errInfo, status, mailAddress));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnInviteMailIsSent()");
        }

        public void OnFloatingWindow(IntPtr hWnd)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnFloatingWindow()");
            // The handle is forwarded without validation. Subscribers are responsible for checking
            // it before use.
            floatingWindow.OnNext(hWnd);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnFloatingWindow()");
        }

        public void OnRcvRejectParticipant(V5ParticipantCli participant)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnRcvRejectParticipant()");
            rejecterReceived.OnNext(participant);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnRcvRejectParticipant()");
        }

        public void OnPastTimeStart()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnPastTimeStart()");
            // Reads PastTime through ConferenceInfo.conferenceStatus. A prior join or reconnect
            // must have set ConferenceInfo, or this log line fails before the event is published.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFORMATION, "OnPastTimeStart:PastTime={0}", ConferenceInfo.conferenceStatus.PastTime);
            // Carries no timing data. Subscribers that need the elapsed time read it from
            // ConferenceInfo themselves.
            pastTimeStart.OnNext(Unit.Default);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnPastTimeStart()");
        }

        public void OnPastTimeStop()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnPastTimeStop()");
            pastTimeStop.OnNext(Unit.Default);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnPastTimeStop()");
        }

        public void OnConferenceStatisticsNotice(V5ConferenceStatisticsInfoCli info)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnConferenceStatisticsNotice()");
            conferenceStatisticsNotice.OnNext(info);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnConferenceStatisticsNotice()");
        }

        /// <summary>
        /// ただいまメンテナンス中であることを通知する
        /// </summary>
        /// <param name="maintenanceStartTime">メンテナンス開始時刻</param>
        /// <param name="maintenanceEndTime">メンテナンス終了時刻</param>
        public void OnNowMaintenance(long maintenanceStartTime, long maintenanceEndTime)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnNowMaintenance()");
            // Both times are passed through as received, as long values, and no unit conversion is
            // done here.
            nowMaintenance.OnNext(new NowMaintenanceArgs(maintenanceStartTime, maintenanceEndTime));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnNowMaintenance()");
        }

        /// <summary>
        /// 会議終了時刻から指定された時間経過したことを通知する
        /// </summary>
        /// <param name="minute">経過した時間(分)</param>
        public void OnConferenceEndTimeOverNotice(int minute)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnConferenceEndTimeOverNoticeEvent({0})", minute);
            // The minute count is logged on entry and exit and published unchanged.
            conferenceEndTimeOverNotice.OnNext(minute);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnConferenceEndTimeOverNoticeEvent({0})", minute);
        }

        /// <summary>
        /// nlv5lite内部で致命的なエラーが発生したことを通知する
        /// </summary>
        /// <param name="errInfo">An error information.</param>
        public void OnLibFatalError(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnLibFatalError()");
            // Publishes the fatal error and nothing else. Any shutdown or recovery is left to
            // subscribers.
            libFatalError.OnNext(errInfo);
        }

        /// <summary>
        /// アンケートの作成が失敗したことを通知する
        /// </summary>
        /// <param name="errInfo">An error information.</param>
        public void OnCreateEnqueteIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnCreateEnqueteIsFailed()");
            // Failure and success of questionnaire creation go to separate streams, so a
            // subscriber waiting for a result has to watch both.
            createQuestionnaireIsFailed.OnNext(errInfo);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnCreateEnqueteIsFailed()");
        }
        /// <summary>
        /// アンケートの作成が成功したことを通知する
        /// </summary>
        /// <param name="enqueteID">An enqueteID.</param>
        public void OnCreateEnqueteIsSuccess(string enqueteID)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnCreateEnqueteIsSuccess()");
            createQuestionnaireIsSuccess.OnNext(enqueteID);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnCreateEnqueteIsSuccess()");
        }
        /// <summary>
        /// アンケートの詳細の取得が失敗したことを通知する
        /// </summary>
        /// <param name="errInfo">An error information.</param>
        public void OnEnqueteDetailIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteDetailIsFailed()");
            questionnaireDetailIsFailed.OnNext(errInfo);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteDetailIsFailed()");
        }

        /// <summary>
        /// アンケートの詳細の取得が成功したことを通知する
        /// </summary>
        /// <param name="enquete">An Enquete.</param>
        /// <param name="attrList">An EnqueteAttribute.</param>
        public void OnEnqueteDetailIsSuccess(Enquete enquete, EnqueteAttribute[] attrList)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteDetailIsSuccess()");
            // The questionnaire and its attribute list are combined into one args object.
            questionnaireDetailIsSuccess.OnNext(new QuestionnaireDetailIsSuccessArgs(enquete, attrList));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteDetailIsSuccess()");
        }

        /// <summary>
        /// アンケートの一覧の取得が失敗したことを通知する
        /// </summary>
        /// <param name="errInfo">An error information.</param>
        public void OnEnqueteListIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteListIsFailed()");
            questionnaireListIsFailed.OnNext(errInfo);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteListIsFailed()");
        }

        /// <summary>
        /// アンケートの一覧の取得が成功したことを通知する
        /// </summary>
        /// <param name="enqueteList">An enqueteList.</param>
        public void OnEnqueteListIsSuccess(Enquete[] enqueteList)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteListIsSuccess()");
            questionnaireListIsSuccess.OnNext(enqueteList);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteListIsSuccess()");
        }

        /// <summary>
        /// 他の参加者のアンケートの回答が送られてきたことを通知する
        /// </summary>
        /// <param name="enqueteID">アンケートのID</param>
        /// <param name="enqueteInfo">アンケート情報</param>
        /// <param name="numAnswers">回答者数</param>
        /// <param name="aggregateList">各選択肢の選択数</param>
        /// <param name="attrCount">属性の数</param>
        /// <param name="answerList">アンケートの回答情報</param>
        /// <param name="unAnswerList">回答していないユーザ情報</param>
        /// <param name="mismatchVer">設問集計リストとアンケート設問項目のバージョンが異なるフラグ</param>
        public void OnEnqueteAnswerAggregate(string enqueteID, EnqueteInfo enqueteInfo, int numAnswers, int[] aggregateList,
                                            uint attrCount, EnqueteAnswerAggregate[] answerList, EnqueteAnswerUnanswered[] unAnswerList, bool mismatchVer)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteAnswerAggregate()");

            // One aggregate callback feeds two streams, in a fixed order. This first one carries
            // the counts and answers but not the unanswered list or the version-mismatch flag.
            questionnaireAnswerAggregate.OnNext(new QuestionnaireAnswerAggregateArgs(enqueteID, enqueteInfo, numAnswers, aggregateList, attrCount, answerList));
            // The questioner stream gets the question type from enqueteInfo, which must be
            // non-null, plus the answer and unanswered lists and the mismatch flag. It fires only
            // after every subscriber of the first stream has returned.
            questionnaireAnswerAggregateForQuestioner.OnNext(new QuestionnaireAnswerAggregateForQuestionerArgs(enqueteInfo.QuestionType, answerList, unAnswerList, mismatchVer));

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteAnswerAggregate()");
        }

        /// <summary>
        /// 他の参加者のアンケートの回答が終了したことを通知する
        /// </summary>
        public void OnEnqueteAnswerAggregateEnd()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteAnswerAggregateEnd()");
            // Signals the end of aggregation without any identifier. Subscribers must track for
            // themselves which questionnaire was active.
            questionnaireAggregateEnd.OnNext(Unit.Default);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteAnswerAggregateEnd()");
        }

        /// <summary>
        /// アンケートの回答が終了したことを通知する
        /// </summary>
        /// <param name="enqueteID">アンケートのID</param>
        public void OnEnqueteAnswerFinish(string enqueteID)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteAnswerFinish()");
            // Only the questionnaire ID is published, so subscribers match it against the
            // questionnaire they are showing.
            questionnaireAnswerFinish.OnNext(enqueteID);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteAnswerFinish()");
        }

        /// <summary>
        /// アンケートの回答が一時停止したことを通知する
        /// </summary>
        /// <param name="enqueteID">アンケートのID</param>
        public void OnEnqueteAnswerPause(string enqueteID)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteAnswerPause()");
            // Pause also carries just the ID and is pushed on its own stream, separate from
            // finish.
            questionnaireAnswerPause.OnNext(enqueteID);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteAnswerPause()");
        }

        /// <summary>
        /// 入室者が入室した時に呼ばれる
        /// </summary>
        /// <param name="enqueteID">アンケートのID</param>
        /// <param name="enqueteInfo">アンケート情報</param>
        /// <param name="attrCount">属性の数</param>
        /// <param name="attrLabelList">属性の情報</param>
        public void OnEnqueteAnswerResume(string enqueteID, EnqueteInfo enqueteInfo, uint attrCount, EnqueteAttributeLabel[] attrLabelList)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteAnswerResume()");
            // Resume bundles the ID, info, attribute count and labels. Unlike question start, it
            // carries no pause flag.
            questionnaireAnswerResume.OnNext(new QuestionnaireAnswerResumeArgs(enqueteID, enqueteInfo, attrCount, attrLabelList));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteAnswerResume()");
        }

        /// <summary>
        /// アンケートの質問が開始されたことを通知する
        /// </summary>
        /// <param name="enqueteID">アンケートのID</param>
        /// <param name="enqueteInfo">アンケート情報</param>
        /// <param name="attrCount">属性の数</param>
        /// <param name="attrLabelList">属性の情報</param>
        /// <param name="pauseAnswerEnquete">アンケートの質問一時中断フラグ</param>
        public void OnEnqueteQuestionStart(string enqueteID, EnqueteInfo enqueteInfo, uint attrCount, EnqueteAttributeLabel[] attrLabelList, bool pauseAnswerEnquete)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnEnqueteQuestionStart()");
            // Question start adds the pause flag, so a question can begin already paused.
            questionnaireQuestionStart.OnNext(new QuestionnaireQuestionStartArgs(enqueteID, enqueteInfo, attrCount, attrLabelList, pauseAnswerEnquete));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnEnqueteQuestionStart()");
        }

        /// <summary>
        /// 共有画面の閲覧開始したことを通知する
        /// </summary>
        /// <param name="uri">URI.</param>
        public void OnWatchShare(string uri)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnWatchShare()");
            // The URI of the shared screen being watched is published as received.
            watchShare.OnNext(uri);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnWatchShare()");
        }

        /// <summary>
        /// 共有画面の閲覧終了したことを通知する
        /// </summary>
        public void OnUnwatchShare()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnUnwatchShare()");
            // Carries no URI. Subscribers must remember which share they were watching.
            unwatchShare.OnNext(Unit.Default);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnUnwatchShare()");
        }

        /// <summary>
        /// 画面共有の状況を通知する
        /// </summary>
        /// <param name="sharingState">共有状況. </param>
        public void OnSelfSharingState(SharingStateCli sharingState)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnSelfSharingState selfRenderingState : {0}, type : {1}", sharingState.selfRenderingState, sharingState.type);
            // The rendering state and type are logged, then the state object is forwarded
            // unchanged.
            selfSharingStateChanged.OnNext(sharingState);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnSelfSharingState");
        }

        /// <summary>
        /// レガシーデバイスの招待結果を通知する
        /// </summary>
        /// <param name="result">招待の結果</param>
        /// <param name="address">招待レガシーデバイスのアドレス</param>
        public void OnCalloutLegacyDeviceResult(bool result, string address)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnCalloutLegacyDeviceResult()");
            // The success flag and the device address are combined into one args object.
            calloutLegacyDeviceResult.OnNext(new CalloutLegacyDeviceResultArgs(result, address));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnCalloutLegacyDeviceResult()");
        }

        /// <summary>
        /// CPU使用率が閾値を超えたことを通知する
        /// </summary>
        /// <param name="info">通知情報</param>
        public void OnCPUUsageWarningInfo(V5AppCPUWarningCli info)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnCPUUsageWarningInfo()");
            cpuUsageWarningInfo.OnNext(info);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnCPUUsageWarningInfo()");
        }

        /// <summary>
        /// 参加者上限が通知されたことを通知するコールバック
        /// </summary>
        /// <param name="info">参加者上限情報</param>
        public void OnParticipantLimitInfo(V5AppParticipantLimitCli info)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnParticipantLimitInfo()");
            // Forwards the limit information to subscribers.
            participantLimitInfo.OnNext(info);

        }

        /// <summary>
        /// ストリームエラーが通知されたことを通知するコールバック
        /// </summary>
        /// <param name="info">アラーム情報</param>
        public void OnStreamAlarmInfo(V5AppStreamAlarmCli info)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnStreamAlarmInfo()");
            // Stream alarm details pass through unchanged, and no filtering or throttling is
            // applied.
            streamAlarmInfo.OnNext(info);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnStreamAlarmInfo()");
        }

        /// <summary>
        /// レガシーデバイスの発信に失敗したことを通知する
        /// </summary>
        /// <param name="address">発信に失敗したアドレス</param>
        public void OnDialoutFailed(string address)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnDialoutFailed()");
            // Only the address that failed is published. No error object comes with it.
            dialoutFailed.OnNext(address);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnDialoutFailed()");
        }

        /// <summary>
        /// ビデオアドレス一覧の取得に成功したことを通知する
        /// </summary>
        /// <param name="address">ビデオアドレス</param>
        public void OnVideoAddressListUpdate(V5VideoAddressCli[] address)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnVideoAddressListUpdate()");
            // The address array is forwarded as the library supplied it.
            videoAddressListUpdate.OnNext(address);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnVideoAddressListUpdate()");
        }

        /// <summary>
        /// 国番号リスト情報が更新されたことを通知する
        /// </summary>
        /// <param name="codes">国番号リスト</param>
        /// <param name="num">国番号リスト数</param>
        public void OnCountryCodesListUpdate(V5CountryCodeCli[] codes, int num)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnVideoAddressListUpdate()");
            // The codes array and the count are combined into one args object, so subscribers
            // receive both values exactly as the library passed them.
            countryCodesListUpdate.OnNext(new CountryCodesListUpdateArgs(codes, num));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnVideoAddressListUpdate()");
        }

        /// <summary>
        /// スピーチ可能言語リスト更新を通知する
        /// </summary>
        /// <param name="type">スピーチ言語識別タグ</param>
        /// <param name="speechSourceLangList">スピーチ入力可能言語リスト</param>
        /// <param name="speechTransLangList">スピーチ出力可能言語リスト</param>
        public void OnTranscribeSpeachLangUpdate(vrms5cli.VM5SpeechLanguageType_tag type, V5TransSpeechLangCli[] speechSourceLangList, V5TransSpeechLangCli[] speechTransLangList)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnTranscribeSpeachLangUpdate()");
            // The language type and both language lists are combined into one args object.
            transcribeSpeachLangUpdate.OnNext(new TranscribeSpeachLangUpdateArgs(type, speechSourceLangList, speechTransLangList));
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnTranscribeSpeachLangUpdate()");
        }

        /// <summary>
        /// スピーチ・文字起こし状態情報更新を通知する
        /// </summary>
        /// <param name="stateList">状態変更を行った人の現時点の状態のリスト</param>
        public void OnTranscribeStateInfo(V5TransStateInfoCli[] stateList)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnTranscribeStateInfo()");
            // The list holds the current state of those participants whose state changed.
            transcribeStateInfo.OnNext(stateList);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnTranscribeStateInfo()");
        }

        /// <summary>
        ///  文字起こしログ更新を通知する
        /// </summary>
        /// <param name="transLogList">文字表示内容リスト</param>
        public void OnTranscribeLogUpdate(object[] transLogList)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnTranscribeLogUpdate()");
            // The untyped log array is forwarded as is.
            transcribeLogUpdate.OnNext(transLogList);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnTranscribeLogUpdate()");
        }

        /// <summary>
        /// スピーチ・文字起こし 操作一時停止リクエスト受信を通知する
        /// </summary>
        /// <param name="operationRequest">操作リクエスト</param>
        public void OnTranscribeOperateReceived(V5TransOperateReceivedCli operationRequest)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnTranscribeOperateReceived()");
            // The operation request is forwarded unchanged, and this class takes no action on it.
            transcribeOperateReceived.OnNext(operationRequest);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnTranscribeOperateReceived()");
        }

        /// <summary>
        /// スピーチ・文字起こし 操作実行状態通知する
        /// </summary>
        /// <param name="operateInfo">操作実行状態情報</param>
        public void OnTranscribeOperateInfo(V5TransOperateInfoCli operateInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnTranscribeOperateInfo()");
            // Operation status is forwarded on its own stream, separate from received requests.
            transcribeOperateInfo.OnNext(operateInfo);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnTranscribeOperateInfo()");
        }

        /// <summary>
        /// 未入室者の会議参加要求の結果を通知する
        /// </summary>
        /// <param name="result">参加要求の結果</param>
        public void OnResultJoinParticipant(VM5ResultJoinParticipantCli result)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnResultJoinParticipant()");
            // Publishes the outcome of a join request from someone who has not yet entered.
            resultJoinParticipant.OnNext(result);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnResultJoinParticipant()");
        }

        /// <summary>
        /// ロビーに入室成功したことを画面に通知する
        /// </summary>
        public void OnJoinToLobbySuccess()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnJoinToLobbySuccess()");
            // Signals lobby entry with no payload.
            joinToLobbySuccess.OnNext(Unit.Default);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnJoinToLobbySuccess()");
        }

        /// <summary>
        /// 申請者の会議参加要求が発生したことを通知する
        /// </summary>
        /// <param name="participant">申請者情報</param>
        public void OnConfirmJoinParticipant(VM5ConfirmJoinParticipantCli participant)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnConfirmJoinParticipant()");
            // Publishes the applicant awaiting approval, so a host-side subscriber can decide.
            confirmJoinParticipant.OnNext(participant);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnConfirmJoinParticipant()");
        }

        /// <summary>
        /// ロビー入室中の通話のキャンセルを通知する
        /// </summary>
        /// <param name="participant">申請者情報</param>
        public void OnCancelJoinParticipant(VM5CancelJoinParticipantCli participant)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnCancelJoinParticipant()");
            // Publishes a cancellation from an applicant still in the lobby.
            cancelJoinParticipant.OnNext(participant);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnCancelJoinParticipant()");
        }

        public void OnStartSharing(PublishSharingStateCli state)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnStartSharing()");
            // Start and stop of sharing use separate streams, although both carry the same state
            // type.
            startSharing.OnNext(state);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnStartSharing()");
        }

        public void OnStopSharing(PublishSharingStateCli state)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnStopSharing()");
            // The stop event forwards its state object exactly as the start event does.
            stopSharing.OnNext(state);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnStopSharing()");
        }

        public void OnRemoteMuteControlInfo(VM5RemoteMuteControlInfoCli info)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnRemoteMuteControlInfo");
            // The info is published first. The log line after it reads displayName, device and
            // muteState, so info must be non-null.
            remoteMuteControlInfo.OnNext(info);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnRemoteMuteControlInfo Name : {0}, Device : {1}, State : {2}", info.displayName, info.device, info.muteState);
        }

        public void OnSendOverlayCursorApproval()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnSendOverlayCursorApproval()");
            // Approval and disapproval both feed the single SendOverlayCursorApproval stream,
            // distinguished only by the boolean.
            sendOverlayCursorApproval.OnNext(true);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnSendOverlayCursorApproval()");
        }

        public void OnSendOverlayCursorDisapproval()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnSendOverlayCursorDisapproval()");
            // Pushes false, so a subscriber can treat the latest value as the current approval
            // state.
            sendOverlayCursorApproval.OnNext(false);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnSendOverlayCursorDisapproval()");
        }

        public void OnShowOverlayCursor(VM5RcvOverlayCursorCli vm5RcvOverlayCursorCli)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnShowOverlayCursor()");
            // Show and move carry the same cursor type on separate streams, so subscribers can
            // tell first appearance from movement.
            showOverlayCursor.OnNext(vm5RcvOverlayCursorCli);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnShowOverlayCursor()");
        }

        public void OnMoveOverlayCursor(VM5RcvOverlayCursorCli vm5RcvOverlayCursorCli)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnMoveOverlayCursor()");
            // Move events forward the cursor object unchanged and can arrive often, since nothing
            // here throttles them.
            moveOverlayCursor.OnNext(vm5RcvOverlayCursorCli);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnMoveOverlayCursor()");
        }

        public void OnHideOverlayCursor(string pid)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnHideOverlayCursor()");
            // Hide carries only the identifier string, which subscribers match against the cursors
            // they are showing.
            hideOverlayCursor.OnNext(pid);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnHideOverlayCursor()");
        }

        public void OnReconnectRunning()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[In] OnReconnectRunning()");
            // Signals that reconnection is in progress. Completion arrives later through
            // OnReconnectConference, on the UI dispatcher.
            reconnectRunning.OnNext(Unit.Default);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "[Out] OnReconnectRunning()");
        }

        #endregion public メソッド

        #region インターフェース IV5ConferenceEventSink への実装

        /// <summary>
        /// Each explicit interface member forwards to the public method of the same name. Calls
        /// from the library and direct calls therefore share one code path, including logging and
        /// state updates.
        /// </summary>
        void IV5ConferenceEventSinkCli.OnSessionLinked(V5WebAPIUserDataCli userInfo, V5WebAPIAppDataCli appInfo)
        {
            this.OnSessionLinked(userInfo, appInfo);
        }

        void IV5ConferenceEventSinkCli.OnBeginSessionFailed(V5ErrorInfoCli errInfo)
        {
            this.OnBeginSessionFailed(errInfo);
        }

        void IV5ConferenceEventSinkCli.OnVersionUnmatched(string requireVersion)
        {
            this.OnVersionUnmatched(requireVersion);
        }

        void IV5ConferenceEventSinkCli.OnParticipantJoined(V5ParticipantCli participant)
        {
            this.OnParticipantJoined(participant);
        }

        void IV5ConferenceEventSinkCli.OnParticipantStatusUpdated(V5ParticipantCli participant)
        {
            this.OnParticipantStatusUpdated(participant);
        }

        void IV5ConferenceEventSinkCli.OnParticipantLeaved(V5ParticipantCli participant)
        {
            this.OnParticipantLeaved(participant);
        }

        void IV5ConferenceEventSinkCli.OnReceiveJoinConferenceRequest(string token, string V5LiteURL)
        {
            this.OnReceiveJoinConferenceRequest(token, V5LiteURL);
        }

        void IV5ConferenceEventSinkCli.OnJoinConferenceFailed(V5ErrorInfoCli errInfo)
        {
            this.OnJoinConferenceFailed(errInfo);
        }

        void IV5ConferenceEventSinkCli.OnJoinedConference(V5ConferenceInfoCli conferenceInfo)
        {
            // Forwards into the join path, which stores ConferenceInfo and the join-time recording
            // state.
            OnJoinedConference(conferenceInfo);
        }

        void IV5ConferenceEventSinkCli.OnLeavedConference(V5ErrorInfoCli errInfo)
        {
            this.OnLeavedConference(errInfo);
        }

        void IV5ConferenceEventSinkCli.OnRemoteSourceAdded(V5RomoteSourceChangedCli added)
        {
            this.OnRemoteSourceAdded(added);
        }

        void IV5ConferenceEventSinkCli.OnRemoteSourceRemove(V5RomoteSourceChangedCli removed)
        {
            this.OnRemoteSourceRemove(removed);
        }

        /// <summary>
        /// The length reaches the public method but is not pushed into the participant stream.
        /// </summary>
        void IV5ConferenceEventSinkCli.OnParticipantListUpdated(V5ParticipantCli[] participants, uint length)
        {
            this.OnParticipantListUpdated(participants, length);
        }

        /// <summary>
        /// Routes status updates through the same method, so the recording-change check and the
        /// in-place info update apply to library calls too.
        /// </summary>
        void IV5ConferenceEventSinkCli.OnConferenceStatusUpdated(V5ConferenceStatusCli conferenceStatus)
        {
            this.OnConferenceStatusUpdated(conferenceStatus);
        }

        void IV5ConferenceEventSinkCli.OnAsyncError(V5ErrorInfoCli errInfo)
        {
            OnAsyncError(errInfo);
        }

        void IV5ConferenceEventSinkCli.OnInviteMailIsSent(V5ErrorInfoCli errInfo, string statusStr, string mailAddressStr)
        {
            this.OnInviteMailIsSent(errInfo, statusStr, mailAddressStr);
        }

        /// <summary>
        /// Whatever its parameter is called here, the string is forwarded as the current conference
        /// name and published unchanged.
        /// </summary>
        void IV5ConferenceEventSinkCli.OnConferenceNameChangeFailed(string requireVersion)
        {
            this.OnConferenceNameChangeFailed(requireVersion);
        }

        void IV5ConferenceEventSinkCli.OnConferenceStatisticsNotice(V5ConferenceStatisticsInfoCli confStatInfo)
        {
            this.OnConferenceStatisticsNotice(confStatInfo);
        }

        void IV5ConferenceEventSinkCli.OnConferenceEndTimeOverNotice(int minutes)
        {
            this.OnConferenceEndTimeOverNotice(minutes);
        }

        #endregion

        #endregion メソッド

        #region classes

        /// <summary>
        /// Immutable snapshot of the recording state: the recording flag, the name of the user who
        /// last started or stopped recording, and the recording type. It has no Equals override, so
        /// each new instance counts as a change in a ReactiveProperty.
        /// </summary>
        public class RecordingStatus
        {
            /// <summary>
            /// Numbered to match the library's recording types (manual 0, auto 1, force 2),
            /// although CreateRecordingStatus maps between them case by case rather than by value.
            /// </summary>
            public enum RecordType
            {
                MANUAL = 0,
                AUTO = 1,
                FORCE = 2,
            }

            /// <summary>
            /// The private setters mean the values can only be set through the constructor.
            /// </summary>
            public bool IsRecording { get; private set; }
            public string UserName { get; private set; }
            public RecordType Type { get; private set; }

            /// <summary>
            /// Stores the values as given, without checks. CreateRecordingStatus always passes a
            /// non-null name, falling back to an empty string.
            /// </summary>
            public RecordingStatus(bool isRecording, string userName, RecordType type)
            {
                IsRecording = isRecording;
                UserName = userName;
                Type = type;
            }
        }

        /// <summary>
        /// Immutable description of pointing permission on a shared window: whether it is allowed,
        /// the window URI and its size. Disapproved windows carry a 0x0 size.
        /// </summary>
        public class ShareWindow
        {
            /// <summary>
            /// True only when the value comes from OnSharingWindowPointingApproval. The initial
            /// value and disapprovals are false.
            /// </summary>
            public bool IsAllow { get; private set; }
            public string URI { get; private set; }
            /// <summary>
            /// Uses the WPF Size type. Approval copies the width and height reported by the
            /// library.
            /// </summary>
            public Size Size { get; private set; }

            /// <summary>
            /// Stores the arguments as given. The URI may be whatever the library sent, including
            /// an empty string at start-up.
            /// </summary>
            public ShareWindow(bool isAllow, string uri, Size size)
            {
                IsAllow = isAllow;
                URI = uri;
                Size = size;
            }
        }

        #endregion

        /// <summary>
        /// Outcome of server-side recording. IDLE is 0 and, since the rest take no explicit values,
        /// they run 1 through 8 in declaration order, with RECORDING_FAILED_UNKNOWN at 8.
        /// </summary>
        public enum RecordResult
        {
            IDLE = 0,
            /// <summary>
            /// The states after IDLE are the active recording state, a cancellation, and the failed
            /// outcomes, each failure reason with its own value.
            /// </summary>
            RECORDING,
            RECORDING_CANCELED,
            RECORDING_FAILED_TIMEOUT,
            RECORDING_FAILED_VIDYO_SERVER_ERROR,
            RECORDING_FAILED_PORTAL_SERVER_ERROR,
            RECORDING_FAILED_SERVER_CAPACITY_SHORTAGE,
            RECORDING_FAILED_SERVER_CLOSE,
            RECORDING_FAILED_UNKNOWN,
        }
    }
}
