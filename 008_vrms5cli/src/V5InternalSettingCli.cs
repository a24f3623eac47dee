/*
 * Holds six unsigned limits, filled by V5AdjusterInformationCli from consecutive 4-byte native
 * fields.
 */
using libv5liteWrapper;

#pragma warning disable

  //
  // V5InternalSetting internal structure
  //
  public class V5InternalSettingCli
  {
    public uint maxLocalCameraWidth;
    public uint maxLocalCameraHeight;
    public uint maxLocalCameraFrameRate;
    public uint maxCameraViewCount;
    public uint maxSendBitRate;
    public uint maxReceiveBitRate;

  }
