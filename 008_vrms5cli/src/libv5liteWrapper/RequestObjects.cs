/*
 * Ten request objects share one shape: OnAck and OnNack events, plus internal ack and nack methods
 * that other code in this assembly calls to report the outcome of one request. None of them holds
 * state, so ack and nack may be called any number of times and in any order. Each call reaches
 * whoever is subscribed at that moment, and a subscriber added later misses it. Each raise copies
 * the delegate to a local before the null check, so a concurrent unsubscribe cannot null it
 * between the check and the call.
 */
namespace libv5liteWrapper {
    /// <summary>
    /// The delegate types are nested per class, so DialOutRequest.AckHandler and
    /// DialOutCancelRequest.AckHandler are distinct types despite the same signature. A method
    /// group can subscribe to either, but a delegate instance of one cannot be added to the other's
    /// event.
    /// </summary>
    public class DialOutRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
        /// <summary>
        /// Subscribers run in subscription order on the caller's thread. An exception in one skips
        /// the rest and propagates to the caller of ack.
        /// </summary>
        internal void ack() {
            AckHandler handler = OnAck;
            if (handler != null)
                handler();
        }
        /// <summary>
        /// With no subscriber to OnNack, this returns without effect.
        /// </summary>
        internal void nack() {
            NackHandler handler = OnNack;
            if (handler != null)
                handler();
        }
    }
    /// <summary>
    /// As in every class here, a subscription holds the subscriber strongly, so the subscriber
    /// stays reachable as long as this request object is.
    /// </summary>
    public class DialOutCancelRequest {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
    /// The handlers take no arguments, so a single method subscribed to several request objects
    /// cannot tell which one answered.
    /// </summary>
    public class TranscribeOperateRequestObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
    public class AcceptJoinConferenceRequestObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
    public class WillStartSharingRequestObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
    public class WillStopSharingRequestObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
    public class RemoteMuteControlRequestObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
    public class ShowOverlayCursorRequestObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
    public class MoveOverlayCursorRequestObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
    public class HideOverlayCursorRequestObject {
        public event AckHandler OnAck;
        public delegate void AckHandler();
        public event NackHandler OnNack;
        public delegate void NackHandler();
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
