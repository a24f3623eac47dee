/*
 * Describes a log file destination: its path, how many archives to keep and the size at which it
 * rotates, all fixed at construction.
 */
namespace V5LiteCommon.Logging
{
    public class FileTarget : Target
    {
        public string OutputPath { get; private set; }
        public int MaxArchives { get; private set; }
        public int RotateThresholdSize { get; private set; }

        public FileTarget(string outputPath, int maxArchives, int rotateThresholdSize)
        {
            OutputPath = outputPath;
            MaxArchives = maxArchives;
            RotateThresholdSize = rotateThresholdSize;
        }
    }
}
