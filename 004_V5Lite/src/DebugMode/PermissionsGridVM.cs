/*
 * Gives the debug window's permissions tab direct access to PermissionFeature's permission flags.
 * Each property is assigned the ReactiveProperty object PermissionFeature holds, so the grid and
 * the rest of the application share one object per permission: a value toggled in the debug grid
 * changes the live permission, and changes made elsewhere show in the grid. Nothing is created or
 * subscribed here, so the class has no Dispose and owns none of the properties it exposes.
 */
using Reactive.Bindings;
using System.Windows;
using V5Lite.Models;
using Vrms5;

namespace V5Lite.DebugMode
{
    public class PermissionsGridVM
    {

        /// <summary>
        /// Read only by the constructor; no other member uses it afterwards.
        /// </summary>
        private RXLibVM5 rxLibVM5;

        // --------------------------------------------------
        // プロパティ
        // --------------------------------------------------

        // リモートカメラミュート操作（送信）の権限
        public ReactiveProperty<bool> IsRemoteCamMuteSendAvailabled { get; private set; }

        // リモートカメラミュート操作（受信）の権限
        public ReactiveProperty<bool> IsRemoteCamMuteReceiveAvailabled { get; private set; }

        // リモートカメラミュート操作（システム）の権限
        public ReactiveProperty<bool> IsRemoteCamMuteSystemAvailabled { get; private set; }

        // リモートカメラミュート操作（ユーザ）の権限
        public ReactiveProperty<bool> IsRemoteCamMuteUserAvailabled { get; private set; }

        // リモートマイクミュート操作（送信）の権限
        public ReactiveProperty<bool> IsRemoteMicMuteSendAvailabled { get; private set; }

        // リモートマイクミュート操作（受信）の権限
        public ReactiveProperty<bool> IsRemoteMicMuteReceiveAvailabled { get; private set; }

        // リモートマイクミュート操作（システム）の権限
        public ReactiveProperty<bool> IsRemoteMicMuteSystemAvailabled { get; private set; }

        // リモートマイクミュート操作（ユーザ）の権限
        public ReactiveProperty<bool> IsRemoteMicMuteUserAvailabled { get; private set; }

        // ホワイトボードを使用するポートアプリケーションの権限
        public ReactiveProperty<bool> IsWhiteboardAvailabled { get; private set; }

        // ホワイトボードドキュメント変換の機能を使用するポートアプリケーションの権限
        public ReactiveProperty<bool> IsWhiteboardDocumentConvertEnabled { get; private set; }

        // ホワイトボードストレージ(PSO)を使用するポートアプリケーションの権限
        public ReactiveProperty<bool> IsWhiteboardPortalStorageUsable { get; private set; }

        // 大量ビデオレイアウト操作（システム）の権限
        public ReactiveProperty<bool> IsMassVideoLayoutSystemAvailabled { get; private set; }

        // 大量ビデオレイアウト操作（ユーザ）の権限
        public ReactiveProperty<bool> IsMassVideoLayoutUserAndRoomAvailabled { get; private set; }

        // 大量ビデオレイアウトで自分以外の参加者の映像も見えるようにすることの権限
        public ReactiveProperty<bool> IsMassVideoLayoutViewAllParticipants { get; private set; }

        // 録画録音の権限
        public ReactiveProperty<bool> IsRecordingConferenceEnabled { get; private set; }

        // チャットメッセージ送受信の権限
        public ReactiveProperty<bool> IsChatAvailableEnabled { get; private set; }

        // チャットメッセージ送信の権限
        public ReactiveProperty<bool> IsChatSendEnabled { get; private set; }

        // チャットメッセージ受信の権限
        public ReactiveProperty<bool> IsChatRecvEnabled { get; private set; }

        // 翻訳機能使用可否のシステムの権限
        public ReactiveProperty<bool> IsTranslationSystemAvailabilityEnabled { get; private set; }

        // 画面操作共有（システム）の権限
        public ReactiveProperty<bool> IsSharingDesktopEnabled { get; private set; }

        // 選択共有（システム）の権限
        public ReactiveProperty<bool> IsSharingApplicationEnabled { get; private set; }

        // カメラデバイスOFFの権限
        public ReactiveProperty<bool> IsCameraDeviceMuteEnabled { get; private set; }

        // マイクデバイスOFFの権限
        public ReactiveProperty<bool> IsMicrophoneDeviceMuteEnabled { get; private set; }

        // スピーカーデバイスOFFの権限
        public ReactiveProperty<bool> IsSpeakerDeviceMuteEnabled { get; private set; }

        // 強制終了の権限
        public ReactiveProperty<bool> IsKickoutPerticipantsEnabled { get; private set; }

        // --------------------------------------------------
        // コンストラクタ
        // --------------------------------------------------

        public PermissionsGridVM(RXLibVM5 rxLibVM5)
        {

            // There is no null check, so a null rxLibVM5 throws NullReferenceException on the
            // first read below.
            this.rxLibVM5 = rxLibVM5;

            // These assignments copy references once, so if PermissionFeature later replaces one
            // of its property objects, this view model keeps pointing at the old one.
            this.IsRemoteCamMuteSendAvailabled = this.rxLibVM5.PermissionFeature.IsRemoteCamMuteSendAvailabled;
            this.IsRemoteCamMuteReceiveAvailabled = this.rxLibVM5.PermissionFeature.IsRemoteCamMuteReceiveAvailabled;
            this.IsRemoteCamMuteSystemAvailabled = this.rxLibVM5.PermissionFeature.IsRemoteCamMuteSystemAvailabled;
            this.IsRemoteCamMuteUserAvailabled = this.rxLibVM5.PermissionFeature.IsRemoteCamMuteUserAvailabled;
            this.IsRemoteMicMuteSendAvailabled = this.rxLibVM5.PermissionFeature.IsRemoteMicMuteSendAvailabled;
            this.IsRemoteMicMuteReceiveAvailabled = this.rxLibVM5.PermissionFeature.IsRemoteMicMuteReceiveAvailabled;
            this.IsRemoteMicMuteSystemAvailabled = this.rxLibVM5.PermissionFeature.IsRemoteMicMuteSystemAvailabled;
            this.IsRemoteMicMuteUserAvailabled = this.rxLibVM5.PermissionFeature.IsRemoteMicMuteUserAvailabled;
            this.IsWhiteboardAvailabled = this.rxLibVM5.PermissionFeature.IsWhiteboardAvailabled;
            this.IsWhiteboardDocumentConvertEnabled = this.rxLibVM5.PermissionFeature.IsWhiteboardDocumentConvertEnabled;
            this.IsWhiteboardPortalStorageUsable = this.rxLibVM5.PermissionFeature.IsWhiteboardPortalStorageUsable;
            this.IsMassVideoLayoutSystemAvailabled = this.rxLibVM5.PermissionFeature.IsMassVideoLayoutSystemAvailabled;
            this.IsMassVideoLayoutUserAndRoomAvailabled = this.rxLibVM5.PermissionFeature.IsMassVideoLayoutUserAndRoomAvailabled;
            this.IsMassVideoLayoutViewAllParticipants = this.rxLibVM5.PermissionFeature.IsMassVideoLayoutViewAllParticipants;
            this.IsRecordingConferenceEnabled = this.rxLibVM5.PermissionFeature.IsRecordingConferenceEnabled;
            this.IsChatAvailableEnabled = this.rxLibVM5.PermissionFeature.IsChatAvailableEnabled;
            this.IsChatSendEnabled = this.rxLibVM5.PermissionFeature.IsChatSendEnabled;
            this.IsChatRecvEnabled = this.rxLibVM5.PermissionFeature.IsChatRecvEnabled;
            this.IsTranslationSystemAvailabilityEnabled = this.rxLibVM5.PermissionFeature.IsTranslationSystemAvailabilityEnabled;
            this.IsSharingDesktopEnabled = this.rxLibVM5.PermissionFeature.IsSharingDesktopEnabled;
            this.IsSharingApplicationEnabled = this.rxLibVM5.PermissionFeature.IsSharingApplicationEnabled;
            this.IsCameraDeviceMuteEnabled = this.rxLibVM5.PermissionFeature.IsCameraDeviceMuteEnabled;
            this.IsMicrophoneDeviceMuteEnabled = this.rxLibVM5.PermissionFeature.IsMicrophoneDeviceMuteEnabled;
            this.IsSpeakerDeviceMuteEnabled = this.rxLibVM5.PermissionFeature.IsSpeakerDeviceMuteEnabled;
            // A property declared above but not assigned in this constructor stays null.
            this.IsKickoutPerticipantsEnabled = this.rxLibVM5.PermissionFeature.IsKickoutPerticipantsEnabled;

        } // end of the constructor


    } // end of the class

} // end of the namespace
