namespace V5Lite.Models
{
    /// <summary>
    /// V5Liteコンフィグ機能
    /// </summary>
    public interface IRXLibVM5
    {
        /// <summary>
        /// Amplitudeマネージャ
        /// </summary>
        V5LiteCommon.Amplitude.AmplitudeManager AmplitudeManager { get; }

        /// <summary>
        /// 共通ライブラリ
        /// </summary>
        libv5liteWrapper.ILibV5Lite V5Library { get; }

        /// <summary>
        /// 共通ライブラリ内のWBLibrary。
        /// </summary>
        libvm5wbWrapper.ILibWBClient V5WBLibrary { get; }

		/// <summary>
		/// Whiteboard page file downloader, exposed alongside the whiteboard libraries and
		/// features. It is written with its full name because the type is in V5Lite.Whiteboard, not
		/// V5Lite.Models.
		/// </summary>
		V5Lite.Whiteboard.WBPageFileDownloader WBPageFileDownloader { get; }

		/// <summary>
		/// 保存データ管理機能
		/// </summary>
		IPersistenceManager PersistenceManager { get; }

        /// <summary>
        /// 共通ライブラリ イベント情報
        /// </summary>
        EventSinkClis EventSinkClis { get; }

        /// <summary>
        /// 録画機能
        /// </summary>
        RecordingFeature RecordingFeature { get; }

        /// <summary>
        /// 設定機能
        /// </summary>
        SettingsFeature SettingsFeature { get; }

        /// <summary>
        /// 上書き権限機能
        /// </summary>
        PermissionFeature PermissionFeature { get; }

        /// <summary>
        /// 会議機能
        /// </summary>
        ConferenceFeature ConferenceFeature { get; }

        /// <summary>
        /// PointingPen機能
        /// </summary>
        PointingFeature PointingFeature { get; }

        /// <summary>
        /// 画面共有機能
        /// </summary>
        SharingFeature SharingFeature { get; }

        /// <summary>
        /// 字幕機能
        /// </summary>
        TranslationFeature TranslationFeature { get; }

        /// <summary>
        /// アンケート機能
        /// </summary>
        QuestionnaireFeature QuestionnaireFeature { get; }

        /// <summary>
        /// ホワイトボード機能
        /// </summary>
        WhiteboardFeature WhiteboardFeature { get; }

        /// <summary>
        /// ホワイトボード設定機能
        /// </summary>
        WhiteboardSettingFeature WhiteboardSettingFeature { get; }

        /// <summary>
        /// 参加者機能
        /// </summary>
        ParticipantFeature ParticipantFeature { get; }

        /// <summary>
        /// 大規模会議向け設定
        /// </summary>
        MassVideoLayoutFeature MassVideoLayoutFeature { get; }

        /// <summary>
        /// カーソル送信
        /// </summary>
        V5Lite.Models.OverlayCursorFeature.SendOverlayCursorFeature SendOverlayCursorFeature { get; }

        /// <summary>
        /// カーソル受信
        /// </summary>
        V5Lite.Models.OverlayCursorFeature.ReceiveOverlayCursorFeature ReceiveOverlayCursorFeature { get;}

        /// <summary>
        /// BandWidth情報更新
        /// </summary>
        BandWidthFeature BandWidthFeature { get; }

        /// <summary>
        /// 送信映像解像度上限値情報更新
        /// </summary>
        VideoLimitationFeature VideoLimitationFeature { get; }

        /// <summary>
        /// チャット機能
        /// </summary>
        ChatFeature ChatFeature { get; }

        /// <summary>
        /// zbn3 帯域可視化拡張機能
        /// </summary>
        BandWidthExtensionFeature BandWidthExtensionFeature { get; }

        /// <summary>
        /// Portalサービス状態取得フラグ
        /// </summary>
        V5LiteCommon.Models.IServiceStatusFeature ServiceStatusFeature { get; }
    }
}
