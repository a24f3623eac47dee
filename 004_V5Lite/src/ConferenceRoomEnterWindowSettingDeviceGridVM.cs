/*
 * Exposes the device-settings view's self-view, audio-processing and device-list state as bindable
 * properties. Each one is kept in two-way sync with the matching property of the SettingsFeature
 * on the RXLibVM5 passed to the constructor. The two commands only raise flags on that same
 * SettingsFeature. The synchronized properties and both commands go into one CompositeDisposable,
 * so calling Dispose ends the synchronization.
 */
using System;
using System.Collections.Generic;

using System.Reactive.Disposables;
using System.Reactive.Subjects;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite
{
    // ビュー名 SettingDevice
    public class ConferenceRoomEnterWindowSettingDeviceGridVM : IDisposable
    {
        /// <summary>
        /// This is the model whose SettingsFeature is both the source and the target of every
        /// binding below. The constructor stores it and never replaces it.
        /// </summary>
        private V5Lite.Models.RXLibVM5 rxLibVM5;

        public ReactiveCommand SelfViewToggleCommand { get; private set; }
        public ReactiveCommand AlwaysSelfViewToggleCommand { get; private set; }

        public ReactiveProperty<bool> IsDisplaySelfViewToggleButtonChecked { get; private set; }
        public ReactiveProperty<bool> IsAlwaysShowSelfViewToggleChecked { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsAlwaysShowSelfViewToggleEnabled { get; private set; }
        public ReactiveProperty<bool> IsFlipSelfViewToggleButtonChecked { get; private set; }
        public ReactiveProperty<bool> IsAGCToggleButtonChecked { get; private set; }
        public ReactiveProperty<bool> IsAECToggleButtonChecked { get; private set; }
        public ReactiveProperty<List<Models.SettingsFeature.DeviceListItem>> CameraDeviceList { get; private set; }
        public ReactiveProperty<List<Models.SettingsFeature.DeviceListItem>> MicDeviceList { get; private set; }
        public ReactiveProperty<List<Models.SettingsFeature.DeviceListItem>> SpeakerDeviceList { get; private set; }
        public ReactiveProperty<Models.SettingsFeature.DeviceListItem> CameraDeviceSelectedItem { get; private set; }
        public ReactiveProperty<Models.SettingsFeature.DeviceListItem> MicDeviceSelectedItem { get; private set; }
        public ReactiveProperty<Models.SettingsFeature.DeviceListItem> SpeakerDeviceSelectedItem { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ConferenceRoomEnterWindowSettingDeviceGridVM(Models.RXLibVM5 rxLibVM5)
        {
            this.rxLibVM5 = rxLibVM5;

            SelfViewToggleCommand = new ReactiveCommand().AddTo(Disposable);
            // Each execution sets the flag to true. The command never resets it and does not read
            // the toggle's checked state.
            SelfViewToggleCommand.Subscribe(_ =>
            {
                this.rxLibVM5.SettingsFeature.ShowSelfViewWantWriteRegistry.Value = true;
            });

            AlwaysSelfViewToggleCommand = new ReactiveCommand().AddTo(Disposable);
            AlwaysSelfViewToggleCommand.Subscribe(_ =>
            {
                this.rxLibVM5.SettingsFeature.AlwaysShowSelfViewWantWriteRegistry.Value = true;
            });

            // ToReactivePropertyAsSynchronized links the new property and the source's Value in
            // both directions. A toggle changed in the view writes back into SettingsFeature, and
            // a change made in SettingsFeature updates the view. The lines below repeat this
            // pattern.
            IsDisplaySelfViewToggleButtonChecked = rxLibVM5.SettingsFeature.IsSetShowSelfView.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            IsAlwaysShowSelfViewToggleChecked = rxLibVM5.SettingsFeature.IsSetAlwaysShowSelfView.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            // This follows the display toggle one way, so the always-show toggle is enabled only
            // while self view is set to be shown. For example, unchecking display makes this
            // false, while IsAlwaysShowSelfViewToggleChecked keeps its value.
            IsAlwaysShowSelfViewToggleEnabled = IsDisplaySelfViewToggleButtonChecked.ToReadOnlyReactiveProperty();
            IsFlipSelfViewToggleButtonChecked = rxLibVM5.SettingsFeature.IsFlipSelfView.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            IsAGCToggleButtonChecked = rxLibVM5.SettingsFeature.IsAGC.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            IsAECToggleButtonChecked = rxLibVM5.SettingsFeature.IsAEC.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            // Each list and its selected item are synchronized as separate properties and are not
            // checked against each other here, so a new list and its selection arrive as two
            // independent updates.
            CameraDeviceList = rxLibVM5.SettingsFeature.CameraDeviceList.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            CameraDeviceSelectedItem = rxLibVM5.SettingsFeature.CameraDeviceSelectedItem.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            MicDeviceList = rxLibVM5.SettingsFeature.MicDeviceList.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            MicDeviceSelectedItem = rxLibVM5.SettingsFeature.MicDeviceSelectedItem.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            SpeakerDeviceList = rxLibVM5.SettingsFeature.SpeakerDeviceList.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
            SpeakerDeviceSelectedItem = rxLibVM5.SettingsFeature.SpeakerDeviceSelectedItem.ToReactivePropertyAsSynchronized(x => x.Value).AddTo(Disposable);
        }
        /// <summary>
        /// The finalizer passes false, so nothing managed is touched on the finalizer thread. The
        /// bindings are released only when Dispose() passes true.
        /// </summary>
        ~ConferenceRoomEnterWindowSettingDeviceGridVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }
    }
}
