/*
 * Defines the state and result enums for room-list login, automatic login, entering a room and
 * logout, with library errors folded into the result values. Members with the same name have
 * different numeric values across these enums. For example, CommunicationConnectError is 2 in
 * LoginResult, 3 in RoomListLoadResult, 4 in TryAutoLoginResult and 3 in EnterRoomResult. A plain
 * numeric cast from one enum to another would therefore change the meaning.
 */
namespace V5LiteHelper.RoomList
{
    /// <summary>
    /// 自動入室の理由
    /// </summary>
    public enum AutoLoginReason
    {
        /// <summary>
        /// ManualLogin is 0, so an AutoLoginReason that was never assigned reads as ManualLogin.
        /// </summary>
        ManualLogin,
        AutoLogin,
        AutoReLogin
    }

    /// <summary>
    /// ログイン状態
    /// </summary>
    public enum LoginState
    {
        /// <summary>
        /// IsLoggedOut is 0, so the default LoginState is logged out.
        /// </summary>
        IsLoggedOut,
        IsLoggingIn,
        IsLoggedIn,
        IsLoggingOut
    }

    /// <summary>
    /// 部屋一覧の取得結果（ライブラリのエラーもここでモデリングする）
    /// </summary>
    public enum RoomListLoadResult
    {
        /// <summary>
        /// Success is 0, so an unassigned RoomListLoadResult reads as success.
        /// </summary>
        Success,
        /// <summary>
        /// This alias has the same value as Success, so a switch cannot list both as separate
        /// cases.
        /// </summary>
        AllTypesSuccess = Success,
        RoomNotFound,
        InvalidUserIdOrPasswordError,
        CommunicationConnectError,
        CommunicationNameResolutionError,
        CommunicationTimeoutError,
        CommunicationGenericError,
        GenericError,
        CancelDRAware,
    }

    /// <summary>
    /// 自動ログインの取得結果
    /// </summary>
    public enum TryAutoLoginResult
    {
        /// <summary>
        /// Skipped is 0 and comes before Success, so the default value of this enum is Skipped, not
        /// Success.
        /// </summary>
        Skipped,
        Success,
        Disabled,
        InvalidUserIdOrPassowordError,
        CommunicationConnectError,
        CommunicationNameResolutionError,
        CommunicationTimeoutError,
        CommunicationGenericError,
        GenericError,
        CancelDRAware,
        AlreadyLoggedIn,
    }

    /// <summary>
    /// ログイン結果（ライブラリのエラーもここでモデリングする）
    /// </summary>
    public enum LoginResult
    {
        /// <summary>
        /// Success is 0 here as well, the default value of LoginResult.
        /// </summary>
        Success,
        InvalidUserIdOrPasswordError,
        CommunicationConnectError,
        CommunicationNameResolutionError,
        CommunicationTimeoutError,
        CommunicationGenericError,
        GenericError,
        CancelDRAware,
    }

    /// <summary>
    /// 部屋番号で入室した結果
    /// </summary>
    public enum EnterRoomResult
    {
        Success,
        /// <summary>
        /// Busy adds a case the other result enums lack, which shifts every later member up by one
        /// compared with LoginResult.
        /// </summary>
        Busy,
        InvalidUserIdOrPasswordError,
        CommunicationConnectError,
        CommunicationNameResolutionError,
        CommunicationTimeoutError,
        CommunicationGenericError,
        GenericError,
        CancelDRAware,
    }

    /// <summary>
    /// ログアウトの理由
    /// </summary>
    public enum LogoutReason
    {
        /// <summary>
        /// ManagerStopped is 0, so an unassigned LogoutReason reads as ManagerStopped.
        /// </summary>
        ManagerStopped,
        UserOperation,
        ReloginInvalidUserIdOrPasswordError,
        DRAware,
    }
}
