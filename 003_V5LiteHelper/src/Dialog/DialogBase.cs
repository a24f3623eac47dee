/*
 * A disposable base for dialog objects: derived classes add subscriptions to the shared
 * CompositeDisposable, and an explicit Dispose releases them all at once.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Reactive.Bindings;

namespace V5LiteHelper.Dialog
{
    public class DialogBase : IDisposable
    {
        public ReactiveProperty<bool> IsShow { get; private set; }

        protected CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public DialogBase()
        {
        }

        /// <summary>
        /// The finalizer passes false, so the managed subscriptions are released only through an
        /// explicit Dispose call.
        /// </summary>
        ~DialogBase()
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
