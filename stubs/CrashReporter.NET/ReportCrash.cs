// Stand-in for CrashReporterDotNET.ReportCrash (CrashReporter.NET library): only the members V5LiteCommon calls.
// SendWithOutPermission posts the report as form fields to the address given, without asking the user.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;

namespace CrashReporterDotNET
{
    public class ReportCrash
    {
        private string logDirectory;

        public string DeveloperMessage { get; set; }

        public void SetLogDirectory(string directory)
        {
            logDirectory = directory;
        }

        public void SendWithOutPermission(Exception exception, string postAddress)
        {
            var report = new NameValueCollection
            {
                { "exception", exception.ToString() },
                { "developerMessage", DeveloperMessage },
                { "applicationName", AppDomain.CurrentDomain.FriendlyName },
                { "osVersion", Environment.OSVersion.ToString() },
            };
            // The newest log file goes with the report.
            if (!string.IsNullOrEmpty(logDirectory) && Directory.Exists(logDirectory))
            {
                var newest = new DirectoryInfo(logDirectory).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
                if (newest != null)
                {
                    using (var reader = new StreamReader(newest.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        report.Add("log", reader.ReadToEnd());
                    }
                }
            }
            // Sent silently: a failed post is dropped, as the library does without permission UI.
            try
            {
                using (var client = new WebClient())
                {
                    client.UploadValues(postAddress, report);
                }
            }
            catch (WebException)
            {
            }
        }
    }
}
