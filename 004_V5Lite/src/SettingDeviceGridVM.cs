/*
 * Keeps the device settings screen in step with the shared SettingsFeature model. Most properties
 * are two-way synchronized ReactiveProperties over SettingsFeature values: self view, flip, AGC,
 * AEC, and the camera, mic and speaker lists with their selected items. The two self-view commands
 * only set request flags on SettingsFeature, and the system sound command logs an event and opens
 * a Control Panel applet. The synchronized properties and the two self-view commands are collected
 * in one CompositeDisposable, which Dispose(true) releases.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Collections.Generic;
using V5Lite.Models;
using static V5Lite.Models.SettingsFeature;
using System.Diagnostics;
using System.Reactive.Linq;
using System;
using V5LiteCommon;
using System.Reactive.Disposables;

namespace V5Lite
{
    public class SettingDeviceGridVM : IDisposable
    {
        /// <summary>
        /// Shared model holder; the constructor lambdas use the parameter of the same name, so they
        /// reach the same SettingsFeature and AmplitudeManager.
        /// </summary>
        private RXLibVM5 rxLibVM5;

        // セルフビューボタンのクリックコマンド
        public ReactiveCommand SelfViewToggleCommand { get; private set; }
        // セルフビュー固定表示ボタンのクリックコマンド
        public ReactiveCommand AlwaysSelfViewToggleCommand { get; private set; }


        /// <summary>
        /// [設定]-[セルフビュー]
        /// </summary>
        public ReactiveProperty<bool> IsDisplaySelfViewToggleButtonChecked { get; private set; }
        /// <summary>
        /// [設定]-[セルフビュー固定表示]
        /// </summary>
        public ReactiveProperty<bool> IsAlwaysShowSelfViewToggleChecked { get; private set; }
        /// <summary>
        /// [設定]-[セルフビュー固定表示]のEnable(セルフビューがOFFの時はFalse)
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsAlwaysShowSelfViewToggleEnabled { get; private set; }
        public ReactiveProperty<bool> IsFlipSelfViewToggleButtonChecked { get; private set; }
        public ReactiveProperty<bool> IsAGCToggleButtonChecked { get; private set; }
        public ReactiveProperty<bool> IsAECToggleButtonChecked { get; private set; }
        public ReactiveProperty<List<DeviceListItem>> CameraDeviceList { get; private set; }

        public ReactiveProperty<DeviceListItem> CameraDeviceSelectedItem { get; private set; }

        public ReactiveProperty<List<DeviceListItem>> MicDeviceList { get; private set; }

        public ReactiveProperty<DeviceListItem> MicDeviceSelectedItem { get; private set; }

        public ReactiveProperty<List<DeviceListItem>> SpeakerDeviceList { get; private set; }

        public ReactiveProperty<DeviceListItem> SpeakerDeviceSelectedItem { get; private set; }

        public ReactiveCommand SystemSoundSettingButtonCommand { get; private set; }

        /// <summary>
        /// Collects everything registered with AddTo; disposing it cuts the two-way links to
        /// SettingsFeature, after which UI changes no longer reach the model.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public SettingDeviceGridVM(RXLibVM5 rxLibVM5)
        {
            this.rxLibVM5 = rxLibVM5;

            SelfViewToggleCommand = new ReactiveCommand().AddTo(Disposable);
            // A click does not change the self-view setting itself, because the checked state
            // travels through IsDisplaySelfViewToggleButtonChecked. It only sets the request flag
            // to true, and nothing here sets it back to false.
            SelfViewToggleCommand.Subscribe(_ =>
            {
                rxLibVM5.SettingsFeature.ShowSelfViewWantWriteRegistry.Value = true;
            });

            AlwaysSelfViewToggleCommand = new ReactiveCommand().AddTo(Disposable);
            AlwaysSelfViewToggleCommand.Subscribe(_ =>
            {
                rxLibVM5.SettingsFeature.AlwaysShowSelfViewWantWriteRegistry.Value = true;
            });

            // ToReactivePropertyAsSynchronized on Value makes a two-way link: a toggle in the UI
            // writes IsSetShowSelfView.Value, and a change made in the model updates the toggle.
            IsDisplaySelfViewToggleButtonChecked = rxLibVM5.SettingsFeature.IsSetShowSelfView.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            IsAlwaysShowSelfViewToggleChecked = rxLibVM5.SettingsFeature.IsSetAlwaysShowSelfView.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            // Follows the checked state of the self-view toggle, not the model directly, so the
            // always-show toggle is also disabled when IsSetShowSelfView is changed in the model.
            IsAlwaysShowSelfViewToggleEnabled = IsDisplaySelfViewToggleButtonChecked.ToReadOnlyReactiveProperty();

            IsFlipSelfViewToggleButtonChecked = rxLibVM5.SettingsFeature.IsFlipSelfView.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            IsAGCToggleButtonChecked = rxLibVM5.SettingsFeature.IsAGC.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            IsAECToggleButtonChecked = rxLibVM5.SettingsFeature.IsAEC.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);

            SystemSoundSettingButtonCommand = new ReactiveCommand();
            SystemSoundSettingButtonCommand.Subscribe(_ =>
            {
                // The event type is recorded before the applet is launched, so the event is logged
                // even if Process.Start throws.
                rxLibVM5.AmplitudeManager.SetEventType("Setting - System Sound Setting");
                // mmsys.cpl is the Windows Sound Control Panel applet, loaded from the system
                // directory.
                Process.Start(Environment.SystemDirectory + @"\\mmsys.cpl");
            });

            //////////////////////////////////////////////////////////////////
            // マイク・カメラ・スピーカーのコンボボックス反映
            CameraDeviceList = rxLibVM5.SettingsFeature.CameraDeviceList.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            // The selected item is synchronized separately from the list, so the model decides
            // which entry is selected when the list is replaced.
            CameraDeviceSelectedItem = rxLibVM5.SettingsFeature.CameraDeviceSelectedItem.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);

            MicDeviceList = rxLibVM5.SettingsFeature.MicDeviceList.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            MicDeviceSelectedItem = rxLibVM5.SettingsFeature.MicDeviceSelectedItem.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);

            SpeakerDeviceList = rxLibVM5.SettingsFeature.SpeakerDeviceList.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            SpeakerDeviceSelectedItem = rxLibVM5.SettingsFeature.SpeakerDeviceSelectedItem.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
        }

        #region IDisposable Support
        // デストラクタ
        ~SettingDeviceGridVM()
        {
            // ファイナライザから呼ばれる場合はマネージリソースを解放しないので、falseを渡す
            Dispose(false);
        }

        /// <summary>
        /// Dispose()
        /// </summary>
        public void Dispose()
        {
            // マネージリソースも解放するので、trueを渡す
            Dispose(true);
        }

        /// <summary>
        /// 実際に開放処理を行う場所
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            // Only the Dispose() path passes true. The finalizer passes false and touches no
            // managed objects, since they may already have been finalized. CompositeDisposable
            // ignores repeated Dispose calls, so calling Dispose twice is harmless.
            if (diposing)
            {
                //このインスタンスが所有するマネージリソースの解放処理
                Disposable.Dispose();
            }
        }
        #endregion
    }
}
