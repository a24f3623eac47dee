using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using libv5liteWrapper;
using libv5litehttpdwrapper;
using vrms5cli;
using Xunit;

namespace V5Lite.Tests
{
    public class EngineTests
    {
        [Fact]
        public void PermissionBitsAreReadFromTheirOwnGroupAndAChangeIsNoticed()
        {
            var flags = new FeatureFlags();
            IBitArrayObserver changed = null;
            flags.Sharing.OnChange += o => changed = o;

            var bits = new BitArray(3);
            bits.Set(2, true);
            ((BitArrayObserver)flags.Sharing).Update(bits);

            Assert.Same(flags.Sharing, changed);
            Assert.True(flags[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_DESKTOP]);
            Assert.False(flags[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_DESKTOP_SHARE_OWNER]);
            // bit 2 of another group stays unset
            Assert.False(flags[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_ROOM_LOCK]);
            Assert.False(flags[V5WhiteboardPermissionIndex.V5_PERMISSION_BIT_IDX_WHITEBOARD_PORTAL_STORAGE_USABLE]);
        }

        private class ChatSink : IV5ChatEventSinkCli
        {
            public readonly List<V5ChatMessageCli> Messages = new List<V5ChatMessageCli>();
            public readonly ManualResetEventSlim Added = new ManualResetEventSlim();
            public void OnChatMessageAdded(V5ChatMessageCli message) { Messages.Add(message); Added.Set(); }
            public void OnChatLogUpdated(V5ChatMessageCli[] messages, uint length) { }
            public void OnErrorNotification() { }
        }

        [Fact]
        public void ChatMessageSentInAConferenceComesBackAsOwnMessage()
        {
            var chat = new ChatSink();
            var lib = new LibV5Lite(new EventISinkClis { iV5ChatEventSinkCli = chat });
            Assert.Equal(V5CODE_tag.V5Error, lib.JoinConference("me", null));

            lib.StartLogic(IntPtr.Zero, default(Rect), null, null, null);
            lib.BeginSession("https://portal.invalid/", "token", "1.0", "uuid");
            Assert.Equal(V5CODE_tag.V5OK, lib.JoinConference("me", null));
            lib.SendChatMessage("hello");

            Assert.True(chat.Added.Wait(5000));
            Assert.Equal("hello", chat.Messages[0].text);
            Assert.Equal("me", chat.Messages[0].displayName);
            Assert.True(chat.Messages[0].isSelfMessage);
        }

        private class HttpdSink : IV5HttpdEventSinkCli
        {
            public JoinConferenceInfoCli Join;
            public uint OnAliveResponse() { return 2; }
            public bool OnRequestJoinConfernce(JoinConferenceInfoCli joinConferenceInfo) { Join = joinConferenceInfo; return true; }
        }

        [Fact]
        public void LocalHttpServiceHandsAliveChecksAndJoinRequestsToTheSink()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var sink = new HttpdSink();
            using (var httpd = new HttpdWrapper(sink))
            using (var web = new WebClient())
            {
                Assert.Equal(V5HTTPDStart.OK, httpd.HTTPDStart(port));
                var root = "http://127.0.0.1:" + port;

                Assert.Equal("2", web.DownloadString(root + "/alive"));
                Assert.Equal("true", web.DownloadString(root + "/joinConference?token=t%201&portalURI=https%3A%2F%2Fportal.invalid%2F&entryMethod=pin&defaultDisplayName=Guest&password=pw"));
                Assert.Equal("t 1", sink.Join.token);
                Assert.Equal("https://portal.invalid/", sink.Join.portalURI);
                Assert.Equal("pin", sink.Join.entryMethod);
                Assert.Equal("Guest", sink.Join.defaultDisplayName);
                Assert.Equal("pw", sink.Join.password);

                httpd.HTTPDStop();
                Assert.Throws<WebException>(() => web.DownloadString(root + "/alive"));
            }
        }
    }
}
