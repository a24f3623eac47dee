/*
 * Copies a native participant statistics record into managed form. Four strings are read at fixed
 * offsets, and three embedded lists are expanded into arrays of camera, microphone and window
 * share statistics. The camera and window share lists use the same element type and the same pair
 * of Module1 functions, so they differ only in their start offset.
 */
using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoParticipantStatisticsInfo internal structure
  //
  public class V5VidyoParticipantStatisticsInfoCli
  {
    public string displayName;
    //
    // Vidyo specific id of the participant.
    // 
    public string id;
    //
    // User name of the participant.
    // 
    public string name;
    //
    // Remote camera video source stats.
    // 
    public V5VidyoRemoteVideoSourceStatisticsInfoCli[] remoteCameraStats;
    //
    // Remote microphone stats.
    // 
    public V5VidyoRemoteMicrophoneStatisticsInfoCli[] remoteMicrophoneStats;
    //
    // Remote window share stats.
    // 
    public V5VidyoRemoteVideoSourceStatisticsInfoCli[] remoteWindowShareStats;
    public string userId;

    internal unsafe V5VidyoParticipantStatisticsInfoCli(V5VidyoParticipantStatisticsInfo* src)
    {
      displayName = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)(src)));
      id = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 24)));
      name = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 48)));
      // userId is read at 108, after the three 12-byte lists that occupy 72–107.
      userId = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 108)));
      {
        var items = (V5VidyoParticipantStatisticsInfo*)((sbyte*)src + 72);
        // For the camera list at 72, Module1.ede gives the count and Module1.edd gives element i.
        var size = Module1.ede((std.ge*)items);
        remoteCameraStats = new V5VidyoRemoteVideoSourceStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          remoteCameraStats[i] = new V5VidyoRemoteVideoSourceStatisticsInfoCli(Module1.edd((std.ge*)items, i));
        }
      }
      {
        var items = (V5VidyoParticipantStatisticsInfo*)((sbyte*)src + 84);
        // The microphone list at 84 uses Module1.edc and Module1.edb and yields
        // V5VidyoRemoteMicrophoneStatisticsInfoCli objects.
        var size = Module1.edc((std.gd*)items);
        remoteMicrophoneStats = new V5VidyoRemoteMicrophoneStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          remoteMicrophoneStats[i] = new V5VidyoRemoteMicrophoneStatisticsInfoCli(Module1.edb((std.gd*)items, i));
        }
      }
      {
        var items = (V5VidyoParticipantStatisticsInfo*)((sbyte*)src + 96);
        // The window share list at 96 uses the same functions as the camera list, so only the
        // offset tells the two apart. Exchanging 72 and 96 would swap the arrays with no error.
        var size = Module1.ede((std.ge*)items);
        remoteWindowShareStats = new V5VidyoRemoteVideoSourceStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          remoteWindowShareStats[i] = new V5VidyoRemoteVideoSourceStatisticsInfoCli(Module1.edd((std.ge*)items, i));
        }
      }
    }

    /// <summary>
    /// All strings and arrays stay null.
    /// </summary>
    public V5VidyoParticipantStatisticsInfoCli()
    {
    }
  }
