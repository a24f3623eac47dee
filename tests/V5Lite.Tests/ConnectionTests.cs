using System.IO;
using System.Runtime.Serialization;
using V5LiteConnection.Messages;
using Xunit;

namespace V5Lite.Tests
{
    public class ConnectionTests
    {
        private static MessageBody RoundTrip(MessageBody body)
        {
            var serializer = new DataContractSerializer(typeof(MessageBody));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, body);
                stream.Position = 0;
                return (MessageBody)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void ConnectionInfoResponseKeepsEveryParameterOverTheWire()
        {
            var received = RoundTrip(MessageBody.ConferenceConnectionInfoResponce(
                "tok", "https://portal.test", "normal", "Alice", null, "sha1", 1000u, "salt", "uid"));

            Assert.Equal(MessageTypes.ConferenceConnectionInfoResponce, received.Type);
            Assert.Equal(9, received.Parameters.Count);
            Assert.Equal("tok", received.GetParameter(MessageParameterKeys.TOKEN));
            Assert.Equal("https://portal.test", received.GetParameter(MessageParameterKeys.PORTAL_URI));
            Assert.Equal("normal", received.GetParameter(MessageParameterKeys.ENTRY_METHOD));
            Assert.Equal("Alice", received.GetParameter(MessageParameterKeys.DEFAULT_DISPLAY_NAME));
            Assert.Null(received.GetParameter(MessageParameterKeys.PASSWORD));
            Assert.Equal("sha1", received.GetParameter(MessageParameterKeys.PASSWORD_HASH_TYPE));
            Assert.Equal(1000u, Assert.IsType<uint>(received.GetParameter(MessageParameterKeys.PASSWORD_HASH_COUNT)));
            Assert.Equal("salt", received.GetParameter(MessageParameterKeys.PASSWORD_SALT));
            Assert.Equal("uid", received.GetParameter(MessageParameterKeys.EVENT_DATA_USER_ID));
        }

        [Fact]
        public void OrderArrivesAsItsTypeWithNoParameters()
        {
            var received = RoundTrip(MessageBody.ExitOrder());

            Assert.Equal(MessageTypes.ExitOrder, received.Type);
            Assert.Empty(received.Parameters);
        }
    }
}
