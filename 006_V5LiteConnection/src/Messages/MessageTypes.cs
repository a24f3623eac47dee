namespace V5LiteConnection.Messages
{
    /// <summary>
    /// 通信メッセージの種類を示します．
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// 会議室情報要求
        /// </summary>
        ConferenceConnectionInfoRequest,

        /// <summary>
        /// 会議室情報通知
        /// </summary>
        ConferenceConnectionInfoResponce,

        /// <summary>
        /// 会議室情報通知（ビューモード）
        /// </summary>
        SharingConferenceConnectionInfoResponce,

        /// <summary>
        /// 業務アプリケーション終了要求
        /// アプリケーションの終了
        /// </summary>
        ExitOrder,

        /// <summary>
        /// 帯域設定の適用指示
        /// </summary>
        ApplyBandWidthSettingsOrder,

        /// <summary>
        /// 接続中の状態確認表示指示
        /// </summary>
        ShowConnectionStatusOrder,

        /// <summary>
        /// V5の表示帯域が指定された
        /// </summary>
        SpecifiedBandWidthInfo,

        /// <summary>
        /// 表示帯域設定でビデオ最大表示数が変更できなかった場合に発生
        /// </summary>
        CannotChangeMaxNumberOfVideo,

        /// <summary>
        /// 会議室への接続開始要求
        /// </summary>
        StartConferenceRequest,

        /// <summary>
        /// 接続情報の確認ののため、会議室への接続開始要求と同じ扱い
        /// </summary>
        StartCheckRequest,

        /// <summary>
        /// 業務アプリケーションの終了
        /// （指定したアプリケーションの終了要求）
        /// </summary>
        TerminateAppRequest,

        /// <summary>
        /// 会議室への再接続要求
        /// </summary>
        RejoinConferenceRequest,
        /// <summary>
        /// Reply to RejoinConferenceRequest. It carries no parameters.
        /// </summary>
        RejoinConferenceResponse,

        /// <summary>
        /// 最初のウィンドウを起動したことを伝える
        /// </summary>
        NoticeFirstWindowStarted
    }
}
