namespace vrms5cli {
    /// <summary>
    /// Status of an asynchronous call: pending until it completes.
    /// </summary>
    public enum AsyncResult_tag : int {
        ASYNC_PENDING = 0,
        ASYNC_COMPLETE = 1,
    }

    /// <summary>
    /// Values are kbps, for example 3072 = 3 x 1024. AUTO and NO_LIMIT are marker values set above
    /// every real rate, so comparing by magnitude does not rank them as rates.
    /// </summary>
    public enum V5Bandwidth_tag : int {
        V5_BANDWIDTH_NO_LIMIT = 10001,
        V5_BANDWIDTH_AUTO = 10000,
        V5_BANDWIDTH_3_0_MBPS = 3072,
        V5_BANDWIDTH_2_0_MBPS = 2048,
        V5_BANDWIDTH_1_7_MBPS = 1740,
        V5_BANDWIDTH_1_5_MBPS = 1536,
        V5_BANDWIDTH_1_2_MBPS = 1228,
        V5_BANDWIDTH_1_0_MBPS = 1024,
        V5_BANDWIDTH_768_KBPS = 768,
        V5_BANDWIDTH_512_KBPS = 512,
        V5_BANDWIDTH_384_KBPS = 384,
        V5_BANDWIDTH_256_KBPS = 256,
        V5_BANDWIDTH_192_KBPS = 192,
        V5_BANDWIDTH_128_KBPS = 128,
    }

    /// <summary>
    /// V5OK is the only success code; AlreadyInitialized is non-zero, so a check for 0 treats it as
    /// a failure.
    /// </summary>
    public enum V5CODE_tag : int {
        V5OK = 0,
        V5AlreadyInitialized = 1,
        V5Busy = 2,
        V5LoginFailed = 3,
        V5Error = 4,
    }

    public enum V5CPUUsage_tag : int {
        V5_CPU_USAGE_NORMAL = 1,
        V5_CPU_USAGE_HIGH = 2,
    }

    /// <summary>
    /// Each value is a bit position in CameraDevice.Target, not a mask.
    /// </summary>
    public enum V5CameraDevicePermissionIndex : int {
        V5_PERMISSION_BIT_IDX_CAMERA_DEVICE_MUTE = 0,
        V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_SYSTEM_AVAILABILITY = 1,
        V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_USER_AVAILABILITY = 2,
        V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_RECEIVE_AVAILABILITY = 3,
        V5_PERMISSION_BIT_IDX_CAMERA_REMOTE_MUTE_SEND_AVAILABILITY = 4,
    }

    public enum V5ClientHttpResult_tag : int {
        V5_HTTP_OK = 0,
        V5_HTTP_REQUEST_SEND_NG = 1,
        V5_HTTP_RESPONSE_PARSE_NG = 2,
    }

    public enum V5ClientPreviewMode_tag : int {
        V5_CLIENT_PREVIEW_MODE_NONE = 0,
        V5_CLIENT_PREVIEW_MODE_PIP = 1,
        V5_CLIENT_PREVIEW_MODE_DOCK = 2,
        V5_CLIENT_PREVIEW_MODE_OTHER = 3,
    }

    public enum V5ClientSelfViewLoopbackPolicy_tag : int {
        V5_CLIENT_LOOPBACK_POLICY_ENABLE = 0,
        V5_CLIENT_LOOPBACK_POLICY_DISABLE = 1,
        V5_CLIENT_LOOPBACK_POLICY_AUTO = 2,
    }

    /// <summary>
    /// V5_COMPONENT_NUM is a count marker, one past the last real component, not a component
    /// itself.
    /// </summary>
    public enum V5Component_tag : int {
        V5_COMPONENT_CONFERENCE = 1,
        V5_COMPONENT_EVSATOR_PORTAL = 2,
        V5_COMPONENT_VIDYO = 3,
        V5_COMPONENT_TIMER = 4,
        V5_COMPONENT_INTERNAL = 5,
        V5_COMPONENT_APPLICATION = 6,
        V5_COMPONENT_VOICETRANSLATION = 7,
        V5_COMPONENT_NUM = 8,
    }

    /// <summary>
    /// Positions run from 0 to 19 with no gaps, so the Conference bit set needs at least 20 bits.
    /// </summary>
    public enum V5ConferencePermissionIndex : int {
        V5_PERMISSION_BIT_IDX_INVITE_PERTICIPANTS = 0,
        V5_PERMISSION_BIT_IDX_KICKOUT_PERTICIPANTS = 1,
        V5_PERMISSION_BIT_IDX_ROOM_LOCK = 2,
        V5_PERMISSION_BIT_IDX_CHANGE_CONFERENCE_NAME = 3,
        V5_PERMISSION_BIT_IDX_RECORDING_CONFERENCE = 4,
        V5_PERMISSION_BIT_IDX_LEGACY_DEVICE_CALLOUT = 5,
        V5_PERMISSION_BIT_IDX_TV_CONFERENCE_COOPERETION = 6,
        V5_PERMISSION_BIT_IDX_TELE_CONFERENCE_CALLOUT = 7,
        V5_PERMISSION_BIT_IDX_TELE_CONFERENCE_LOCAL_CALLIN = 8,
        V5_PERMISSION_BIT_IDX_TELE_CONFERENCE_LOW_CALLIN = 9,
        V5_PERMISSION_BIT_IDX_TELE_CONFERENCE_FREEDIAL_CALLIN = 10,
        V5_PERMISSION_BIT_IDX_TELE_CONFERENCE_CALL_AVAILABILITY = 11,
        V5_PERMISSION_BIT_IDX_SPEECH_TRANSLATION_SYSTEM_AVAILABILITY = 12,
        V5_PERMISSION_BIT_IDX_SPEECH_TRANSLATION_USER_AVAILABILITY = 13,
        V5_PERMISSION_BIT_IDX_SPEECH_TRANSLATION_ROOM_AVAILABILITY = 14,
        V5_PERMISSION_BIT_IDX_SPEECH_TRANSLATION_TRANSCRIBE_CLIENT = 15,
        V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_SYSTEM_AVAILABILITY = 16,
        V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_USER_AND_ROMM_AVAILABILITY = 17,
        V5_PERMISSION_BIT_IDX_MULTIPOINT_IMAGE_VIEWING_AVAILABILITY = 18,
        V5_PERMISSION_BIT_IDX_IMAGE_FRAME_RIGHT_CLICK_AVAILABILITY = 19,
    }

    public enum V5DesktopSharePermissionIndex : int {
        V5_PERMISSION_BIT_IDX_REMOTE_POINTING = 0,
        V5_PERMISSION_BIT_IDX_DESKTOP_SHARE_OWNER = 1,
        V5_PERMISSION_BIT_IDX_SHARING_DESKTOP = 2,
        V5_PERMISSION_BIT_IDX_SHARING_APPLICATION = 3,
        V5_PERMISSION_BIT_IDX_SHARING_OVERLAY_CURSOR_SEND = 4,
        V5_PERMISSION_BIT_IDX_SHARING_OVERLAY_CURSOR_RECEIVE = 5,
        V5_PERMISSION_BIT_IDX_SHARING_FRAME_POP_OUT_AVAILABILITY = 6,
    }

    /// <summary>
    /// Mute state has three values, so it cannot be stored as a bool without losing UNKNOWN.
    /// </summary>
    public enum V5DeviceMutedType_tag : int {
        V5_DEVICE_MUTED_TYPE_FALSE = 0,
        V5_DEVICE_MUTED_TYPE_TRUE = 1,
        V5_DEVICE_MUTED_TYPE_UNKNOWN = 2,
    }

    /// <summary>
    /// Values start at 1; V5_DEVICE_TYPE_NUM is a count marker, not a device.
    /// </summary>
    public enum V5DeviceType_tag : int {
        V5_DEVICE_TYPE_AUDIO_OUT = 1,
        V5_DEVICE_TYPE_AUDIO_IN = 2,
        V5_DEVICE_TYPE_VIDEO = 3,
        V5_DEVICE_TYPE_RING_TONE = 4,
        V5_DEVICE_TYPE_NUM = 5,
    }

    public enum V5DialOutErrorResult_tag : int {
        V5_DIALOUT_ERROR_RESULT_OK = 0,
        V5_DIALOUT_ERROR_RESULT_NUMBER_ERROR = 1,
        V5_DIALOUT_ERROR_RESULT_REQUEST_SEND_ERROR = 2,
    }

    public enum V5EnqueteAnswerSaveState_tag : int {
        V5_ENQUETE_ANSWER_SAVE_STATE_MANUAL_DEFAULT_OFF = 0,
        V5_ENQUETE_ANSWER_SAVE_STATE_MANUAL_DEFAULT_ON = 1,
        V5_ENQUETE_ANSWER_SAVE_STATE_FORCE_NON_SAVE = 2,
        V5_ENQUETE_ANSWER_SAVE_STATE_FORCE_SAVE = 3,
    }

    public enum V5EnqueteOwnershipType_tag : int {
        V5_ENQUETE_OWNERSHIP_TYPE_BOTH = 0,
        V5_ENQUETE_OWNERSHIP_TYPE_PRIVATE_ONLY = 1,
        V5_ENQUETE_OWNERSHIP_TYPE_SHARE_ONLY = 2,
    }

    public enum V5EnqueteQuestionType_tag : int {
        V5_ENQUETE_QUESTION_TYPE_TWO_CHOICE = 1,
        V5_ENQUETE_QUESTION_TYPE_NUM_LIST = 2,
        V5_ENQUETE_QUESTION_TYPE_TEXT_LIST = 3,
    }

    /// <summary>
    /// Codes are grouped by range: 10000 join, 11000 devices, 12000 leave, 13000 status, 20000
    /// engine callbacks, 30000 web requests, 40000 and 41000 websocket, 50000 join timeout.
    /// </summary>
    public enum V5ErrorCode_tag : int {
        V5_ECODE_INITIALIZE = 10000,
        V5_ECODE_JOIN_ENTER = 10001,
        V5_ECODE_JOIN_IMPL_GET_AUTH = 10005,
        V5_ECODE_JOIN_IMPL_PREPARE = 10006,
        V5_ECODE_JOIN_IMPL_LOGIN_EVENT = 10010,
        V5_ECODE_JOIN_IMPL_START_CONFERENCE_SESSION = 10020,
        V5_ECODE_JOIN_IMPL_BIGEN_SESSION = 10030,
        V5_ECODE_JOIN_IMPL_REJECT_BIGEN_SESSION = 10040,
        /// <summary>
        /// Shares 10030 with BIGEN_SESSION, so the enum name that comes back for 10030 cannot tell
        /// these two apart.
        /// </summary>
        V5_ECODE_JOIN_IMPL_VERSION_UNMUCHED = 10030,
        V5_ECODE_MUTE_CAMERA = 11000,
        V5_ECODE_MUTE_MICROPHONE = 11001,
        V5_ECODE_MUTE_SPEAKER = 11002,
        V5_ECODE_SELECT_CAMERA = 11010,
        V5_ECODE_SELECT_MICROPHONE = 11011,
        V5_ECODE_SELECT_SPEAKER = 11012,
        V5_ECODE_SELECT_DESKTOP = 11013,
        V5_ECODE_SELECT_APPLICATION = 11014,
        /// <summary>
        /// Shares 11014 with SELECT_APPLICATION in the same way.
        /// </summary>
        V5_ECODE_SELECT_VIRTUAL_WINDOW = 11014,
        V5_ECODE_LEAVE_CONFERENCE = 12000,
        V5_ECODE_NOTICE_STATUS = 13000,
        V5_ECODE_CALLBACK_SIGNED_IN = 20000,
        V5_ECODE_CALLBACK_CONFERENCE_ACTIVE = 20001,
        V5_ECODE_CALLBACK_LOGIC_STARTED = 20002,
        V5_ECODE_CALLBACK_JOIN_PROGRESS = 20003,
        V5_ECODE_CALLBACK_DEVICES_CHANGE = 20004,
        V5_ECODE_CALLBACK_SELECTED_PARTICIPANTS = 20005,
        V5_ECODE_UNEXPECTED_MEDIA_STREAM_ENDED = 20006,
        V5_ECODE_CALLBACK_SYSTEM_DEVICE_CHANGED = 20007,
        V5_ECODE_CALLBACK_CALLSTATE = 20008,
        V5_ECODE_CALLBACK_LICENSE = 20009,
        V5_ECODE_CALLBACK_SIGNED_OUT = 20010,
        V5_ECODE_CALLBACK_USER_MESSAGE = 20011,
        V5_ECODE_SEND_INVITE_MAIL = 30000,
        V5_ECODE_SET_MAX_PARTICIPANTS = 30080,
        V5_ECODE_CHANGE_VIDEO_FRAME = 30100,
        V5_ECODE_GET_ENQUETELIST = 30130,
        V5_ECODE_GET_ENQUETEDETAIL = 30140,
        V5_ECODE_CREATE_ENQUETE = 30150,
        V5_ECODE_VIDEO_ADDRESS_LIST = 30160,
        V5_ECODE_WEBSCOKET_CALLBACK_ONOPEN = 40000,
        V5_ECODE_WEBSCOKET_CALLBACK_ONFAIL = 40001,
        V5_ECODE_WEBSCOKET_CALLBACK_ONTERM = 40002,
        V5_ECODE_WEBSCOKET_RCV_METHODNA = 40003,
        V5_ECODE_WEBSCOKET_RCV_CLOSEFSERVER = 40004,
        V5_ECODE_WEBSCOKET_ONTIMEOUT = 40005,
        V5_ECODE_WEBSOCKET_ONTERMINATION = 40006,
        V5_ECODE_WEBSOCKET_SENDMESSAGE = 40007,
        V5_ECODE_WEBSOCKET_CLOSE = 40008,
        V5_ECODE_WEBSOCKET_REJECTPARTICIPANT = 40009,
        V5_ECODE_WEBSOCKET_LOCKCONFERENCE = 40010,
        V5_ECODE_WEBSOCKET_UPDATECONFERENCENAME = 40011,
        V5_ECODE_WEBSCOKET_RCV_RESULTRECORDSTATUS = 40012,
        V5_ECODE_WEBSOCKET_STARTENQUETE = 41012,
        V5_ECODE_WEBSOCKET_ANSWERENQUETE = 41013,
        V5_ECODE_WEBSOCKET_STOPENQUETE = 41014,
        V5_ECODE_WEBSOCKET_RESTARTENQUETE = 41015,
        V5_ECODE_WEBSOCKET_NOTICEANSWERENQUETE = 41016,
        V5_ECODE_WEBSOCKET_RELEASEENQUETE = 41017,
        V5_ECODE_WEBSOCKET_GENERALPURPOSE = 41018,
        V5_ECODE_WEBSOCKET_DIALOUT = 41019,
        V5_ECODE_WEBSOCKET_TRANSCRUBE = 41020,
        V5_ECODE_WEBSOCKET_LOGIN_FAILED = 41021,
        V5_ECODE_JOIN_CONFERENCE_TO = 50000,
    }
}
