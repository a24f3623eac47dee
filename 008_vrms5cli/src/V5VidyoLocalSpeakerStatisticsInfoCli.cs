/*
 * Reads a native local speaker statistics record into managed fields at fixed byte offsets. The
 * record has three strings and four 32-bit values, reinterpreted as unsigned, and no nested lists.
 */
using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoLocalSpeakerStatisticsInfo internal structure
  //
  public class V5VidyoLocalSpeakerStatisticsInfoCli
  {
    public uint bitsPerSample;
    public string format;
    //
    // Vidyo specific id of the speaker.
    // 
    public string id;
    //
    // The speaker friendly name.
    // 
    public string name;
    public uint numberOfChannels;
    public uint sampleRateMeasured;
    public uint sampleRateSet;

    internal unsafe V5VidyoLocalSpeakerStatisticsInfoCli(V5VidyoLocalSpeakerStatisticsInfo* src)
    {
      bitsPerSample = (uint)(*((int*)(src)));
      // String fields take 24 bytes each, which places format, id and name at 4, 28 and 52, and
      // numberOfChannels at 76.
      format = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 4)));
      id = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 28)));
      name = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 52)));
      numberOfChannels = (uint)(*((int*)((sbyte*)src + 76)));
      sampleRateMeasured = (uint)(*((int*)((sbyte*)src + 80)));
      sampleRateSet = (uint)(*((int*)((sbyte*)src + 84)));
    }

    /// <summary>
    /// Strings stay null and numbers stay zero.
    /// </summary>
    public V5VidyoLocalSpeakerStatisticsInfoCli()
    {
    }
  }
