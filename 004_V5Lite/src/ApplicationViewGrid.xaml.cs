/*
 * Turns mouse movement over the participant image into pointer notices while pointing is active.
 * When the data context becomes an ApplicationViewVM, two subscriptions on its IsPointingNow value
 * attach the MouseMove handler on true and detach it on false. Each move sends the cursor position
 * and the image size to the pointing feature. The subscriptions are collected in one container
 * that Dispose releases.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Level = V5LiteCommon.VM5LoggingBase.Level;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace V5Lite
{
    public partial class ApplicationViewGrid : IDisposable
    {
        /// <summary> Object to handle subscription regarding resoruce release </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();
        private V5Lite.Models.RXLibVM5 rxLibVM5;

        public ApplicationViewGrid(V5Lite.Models.RXLibVM5 rxLibVM5)
        {
            this.rxLibVM5 = rxLibVM5;
            this.InitializeComponent();
        }

        /// <summary>
        /// The finalizer passes false, which releases nothing; subscriptions are released only
        /// through the public Dispose.
        /// </summary>
        ~ApplicationViewGrid() { this.Dispose(false); }

        public void Dispose() { this.Dispose(true); }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }

        private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(Level.InOut, "[In] Grid_DataContextChanged");
            // Any other data context, including null, is ignored and adds no subscriptions.
            if (this.DataContext as ApplicationViewVM == null)
                return;
            ApplicationViewVM avvm = this.DataContext as ApplicationViewVM;

            avvm.IsPointingNow
                .Where(x => x == true)
                .Do(x => Logging.Instance.Log(Level.InOut, "ApplicationViewGrid IsPointingNow On : {0}", x))
                .Subscribe(_ =>
                {
                    // Removing before adding keeps a single handler attached, even if true arrives
                    // repeatedly or a later data context change stacks another subscription.
                    this.ParticipantImage.MouseMove -= this.ParticipantImageMouseMove;
                    this.ParticipantImage.MouseMove += this.ParticipantImageMouseMove;
                })
                .AddTo(this.Disposable);

            avvm.IsPointingNow
                    .Where(x => x != true)
                    .Do(x => Logging.Instance.Log(Level.InOut, "ApplicationViewGrid IsPointingNow Off : {0}", x))
                    .Subscribe(_ =>
                    {
                        this.ParticipantImage.MouseMove -= this.ParticipantImageMouseMove;
                    })
                    .AddTo(this.Disposable);

            Logging.Instance.Log(Level.InOut, "[Out] Grid_DataContextChanged");
        }

        private void ParticipantImageMouseMove(object sender, MouseEventArgs e)
        {
            // The position is taken relative to ParticipantImage and is paired with the image's
            // actual size at the moment of the move.
            this.rxLibVM5.PointingFeature.NoticePointer(e.GetPosition(this.ParticipantImage), new Size(this.ParticipantImage.ActualWidth, this.ParticipantImage.ActualHeight));
        }
    }
}
