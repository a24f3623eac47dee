using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoRoomStatisticsInfo internal structure
  //
  public class V5VidyoRoomStatisticsInfoCli
  {
    //
    // How much bandwidth is still left on the colibri imposed by the
    // rate shaping inside the transport in the proportion decided by
    // the the bandwidth slicing. (percent 0-100)
    // 
    public uint availableDecodeBwPercent;
    //
    // Available decode cpu percent.
    // 
    public uint availableDecodeCpuPercent;
    //
    // How much bandwidth is still left on the colibri imposed by the
    // rate shaping inside the transport in the proportion decided by
    // the the bandwidth slicing. (percent 0-100)
    // 
    public uint availableEncodeBwPercent;
    //
    // Available encode cpu percent.
    // 
    public uint availableEncodeCpuPercent;
    //
    // Application bandwidth statistics
    // 
    public V5VidyoBandwidthStatisticsInfoCli bandwidthApp;
    //
    // Media(audio) bandwidth statistics
    // 
    public V5VidyoBandwidthStatisticsInfoCli bandwidthAudio;
    //
    // Media(video) bandwidth statistics
    // 
    public V5VidyoBandwidthStatisticsInfoCli bandwidthVideo;
    //
    // Call (portal) id of the room.
    // 
    public string callId;
    //
    // Conference id of the room.
    // 
    public string conferenceId;
    //
    // Current cpu usage.
    // 
    public uint cpuUsage;
    /// <summary>
    /// Pixel rates here are 8-byte values, read at 216 to 248 and 272 to 280 below.
    /// </summary>
    public ulong currentBandwidthDecodePixelRate;
    public ulong currentBandwidthEncodePixelRate;
    public ulong currentCpuDecodePixelRate;
    public ulong currentCpuEncodePixelRate;
    //
    // Vidyo specific id of the room.
    // 
    public string id;
    public ulong maxDecodePixelRate;
    public ulong maxEncodePixelRate;
    //
    // Number of video sources locally known to be available.
    // 
    public uint maxVideoSources;
    //
    // Participant list.
    // 
    public V5VidyoParticipantStatisticsInfoCli[] participantStats;
    //
    // Application rate shaper statistics
    // 
    public V5VidyoRateShaperStatisticsInfoCli rateShaperApp;
    //
    // Media(audio) rate shaper statistics
    // 
    public V5VidyoRateShaperStatisticsInfoCli rateShaperAudio;
    //
    // Media(video) rate shaper statistics
    // 
    public V5VidyoRateShaperStatisticsInfoCli rateShaperVideo;
    //
    // The total bit rate the VidyoClient can receive from the VidyoRouter.
    // 
    public ulong receiveBitRateAvailable;
    //
    // The total bit rate being received from the VidyoRouter.
    // 
    public ulong receiveBitRateTotal;
    //
    // Reflector id of the room.
    // 
    public string reflectorId;
    //
    // The total bit rate the VidyoClient can send to the VidyoRouter.
    // 
    public ulong sendBitRateAvailable;
    //
    // The total bit rate being sent from the VidyoRouter.
    // 
    public ulong sendBitRateTotal;
    //
    // Number of sources that are transmitting regardless of where they
    // are coming from.
    // 
    public uint staticSources;
    public V5VidyoMediaConnectionTransportStatisticsInfoCli[] transportInformation;

    /// <summary>
    /// Fixed offsets into the native room record. The three bandwidth blocks take 48 bytes each
    /// (16, 64, 112), so strings start at 160. The rate shaper blocks are 20 bytes apart. A layout
    /// change on the native side silently corrupts every field after it.
    /// </summary>
    internal unsafe V5VidyoRoomStatisticsInfoCli(V5VidyoRoomStatisticsInfo* src)
    {
      availableDecodeBwPercent = (uint)(*((int*)(src)));
      availableDecodeCpuPercent = (uint)(*((int*)((sbyte*)src + 4)));
      availableEncodeBwPercent = (uint)(*((int*)((sbyte*)src + 8)));
      availableEncodeCpuPercent = (uint)(*((int*)((sbyte*)src + 12)));
      callId = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 160)));
      conferenceId = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 184)));
      cpuUsage = (uint)(*((int*)((sbyte*)src + 208)));
      // Signed 64-bit reads cast to ulong keep the bit pattern, so a native -1 becomes
      // ulong.MaxValue.
      currentBandwidthDecodePixelRate = (ulong)(*((long*)((sbyte*)src + 216)));
      currentBandwidthEncodePixelRate = (ulong)(*((long*)((sbyte*)src + 224)));
      currentCpuDecodePixelRate = (ulong)(*((long*)((sbyte*)src + 232)));
      currentCpuEncodePixelRate = (ulong)(*((long*)((sbyte*)src + 240)));
      id = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 248)));
      maxDecodePixelRate = (ulong)(*((long*)((sbyte*)src + 272)));
      maxEncodePixelRate = (ulong)(*((long*)((sbyte*)src + 280)));
      maxVideoSources = (uint)(*((int*)((sbyte*)src + 288)));
      receiveBitRateAvailable = (ulong)(*((long*)((sbyte*)src + 368)));
      receiveBitRateTotal = (ulong)(*((long*)((sbyte*)src + 376)));
      reflectorId = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 384)));
      sendBitRateAvailable = (ulong)(*((long*)((sbyte*)src + 408)));
      sendBitRateTotal = (ulong)(*((long*)((sbyte*)src + 416)));
      staticSources = (uint)(*((int*)((sbyte*)src + 424)));
      // The nested bandwidth and rate shaper objects copy from inside this record, not from
      // separate allocations.
      bandwidthApp = new V5VidyoBandwidthStatisticsInfoCli((V5VidyoBandwidthStatisticsInfo*)((sbyte*)src + 16));
      bandwidthAudio = new V5VidyoBandwidthStatisticsInfoCli((V5VidyoBandwidthStatisticsInfo*)((sbyte*)src + 64));
      bandwidthVideo = new V5VidyoBandwidthStatisticsInfoCli((V5VidyoBandwidthStatisticsInfo*)((sbyte*)src + 112));
      {
        // Each participant is converted in turn, including its own camera, microphone and share
        // lists, so the cost grows with the number of participants times their streams.
        var items = (V5VidyoRoomStatisticsInfo*)((sbyte*)src + 292);
        var size = Module1.eda((std.gc*)items);
        participantStats = new V5VidyoParticipantStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          participantStats[i] = new V5VidyoParticipantStatisticsInfoCli(Module1.ecz((std.gc*)items, i));
        }
      }
      rateShaperApp = new V5VidyoRateShaperStatisticsInfoCli((V5VidyoRateShaperStatisticsInfo*)((sbyte*)src + 304));
      rateShaperAudio = new V5VidyoRateShaperStatisticsInfoCli((V5VidyoRateShaperStatisticsInfo*)((sbyte*)src + 324));
      rateShaperVideo = new V5VidyoRateShaperStatisticsInfoCli((V5VidyoRateShaperStatisticsInfo*)((sbyte*)src + 344));
      {
        // Transport entries sit last in the record, at offset 428.
        var items = (V5VidyoRoomStatisticsInfo*)((sbyte*)src + 428);
        var size = Module1.ecy((std.gb*)items);
        transportInformation = new V5VidyoMediaConnectionTransportStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          transportInformation[i] = new V5VidyoMediaConnectionTransportStatisticsInfoCli(Module1.ecx((std.gb*)items, i));
        }
      }
    }

    public V5VidyoRoomStatisticsInfoCli()
    {
    }
  }
