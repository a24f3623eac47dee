/*
 * A view model that holds only the Closed command, which the window executes when it closes.
 * Disposing it disposes the command together with its subscriptions.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;


namespace V5LiteHelper.RejoinConference
{
    public class RejoiningConferenceWindowVM : IDisposable
    {
        public ReactiveCommand<Unit> Closed { get; private set; }

        private CompositeDisposable disposable = new CompositeDisposable();

        public RejoiningConferenceWindowVM()
        {
            // Added to the composite, so Dispose(true) also disposes the command.
            this.Closed = new ReactiveCommand<Unit>().AddTo(this.disposable);
        }
        ~RejoiningConferenceWindowVM()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.disposable.Dispose();
            }
        }
    }
}
