/*
 * Copies one native video source statistics record into managed fields. V5VidyoStatisticsInfoCli
 * uses this same shape for its camera, monitor, window share and virtual source lists. Scalars and
 * strings are read at fixed byte offsets. The two embedded lists, local and remote renderer
 * streams, are each walked with their own count and element functions from Module1.
 */
using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoLocalVideoSourceStatisticsInfo internal structure
  //
  public class V5VidyoLocalVideoSourceStatisticsInfoCli
  {
    public string format;
    public ulong frameIntervalMeasured;
    public ulong frameIntervalSet;
    public uint height;
    //
    // Vidyo specific id of the video source.
    // 
    public string id;
    public V5VidyoLocalRendererStreamStatisticsInfoCli[] localRendererStreams;
    //
    // The video source friendly name.
    // 
    public string name;
    public V5VidyoRemoteRendererStreamStatisticsInfoCli[] remoteRendererStreams;
    public uint targetBitRate;
    //
    // Total number of frames captured.
    // 
    public uint totalFrames;
    public uint width;

    internal unsafe V5VidyoLocalVideoSourceStatisticsInfoCli(V5VidyoLocalVideoSourceStatisticsInfo* src)
    {
      format = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)(src)));
      // Both frame intervals are 64-bit values at 24 and 32, directly after the 24-byte format
      // string, and a negative native value becomes a very large ulong.
      frameIntervalMeasured = (ulong)(*((long*)((sbyte*)src + 24)));
      frameIntervalSet = (ulong)(*((long*)((sbyte*)src + 32)));
      height = (uint)(*((int*)((sbyte*)src + 40)));
      id = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 44)));
      name = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 80)));
      // These offsets skip 68–79 and 104–115, where the two 12-byte stream lists sit.
      targetBitRate = (uint)(*((int*)((sbyte*)src + 116)));
      totalFrames = (uint)(*((int*)((sbyte*)src + 120)));
      width = (uint)(*((int*)((sbyte*)src + 124)));
      {
        var items = (V5VidyoLocalVideoSourceStatisticsInfo*)((sbyte*)src + 68);
        // For local renderer streams, Module1.edg gives the count and Module1.edf gives element i,
        // and a count of zero yields an empty array.
        var size = Module1.edg((std.gf*)items);
        localRendererStreams = new V5VidyoLocalRendererStreamStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          localRendererStreams[i] = new V5VidyoLocalRendererStreamStatisticsInfoCli(Module1.edf((std.gf*)items, i));
        }
      }
      {
        var items = (V5VidyoLocalVideoSourceStatisticsInfo*)((sbyte*)src + 104);
        // The remote renderer list at 104 uses a different pair, Module1.ecu and Module1.ect, to
        // match its different element type.
        var size = Module1.ecu((std.fz*)items);
        remoteRendererStreams = new V5VidyoRemoteRendererStreamStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          // Each element becomes a V5VidyoRemoteRendererStreamStatisticsInfoCli, whose constructor
          // reads codec, frame rate and network fields from that element.
          remoteRendererStreams[i] = new V5VidyoRemoteRendererStreamStatisticsInfoCli(Module1.ect((std.fz*)items, i));
        }
      }
    }

    /// <summary>
    /// Strings and both arrays stay null.
    /// </summary>
    public V5VidyoLocalVideoSourceStatisticsInfoCli()
    {
    }
  }
