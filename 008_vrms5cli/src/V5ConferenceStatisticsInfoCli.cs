/*
 * Builds the managed view of one native conference statistics record by passing pointers at fixed
 * byte offsets to the constructors of its three parts.
 */
using libv5liteWrapper;

#pragma warning disable

 //
  // V5ConferenceStatisticsInfo internal structure
  //
  public class V5ConferenceStatisticsInfoCli
  {
	  //
    // Vidyo statistics information.
    // 
    public V5VidyoStatisticsInfoCli vidyoStatisticsInfo;
    //
    // Dynamic participant order information.
    // 
    public V5VidyoDynamicParticipantOrderInfoCli vidyoDynamicParitipantOrderInfo;
    public V5AdjusterInformationCli adjusterInformation;

    internal unsafe V5ConferenceStatisticsInfoCli(V5ConferenceStatisticsInfo* confStatInfo)
    {
    
      vidyoStatisticsInfo = new V5VidyoStatisticsInfoCli((V5VidyoStatisticsInfo*)confStatInfo);
      // The participant order info starts at 424 and the adjuster block starts at 436, which
      // leaves 12 bytes for the order info.
      vidyoDynamicParitipantOrderInfo = new V5VidyoDynamicParticipantOrderInfoCli((V5VidyoDynamicParticipantOrderInfo*)((sbyte*)confStatInfo + 424));
      adjusterInformation = new V5AdjusterInformationCli((V5AdjusterInformation*)((sbyte*)confStatInfo + 436));
    }

    /// <summary>
    /// All three parts stay null.
    /// </summary>
    public V5ConferenceStatisticsInfoCli()
    {
    }
  }
