/*
 * Drives the camera, microphone and speaker mute buttons from the settings and permission
 * features. Each button is usable only while its device list is non-empty; its tooltip depends on
 * device presence and the mute state, and its command is enabled only when a device exists and the
 * permission allows muting. Running a command flips the mute state and writes it to both the
 * stored registry value and the live value. The derived properties and commands are collected in
 * Disposable, which Dispose releases.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Models;
using V5LiteCommon.Properties;

namespace V5Lite
{
    /// <summary>
    /// カメラ・マイク・スピーカーのミュートON/OFFボタンのViewModel
    /// </summary>
    public class ChangeMuteOnOffCommandVM : IDisposable
    {
        /// <summary>
        /// Collects every derived property and command created in the constructor so that Dispose
        /// can release them all together.
        /// </summary>
        protected CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ReactiveProperty<bool> IsCameraMute { get; private set; }
        public ReactiveProperty<bool> IsMicMute { get; private set; }
        public ReactiveProperty<bool> IsSpeakerMute { get; private set; }

        public ReadOnlyReactiveProperty<bool> HasCamera { get; private set; }
        public ReadOnlyReactiveProperty<bool> HasMic { get; private set; }
        public ReadOnlyReactiveProperty<bool> HasSpeaker { get; private set; }

        public ReadOnlyReactiveProperty<string> CameraMuteButtonToolTipText { get; protected set; }
        public ReadOnlyReactiveProperty<string> MicMuteButtonToolTipText { get; protected set; }
        public ReadOnlyReactiveProperty<string> SpeakerMuteButtonToolTipText { get; protected set; }

        public ReactiveCommand ChangeCameraMuteOnOffCommand { get; private set; }
        public ReactiveCommand ChangeMicrophoneMuteOnOffCommand { get; private set; }
        public ReactiveCommand ChangeSpeakerMuteOnOffCommand { get; private set; }

        public ChangeMuteOnOffCommandVM(RXLibVM5 rxLibVM5)
        {
            var settings = rxLibVM5.SettingsFeature;
            // These assign references to the settings feature's own ReactiveProperty objects, so
            // writes here change the settings values directly.
            IsCameraMute = settings.IsCameraMute;
            IsMicMute = settings.IsMicMute;
            IsSpeakerMute = settings.IsSpeakerMute;

            // デバイスが1つもなければボタンは使えない
            HasCamera = settings.CameraDeviceList.Select(l => l != null && l.Count > 0).ToReadOnlyReactiveProperty().AddTo(Disposable);
            // A null list and an empty list both give false, which disables the button.
            HasMic = settings.MicDeviceList.Select(l => l != null && l.Count > 0).ToReadOnlyReactiveProperty().AddTo(Disposable);
            HasSpeaker = settings.SpeakerDeviceList.Select(l => l != null && l.Count > 0).ToReadOnlyReactiveProperty().AddTo(Disposable);

            // With no device, the tooltip is the warning text; when muted, it shows the text for
            // turning the device on, and when not muted, the text for turning it off. For example,
            // has = true and mute = true gives CAMERA_ON_TOOL_TIP_TEXT.
            CameraMuteButtonToolTipText = HasCamera.CombineLatest(IsCameraMute, (has, mute) =>
                    !has ? Resources.NO_CAMERA_WARNING_TOOL_TIP_TEXT : (mute ? Resources.CAMERA_ON_TOOL_TIP_TEXT : Resources.CAMERA_OFF_TOOL_TIP_TEXT))
                .ToReadOnlyReactiveProperty().AddTo(Disposable);
            MicMuteButtonToolTipText = HasMic.CombineLatest(IsMicMute, (has, mute) =>
                    !has ? Resources.NO_MIC_WARNING_TOOL_TIP_TEXT : (mute ? Resources.MIC_ON_TOOL_TIP_TEXT : Resources.MIC_OFF_TOOL_TIP_TEXT))
                .ToReadOnlyReactiveProperty().AddTo(Disposable);
            SpeakerMuteButtonToolTipText = HasSpeaker.CombineLatest(IsSpeakerMute, (has, mute) =>
                    !has ? Resources.NO_SPEAKER_WARNING_TOOL_TIP_TEXT : (mute ? Resources.SPEAKER_ON_TOOL_TIP_TEXT : Resources.SPEAKER_OFF_TOOL_TIP_TEXT))
                .ToReadOnlyReactiveProperty().AddTo(Disposable);

            // ミュート状態を反転する: SettingsFeature がレジストリ側の値を保存し、ライブラリへ反映する
            // (セッションの既定値やリモートミュートで決まった状態からも反転できるよう、実際の値にも書く)
            // デバイスがあり、権限がミュートの操作を許すときだけ使える
            var permissions = rxLibVM5.PermissionFeature;
            // The command's can-execute state is has && allowed, recomputed whenever device
            // presence or the permission changes.
            ChangeCameraMuteOnOffCommand = HasCamera.CombineLatest(permissions.IsCameraDeviceMuteEnabled, (has, allowed) => has && allowed).ToReactiveCommand().AddTo(Disposable);
            // The right-hand assignment runs first: the negated live value goes to the registry
            // property, and then the same value goes to the live property. For example, if
            // IsCameraMute is false, both become true.
            ChangeCameraMuteOnOffCommand.Subscribe(_ => IsCameraMute.Value = settings.IsCameraMuteOnRegistory.Value = !IsCameraMute.Value);
            ChangeMicrophoneMuteOnOffCommand = HasMic.CombineLatest(permissions.IsMicrophoneDeviceMuteEnabled, (has, allowed) => has && allowed).ToReactiveCommand().AddTo(Disposable);
            ChangeMicrophoneMuteOnOffCommand.Subscribe(_ => IsMicMute.Value = settings.IsMicMuteOnRegistory.Value = !IsMicMute.Value);
            ChangeSpeakerMuteOnOffCommand = HasSpeaker.CombineLatest(permissions.IsSpeakerDeviceMuteEnabled, (has, allowed) => has && allowed).ToReactiveCommand().AddTo(Disposable);
            ChangeSpeakerMuteOnOffCommand.Subscribe(_ => IsSpeakerMute.Value = settings.IsSpeakerMuteOnRegistory.Value = !IsSpeakerMute.Value);
        }

        public void Dispose()
        {
            // Releases every derived property and command that was added to Disposable.
            Disposable.Dispose();
        }
    }
}
