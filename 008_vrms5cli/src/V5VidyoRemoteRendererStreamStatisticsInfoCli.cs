using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoRemoteRendererStreamStatisticsInfo internal structure
  //
  public class V5VidyoRemoteRendererStreamStatisticsInfoCli
  {
    /// <summary>
    /// Video codec counters. The names follow the native fields, and no units are given for them.
    /// </summary>
    public uint codecFir;
    public uint codecIFrames;
    public uint codecLayers;
    public uint codecNacks;
    public string codecName;
    public uint fps;
    public uint fpsInput;
    public uint fpsSent;
    public ulong framesDropped;
    public uint height;
    public uint lastHeight;
    public uint lastWidth;
    //
    // Remote user name.
    // 
    public string name;
    public uint sendNetworkBitRate;
    //
    // Average round trip delay(microsecond) in sending packets from the
    // client to the Vidyo Video Router and back to the client, including
    // the processing time of the Vidyo Video Router and a delay caused
    // by the packet retransmission.
    // 
    public long sendNetworkRtt;
    public uint width;

    /// <summary>
    /// Fields are 4-byte ints except the strings (24 bytes at 16 and 76), framesDropped at 56 and
    /// sendNetworkRtt at 104, which are 8 bytes. The gap from 52 to 56 keeps the 8-byte value
    /// aligned.
    /// </summary>
    internal unsafe V5VidyoRemoteRendererStreamStatisticsInfoCli(V5VidyoRemoteRendererStreamStatisticsInfo* src)
    {
      codecFir = (uint)(*((int*)(src)));
      codecIFrames = (uint)(*((int*)((sbyte*)src + 4)));
      codecLayers = (uint)(*((int*)((sbyte*)src + 8)));
      codecNacks = (uint)(*((int*)((sbyte*)src + 12)));
      codecName = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 16)));
      fps = (uint)(*((int*)((sbyte*)src + 40)));
      fpsInput = (uint)(*((int*)((sbyte*)src + 44)));
      fpsSent = (uint)(*((int*)((sbyte*)src + 48)));
      framesDropped = (ulong)(*((long*)((sbyte*)src + 56)));
      height = (uint)(*((int*)((sbyte*)src + 64)));
      lastHeight = (uint)(*((int*)((sbyte*)src + 68)));
      lastWidth = (uint)(*((int*)((sbyte*)src + 72)));
      name = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 76)));
      sendNetworkBitRate = (uint)(*((int*)((sbyte*)src + 100)));
      // The round trip time stays signed, unlike the other counters, so a negative native value
      // comes through unchanged.
      sendNetworkRtt = (long)(*((long*)((sbyte*)src + 104)));
      width = (uint)(*((int*)((sbyte*)src + 112)));
    }

    public V5VidyoRemoteRendererStreamStatisticsInfoCli()
    {
    }
  }
