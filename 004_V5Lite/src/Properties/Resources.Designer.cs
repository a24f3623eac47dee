#pragma warning disable 1591

namespace V5Lite.Properties {
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Resources() {
        }
        
        /// <summary>
        ///   このクラスが使用するキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("V5Lite.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ERROR_APP_INTERNAL {
            get {
                return ResourceManager.GetString("ERROR_APP_INTERNAL", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_COMMUNICATE_CONF_SVR {
            get {
                return ResourceManager.GetString("ERROR_CANT_COMMUNICATE_CONF_SVR", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_COMMUNICATE_STREAM_SVR {
            get {
                return ResourceManager.GetString("ERROR_CANT_COMMUNICATE_STREAM_SVR", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_CONNECT_CONF_SVR {
            get {
                return ResourceManager.GetString("ERROR_CANT_CONNECT_CONF_SVR", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_GET_CONF_INFO {
            get {
                return ResourceManager.GetString("ERROR_CANT_GET_CONF_INFO", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_INIT_LIB {
            get {
                return ResourceManager.GetString("ERROR_CANT_INIT_LIB", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_MUTE_CAMERA {
            get {
                return ResourceManager.GetString("ERROR_CANT_MUTE_CAMERA", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_MUTE_MIC {
            get {
                return ResourceManager.GetString("ERROR_CANT_MUTE_MIC", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_MUTE_SPEAKER {
            get {
                return ResourceManager.GetString("ERROR_CANT_MUTE_SPEAKER", resourceCulture);
            }
        }
        
        public static string ERROR_CANT_SHARE {
            get {
                return ResourceManager.GetString("ERROR_CANT_SHARE", resourceCulture);
            }
        }
        
        public static string ERROR_CHANGE_VIDEO_INTERNAL {
            get {
                return ResourceManager.GetString("ERROR_CHANGE_VIDEO_INTERNAL", resourceCulture);
            }
        }
        
        public static string ERROR_CONF_ENDED_ALREADY {
            get {
                return ResourceManager.GetString("ERROR_CONF_ENDED_ALREADY", resourceCulture);
            }
        }
        
        public static string ERROR_CONF_SVR_INTERNAL {
            get {
                return ResourceManager.GetString("ERROR_CONF_SVR_INTERNAL", resourceCulture);
            }
        }
        
        public static string ERROR_DEV_SELECT_INTERNAL {
            get {
                return ResourceManager.GetString("ERROR_DEV_SELECT_INTERNAL", resourceCulture);
            }
        }
        
        public static string ERROR_DISCONNECTED_CONF_SVR {
            get {
                return ResourceManager.GetString("ERROR_DISCONNECTED_CONF_SVR", resourceCulture);
            }
        }
        
        public static string ERROR_DISCONNECTED_STREAM_SVR {
            get {
                return ResourceManager.GetString("ERROR_DISCONNECTED_STREAM_SVR", resourceCulture);
            }
        }
        
        public static string ERROR_INVALID_CONF_ADDRESS {
            get {
                return ResourceManager.GetString("ERROR_INVALID_CONF_ADDRESS", resourceCulture);
            }
        }
        
        public static string ERROR_INVALID_PROXY_INFO {
            get {
                return ResourceManager.GetString("ERROR_INVALID_PROXY_INFO", resourceCulture);
            }
        }
        
        public static string ERROR_LICENCE_AUTH {
            get {
                return ResourceManager.GetString("ERROR_LICENCE_AUTH", resourceCulture);
            }
        }
        
        public static string ERROR_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("ERROR_NOT_ALLOWED", resourceCulture);
            }
        }
        
        public static string ERROR_TIMEOUT_SVR {
            get {
                return ResourceManager.GetString("ERROR_TIMEOUT_SVR", resourceCulture);
            }
        }
        
        public static string INVITE_EMAIL_ADDRESS_IS_INVALID {
            get {
                return ResourceManager.GetString("INVITE_EMAIL_ADDRESS_IS_INVALID", resourceCulture);
            }
        }
        
        public static string INVITE_ERROR_TITLE {
            get {
                return ResourceManager.GetString("INVITE_ERROR_TITLE", resourceCulture);
            }
        }
        
        public static string INVITE_INTERNAL_SERVER_ERRORS {
            get {
                return ResourceManager.GetString("INVITE_INTERNAL_SERVER_ERRORS", resourceCulture);
            }
        }
        
        public static string INVITE_SUCCESS {
            get {
                return ResourceManager.GetString("INVITE_SUCCESS", resourceCulture);
            }
        }
        
        public static string INVITE_SUCCESS_TITLE {
            get {
                return ResourceManager.GetString("INVITE_SUCCESS_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_ACKNOWLEDGEMENT_TEXT {
            get {
                return ResourceManager.GetString("LABEL_ACKNOWLEDGEMENT_TEXT", resourceCulture);
            }
        }
        
        public static string LABEL_ACKNOWLEDGEMENT_TITLE {
            get {
                return ResourceManager.GetString("LABEL_ACKNOWLEDGEMENT_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_APL_INFORMATION {
            get {
                return ResourceManager.GetString("LABEL_APL_INFORMATION", resourceCulture);
            }
        }
        
        public static string LABEL_BOOST_CPP_LIB_TEXT {
            get {
                return ResourceManager.GetString("LABEL_BOOST_CPP_LIB_TEXT", resourceCulture);
            }
        }
        
        public static string LABEL_BOOST_CPP_LIB_TITLE {
            get {
                return ResourceManager.GetString("LABEL_BOOST_CPP_LIB_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_CAMERA {
            get {
                return ResourceManager.GetString("LABEL_CAMERA", resourceCulture);
            }
        }
        
        public static string LABEL_CANCEL {
            get {
                return ResourceManager.GetString("LABEL_CANCEL", resourceCulture);
            }
        }
        
        public static string LABEL_CHANGE {
            get {
                return ResourceManager.GetString("LABEL_CHANGE", resourceCulture);
            }
        }
        
        public static string LABEL_CHANGED_NEXT_MEETING_TIME {
            get {
                return ResourceManager.GetString("LABEL_CHANGED_NEXT_MEETING_TIME", resourceCulture);
            }
        }
        
        public static string LABEL_CONFERENCE_END_ALERT_MESSAGE_BY_CONTROL {
            get {
                return ResourceManager.GetString("LABEL_CONFERENCE_END_ALERT_MESSAGE_BY_CONTROL", resourceCulture);
            }
        }
        
        public static string LABEL_CONFERENCE_END_ALERT_MESSAGE_OUT_OF_RESERVATION_TIME {
            get {
                return ResourceManager.GetString("LABEL_CONFERENCE_END_ALERT_MESSAGE_OUT_OF_RESERVATION_TIME", resourceCulture);
            }
        }
        
        public static string LABEL_CONFERENCE_END_ALERT_TITLE {
            get {
                return ResourceManager.GetString("LABEL_CONFERENCE_END_ALERT_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_CONFERENCE_EXIT {
            get {
                return ResourceManager.GetString("LABEL_CONFERENCE_EXIT", resourceCulture);
            }
        }
        
        public static string LABEL_CONFERENCE_FORCE_EXIT {
            get {
                return ResourceManager.GetString("LABEL_CONFERENCE_FORCE_EXIT", resourceCulture);
            }
        }
        
        public static string LABEL_CONFERENCE_LOCK {
            get {
                return ResourceManager.GetString("LABEL_CONFERENCE_LOCK", resourceCulture);
            }
        }
        
        public static string LABEL_CONFERENCE_NAME {
            get {
                return ResourceManager.GetString("LABEL_CONFERENCE_NAME", resourceCulture);
            }
        }
        
        public static string LABEL_CONFERENCE_ROOM_NAME {
            get {
                return ResourceManager.GetString("LABEL_CONFERENCE_ROOM_NAME", resourceCulture);
            }
        }
        
        public static string LABEL_CONFIRMATION {
            get {
                return ResourceManager.GetString("LABEL_CONFIRMATION", resourceCulture);
            }
        }
        
        public static string LABEL_CONNCECTION_STATUS {
            get {
                return ResourceManager.GetString("LABEL_CONNCECTION_STATUS", resourceCulture);
            }
        }
        
        public static string LABEL_COPY {
            get {
                return ResourceManager.GetString("LABEL_COPY", resourceCulture);
            }
        }
        
        public static string LABEL_DELETED_NEXT_MEETING {
            get {
                return ResourceManager.GetString("LABEL_DELETED_NEXT_MEETING", resourceCulture);
            }
        }
        
        public static string LABEL_DENY_ENTRANCE {
            get {
                return ResourceManager.GetString("LABEL_DENY_ENTRANCE", resourceCulture);
            }
        }
        
        public static string LABEL_ENTER_MAIL_ADDRESS {
            get {
                return ResourceManager.GetString("LABEL_ENTER_MAIL_ADDRESS", resourceCulture);
            }
        }
        
        public static string LABEL_ENTER_MESSAGE {
            get {
                return ResourceManager.GetString("LABEL_ENTER_MESSAGE", resourceCulture);
            }
        }
        
        public static string LABEL_ENTER_PASSWORD {
            get {
                return ResourceManager.GetString("LABEL_ENTER_PASSWORD", resourceCulture);
            }
        }
        
        public static string LABEL_ENTER_USER_NAME {
            get {
                return ResourceManager.GetString("LABEL_ENTER_USER_NAME", resourceCulture);
            }
        }
        
        public static string LABEL_ERROR {
            get {
                return ResourceManager.GetString("LABEL_ERROR", resourceCulture);
            }
        }
        
        public static string LABEL_ERROR_CODE {
            get {
                return ResourceManager.GetString("LABEL_ERROR_CODE", resourceCulture);
            }
        }
        
        public static string LABEL_FAILED_ENTER_ROOM {
            get {
                return ResourceManager.GetString("LABEL_FAILED_ENTER_ROOM", resourceCulture);
            }
        }
        
        public static string LABEL_FORCE_EXIT {
            get {
                return ResourceManager.GetString("LABEL_FORCE_EXIT", resourceCulture);
            }
        }
        
        public static string LABEL_ILLEGAL_EXCEPTION {
            get {
                return ResourceManager.GetString("LABEL_ILLEGAL_EXCEPTION", resourceCulture);
            }
        }
        
        public static string LABEL_ILLEGAL_EXCEPTION_TITLE {
            get {
                return ResourceManager.GetString("LABEL_ILLEGAL_EXCEPTION_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_ILLEGAL_EXIT_ALERT_MESSAGE {
            get {
                return ResourceManager.GetString("LABEL_ILLEGAL_EXIT_ALERT_MESSAGE", resourceCulture);
            }
        }
        
        public static string LABEL_ILLEGAL_EXIT_ALERT_TITLE {
            get {
                return ResourceManager.GetString("LABEL_ILLEGAL_EXIT_ALERT_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_INVALID_PASSWORD {
            get {
                return ResourceManager.GetString("LABEL_INVALID_PASSWORD", resourceCulture);
            }
        }
        
        public static string LABEL_INVITE_MAIL {
            get {
                return ResourceManager.GetString("LABEL_INVITE_MAIL", resourceCulture);
            }
        }
        
        public static string LABEL_INVITE_MAIL_ADDRESS {
            get {
                return ResourceManager.GetString("LABEL_INVITE_MAIL_ADDRESS", resourceCulture);
            }
        }
        
        public static string LABEL_INVITE_MAIL_BUTTON {
            get {
                return ResourceManager.GetString("LABEL_INVITE_MAIL_BUTTON", resourceCulture);
            }
        }
        
        public static string LABEL_INVITE_NOTICE {
            get {
                return ResourceManager.GetString("LABEL_INVITE_NOTICE", resourceCulture);
            }
        }
        
        public static string LABEL_INVITE_URL {
            get {
                return ResourceManager.GetString("LABEL_INVITE_URL", resourceCulture);
            }
        }
        
        public static string LABEL_ISSUE_INVITE_URL {
            get {
                return ResourceManager.GetString("LABEL_ISSUE_INVITE_URL", resourceCulture);
            }
        }
        
        public static string LABEL_JOIN_FAILED_ALERT_MESSAGE_REASON_INVALID_SCREEN_NAME_PROVIDED {
            get {
                return ResourceManager.GetString("LABEL_JOIN_FAILED_ALERT_MESSAGE_REASON_INVALID_SCREEN_NAME_PROVIDED", resourceCulture);
            }
        }
        
        public static string LABEL_LIBCURL_LIB_TEXT {
            get {
                return ResourceManager.GetString("LABEL_LIBCURL_LIB_TEXT", resourceCulture);
            }
        }
        
        public static string LABEL_LIBCURL_LIB_TITLE {
            get {
                return ResourceManager.GetString("LABEL_LIBCURL_LIB_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_LICENSE {
            get {
                return ResourceManager.GetString("LABEL_LICENSE", resourceCulture);
            }
        }
        
        public static string LABEL_LOGIN_ENTER_ROOM {
            get {
                return ResourceManager.GetString("LABEL_LOGIN_ENTER_ROOM", resourceCulture);
            }
        }
        
        public static string LABEL_LOGIN_MASSAGE {
            get {
                return ResourceManager.GetString("LABEL_LOGIN_MASSAGE", resourceCulture);
            }
        }
        
        public static string LABEL_LOGIN_NOW {
            get {
                return ResourceManager.GetString("LABEL_LOGIN_NOW", resourceCulture);
            }
        }
        
        public static string LABEL_LOGIN_ROOM_NAME {
            get {
                return ResourceManager.GetString("LABEL_LOGIN_ROOM_NAME", resourceCulture);
            }
        }
        
        public static string LABEL_MEETING_END_TIME_LEFT {
            get {
                return ResourceManager.GetString("LABEL_MEETING_END_TIME_LEFT", resourceCulture);
            }
        }
        
        public static string LABEL_MENU_EXIT {
            get {
                return ResourceManager.GetString("LABEL_MENU_EXIT", resourceCulture);
            }
        }
        
        public static string LABEL_MENU_INFORMATION {
            get {
                return ResourceManager.GetString("LABEL_MENU_INFORMATION", resourceCulture);
            }
        }
        
        public static string LABEL_MENU_INVITE {
            get {
                return ResourceManager.GetString("LABEL_MENU_INVITE", resourceCulture);
            }
        }
        
        public static string LABEL_MENU_PARTICIPANT_LIST {
            get {
                return ResourceManager.GetString("LABEL_MENU_PARTICIPANT_LIST", resourceCulture);
            }
        }
        
        public static string LABEL_MENU_SETTINGS {
            get {
                return ResourceManager.GetString("LABEL_MENU_SETTINGS", resourceCulture);
            }
        }
        
        public static string LABEL_MIC {
            get {
                return ResourceManager.GetString("LABEL_MIC", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_AUTO_REC_START_FAIL {
            get {
                return ResourceManager.GetString("LABEL_NAME_AUTO_REC_START_FAIL", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_CANT_REC_START_NOW {
            get {
                return ResourceManager.GetString("LABEL_NAME_CANT_REC_START_NOW", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_CHAT {
            get {
                return ResourceManager.GetString("LABEL_NAME_CHAT", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_PC_SHARE {
            get {
                return ResourceManager.GetString("LABEL_NAME_PC_SHARE", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_POINTING {
            get {
                return ResourceManager.GetString("LABEL_NAME_POINTING", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_POINTING_START_FAIL {
            get {
                return ResourceManager.GetString("LABEL_NAME_POINTING_START_FAIL", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_POINTING_START_SUCCESS {
            get {
                return ResourceManager.GetString("LABEL_NAME_POINTING_START_SUCCESS", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_CANCEL {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_CANCEL", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_NOW {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_NOW", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_START {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_START", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_START_CONFIRM {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_START_CONFIRM", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_START_FAIL {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_START_FAIL", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_START_FAIL_CAPACITY_SHORTAGE {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_START_FAIL_CAPACITY_SHORTAGE", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_START_FAIL_PLEASE_RETRY {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_START_FAIL_PLEASE_RETRY", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_START_FAIL_SERVER_ERROR {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_START_FAIL_SERVER_ERROR", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_START_LACK_AUTHORITY {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_START_LACK_AUTHORITY", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_START_SUCCESS {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_START_SUCCESS", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_STARTING {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_STARTING", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_STOP {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_STOP", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_STOP_CONFIRM {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_STOP_CONFIRM", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_STOP_FAIL {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_STOP_FAIL", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_STOP_LACK_AUTHORITY {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_STOP_LACK_AUTHORITY", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_REC_STOP_SUCCESS {
            get {
                return ResourceManager.GetString("LABEL_NAME_REC_STOP_SUCCESS", resourceCulture);
            }
        }
        
        public static string LABEL_NAME_VIDEO {
            get {
                return ResourceManager.GetString("LABEL_NAME_VIDEO", resourceCulture);
            }
        }
        
        public static string LABEL_NEXT_MEETING_TIME_LEFT {
            get {
                return ResourceManager.GetString("LABEL_NEXT_MEETING_TIME_LEFT", resourceCulture);
            }
        }
        
        public static string LABEL_NO {
            get {
                return ResourceManager.GetString("LABEL_NO", resourceCulture);
            }
        }
        
        public static string LABEL_NO_VACANCY {
            get {
                return ResourceManager.GetString("LABEL_NO_VACANCY", resourceCulture);
            }
        }
        
        public static string LABEL_OK {
            get {
                return ResourceManager.GetString("LABEL_OK", resourceCulture);
            }
        }
        
        public static string LABEL_OPENSSL_LIB_TEXT {
            get {
                return ResourceManager.GetString("LABEL_OPENSSL_LIB_TEXT", resourceCulture);
            }
        }
        
        public static string LABEL_OPENSSL_LIB_TITLE {
            get {
                return ResourceManager.GetString("LABEL_OPENSSL_LIB_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_PASSED_NEXT_MEETING_TIME {
            get {
                return ResourceManager.GetString("LABEL_PASSED_NEXT_MEETING_TIME", resourceCulture);
            }
        }
        
        public static string LABEL_PASSED_NEXT_MEETING_TIME_LEFT {
            get {
                return ResourceManager.GetString("LABEL_PASSED_NEXT_MEETING_TIME_LEFT", resourceCulture);
            }
        }
        
        public static string LABEL_PASSED_RESERVED_TIME {
            get {
                return ResourceManager.GetString("LABEL_PASSED_RESERVED_TIME", resourceCulture);
            }
        }
        
        public static string LABEL_PASSED_RESERVED_TIME_LEFT {
            get {
                return ResourceManager.GetString("LABEL_PASSED_RESERVED_TIME_LEFT", resourceCulture);
            }
        }
        
        public static string LABEL_PASSWORD {
            get {
                return ResourceManager.GetString("LABEL_PASSWORD", resourceCulture);
            }
        }
        
        public static string LABEL_PICOJSON_LIB_TEXT {
            get {
                return ResourceManager.GetString("LABEL_PICOJSON_LIB_TEXT", resourceCulture);
            }
        }
        
        public static string LABEL_PICOJSON_LIB_TITLE {
            get {
                return ResourceManager.GetString("LABEL_PICOJSON_LIB_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_PIN_CODE {
            get {
                return ResourceManager.GetString("LABEL_PIN_CODE", resourceCulture);
            }
        }
        
        public static string LABEL_POCO_CPP_LIB_TEXT {
            get {
                return ResourceManager.GetString("LABEL_POCO_CPP_LIB_TEXT", resourceCulture);
            }
        }
        
        public static string LABEL_POCO_CPP_LIB_TITLE {
            get {
                return ResourceManager.GetString("LABEL_POCO_CPP_LIB_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_POPUP_TITLE_WARNING {
            get {
                return ResourceManager.GetString("LABEL_POPUP_TITLE_WARNING", resourceCulture);
            }
        }
        
        public static string LABEL_REJECT {
            get {
                return ResourceManager.GetString("LABEL_REJECT", resourceCulture);
            }
        }
        
        public static string LABEL_REJECTED_FORCE_EXIT {
            get {
                return ResourceManager.GetString("LABEL_REJECTED_FORCE_EXIT", resourceCulture);
            }
        }
        
        public static string LABEL_REQUIRED_APP_VERSION {
            get {
                return ResourceManager.GetString("LABEL_REQUIRED_APP_VERSION", resourceCulture);
            }
        }
        
        public static string LABEL_RESERVATION_TIME_PERIOD {
            get {
                return ResourceManager.GetString("LABEL_RESERVATION_TIME_PERIOD", resourceCulture);
            }
        }
        
        public static string LABEL_SEND_INVITE_MAIL {
            get {
                return ResourceManager.GetString("LABEL_SEND_INVITE_MAIL", resourceCulture);
            }
        }
        
        public static string LABEL_SETTING_AUDIO {
            get {
                return ResourceManager.GetString("LABEL_SETTING_AUDIO", resourceCulture);
            }
        }
        
        public static string LABEL_SETTING_CAMERA {
            get {
                return ResourceManager.GetString("LABEL_SETTING_CAMERA", resourceCulture);
            }
        }
        
        public static string LABEL_SETTING_MESSAGE {
            get {
                return ResourceManager.GetString("LABEL_SETTING_MESSAGE", resourceCulture);
            }
        }
        
        public static string LABEL_SETTING_MIC {
            get {
                return ResourceManager.GetString("LABEL_SETTING_MIC", resourceCulture);
            }
        }
        
        public static string LABEL_SETTING_SPEAKER {
            get {
                return ResourceManager.GetString("LABEL_SETTING_SPEAKER", resourceCulture);
            }
        }
        
        public static string LABEL_SPEAKER {
            get {
                return ResourceManager.GetString("LABEL_SPEAKER", resourceCulture);
            }
        }
        
        public static string LABEL_START_SHARE {
            get {
                return ResourceManager.GetString("LABEL_START_SHARE", resourceCulture);
            }
        }
        
        public static string LABEL_STATUS_CODE {
            get {
                return ResourceManager.GetString("LABEL_STATUS_CODE", resourceCulture);
            }
        }
        
        public static string LABEL_STOP_SHARE {
            get {
                return ResourceManager.GetString("LABEL_STOP_SHARE", resourceCulture);
            }
        }
        
        public static string LABEL_SYSTEM_MAINTENANCE {
            get {
                return ResourceManager.GetString("LABEL_SYSTEM_MAINTENANCE", resourceCulture);
            }
        }
        
        public static string LABEL_SYSTEM_MAINTENANCE_CANCEL {
            get {
                return ResourceManager.GetString("LABEL_SYSTEM_MAINTENANCE_CANCEL", resourceCulture);
            }
        }
        
        public static string LABEL_SYSTEM_MAINTENANCE_TIME {
            get {
                return ResourceManager.GetString("LABEL_SYSTEM_MAINTENANCE_TIME", resourceCulture);
            }
        }
        
        public static string LABEL_SYSTEM_MAINTENANCE_TIME_LEFT {
            get {
                return ResourceManager.GetString("LABEL_SYSTEM_MAINTENANCE_TIME_LEFT", resourceCulture);
            }
        }
        
        public static string LABEL_TIMEOUT {
            get {
                return ResourceManager.GetString("LABEL_TIMEOUT", resourceCulture);
            }
        }
        
        public static string LABEL_V5_LITE {
            get {
                return ResourceManager.GetString("LABEL_V5_LITE", resourceCulture);
            }
        }
        
        public static string LABEL_V5_LITE_IN_MTG {
            get {
                return ResourceManager.GetString("LABEL_V5_LITE_IN_MTG", resourceCulture);
            }
        }
        
        public static string LABEL_VERSION {
            get {
                return ResourceManager.GetString("LABEL_VERSION", resourceCulture);
            }
        }
        
        public static string LABEL_VIDYO_SAME_AS_SYSTEM {
            get {
                return ResourceManager.GetString("LABEL_VIDYO_SAME_AS_SYSTEM", resourceCulture);
            }
        }
        
        public static string LABEL_WEBSOCKET_CPP_LIB_TEXT {
            get {
                return ResourceManager.GetString("LABEL_WEBSOCKET_CPP_LIB_TEXT", resourceCulture);
            }
        }
        
        public static string LABEL_WEBSOCKET_CPP_LIB_TITLE {
            get {
                return ResourceManager.GetString("LABEL_WEBSOCKET_CPP_LIB_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_WYUPDATE_LIB_TEXT {
            get {
                return ResourceManager.GetString("LABEL_WYUPDATE_LIB_TEXT", resourceCulture);
            }
        }
        
        public static string LABEL_WYUPDATE_LIB_TITLE {
            get {
                return ResourceManager.GetString("LABEL_WYUPDATE_LIB_TITLE", resourceCulture);
            }
        }
        
        public static string LABEL_YES {
            get {
                return ResourceManager.GetString("LABEL_YES", resourceCulture);
            }
        }
        
        public static string NOTICE_PARTICIPANT_JOINED_MESSAGE {
            get {
                return ResourceManager.GetString("NOTICE_PARTICIPANT_JOINED_MESSAGE", resourceCulture);
            }
        }
        
        public static string NOTICE_PARTICIPANT_LEAVED_MESSAGE {
            get {
                return ResourceManager.GetString("NOTICE_PARTICIPANT_LEAVED_MESSAGE", resourceCulture);
            }
        }
        
        public static string PC_WINDOW_SHARE_ENABLE_POINTER_LABEL {
            get {
                return ResourceManager.GetString("PC_WINDOW_SHARE_ENABLE_POINTER_LABEL", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_ACCEPTING {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_ACCEPTING", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_ANSWER_NUMBER {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_ANSWER_NUMBER", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_ANSWER_TYPE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_ANSWER_TYPE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_CANCEL {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_CANCEL", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_CLOSE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_CLOSE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_CLOSED {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_CLOSED", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_CONFIRM_CANCEL_CREATE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_CONFIRM_CANCEL_CREATE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_CONFIRM_CANCEL_PREVIEW {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_CONFIRM_CANCEL_PREVIEW", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_CONFIRM_FINISH_QUESTIONNAIRE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_CONFIRM_FINISH_QUESTIONNAIRE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_CREATE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_CREATE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_HIDE_RESULTS {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_HIDE_RESULTS", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_LABEL {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_LABEL", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_MENU_START {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_MENU_START", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_MENU_STOP {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_MENU_STOP", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_MESSAGE_ENTER_TITLE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_MESSAGE_ENTER_TITLE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_MESSAGE_SAVE_QUESTIONNAIRE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_MESSAGE_SAVE_QUESTIONNAIRE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_NOT_ANSWERED {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_NOT_ANSWERED", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_PREVIEW {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_PREVIEW", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_QUESTION {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_QUESTION", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_RESUME {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_RESUME", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_SAVE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_SAVE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_SAVE_RESULTS {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_SAVE_RESULTS", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_SHOW_RESULTS {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_SHOW_RESULTS", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_SINBLE_CHOICE_BY_TEXT {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_SINBLE_CHOICE_BY_TEXT", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_SINGLE_CHOICE_BY_NUMBER {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_SINGLE_CHOICE_BY_NUMBER", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_START {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_START", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_TITLE_CREATE_QUESTIONNAIRE {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_TITLE_CREATE_QUESTIONNAIRE", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_USERNAME {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_USERNAME", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_VOTES {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_VOTES", resourceCulture);
            }
        }
        
        public static string QUESTIONNAIRE_YES_NO {
            get {
                return ResourceManager.GetString("QUESTIONNAIRE_YES_NO", resourceCulture);
            }
        }
        
        public static string REC_START_FAIL_POPOVER_MESSAGE {
            get {
                return ResourceManager.GetString("REC_START_FAIL_POPOVER_MESSAGE", resourceCulture);
            }
        }
        
        public static string REC_START_FAIL_POPOVER_TITLE {
            get {
                return ResourceManager.GetString("REC_START_FAIL_POPOVER_TITLE", resourceCulture);
            }
        }
        
        public static string TEXT_CHAT_SO_MANY_CHARACTERS_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("TEXT_CHAT_SO_MANY_CHARACTERS_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        public static string TEXT_CHAT_SO_MANY_CHARACTERS_ERROR_TITLE {
            get {
                return ResourceManager.GetString("TEXT_CHAT_SO_MANY_CHARACTERS_ERROR_TITLE", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon V_MTG5 {
            get {
                object obj = ResourceManager.GetObject("V_MTG5", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}

#pragma warning restore 1591
