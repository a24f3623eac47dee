/*
 * Exposes the personal-settings drawer as reactive properties and commands bound two-way to the
 * SettingsFeature properties of an RXLibVM5. Toggling a control writes straight through to that
 * shared settings state, and changes made elsewhere flow back to the control. The constructor does
 * all the wiring: commands that request registry writes for the self-view toggles, synchronized
 * toggle properties, an index mapping for the video layout list, and a command that closes the
 * menu and opens a connection status window. Conference statistics notices are marshalled to the
 * UI dispatcher and forwarded to that window's view model while it exists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;

namespace V5Lite
{
    public class PersonalSettingGridVM : IDisposable
    {
        private Models.RXLibVM5 rxLibVM5;
        private PersistenceManager persistenceManager;
        private System.Action closeMenu;
        private ConnectionStatusWindow connectionStatusWindow;

        /// <summary>
        /// Collects the commands and properties registered with AddTo so that Dispose(true) can
        /// release them together.
        /// </summary>
        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        public ReactiveCommand ConnectionStatisticCommand { get; private set; }
        public ReactiveProperty<bool> IsShowNotification { get; private set; }

        public ReactiveProperty<bool> IsShowParticipantNameToggleChecked { get; private set; }

        public ReactiveProperty<bool> IsShowSelfViewToggleChecked { get; private set; }
        public ReactiveCommand SelfViewToggleCommand { get; private set; }
        public ReactiveCommand AlwaysSelfViewToggleCommand { get; private set; }
        public ReactiveProperty<bool> IsAlwaysShowSelfViewToggleChecked { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsAlwaysShowSelfViewToggleEnabled { get; private set; }

        /// <summary>
        /// Filled by the constructor with two entries whose positions matter: index 0 is
        /// UniformToFill and index 1 is Uniform, which matches the index mapping on
        /// VideoImageLayoutListSelectedIndex.
        /// </summary>
        private List<VideoImageLayout> videoImageLayoutList = new List<VideoImageLayout>();

        public enum ImageStretchType
        {
            UniformToFill,
            Uniform,
        }

        public ReactiveProperty<int> VideoImageLayoutListSelectedIndex { get; private set; }

        /// <summary>
        /// Pairs a display label taken from resources with the stretch mode it selects; both values
        /// are fixed after construction.
        /// </summary>
        public class VideoImageLayout
        {
            public string SettingName { get; private set; }
            public ImageStretchType Type { get; private set; }

            public VideoImageLayout(string name, ImageStretchType type)
            {
                this.SettingName = name;
                this.Type = type;
            }
        }

        public List<VideoImageLayout> VideoImageLayoutList
        {
            get
            {
                return videoImageLayoutList;
            }
        }

        public PersonalSettingGridVM(Models.RXLibVM5 rxLibVM5, PersistenceManager persistenceManager, System.Action closeMenu)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] PersonalSettingGridVM()");
            this.rxLibVM5 = rxLibVM5;
            this.persistenceManager = persistenceManager;
            this.closeMenu = closeMenu;

            // Each execution only sets the matching WantWriteRegistry flag to true; the checked
            // state itself comes through the synchronized properties below.
            SelfViewToggleCommand = new ReactiveCommand().AddTo(Disposable);
            SelfViewToggleCommand.Subscribe( (obj) => {
                this.rxLibVM5.SettingsFeature.ShowSelfViewWantWriteRegistry.Value = true;
            });
            AlwaysSelfViewToggleCommand = new ReactiveCommand().AddTo(Disposable);
            AlwaysSelfViewToggleCommand.Subscribe((obj) => {
                this.rxLibVM5.SettingsFeature.AlwaysShowSelfViewWantWriteRegistry.Value = true;
            });

            // VConferenceStatistic
            this.rxLibVM5.ConferenceFeature.ConferenceStatisticsNotice
                .ObserveOnUIDispatcher()
                .Subscribe(OnConferenceStatisticsNotice);


            // ToReactivePropertyAsSynchronized keeps this property and the source's Value in step
            // both ways: a UI toggle writes the setting, and a change to the setting elsewhere
            // updates the toggle.
            IsShowNotification = this.rxLibVM5.SettingsFeature.IsShowNotification
                .ToReactivePropertyAsSynchronized(x => x.Value)
                .AddTo(Disposable);

            IsShowParticipantNameToggleChecked = this.rxLibVM5.SettingsFeature.IsShowParticipantName
                .ToReactivePropertyAsSynchronized(x => x.Value)
                .AddTo(Disposable);

            IsShowSelfViewToggleChecked = this.rxLibVM5.SettingsFeature.IsSetShowSelfView
                .ToReactivePropertyAsSynchronized(x => x.Value)
                .AddTo(Disposable);

            IsAlwaysShowSelfViewToggleChecked =　this.rxLibVM5.SettingsFeature.IsSetAlwaysShowSelfView
                .ToReactivePropertyAsSynchronized(x => x.Value)
                .AddTo(Disposable);

            // The always-show toggle is enabled only while the show-self-view toggle is checked;
            // as a read-only projection, it cannot be written from the UI.
            IsAlwaysShowSelfViewToggleEnabled = IsShowSelfViewToggleChecked
                .ToReadOnlyReactiveProperty();

            // Traces value changes of these two settings on the UI dispatcher.
            IsShowNotification.ObserveOnUIDispatcher().Subscribe(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "  IsShowNotification : {0}", x));
            IsShowParticipantNameToggleChecked.ObserveOnUIDispatcher().Subscribe(x => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "  IsShowParticipantNameToggleChecked : {0}", x));

            // Converts between the boolean setting and a list index: true becomes 1 and false
            // becomes 0, while writing back index 1 gives true and any other index, including -1,
            // gives false. For example, choosing the second entry (index 1, Uniform) sets
            // IsParticipantViewUniform to true.
            VideoImageLayoutListSelectedIndex = this.rxLibVM5.SettingsFeature.IsParticipantViewUniform
                .ToReactivePropertyAsSynchronized(
                        x => x.Value,
                        flag => flag == true ? 1 : 0,
                        index => index == 1 ? true : false
                        );

            VideoImageLayoutList.Add(new VideoImageLayout(
                V5LiteCommon.Properties.Resources.LABEL_PERSONAL_SETTINGS_SET_DISP_SIZE_MAXIMIZE,
                ImageStretchType.UniformToFill));
            VideoImageLayoutList.Add(new VideoImageLayout(
                V5LiteCommon.Properties.Resources.LABEL_PERSONAL_SETTINGS_SET_DISP_SIZE_FULL_VIDEOE,
                ImageStretchType.Uniform));

            // Records the analytics event type, then closes the drawer through the closeMenu
            // callback before the window is opened.
            ConnectionStatisticCommand = new ReactiveCommand();
            ConnectionStatisticCommand.ObserveOnUIDispatcher().Subscribe(_ =>
            {
                rxLibVM5.AmplitudeManager.SetEventType("Setting - Network Info [Drawer]");
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "  ConnectionStatisticCommand");
                this.closeMenu();
                ShowConnectionInfoWindow();
            });

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] PersonalSettingGridVM()");
        }
        /// <summary>
        /// The finalizer passes false, so it releases nothing; subscriptions are disposed only
        /// through an explicit Dispose() call.
        /// </summary>
        ~PersonalSettingGridVM()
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

        /// <summary>
        /// Any window already open is closed and dropped first, so at most one connection status
        /// window is tracked at a time; the new one gets a fresh ConnectionStatusWindowVM over the
        /// library's V5Library.
        /// </summary>
        private void ShowConnectionInfoWindow()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] ShowConnectionInfoWindow()");
            if (this.connectionStatusWindow != null)
            {
                this.connectionStatusWindow.Close();
                this.connectionStatusWindow = null;
            }
            this.connectionStatusWindow = new ConnectionStatusWindow();
            this.connectionStatusWindow.DataContext = new ConnectionStatusWindowVM(this.rxLibVM5.V5Library);
            connectionStatusWindow.Visibility = Visibility.Visible;
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] ShowConnectionInfoWindow()");
        }
        /// <summary>
        /// Runs on the UI dispatcher. A notice is passed to UpdateStatus only while a window exists
        /// whose DataContext is a ConnectionStatusWindowVM; otherwise it is dropped.
        /// </summary>
        private void OnConferenceStatisticsNotice(global::V5ConferenceStatisticsInfoCli info)
        {
            if (this.connectionStatusWindow?.DataContext is ConnectionStatusWindowVM connectionStatusWindowVM)
            {
                connectionStatusWindowVM.UpdateStatus(info);
            }
        }
    }
}
