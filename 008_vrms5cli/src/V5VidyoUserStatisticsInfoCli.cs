using libv5liteWrapper;

#pragma warning disable

  //
  // V5VidyoUserStatisticsInfo internal structure
  //
  public class V5VidyoUserStatisticsInfoCli
  {
    //
    // Fully qualified domain name of the portal host. (Available only)
    // 
    public string host;
    //
    // Vidyo specific id of the user.
    // 
    public string id;
    //
    // TCP port of the portal host. (Available only)
    // 
    public uint port;
    //
    // Room list.
    // 
    public V5VidyoRoomStatisticsInfoCli[] roomStats;
    //
    // The service type. Either "Available" or "Guest".
    // 
    public string serviceType;

    /// <summary>
    /// The room list at 52 lies between port at 48 and serviceType at 64, so field order here does
    /// not follow offset order.
    /// </summary>
    internal unsafe V5VidyoUserStatisticsInfoCli(V5VidyoUserStatisticsInfo* src)
    {
      host = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)(src)));
      id = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 24)));
      port = (uint)(*((int*)((sbyte*)src + 48)));
      serviceType = Utf8UnicodeConverter.ToUnicode(Module1.dta((std.bx*)((sbyte*)src + 64)));
      {
        var items = (V5VidyoUserStatisticsInfo*)((sbyte*)src + 52);
        var size = Module1.ecw((std.ga*)items);
        roomStats = new V5VidyoRoomStatisticsInfoCli[size];
        for (var i = 0u; i < size; i++)
        {
          roomStats[i] = new V5VidyoRoomStatisticsInfoCli(Module1.ecv((std.ga*)items, i));
        }
      }
    }

    public V5VidyoUserStatisticsInfoCli()
    {
    }
  }
