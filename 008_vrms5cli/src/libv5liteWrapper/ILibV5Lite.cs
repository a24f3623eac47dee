/*
 * Declares the full set of operations a managed caller has on the wrapped conferencing library,
 * grouped into regions by area: startup and session, joining and leaving, mute, chat, devices,
 * conference and participant data, sharing, preferences, recording, remote control, enquetes,
 * translation, transcription and more. Results come back in three main shapes: a tag status code
 * such as V5CODE_tag, a bool marked for one-byte marshaling, or a Cli data object or array. Many
 * of the later requests pair a request object with plain arguments. The interface itself holds no
 * state and fixes no call order; both belong to whatever class implements it.
 */
using System;
using vrms5cli;
using System.Runtime.InteropServices;

namespace libv5liteWrapper
{
    /// <summary>
    /// Callers that depend on this interface rather than a concrete class can be given any
    /// implementation of it, including one with no native library behind it.
    /// </summary>
    public interface ILibV5Lite
    {
        #region -- for Debug   --
        /// <summary>
        /// This is a getter with no setter, so callers can read the subscriber but cannot replace
        /// it through this interface; it sits in the Debug region together with
        /// LogBaseFileNameChange.
        /// </summary>
        IVideoSubscriber VideoSubscriber { get; }

        void LogBaseFileNameChange(string fileName);
        #endregion

        #region common function
        /// <summary>
        /// The parent window arrives as a raw IntPtr handle plus a Rect, so the caller must pass a
        /// handle that stays valid for as long as the implementation may use it; the font,
        /// certificate and config key locations are plain path strings.
        /// </summary>
        V5CODE_tag StartLogic(IntPtr pParentWndHnd, Rect rect, string fontPath, string certificatePath, string configKeyPath);

        V5CODE_tag StopLogic();

        /// <summary>
        /// Takes the URL, token, application version and client UUID as four strings in that order;
        /// because all four share one type, swapping two of them still compiles.
        /// </summary>
        V5CODE_tag BeginSession(string evsatorUrl, string token, string appVersion, string clientUUID);

        /// <summary>ロビー接続要求
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns>接続要求の結果</returns>
        V5CODE_tag JoinToLobby(string displayName, V5PasswdInfoCli passwdInfo);

        /// <summary>主催者会議へ接続要求
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns>接続要求の結果</returns>
        V5CODE_tag JoinConference(string displayName, V5PasswdInfoCli passwdInfo);

        /// <summary>主催者会議から退出
        /// </summary>
        void LeaveConferenceSync();

        /// <summary>
        /// Unlike LeaveConferenceSync, which returns nothing, this variant hands back an
        /// AsyncResult_tag, so only this path gives the caller a result for leaving.
        /// </summary>
        AsyncResult_tag LeaveConferenceAsync();

        V5CODE_tag SendInviteMail(string mailAddress);

        /// <summary>LibVrmsのアプリケーションが処理中か
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsBusy();

        /// <summary>
        /// Each MarshalAs(UnmanagedType.U1) marks a bool as a one-byte value at the native
        /// boundary; without it the interop default is the four-byte Win32 BOOL, and a one-byte
        /// native bool would be read or written with the wrong width.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsGuest();
        #endregion

        #region Mute API
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsCameraMuted();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsMicrophoneMuted();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSpeakerMuted();

        /// <summary>
        /// The setters take the wanted state as a one-byte bool and return nothing, so a caller
        /// that needs confirmation reads it back through IsCameraMuted, IsMicrophoneMuted or
        /// IsSpeakerMuted.
        /// </summary>
        void MuteCamera([MarshalAs(UnmanagedType.U1)] bool muted);

        void MuteMicrophone([MarshalAs(UnmanagedType.U1)] bool muted);

        void MuteSpeaker([MarshalAs(UnmanagedType.U1)] bool muted);
        #endregion

        #region Chat API
        /// <summary>チャットを送信する
        /// </summary>
        /// <param name="sendMessage">送信するメッセージ</param>
        void SendChatMessage(string sendMessage);
        #endregion

        #region Device API
        /// <summary>デバイスのリストを返す
        /// </summary>
        V5DeviceCli[] GetDeviceList(V5DeviceType_tag type);

        /// <summary>現在選択しているデバイスのIDを返す
        /// </summary>
        string GetCurrentDeviceId(V5DeviceType_tag type);

        /// <summary>現在選択しているデバイスの名前を返す
        /// </summary>
        string GetCurrentDeviceName(V5DeviceType_tag type);

        /// <summary>指定のデバイスを選択する
        /// </summary>
        /// <param name="type">指定するデバイスのタイプ</param>
        /// <param name="id">指定するデバイスのID</param>
        /// <returns>選択成功：true，選択失敗：false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SelectDevice(V5DeviceType_tag type, string id);

        /// <summary>指定のデバイスに英Windows既定のデバイスを選択する
        /// </summary>
        /// <param name="type">指定するデバイスのタイプ</param>
        /// <returns>選択成功：true，選択失敗：false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SelectDefaultDevice(V5DeviceType_tag type);


        /// <summary>指定のデバイスの選択を解除する。
        /// 現在はマイク、スピーカーのみ制御可能
        /// </summary>
        /// <param name="type">指定するデバイスのタイプ</param>
        /// <returns>成功：true，失敗：false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        bool UnselectDevice(V5DeviceType_tag type);
        #endregion

        #region Conference API
        /// <summary>ロック状態を設定する
        /// </summary>
        /// <param name="lockStatus">ロック状態</param>
        void LockConference([MarshalAs(UnmanagedType.U1)] bool lockStatus);

        /// <summary>
        /// The participant is named only by its ID string, and there is no return value, so the
        /// outcome of the rejection cannot be checked from this call.
        /// </summary>
        void RejectParticipant(string rejectPID);

        /// <summary>会議名を更新する
        /// </summary>
        /// <param name="conferenceName">会議名</param>
        void UpdateConferenceName(string conferenceName);

        V5ConferenceStatusCli GetConferenceStatus();
        #endregion

        #region Participant API
        V5ParticipantCli GetSelfParticipant();

        /// <summary>
        /// Returns every entry as an array, while GetTargetParticipantData looks up a single entry
        /// by ID and GetSelfParticipant needs no argument.
        /// </summary>
        V5ParticipantCli[] GetParticipantList();

        V5ParticipantCli GetTargetParticipantData(string targetID);

        #endregion

        #region View API
        void SetVideoLayout(VM5VideoLayoutMode_tag mode);

        #region --- for Debug ---
        /// <summary>
        /// A raw byte pointer carries no length, so size is the only bound on the buffer; callers
        /// need an unsafe context and a buffer that stays fixed for the whole call, with width and
        /// height describing the image apart from size.
        /// </summary>
        unsafe void putShareImage(byte* data, int width, int height, int size);
        #endregion

        #region --- for Debug(old) ---
        /// <summary>
        /// The older debug variant takes only width and height and passes no pixel data at all.
        /// </summary>
        void ShareImageData(int width, int height);
        #endregion

        #endregion

        #region Share API
        void ShareAppWindow(string windowId);
        /// <summary>
        /// The desktop is named by an ID string and comes with a one-byte pointingState flag;
        /// Unshare takes no argument and so names no target.
        /// </summary>
        void ShareSysDesktop(string desktopId, [MarshalAs(UnmanagedType.U1)] bool pointingState);
        void Unshare();
        V5WindowsAndDesktopsCli GetWindowsAndDesktops();
        #endregion

        #region Preference API
        void SetMaxParticipants(UInt32 maxParticipants);
        UInt32 GetMaxParticipants();

        /// <summary>
        /// The port is a UInt16, so its type alone limits it to 0 through 65535; address, id and
        /// password are plain strings, and forcing the proxy is a separate one-byte flag set
        /// through SetProxyForce.
        /// </summary>
        void SetProxySetting(string address, UInt16 port, string id, string password);
        void SetProxyForce([MarshalAs(UnmanagedType.U1)] bool force);
        /// <summary>
        /// There are two overloads, one with no argument and one taking an interval in milliseconds
        /// as an int; StopStatisticsInfo takes nothing.
        /// </summary>
        void StartStatisticsInfo();
        void StartStatisticsInfo(int millisecs);
        void StopStatisticsInfo();

        /// <summary>
        /// Send and receive limits are set through separate calls, each as a plain int, which by
        /// its type also admits zero and negative values.
        /// </summary>
        void SetSendMaxKBPS(int kbps);
        void SetRecvMaxKBPS(int kbps);

        void SetSendBandWidth(V5SLayer_tag layer, V5SendBandWidth_tag bandWidth);
        void SetVideoPreferences(V5VideoPreferences_tag preferences);
        #endregion

        #region Record API
        [return: MarshalAs(UnmanagedType.U1)]
        bool RequestStartRecord(StartRecordRequest request);
        [return: MarshalAs(UnmanagedType.U1)]
        bool StopRecord(StopRecordRequest request);
        [return: MarshalAs(UnmanagedType.U1)]
        bool CancelRecord(CancelRecordRequest request);
        #endregion

        #region Remote Control API

        void RequestRemotePointing(RequestRemotePointingObject request);
        void RemotePointing(RemotePointingObject request, Position pos, Dimension remoteDesktopSize);
        void ReleaseRemotePointing(ReleaseRemotePointingObject request);

        #endregion

        #region QuickEnquete API
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetQuickEnqueteList();
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetQuickEnqueteListSelect(Vrms5.EnqueteGetOption option);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetQuickEnqueteDetail(string enqueteID);
        /// <summary>
        /// attrCount travels separately from attrLabelStringList, so the caller has to keep the two
        /// consistent, for example 3 with a three-element array; save is a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateQuickEnquete(Vrms5.EnqueteInfo enqueteInfo, UInt32 attrCount, string[] attrLabelStringList, [MarshalAs(UnmanagedType.U1)] bool save);
        /// <summary>
        /// This follows the same pattern: attributeCount is passed alongside attrList, and the
        /// caller keeps it equal to the array's length.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool RequestStartEnquete(RequestStartEnqueteRequest request, string enqueteID, Vrms5.EnqueteInfo enqueteInfo, UInt32 attributeCount, Vrms5.EnqueteAttribute[] attrList);

        [return: MarshalAs(UnmanagedType.U1)]
        bool AnswerEnquete(AnswerEnqueteRequest request, string enqueteID, Vrms5.EnqueteAnswerRequest answerEnquete);

        [return: MarshalAs(UnmanagedType.U1)]
        bool PauseEnquete(PauseEnqueteRequest request, string enqueteID);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ResumeEnquete(ResumeEnqueteRequest request, string enqueteID);

        [return: MarshalAs(UnmanagedType.U1)]
        bool FinishEnquete(FinishEnqueteRequest request, string enqueteID, [MarshalAs(UnmanagedType.U1)] bool save);
        [return: MarshalAs(UnmanagedType.U1)]
        bool NoticeAnswerEnquete(NoticeAnswerEnqueteRequest request, string enqueteID);
        [return: MarshalAs(UnmanagedType.U1)]
        bool NoticeAnswerClose(NoticeAnswerCloseRequest request, string enqueteID);

        #endregion

        #region Voice Process
        void SetVoiceProcessing(V5VoiceProcessingCli VoiceProcess);
        V5VoiceProcessingCli GetVoiceProcessing();
        #endregion

        #region Callout API
        [return: MarshalAs(UnmanagedType.U1)]
        bool CalloutLegacyDevice(string address, string type, string sipID);
        #endregion

        #region プリファレンス系
        void SetJoinConferenceExtention(
                                        V5JoinConferenceExtention_tag extention);
        void SetSelfViewRenderingRawFrame(VM5SelfViewRenderingType_tag type);
        VM5SelfViewRenderingType_tag GetSelfViewRenderingRawFrame();
        /// <summary>
        /// There are two overloads. This one targets a device by ID, takes a percentage and reports
        /// success as a bool, while SetMicrophoneVolume(uint) names no device and returns nothing.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetMicrophoneVolume(string deviceId, uint volumePercent);
        void SetMicrophoneVolume(uint volume);
        /// <summary>
        /// The value comes back through the out parameter and success through the returned bool, so
        /// callers check the bool before relying on volumePercent.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMicrophoneVolume(string deviceId, out uint volumePercent);
        uint GetMicrophoneVolume();
        void SetSpeakerVolume(uint volume);
        uint GetSpeakerVolume();
        /// <summary>
        /// Both dial-out calls return V5DialOutErrorResult_tag rather than V5CODE_tag, and both
        /// take the country code and the phone number as separate strings.
        /// </summary>
        V5DialOutErrorResult_tag SendDialOutRequest(DialOutRequest request, string countryCode, string phoneNumber);
        V5DialOutErrorResult_tag SendDialOutCancelRequest(DialOutCancelRequest request, string countryCode, string phoneNumber);
        #endregion

        #region その他
        [return: MarshalAs(UnmanagedType.U1)]
        bool getVideoAddressListRequest(string sortKey, string sortType);

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetCountryCodesListRequest(string language);

        void SetRawFrameDataType(VM5RawFrameDataType_tag type);
        #endregion

        #region voice translation
        string GetCurrentMicrophoneName();
        /// <summary>
        /// The microphone is identified twice, by name and by ID, and
        /// ChangeMicrophoneInVoiceTranslation takes the same pair; micMute passes a mute state as a
        /// one-byte bool.
        /// </summary>
        void StartVoiceTranslation(VM5TranslatorLanguageCli fromLang, VM5TranslatorLanguageCli toLang, string micDeviceName, string micDeviceId, [MarshalAs(UnmanagedType.U1)] bool micMute);

        void StopVoiceTranslation([MarshalAs(UnmanagedType.U1)] bool orderStopMyself);

        void ChangeMicrophoneInVoiceTranslation(string micDeviceName, string micDeviceId);

        void MuteMicrophoneInVoiceTranslation([MarshalAs(UnmanagedType.U1)] bool mute);
        #endregion

        #region transcribe
        [return: MarshalAs(UnmanagedType.U1)]
        bool SpeechLangGetRequest(VM5SpeechLanguageType_tag type);

        [return: MarshalAs(UnmanagedType.U1)]
        bool TranscribeOperateRequest(TranscribeOperateRequestObject request, Vrms5.V5TransOperateRequestInfoCli opReqInfo);

        [return: MarshalAs(UnmanagedType.U1)]
        bool TranscribeMessageRequest(Vrms5.V5TransMessageRequestInfoCli messageReqInfo);
        #endregion

        #region camera control
        [return: MarshalAs(UnmanagedType.U1)]
        bool DisableCameraControl();
        [return: MarshalAs(UnmanagedType.U1)]
        bool EnableCameraControl();
        #endregion

        #region join conference request accept

        [return: MarshalAs(UnmanagedType.U1)]
        bool AcceptJoinConferenceRequest(AcceptJoinConferenceRequestObject request, Vrms5.VM5AcceptJoinParticipantCli participantCli);
        #endregion

        #region mass image
        [return: MarshalAs(UnmanagedType.U1)]
        bool WillStartSharingRequest(WillStartSharingRequestObject request, VM5WillSharingType_tag type, [MarshalAs(UnmanagedType.U1)] bool showCursor);
        [return: MarshalAs(UnmanagedType.U1)]
        bool WillStopSharingRequest(WillStopSharingRequestObject request, VM5WillSharingType_tag type);
        #endregion

        #region remote mute

        [return: MarshalAs(UnmanagedType.U1)]
        bool RemoteMuteControlRequest(RemoteMuteControlRequestObject request, Vrms5.VM5RemoteMuteControlStateCli state);
        #endregion

        #region notice status
        void SetNoticeStatusRequest([MarshalAs(UnmanagedType.U1)] bool value);
        #endregion

        #region set user agent information

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetOsName(string osName);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetOsVersion(string osVersion);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetAppVersion(string appVersion);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetDeviceName(string deviceName);
        #endregion

        #region overlay cursor
        void SendShowOverlayCursor(ShowOverlayCursorRequestObject request, Vrms5.VM5OverlayCursorCli position);
        void SendMoveOverlayCursor(MoveOverlayCursorRequestObject request, Vrms5.VM5OverlayCursorCli position);
        void SendHideOverlayCursor(HideOverlayCursorRequestObject request);
        #endregion

        #region FeatureFlags
        /// <summary>
        /// This is a getter only, so the feature flags can be read but never replaced through this
        /// interface.
        /// </summary>
        IFeatureFlags FeaturePermissions
        {
            get;
        }
        #endregion

        #region configタグ追加
        /// <summary>
        /// A nested data class made only of public auto-properties; every string property stays
        /// null until it is set, and GetConnectionParam hands an instance back to the caller.
        /// </summary>
        class ConnectionParam
        {
            public string PotalURL { get; set; }
            public string ConferenceID { get; set; }
            public string Token { get; set; }
            public string PaticipantID { get; set; }
            public string WBLiveServerURL { get; set; }
            public string WBContentBaseURL { get; set; }
            public string MassimageServerAddress { get; set; }
            public V5PasswdInfoCli PasswordInfo { get; set; }

        }
        ConnectionParam GetConnectionParam();
        #endregion

        #region performance setting

        /// <summary>
        /// The performance settings take a one-byte flag, then width and height pairs and a frame
        /// rate, all as uint, so negative values cannot be passed.
        /// </summary>
        void ChangeIsLocalCameraQualityCpuUsageAutomaticLimitterEnabled([MarshalAs(UnmanagedType.U1)] bool isEnabled);
        void ChangeMaxLocalCameraResolution(uint width, uint height);
        void ChangeMaxLocalCameraFrameRate(uint fps);
        void ChangeMaxRemoteCameraViewInputFrameResolution(uint width, uint height);

        #endregion

        #region change self microphone enargy event flag
        [return: MarshalAs(UnmanagedType.U1)]
        bool ChangeIsSelfMicrophoneAudioEnergyEnabled([MarshalAs(UnmanagedType.U1)] bool isEnabled);
        #endregion

        #region voice prosessing
        /// <summary>
        /// The setting comes back through the out bool and success through the returned one-byte
        /// bool; SetMicrophoneVoiceProcessing takes the flag together with a mode value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMicrophoneVoiceProcessing(string deviceId, out bool isEnabled);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetMicrophoneVoiceProcessing(string deviceId, [MarshalAs(UnmanagedType.U1)] bool isEnabled, V5VidyoVoiceProcessingMode mode);
        #endregion
    }
}
