/*
 * Abstract base for server-side connections that holds the endpoint address, a communication state
 * and five timeouts used when opening and closing a listener and its channels. Derived classes set
 * Address and State through the protected setters, and CanSendMessage depends only on State. Each
 * timeout property reads and writes a private field whose default is set here.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using V5LiteCommon.Logging;

namespace V5LiteConnection
{
    public abstract class ServerConnectionBase :ConnectionBase
    {
        // =====================================================================
        // FIELD
        // =====================================================================
        TimeSpan listenerOpenTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Accepting a channel defaults to 20 seconds; every other open and close step defaults to
        /// 10.
        /// </summary>
        TimeSpan acceptChannelTimeout = TimeSpan.FromSeconds(20);
        TimeSpan channelOpenTimeout = TimeSpan.FromSeconds(10);
        TimeSpan channelCloseTimeout = TimeSpan.FromSeconds(10);
        TimeSpan listenerCloseTimeout = TimeSpan.FromSeconds(10);

        // =====================================================================
        // PROPERTY
        // =====================================================================
        /// <summary>
        /// 接続先アドレス
        /// </summary>
        public string Address { get; protected set; }

        /// <summary>
        /// 接続状態
        /// </summary>
        public CommunicationState State { get; protected set; }

        /// <summary>
        /// メッセージの送信可能かを示します．
        /// </summary>
        public bool CanSendMessage
        {
            get
            {
                // Sending is allowed only in the Opened state; Created, Opening, Closing, Closed
                // and Faulted all give false.
                return (State == CommunicationState.Opened);
            }
        }

        /// <summary>
        /// リスナーのOpenタイムアウト
        /// </summary>
        public TimeSpan ListenerOpenTimeout
        {
            get
            {
                return listenerOpenTimeout;
            }
            // The setters store the value as given; any TimeSpan, including zero, is accepted.
            set
            {
                listenerOpenTimeout = value;
            }
        }

        /// <summary>
        /// チャネル受付のタイムアウト
        /// </summary>
        public TimeSpan AcceptChannelTimeout
        {
            get
            {
                return acceptChannelTimeout;
            }
            set
            {
                acceptChannelTimeout = value;
            }
        }

        /// <summary>
        /// チャネルのOpenタイムアウト
        /// </summary>
        public TimeSpan ChannelOpenTimeout
        {
            get
            {
                return channelOpenTimeout;
            }
            set
            {
                channelOpenTimeout = value;
            }
        }

        /// <summary>
        /// チャネルのCloseタイムアウト
        /// </summary>
        public TimeSpan ChannelCloseTimeout
        {
            get
            {
                return channelCloseTimeout;
            }
            set
            {
                channelCloseTimeout = value;
            }
        }

        /// <summary>
        /// リスナーのCloseタイムアウト
        /// </summary>
        public TimeSpan ListenerCloseTimeout
        {
            get
            {
                return listenerCloseTimeout;
            }
            set
            {
                listenerCloseTimeout = value;
            }
        }

        // =====================================================================
        // CONSTRUCTOR
        // =====================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="address">接続先アドレス</param>
        /// <param name="logger">ロガー</param>
        protected ServerConnectionBase(string address, ILogger logger)
            : base(logger)
        {
            // Null, empty and whitespace-only addresses are all rejected with ArgumentException.
            if (string.IsNullOrWhiteSpace(address))
            {
                throw new ArgumentException("Invalid address");
            }

            // This check runs after the base constructor has already been called with the same
            // logger.
            if (logger == null)
            {
                throw new ArgumentNullException("logger is null.");
            }

            Address = address;
            // A new connection starts in Created, so CanSendMessage is false until a derived class
            // moves State to Opened.
            State = CommunicationState.Created;
        }
    }
}
