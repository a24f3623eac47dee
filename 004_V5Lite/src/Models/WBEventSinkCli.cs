/*
 * Bridges whiteboard callbacks from the native wrapper into three observables, for sharing a
 * document, unsharing it and a pending publication. Each callback logs on the calling thread and
 * then posts OnNext to the application's dispatcher, so subscribers receive values on the UI
 * thread and the native caller does not wait for them. The subjects are exposed only through
 * AsObservable, so consumers can subscribe but cannot push values.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using libvm5wbWrapper;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using Level = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite.Models
{
    public class WBEventSinkCli : IWBEventSinkCli, IDisposable
    {
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        private Subject<DocumentEditorCli> shareDocument;
        private Subject<string> unshareDocument;
        private Subject<string> willPublishRecieved;

        public IObservable<DocumentEditorCli> ShareDocument { get; private set; }

        public IObservable<string> UnshareDocument { get; private set; }

        public IObservable<string> WillPublishRecieved { get; private set; }

        public WBEventSinkCli()
        {
            shareDocument = new Subject<DocumentEditorCli>().AddTo(Disposable);
            ShareDocument = shareDocument.AsObservable();


            unshareDocument = new Subject<string>().AddTo(Disposable);
            UnshareDocument = unshareDocument.AsObservable();

            willPublishRecieved = new Subject<string>().AddTo(Disposable);
            WillPublishRecieved = willPublishRecieved.AsObservable();
        }

        ~WBEventSinkCli()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing path releases the three subjects held in Disposable; the finalizer
        /// path does nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        public void OnStartShareDocument(DocumentEditorCli editor)
        {
            // The null-conditional keeps the log call from reading a member of a null editor; a
            // null editor is still forwarded to subscribers.
            Logging.Instance.Log(Level.Debug, "WBEventSinkCli#OnStartShareDocument {0}", editor?.DocumentID);
            // Application.Current is read when the callback fires, so a running WPF application is
            // required at that point.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => shareDocument.OnNext(editor)));
        }

        public void OnUnShareDocument(string documentID)
        {
            Logging.Instance.Log(Level.Debug, "WBEventSinkCli#OnUnShareDocument {0}", documentID);
            // documentID is captured and delivered later on the dispatcher, exactly as received.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => unshareDocument.OnNext(documentID)));
        }

        public void OnWillPublishRecieved(string documentID)
        {
            Logging.Instance.Log(Level.Debug, "WBEventSinkCli#OnWillPublishRecieved {0}", documentID);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => willPublishRecieved.OnNext(documentID)));
        }
    }
}
