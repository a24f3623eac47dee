/*
 * Lets the debug window pretend that no camera, microphone or speaker is present. The constructor
 * keeps the current device lists from SettingsFeature, then ties each list to a flag both ways:
 * the flag follows whether the live list has any item, and setting the flag false replaces the
 * live list with an empty one while setting it true puts the kept list back. Dispose restores all
 * three kept lists and then releases the subscriptions, so it must run before the instance is
 * dropped.
 */
using Reactive.Bindings;  // リアクティブプロパティを使うのに必要
using Reactive.Bindings.Extensions;  // AddTo を使うのに必要
using System; // IDisposable を使うのに必要
using System.Collections.Generic; // List を使うのに必要
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables; // CompositeDisposable を使うのに必要
using System.Reactive.Linq; // Select を使うのに必要
using V5Lite.Models;
using static V5Lite.Models.SettingsFeature;
using Vrms5;

namespace V5Lite.DebugMode
{
    public class DevicesGridVM : IDisposable
    {

        // --------------------------------------------------
        // メンバー
        // --------------------------------------------------

        // RXLibVM5 のインスタンス
        private RXLibVM5 rxLibVM5;

        /// <summary>
        /// The list objects read once at construction; they are what a true flag and Dispose write
        /// back, so a list SettingsFeature publishes later is replaced by these.
        /// </summary>
        private List<DeviceListItem> originalCameraDeviceList;

        private List<DeviceListItem> originalMicDeviceList;

        private List<DeviceListItem> originalSpeakerDeviceList;

        // --------------------------------------------------
        // プロパティ
        // --------------------------------------------------

        // Camera をもっているかどうか
        public ReactiveProperty<bool> HasCamera { get; private set; }

        // Mic をもっているかどうか
        public ReactiveProperty<bool> HasMic { get; private set; }

        // Speaker をもっているかどうか
        public ReactiveProperty<bool> HasSpeaker { get; private set; }

        // Dispose
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        // --------------------------------------------------
        // コンストラクタ
        // --------------------------------------------------

        public DevicesGridVM(RXLibVM5 rxLibVM5)
        {

            this.rxLibVM5 = rxLibVM5;

            // Registered in Disposable, so Dispose also disposes these properties and ends the
            // subscriptions attached to them.
            this.HasCamera = new ReactiveProperty<bool>().AddTo(this.Disposable);
            this.HasMic = new ReactiveProperty<bool>().AddTo(this.Disposable);
            this.HasSpeaker = new ReactiveProperty<bool>().AddTo(this.Disposable);

            // 元のデバイスリストを保管
            this.originalCameraDeviceList = this.rxLibVM5.SettingsFeature.CameraDeviceList.Value;
            this.originalMicDeviceList = this.rxLibVM5.SettingsFeature.MicDeviceList.Value;
            this.originalSpeakerDeviceList = this.rxLibVM5.SettingsFeature.SpeakerDeviceList.Value;

            // Camera
            this.rxLibVM5.SettingsFeature.CameraDeviceList
                .Select((list) => list.Count) // カメラデバイスリストの該当件数を返す
                .Select((count) => count > 0) // カメラデバイスリストの該当件数から論理値を返す
                .Subscribe(x => this.HasCamera.Value = x)
                .AddTo(this.Disposable);
            // HasCamera raises its latest value on subscribe, so this runs at once. Toggling off
            // writes a new empty list, whose count 0 echoes back as false; HasCamera is
            // distinct-until-changed, so the echo raises nothing and the loop stops. If the kept
            // list is itself empty, toggling on writes it back and its count 0 pushes HasCamera
            // back to false.
            this.HasCamera.Subscribe(x => this.rxLibVM5.SettingsFeature.CameraDeviceList.Value = x ? this.originalCameraDeviceList : new List<DeviceListItem>());

            // Mic
            this.rxLibVM5.SettingsFeature.MicDeviceList
                .Select((list) => list.Count) // マイクデバイスリストの該当件数を返す
                .Select((count) => count > 0) // マイクデバイスリストの該当件数から論理値を返す
                .Subscribe(x => this.HasMic.Value = x)
                .AddTo(this.Disposable);
            this.HasMic.Subscribe(x => this.rxLibVM5.SettingsFeature.MicDeviceList.Value = x ? this.originalMicDeviceList : new List<DeviceListItem>());

            // Speaker
            this.rxLibVM5.SettingsFeature.SpeakerDeviceList
                .Select((list) => list.Count) // スピーカーデバイスリストの該当件数を返す
                .Select((count) => count > 0) // スピーカーデバイスリストの該当件数から論理値を返す
                .Subscribe(x => this.HasSpeaker.Value = x)
                .AddTo(this.Disposable);
            this.HasSpeaker.Subscribe(x => this.rxLibVM5.SettingsFeature.SpeakerDeviceList.Value = x ? this.originalSpeakerDeviceList : new List<DeviceListItem>());

        }

        // --------------------------------------------------
        // デストラクタ
        // --------------------------------------------------

        ~DevicesGridVM()
        {

            // Dispose メソッドのオーバーロードを呼ぶ
            this.Dispose(false);
        }

        // --------------------------------------------------
        // Dispose メソッド
        // --------------------------------------------------

        public void Dispose()
        {

            // Dispose メソッドのオーバーロードを呼ぶ
            this.Dispose(true);
        }

        /// <summary>
        /// Only the disposing path does work; the finalizer passes false, so an instance that is
        /// never disposed leaves any empty lists it set in place.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {

            if (diposing)
            {
                this.rxLibVM5.SettingsFeature.CameraDeviceList.Value = this.originalCameraDeviceList;
                this.rxLibVM5.SettingsFeature.MicDeviceList.Value = this.originalMicDeviceList;
                this.rxLibVM5.SettingsFeature.SpeakerDeviceList.Value = this.originalSpeakerDeviceList;
                this.Disposable.Dispose();
            }
        }

    }

}
