using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon.Logging;
using V5LiteCommon.Properties;
using V5LiteHelper.Models;

namespace V5LiteHelper.FirstGuidance
{
    /// <summary>
    /// The ViewModel of the <see cref="FirstGuidanceWindow"/>.
    /// </summary>
    public class FirstGuidanceWindowVM : IDisposable
    {
        /// <summary>
        /// Represents if FAQ and Quick Manual Panel is shown.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsFAQAndQuickManualPanelVisible { get; private set; }

        /// <summary>
        /// Represents the IconSource Path that is enabled to change debug log mode.
        /// </summary>
        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Represents the WindowTitle that is enabled to change debug log mode.
        /// </summary>
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Reperesents the reactive command to open FAQ.
        /// </summary>
        public ReactiveCommand OpenFAQCommand { get; private set; }

        /// <summary>
        /// Reperesents the reactive command to open Quick Manual.
        /// </summary>
        public ReactiveCommand OpenQuickManualCommand { get; private set; }

        /// <summary>
        /// Set once in the constructor and never null afterwards, so the command handlers can call
        /// it without a check.
        /// </summary>
        private IGuidanceFeature GuidanceFeature { get; set; }
        /// <summary>
        /// Owns the panel-visibility property and both commands; disposing it ends their
        /// subscriptions.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guidanceFeature">The <see cref="IGuidanceFeature"/>.</param>
        /// <exception cref="ArgumentNullException">When the parameter is null.</exception>
        public FirstGuidanceWindowVM(IGuidanceFeature guidanceFeature)
        {
            // Rejects null here because every command handler and the visibility value dereference
            // this feature.
            if (guidanceFeature == null)
            {
                throw new ArgumentNullException("guidanceFeature is null.");
            }

            GuidanceFeature = guidanceFeature;

            // Reads IsFAQAndQuickManualEnabled once; a later change in the feature is not
            // reflected until a new VM is built.
            IsFAQAndQuickManualPanelVisible = new ReactiveProperty<bool>(GuidanceFeature.IsFAQAndQuickManualEnabled)
                                              .ToReadOnlyReactiveProperty()
                                              .AddTo(Disposable);

            // Both commands can execute only while the panel is visible, so the FAQ button is
            // disabled when the feature is off.
            OpenFAQCommand = IsFAQAndQuickManualPanelVisible.ToReactiveCommand().AddTo(Disposable);
            OpenFAQCommand.Subscribe(_ =>
            {
                GuidanceFeature.OpenFAQ();
            });

            // Uses the same source as OpenFAQCommand, so both commands are always enabled or
            // disabled together.
            OpenQuickManualCommand = IsFAQAndQuickManualPanelVisible.ToReactiveCommand().AddTo(Disposable);
            OpenQuickManualCommand.Subscribe(_ =>
            {
                GuidanceFeature.OpenQuickManual();
            });

            // The log level is read once at construction, so switching debug mode later leaves the
            // icon and title unchanged.
            var logSettingManager = new V5Lite.LogSettingManager();
            if (logSettingManager.GetLogLevel() == LogLevel.DEBUG)
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                // In debug mode the title gets the DEBUG_LOG_MODE prefix and a space in front of
                // the normal help title.
                WindowTitle.Value = Resources.DEBUG_LOG_MODE + " " + WindowTitleAdjuster.CreateWindowTitle(Resources.LABEL_WINDOW_HELP);
            }
            else
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = WindowTitleAdjuster.CreateWindowTitle(Resources.LABEL_WINDOW_HELP);
            }
        }

        /// <summary>
        /// Desutructor.
        /// </summary>
        ~FirstGuidanceWindowVM()
        {
            // Called from the finalizer with false, so the managed subscriptions are not touched
            // on the finalizer thread.
            Dispose(false);
        }

        /// <summary>
        /// Dispose the resource.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose the resource.
        /// </summary>
        /// <param name="diposing">Indicates if the method is called explicitly.</param>
        protected virtual void Dispose(bool diposing)
        {
            // Only an explicit Dispose releases the composite; the finalizer path does nothing.
            if (diposing)
            {
                Disposable.Dispose();
            }
        }
    }
}
