/*
 * Gets the serial number of the system drive's disk for use as part of a key, and falls back to
 * the drive name when no serial is available.
 */
using System;
using V5LiteCommon;
using V5LiteCommon.Util;

namespace V5LiteHelper.RoomList
{
    public partial class RoomListFeature
    {
        /// <summary>
        /// システムドライブのディスクのシリアル番号（保存する認証情報の暗号鍵の一部）。
        /// WMI が使えない環境ではシステムドライブ名を返す。
        /// </summary>
        private static string GetSystemDriveDiskId()
        {
            string systemDrive = Environment.GetEnvironmentVariable("SystemDrive") ?? string.Empty;
            try
            {
                // A null serial number and a WMI exception both lead to the drive name, and an
                // unset SystemDrive variable gives an empty string.
                return new SystemDriveDiskInfo().SerialNumber ?? systemDrive;
            }
            catch (Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, "RoomListFeature#GetSystemDriveDiskId WMI error : {0}", e.Message);
                return systemDrive;
            }
        }
    }
}
