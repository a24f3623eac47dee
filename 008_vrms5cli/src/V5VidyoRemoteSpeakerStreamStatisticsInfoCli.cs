using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoRemoteSpeakerStreamStatisticsInfo internal structure
  //
  public class V5VidyoRemoteSpeakerStreamStatisticsInfoCli
  {
    public uint bitsPerSample;
    public uint codecDtx;
    public string codecName;
    public uint codecQualitySetting;
    //
    // The remote speaker user name.
    // 
    public string name;
    public uint numberOfChannels;
    public uint sampleRate;
    public uint sendNetworkBitRate;
    //
    // Average round trip delay(microsecond) in sending packets from the
    // client to the Vidyo Video Router and back to the client, including
    // the processing time of the Vidyo Video Router and a delay caused
    // by the packet retransmission.
    // 
    public long sendNetworkRtt;

    /// <summary>
    /// Two int fields come first, then the codec name string at 8 and the speaker name at 36. The
    /// round trip time is an 8-byte signed value at 72.
    /// </summary>
    internal unsafe V5VidyoRemoteSpeakerStreamStatisticsInfoCli(V5VidyoRemoteSpeakerStreamStatisticsInfo* src)
    {
      bitsPerSample = (uint)(*((int*)(src)));
      codecDtx = (uint)(*((int*)((sbyte*)src + 4)));
      codecName = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 8)));
      codecQualitySetting = (uint)(*((int*)((sbyte*)src + 32)));
      name = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 36)));
      numberOfChannels = (uint)(*((int*)((sbyte*)src + 60)));
      sampleRate = (uint)(*((int*)((sbyte*)src + 64)));
      sendNetworkBitRate = (uint)(*((int*)((sbyte*)src + 68)));
      sendNetworkRtt = (long)(*((long*)((sbyte*)src + 72)));
    }

    public V5VidyoRemoteSpeakerStreamStatisticsInfoCli()
    {
    }
  }
