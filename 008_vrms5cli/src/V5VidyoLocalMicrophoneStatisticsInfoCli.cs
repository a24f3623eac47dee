/*
 * Copies one native local microphone statistics record into managed fields read at fixed byte
 * offsets. It also builds one managed object for each remote speaker stream in the embedded native
 * list. Integers are read as signed 32-bit values and reinterpreted as unsigned, and strings pass
 * through Module1.dta and the UTF-8 converter.
 */
using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoLocalMicrophoneStatisticsInfo internal structure
  //
  public class V5VidyoLocalMicrophoneStatisticsInfoCli
  {
    public uint aecEchoCoupling;
    public uint agcAverageGain;
    public uint bitsPerSample;
    public string format;
    //
    // Vidyo specific id of the microphone.
    // 
    public string id;
    //
    // The microphone friendly name.
    // 
    public string name;
    public uint noiseSuppressionSnr;
    public uint numberOfChannels;
    public V5VidyoRemoteSpeakerStreamStatisticsInfoCli[] remoteSpeakerStreams;
    public uint sampleRateMeasured;
    public uint sampleRateSet;

    internal unsafe V5VidyoLocalMicrophoneStatisticsInfoCli(V5VidyoLocalMicrophoneStatisticsInfo* src)
    {
      aecEchoCoupling = (uint)(*((int*)(src)));
      agcAverageGain = (uint)(*((int*)((sbyte*)src + 4)));
      bitsPerSample = (uint)(*((int*)((sbyte*)src + 8)));
      // Each string field spans 24 bytes in the native record, which puts format, id and name at
      // 12, 36 and 60.
      format = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 12)));
      id = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 36)));
      name = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 60)));
      noiseSuppressionSnr = (uint)(*((int*)((sbyte*)src + 84)));
      numberOfChannels = (uint)(*((int*)((sbyte*)src + 88)));
      // The sample rates sit after the 12-byte list at 92, so they are read at 104 and 108, out of
      // declaration order.
      sampleRateMeasured = (uint)(*((int*)((sbyte*)src + 104)));
      sampleRateSet = (uint)(*((int*)((sbyte*)src + 108)));
      {
        var items = (V5VidyoLocalMicrophoneStatisticsInfo*)((sbyte*)src + 92);
        // Module1.ecs gives the stream count, and a count of zero leaves an empty array.
        var size = Module1.ecs((std.fy*)items);
        remoteSpeakerStreams = new V5VidyoRemoteSpeakerStreamStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          // Each element pointer from Module1.ecr is read field by field into a new managed stream
          // object.
          remoteSpeakerStreams[i] = new V5VidyoRemoteSpeakerStreamStatisticsInfoCli(Module1.ecr((std.fy*)items, i));
        }
      }
    }

    /// <summary>
    /// Strings and remoteSpeakerStreams stay null.
    /// </summary>
    public V5VidyoLocalMicrophoneStatisticsInfoCli()
    {
    }
  }
