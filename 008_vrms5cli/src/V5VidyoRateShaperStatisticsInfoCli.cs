using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoRateShaperStatisticsInfo internal structure
  //
  public class V5VidyoRateShaperStatisticsInfoCli
  {
    //
    // Average packet delay(microsecond) for normal packets.
    // 
    public uint delayNormal;
    //
    // Average packet delay(microsecond) for retransmission packets.
    // 
    public uint delayRetransmit;
    //
    // Number of dropped non-retransmission packets.
    // 
    public uint dropNormal;
    //
    // Total number of normal packets.
    // 
    public uint packetsNormal;
    //
    // Total number of retransmission packets.
    // 
    public uint packetsRetransmit;

    /// <summary>
    /// Five consecutive 4-byte counters, 20 bytes in all. The room record reads three of these back
    /// to back at 304, 324 and 344.
    /// </summary>
    internal unsafe V5VidyoRateShaperStatisticsInfoCli(V5VidyoRateShaperStatisticsInfo* src)
    {
      // Each value is read as a signed int and cast to uint, so the bit pattern is kept and a
      // native value above int.MaxValue is not lost.
      delayNormal = (uint)(*((int*)(src)));
      delayRetransmit = (uint)(*((int*)((sbyte*)src + 4)));
      dropNormal = (uint)(*((int*)((sbyte*)src + 8)));
      packetsNormal = (uint)(*((int*)((sbyte*)src + 12)));
      packetsRetransmit = (uint)(*((int*)((sbyte*)src + 16)));
    }

    public V5VidyoRateShaperStatisticsInfoCli()
    {
    }
  }
