using System;
using System.Reactive;

namespace V5Lite.Models
{
    /// <summary>
    /// このシグナルに関して行いたい処理に合うインターフェースを選択してください。
    /// メソッドのコメントを参照して使用方法を把握したあと、使ってください。
    /// ***会議***機能関連に関するシグナル一覧
    /// 各シグナルプロパティに処理登録・購読停止メソッドを実装することも可能になっています。
    /// インターフェースで機能制限したくない場合は以下のプロパティを参照してください。
    /// </summary>
    public interface IConferenceRXSource
    {
        /// <summary>
		/// セッション確立完了
		/// </summary>
        IObservable<SessionLinkedArgs> SessionLinked { get; }

        /// <summary>
		/// バージョン不一致エラー
		/// </summary>
        IObservable<string> VersionUnmatched { get; }

        /// <summary>
		/// セッションの開始に失敗した
		/// </summary>
        IObservable<global::V5ErrorInfoCli> BeginSessionFailed { get; }

        /// <summary>
		/// ユーザーが会議室に入室した
		/// </summary>
        IObservable<global::V5ParticipantCli>  ParticipantJoined { get; }

        /// <summary>
		/// ユーザーが会議室から退室した
		/// </summary>
        IObservable<global::V5ParticipantCli> ParticipantLeaved { get; }
        
        /// <summary>
		/// 入室承認・不承認要求を受けた
		/// </summary>
        IObservable<ReceiveJoinConferenceRequestArgs> ReceiveJoinConferenceRequest { get; }

        /// <summary>
		/// 会議への入室に失敗した。
		/// </summary>
        IObservable<global::V5ErrorInfoCli> JoinConferenceFailed { get; }

        /// <summary>
		/// 会議への入室が完了した
		/// </summary>
        IObservable<global::V5ConferenceInfoCli> JoinedConference { get; }

        /// <summary>
		/// 参加者が更新想った
		/// </summary>
        IObservable<global::V5ParticipantCli[]> ParticipantListUpdated { get; }

        /// <summary>
		/// 会議への入室が完了した。
		/// </summary>
        IObservable<global::V5ConferenceInfoCli> ReconnectConference { get; }

        /// <summary>
		/// 会議から離脱した
		/// </summary>
        IObservable<global::V5ErrorInfoCli> LeavedConference { get; }

        /// <summary>
		/// 分科会拒否された
		/// </summary>
        IObservable<global::V5ParticipantCli> RejecterReceived { get; }

        /// <summary>
        /// ユーザーステータスが変更された
        /// </summary>
        IObservable<global::V5ParticipantCli> ParticipantStatusUpdated { get; }

        /// <summary>
        /// 会議のステータスが変更されました。
        /// </summary>
        IObservable<global::V5ConferenceStatusCli> ConferenceStatusUpdated { get; }

        /// <summary>
        /// 会議名の変更に失敗しました。
        /// </summary>
        IObservable<string> ConferenceNameChangeFailed { get; }

        /// <summary>
        /// サーバから映像/音声が配信された
        /// </summary>
        IObservable<global::V5RomoteSourceChangedCli> RemoteSourceAdded { get; }

        /// <summary>
        /// サーバから映像/音声が削除された
        /// </summary>
        IObservable<global::V5RomoteSourceChangedCli> RemoteSourceRemoved { get; }

        /// <summary>
		/// クライアント選択者リスト更新時
		/// </summary>
        IObservable<int> SelectedParticipantsUpdated { get; }

        /// <summary>
        /// スレッド内の非同期通知でエラーが発生した。
		/// </summary>
        IObservable<V5ErrorInfoCli> AsyncError { get; }

        /// <summary>
		/// 招待メールが送信された
		/// </summary>
        IObservable<InviteMailIsSentArgs> InviteMailIsSent { get; }

        /// <summary>
		/// ウィンドウをフローティング状態にした
		/// 事前にV-CUBE 会議内でウィンドウ共有を事前に開始しオペレータ側に映してある必要があります。
		/// </summary>
        IObservable<IntPtr> FloatingWindow { get; }
        
        /// <summary>
		/// 終了時間経過開始
		/// </summary>
        IObservable<Unit> PastTimeStart { get; }
        
        /// <summary>
		/// 終了時間経過終了
		/// </summary>
        IObservable<Unit> PastTimeStop { get; }

        /// <summary>
		/// 接続中ネットワークの不安定により、サーバから統計情報を受信しました。
		/// </summary>
        IObservable<global::V5ConferenceStatisticsInfoCli> ConferenceStatisticsNotice { get; }

        /// <summary>
		/// メンテナンスモードが開始されました。
		/// </summary>
        IObservable<NowMaintenanceArgs> NowMaintenance { get; }

        /// <summary>
		/// 会議終了時間超過通知
		/// </summary>
        IObservable<int> ConferenceEndTimeOverNotice { get; }

        /// <summary>
		/// ライブラリ内で重大なエラーが発生し、一切処理を行うことができない状態となりました。
		/// ライブラリ終了API(v5liteTearDown)をコールしソフトウェアを再起動して下さい。
		/// </summary>
        IObservable<V5ErrorInfoCli> LibFatalError { get; }

        /// <summary>
		/// レガシー端末への発信結果を通知
		/// </summary>
        IObservable<CalloutLegacyDeviceResultArgs> CalloutLegacyDeviceResult { get; }

        /// <summary>
		/// CPU利用率警告
		/// </summary>
        IObservable<Vrms5.V5AppCPUWarningCli> CPUUsageWarningInfo { get; }

        /// <summary>
		/// 参加人数の制限情報
		/// </summary>
        IObservable<Vrms5.V5AppParticipantLimitCli> ParticipantLimitInfo { get; }

        /// <summary>
		/// 映像/音声/共有の自端末統計情報
		/// </summary>
        IObservable<Vrms5.V5AppStreamAlarmCli> StreamAlarmInfo { get; }

        /// <summary>
		/// 電話網から会議への発信に失敗
		/// </summary>
        IObservable<string> DialoutFailed { get; }

        /// <summary>
		/// 映像アドレス配信通知
		/// </summary>
        IObservable<V5VideoAddressCli[]> VideoAddressListUpdate { get; }

		/// <summary>
		/// 入室待機通知
		/// </summary>
        IObservable<Vrms5.VM5ConfirmJoinParticipantCli> ConfirmJoinParticipant { get; }

		/// <summary>
		/// 入室待機取り消し通知
		/// </summary>
        IObservable<Vrms5.VM5CancelJoinParticipantCli> CancelJoinParticipant { get; }

        /// <summary>
        /// CountryCodeのリスト更新通知を受けた
        /// </summary>
        IObservable<CountryCodesListUpdateArgs> CountryCodesListUpdate { get; }

        /// <summary>
        /// VM5ResultJoinParticipantの結果通知
        /// </summary>
        IObservable<Vrms5.VM5ResultJoinParticipantCli> ResultJoinParticipant { get; }

        /// <summary>
        /// ロビーへの入室が成功した
        /// </summary>
        IObservable<Unit> JoinToLobbySuccess { get; }

        /// <summary>
        /// 保存された情報による再接続処理開始
        /// </summary>
        IObservable<Unit> ReconnectRunning { get; }
    }
}
