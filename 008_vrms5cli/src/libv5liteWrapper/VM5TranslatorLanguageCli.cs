/*
 * Holds a language's codes and writing direction, and defines thirteen small notifier classes that
 * report whether a request succeeded or failed through two events, OnAck and OnNack. Subscribers
 * attach handlers to an instance, and code in the same assembly then calls ack() or nack() on it
 * to deliver the outcome. Subclasses can fire the same events through the protected raise_
 * methods. The three record classes pass a vrms5cli.V5ErrorReason_tag to failure handlers, while
 * the other ten pass nothing. Instances share no state, and each call fires the event again.
 */
using System.Runtime.InteropServices;


namespace libv5liteWrapper {
    //言語コード
    public class VM5TranslatorLanguageCli {
        /// <summary>
        /// FTPなどのアドレスに使われる言語コードを文字列で返す
        /// </summary>
        public string vCode;
        /// <summary>
        /// 機械向けの言語コードを文字列で返す
        /// </summary>
        public string mCode;
        /// <summary>
        /// 右から左に書く言語であればtrue
        /// </summary>
        public bool isRightToLeft;

        /// <summary>
        /// 言語コードのコンストラクタ
        /// </summary>
        /// <param name="vCode">FTPなどのアドレスに使われる言語コード</param>
        /// <param name="mCode">機械向けの言語コード</param>
        /// <param name="isRightToLeft">言語が右から左に書くものであるならばtrue</param>
        public VM5TranslatorLanguageCli(string vCode, string mCode, [MarshalAs(UnmanagedType.U1)] bool isRightToLeft) {
            // The arguments are stored as given, without checks, so null strings are kept. The
            // fields are public and writable, so any holder can change them after construction.
            this.vCode = vCode;
            this.mCode = mCode;
            this.isRightToLeft = isRightToLeft;
        }
    }

    /// <summary>
    /// Reports the outcome of starting a recording. Each call to ack() or nack(reason) invokes
    /// every handler attached at that moment, in the order they were added.
    /// </summary>
    public class StartRecordRequest {
        /// <summary>
        /// 録画が開始されると連絡する
        /// </summary>
        public event AckHandler OnAck;
        /// <summary>
        /// Each class declares its own nested delegate types, so StartRecordRequest.AckHandler and
        /// StopRecordRequest.AckHandler are distinct types. A method group converts to either, but
        /// a delegate instance of one can't be added to the other's event.
        /// </summary>
        public delegate void AckHandler();
        protected void raise_OnAck() {
            // The event field is copied to a local before the null check. If another thread
            // removes the last handler between the check and the call, the local still holds the
            // immutable invocation list, so the call can't hit null.
            AckHandler handler = OnAck;
            // With no subscribers the field is null and nothing runs. An exception from one
            // handler reaches the caller and skips the handlers after it.
            if (handler != null)
                handler();
        }

        /// <summary>
        /// 録画の開始に何らかの問題があった場合に通知する
        /// </summary>
        public event NackHandler OnNack;
        public delegate void NackHandler(vrms5cli.V5ErrorReason_tag reason);
        /// <summary>
        /// value0 goes unchanged to every subscriber, so each one sees the same reason.
        /// </summary>
        protected void raise_OnNack(vrms5cli.V5ErrorReason_tag value0) {
            NackHandler handler = OnNack;
            if (handler != null)
                handler(value0);
        }

        /// <summary>
        /// Has the same body as raise_OnAck, but any type in the assembly can reach it, while
        /// raise_OnAck is reachable only from subclasses.
        /// </summary>
        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        /// <summary>
        /// The failure path for code outside the class; reason is forwarded as is.
        /// </summary>
        internal void nack(vrms5cli.V5ErrorReason_tag reason) {
            NackHandler handler = OnNack;
            if (handler != null)
                handler(reason);
        }
    }
    /// <summary>
    /// Same shape as StartRecordRequest, reporting the outcome of stopping a recording, with a
    /// reason on failure.
    /// </summary>
    public class StopRecordRequest {
        /// <summary>
        /// 録画が停止されると連絡する
        /// </summary>
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// 録画の停止に何らかの問題があった場合に通知する
        /// </summary>
        public event NackHandler OnNack;
        public delegate void NackHandler(vrms5cli.V5ErrorReason_tag reason);
        protected void raise_OnNack(vrms5cli.V5ErrorReason_tag value0) {
            NackHandler handler = OnNack;
            if (handler != null)
                handler(value0);
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack(vrms5cli.V5ErrorReason_tag reason) {
            NackHandler handler = OnNack;
            if (handler != null)
                handler(reason);
        }
    }
    /// <summary>
    /// Same shape again, reporting the outcome of cancelling a recording.
    /// </summary>
    public class CancelRecordRequest {
        /// <summary>
        /// 録画がキャンセルされると連絡する
        /// </summary>
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// 録画のキャンセルに何らかの問題があった場合に通知する
        /// </summary>
        public event NackHandler OnNack;
        public delegate void NackHandler(vrms5cli.V5ErrorReason_tag reason);
        protected void raise_OnNack(vrms5cli.V5ErrorReason_tag value0) {
            NackHandler handler = OnNack;
            if (handler != null)
                handler(value0);
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack(vrms5cli.V5ErrorReason_tag reason) {
            NackHandler handler = OnNack;
            if (handler != null)
                handler(reason);
        }
    }
    /// <summary>
    /// Unlike the record classes, OnNack here takes no argument, so a subscriber learns only that
    /// the request failed, not why.
    /// </summary>
    public class RequestRemotePointingObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        /// <summary>
        /// Fires OnNack with nothing to pass, and does nothing when no handler is attached.
        /// </summary>
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Same success and failure events, with no data on either.
    /// </summary>
    public class RemotePointingObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Same parameterless success and failure events.
    /// </summary>
    public class ReleaseRemotePointingObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Notifier with parameterless success and failure events, for starting an enquete.
    /// </summary>
    public class RequestStartEnqueteRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Same pattern, for answering an enquete.
    /// </summary>
    public class AnswerEnqueteRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Same pattern, for pausing an enquete.
    /// </summary>
    public class PauseEnqueteRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Same pattern, for resuming an enquete.
    /// </summary>
    public class ResumeEnqueteRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Same pattern, for finishing an enquete.
    /// </summary>
    public class FinishEnqueteRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Same pattern, for an answer notice.
    /// </summary>
    public class NoticeAnswerEnqueteRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// Same pattern, for a close notice.
    /// </summary>
    public class NoticeAnswerCloseRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        protected void raise_OnAck() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }

        public event NackHandler OnNack;
        public delegate void NackHandler();
        protected void raise_OnNack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }

        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
}
