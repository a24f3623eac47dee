/*
 * Presents the library's conference events as IObservable streams, so consumers can filter,
 * combine and schedule them with Rx operators instead of attaching event handlers. EventSinkClis
 * wraps the conference event sink object in a struct. Streams that carry no data use
 * System.Reactive.Unit, so for those only the moment of emission matters.
 */
using System;
using V5Lite.Models;

namespace V5LiteHelper.Models
{
    /// <summary>
    /// A struct with one public field. Its default value holds a null sink reference until the
    /// field is assigned.
    /// </summary>
    public struct EventSinkClis
    {
        public V5ConferenceEventSinkCli V5ConferenceEventSinkCli;
    }

    public interface IConferenceRXSource
    {
        // ライブラリのイベントハンドリング
        IObservable<SessionLinkedArgs> SessionLinked { get; }
        IObservable<string> VersionUnmatched { get; }
        /// <summary>
        /// BeginSessionFailed, JoinConferenceFailed, LeavedConference, AsyncError and LibFatalError
        /// share the V5ErrorInfoCli payload, so one error-handling routine can serve all of them.
        /// </summary>
        IObservable<V5ErrorInfoCli> BeginSessionFailed { get; }
        IObservable<V5ParticipantCli> ParticipantJoined { get; }
        IObservable<V5ParticipantCli> ParticipantLeaved { get; }
        IObservable<ReceiveJoinConferenceRequestArgs> ReceiveJoinConferenceRequest { get; }
        IObservable<V5ErrorInfoCli> JoinConferenceFailed { get; }
        IObservable<V5ConferenceInfoCli> JoinedConference { get; }
        /// <summary>
        /// Each emission carries a whole participant array. ParticipantJoined and
        /// ParticipantLeaved, by contrast, carry one participant each.
        /// </summary>
        IObservable<V5ParticipantCli[]> ParticipantListUpdated { get; }
        IObservable<V5ConferenceInfoCli> ReconnectConference { get; }
        IObservable<V5ErrorInfoCli> LeavedConference { get; }
        IObservable<V5ParticipantCli> RejecterReceived { get; }
        IObservable<V5ParticipantCli> ParticipantStatusUpdated { get; }
        IObservable<V5ConferenceStatusCli> ConferenceStatusUpdated { get; }
        IObservable<string> ConferenceNameChangeFailed { get; }
        IObservable<V5RomoteSourceChangedCli> RemoteSourceAdded { get; }
        IObservable<V5RomoteSourceChangedCli> RemoteSourceRemoved { get; }
        IObservable<int> SelectedParticipantsUpdated { get; }
        IObservable<V5ErrorInfoCli> AsyncError { get; }
        IObservable<InviteMailIsSentArgs> InviteMailIsSent { get; } 
        IObservable<IntPtr> FloatingWindow { get; }
        /// <summary>
        /// Each emission is a bare Unit signal; subscribers react to its timing, not to a value.
        /// </summary>
        IObservable<System.Reactive.Unit> PastTimeStart { get; }
        IObservable<System.Reactive.Unit> PastTimeStop { get; }
        // 会議統計情報通知
        IObservable<V5ConferenceStatisticsInfoCli> ConferenceStatisticsNotice { get; }
        // メンテナンス強制通知
        IObservable<NowMaintenanceArgs> NowMaintenance { get; }
        IObservable<int> ConferenceEndTimeOverNotice { get; }

        // libfatal
        IObservable<V5ErrorInfoCli> LibFatalError { get; }

        // OMT3400B用
        IObservable<CalloutLegacyDeviceResultArgs> CalloutLegacyDeviceResult { get; }
        // CPU間引き開始・終了
        IObservable<Vrms5.V5AppCPUWarningCli> CPUUsageWarningInfo { get; }
        // 契約数オーバーのメッセージ受信
        IObservable<Vrms5.V5AppParticipantLimitCli> ParticipantLimitInfo { get; }
        IObservable<Vrms5.V5AppStreamAlarmCli> StreamAlarmInfo { get; }

        // ファイアウォール検知
        IObservable<string> DialoutFailed { get; }
        // 国名リストアップデート
        IObservable<V5VideoAddressCli[]> VideoAddressListUpdate { get; }
        /// <summary>
        /// Confirm, cancel and result for a joining participant arrive as three separate streams,
        /// each with its own Vrms5 payload type.
        /// </summary>
        IObservable<Vrms5.VM5ConfirmJoinParticipantCli> ConfirmJoinParticipant { get; }
        IObservable<Vrms5.VM5CancelJoinParticipantCli> CancelJoinParticipant { get; }
        IObservable<CountryCodesListUpdateArgs> CountryCodesListUpdate { get; }
        IObservable<Vrms5.VM5ResultJoinParticipantCli> ResultJoinParticipant { get; }
        IObservable<System.Reactive.Unit> JoinToLobbySuccess { get; }
        /// <summary>
        /// Another payload-free signal, like JoinToLobbySuccess above.
        /// </summary>
        IObservable<System.Reactive.Unit> ReconnectRunning { get; }
    }
}
