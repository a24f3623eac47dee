/*
 * Collects chat messages from callbacks into a buffer and also pushes each one to an observable
 * stream. Callbacks queue additions onto the UI dispatcher, where the setters append under a lock
 * and raise a change notification for ChatMessages. Reading ChatMessages swaps the buffer for a
 * fresh list, so each buffered message is handed out once. The stream is fed directly on the
 * callback's thread, separately from the buffer. Dispose releases the subject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using libv5liteWrapper;
using Reactive.Bindings.Extensions;
using V5LiteCommon;

namespace V5Lite.Models
{
    public class V5ChatEventSinkCli : BindableBase, IV5ChatEventSinkCli, IChatRXSource, IDisposable
    {
        // for IChatRXSource
        private Subject<V5ChatMessageCli> chatMessageAdded;
        public IObservable<V5ChatMessageCli> ChatMessageAdded { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();
        private List<V5ChatMessageCli> chatMessagesFromServer;
        private List<V5ChatMessageCli> chatMessagesForPassing;
        /// <summary>
        /// Serialises appends, clears and the swap on chatMessagesFromServer.
        /// </summary>
        private object thisLock = new object();

        public List<V5ChatMessageCli> ChatMessages
        {
            get
            {
                // Hands over the whole list instead of copying it: later appends go to the new
                // empty list, so a second read with no new messages in between returns an empty
                // list.
                lock (thisLock)
                {
                    chatMessagesForPassing = chatMessagesFromServer;
                    chatMessagesFromServer = new List<V5ChatMessageCli>();
                }
                return chatMessagesForPassing;
            }
        }
        public V5ChatMessageCli[] AddChatMessages
        {
            set
            {
                lock (thisLock)
                {
                    // Every element of the array is appended in order, so a null array throws here
                    // inside the lock.
                    int count = value.Count();
                    for (int i = 0; i < count; i++)
                    {
                        chatMessagesFromServer.Add(value[i]);
                    }
                }
                RaisePropertyChanged("ChatMessages");
            }
        }
        public V5ChatMessageCli AddChatMessage
        {
            set
            {
                lock (thisLock)
                {
                    chatMessagesFromServer.Add(value);
                }
                RaisePropertyChanged("ChatMessages");
            }
        }
        public void ClearChatMessages()
        {
            lock (thisLock)
            {
                chatMessagesFromServer.Clear();
            }
        }
        public V5ChatEventSinkCli()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] V5ChatEventSinkCli()");

            chatMessageAdded = new Subject<V5ChatMessageCli>().AddTo(Disposable); // for IChatRXSource
            ChatMessageAdded = chatMessageAdded.AsObservable(); // for IChatRXSource

            chatMessagesFromServer = new List<V5ChatMessageCli>();

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] V5ChatEventSinkCli()");
        }
        /// <summary>
        /// The finalizer passes false, so the subject is only disposed through an explicit Dispose
        /// call.
        /// </summary>
        ~V5ChatEventSinkCli()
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

        public void OnChatLogUpdated(V5ChatMessageCli[] messages, uint length)
        {
            // The append is only queued, so it can run after the OnNext calls below. Stream
            // subscribers may therefore see messages before ChatMessages contains them.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                AddChatMessages = messages;
            }));

            // The loop count comes from the array itself.
            int cnt = messages.Count();
            for (int i = 0; i < cnt; i++)
            {
                chatMessageAdded.OnNext(messages[i]); // for IChatRXSource
            }
        }

        public void OnChatMessageAdded(V5ChatMessageCli message)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                AddChatMessage = message;
            }));

            // Runs on the calling thread immediately, not through the dispatcher.
            chatMessageAdded.OnNext(message); // for IChatRXSource
        }

        public void OnErrorNotification()
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() => { }));
        }
    }
}
