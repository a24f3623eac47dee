/*
 * Plays a notification grid's show and hide storyboards, following the NotificationIsVisible
 * stream of whatever WBNotificationVM is its DataContext. When the DataContext changes, the
 * handler drops the previous view model's subscriptions and subscribes to the new one. A true
 * value begins the show storyboard, and a false value stops it and begins the hide storyboard.
 * Dispose releases the current subscriptions. The finalizer path releases nothing.
 */
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Linq;
using System.Reactive.Disposables;
using Reactive.Bindings.Extensions;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// Interaction logic for WBNotificationGrid.xaml
    /// </summary>
    public partial class WBNotificationGrid : Grid, IDisposable
    {
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// SerialDisposable holds one subscription set at a time; assigning a new Disposable
        /// disposes the one it replaces.
        /// </summary>
        private SerialDisposable VMSubscription { get; } = new SerialDisposable();

        #region Constructor

        public WBNotificationGrid()
        {
            this.InitializeComponent();
        }

        ~WBNotificationGrid()
        {
            // With false, Dispose(bool) skips its only branch, so the Rx subscriptions are
            // released only through the public Dispose.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing == true)
            {
                // Disposing the SerialDisposable also disposes the subscription set it currently
                // holds, ending both NotificationIsVisible subscriptions.
                VMSubscription.Dispose();
                Disposable.Dispose();
            }
        }
        #endregion Contractor

        #region Event
        private void Grid_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBNotificationGrid.Grid_DataContextChanged()");
            var vm = e.NewValue as WBNotificationVM;
            // Clearing comes before the type check, so a null or non-WBNotificationVM DataContext
            // leaves no live subscriptions and the old view model can no longer trigger
            // animations.
            VMSubscription.Disposable = null;
            if (vm == null)
            {
                return;
            }

            // Each new WBNotificationVM gets its own CompositeDisposable, which replaces and
            // releases the subscriptions of the previous view model.
            var subscriptions = new CompositeDisposable();
            // The true and false values are split into two filtered subscriptions, each driving
            // one animation path.
            vm.NotificationIsVisible.Where(x => x == true).Subscribe(_ =>
            {
                Show("ShowNotificationAnimation");
            }).AddTo(subscriptions);

            vm.NotificationIsVisible.Where(x => x == false).Subscribe(_ =>
            {
                Hide("ShowNotificationAnimation", "HideNotificationAnimation");
            }).AddTo(subscriptions);
            VMSubscription.Disposable = subscriptions;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBNotificationGrid.Grid_DataContextChanged()");
        }
        #endregion Event

        #region Method
        private void Show(string showAnimation)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBNotificationGrid.Show()");
            (this.FindResource(showAnimation) as Storyboard).Begin(this);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBNotificationGrid.Show()");
        }

        private void Hide(string showAnimation, string hideAnimation)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBNotificationGrid.Hide()");
            (this.FindResource(showAnimation) as Storyboard).Stop();
            (this.FindResource(hideAnimation) as Storyboard).Begin(this);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBNotificationGrid.Hide()");
        }
        #endregion Method
    }
}
