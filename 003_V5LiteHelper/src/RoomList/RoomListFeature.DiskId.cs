using System;
using System.Management;
using V5LiteCommon;

namespace V5LiteHelper.RoomList
{
    public partial class RoomListFeature
    {
        /// <summary>
        /// システムドライブのボリュームシリアル番号（保存する認証情報の暗号鍵の一部）。
        /// WMI が使えない環境ではシステムドライブ名を返す。
        /// </summary>
        private static string GetSystemDriveDiskId()
        {
            string systemDrive = Environment.GetEnvironmentVariable("SystemDrive") ?? string.Empty;
            try
            {
                using (var disk = new ManagementObject($"Win32_LogicalDisk.DeviceID=\"{systemDrive}\""))
                {
                    return disk["VolumeSerialNumber"]?.ToString() ?? systemDrive;
                }
            }
            catch (Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, "RoomListFeature#GetSystemDriveDiskId WMI error : {0}", e.Message);
                return systemDrive;
            }
        }
    }
}
