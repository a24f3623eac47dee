/*
 * Looks up the model and serial number of the disk holding the system drive by walking WMI
 * association classes. The walk goes from logical disk to partition, from partition to disk drive,
 * and from disk drive to physical media. Each step queries every association instance and keeps
 * those whose DeviceID matches the object found in the step before. Both properties stay null when
 * nothing matches.
 */
using System;
using System.Management;

namespace V5LiteCommon.Util
{
    public class SystemDriveDiskInfo
    {
        public string Model { get; private set; }
        public string SerialNumber { get; private set; }

        public SystemDriveDiskInfo()
        {
            // SystemDrive holds a value such as "C:", the same form as the logical disk DeviceID
            // it is compared with.
            string systemDriveLetter = Environment.GetEnvironmentVariable("SystemDrive");

            var diskPartitions = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition");
            foreach (ManagementObject partition in diskPartitions.Get())
            {
                // In Win32_LogicalDiskToPartition the Dependent is the logical disk's object path
                // and the Antecedent is the partition's. Binding a path yields the full object.
                var siblingObject = new ManagementObject((string)partition["Dependent"]);
                if (siblingObject["DeviceID"].ToString() != systemDriveLetter)
                    continue;

                // This object is the partition that holds the system drive.
                var physicalDrives = new ManagementObject((string)partition["Antecedent"]);

                var physicalToPartition = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDriveToDiskPartition");
                foreach (ManagementObject tmpUnit in physicalToPartition.Get())
                {
                    // In Win32_DiskDriveToDiskPartition the Dependent is a partition and the
                    // Antecedent is a disk drive, so matching partition DeviceIDs finds the drive
                    // holding the system partition.
                    var tmp_partition = new ManagementObject((string)tmpUnit["Dependent"]);
                    if (physicalDrives["DeviceID"].ToString() != tmp_partition["DeviceID"].ToString())
                        continue;

                    var physicalDrive = new ManagementObject((string)tmpUnit["Antecedent"]);

                    // Win32_DiskDrivePhysicalMedia links a disk drive (the Dependent) to its
                    // physical media. This query runs again for every matching partition.
                    var physicalToMedia = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrivePhysicalMedia");
                    foreach (ManagementObject tmpDisk in physicalToMedia.Get())
                    {
                        var tmp_physical = new ManagementObject((string)tmpDisk["Dependent"]);
                        if (physicalDrive["DeviceID"].ToString() != tmp_physical["DeviceID"].ToString())
                            continue;

                        var physicalMedia = new ManagementObject((string)tmpUnit["Antecedent"]);
                        if (physicalMedia["Model"] != null)
                        {
                            // Model and SerialNumber are read from the disk drive object, not from
                            // physicalMedia.
                            Model = (string)physicalDrive["Model"];
                        }
                        if (physicalMedia["SerialNumber"] != null)
                        {
                            SerialNumber = (string)physicalDrive["SerialNumber"];
                        }
                        // Only the innermost loop stops here, so the outer loops keep scanning and
                        // a later match would overwrite both values.
                        break;
                    }
                }
            }
        }
    }
}
