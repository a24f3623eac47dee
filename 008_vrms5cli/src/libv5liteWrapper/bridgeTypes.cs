/*
 * Declares the value types and callback interfaces shared with the wrapped library. There are
 * three int-only structs for a size, a point and a rectangle, and six sink interfaces whose
 * methods an implementer provides to be told of conference, device, audio, voice-translation, chat
 * and share events. Failures are reported through methods that take a V5ErrorInfoCli, and some
 * list callbacks pass an element count beside the array.
 */
using System;
using vrms5cli;

namespace libv5liteWrapper {
    /// <summary>
    /// 幅と高さをまとめて表す構造体
    /// </summary>
    public struct Dimension {
        /// <summary>
        /// Plain public int fields with no validation; a default instance has width and height 0.
        /// </summary>
        public int width, height;
    };

    public struct Position {   // x, y 座標のみを表現する構造体
        public int x, y;
    };

    /// <summary>
    /// Holds an origin and a size together in one struct; nothing keeps width or height
    /// non-negative.
    /// </summary>
    public struct Rect {
        public int x, y, width, height;
    };

    //events
    public interface IV5ConferenceEventSinkCli
    {
      // UICONF用コールバック
      void OnSessionLinked( V5WebAPIUserDataCli userInfo, V5WebAPIAppDataCli appInfo );
      /// <summary>
      /// Failure arrives as a V5ErrorInfoCli argument, not as an exception, the same pattern as the
      /// other Failed and Error callbacks below.
      /// </summary>
      void OnBeginSessionFailed( V5ErrorInfoCli errInfo );
      /// <summary>
      /// Only the required version is passed, as a string; the sink gets no local version to
      /// compare it with.
      /// </summary>
      void OnVersionUnmatched( string requireVersion );

      // 参加者リスト取得開始
      void OnParticipantJoined( V5ParticipantCli participant );
      /// <summary>
      /// Joined, status-updated and left notices all pass the same V5ParticipantCli type, so one
      /// handler shape can add, change or drop a list entry.
      /// </summary>
      void OnParticipantStatusUpdated( V5ParticipantCli participant );
      void OnParticipantLeaved( V5ParticipantCli participant );

      // Conference関連
      void OnReceiveJoinConferenceRequest( string token, string V5LiteURL );
      void OnJoinConferenceFailed( V5ErrorInfoCli errInfo );
      void OnJoinedConference( V5ConferenceInfoCli conferenceInfo );
      /// <summary>
      /// Leaving carries a V5ErrorInfoCli, while OnJoinedConference receives the conference info
      /// instead.
      /// </summary>
      void OnLeavedConference( V5ErrorInfoCli errInfo );
      void OnRemoteSourceAdded( V5RomoteSourceChangedCli added );
      /// <summary>
      /// Added and removed sources share the V5RomoteSourceChangedCli type.
      /// </summary>
      void OnRemoteSourceRemove( V5RomoteSourceChangedCli removed );

      // 参加者リスト取得完了
      void OnParticipantListUpdated(V5ParticipantCli[] participants, uint length );
      void OnConferenceStatusUpdated( V5ConferenceStatusCli conferenceStatus );
      void OnWatchShare( string uri );
      void OnUnwatchShare();
      void OnSelectedParticipantsUpdated(int number);
      /// <summary>
      /// Reconnection passes the same V5ConferenceInfoCli type as OnJoinedConference.
      /// </summary>
      void OnReconnectConference( V5ConferenceInfoCli conferenceInfo );
      void OnAsyncError( V5ErrorInfoCli errInfo );
      void OnInviteMailIsSent( V5ErrorInfoCli errInfo, string statusStr, string mailAddressStr );
      /// <summary>
      /// Hands over a raw native window handle as IntPtr; the signature does not say who owns or
      /// frees it.
      /// </summary>
      void OnFloatingWindow( IntPtr window );
      void OnRcvRejectParticipant( V5ParticipantCli participant );
      void OnPastTimeStart();
      void OnPastTimeStop();
      /// <summary>
      /// This failure passes a string named requireVersion rather than an error object.
      /// </summary>
      void OnConferenceNameChangeFailed( string requireVersion );

      // 集録関連
      void OnNowMaintenance( long maintenanceStartTime, long maintenanceEndTime );
      void OnConferenceStatisticsNotice( V5ConferenceStatisticsInfoCli confStatInfo );
      /// <summary>
      /// The remaining time arrives as a plain int count of minutes.
      /// </summary>
      void OnConferenceEndTimeOverNotice(int minutes);
      void OnLibFatalError( V5ErrorInfoCli errInfo );
      void OnResultRecordStatus( V5ResultRecordStatusInfoCli recStatus );
      
      // 接続元Windowのポインタを表示するためのイベント群
      void OnSharingWindowPointingApproval( V5RemoteDesktopInfo desktopInfo );
      void OnSharingWindowPointingDisapproval( string uri );
      void OnRemotePointerObjectAdded( V5RemotePointer pointer );

      /// アンケート関連
      void OnEnqueteListIsFailed( V5ErrorInfoCli errInfo );
      /// <summary>
      /// List, detail and create operations each report through a Failed method with error info or
      /// a Success method with the result.
      /// </summary>
      void OnEnqueteListIsSuccess( Vrms5.Enquete[] enqueteList );
      void OnEnqueteDetailIsFailed( V5ErrorInfoCli errInfo );
      void OnEnqueteDetailIsSuccess( Vrms5.Enquete enquete, Vrms5.EnqueteAttribute[] attrList );
      void OnCreateEnqueteIsFailed( V5ErrorInfoCli errInfo );
      void OnCreateEnqueteIsSuccess( string enqueteID );
      /// <summary>
      /// attrCount travels beside attrList, and the trailing bool is marshalled as one byte.
      /// </summary>
      void OnEnqueteQuestionStart( string enqueteID, Vrms5.EnqueteInfo enqueteInfo, uint attrCount, Vrms5.EnqueteAttributeLabel[] attrList, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pauseAnswerEnquete );
      void OnEnqueteAnswerPause( string enqueteID );
      /// <summary>
      /// Resume repeats the start signature minus the pause flag.
      /// </summary>
      void OnEnqueteAnswerResume( string enqueteID, Vrms5.EnqueteInfo enqueteInfo, uint attrCount, Vrms5.EnqueteAttributeLabel[] attrList );
      void OnEnqueteAnswerFinish( string enqueteID );
      /// <summary>
      /// Carries the answer count, per-choice totals, the answered and unanswered lists, and a
      /// one-byte bool flag.
      /// </summary>
      void OnEnqueteAnswerAggregate( string enqueteID, Vrms5.EnqueteInfo enqueteInfo, int numAnswers, int[] aggregateList, uint attrCount, Vrms5.EnqueteAnswerAggregate[] answerList, Vrms5.EnqueteAnswerUnanswered[] unAnswerList, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool mismatchVer );
      /// <summary>
      /// Takes no arguments.
      /// </summary>
      void OnEnqueteAnswerAggregateEnd();

      /// 参加者オーバー通知
      void OnParticipantLimitInfo( Vrms5.V5AppParticipantLimitCli appParticipantLimit );

      /// CPU負荷警告通知
      void OnCPUUsageWarningInfo( Vrms5.V5AppCPUWarningCli appCPUWarning );

      /// ストリーム警告通知
      void OnStreamAlarmInfo( Vrms5.V5AppStreamAlarmCli appStreamAlarm );

      //SelfShare共有イベント
      void OnSelfSharingState( Vrms5.SharingStateCli sharingState );

      // デバイス選択要求Callout
      void OnCalloutLegacyDeviceResult( [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )] bool result, string address );
      /// <summary>
      /// Only the address is passed; no error object comes with it.
      /// </summary>
      void OnDialoutFailed( string address );

      // 映像アドレス帳リストイベント
      void OnVideoAddressListUpdate( V5VideoAddressCli[] videoAddressList );

      /// <summary>
      /// The country list arrives together with an int index named for the user's own entry.
      /// </summary>
      void OnCountryCodesListUpdate( V5CountryCodeCli[] countryCodeList, int selfCountryCodeIndex );

      // 音声翻訳に通知の言語リストのアップデートを行う
      void OnTranscribeSpeachLangUpdate( VM5SpeechLanguageType_tag type, Vrms5.V5TransSpeechLangCli[] speechSourceLangList, Vrms5.V5TransSpeechLangCli[] speechTransLangList );

      // 音声翻訳に通知された音声認識・通訳開始/停止状態を自身が使用する言語で更新する
      void OnTranscribeStateInfo( Vrms5.V5TransStateInfoCli[] stateList );

      // 音声翻訳に通知を表示する
      void OnTranscribeLogUpdate( object[] transLogList );

      // 音声翻訳の認識開始/停止要求受信通知
      void OnTranscribeOperateReceived( Vrms5.V5TransOperateReceivedCli operationRequest );

      // 音声翻訳の認識開始/停止のオペレート応答
      void OnTranscribeOperateInfo( Vrms5.V5TransOperateInfoCli operateInfo );

      // ロビールームへの入室通知
      void OnJoinToLobbySuccess();
      // 入室確認通知
      void OnConfirmJoinParticipant( Vrms5.VM5ConfirmJoinParticipantCli participant );
      // 入室キャンセル通知
      void OnCancelJoinParticipant( Vrms5.VM5CancelJoinParticipantCli participant );
      // 結果通知
      void OnResultJoinParticipant( Vrms5.VM5ResultJoinParticipantCli participant );
      // プレゼン共有開始
      void OnStartSharing( Vrms5.PublishSharingStateCli state );
      // プレゼン共有終了
      void OnStopSharing( Vrms5.PublishSharingStateCli state );

      // 遠隔操作の要求
      void OnRemoteMuteControlInfo( Vrms5.VM5RemoteMuteControlInfoCli info );

      // オーバーレイカーソルの生成
      void OnShowOverlayCursor( Vrms5.VM5RcvOverlayCursorCli position );
      /// <summary>
      /// Show and move take the same cursor type, while hide needs only a string id.
      /// </summary>
      void OnMoveOverlayCursor( Vrms5.VM5RcvOverlayCursorCli position );
      void OnHideOverlayCursor( string pid );
      /// <summary>
      /// Approval and disapproval carry no arguments.
      /// </summary>
      void OnSendOverlayCursorApproval();
      void OnSendOverlayCursorDisapproval();

      void OnReconnectRunning();
    };

  /// <summary>
  /// Device notices are split by input, output and video kinds.
  /// </summary>
  public interface IV5DeviceEventSinkCli
  {
    /// <summary>
    /// List-change notices carry no list, so the new list is not delivered with the notice.
    /// </summary>
    void OnAudioInDeviceListChanged();
    void OnAudioOutDeviceListChanged();
    void OnVideoDeviceListChanged();
    void OnAudioInDeviceSelected( string deviceId );
    void OnAudioOutDeviceSelected( string deviceId );
    void OnVideoDeviceSelected( string deviceId );
    /// <summary>
    /// Unselect notices carry no device id, unlike the select notices above.
    /// </summary>
    void OnAudioInDeviceUnselected();
    void OnAudioOutDeviceUnselected();
    void OnVideoDeviceUnselected();
  };
    public interface IV5AudioEventSinkCli {
      /// <summary>
      /// The energy level is a plain int keyed by device id.
      /// </summary>
      void OnSelfMicrophoneAudioEnergyUpdated( string deviceId, int audioEnergy );
    }

    public interface IVM5VoiceTranslationEventSinkCli
    {
      /// <summary>
      /// Its only callback reports errors.
      /// </summary>
      void OnVoiceTranslationError( V5ErrorInfoCli errInfo );
    };

    /// <summary>
    /// OnChatLogUpdated passes the message array together with its length.
    /// </summary>
    public interface IV5ChatEventSinkCli
    {
      // 20170525 Cli  新しいメッセージが追加された
      void OnChatMessageAdded( V5ChatMessageCli message );
      // 20170525 Cli  チャットのログがアップデートされた
      void OnChatLogUpdated( V5ChatMessageCli[] messages, uint length );
      // 20170525 Cli  Failed sending message
      void OnErrorNotification();
    };

    /// <summary>
    /// These two lowercase-named callbacks carry no arguments.
    /// </summary>
    public interface IV5ShareEventSinkCli {
      void onAppWindowShareListChanged();
      void onSysDesktopShareListChanged();
    }
}
