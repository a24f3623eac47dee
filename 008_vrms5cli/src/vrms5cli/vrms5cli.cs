namespace vrms5cli
{
    /// <summary>
    /// パーミッション・フラグ
    /// </summary>
    public enum V5PermissionsType_tag
    {
        /// <summary>
        /// 会議運営
        /// </summary>
        V5_PERMISSION_TYPE_CONFERENCE_OPERATION,
        /// <summary>
        /// アンケート
        /// </summary>
        V5_PERMISSION_TYPE_QUICK_ENQUETE,
        /// <summary>
        /// 共有
        /// </summary>
        V5_PERMISSION_TYPE_DESKTOP_SHARE,
        /// <summary>
        /// カメラ
        /// </summary>
        V5_PERMISSION_TYPE_CAMERA_DEVICE,
        /// <summary>
        /// マイク
        /// </summary>
        V5_PERMISSION_TYPE_MICROPHONE_DEVICE,
        /// <summary>
        /// スピーカ
        /// </summary>
        V5_PERMISSION_TYPE_SPEAKER_DEVICE,
        /// <summary>
        /// 会議室設定
        /// </summary>
        V5_PERMISSION_TYPE_ROOM_SETTING,
        /// <summary>
        /// ホワイトボード
        /// </summary>
        V5_PERMISSION_TYPE_WHITEBOARD,
        /// <summary>
        /// 拡張機能
        /// </summary>
        V5_PERMISSION_TYPE_FEATURE,
    }

    /// <summary>
    /// 会議運営パーミッション
    /// </summary>
    public enum V5RoomSettingPermissionIndex
    {
        /// <summary>
        /// チャットの可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_CHAT_AVAILABLE,
        /// <summary>
        /// チャットの表示、非表示の可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_CHAT_EXTENTION_AVILABLE,
        /// <summary>
        /// チャットの送信の可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_CHAT_MESSAGE_SEND_AVAILABLE,
        /// <summary>
        /// チャットの受信の可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_CHAT_MESSAGE_RECEIVE_AVAILABLE,
        // Spellings read by V5Lite/V5LiteHelper.
        V5_PERMISSION_BIT_IDX_ROOMSETTING_TEXTCHAT_AVAILABILITY = V5_PERMISSION_BIT_IDX_CHAT_AVAILABLE, V5_PERMISSION_BIT_IDX_ROOMSETTING_TEXTCHAT_READ_WRITE_EXTENSION_AVAILABILITY = V5_PERMISSION_BIT_IDX_CHAT_EXTENTION_AVILABLE,
        V5_PERMISSION_BIT_IDX_ROOMSETTING_TEXTCHAT_SEND = V5_PERMISSION_BIT_IDX_CHAT_MESSAGE_SEND_AVAILABLE, V5_PERMISSION_BIT_IDX_ROOMSETTING_TEXTCHAT_RECEIVE = V5_PERMISSION_BIT_IDX_CHAT_MESSAGE_RECEIVE_AVAILABLE,
    }

    /// <summary>
    /// アンケートパーミッション
    /// </summary>
    public enum V5QuickEnquetePermissionIndex
    {
        /// <summary>
        /// アンケートの文章を読む
        /// </summary>
        V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_READER,
        /// <summary>
        /// アンケートの回答をする
        /// </summary>
        V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_ANSWERER,
        /// <summary>
        /// アンケート作成者
        /// </summary>
        V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_OWNER,
        // Spellings read by V5Lite/V5LiteHelper.
        V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_MANAGER = V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_OWNER, V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_VIEWER = V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_READER,
        // Member spellings of the older V5QuickEnqueteFeatureIndex (004 Questionnaire/Answer).
        V5QuickEnqueteFeatureIndex_ViewResult = V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_READER, V5QuickEnqueteFeatureIndex_Approval = V5_PERMISSION_BIT_IDX_QUICK_ENQUETE_ANSWERER,
    }

    /// <summary>
    /// 共有パーミッション
    /// </summary>
    public enum V5SharingType_tag
    {
        /// <summary>
        /// なし
        /// </summary>
        V5_SHARING_TYPE_NON_SHARE,
        /// <summary>
        /// デスクトップ
        /// </summary>
        V5_SHARING_TYPE_DESKTOP,
        /// <summary>
        /// アプリケーション
        /// </summary>
        V5_SHARING_TYPE_APPLICATION,
        // Spellings read by V5Lite/V5LiteHelper.
        VM5SharingType_None = V5_SHARING_TYPE_NON_SHARE, VM5SharingType_Desktop = V5_SHARING_TYPE_DESKTOP, VM5SharingType_Document = V5_SHARING_TYPE_APPLICATION,
    }

    /// <summary>
    /// マイクデバイスパーミッション
    /// </summary>
    public enum V5MicrophoneDevicePermissionIndex
    {
        /// <summary>
        /// マイクミュート
        /// </summary>
        V5_PERMISSION_BIT_IDX_MICROPHONE_DEVICE_MUTE,
        /// <summary>
        /// リモートミュート・システム可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_SYSTEM_AVAILABILITY,
        /// <summary>
        /// リモートミュート・ユーザー可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_USER_AVAILABILITY,
        /// <summary>
        /// リモートミュート・受信可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_RECEIVE_AVAILABILITY,
        /// <summary>
        /// リモートミュート・送信可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_MICROPHONE_REMOTE_MUTE_SEND_AVAILABILITY,
        // Spellings read by V5Lite/V5LiteHelper.
        V5MicrophoneDevicePermissionIndex_isMicrophoneMutable = V5_PERMISSION_BIT_IDX_MICROPHONE_DEVICE_MUTE, V5_PERMISSION_BIT_IDX_MICROPHONE_MUTE = V5_PERMISSION_BIT_IDX_MICROPHONE_DEVICE_MUTE,
    }

    /// <summary>
    /// スピーカーデバイスパーミッション
    /// </summary>
    public enum V5SpeakerDevicePermissionIndex
    {
        /// <summary>
        /// スピーカーミュート
        /// </summary>
        V5_PERMISSION_BIT_IDX_SPEAKER_DEVICE_MUTE,
        /// <summary>
        /// リモートミュート・システム可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_SPEAKER_REMOTE_MUTE_SYSTEM_AVAILABILITY,
        /// <summary>
        /// リモートミュート・ユーザ可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_SPEAKER_REMOTE_MUTE_USER_AVAILABILITY,
        /// <summary>
        /// リモートミュート・受信可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_SPEAKER_REMOTE_MUTE_RECEIVE_AVAILABILITY,
        /// <summary>
        /// リモートミュート・送信可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_SPEAKER_REMOTE_MUTE_SEND_AVAILABILITY,
        // Spellings read by V5Lite/V5LiteHelper.
        V5SpeakerDevicePermissionIndex_V5_PERMISSION_BIT_IDX_SPEAKER_MUTE = V5_PERMISSION_BIT_IDX_SPEAKER_DEVICE_MUTE,
    }

    /// <summary>
    /// ホワイトボードパーミッション
    /// </summary>
    public enum V5WhiteboardPermissionIndex
    {
        /// <summary>
        /// ホワイトボード動作可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_WHITEBOARD_AVAILABILITY,
        /// <summary>
        /// フォーマット変換表示可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_WHITEBOARD_DOCUMENT_CONVERT,
        /// <summary>
        /// PORTAL STORAGE使用可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_WHITEBOARD_PORTAL_STORAGE_USABLE,
        /// <summary>
        /// ホワイトボード動作可否(システム)
        /// </summary>
        V5_PERMISSION_BIT_IDX_WHITEBOARD_SYSTEM_AVAILABILITY,
        // Spellings read by V5Lite/V5LiteHelper.
        V5_PERMISSION_BIT_IDX_WHITEBOARD_DRAWING_AVAILABILITY = V5_PERMISSION_BIT_IDX_WHITEBOARD_AVAILABILITY, V5_PERMISSION_BIT_IDX_WHITEBOARD_DOCUMENT_CONVERT_AVAILABILITY = V5_PERMISSION_BIT_IDX_WHITEBOARD_DOCUMENT_CONVERT,
    }

    /// <summary>
    /// 拡張機能
    /// </summary>
    public enum V5FeaturePermissionIndex
    {
        /// <summary>
        /// 右クリック可否(システム)
        /// </summary>
        V5_PERMISSION_BIT_IDX_FEATURE_RIGHT_CLICK_SYSTEM_AVAILABILITY,
        /// <summary>
        /// 共有のフレームポップアウト可否(システム)
        /// </summary>
        V5_PERMISSION_BIT_IDX_FEATURE_SHARING_FRAMEPOP_OUT_SYSTEM_AVAILABILITY,
        /// <summary>
        /// フルスクリーンビュー可否(システム)
        /// </summary>
        V5_PERMISSION_BIT_IDX_FEATURE_WHITEBOARD_VIEW_MODE_EXTENSION_AVAILABILITY,
        /// <summary>
        /// トークンリフレッシュAPIの利用可否
        /// </summary>
        V5_PERMISSION_BIT_IDX_FEATURE_SUPPORTED_API_REGENERATE_TOKEN
    }

    /// <summary>
    /// レイアウトモード
    /// </summary>
    public enum VM5LayoutMode_tag
    {
        /// <summary>
        /// PCモード
        /// </summary>
        VM5_LAYOUT_MODE_PC,
        /// <summary>
        /// モバイルモード
        /// </summary>
        VM5_LAYOUT_MODE_MOBILE,
        /// <summary>
        /// 画面を引き伸ばす共有モード
        /// </summary>
        VM5_LAYOUT_MODE_STRETCHED_SHARING,
        /// <summary>
        /// PF要素を除外したモード
        /// </summary>
        VM5_LAYOUT_MODE_PF_BASE_SETTING
    };

    /// <summary>
    /// 映像の描画方法
    /// </summary>
    public enum VM5VideoLayoutMode_tag
    {
        /// <summary>
        /// アクティブスピーカーの大画面表示
        /// </summary>
        VM5_VIDEO_LAYOUT_MODE_ACTIVE_SPREAKER,
        /// <summary>
        /// 指定した通信へのプライオリティ表示
        /// </summary>
        VM5_VIDEO_LAYOUT_MODE_FLAT,
        /// <summary>
        /// FLAT以外の画面にプライオリティ表示
        /// </summary>
        VM5_VIDEO_LAYOUT_MODE_FULL_FLAT,
        // Spellings read by V5Lite/V5LiteHelper.
        VM5VideoLayoutNormal = VM5_VIDEO_LAYOUT_MODE_ACTIVE_SPREAKER, VM5VideoLayoutFlat = VM5_VIDEO_LAYOUT_MODE_FLAT, VM5VideoLayoutFullFlat = VM5_VIDEO_LAYOUT_MODE_FULL_FLAT,
    };

    /// <summary>
    /// ビデオ品質
    /// </summary>
    public enum V5VideoPreferences_tag
    {
        /// <summary>
        /// 品質優先
        /// </summary>
        V5_BEST_QUALITY,
        /// <summary>
        /// 低遅延優先
        /// </summary>
        V5_BEST_FRAMERATE,
        /// <summary>
        /// 解像度優先
        /// </summary>
        V5_BEST_RESOLUTION,
        /// <summary>
        /// 帯域節約(768kbps)
        /// </summary>
        V5_LIMITED_BANDWIDTH,
        /// <summary>
        /// Advanced 450p/30 [Exacting]
        /// </summary>
        V5_ADVANCED_450p30 = 10,
        /// <summary>
        /// Advanced 720p/15 [Exacting]
        /// </summary>
        V5_ADVANCED_720p15 = 11,
        /// <summary>
        /// Advanced 720p/30 [Exacting]
        /// </summary>
        V5_ADVANCED_720p30 = 12,
        /// <summary>
        /// Advanced 1080p/30 [Exacting]
        /// </summary>
        V5_ADVANCED_1080p30 = 20,
        /// <summary>
        /// Advanced 360p/30
        /// </summary>
        V5_ADVANCED_360p30 = 21,
        // Spellings read by V5Lite/V5LiteHelper.
        V5VIDEO_PREFERENCE_QUALITY_COLOR = V5_BEST_RESOLUTION, V5VIDEO_PREFERENCE_QUALITY = V5_BEST_QUALITY, V5VIDEO_PREFERENCE_EQUAL = V5_BEST_FRAMERATE,
        V5VIDEO_PREFERENCE_EQUAL_WIDE = V5_LIMITED_BANDWIDTH, V5VIDEO_PREFERENCE_SPEED = V5_LIMITED_BANDWIDTH,
    };

    /// <summary>
    /// ビデオ送信解像度スロット番号
    /// </summary>
    public enum V5SLayer_tag
    {
        /// <summary>
        /// レイヤー1
        /// </summary>
        V5_SLAYER_1 = 1,
        /// <summary>
        /// レイヤー2
        /// </summary>
        V5_SLAYER_2 = 2,
        /// <summary>
        /// レイヤー3
        /// </summary>
        V5_SLAYER_3 = 3
    };

    /// <summary>
    /// 送信帯域
    /// </summary>
    public enum V5SendBandWidth_tag
    {
        /// <summary>
        /// 768Kbps
        /// </summary>
        V5_SendBandWidth_786Kbps = 7,
        /// <summary>
        /// 1Mbps
        /// </summary>
        V5_SendBandWidth_1Mbps = 1,
        /// <summary>
        /// 2Mbps
        /// </summary>
        V5_SendBandWidth_2Mbps = 2,
        /// <summary>
        /// 3Mbps
        /// </summary>
        V5_SendBandWidth_3Mbps = 3,
        /// <summary>
        /// 4Mbps
        /// </summary>
        V5_SendBandWidth_4Mbps = 4,
        /// <summary>
        /// 6Mbps
        /// </summary>
        V5_SendBandWidth_6Mbps = 6
    };

    /// <summary>
    /// ビデオサブスクライバーのメディアタイプ
    /// </summary>
    public enum V5VideoRendererMediaType_tag
    {
        /// <summary>
        /// 映像
        /// </summary>
        V5_VIDEO_SUBSCRIBER_MEDIA_TYPE_VIDEO,
        /// <summary>
        /// アプリケーション
        /// </summary>
        V5_VIDEO_SUBSCRIBER_MEDIA_TYPE_APPLICATION = 1
    };

    /// <summary>
    /// ビデオサブスクライバーのズームタイプ
    /// </summary>
    public enum V5VideoRendererVideoZoomType_tag
    {
        /// <summary>
        /// 上下にレターボックスを表示して合わせる
        /// </summary>
        V5_VIDEO_SUBSCRIBER_VIDEO_ZOOM_TYPE_FIT_HEIGHT,
        /// <summary>
        /// すべてが見えるように画像を拡大する
        /// </summary>
        V5_VIDEO_SUBSCRIBER_VIDEO_ZOOM_TYPE_SHOW_ALL = 1
    };

    /// <summary>
    /// VidyoVoice音声処理モード
    /// </summary>
    public enum V5VidyoVoiceProcessingMode
    {
        /// <summary>
        /// デフォルト設定
        /// </summary>
        V5_VOICE_PROCESSING_MODE_DEFAULT = 0,
        /// <summary>
        /// VidyoVoice有効
        /// </summary>
        V5_VOICE_PROCESSING_MODE_VIDYO = 1,
        /// <summary>
        /// OSネイティブの音声処理設定を踏襲する
        /// </summary>
        V5_VOICE_PROCESSING_MODE_PLATFORM = 2,
        // Spellings read by V5Lite/V5LiteHelper.
        V5VidyoVoiceProcessingModeDefault = V5_VOICE_PROCESSING_MODE_DEFAULT, V5VidyoVoiceProcessingModeVidyo = V5_VOICE_PROCESSING_MODE_VIDYO, V5VidyoVoiceProcessingModePlatform = V5_VOICE_PROCESSING_MODE_PLATFORM,
    };

    /// <summary>
    /// 接続先のタイプを定義した列挙型です。
    /// </summary>
    public enum VM5ConnectionType_tag
    {
        /// <summary>
        /// CONFERENCE is pinned to 0, and LOBBY follows implicitly as 1.
        /// </summary>
        VM5_CONNECTION_TYPE_CONFERENCE = 0,
        /// <summary>
        /// LOBBY is implicitly 1. Adding a member between these two would renumber it.
        /// </summary>
        VM5_CONNECTION_TYPE_LOBBY
    };

    /// <summary>
    /// ユーザーのロールを定義した列挙型です。
    /// </summary>
    public enum VM5UserRole_tag
    {
        /// <summary>
        /// Roles are numbered from 0 in declaration order, so the order here is part of the
        /// exchanged value. New roles must be appended at the end.
        /// </summary>
        VM5_USER_ROLE_SUPERVISOR = 0,
        /// <summary>
        /// STAFF is 1.
        /// </summary>
        VM5_USER_ROLE_STAFF,
        /// <summary>
        /// USER is 2.
        /// </summary>
        VM5_USER_ROLE_USER,
        /// <summary>
        /// CUSTOMER is the last role at 3.
        /// </summary>
        VM5_USER_ROLE_CUSTOMER,
        // Spellings read by V5Lite/V5LiteHelper.
        VM5UserRoleContactPerson = VM5_USER_ROLE_STAFF, VM5UserRoleCustomer = VM5_USER_ROLE_CUSTOMER, VM5UserRole_User = VM5_USER_ROLE_USER, VM5UserRole_Customer = VM5_USER_ROLE_CUSTOMER,
    };

    /// <summary>
    /// 受信請求に対する応答を定義した列挙型です。
    /// </summary>
    public enum VM5ConfirmJoinResult_tag
    {
        /// <summary>
        /// ALLOW is 0, which makes it the value of a default-initialized field. Code that reads an
        /// unset result sees ALLOW.
        /// </summary>
        VM5_CONFIRM_JOIN_RESULT_ALLOW = 0,
        /// <summary>
        /// DENY is 1.
        /// </summary>
        VM5_CONFIRM_JOIN_RESULT_DENY,
        /// <summary>
        /// FAILED, at 2, is separate from DENY, at 1: the confirmation could not be completed, as
        /// opposed to being refused.
        /// </summary>
        VM5_CONFIRM_JOIN_RESULT_FAILED
    };

    /// <summary>
    /// 共有の種類
    /// </summary>
    public enum VM5WillSharingType_tag
    {
        /// <summary>
        /// アプリケーションタイプ
        /// </summary>
        VM5_WILL_SHARING_TYPE_APPLICATION = 0,
        /// <summary>
        /// スクリーンタイプ(スクリーン全体をシェアする)
        /// </summary>
        VM5_WILL_SHARING_TYPE_DESKTOP,
        /// <summary>
        /// 拡張アプリケーションタイプ
        /// </summary>
        VM5_WILL_SHARING_TYPE_EX_APPLICATION,
        // Spellings read by V5Lite/V5LiteHelper.
        V5WillSharingTypeDocumentShare = VM5_WILL_SHARING_TYPE_EX_APPLICATION,
        VM5WillSharingType_Application = VM5_WILL_SHARING_TYPE_APPLICATION, VM5WillSharingType_Desktop = VM5_WILL_SHARING_TYPE_DESKTOP, VM5WillSharingType_ExApplication = VM5_WILL_SHARING_TYPE_EX_APPLICATION,
    };

    /// <summary>
    /// リモートミュートの対象デバイスタイプを定義した列挙型です。
    /// </summary>
    public enum VM5RemoteMuteControlDeviceType_tag
    {
        /// <summary>
        /// CAMERA is 0, MICROPHONE 1 and SPEAKER 2. Callers pass these numbers across to the
        /// engine, so the order must stay fixed.
        /// </summary>
        VM5_REMOTE_MUTE_CONTROL_DEVICE_TYPE_CAMERA = 0,
        /// <summary>
        /// MICROPHONE is 1.
        /// </summary>
        VM5_REMOTE_MUTE_CONTROL_DEVICE_TYPE_MICROPHONE,
        /// <summary>
        /// SPEAKER is the highest device type, at 2.
        /// </summary>
        VM5_REMOTE_MUTE_CONTROL_DEVICE_TYPE_SPEAKER,
        // Spellings read by V5Lite/V5LiteHelper.
        VM5RemoteMuteControlDeviceTypeCamera = VM5_REMOTE_MUTE_CONTROL_DEVICE_TYPE_CAMERA, VM5RemoteMuteControlDeviceTypeMicrophone = VM5_REMOTE_MUTE_CONTROL_DEVICE_TYPE_MICROPHONE,
        VM5RemoteMuteControlDeviceType_Camera = VM5_REMOTE_MUTE_CONTROL_DEVICE_TYPE_CAMERA, VM5RemoteMuteControlDeviceType_Microphone = VM5_REMOTE_MUTE_CONTROL_DEVICE_TYPE_MICROPHONE,
    };

    /// <summary>
    /// 音声認識の出力タイプを定義した列挙型です。
    /// </summary>
    public enum VM5SpeechLanguageType_tag
    {
        /// <summary>
        /// 原文と翻訳文の両方
        /// </summary>
        VM5_SPEECH_LANGUAGE_TYPE_BOTH = 0,
        /// <summary>
        /// 原文
        /// </summary>
        VM5_SPEECH_LANGUAGE_TYPE_SOURCE,
        /// <summary>
        /// 翻訳文
        /// </summary>
        VM5_SPEECH_LANGUAGE_TYPE_TRANS,
        // 004 TranslationLanguageCodeMaster asks for both lists under this name
        VM5SpeechLanguageType_Normal = VM5_SPEECH_LANGUAGE_TYPE_BOTH
    };

    /// <summary>
    /// Transrator情報のタイプを定義した列挙型です。
    /// </summary>
    public enum VM5TransInfomationType_tag
    {
        /// <summary>
        /// 不明
        /// </summary>
        VM5_TRANS_INFO_TYPE_UNKNOWN = 0,
        /// <summary>
        /// Transrator操作
        /// </summary>
        VM5_TRANS_INFO_TYPE_OPERATION = 1,
        /// <summary>
        /// Transrator文章
        /// </summary>
        VM5_TRANS_INFO_TYPE_MESSAGE = 2
    };

    /// <summary>
    /// Transratorの操作タイプを定義した列挙型です。
    /// </summary>
    public enum VM5TransOperationType_tag
    {
        //!開始
        VM5_TRANS_OPERATE_TYPE_START = 0,
        //!終了
        VM5_TRANS_OPERATE_TYPE_END,
        //!設定更新
        VM5_TRANS_OPERATE_TYPE_CHANGE,
        //!不明
        VM5_TRANS_OPERATE_TYPE_UNKNOWN,
        // 004 (Translation) reads these spellings; a participant whose last operation is start or change is translating
        V5TransOperationTypeStart = VM5_TRANS_OPERATE_TYPE_START, V5TransOperationTypeStop = VM5_TRANS_OPERATE_TYPE_END, V5TransOperationTypeChange = VM5_TRANS_OPERATE_TYPE_CHANGE,
        VM5TransOperationType_tag_Translation = VM5_TRANS_OPERATE_TYPE_START, VM5TransOperationType_tag_Message = VM5_TRANS_OPERATE_TYPE_CHANGE
    };

    /// <summary>
    /// ハッシュタイプを定義した列挙型です。
    /// </summary>
    public enum V5HashType_tag
    {
        /// <summary>
        /// 生のまま
        /// </summary>
        V5_HASH_TYPE_RAW = 0,
        /// <summary>
        /// SHA1 takes the implicit value 1, right after RAW at 0. Inserting a member before it
        /// would shift the number the other side receives.
        /// </summary>
        V5_HASH_TYPE_SHA1,
        V5HashTypeSha1 = V5_HASH_TYPE_SHA1,
        // Spellings read by V5Lite/V5LiteHelper.
        V5PASSWDTYPE_HASH_SHA1 = V5_HASH_TYPE_SHA1,
    };

    /// <summary>
    /// 会議参加の拡張モード
    /// </summary>
    public enum V5JoinConferenceExtention_tag
    {
        /// <summary>
        /// 通常
        /// </summary>
        V5_JOIN_CONFERENCE_EXTENTION_NORMAL = 0,
        /// <summary>
        /// 音声のみ
        /// </summary>
        V5_JOIN_CONFERENCE_EXTENTION_SOUND_ONLY,
        /// <summary>
        /// 共有のみ
        /// </summary>
        V5_JOIN_CONFERENCE_EXTENTION_SHARING_ONLY,
        // Spellings read by V5Lite/V5LiteHelper.
        V5JOINCONFERENCEEXTENTION_CONFPOTOKEN = V5_JOIN_CONFERENCE_EXTENTION_SHARING_ONLY,
    };

    ///<summary>
    /// メディアソースのタイプを識別するための列挙型
    ///</summary>
    public enum V5MediaSourceType_tag
    {
        /// <summary>
        /// ビデオ
        /// </summary>
        V5_MEDIA_SOURCE_TYPE_VIDEO,
        /// <summary>
        /// アプリケーション共有
        /// </summary>
        V5_MEDIA_SOURCE_TYPE_APPLICATION,
        /// <summary>
        /// 音声
        /// </summary>
        V5_MEDIA_SOURCE_TYPE_AUDIO,
        /// <summary>
        /// 不明なタイプ
        /// </summary>
        V5_MEDIA_SOURCE_TYPE_UNKNOWN
    };

    ///<summary>
    /// 録画試行時の結果種別
    ///</summary>
    public enum V5RecordingType_tag
    {
        /// <summary>
        /// マニュアル録画
        /// </summary>
        V5_RECORDING_TYPE_MANUAL,
        /// <summary>
        /// 自動録画
        /// </summary>
        V5_RECORDING_TYPE_AUTO,
        /// <summary>
        /// 強制録画
        /// </summary>
        V5_RECORDING_TYPE_FORCE,
        // Spellings read by V5Lite/V5LiteHelper.
        V5RecordingType_MANUAL = V5_RECORDING_TYPE_MANUAL, V5RecordingType_AUTO = V5_RECORDING_TYPE_AUTO, V5RecordingType_FORCE = V5_RECORDING_TYPE_FORCE,
        VM5_RT_MANUAL = V5_RECORDING_TYPE_MANUAL, VM5_RT_AUTO = V5_RECORDING_TYPE_AUTO, VM5_RT_FORCE = V5_RECORDING_TYPE_FORCE,
    };

    ///<summary>
    /// 録画・配信開始の結果種別
    ///</summary>
    public enum V5ResultRecordStatus_tag
    {
        /// <summary>
        /// These members have no explicit values, so IDLE is 0, RECORDING 1, FAILED 2 and CANCELED
        /// 3. Reordering them changes the numbers sent to and from the engine.
        /// </summary>
        V5_RESULT_RECORD_STATUS_IDLE,
        /// <summary>
        /// RECORDING is 1.
        /// </summary>
        V5_RESULT_RECORD_STATUS_RECORDING,
        /// <summary>
        /// FAILED and CANCELED are distinct results. CANCELED is kept for a start request that was
        /// refused because of the portal limit.
        /// </summary>
        V5_RESULT_RECORD_STATUS_FAILED,
        //!ポータルの上限により開始リクエストをキャンセル
        V5_RESULT_RECORD_STATUS_CANCELED,
        // Spellings read by V5Lite/V5LiteHelper.
        V5_RESULT_RECORD_STATUS_STARTED = V5_RESULT_RECORD_STATUS_RECORDING, V5_RESULT_RECORD_STATUS_START_FAILED = V5_RESULT_RECORD_STATUS_FAILED,
        V5_RESULT_RECORD_STATUS_START_TIMEOUT = V5_RESULT_RECORD_STATUS_CANCELED,
    };

    ///<summary>
    /// 録画・配信開始操作の種別
    ///</summary>
    public enum V5RecordOperateType_tag
    {
        /// <summary>
        /// UNKNOWN is 0, so a value that was never set reads as UNKNOWN rather than as MANUAL.
        /// </summary>
        V5_RECORD_OPERATE_TYPE_UNKNOWN,
        /// <summary>
        /// The numbering here differs from V5RecordingType_tag, where MANUAL is 0. The two enums
        /// cannot be cast into each other directly.
        /// </summary>
        V5_RECORD_OPERATE_TYPE_MANUAL,
        /// <summary>
        /// AUTO is 2.
        /// </summary>
        V5_RECORD_OPERATE_TYPE_AUTO
    }

    ///<summary>
    /// 自己映像の表示設定
    ///</summary>
    public enum VM5SelfViewConfigration_tag
    {
        /// <summary>
        /// USER is 0, so a default-initialized setting defers to the user's own choice instead of
        /// forcing the self view on or off.
        /// </summary>
        VM5_SELF_VIEW_CONFIGURATION_USER = 0,
        /// <summary>
        /// ON is 1.
        /// </summary>
        VM5_SELF_VIEW_CONFIGURATION_ON,
        /// <summary>
        /// OFF is 2.
        /// </summary>
        VM5_SELF_VIEW_CONFIGURATION_OFF,
        /// <summary>
        /// AUTO is 3 and comes after OFF. Do not insert new members before it.
        /// </summary>
        VM5_SELF_VIEW_CONFIGURATION_AUTO,
        // Spellings read by V5Lite/V5LiteHelper.
        VM5SelfViewConfigrationForceShow = VM5_SELF_VIEW_CONFIGURATION_ON, VM5SelfViewConfigrationForceHide = VM5_SELF_VIEW_CONFIGURATION_OFF, VM5SelfViewConfigrationForceAlwaysShow = VM5_SELF_VIEW_CONFIGURATION_AUTO,
    }

    ///<summary>
    /// 自己映像のレンダリング設定
    ///</summary>
    public enum VM5SelfViewRenderingType_tag
    {
        /// <summary>
        /// ON is 0, so self-view rendering is on when nothing was set.
        /// </summary>
        VM5_SELF_VIEW_RENDERING_TYPE_ON = 0,
        /// <summary>
        /// OFF is 1.
        /// </summary>
        VM5_SELF_VIEW_RENDERING_TYPE_OFF,
        /// <summary>
        /// MUTE_SYNCHRO is 2, the third rendering choice after ON and OFF.
        /// </summary>
        VM5_SELF_VIEW_RENDERING_TYPE_MUTE_SYNCHRO,
        // Spellings read by V5Lite/V5LiteHelper.
        VM5SelfViewRenderingTypeAlwaysOn = VM5_SELF_VIEW_RENDERING_TYPE_ON, VM5SelfViewRenderingTypeOff = VM5_SELF_VIEW_RENDERING_TYPE_OFF,
    }

    /// <summary>
    /// デバイスデフォルトON/OFFの設定
    /// </summary>
    public enum VM5DeviceDefaultControlType_tag
    {
        /// <summary>
        /// ON is 0, so an unset default-control value turns the device on.
        /// </summary>
        VM5_DEVICE_DEFAULT_CONTROL_ON = 0,
        /// <summary>
        /// OFF is 1.
        /// </summary>
        VM5_DEVICE_DEFAULT_CONTROL_OFF,
        /// <summary>
        /// USER is 2, placed after the two fixed choices.
        /// </summary>
        VM5_DEVICE_DEFAULT_CONTROL_USER,
        // Spellings read by V5Lite/V5LiteHelper.
        VM5DeviceDefaultControlTypeAssign = VM5_DEVICE_DEFAULT_CONTROL_USER,
    };

    /// <summary>
    /// Levels rise with verbosity from FATAL at 0 to LEAVE at 8, so a threshold check such as
    /// "level &lt;= configured" enables every less verbose level too. OFF is -1 so that it sits
    /// below FATAL and such a check passes nothing.
    /// </summary>
    public enum V5LogLevel
    {
        /// <summary>
        /// OFF is the only negative member. Code that stores or indexes levels as unsigned values
        /// must handle it separately.
        /// </summary>
        V5_LOG_LEVEL_OFF = -1,           //!< No messages logged
        /// <summary>
        /// FATAL is the lowest level that still logs anything.
        /// </summary>
        V5_LOG_LEVEL_FATAL = 0,          //!< Critical error that causes application termination only
        V5_LOG_LEVEL_ERROR = 1,          //!< Runtime error that can be recovered, but can indicate a major problem
        V5_LOG_LEVEL_WARNING = 2,        //!< Informational message indicating a possible problem
        V5_LOG_LEVEL_INFO = 3,           //!< Informational message
        V5_LOG_LEVEL_DEBUG = 4,          //!< Debug message, typically useful only when troubleshooting
        /// <summary>
        /// SENT and RECEIVED rank above DEBUG, so enabling packet tracing also enables all debug
        /// output.
        /// </summary>
        V5_LOG_LEVEL_SENT = 5,           //!< Indicates that a packet was sent
        V5_LOG_LEVEL_RECEIVED = 6,       //!< Indicates that a packet was received
        /// <summary>
        /// ENTER and LEAVE are the two most verbose levels. Setting ENTER does not include LEAVE,
        /// since LEAVE is 8 and ENTER is 7.
        /// </summary>
        V5_LOG_LEVEL_ENTER = 7,          //!< Indicates subroutine entry
        V5_LOG_LEVEL_LEAVE = 8,          //!< Indicates subroutine exit

        // Spellings read by V5LiteCommon LogSettingManager.GetLibVM5LogLevel.
        V5_LOGLEVEL_NONE = V5_LOG_LEVEL_OFF, V5_LOGLEVEL_ERROR = V5_LOG_LEVEL_ERROR, V5_LOGLEVEL_WARNING = V5_LOG_LEVEL_WARNING,
        V5_LOGLEVEL_INFO = V5_LOG_LEVEL_INFO, V5_LOGLEVEL_DEBUG = V5_LOG_LEVEL_DEBUG, V5_LOGLEVEL_SENT = V5_LOG_LEVEL_SENT,
        V5_LOGLEVEL_RECEIVED = V5_LOG_LEVEL_RECEIVED, V5_LOGLEVEL_ENTER = V5_LOG_LEVEL_ENTER, V5_LOGLEVEL_LEAVE = V5_LOG_LEVEL_LEAVE
    }

    /// <summary>
    /// 生フレームデータの形式
    /// </summary>
    public enum VM5RawFrameDataType_tag
    {
        /// <summary>
        /// The values are fixed at 0 and 1 because the frame format is exchanged as a number. ARGB
        /// carries four channels in one plane, while I420 splits Y, U and V into separate planes.
        /// </summary>
        VM5_RAWFRAME_DATA_TYPE_ARGB = 0,   //!< ARGB 4channels
        /// <summary>
        /// Buffer sizing differs from ARGB here. For example, a 640x360 I420 frame needs
        /// 640*360*3/2 = 345600 bytes, against 640*360*4 = 921600 bytes for ARGB.
        /// </summary>
        VM5_RAWFRAME_DATA_TYPE_I420 = 1    //!< I420 (Y, U, V) 3channels
    }
}
