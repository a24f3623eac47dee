/*
 * Exposes, on the UI dispatcher, whether a remote overlay cursor should be shown and where it is,
 * based on conference events gated by a receive-permission stream. Both properties use
 * CombineLatest, so neither emits until the permission stream and at least one conference event
 * have produced a value. After that, a change on either side recomputes the result.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using Level = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite.Models.OverlayCursorFeature
{
    public class ReceiveOverlayCursorFeature : IDisposable
    {
        private RXLibVM5 rxLibVM5;

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public Reactive.Bindings.ReadOnlyReactiveProperty<bool> IsVisible { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<System.Windows.Point> Position { get; private set; }

        public ReceiveOverlayCursorFeature(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(Level.Debug, "[In] ReceiveOverlayCursorFeature");

            this.rxLibVM5 = rxLibVM5;

            // Show is the only event that turns visibility on; starting or stopping a share and
            // hiding the cursor all turn it off, and the permission flag must also be true.
            this.IsVisible = this.rxLibVM5.PermissionFeature.IsSharingOverlayCursorReceiveAvailable.CombineLatest(
                Observable.Merge(
                    this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.StartSharing.Select(_ => false),
                    this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.StopSharing.Select(_ => false),
                    this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.ShowOverlayCursor.Select(_ => true),
                    this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.HideOverlayCursor.Select(_ => false)),
                (a, b) => { return a && b; }).ObserveOnUIDispatcher().ToReadOnlyReactiveProperty().AddTo(Disposable);

            // When permission is false the point is forced to (0,0). Sharing and hide events do
            // not reset it, so after a hide the last shown or moved point is still held.
            this.Position = this.rxLibVM5.PermissionFeature.IsSharingOverlayCursorReceiveAvailable.CombineLatest(
                Observable.Merge(
                    this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.ShowOverlayCursor.Select(
                        p => { return new System.Windows.Point(p.x, p.y); }),
                    this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.MoveOverlayCursor.Select(
                        p => { return new System.Windows.Point(p.x, p.y); })),
                (a, b) => { return a ? b : new System.Windows.Point(0.0, 0.0); }).ObserveOnUIDispatcher().ToReadOnlyReactiveProperty().AddTo(Disposable);

            Logging.Instance.Log(Level.Debug, "[Out] ReceiveOverlayCursorFeature");
        }

        ~ReceiveOverlayCursorFeature()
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
