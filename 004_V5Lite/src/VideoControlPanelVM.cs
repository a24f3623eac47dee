/*
 * Drives the video control panel, with two buttons: one shows or hides the video area and one
 * switches between flat and active-speaker layout. IsVideoOn follows the layout coordinator's
 * VideoAreaIsOn, and IsFlat follows the VideoModeIsFlat setting. The button enablement and both
 * tooltips are derived from these two values. The commands write back to those same sources, so
 * each click updates the properties and tooltips through the subscriptions built in the
 * constructor.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon.Properties;
using V5Lite.Layout;
using System.Reactive.Disposables;
using V5LiteCommon;
using V5Lite.Models;

namespace V5Lite
{
    public class VideoControlPanelVM : BindableBase, IDisposable
    {
        #region Properties

        private RXLibVM5 rxLibVM5;

        private PersistenceManager persistenceManager;

        private Coordinator layoutCoordinator;

        public ReadOnlyReactiveProperty<bool> IsVideoOn { get; private set; }
        public ReadOnlyReactiveProperty<bool> ChangeLayoutButtonIsEnabled { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsFlat { get; private set; }

        public ReadOnlyReactiveProperty<string> ChangeLayoutButtonToolTipText { get; private set; }
        public ReadOnlyReactiveProperty<string> VideoButtonToolTipText { get; private set; }

        #endregion

        #region IDisposable の実装
        
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public VideoControlPanelVM(RXLibVM5 rxLibVM5, V5Lite.Layout.Coordinator layoutCoordinator, PersistenceManager persistenceManager)
        {
            this.rxLibVM5 = rxLibVM5;
            this.layoutCoordinator = layoutCoordinator;
            this.persistenceManager = persistenceManager;

            IsVideoOn = layoutCoordinator.VideoAreaIsOn
                .Do(v => Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "VideoControlPanelVM IsVideoOn : {0}", v))
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);
            // The layout button is enabled exactly while the video area is shown.
            ChangeLayoutButtonIsEnabled = IsVideoOn
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);
            IsFlat = rxLibVM5.SettingsFeature.VideoModeIsFlat
                .Do(flat => Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "VideoControlPanelVM IsFlat : {0}", flat))
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);

            ToggleVideoCommand = new DelegateCommand(ToggleVideo);
            ChangeLayoutCommand = new DelegateCommand(ChangeLayout);

            // Picks one of three texts. When the button is disabled it shows the unavailable text.
            // When it is enabled, it offers the other layout: the active-speaker text while flat,
            // and the flat text otherwise. CombineLatest emits only after both inputs have
            // produced a value.
            ChangeLayoutButtonToolTipText = Observable.CombineLatest(
                ChangeLayoutButtonIsEnabled,
                IsFlat,
                (isEnabled, isFlat) => isEnabled ?
                    (isFlat ? Resources.CHANGE_TO_ACTIVE_SPEAKER_LAYOUT_TOOL_TIP_TEXT : Resources.CHANGE_TO_FLAT_LAYOUT_TOOL_TIP_TEXT) :
                    Resources.UNAVAILABLE_TOOL_TIP_TEXT)
                    .Do(text => Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "VideoControlPanelVM#ChangeLayoutButtonToolTipText : {0}", text))
                    .ToReadOnlyReactiveProperty()
                    .AddTo(Disposable);

            // The video button tooltip offers the opposite of the current state: hide while video
            // is on, show while it is off.
            VideoButtonToolTipText = IsVideoOn
                .Select(isOn => isOn ? Resources.HIDE_IMAGE_TOOL_TIP_TEXT : Resources.SHOW_IMAGE_TOOL_TIP_TEXT)
                .Do(text => Logging.Instance.Log(VM5LoggingBase.Level.L_DEBUG, "VideoControlPanelVM#VideoButtonToolTipText : {0}", text))
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);
        }

        ~VideoControlPanelVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only an explicit Dispose releases the derived properties, and the finalizer's
        /// Dispose(false) releases nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing == true)
            {
                this.Disposable.Dispose();
            }
        }

        #endregion

        public ICommand ToggleVideoCommand { get; private set; }

        public ICommand ChangeLayoutCommand { get; private set; }

        /// <summary>
        /// Records the event type through AmplitudeManager, then asks the coordinator for the
        /// opposite of its current visibility. IsVideoOn and the tooltips then update from
        /// VideoAreaIsOn.
        /// </summary>
        private void ToggleVideo(object obj)
        {
            rxLibVM5.AmplitudeManager.SetEventType("Setting - Use Video");
            layoutCoordinator.SetVideoVisibility(!layoutCoordinator.VideoAreaIsOn.Value);
        }

        /// <summary>
        /// Flips the shared VideoModeIsFlat setting, which feeds IsFlat and so changes the layout
        /// tooltip.
        /// </summary>
        private void ChangeLayout(object obj)
        {
            rxLibVM5.AmplitudeManager.SetEventType("Setting - Change Video Mode");
            rxLibVM5.SettingsFeature.VideoModeIsFlat.Value = !rxLibVM5.SettingsFeature.VideoModeIsFlat.Value;
        }
    }
}
