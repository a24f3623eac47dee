/*
 * Recreates an empty, fixed capture folder and hands out sequential bitmap file paths inside it,
 * numbered from 0001 and restarting at 0001 each time the folder is prepared.
 */
using System.IO;

namespace V5Lite.Whiteboard.Body
{
    public class SampleCaptureHelper
    {
        private const string Folder = @"c:\tempWBLegacy";

        private int no = 1;

        public void PrepareFolder()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
                while (Directory.Exists(Folder)) ;
            }
            Directory.CreateDirectory(Folder);
            while (!Directory.Exists(Folder)) ;
            no = 1;
        }

        public string GetFileName()
        {
            // With no = 7 the name ends in 0007.bmp, and the counter then moves to 8.
            var ret = Folder + @"\" + $"{no:0000}" + ".bmp";
            no++;
            return ret;
        }
    }
}
