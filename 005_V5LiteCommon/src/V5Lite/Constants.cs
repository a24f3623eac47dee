namespace V5Lite
{
    /// <summary>
    /// Wire values sent to the server; they must match the server's strings exactly.
    /// </summary>
    public static class Constants
    {
        /// <summary>H.323設定の sipDeviceType に使用する値</summary>
        public const string LegacyDeviceTypeH323 = "h323";

        /// <summary>SIP設定の sipDeviceType に使用する値</summary>
        public const string LegacyDeviceTypeSip = "sip";

        /// <summary>自動接続時・CONNECT時の認証時に使用する、通常接続モードの値</summary>
        public const string AppModeNormal = "normal";

        /// <summary>自動接続時・CONNECT時の認証時に使用する、画面共有専用モードの値</summary>
        public const string AppModeSharingOnly = "sharingOnly";

        /// <summary>パスワードのハッシュを行わない場合に設定するハッシュタイプの値</summary>
        public const string HashTypeRaw = "raw";

        /// <summary>パスワードのハッシュを行う場合に設定するハッシュタイプの値</summary>
        public const string HashTypeSha1 = "sha1";

        /// <summary>再入室処理であることを示すモード</summary>
        public const string EntryModeRejoin = "rejoin";
    }

    /// <summary>
    /// Persisted client settings. Device-name and server-URL setters treat null or empty as unset,
    /// and the matching getters then return an empty string.
    /// </summary>
    public interface IPersistenceManager
    {
        /// <summary>
        /// UUIDを返す
        /// </summary>
        /// <returns>UUID</returns>
        string GetUUID();

        /// <summary>
        /// マイクのミュート状態を返す
        /// </summary>
        /// <returns>マイクのミュート状態</returns>
        bool GetMicrophoneMuteState();

        /// <summary>
        /// マイクのミュート状態を設定する
        /// </summary>
        /// <param name="state">ミュート状態</param>
        void SetMicrophoneMuteState(bool state);

        /// <summary>
        /// 設定格納されているマイクデバイス名を取得する
        /// </summary>
        /// <remarks>
        /// 何も設定されていない場合に空文字が返される
        /// </remarks>
        /// <returns>マイクデバイス名</returns>
        string GetMicrophoneDeviceName();

        /// <summary>
        /// マイクデバイス名を設定する。
        /// 空かnullの場合、何も設定されないとみなされ、
        /// 次に <see cref="GetMicrophoneDeviceName"/> で取得すると空文字が返される
        /// </summary>
        /// <param name="deviceName">マイクデバイス名</param>
        void SetMicrophoneDeviceName(string deviceName);

        /// <summary>
        /// スピーカのミュート状態を返す
        /// </summary>
        bool GetSpeakerMuteState();

        /// <summary>
        /// スピーカのミュート状態を設定する
        /// </summary>
        /// <param name="state">ミュート状態</param>
        void SetSpeakerMuteState(bool state);

        /// <summary>
        /// 設定格納されているスピーカデバイス名を取得する
        /// </summary>
        /// <remarks>
        /// 何も設定されていない場合に空文字が返される
        /// </remarks>
        /// <returns>スピーカデバイス名</returns>
        string GetSpeakerDeviceName();

        /// <summary>
        /// スピーカデバイス名を設定する。
        /// 空かnullの場合、何も設定されないとみなされ、
        /// 次に <see cref="GetSpeakerDeviceName"/> で取得すると空文字が返される
        /// </summary>
        /// <param name="deviceName">スピーカデバイス名</param>
        void SetSpeakerDeviceName(string deviceName);

        /// <summary>
        /// カメラの撮像停止状態を返す
        /// </summary>
        /// <returns>カメラの撮像停止状態</returns>
        bool GetCameraMuteState();

        /// <summary>
        /// カメラの撮像停止状態を設定する
        /// </summary>
        /// <param name="state">カメラの撮像停止状態</param>
        void SetCameraMuteState(bool state);

        /// <summary>
        /// 設定格納されているカメラデバイス名を取得する
        /// </summary>
        /// <remarks>
        /// 何も設定されていない場合に空文字が返される
        /// </remarks>
        /// <returns>カメラデバイス名</returns>
        string GetCameraDeviceName();

        /// <summary>
        /// カメラデバイス名を設定する。
        /// 空かnullの場合、何も設定されないとみなされ、
        /// 次に <see cref="GetCameraDeviceName"/> で取得すると空文字が返される
        /// </summary>
        /// <param name="deviceName">カメラデバイス名</param>
        void SetCameraDeviceName(string deviceName);

        /// <summary>
        /// 画面の画面レイアウトがフラットかどうかを返す
        /// </summary>
        /// <returns>画面レイアウトがフラットかどうか</returns>
        bool GetVideoModeIsFlat();

        /// <summary>
        /// 画面の画面レイアウトがフラットかどうかを設定する
        /// </summary>
        /// <param name="state">画面レイアウトがフラットかどうか</param>
        void SetVideoModeIsFlat(bool state);

        /// <summary>
        /// 初回ガイダンスの表示有効状態を取得する
        /// </summary>
        bool GetShowFirstGuidance();

        /// <summary>
        /// 初回ガイダンスの表示有効状態を設定する
        /// </summary>
        void SetShowFirstGuidance(bool state);

        /// <summary>
        /// 設定されているサーバURLを返す
        /// </summary>
        /// <returns>サーバURL</returns>
        string GetServerURL();

        /// <summary>
        /// サーバURLを設定する
        /// </summary>
        /// <remarks>
        /// 空文字かnullを設定した場合、未設定にしたと見なす。
        /// </remarks>
        /// <param name="url">サーバURL</param>
        void SetServerURL(string url);

        /// <summary>
        /// DRサービスステータス参照先を取得する
        /// </summary>
        string GetDRServiceStatusSiteAddress();

        /// <summary>
        /// DRサービスステータス参照先を設定する
        /// </summary>
        void SetDRServiceStatusSiteAddress(string address);

        /// <summary>
        /// DRの遷移先のポータルURLを取得する
        /// </summary>
        string GetDRTargetPortalAddress();

        /// <summary>
        /// DRの遷移先のポータルURLを設定する
        /// </summary>
        void SetDRTargetPortalAddress(string address);

        /// <summary>
        /// DR機能が有効か状態を取得する
        /// </summary>
        bool GetEnableDRFeature();

        /// <summary>
        /// DR機能が有効か状態を設定する
        /// </summary>
        void SetEnableDRFeature(bool use);

        /// <summary>
        /// TCP固定を使用するかを設定を取得する
        /// </summary>
        /// <returns>使用するか</returns>
        bool GetUseTcp();

        /// <summary>
        /// TCP固定を使用するかを設定する
        /// </summary>
        /// <param name="use">使用するか</param>
        void SetUseTcp(bool use);

        /// <summary>
        /// ユーザー指定プロキシを使用するかを設定を取得する
        /// </summary>
        /// <returns>使用するか</returns>
        bool GetUseWebProxy();

        /// <summary>
        /// ユーザー指定プロキシを使用するかを設定する
        /// </summary>
        /// <param name="use">使用するか</param>
        void SetUseWebProxy(bool use);

        /// <summary>
        /// ユーザー指定SecureWebプロキシを使用するかを設定を取得する
        /// </summary>
        /// <returns>使用するか</returns>
        bool GetUseWebProxySecure();

        /// <summary>
        /// ユーザー指定SecureWebプロキシを使用するかを設定する
        /// </summary>
        /// <param name="use">使用するか</param>
        void SetUseWebProxySecure(bool use);

        /// <summary>
        /// システム指定プロキシを使用するかの設定を取得する
        /// </summary>
        bool GetUseSystemProxySetting();

        /// <summary>
        /// システム指定プロキシを使用するかの設定する
        /// </summary>
        void SetUseSystemProxySetting(bool use);

        /// <summary>
        /// プロキシホストを取得する
        /// </summary>
        /// <returns>WebProxyのAddress列</returns>
        string GetProxyHost();

        /// <summary>
        /// プロキシホストを設定する
        /// </summary>
        /// <param name="proxyHost">WebProxyのAddress列</param>
        void SetProxyHost(string proxyHost);

        /// <summary>
        /// プロキシポートを取得する
        /// </summary>
        /// <returns>WebProxyのPort番号</returns>
        string GetProxyPort();

        /// <summary>
        /// プロキシポートを設定する
        /// </summary>
        /// <param name="proxyPort">WebProxyのPort番号</param>
        void SetProxyPort(string proxyPort);

        /// <summary>
        /// プロキシサーバで認証が必要かどうか
        /// </summary>
        /// <returns>認証が必要かどうか</returns>
        bool GetUsePasswordAuthentication();

        /// <summary>
        /// プロキシサーバで認証が必要かどうかを設定する
        /// </summary>
        /// <param name="use">認証が必要かどうか</param>
        void SetUsePasswordAuthentication(bool use);

        /// <summary>
        /// プロキシサーバのユーザIDを取得する
        /// </summary>
        /// <returns>プロキシサーバのユーザID</returns>
        string GetProxyUserId();

        /// <summary>
        /// プロキシサーバのユーザIDを設定する
        /// </summary>
        /// <param name="userId">プロキシサーバのユーザID</param>
        void SetProxyUserId(string userId);

        /// <summary>
        /// プロキシサーバのパスワードを取得する
        /// </summary>
        /// <returns>プロキシサーバのパスワード</returns>
        byte[] GetProxyPassword();

        /// <summary>
        /// プロキシサーバのパスワードを設定する
        /// </summary>
        /// <param name="password">プロキシサーバのパスワード</param>
        void SetProxyPassword(byte[] password);

        /// <summary>
        /// 映像画質を取得する
        /// </summary>
        /// <returns>映像画質</returns>
        Preferences.BandWidthPreference.VideoQualityValues GetVideoQuality();

        /// <summary>
        /// 映像画質を設定する
        /// </summary>
        /// <param name="quality">映像画質</param>
        void SetVideoQuality(int quality);

        /// <summary>
        /// 帯域幅の詳細設定を使用するかを取得する
        /// </summary>
        /// <returns>詳細設定を使用するか</returns>
        bool GetIsAdvancedBandWidthSetting();

        /// <summary>
        /// 帯域幅の詳細設定を使用するかを設定する
        /// </summary>
        /// <param name="isAdvanced">詳細設定を使用するか</param>
        void SetIsAdvancedBandWidthSetting(bool isAdvanced);

        /// <summary>
        /// 最大帯域幅設定を取得する
        /// </summary>
        /// <returns>最大帯域幅設定</returns>
        Preferences.BandWidthPreference.BandWidthValues GetSendBandWidth();

        /// <summary>
        /// 最大帯域幅設定を設定する
        /// </summary>
        /// <param name="sendBandWidth">最大帯域幅設定</param>
        void SetSendBandWidth(int sendBandWidth);

        /// <summary>
        /// 最大受信帯域幅設定を取得する
        /// </summary>
        /// <returns>最大受信帯域幅設定</returns>
        Preferences.BandWidthPreference.BandWidthValues GetReceiveBandWidth();

        /// <summary>
        /// 最大受信帯域幅設定を設定する
        /// </summary>
        /// <param name="receiveBandWidth">最大受信帯域幅設定</param>
        void SetReceiveBandWidth(int receiveBandWidth);

        /// <summary>
        /// 配信する映像の最大面数を取得する
        /// </summary>
        /// <returns>配信する映像の最大面数</returns>
        uint GetMaxNumberOfVideo();

        /// <summary>
        /// 配信する映像の最大面数を設定する
        /// </summary>
        /// <param name="maxNumberOfVideo">配信する映像の最大面数</param>
        void SetMaxNumberOfVideo(uint maxNumberOfVideo);

        /// <summary>
        /// 信頼性の低い自動サイズダウンをチェックする
        /// </summary>
        /// <returns>信頼性の低い自動サイズダウンが有効であるかどうか</returns>
        bool GetVideoQualityCpuUsageAutoLimitterEnable();

        /// <summary>
        /// 信頼性の低い自動サイズダウンを設定する
        /// </summary>
        /// <param name="value">信頼性の低い自動サイズダウンが有効であるかを表す</param>
        void SetVideoQualityCpuUsageAutoLimitterEnable(bool value);

        /// <summary>
        /// 音声補正を取得する
        /// </summary>
        /// <returns>音声補正</returns>
        bool GetAudioAGC();

        /// <summary>
        /// 音声補正を設定する
        /// </summary>
        /// <param name="value">音声補正が有効かどうか</param>
        void SetAudioAGC(bool value);

        /// <summary>
        /// 通知の設定を取得する
        /// </summary>
        /// <returns>通知の設定</returns>
        bool GetShowNotification();

        /// <summary>
        /// 通知の設定する
        /// </summary>
        /// <param name="value">通知の設定が有効かどうか</param>
        void SetShowNotification(bool value);

        /// <summary>
        /// 参加者の名前の設定を取得する
        /// </summary>
        /// <returns>参加者の名前の設定</returns>
        bool GetIsShowParticipantName();

        /// <summary>
        /// 参加者の名前の設定する
        /// </summary>
        /// <param name="value">参加者の名前の設定が有効かどうか</param>
        void SetIsShowParticipantName(bool value);

        /// <summary>
        /// 反響音キャンセルの設定を取得する
        /// </summary>
        /// <returns>反響音キャンセルの設定</returns>
        bool GetEchoCancellation();

        /// <summary>
        /// 反響音キャンセルの設定する
        /// </summary>
        /// <param name="value">反響音キャンセルの設定が有効かどうか</param>
        void SetEchoCancellation(bool value);

        /// <summary>
        /// アップデート通知設定を取得する
        /// </summary>
        /// <returns>アップデート通知設定</returns>
        bool GetUpdateNotification();

        /// <summary>
        /// 自己映像表示設定を取得する
        /// </summary>
        /// <returns>自己映像表示設定</returns>
        bool GetDisplaySelfView();

        /// <summary>
        /// 自己映像表示設定を設定する
        /// </summary>
        /// <param name="value">自己映像表示設定</param>
        void SetDisplaySelfView(bool value);

        /// <summary>
        /// 自己映像を常時表示する設定を取得する
        /// </summary>
        /// <returns>自己映像を常時表示する設定</returns>
        bool GetAlwaysShowSelfView();

        /// <summary>
        /// 自己映像を常時表示する設定を設定する
        /// </summary>
        /// <param name="value">自己映像を常時表示する設定</param>
        void SetAlwaysShowSelfView(bool value);

        /// <summary>
        /// 自己映像の左右反転設定を取得する
        /// </summary>
        /// <returns>ON:左右反転状態の描画を表示する OFF:左右反転状態の描画を非表示にする</returns>
        bool GetFlipSelfView();

        /// <summary>
        /// 自己映像の左右反転設定を設定する
        /// </summary>
        /// <param name="value">ON:左右反転状態の描画を表示する OFF:左右反転状態の描画を非表示にする</param>
        void SetFlipSelfView(bool value);

        /// <summary>
        /// Gets or sets whether participant views are shown uniformly.
        /// </summary>
        bool GetIsParticipantViewUniform();
        void SetIsParticipantViewUniform(bool value);

        /// <summary>
        /// 設定されているHelper情報を返す
        /// </summary>
        /// <remarks>
        /// 設定が無い場合はnullを返す
        /// </remarks>
        /// <returns>Helper情報</returns>
        string GetCrashHelper();

        /// <summary>
        /// 設定されているConference情報を返す
        /// </summary>
        /// <remarks>
        /// 設定が無い場合はnullを返す
        /// </remarks>
        /// <returns>Conference情報</returns>
        string GetCrashConference();

        /// <summary>
        /// 設定されているProxyサーバホストアドレスを返す
        /// </summary>
        /// <param name="isSecure">Secureプロキシ取得する場合はtrue</param>
        /// <returns>サーバアドレス</returns>
        string GetSystemProxyServerName(bool isSecure);

        /// <summary>
        /// 設定されているProxyサーバポート番号を返す
        /// </summary>
        /// <param name="isSecure">Secureプロキシ取得する場合はtrue</param>
        /// <returns>ポート番号</returns>
        string GetSystemProxyPortNum(bool isSecure);


        /// <summary>
        /// ポータルログイン情報を取得する。
        /// </summary>
        /// <returns>ログイン情報</returns>
        byte[] GetPortalUserCredentials();

        /// <summary>
        /// ポータルログイン情報を設定する
        /// </summary>
        /// <param name="userCredentials">ログイン情報</param>
        void SetPortalUserCredentials(byte[] userCredentials);

        /// <summary>
        /// ルームリストのブックマークを取得する。
        /// </summary>
        /// <returns>ブックマーク</returns>
        byte[] GetRoomListBookmarks();

        /// <summary>
        /// ルームリストのブックマークを設定する
        /// </summary>
        /// <param name="bookmarks">ブックマーク</param>
        void SetRoomListBookmarks(byte[] bookmarks);


        /// <summary>
        /// 画像共有30Fps設定を取得する。
        /// </summary>
        /// <returns>画像共有30Fps設定</returns>
        bool GetAllow30Fps();

        /// <summary>
        /// 画像共有30Fps設定を設定する。
        /// </summary>
        /// <param name="allows">画像共有30Fps設定</param>
        void SetAllow30Fps(bool allows);

        /// <summary>
        /// 画像共有フルHD設定を取得する。
        /// </summary>
        /// <returns>画像共有フルHD設定</returns>
        bool GetAllowFullHd();

        /// <summary>
        /// 画像共有フルHD設定を設定する。
        /// </summary>
        /// <param name="allows">画像共有フルHD設定</param>
        void SetAllowFullHd(bool allows);

        /// <summary>
        /// 映像オリジナルサイズ表示設定を取得する。
        /// </summary>
        /// <returns>映像オリジナルサイズ表示設定</returns>
        bool GetAllowRemoteCameraViewOriginalSize();

        /// <summary>
        /// 映像オリジナルサイズ表示設定を設定する。
        /// </summary>
        /// <param name="allows">映像オリジナルサイズ表示設定</param>
        void SetAllowRemoteCameraViewOriginalSize(bool allows);

        /// <summary>
        /// WBのPDFを、レガシールーム参加者向けに解像度高めのビットマップに変換するかどうか
        /// </summary>
        /// <returns>変換するならtrue</returns>
        bool GetConvertWBPDFToBiggerBMPForLegacy();

        /// <summary>
        /// WBのPDFを、レガシールーム参加者向けに解像度高めのビットマップに変換するかどうかを設定する
        /// </summary>
        void SetConvertWBPDFToBiggerBMPForLegacy(bool biggerBitmap);

        /// <summary>
        /// WBのPDFを、自分向け（自分が入室しているレガシールーム、自分が作成したWB）にモニタサイズ最適化ビットマップに変換するかどうか
        /// </summary>
        /// <returns>変換するならtrue</returns>
        bool GetConvertWBPDFToMonitorScaledBMPForMyself();

        /// <summary>
        /// WBのPDFを、自分向けに解像度高めのビットマップに変換するかどうかを設定する
        /// </summary>
        void SetConvertWBPDFToMonitorScaledBMPForMyself(bool biggerBitmap);
    }
}
