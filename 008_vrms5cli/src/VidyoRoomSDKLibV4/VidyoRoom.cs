namespace VidyoRoomSDKLibV4
{
    /// <summary>
    /// Statistics on the establishment of communication infrastructure, including login,as well as happenings after login.
    /// </summary>
    public class V5StatisticsCommunicationInfoCli
    {
        internal unsafe V5StatisticsCommunicationInfoCli(V5StatisticsCommunicationInfo_tag* src)
        {
            // Each flag is one byte, nonzero meaning true. sizeof(bool) is 1 in C#, so the flags
            // sit at offsets 0 through 5.
            vmCommunicationStatus = (*(byte*)src != 0);
            vmCommunicationViaVidyoProxy = (*((byte*)src + sizeof(bool)) != 0);
            vmCommunicationViaWebProxy = (*((byte*)src + 2 * sizeof(bool)) != 0);
            vrCommunicationStatus = (*((byte*)src + 3 * sizeof(bool)) != 0);
            vrCommunicationViaVidyoProxy = (*((byte*)src + 4 * sizeof(bool)) != 0);
            vrCommunicationViaWebProxy = (*((byte*)src + 5 * sizeof(bool)) != 0);
        }

        public V5StatisticsCommunicationInfoCli()
        {
        }

        /// <summary>
        /// Current status of the communication with the Vidyo Manager.
        /// </summary>
        public bool vmCommunicationStatus;

        /// <summary>
        /// Flag to indicate if communication withe Vidyo Manager is via Vidyo Proxy.
        /// </summary>
        public bool vmCommunicationViaVidyoProxy;

        /// <summary>
        /// Flag to indicate if communication with the Vidyo Manager is via Web Proxy.
        /// </summary>
        public bool vmCommunicationViaWebProxy;

        /// <summary>
        /// Current status of communication with the Vidyo Router.
        /// </summary>
        public bool vrCommunicationStatus;

        /// <summary>
        /// Flag to indicate if communication to the Vidyo Router is via Vidyo Proxy.
        /// </summary>
        public bool vrCommunicationViaVidyoProxy;

        /// <summary>
        /// Flag to indicate if communication withthe Vidyo Router is via Web Proxy.
        /// </summary>
        public bool vrCommunicationViaWebProxy;
    }

    /// <summary>
    /// Endpoint status
    /// </summary>
    public class V5StatisticsEndpointStatusCli
    {
        internal unsafe V5StatisticsEndpointStatusCli(V5StatisticsEndpointStatus_tag* src)
        {
            // The signed int is reinterpreted as uint, so a negative native value appears as a
            // large number: −1 becomes 4294967295.
            endPointStatus = (uint)(*((int*)src));
        }

        public V5StatisticsEndpointStatusCli()
        {
        }

        /// <summary>
        /// The status reported from the endpoint.
        /// </summary>
        public uint endPointStatus;
    }

    /// <summary>
    /// Information about the bandwdith allocated vs. unsed bandwidth associated with audio, video and application media.
    /// </summary>
    public class V5StatisticsBandwidthInfoCli
    {
        /// <summary>
        /// Sixteen consecutive ints, in the order: send available, send actual, receive available,
        /// receive actual. Within each group the order is video, audio, application, max.
        /// </summary>
        internal unsafe V5StatisticsBandwidthInfoCli(V5StatisticsBandwidthInfo_tag* src)
        {
            // Every int-to-uint cast here keeps the bit pattern, so a negative native value reads
            // as a value of 2^31 or more.
            availSendBwVideo = (uint)(*((int*)src));
            availSendBwAudio = (uint)(*(((int*)src) + 1));
            availSendBwApplication = (uint)(*(((int*)src) + 2));
            availSendBwMax = (uint)(*(((int*)src) + 3));
            actualSendBwVideo = (uint)(*(((int*)src) + 4));
            actualSendBwAudio = (uint)(*(((int*)src) + 5));
            actualSendBwApplication = (uint)(*(((int*)src) + 6));
            actualSendBwMax = (uint)(*(((int*)src) + 7));

            availRecvBwVideo = (uint)(*(((int*)src) + 8));
            availRecvBwAudio = (uint)(*(((int*)src) + 9));
            availRecvBwApplication = (uint)(*(((int*)src) + 10));
            availRecvBwMax = (uint)(*(((int*)src) + 11));
            actualRecvBwVideo = (uint)(*(((int*)src) + 12));
            actualRecvBwAudio = (uint)(*(((int*)src) + 13));
            actualRecvBwApplication = (uint)(*(((int*)src) + 14));
            actualRecvBwMax = (uint)(*(((int*)src) + 15));
        }

        public V5StatisticsBandwidthInfoCli()
        {
        }

        /// <summary>
        /// Bandwidth available to send video.
        /// </summary>
        public uint availSendBwVideo;

        /// <summary>
        /// Bandwidth available to send audio.
        /// </summary>
        public uint availSendBwAudio;

        /// <summary>
        /// Bandwidth available to send application.
        /// </summary>
        public uint availSendBwApplication;

        /// <summary>
        /// Bandwidth available to send.
        /// </summary>
        public uint availSendBwMax;

        /// <summary>
        /// Bandwidth actually been used to send video.
        /// </summary>
        public uint actualSendBwVideo;

        /// <summary>
        /// Bandwidth actually been used to send audio.
        /// </summary>
        public uint actualSendBwAudio;

        /// <summary>
        /// Bandwidth actually been used to send application.
        /// </summary>
        public uint actualSendBwApplication;

        /// <summary>
        /// Bandwidth actually been used to send.
        /// </summary>
        public uint actualSendBwMax;

        /// <summary>
        /// Bandwidth available to receive video.
        /// </summary>
        public uint availRecvBwVideo;

        /// <summary>
        /// Bandwidth available to receive audio.
        /// </summary>
        public uint availRecvBwAudio;

        /// <summary>
        /// Bandwidth available to receive application.
        /// </summary>
        public uint availRecvBwApplication;

        /// <summary>
        /// Bandwidth available to receive.
        /// </summary>
        public uint availRecvBwMax;

        /// <summary>
        /// Bandwidth actually been used to receive video.
        /// </summary>
        public uint actualRecvBwVideo;

        /// <summary>
        /// Bandwidth actually been used to receive audio.
        /// </summary>
        public uint actualRecvBwAudio;

        /// <summary>
        /// Bandwidth actually been used to receive application.
        /// </summary>
        public uint actualRecvBwApplication;

        /// <summary>
        /// Bandwidth actually been used to receive.
        /// </summary>
        public uint actualRecvBwMax;
    }

    /// <summary>
    /// Statistics about the conference, such as whether the conference is being webcast etc.
    /// </summary>
    public class V5StatisticsConferenceInfoCli
    {
        internal unsafe V5StatisticsConferenceInfoCli(V5StatisticsConferenceInfo_tag* src)
        {
            // The two flags are single bytes at 0 and 1; nonzero means true.
            recording = (*(byte*)src != 0);
            webcast = (*((byte*)src + sizeof(bool)) != 0);
        }

        public V5StatisticsConferenceInfoCli()
        {
        }

        /// <summary>
        /// Whether the conference is being recorded or not.
        /// </summary>
        public bool recording;

        /// <summary>
        /// Whether the conference is being webcast or not.
        /// </summary>
        public bool webcast;
    }

    /// <summary>
    /// Connectivity related information, including the address, port of the Vidyo Manager and proxy, whether SSL is used etc.
    /// </summary>
    public class V5StatisticsConnectivityCli
    {
        /// <summary>
        /// Strings are read from fixed-size UTF-8 fields inside a 1204-byte block. The field widths
        /// follow from the offsets: address 192, port 8, identity 64, user name 190, portal address
        /// 128, portal version 256, location tag 40, proxy address 128, proxy port 8, external IP
        /// 48, reverse proxy address 128, reverse proxy port 8.
        /// </summary>
        internal unsafe V5StatisticsConnectivityCli(V5StatisticsConnectivity_tag* src)
        {
            serverAddress = ToUnicode((sbyte*)src);
            serverPort = ToUnicode((sbyte*)src + 192);
            // A single byte at 200, between the port field and the identity field, so identity
            // starts at 201 with no padding.
            serverSecured = *((byte*)src + 200) != 0;
            vmIdentity = ToUnicode((sbyte*)src + 201);
            userName = ToUnicode((sbyte*)src + 265);
            portalAddress = ToUnicode((sbyte*)src + 455);
            portalVersion = ToUnicode((sbyte*)src + 583);
            locationTag = ToUnicode((sbyte*)src + 839);
            vidyoProxyAddress = ToUnicode((sbyte*)src + 879);
            vidyoProxyPort = ToUnicode((sbyte*)src + 1007);
            // A single byte at 1015, right after the 8-byte proxy port (1007..1014).
            guestLogin = (*((byte*)src + 1015) != 0);
            clientExternalIPAddress = ToUnicode((sbyte*)src + 1016);
            // 1016 + 48 = 1064, which is already 4-byte aligned, so the int follows the external
            // IP field with no gap.
            proxyType = (uint)(*((int*)((byte*)src + 1064)));
            reverseProxyAddress = ToUnicode((sbyte*)src + 1068);
            // This 8-byte field ends at 1204, and 80 + 1204 = 1284, where session display info
            // begins.
            reverseProxyPort = ToUnicode((sbyte*)src + 1196);
        }

        public V5StatisticsConnectivityCli()
        {
        }

        /// <summary>
        /// Every string field passes through the same UTF-8 conversion; each class has its own copy
        /// of this helper.
        /// </summary>
        static unsafe string ToUnicode(sbyte* utf8) => libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(utf8);

        /// <summary>
        /// Address of the Vidyo Manager.
        /// </summary>
        public string serverAddress;

        /// <summary>
        /// Port of the Vidyo Manager.
        /// </summary>
        public string serverPort;

        /// <summary>
        /// Whether secured connection to the Vidyo Manager is used or not.
        /// </summary>
        public bool serverSecured;

        /// <summary>
        /// Identity of the Vidyo Manager.
        /// </summary>
        public string vmIdentity;

        /// <summary>
        /// User name used to login to the Vidyo Manager.
        /// </summary>
        public string userName;

        /// <summary>
        /// Address of the Vidyo Portal.
        /// </summary>
        public string portalAddress;

        /// <summary>
        /// Version of the Vidyo Portal.
        /// </summary>
        public string portalVersion;

        /// <summary>
        /// Location Tag.
        /// </summary>
        public string locationTag;

        /// <summary>
        /// Address of the Vidyo Proxy.
        /// </summary>
        public string vidyoProxyAddress;

        /// <summary>
        /// Port of the Vidyo Proxy.
        /// </summary>
        public string vidyoProxyPort;

        /// <summary>
        /// Whether guest login is being used or not.
        /// </summary>
        public bool guestLogin;

        /// <summary>
        /// IP address as seen by the Vidyo Manager.
        /// </summary>
        public string clientExternalIPAddress;

        /// <summary>
        /// Proxy type being used.
        /// </summary>
        public uint proxyType;

        /// <summary>
        /// Address of the reverse proxy.
        /// </summary>
        public string reverseProxyAddress;

        /// <summary>
        /// Port to use for the reverse proxy.
        /// </summary>
        public string reverseProxyPort;
    }

    /// <summary>
    /// Data identifying the application context type id and the text to display on the back office.
    /// </summary>
    public class V5StatisticsSessionDisplayInfoCli
    {
        /// <summary>
        /// The context int comes first, and the text starts right after it at byte 4. The whole
        /// block is 388 bytes.
        /// </summary>
        internal unsafe V5StatisticsSessionDisplayInfoCli(V5StatisticsSessionDisplayInfo_tag* src)
        {
            sessionDisplayContext = (uint)(*((int*)src));
            sessionDisplayText = ToUnicode((sbyte*)src + sizeof(int));
        }

        public V5StatisticsSessionDisplayInfoCli()
        {
        }

        static unsafe string ToUnicode(sbyte* utf8) => libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(utf8);

        public uint sessionDisplayContext;
        public string sessionDisplayText;
    }

    /// <summary>
    /// Various types of media statistics like firs, nacks, iframes.
    /// </summary>
    public class V5StatisticsMediaInfoCli
    {
        internal unsafe V5StatisticsMediaInfoCli(V5StatisticsMediaInfo_tag* src)
        {
            // Four consecutive ints in the order: I-frames, FIRs, NACKs, RTT.
            numIFrames = (uint)(*((int*)src));
            numFirs = (uint)(*(((int*)src) + 1));
            numNacks = (uint)(*(((int*)src) + 2));
            mediaRTT = (uint)(*(((int*)src) + 3));
        }

        public V5StatisticsMediaInfoCli()
        {
        }

        /// <summary>
        /// Number of Iframes received so far.
        /// </summary>
        public uint numIFrames;

        /// <summary>
        /// Number of Firs received so far.
        /// </summary>
        public uint numFirs;

        /// <summary>
        /// Number of Nacks received so far.
        /// </summary>
        public uint numNacks;

        /// <summary>
        /// Round trip delay for media.
        /// </summary>
        public uint mediaRTT;
    }

    /// <summary>
    /// Information about a participant in a conference, including the user name, URL.
    /// </summary>
    public class V5StatisticsParticipantInfoCli
    {
        /// <summary>
        /// index selects a slot in each of the per-field arrays of the participant block, and src
        /// must point at the start of that block, not at the slot.
        /// </summary>
        internal unsafe V5StatisticsParticipantInfoCli(uint index, V5StatisticsParticipantInfo_tag* src)
        {
            // Names take 64 bytes per slot. 24 slots × 64 = 1536, which is where the URI array
            // begins.
            Name = ToUnicode((sbyte*)src + index * 64);
            // URIs take 257 bytes per slot. 1536 + 24 × 257 = 7704, which is where the first int
            // array begins.
            URI = ToUnicode((sbyte*)src + 1536 + index * 257);
            // From here on, each field is an array of 24 ints (96 bytes), each starting 96 bytes
            // after the previous one. For index 2, bytesRcvd is read at 7704 + 8 = 7712.
            bytesRcvd = (uint)(*(int*)((byte*)src + 7704 + index * 4));
            numFirsSent = (uint)(*(int*)((byte*)src + 7800 + index * 4));
            numNacksSent = (uint)(*(int*)((byte*)src + 7896 + index * 4));
            numDistinctNacksSent = (uint)(*(int*)((byte*)src + 7992 + index * 4));
            receivedFrameRate = (uint)*(int*)((byte*)src + 8088 + index * 4);
            decodedFrameRate = (uint)(*(int*)((byte*)src + 8184 + index * 4));
            displayedFrameRate = (uint)(*(int*)((byte*)src + 8280 + index * 4));
            receivedPacketRate = (uint)(*(int*)((byte*)src + 8376 + index * 4));
            receivedBpsVideo = (uint)(*(int*)((byte*)src + 8472 + index * 4));
            receivedBpsAudio = (uint)(*(int*)((byte*)src + 8568 + index * 4));
            receivedWidth = (uint)(*(int*)((byte*)src + 8664 + index * 4));
            receivedHeight = (uint)(*(int*)((byte*)src + 8760 + index * 4));
            receivedBytesVideo = (uint)(*(int*)((byte*)src + 8856 + index * 4));
            receivedBytesAudio = (uint)(*(int*)((byte*)src + 8952 + index * 4));
        }

        public V5StatisticsParticipantInfoCli()
        {
        }

        static unsafe string ToUnicode(sbyte* utf8) => libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(utf8);

        public string Name;
        public string URI;
        public uint bytesRcvd;
        public uint numFirsSent;
        public uint numNacksSent;
        public uint numDistinctNacksSent;
        public uint receivedFrameRate;
        public uint decodedFrameRate;
        public uint displayedFrameRate;
        public uint receivedPacketRate;
        public uint receivedBpsVideo;
        public uint receivedBpsAudio;
        public uint receivedWidth;
        public uint receivedHeight;
        public uint receivedBytesVideo;
        public uint receivedBytesAudio;
    }

    /// <summary>
    /// Rate Shaper related statistics.
    /// </summary>
    public class V5StatisticsRateShaperInfoCli
    {
        /// <summary>
        /// Sixteen ints in four groups of four, in the order: video normal, video retransmit,
        /// application normal, application retransmit. Within each group the order is delay,
        /// packets, frames, dropped.
        /// </summary>
        internal unsafe V5StatisticsRateShaperInfoCli(V5StatisticsRateShaperInfo_tag* src)
        {
            delayVideoPriorytyNormal = (uint)(*((int*)src));
            numPacketsVideoPriorytyNormal = (uint)(*(((int*)src) + 1));
            numFramesVideoPriorytyNormal = (uint)(*(((int*)src) + 2));
            numDroppedVideoPriorytyNormal = (uint)(*(((int*)src) + 3));

            delayVideoPriorutyRetransmit = (uint)(*(((int*)src) + 4));
            numPacketsVideoPriorutyRetransmit = (uint)(*(((int*)src) + 5));
            numFramesVideoPriorutyRetransmit = (uint)(*(((int*)src) + 6));
            numDroppedVideoPriorutyRetransmit = (uint)(*(((int*)src) + 7));

            delayAppPriorityNormal = (uint)(*(((int*)src) + 8));
            numPacketsAppPriorityNormal = (uint)(*(((int*)src) + 9));
            numFramesAppPriorityNormal = (uint)(*(((int*)src) + 10));
            numDroppedAppPriorityNormal = (uint)(*(((int*)src) + 11));

            delayAppPriorityRetransmit = (uint)(*(((int*)src) + 12));
            numPacketsAppPriorityRetransmit = (uint)(*(((int*)src) + 13));
            numFramesAppPriorityRetransmit = (uint)(*(((int*)src) + 14));
            numDroppedAppPriorityRetransmit = (uint)(*(((int*)src) + 15));
        }

        public V5StatisticsRateShaperInfoCli()
        {
        }

        public uint delayVideoPriorytyNormal;
        public uint numPacketsVideoPriorytyNormal;
        public uint numFramesVideoPriorytyNormal;
        public uint numDroppedVideoPriorytyNormal;

        public uint delayVideoPriorutyRetransmit;
        public uint numPacketsVideoPriorutyRetransmit;
        public uint numFramesVideoPriorutyRetransmit;
        public uint numDroppedVideoPriorutyRetransmit;

        public uint delayAppPriorityNormal;
        public uint numPacketsAppPriorityNormal;
        public uint numFramesAppPriorityNormal;
        public uint numDroppedAppPriorityNormal;

        public uint delayAppPriorityRetransmit;
        public uint numPacketsAppPriorityRetransmit;
        public uint numFramesAppPriorityRetransmit;
        public uint numDroppedAppPriorityRetransmit;
    }

    /// <summary>
    /// Frame Rate information for the purposes of Statistics. CaptureFR, EncodeFR, SendFR, ReceiveFR, DecodeFR, DisplayFR
    /// </summary>
    public class V5StatisticsFrameRateInfoCli
    {
        /// <summary>
        /// Only three ints (12 bytes) are read; the participant list starts at 10804 + 12 = 10816.
        /// </summary>
        internal unsafe V5StatisticsFrameRateInfoCli(V5StatisticsFrameRateInfo_tag* src)
        {
            captureFrameRate = (uint)(*(int*)src);
            encodeFrameRate = (uint)(*((int*)src + 1));
            sendFrameRate = (uint)(*((int*)src + 2));
        }

        public V5StatisticsFrameRateInfoCli()
        {
        }

        /// <summary>
        /// Video capture frame rate.
        /// </summary>
        public uint captureFrameRate;

        /// <summary>
        /// Video encode frame rate.
        /// </summary>
        public uint encodeFrameRate;

        /// <summary>
        /// Video send frame rate.
        /// </summary>
        public uint sendFrameRate;
    }

    /// <summary>
    /// V5VRectCli is used to describe a rectangle.
    /// </summary>
    public class V5VRectCli
    {
        /// <summary>
        /// The position stays signed, while width and height are reinterpreted as uint.
        /// </summary>
        internal unsafe V5VRectCli(V5VRect_tag* src)
        {
            xPos = *((int*)src);
            yPos = *((int*)src + 1);
            width = (uint)(*((int*)src + 2));
            height = (uint)(*((int*)src + 3));
        }

        public V5VRectCli()
        {
        }

        /// <summary>
        /// X position of the top right corner.
        /// </summary>
        public int xPos;

        /// <summary>
        /// Y position of the top right corner.
        /// </summary>
        public int yPos;

        /// <summary>
        /// Width of the rectangle.
        /// </summary>
        public uint width;

        /// <summary>
        /// Height of the rectangle.
        /// </summary>
        public uint height;
    }

    /// <summary>
    /// Detailed statistics for a participant.
    /// </summary>
    public class V5StatisticsParticipantDataCli
    {
        /// <summary>
        /// src points at one 432-byte entry of the participant statistics list.
        /// </summary>
        internal unsafe V5StatisticsParticipantDataCli(V5StatisticsParticipantData_tag* src)
        {
            // The URI is read from offset 0 of the entry, and the name follows its 257-byte field.
            uri = ToUnicode((sbyte*)src);
            name = ToUnicode((sbyte*)src + 257);
            // The rectangle is four ints (16 bytes) at offset 388, so the ints that follow start
            // at 404.
            videoResolution = new V5VRectCli((V5VRect_tag*)((byte*)src + 388));
            videoKBitsPerSecRecv = (uint)(*((int*)((byte*)src + 404)));
            // Each following field is one int further on, up to 404 + 6 × 4 = 428, the last int of
            // the entry.
            audioKBitsPerSecRecv = (uint)(*((int*)((byte*)src + 404 + sizeof(int))));
            firs = (uint)(*((int*)((byte*)src + 404 + 2 * sizeof(int))));
            nacks = (uint)(*((int*)((byte*)src + 404 + 3 * sizeof(int))));
            videoFrameRate = (uint)(*((int*)((byte*)src + 404 + 4 * sizeof(int))));
            videoDecodedFrameRate = (uint)(*((int*)((byte*)src + 404 + 5 * sizeof(int))));
            videoDisplayedFrameRate = (uint)(*((int*)((byte*)src + 404 + 6 * sizeof(int))));
        }

        public V5StatisticsParticipantDataCli()
        {
        }

        static unsafe string ToUnicode(sbyte* utf8) => libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(utf8);

        /// <summary>
        /// URI of a participant in the conference.
        /// </summary>
        public string uri;

        /// <summary>
        /// Name of a participant in the conference.
        /// </summary>
        public string name;

        /// <summary>
        /// V5VRectCli is used to describe a rectangle.
        /// </summary>
        public V5VRectCli videoResolution;

        /// <summary>
        /// Bandwidth received for a video stream.
        /// </summary>
        public uint videoKBitsPerSecRecv;

        /// <summary>
        /// Bandwidth received for an audio stream.
        /// </summary>
        public uint audioKBitsPerSecRecv;

        /// <summary>
        /// Firs sent to a source of a video stream.
        /// </summary>
        public uint firs;

        /// <summary>
        /// Nacks sent to a source of a video stream.
        /// </summary>
        public uint nacks;

        /// <summary>
        /// Video frame rate of a video stream.
        /// </summary>
        public uint videoFrameRate;

        /// <summary>
        /// Video frame decoded rate of a video stream.
        /// </summary>
        public uint videoDecodedFrameRate;

        /// <summary>
        /// Video frame displayed rate of a video stream.
        /// </summary>
        public uint videoDisplayedFrameRate;
    }

    /// <summary>
    /// Statistics for each participant in the conference.
    /// </summary>
    public class V5StatisticsParticipantStatisticsListCli
    {
        /// <summary>
        /// The array holds a copy of the native data, so the list can be kept after the native
        /// block is released.
        /// </summary>
        internal unsafe V5StatisticsParticipantStatisticsListCli(V5StatisticsParticipantStatisticsList_tag* src)
        {
            statistics = convert(src);
        }

        public V5StatisticsParticipantStatisticsListCli()
        {
        }

        /// <summary>
        /// Entries start 8 bytes into the list, after two ints; the second int is the entry count.
        /// Each entry is 432 bytes: the rectangle ends at 388 + 16 = 404, then seven ints take 404
        /// + 28 = 432. Entry i therefore starts at 8 + i × 432.
        /// </summary>
        static unsafe V5StatisticsParticipantDataCli[] convert(V5StatisticsParticipantStatisticsList_tag* src)
        {
            uint i;
            V5StatisticsParticipantStatisticsList_tag* p;

            // A negative count makes the array allocation throw; zero yields an empty array.
            int count = *((int*)((byte*)src + 4));

            V5StatisticsParticipantDataCli[] arr = new V5StatisticsParticipantDataCli[count];
            // The loop variable is uint and count is int, so the comparison is done in long.
            for (i = 0; i < count; ++i)
            {
                // The pointer is typed as the list tag, but it addresses one entry and is passed
                // on as a participant-data pointer.
                p = (V5StatisticsParticipantStatisticsList_tag*)((byte*)src + 8 + i * 432);
                arr[i] = new V5StatisticsParticipantDataCli((V5StatisticsParticipantData_tag*)p);
            }
            return arr;
        }

        public V5StatisticsParticipantDataCli[] statistics;
    }

    /// <summary>
    /// Top level structure that VidyoClient communicates to the client about various statistics relating to conference.
    /// </summary>
    public class V5ConferenceStatisticsAllInfoCli
    {
        /// <summary>
        /// Each section is read at a fixed byte offset into the native block, so the offsets here
        /// must match its layout exactly. Sizes: communication 6 bools padded to 8; endpoint status
        /// 4 (8..11); bandwidth 16 ints = 64 (12..75); conference 2 bools padded to 4 (76..79);
        /// connectivity 1204 (80..1283); session display 388 (1284..1671); media 16 (1672..1687);
        /// participants 9052 (1688..10739); rate shaper 64 (10740..10803); frame rate 12
        /// (10804..10815); the participant list follows at 10816.
        /// </summary>
        internal unsafe V5ConferenceStatisticsAllInfoCli(V5ConferenceStatisticsAllInfo_tag* confStatInfo)
        {
            communicationInfo = new V5StatisticsCommunicationInfoCli((V5StatisticsCommunicationInfo_tag*)confStatInfo);
            // Starts at 8 rather than 6 because the six communication bools are padded to a 4-byte
            // boundary.
            endpointStatus = new V5StatisticsEndpointStatusCli((V5StatisticsEndpointStatus_tag*)((byte*)confStatInfo + 8));
            bandwidthInfo = new V5StatisticsBandwidthInfoCli((V5StatisticsBandwidthInfo_tag*)((byte*)confStatInfo + 12));
            // Bandwidth ends at 12 + 16 × 4 = 76.
            conferenceInfo = new V5StatisticsConferenceInfoCli((V5StatisticsConferenceInfo_tag*)((byte*)confStatInfo + 76));
            // The two conference bools at 76 are padded to 4 bytes, so connectivity begins at 80.
            connectivity = new V5StatisticsConnectivityCli((V5StatisticsConnectivity_tag*)((byte*)confStatInfo + 80));
            sessionDisplayInfo = new V5StatisticsSessionDisplayInfoCli((V5StatisticsSessionDisplayInfo_tag*)((byte*)confStatInfo + 1284));
            mediaInfo = new V5StatisticsMediaInfoCli((V5StatisticsMediaInfo_tag*)((byte*)confStatInfo + 1672));
            participantInfo = convertForm((V5StatisticsParticipantInfo_tag*)((byte*)confStatInfo + 1688));
            rateShaperInfo = new V5StatisticsRateShaperInfoCli((V5StatisticsRateShaperInfo_tag*)((byte*)confStatInfo + 10740));
            frameRateInfo = new V5StatisticsFrameRateInfoCli((V5StatisticsFrameRateInfo_tag*)((byte*)confStatInfo + 10804));
            participantStatisticsList = new V5StatisticsParticipantStatisticsListCli((V5StatisticsParticipantStatisticsList_tag*)((byte*)confStatInfo + 10816));
        }

        public V5ConferenceStatisticsAllInfoCli()
        {
        }

        /// <summary>
        /// Builds the per-participant array from the block that starts at top-level offset 1688.
        /// The block is laid out field by field, not participant by participant: each field has its
        /// own array of 24 slots. The occupied-slot count is the int at offset 9048, right after
        /// the last array (8952 + 96). Block size: 9048 + 4 = 9052 bytes, so 1688 + 9052 = 10740,
        /// where rateShaperInfo begins.
        /// </summary>
        static unsafe V5StatisticsParticipantInfoCli[] convertForm(V5StatisticsParticipantInfo_tag* src)
        {
            uint i;
            // A count of zero gives an empty array. A negative count makes the array allocation
            // throw before any slot is read.
            int size = *((int*)((byte*)src + 9048));
            V5StatisticsParticipantInfoCli[] arr = new V5StatisticsParticipantInfoCli[size];
            // The loop variable is uint while size is int, so the comparison is done in long.
            for (i = 0; i < size; ++i)
                arr[i] = new V5StatisticsParticipantInfoCli(i, src);
            return arr;
        }

        /// <summary>
        /// Communication infrastructure related ststistics.
        /// </summary>
        public V5StatisticsCommunicationInfoCli communicationInfo;

        /// <summary>
        /// Statistics related to the endpoint itself.
        /// </summary>
        public V5StatisticsEndpointStatusCli endpointStatus;

        /// <summary>
        /// Statistics on the bandwidth being utilized by the endpoint.
        /// </summary>
        public V5StatisticsBandwidthInfoCli bandwidthInfo;

        /// <summary>
        /// Conference related status, like whether the conference is being recorded or if it is being webcast etc.
        /// </summary>
        public V5StatisticsConferenceInfoCli conferenceInfo;

        /// <summary>
        /// Data related to connectivity like Vidyo Manager address, Proxy address etc. This provides further granularity as compared to the status provided in \see communicationInfo.
        /// </summary>
        public V5StatisticsConnectivityCli connectivity;

        /// <summary>
        /// Data related to descriptive display text to conference participants.
        /// </summary>
        public V5StatisticsSessionDisplayInfoCli sessionDisplayInfo;

        /// <summary>
        /// Data relating to basic media statistics like Firs, Nacks, and number of Iframes.
        /// </summary>
        public V5StatisticsMediaInfoCli mediaInfo;

        /// <summary>
        /// Data on the participants of the conference. This includes details of each participant in the conference.
        /// </summary>
        public V5StatisticsParticipantInfoCli[] participantInfo;

        /// <summary>
        /// Data pertaining to rate shpaing and the queueing delays that have been observed on the endpoint.
        /// </summary>
        public V5StatisticsRateShaperInfoCli rateShaperInfo;

        /// <summary>
        /// Rate at which the endpoint is capturing video and encoding it.
        /// </summary>
        public V5StatisticsFrameRateInfoCli frameRateInfo;

        /// <summary>
        /// Detailed per participant statistics: see \ref V5StatisticsParticipantData.
        /// </summary>
        public V5StatisticsParticipantStatisticsListCli participantStatisticsList;
    }
}
