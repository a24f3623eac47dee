/*
 * Wraps the library's microphone calls: reading and setting a device's volume, switching
 * self-microphone audio-energy notifications on and off, and choosing a voice-processing mode.
 * Each call logs its arguments, forwards to RXLibVM5.V5Library and returns the library's success
 * flag unchanged. Energy values do not come back through these calls. They arrive from the
 * injected IAudioRXSource and are republished on the given dispatcher as the AudioEnergy property.
 * Disposing ends that subscription.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using vrms5cli;

namespace V5Lite.Models.AudioControl
{
    /// <summary>
    /// 音声制御機能。
    /// </summary>
    public class AudioControlFeature : IDisposable
    {
        /// <summary>
        /// None and Default both map to the library's default mode. They differ only in the enable
        /// flag that ToLibVoiceProcessingModeParams derives, so None is the one mode sent with the
        /// flag false.
        /// </summary>
        private static readonly Dictionary<VoiceProcessingMode, V5VidyoVoiceProcessingMode> ToLibVoiceProcessingModeTable = new Dictionary<VoiceProcessingMode, V5VidyoVoiceProcessingMode>
        {
            { VoiceProcessingMode.None, V5VidyoVoiceProcessingMode.V5VidyoVoiceProcessingModeDefault },
            { VoiceProcessingMode.Default, V5VidyoVoiceProcessingMode.V5VidyoVoiceProcessingModeDefault },
            { VoiceProcessingMode.Vidyo, V5VidyoVoiceProcessingMode.V5VidyoVoiceProcessingModeVidyo },
            { VoiceProcessingMode.Platform, V5VidyoVoiceProcessingMode.V5VidyoVoiceProcessingModePlatform },
        };

        /// <summary>
        /// マイク音量の最小値。
        /// </summary>
        public const int MinMicrophoneLevelValue = -127;

        /// <summary>
        /// マイク音量の最大値。
        /// </summary>
        public const int MaxMicrophoneLevelValue = 0;

        /// <summary>
        /// マイク音量の最小値(lib用）。
        /// </summary>
        public const uint MinMicrophoneVolumeValue = 0;

        /// <summary>
        /// マイク音量の最大値(lib用）。
        /// </summary>
        public const uint MaxMicrophoneVolumeValue = 100;

        /// <summary>
        /// RXLibVM5
        /// </summary>
        private IRXLibVM5 RXLibVM5 { get; set; }

        /// <summary>
        /// 音声RX
        /// </summary>
        private IAudioRXSource RXSource { get; set; }

        /// <summary>
        /// 破棄前のIDisposable
        /// </summary>
        private CompositeDisposable RxDisposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Latest energy update, observed on the dispatcher passed to the constructor. It holds the
        /// default struct value until the first update arrives.
        /// </summary>
        public ReadOnlyReactiveProperty<SelfMicrophoneAudioEnergyUpdatedParameter> AudioEnergy { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AudioControlFeature(IRXLibVM5 rxLibVM5, IAudioRXSource rxSource, Dispatcher dispatcher)
        {
            // The dispatcher is checked first, so a null dispatcher throws before either other
            // argument is looked at.
            if (dispatcher == null) throw new ArgumentNullException(nameof(dispatcher));

            this.RXLibVM5 = rxLibVM5 ?? throw new ArgumentNullException(nameof(rxLibVM5));
            this.RXSource = rxSource ?? throw new ArgumentNullException(nameof(rxSource));

            // The subscription is added to RxDisposable, so Dispose stops further updates. Until
            // then, every update from RXSource is forwarded to AudioEnergy.
            AudioEnergy = this.RXSource.SelfMicrophoneAudioEnergyUpdated.ObserveOn(dispatcher).ToReadOnlyReactiveProperty().AddTo(this.RxDisposable);
        }

        /// <summary>
        /// デストラクタ。
        /// </summary>
        ~AudioControlFeature()
        {
            // The finalizer passes false, so nothing is released here; only an explicit Dispose
            // tears down the Rx subscription.
            this.Dispose(false);
        }

        #region IDisposable メンバ
        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.RxDisposable.Dispose();
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// マイク音量を取得する。
        /// </summary>
        /// <param name="micDeviceId">マイクデバイスID。</param>
        /// <param name="volume">取得したマイク音量</param>
        /// <returns>处理成功返回 true, 失败返回 false</returns>
        public bool GetMicrophoneVolume(string micDeviceId, out uint volume)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "AudioControlFeature#GetMicrophoneVolume micDeviceId: {0}", micDeviceId);

            // The library fills volume. Both the result and volume are logged; the returned flag
            // tells whether the value was obtained.
            var result = this.RXLibVM5.V5Library.GetMicrophoneVolume(micDeviceId, out volume);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "AudioControlFeature#GetMicrophoneVolume V5Library.GetMicrophoneVolume result: {0}, volume: {1}", result, volume);

            return result;
        }

        /// <summary>
        /// マイク音量を設定する。
        /// </summary>
        /// <param name="micDeviceId">マイクデバイスID。</param>
        /// <param name="volume">設定するマイク音量。</param>
        /// <returns>处理成功返回 true, 失败返回 false</returns>
        public bool SetMicrophoneVolume(string micDeviceId, uint volume)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "AudioControlFeature#SetMicrophoneVolume micDeviceId: {0}, volume: {1}", micDeviceId, volume);
            return this.RXLibVM5.V5Library.SetMicrophoneVolume(micDeviceId, volume);
        }

        /// <summary>
        /// 自分のマイク音声エネルギーの変化イベントの受け取りを開始する。
        /// </summary>
        /// <returns>处理成功返回 true, 失败返回 false</returns>
        public bool StartMicrophoneAudioEnergyNotifying()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "AudioControlFeature#StartMicrophoneAudioEnergyNotifying()");
            // Only flips the library's notification flag. The values then reach AudioEnergy
            // through RXSource, not through this method.
            return this.RXLibVM5.V5Library.ChangeIsSelfMicrophoneAudioEnergyEnabled(true);
        }

        /// <summary>
        /// 自分のマイク音声エネルギーの変化イベントの受信を停止する。
        /// </summary>
        /// <returns>处理成功返回 true, 失败返回 false</returns>
        public bool StopMicrophoneAudioEnergyNotifying()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "AudioControlFeature#StopMicrophoneAudioEnergyNotifying()");
            return this.RXLibVM5.V5Library.ChangeIsSelfMicrophoneAudioEnergyEnabled(false);
        }

        /// <summary>
        /// 音声処理機能の有効無効と、音声処理モードを設定する。
        /// </summary>
        /// <param name="micDeviceId">マイクデバイスID。</param>
        /// <param name="mode">音声処理モード</param>
        /// <returns>处理成功返回 true, 失败返回 false</returns>
        public bool SetMicrophoneVoiceProcessingMode(string micDeviceId, VoiceProcessingMode mode)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "AudioControlFeature#SetMicrophoneVoiceProcessingMode micDeviceId: {0}, mode: {1}", micDeviceId, mode);

            // The tuple carries the device ID, the enable flag and the library mode, in the order
            // SetMicrophoneVoiceProcessing takes them.
            var voiceProcessingParams = this.ToLibVoiceProcessingModeParams(micDeviceId, mode);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "AudioControlFeature#SetMicrophoneVoiceProcessingMode call V5Library.SetMicrophoneVoiceProcessing({0}, {1}, {2})", voiceProcessingParams.Item1, voiceProcessingParams.Item2, voiceProcessingParams.Item3);

            return this.RXLibVM5.V5Library.SetMicrophoneVoiceProcessing(voiceProcessingParams.Item1, voiceProcessingParams.Item2, voiceProcessingParams.Item3);
        }

        #endregion

        /// <summary>
        /// 音声処理モードのEnum。
        /// </summary>
        public enum VoiceProcessingMode
        {
            None,
            Default,
            Vidyo,
            Platform,
        }

        /// <summary>
        /// Example: mode Platform gives (micDeviceId, true, platform library mode). Mode None gives
        /// (micDeviceId, false, default library mode), which is identical to Default except for the
        /// flag.
        /// </summary>
        private Tuple<string, bool, V5VidyoVoiceProcessingMode> ToLibVoiceProcessingModeParams(string micDeviceId, VoiceProcessingMode mode)
        {
            var setVoiceProcessingModeFlag = mode != VoiceProcessingMode.None;
            // The dictionary indexer throws KeyNotFoundException for any value outside the four
            // declared members, such as an arbitrary integer cast to VoiceProcessingMode.
            V5VidyoVoiceProcessingMode voiceProcessingMode = ToLibVoiceProcessingModeTable[mode];

            return Tuple.Create(micDeviceId, setVoiceProcessingModeFlag, voiceProcessingMode);
        }
    }
}
