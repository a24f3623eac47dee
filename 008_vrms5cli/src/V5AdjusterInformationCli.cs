/*
 * Copies two consecutive native blocks of six 32-bit integers into two V5InternalSettingCli
 * objects. The block at offsets 0–20 becomes mamualSetting and the block at 24–44 becomes
 * adjustedSetting, so info must point to at least 48 readable bytes. Each value is read as a
 * signed int and then reinterpreted as uint, so a native -1 reads as 4294967295.
 */
using libv5liteWrapper;

#pragma warning disable

  //
  // V5AdjusterInformation internal structure
  //
  public class V5AdjusterInformationCli
  {
    public V5InternalSettingCli mamualSetting;
    public V5InternalSettingCli adjustedSetting;
    /// <summary>
    /// Leaves both settings null.
    /// </summary>
    public V5AdjusterInformationCli() { } // filled by the engine stand-in

    internal unsafe V5AdjusterInformationCli(V5AdjusterInformation* info)
    {
      {
        var item = new V5InternalSettingCli();
        item.maxLocalCameraWidth = (uint)(*((int*)(info)));
        item.maxLocalCameraHeight = (uint)(*((int*)((sbyte*)info + 4)));
        item.maxLocalCameraFrameRate = (uint)(*((int*)((sbyte*)info + 8)));
        item.maxCameraViewCount = (uint)(*((int*)((sbyte*)info + 12)));
        item.maxSendBitRate = (uint)(*((int*)((sbyte*)info + 16)));
        item.maxReceiveBitRate = (uint)(*((int*)((sbyte*)info + 20)));
	    mamualSetting = item;
      }
      {
        var item = new V5InternalSettingCli();
        // The second block starts at 24 because the first block holds six fields of 4 bytes each.
        item.maxLocalCameraWidth = (uint)(*((int*)((sbyte*)info + 24)));
        item.maxLocalCameraHeight = (uint)(*((int*)((sbyte*)info + 28)));
        item.maxLocalCameraFrameRate = (uint)(*((int*)((sbyte*)info + 32)));
        item.maxCameraViewCount = (uint)(*((int*)((sbyte*)info + 36)));
        item.maxSendBitRate = (uint)(*((int*)((sbyte*)info + 40)));
        item.maxReceiveBitRate = (uint)(*((int*)((sbyte*)info + 44)));
	    adjustedSetting = item;
      }
    }
  }
