/*
 * Drives the microphone settings window by wiring settings and audio features together through
 * Reactive Extensions pipelines. The selected microphone's ID, taken from SettingsFeature, gates
 * every flow: only energy reports for a non-blank device ID reach Level, a newly selected device's
 * volume is read into Volume, and each later Volume change is written back to that device. The
 * chosen processing mode is combined with the device ID and pushed to AudioControlFeature whenever
 * either one changes. Activate and Deactivate start and stop microphone energy reporting. Dispose
 * releases the subscriptions collected in RxDisposable.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Models.AudioControl;
using V5Lite.Models;
using LogLevel = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite.AudioControl
{
	/// <summary>
	/// マイク設定
	/// </summary>
	public class AudioControlWindowVM : IDisposable
	{
		/// <summary>
		/// Fixed list of the four processing modes, each paired with a display name from resources;
		/// this order is the order of ProcessingModeItems, and index 0 (None) is the initial
		/// selection.
		/// </summary>
		private static readonly AudioProcessingModeItem[] ProcessingModeItemList = new AudioProcessingModeItem[]
		{
			new AudioProcessingModeItem(
				V5LiteCommon.Properties.Resources.AUDIO_CONTROL_PROCESSING_MODE_NONE_ITEM_NAME,
				AudioControlFeature.VoiceProcessingMode.None
				),
			new AudioProcessingModeItem(
				V5LiteCommon.Properties.Resources.AUDIO_CONTROL_PROCESSING_MODE_DEFAULT_ITEM_NAME,
				AudioControlFeature.VoiceProcessingMode.Default
				),
			new AudioProcessingModeItem(
				V5LiteCommon.Properties.Resources.AUDIO_CONTROL_PROCESSING_MODE_VIDYO_ITEM_NAME,
				AudioControlFeature.VoiceProcessingMode.Vidyo
				),
			new AudioProcessingModeItem(
				V5LiteCommon.Properties.Resources.AUDIO_CONTROL_PROCESSING_MODE_PLATFORM_ITEM_NAME,
				AudioControlFeature.VoiceProcessingMode.Platform
				)
		};

		/// <summary>
		/// 入力音量レベル
		/// </summary>
		public ReadOnlyReactiveProperty<int> Level { get; private set; }

		/// <summary>
		/// 入力音量レベル-下限
		/// </summary>
		public ReadOnlyReactiveProperty<int> MinLevel { get; private set; } = new ReactiveProperty<int>(-127).ToReadOnlyReactiveProperty();
		
		/// <summary>
		/// 入力音量レベル-上限
		/// </summary>
		public ReadOnlyReactiveProperty<int> MaxLevel { get; private set; } = new ReactiveProperty<int>(0).ToReadOnlyReactiveProperty();

		/// <summary>
		/// マイク音量
		/// </summary>
		public ReactiveProperty<uint> Volume { get; private set; }

		/// <summary>
		/// マイク音量-下限
		/// </summary>
		public ReadOnlyReactiveProperty<uint> MinVolume { get; private set; } = new ReactiveProperty<uint>(0u).ToReadOnlyReactiveProperty();

		/// <summary>
		/// マイク音量-上限
		/// </summary>
		public ReadOnlyReactiveProperty<uint> MaxVolume { get; private set; } = new ReactiveProperty<uint>(100u).ToReadOnlyReactiveProperty();

		/// <summary>
		/// マイクの音声処理モード・リスト
		/// </summary>
		public ReadOnlyReactiveCollection<AudioProcessingModeItem> ProcessingModeItems { get; private set; }

		/// <summary>
		/// マイクの音声処理モード・アイテム
		/// </summary>
		public ReactiveProperty<AudioProcessingModeItem> SelectedProcessingMode { get; private set; }
	
		/// <summary>
		/// 音声機能
		/// </summary>
		private AudioControlFeature AudioControlFeature { get; set; }

		/// <summary>
		/// 設定機能
		/// </summary>
		private SettingsFeature SettingsFeature { get; set; }

		/// <summary>
		/// 破棄処理用登録パイプ
		/// </summary>
		private System.Reactive.Disposables.CompositeDisposable RxDisposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

		/// <summary>
		/// 現在のマイク・デバイスID
		/// </summary>
		private ReadOnlyReactiveProperty<string> CurrentMicDeviceId { get; set; }
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="audioControlFeature">音声機能</param>
		/// <param name="settingsFeature">設定画面機能</param>
		public AudioControlWindowVM(AudioControlFeature audioControlFeature, SettingsFeature settingsFeature)
		{
			// Null arguments throw here, before any subscription is built, so no partly wired
			// pipeline is left behind.
			this.AudioControlFeature = audioControlFeature ?? throw new ArgumentNullException(nameof(audioControlFeature));
			this.SettingsFeature = settingsFeature ?? throw new ArgumentNullException(nameof(settingsFeature));

			// 現在のマイク・デバイスIDの要素購読を生成
			this.CurrentMicDeviceId = this.SettingsFeature.MicDeviceSelectedItem
				.Select(m => m?.Id)
				.ToReadOnlyReactiveProperty().AddTo(this.RxDisposable);

			// 入力音量レベルの要素購読を生成
			this.Level = this.AudioControlFeature.AudioEnergy
				// 有効性の確認
				.Where(audioEnergy => this.IsValidMicDeviceId(audioEnergy.DeviceId))
				// 入力音量レベルに変換
				.Select(energy => energy.AudioEnergy)
				// 初期値の適用
				.ToReadOnlyReactiveProperty(this.MinLevel.Value)
				// 購読の追加
				.AddTo(this.RxDisposable);

			// マイク音量の要素購読を生成
			this.Volume = this.CurrentMicDeviceId
				// 有効的で可変である現在のマイク・デバイスIDの監視
				.Where(IsValidMicDeviceId)
				// 対応するマイク・デバイスIDの音量取得に変換
				.Select(id => this.GetMicrophoneVolume(id))
				// 初期値の適用
				.ToReactiveProperty(0u)
				// 購読の追加
				.AddTo(this.RxDisposable);

			// マイク音量の更新の購読を生成
			this.Volume
				// 次の値とマイクのデバイスIDを組にする
				.Select(v => new { Id = this.CurrentMicDeviceId.Value, Volume = v })
				// 有効性の確認
				.Where(p => this.IsValidMicDeviceId(p.Id))
				// 購読の開始
				.Subscribe(p => this.SetMicrophoneVolume(p.Id, p.Volume));

			// 音声処理モードの要素購読を生成
			this.ProcessingModeItems = new ObservableCollection<AudioProcessingModeItem>(ProcessingModeItemList).ToReadOnlyReactiveCollection().AddTo(this.RxDisposable);
			// DistinctUntilChanged means re-selecting the current item sends nothing.
			// CombineLatest then emits once both the device ID and the mode have a value, and
			// again whenever either changes. For example, switching microphones re-applies the
			// current mode to the new device.
			this.SelectedProcessingMode = new ReactiveProperty<AudioProcessingModeItem>(ProcessingModeItemList[0], ReactivePropertyMode.DistinctUntilChanged).AddTo(this.RxDisposable);

			// マイク・デバイスと音声処理モードの更新の購読を生成
			this.CurrentMicDeviceId.CombineLatest(
					this.SelectedProcessingMode,
					(id, mode) => new { Id = id, Mode = mode.VoiceProcessingMode })
				// 有効性の確認
				.Where(p => this.IsValidMicDeviceId(p.Id))
				// 購読の開始
				.Subscribe(p => this.SetProcessingMode(p.Id, p.Mode));
		}

		/// <summary>
		/// 画面起動時処理
		/// </summary>
		public void Activate()
		{
			// Trace entry only; the real work is in StartMicrophoneAudioEnergyNotifying.
			Logging.Instance.Log(LogLevel.TRACE, $"{nameof(AudioControlWindowVM)}#{nameof(Activate)}()");
			// Failure here is only logged, so the window still opens even if energy reporting
			// cannot start.
			this.StartMicrophoneAudioEnergyNotifying();
		}

		/// <summary>
		/// 画面終了時処理
		/// </summary>
		public void Deactivate()
		{
			// Trace entry only; the real work is in StopMicrophoneAudioEnergyNotifying.
			Logging.Instance.Log(LogLevel.TRACE, $"{nameof(AudioControlWindowVM)}#{nameof(Deactivate)}()");
			// As with Activate, a failed stop is logged and not thrown.
			this.StopMicrophoneAudioEnergyNotifying();
		}

		/// <summary>
		/// マイクの入力音量検出処理開始
		/// </summary>
		private void StartMicrophoneAudioEnergyNotifying()
		{
			// The feature reports success as a bool; there is no retry and no exception.
			if (!this.AudioControlFeature.StartMicrophoneAudioEnergyNotifying())
			{
				Logging.Instance.Log(LogLevel.WARNING, $"{nameof(AudioControlWindowVM)}#{nameof(StartMicrophoneAudioEnergyNotifying)}() Could not start microphone audio energy notifying.");
			}
		}

		/// <summary>
		/// マイクの入力音量検出処理停止
		/// </summary>
		private void StopMicrophoneAudioEnergyNotifying()
		{
			if (!this.AudioControlFeature.StopMicrophoneAudioEnergyNotifying())
			{
				Logging.Instance.Log(LogLevel.WARNING, $"{nameof(AudioControlWindowVM)}#{nameof(Deactivate)}() Could not stop microphone audio energy notifying.");
			}
		}

		/// <summary>
		/// マイクの音量を取得
		/// </summary>
		private uint GetMicrophoneVolume(string micDeviceId)
		{
			// Runs from the Volume pipeline each time the selected device ID changes to a valid
			// value.
			Logging.Instance.Log(LogLevel.TRACE, $"{nameof(AudioControlWindowVM)}#{nameof(GetMicrophoneVolume)} micDeviceId: {{0}}", micDeviceId);

			// 指定のマイクのデバイスIDが間違っている場合
			if (!this.IsValidMicDeviceId(micDeviceId))
			{
				// An invalid ID yields 0, the same value as Volume's initial value and MinVolume,
				// so the slider shows its lowest position.
				Logging.Instance.Log(LogLevel.WARNING, $"{nameof(AudioControlWindowVM)}#{nameof(GetMicrophoneVolume)} Invalid microphone device id. micDeviceId: {{0}}", micDeviceId);

				// 初期値を返す
				return 0u;
			}

			// 該当のマイクの音量を取得
			uint volume = 0u;

			// マイクの音量を取得できない場合
			if (!this.AudioControlFeature.GetMicrophoneVolume(micDeviceId, out volume))
			{
				// The call is not retried; whatever the failed call left in volume is still
				// returned.
				Logging.Instance.Log(LogLevel.WARNING, $"{nameof(AudioControlWindowVM)}#{nameof(GetMicrophoneVolume)} Could not get microphone volume. midDeviceId: {{0}}", micDeviceId);
			}

			// 取得したマイクの音量
			return volume;
		}

		/// <summary>
		/// マイクの音量を更新
		/// </summary>
		/// <param name="micDeviceId">マイクのデバイスID</param>
		/// <param name="volume">更新後のマイクの音量</param>
		private void SetMicrophoneVolume(string micDeviceId, uint volume)
		{
			// Called from the Volume subscription, so every volume change, including one that
			// comes from reading a newly selected device, passes through here.
			Logging.Instance.Log(LogLevel.TRACE, $"{nameof(AudioControlWindowVM)}#{nameof(SetMicrophoneVolume)} micDeviceId: {{0}}, volume: {{1}}", micDeviceId, volume);

			// 対象のマイクのデバイスIDが間違っている場合
			if (!this.IsValidMicDeviceId(micDeviceId))
			{
				// This check repeats the one in the pipeline, so a direct call with a null or
				// blank ID is also stopped.
				Logging.Instance.Log(LogLevel.WARNING, $"{nameof(AudioControlWindowVM)}#{nameof(SetMicrophoneVolume)} Invalid microphone device id. micDeviceId: {{0}}", micDeviceId);

				// Returning early keeps AudioControlFeature from ever receiving a null or blank
				// device ID.
				return;
			}

			// 対象のマイクの音量を更新できない場合
			if (!this.AudioControlFeature.SetMicrophoneVolume(micDeviceId, volume))
			{
				// A failed write is only logged, and Volume keeps the new value even though the
				// device may not have changed.
				Logging.Instance.Log(LogLevel.WARNING, $"{nameof(AudioControlWindowVM)}#{nameof(SetMicrophoneVolume)} Could not set microphone volume.  micDeviceId: {{0}}, volume: {{1}}", micDeviceId, volume);
			}
		}

		/// <summary>
		/// 音声処理モードを更新
		/// </summary>
		/// <param name="micDeviceId">マイクのデバイスID</param>
		/// <param name="mode">更新後のマイクの音声モード</param>
		private void SetProcessingMode(string micDeviceId, AudioControlFeature.VoiceProcessingMode mode)
		{
			// Called from the CombineLatest subscription whenever the device ID or the selected
			// mode changes.
			Logging.Instance.Log(LogLevel.TRACE, $"{nameof(AudioControlWindowVM)}#{nameof(SetProcessingMode)} micDeviceId: {{0}}, mode: {{1}}", micDeviceId, mode);

			// 要求のマイクのデバイスIDが間違っている場合
			if (!this.IsValidMicDeviceId(micDeviceId))
			{
				// Same guard as in SetMicrophoneVolume, so a direct call with a blank ID also
				// stops here.
				Logging.Instance.Log(LogLevel.WARNING, $"{nameof(AudioControlWindowVM)}#{nameof(SetProcessingMode)} Invalid microphone device id. micDeviceId: {{0}}", micDeviceId);

				// Returning early means the mode is not applied until a valid device ID arrives.
				return;
			}

			// マイクの音声処理モードを設定できない場合
			if (!this.AudioControlFeature.SetMicrophoneVoiceProcessingMode(micDeviceId, mode))
			{
				// A failed mode change is only logged; SelectedProcessingMode still shows the
				// requested item.
				Logging.Instance.Log(LogLevel.WARNING, $"{nameof(AudioControlWindowVM)}#{nameof(SetProcessingMode)} Could not set voice processing mode.  micDeviceId: {{0}}, mode: {{1}}", micDeviceId, mode);
			}
		}

		/// <summary>
		/// マイクのデバイスIDの有効性を確認
		/// </summary>
		/// <param name="micDeviceId">マイクのデバイスID</param>
		/// <returns>常設：<c>true</c>, 初期化中／マイクのデバイスIDが未設定・マイク無し選択時／マイクのデバイスIDが見つからない場合：<c>false</c></returns>
		private bool IsValidMicDeviceId(string micDeviceId)
		{
			// Only null, empty and whitespace-only IDs are rejected. For example, null, "" and "
			// " all give false, while any other string gives true without checking that the device
			// exists.
			return !String.IsNullOrWhiteSpace(micDeviceId);
		}


		#region IDisposable Support

		/// <summary>
		/// The finalizer passes false, so it touches no managed objects, because the subscription
		/// container may already have been finalized.
		/// </summary>
		~AudioControlWindowVM()
		{
			// With false, Dispose(bool) does nothing.
			this.Dispose(false);
		}

		/// <summary>
		/// Releases every subscription registered through AddTo.
		/// </summary>
		public void Dispose()
		{
			// True selects the branch that disposes RxDisposable.
			this.Dispose(true);
		}

		// 破棄処理
		protected virtual void Dispose(bool diposing)
		{
			// マネージリソースの破棄時のみ
			if (diposing)
			{
				// 購読台リストの破棄
				this.RxDisposable.Dispose();
			}
		}

		#endregion

	}
}
