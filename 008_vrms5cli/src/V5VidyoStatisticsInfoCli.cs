using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoStatisticsInfo internal structure
  //
  public class V5VidyoStatisticsInfoCli
  {
    //
    // Vidyo VC WebRTC library application tag. v60012 for 6.0.1.2. v0 if telemetry is turned off.
    // 
    public string applicationTag;
    /// <summary>
    /// The build tag string sits at offset 24.
    /// </summary>
    public string buildTag;
    //
    // Total number of bytes received via TCP.
    // 
    public ulong bytesReceivedTcp;
    //
    // Total number of bytes received via UDP.
    // 
    public ulong bytesReceivedUdp;
    //
    // Total number of bytes sent via TCP.
    // 
    public ulong bytesSentTcp;
    //
    // Total number of bytes sent via UDP.
    // 
    public ulong bytesSentUdp;
    //
    // Local conference connect time in UTC(Coordinated Universal Time)
    // GPS format (ISO 8601).
    // 
    public string connectTime;
    //
    // Vidyo specific id of this conference.
    // 
    public string id;
    /// <summary>
    /// The library version string sits at offset 128. Five 12-byte lists follow it, from 152 to
    /// 212.
    /// </summary>
    public string libraryVersion;
    //
    // Local camera video source stats.
    // 
    public V5VidyoLocalVideoSourceStatisticsInfoCli[] localCameraStats;
    //
    // Local microphone stats.
    // 
    public V5VidyoLocalMicrophoneStatisticsInfoCli[] localMicrophoneStats;
    //
    // Local speaker stats.
    // 
    public V5VidyoLocalSpeakerStatisticsInfoCli[] localSpeakerStats;
    //
    // Local Monitor video source stats.
    // 
    public V5VidyoLocalVideoSourceStatisticsInfoCli[] localMonitorStats;
    //
    // Local window share stats.
    // 
    public V5VidyoLocalVideoSourceStatisticsInfoCli[] localWindowShareStats;
    //
    // Latency of login process in ms.
    // 
    public ulong loginTimeConsumedMs;
    //
    // Maximum sending rate.
    // 
    public ulong maxBitRate;
    //
    // Max encode pixel rate initially obtained before CPU data is available
    // 
    public ulong maxEncodePixelRateInitial;
    //
    // Latency from upon connection until media plane is finished.
    // 
    public ulong mediaEnableTimeConsumedMs;
    //
    // Latency until all the transports are fetched and handed to media
    // plane.
    // 
    public ulong mediaRouteAcquireTimeConsumedMs;
    //
    // The OS platform the calling client runs. e.g. Windows.
    // 
    public string osName;
    //
    // The OS platform version.
    // 
    public string osVersion;
    //
    // Processor brand.
    // 
    public string processorBrand;
    //
    // Number of processors including hyper threaded ones.
    // 
    public uint processorLogicalCores;
    //
    // Processor model.
    // 
    public string processorModel;
    //
    // Number of physical processors.
    // 
    public uint processorPhysicalCores;
    //
    // Clock speed of the processor in MHz.
    // 
    public uint processorSpeed;
    //
    // Latency from upon conference.
    // 
    public ulong roomEnterTimeConsumedMs;
    //
    // Statistics generation time in UTC(Coordinated Universal Time)
    // GPS format (ISO 8601).
    // 
    public string timeStamp;
    //
    // User list.
    // 
    public V5VidyoUserStatisticsInfoCli[] userStats;
    //
    // Virtual video source stats.
    // 
    public V5VidyoLocalVideoSourceStatisticsInfoCli[] virtualVideoSourceStats;

    /// <summary>
    /// This is the root of the statistics tree, and building it walks every nested list at once.
    /// The record is laid out with 24-byte string slots and 12-byte list slots. The user list at
    /// 400 and the virtual source list at 412 come after timeStamp at 376. The conference record
    /// embeds this one at offset 0 and places more data from 424 onward, so this layout must end
    /// before 424.
    /// </summary>
    internal unsafe V5VidyoStatisticsInfoCli(V5VidyoStatisticsInfo* src)
    {
      applicationTag = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)(src)));
      buildTag = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 24)));
      bytesReceivedTcp = (ulong)(*((long*)((sbyte*)src + 48)));
      bytesReceivedUdp = (ulong)(*((long*)((sbyte*)src + 56)));
      bytesSentTcp = (ulong)(*((long*)((sbyte*)src + 64)));
      bytesSentUdp = (ulong)(*((long*)((sbyte*)src + 72)));
      connectTime = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 80)));
      id = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 104)));
      libraryVersion = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 128)));
      loginTimeConsumedMs = (ulong)(*((long*)((sbyte*)src + 216)));
      maxBitRate = (ulong)(*((long*)((sbyte*)src + 224)));
      maxEncodePixelRateInitial = (ulong)(*((long*)((sbyte*)src + 232)));
      mediaEnableTimeConsumedMs = (ulong)(*((long*)((sbyte*)src + 240)));
      mediaRouteAcquireTimeConsumedMs = (ulong)(*((long*)((sbyte*)src + 248)));
      osName = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 256)));
      osVersion = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 280)));
      processorBrand = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 304)));
      processorLogicalCores = (uint)(*((int*)((sbyte*)src + 328)));
      processorModel = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 332)));
      processorPhysicalCores = (uint)(*((int*)((sbyte*)src + 356)));
      processorSpeed = (uint)(*((int*)((sbyte*)src + 360)));
      roomEnterTimeConsumedMs = (ulong)(*((long*)((sbyte*)src + 368)));
      timeStamp = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 376)));
      {
        // Camera, monitor, window share and virtual source lists all share one native list type,
        // so all of them go through ecq and ecp.
        var items = (V5VidyoStatisticsInfo*)((sbyte*)src + 152);
        var size = Module1.ecq((std.fx*)items);
        localCameraStats = new V5VidyoLocalVideoSourceStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          localCameraStats[i] = new V5VidyoLocalVideoSourceStatisticsInfoCli(Module1.ecp((std.fx*)items, i));
        }
      }
      {
        var items = (V5VidyoStatisticsInfo*)((sbyte*)src + 164);
        var size = Module1.eco((std.fw*)items);
        localMicrophoneStats = new V5VidyoLocalMicrophoneStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          localMicrophoneStats[i] = new V5VidyoLocalMicrophoneStatisticsInfoCli(Module1.ecn((std.fw*)items, i));
        }
      }
      {
        var items = (V5VidyoStatisticsInfo*)((sbyte*)src + 176);
        var size = Module1.ecm((std.fv*)items);
        localSpeakerStats = new V5VidyoLocalSpeakerStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          localSpeakerStats[i] = new V5VidyoLocalSpeakerStatisticsInfoCli(Module1.ecl((std.fv*)items, i));
        }
      }
      {
        var items = (V5VidyoStatisticsInfo*)((sbyte*)src + 188);
        var size = Module1.ecq((std.fx*)items);
        localMonitorStats = new V5VidyoLocalVideoSourceStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          localMonitorStats[i] = new V5VidyoLocalVideoSourceStatisticsInfoCli(Module1.ecp((std.fx*)items, i));
        }
      }
      {
        var items = (V5VidyoStatisticsInfo*)((sbyte*)src + 200);
        var size = Module1.ecq((std.fx*)items);
        localWindowShareStats = new V5VidyoLocalVideoSourceStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          localWindowShareStats[i] = new V5VidyoLocalVideoSourceStatisticsInfoCli(Module1.ecp((std.fx*)items, i));
        }
      }
      {
        // Users hold rooms, and rooms hold participants, so this loop converts most of the tree.
        var items = (V5VidyoStatisticsInfo*)((sbyte*)src + 400);
        var size = Module1.eck((std.fu*)items);
        userStats = new V5VidyoUserStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          userStats[i] = new V5VidyoUserStatisticsInfoCli(Module1.ecj((std.fu*)items, i));
        }
      }
      {
        var items = (V5VidyoStatisticsInfo*)((sbyte*)src + 412);
        var size = Module1.ecq((std.fx*)items);
        virtualVideoSourceStats = new V5VidyoLocalVideoSourceStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          virtualVideoSourceStats[i] = new V5VidyoLocalVideoSourceStatisticsInfoCli(Module1.ecp((std.fx*)items, i));
        }
      }
    }

    public V5VidyoStatisticsInfoCli()
    {
    }
  }
