/*
 * Checks the message layer between processes. MessageBody must come through a
 * DataContractSerializer round trip with its type and every parameter intact, including nulls and
 * unsigned numbers. DuplexChannel must turn channel failures into its error events. The two
 * RealProxy classes give DuplexChannel a transparent proxy typed as IDuplexSessionChannel; their
 * Invoke dispatches on the member name and completes each Begin call at once, running the callback
 * before it returns, so the test can assert right after BeginReceive or BeginSend returns without
 * waiting.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using V5LiteCommon.Logging;
using V5LiteConnection;
using V5LiteConnection.Messages;
using Xunit;

namespace V5Lite.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// Writes through the declared MessageBody type and reads back from the same stream, as a
        /// receiver would.
        /// </summary>
        private static MessageBody RoundTrip(MessageBody body)
        {
            var serializer = new DataContractSerializer(typeof(MessageBody));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, body);
                // Rewinding is required; otherwise ReadObject would start at the end of the
                // written data.
                stream.Position = 0;
                return (MessageBody)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void ConnectionInfoResponseKeepsEveryParameterOverTheWire()
        {
            // The password argument is null on purpose, to show that a null parameter is kept
            // rather than dropped.
            var received = RoundTrip(MessageBody.ConferenceConnectionInfoResponce(
                "tok", "https://portal.test", "normal", "Alice", null, "sha1", 1000u, "salt", "uid"));

            Assert.Equal(MessageTypes.ConferenceConnectionInfoResponce, received.Type);
            // Nine parameters in, nine out: the null password still counts as an entry.
            Assert.Equal(9, received.Parameters.Count);
            Assert.Equal("tok", received.GetParameter(MessageParameterKeys.TOKEN));
            Assert.Equal("https://portal.test", received.GetParameter(MessageParameterKeys.PORTAL_URI));
            Assert.Equal("normal", received.GetParameter(MessageParameterKeys.ENTRY_METHOD));
            Assert.Equal("Alice", received.GetParameter(MessageParameterKeys.DEFAULT_DISPLAY_NAME));
            Assert.Null(received.GetParameter(MessageParameterKeys.PASSWORD));
            Assert.Equal("sha1", received.GetParameter(MessageParameterKeys.PASSWORD_HASH_TYPE));
            // The hash count must arrive as a uint, not as a widened number or a string.
            Assert.Equal(1000u, Assert.IsType<uint>(received.GetParameter(MessageParameterKeys.PASSWORD_HASH_COUNT)));
            Assert.Equal("salt", received.GetParameter(MessageParameterKeys.PASSWORD_SALT));
            Assert.Equal("uid", received.GetParameter(MessageParameterKeys.EVENT_DATA_USER_ID));
        }

        [Fact]
        public void OrderArrivesAsItsTypeWithNoParameters()
        {
            // An order has no parameters, so the Parameters collection must still come back
            // non-null and empty.
            var received = RoundTrip(MessageBody.ExitOrder());

            Assert.Equal(MessageTypes.ExitOrder, received.Type);
            Assert.Empty(received.Parameters);
        }

        /// <summary>A new pipe channel whose sends complete at once and fail as they end.</summary>
        private class SendFailingChannel : RealProxy
        {
            /// <summary>
            /// Passing the interface type lets GetTransparentProxy be cast to
            /// IDuplexSessionChannel.
            /// </summary>
            public SendFailingChannel() : base(typeof(IDuplexSessionChannel)) { }

            public override IMessage Invoke(IMessage msg)
            {
                // Every member access on the proxy arrives here as a call message; property
                // getters appear under their accessor names, such as get_State.
                var call = (IMethodCallMessage)msg;
                object result = null;
                if (call.MethodName == "get_State")
                {
                    result = CommunicationState.Created;
                }
                else if (call.MethodName == "BeginSend")
                {
                    // BeginSend(message, timeout, callback, state) puts the state in Args[3]; the
                    // task carries it as AsyncState so it can serve as the IAsyncResult.
                    var completion = new TaskCompletionSource<object>(call.Args[3]);
                    // The task completes before the callback runs, so the channel's callback sees
                    // a finished result and calls EndSend on this same thread.
                    completion.SetResult(null);
                    ((AsyncCallback)call.Args[2])(completion.Task);
                    result = completion.Task;
                }
                else if (call.MethodName == "EndSend")
                {
                    // Returning a ReturnMessage built from an exception makes the proxied EndSend
                    // throw it to the channel.
                    return new ReturnMessage(new CommunicationException("pipe closed"), call);
                }
                // Every other member, such as Open or Close, returns the result set above, or
                // null, with no out arguments.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>An open pipe channel whose remote side has ended the session: its receive ends with no message.</summary>
        private class ClosedByRemoteChannel : RealProxy
        {
            /// <summary>
            /// Left public so the test can set it to Opened after wrapping and read it back after
            /// Close sets it to Closed.
            /// </summary>
            public CommunicationState State = CommunicationState.Created;

            public ClosedByRemoteChannel() : base(typeof(IDuplexSessionChannel)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                if (call.MethodName == "get_State")
                {
                    result = State;
                }
                else if (call.MethodName == "BeginReceive")
                {
                    // BeginReceive(callback, state) puts the state in Args[1]. EndReceive is not
                    // matched below, so it returns null, a receive that ends with no message.
                    var completion = new TaskCompletionSource<object>(call.Args[1]);
                    completion.SetResult(null);
                    ((AsyncCallback)call.Args[0])(completion.Task);
                    result = completion.Task;
                }
                else if (call.MethodName == "Close")
                {
                    State = CommunicationState.Closed;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void SessionEndedByTheRemoteSideIsClosedHereAndReported()
        {
            var remote = new ClosedByRemoteChannel();
            // The proxy starts in Created when the channel is built; the test moves it to Opened
            // only afterwards.
            var channel = new DuplexChannel((IDuplexSessionChannel)remote.GetTransparentProxy(), new NullLogger());
            Exception error = null;
            channel.OnReceiveError += e => error = e;
            remote.State = CommunicationState.Opened;

            // Because the proxy completes synchronously, the close and the error report have both
            // happened by the time this returns.
            channel.BeginReceive();

            // The channel must close its own side after the empty receive.
            Assert.Equal(CommunicationState.Closed, remote.State);
            Assert.IsType<CommunicationException>(error);
        }

        [Fact]
        public void SendThatFailsAsItCompletesIsReportedAsAnErrorAndNotAsSent()
        {
            var channel = new DuplexChannel((IDuplexSessionChannel)new SendFailingChannel().GetTransparentProxy(), new NullLogger());
            Exception error = null;
            MessageBody sent = null;
            channel.OnSendError += (e, body) => error = e;
            channel.OnMessageSent += body => sent = body;

            channel.BeginSend(TimeSpan.FromSeconds(1), MessageVersion.Soap12WSAddressing10, MessageBody.ExitOrder());

            // The exception raised by EndSend must reach OnSendError, and OnMessageSent must not
            // fire for the same send.
            Assert.IsType<CommunicationException>(error);
            Assert.Null(sent);
        }
    }
}
