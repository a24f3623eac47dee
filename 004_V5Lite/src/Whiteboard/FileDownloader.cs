/*
 * Queues file downloads and runs them in the background, with at most MaxExecuteNum in progress at
 * once, and calls each request's callback with the local path when the file is ready.
 * Download(Param) enqueues a request and signals autoResetEvent. MainLoop, started by Start on a
 * pool task, wakes on each signal and hands queued requests to CoreAction, which moves the work to
 * the UI dispatcher. There a request joins a download already running for its path, finishes at
 * once from an existing non-empty file, or starts a WebClient download. Each completion lowers
 * excuteNum and signals the loop again; lockObj guards the queue, the counter and the helper
 * across both threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using VM5Logging = V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard
{
    public class FileDownloader : IDisposable
    {
        /// <summary>
        /// Cap on requests handed out and not yet completed; requests beyond it wait in
        /// paramsQueue.
        /// </summary>
        private const int MaxExecuteNum = 5;

        private object lockObj = new object();
        private Queue<Param> paramsQueue = new Queue<Param>();
        /// <summary>
        /// Auto-reset, so one Set releases a single wait; several Download calls before the loop
        /// wakes collapse into one wake-up.
        /// </summary>
        private AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        private volatile bool isRunning;
        private CancellationTokenSource cts;
        /// <summary>
        /// Requests handed to CoreAction whose callbacks have not yet run; raised in MainLoop,
        /// lowered in OnCompleted.
        /// </summary>
        private int excuteNum;

        //プロキシー設定
        private bool useWebProxy;
        private string address;
        private ushort port;
        private ICredentials credentials;

        /// <summary>
        /// Maps each path being downloaded to every callback waiting on it; used only under
        /// lockObj.
        /// </summary>
        private DownloadHelper helper = new DownloadHelper();


        /**
         * 構造体で引数を渡す理由は、取得できるデータが増えたときに、メソッド引数が増えるのを防ぐためです。
         */
        public struct Param
        {
            //ファイルのURL
            public string URI;

            //ローカルのファイルパス
            public string Path;
            
            //ダウンロード終了後に実行するコールバック
            public Action<string> Callback;
        }

        public FileDownloader()
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] FileDownloader.FileDownloader()");


            // The loop runs from construction on, so Download can be called right away.
            this.Start();

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] FileDownloader.FileDownloader()");


        }

        ~FileDownloader()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stop runs on both paths, including the finalizer, so the loop ends; the event and token
        /// source are disposed only from Dispose().
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            //内部のスレッドは確実に止めておく
            this.Stop();

            if (diposing)
            {
                if (this.autoResetEvent != null)
                {
                    this.autoResetEvent.Dispose();
                }

                if (this.cts != null)
                {
                    this.cts.Dispose();
                }
            }
        }


        public void SetProxySetting(bool useWebProxy, string address, ushort port, ICredentials credentials)
        {
            Logging.Instance.Log(VM5Logging.Level.Func, " FileDownloader.SetProxySetting useWebProxy:{0}, address:{1}, port:{2}",
                this.useWebProxy, this.address, this.port);

            // Read by each later download, so a new setting affects only downloads that start
            // after it.
            this.useWebProxy = useWebProxy;
            this.address = address;
            this.port = port;
            this.credentials = credentials;

        }


        public void Download(Param param)
        {
            lock (lockObj)
            {
                this.paramsQueue.Enqueue(param);
                // Set inside the lock so the loop cannot miss a request enqueued after it drained
                // the queue.
                this.autoResetEvent.Set();
            }
        }

        /// <summary>
        /// スレッド起動
        /// </summary>
        public void Start()
        {
            lock (lockObj)
            {
                // A second Start while running does nothing; a Start after Stop drops requests
                // still queued and resets the counter.
                if (!this.isRunning)
                {
                    this.paramsQueue.Clear();
                    this.cts = new CancellationTokenSource();
                    this.excuteNum = 0;
                    this.isRunning = true;

                    Task.Factory.StartNew(() =>
                    {
                        this.MainLoop();
                    });

                }
            }

        }

        /// <summary>
        /// スレッド停止
        /// </summary>
        public void Stop()
        {
            lock (lockObj)
            {
                if (cts != null)
                {
                    this.cts.Cancel();
                }

                this.isRunning = false;
                // Wakes the loop so it sees isRunning false and exits, even with nothing queued.
                this.autoResetEvent.Set();
            }
        }

        /// <summary>
        /// 処理実行部
        /// </summary>
        private void MainLoop()
        {
            // The inner while drains as many queued requests as the cap allows on each wake-up.
            while (this.autoResetEvent.WaitOne())
            {
                lock (lockObj)
                {
                    //停止要求時は isRunning が false になるので、ループを抜ける

                    if (!this.isRunning) { break; }

                    while (0 < paramsQueue.Count)
                    {
                        // Example: with 7 queued and none running, 5 are handed out and 2 stay;
                        // when one completes the count drops to 4, the loop wakes and hands out
                        // one more.
                        if (MaxExecuteNum <= this.excuteNum)
                        {
                            break;
                        }

                        var param = this.paramsQueue.Dequeue();
                        this.CoreAction(param);
                        // Counted even for requests that later join a running download or finish
                        // from an existing file, since each reaches OnCompleted exactly once.
                        this.excuteNum++;
                    }
                }
            }
        }

        private void CoreAction(Param param)
        {
            // BeginInvoke returns at once, so the loop is not held up; the lambda takes lockObj on
            // the UI thread after the loop releases it.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                string path = param.Path;
                Uri uri = new Uri(param.URI);
        
                lock (lockObj)
                {
                    // The helper holds a path only while its download runs, because GetActions
                    // removes it on completion.
                    if (!this.helper.Exists(path))
                    {
                        // A non-empty file already at the path completes the request at once, with
                        // no network access.
                        if (this.FileExists(path))
                        {
                            this.OnCompleted(param.Callback, param.Path);
                            return;
                        }

                        this.helper.Add(path, param.Callback);
                        this.Download(uri, path);

                    }
                    else
                    {
                        // A second request for a path being downloaded only adds its callback; all
                        // of them run when that single download finishes.
                        this.helper.Add(path, param.Callback);
                    }
                }
   
            }));
        }

        

        /// <summary>
        /// A zero-length file counts as missing, so it is downloaded again.
        /// </summary>
        private bool FileExists(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            FileInfo fi = new FileInfo(fileName);
            if (fi.Length <= 0)
            {
                return false;
            }

            return true;
        }

        private void Download(Uri uri, string fileName)
        {
            // A new WebClient for each download, with the proxy settings current at this moment.
            WebClient webClient = new WebClient();

            //プロキシ設定
            if (useWebProxy)
            {
                WebProxy wp = new WebProxy(
                string.Format(@"http://{0}:{1}", address, port));
                wp.Credentials = credentials;
                webClient.Proxy = wp;
            }
            else
            {
                // A null Proxy makes WebClient connect directly, without the system default proxy.
                webClient.Proxy = null;
            }

            webClient.DownloadFileCompleted +=
                (object sender, AsyncCompletedEventArgs e) =>
                {
                    Logging.Instance.Log(VM5Logging.Level.Func, "FileDownloader#CoreAction webClient.DownloadFileCompleted Error : {0}",
                        e.Error);

                    // On success callbacks get the file path; on any error they get string.Empty.
                    string callbackPath = string.Empty;

                    if (e.Error == null)
                    {
                        callbackPath = fileName;
                    }
                
                    List<Action<string>> callbacks = null;

                    lock (lockObj)
                    {
                        // GetActions removes the entry, so a later request for the same path
                        // checks the file again rather than joining this finished download.
                        callbacks = this.helper.GetActions(fileName);

                        if (callbacks != null)
                        {
                            foreach (var callback in callbacks)
                            {
                                this.OnCompleted(callback, callbackPath);
                            }
                        }
                    }
                };

            // ダウンロード開始
            webClient.DownloadFileAsync(uri, fileName);
        }

        private void OnCompleted(Action<string> callback, string path)
        {
            if (callback != null)
            {
                callback(path);
            }

            // Frees a slot for the cap; the Set wakes MainLoop so requests held back by the cap
            // are handed out.
            this.excuteNum--;

            
            this.autoResetEvent.Set();

            return;
        }
    }

    /// <summary>
    /// Groups callbacks by local path so one download serves every request for that path; it has no
    /// lock of its own.
    /// </summary>
    public class DownloadHelper
    {
        private Dictionary<string, List<Action<string>>> dict;

        public DownloadHelper()
        {
            this.dict = new Dictionary<string, List<Action<string>>>();
        }

        public bool Exists(string path)
        {
            return this.dict.ContainsKey(path);
        }

        /// <summary>
        /// Duplicate callbacks are kept; each is called once when the path completes.
        /// </summary>
        public void Add(string path, Action<string> callback)
        {
            if (this.dict.ContainsKey(path))
            {
                this.dict[path].Add(callback);
            }
            else
            {
                var actions = new List<Action<string>>();
                actions.Add(callback);
                this.dict.Add(path, actions);
            }
        }

        /// <summary>
        /// Returns null for a path with no entry; otherwise returns its callbacks and removes the
        /// entry.
        /// </summary>
        public List<Action<string>> GetActions(string path)
        {
            List<Action<string>> actions = null;
            if (dict.ContainsKey(path))
            {
                actions = dict[path];
                dict.Remove(path);
            }

            return actions;
        }
    }
}
