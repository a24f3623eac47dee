/*
 * Implements the whiteboard CLI downloader interface on top of FileDownloader. Each Download call
 * moves to the UI dispatcher, builds a download URL from the current connection parameters and the
 * content id, chooses a local file under the whiteboard work folder, and queues the request. The
 * CLI callback receives the local path, or string.Empty when the download fails. Construction
 * deletes the work folder first, and Dispose() disposes the inner FileDownloader, stopping its
 * loop.
 */
using System;
using System.IO;
using System.Windows;
using VM5Logging = V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard
{
    public class WBPageFileDownloader : libvm5wbWrapper.IDownloaderCli, IDisposable
    {
        FileDownloader downloader;

        private libv5liteWrapper.ILibV5Lite libv5Lite;

        public WBPageFileDownloader(libv5liteWrapper.ILibV5Lite libv5Lite)
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] WBPageFileDownloader.WBPageFileDownloader()");

            this.libv5Lite = libv5Lite;
            this.downloader = new FileDownloader();

            // Removes files from earlier runs, so FileDownloader does not treat them as already
            // downloaded.
            this.Clear();
            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] WBPageFileDownloader.WBPageFileDownloader()");
        }

        ~WBPageFileDownloader()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing && this.downloader != null)
            {
                this.downloader.Dispose();
            }
        }

        /// <summary>
        /// Passed straight through; affects only downloads that start afterwards.
        /// </summary>
        public void SetProxySetting(bool useWebProxy, string address, ushort port, System.Net.ICredentials credential)
        {
            this.downloader.SetProxySetting(useWebProxy, address, port, credential);
        }

        public void Download(string url, string dirName, libvm5wbWrapper.IDownloaderCli.DownloadCallbackDelegate callBack)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                Logging.Instance.Log(VM5Logging.Level.Func, "[In] WBPageFileDownloader.Download()");

                // Read on each call, so the current token and conference id are used for every
                // download.
                var connectionParam = this.libv5Lite.GetConnectionParam();

                var contentsURL = connectionParam.WBContentBaseURL;
                var token = connectionParam.Token;
                var conferenceId = connectionParam.ConferenceID;

                // The content id is appended as the contentID query value; the base URL is used as
                // given, followed by the three parameters.
                var downloadUrl = string.Format("{0}&token={1}&conferenceID={2}&contentID={3}", contentsURL, token, conferenceId, url);
                // Same URL with the token replaced by asterisks, so the token is not written to
                // the log.
                var loggedUrl = string.Format("{0}&token=***&conferenceID={1}&contentID={2}", contentsURL, conferenceId, url);
                Logging.Instance.Log(VM5Logging.Level.Func, "WBPageFileDownloader#Download downloadUrl : {0}", loggedUrl);


                var workFolderPath = PathTool.AppendBackSlashIfNotEndWith(CustomConstants.GetWhiteboardWorkFolderPathIfNotExistMake());
                var outFolderPath = PathTool.AppendBackSlashIfNotEndWith(workFolderPath + dirName);
                PathTool.PrepareFolder(outFolderPath);
                // The same dirName and content id always give the same file, so repeated requests
                // share one download or reuse the finished file.
                string fileName = outFolderPath + this.GenerateFileName(url);

                Logging.Instance.Log(VM5Logging.Level.Func,
                    "WBPageFileDownloader#Download fileName : {0}", fileName);

                FileDownloader.Param param = new FileDownloader.Param();
                param.URI = downloadUrl;
                param.Path = fileName;
                // Wraps the CLI delegate as Action<string>, so FileDownloader calls it with the
                // local path.
                param.Callback = callBack.Invoke;

                this.downloader.Download(param);

                Logging.Instance.Log(VM5Logging.Level.Func, "[Out] WBPageFileDownloader.Download()");
            }));
        }

        /// <summary>
        /// ホワイトボードの作業フォルダを削除しておく
        /// </summary>
        public void Clear()
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] WBPageFileDownloader.Clear()");

            // ビルドパス生成
            string actualPath = PathTool.AppendBackSlashIfNotEndWith(CustomConstants.GetWhiteboardWorkFolderPathIfNotExistMake());
            if (Directory.Exists(actualPath))
            {
                try
                {
                    // Recursive delete; any failure is ignored and construction goes on with
                    // whatever files remain.
                    Directory.Delete(actualPath, true);
                }
                catch (Exception)
                {

                }
            }

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] WBPageFileDownloader.Clear()");
        }

        private string GenerateFileName(string url)
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] WBPageFileDownloader.GenerateFileName()");

            // Keeps the text after the last slash or backslash and adds .pdf; for example "a/b/c"
            // gives "c.pdf".
            string fileName = Path.GetFileName(url);

            fileName = fileName + ".pdf";

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] WBPageFileDownloader.GenerateFileName()");

            return fileName;
        }

    }
}
