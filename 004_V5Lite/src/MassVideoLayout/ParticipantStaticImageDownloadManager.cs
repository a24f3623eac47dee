/*
 * Schedules background downloads of participant still images and delivers them through
 * per-participant StaticImageHandler objects. RegisterParticipant puts a handler on a waiting
 * list. Start subscribes to the conference ID, token and server address, and once all three are
 * non-blank it launches one DownloadMain loop. Each pass waits two seconds, sorts the waiting list
 * by priority and request time, and gives non-Low handlers to a pool of ten DownloadTask workers;
 * their callbacks update the handler and requeue it unless it was unregistered. lockObj guards the
 * lists, the loop task and the started flag; resumingEvent pauses the loop and cancelEvent ends
 * it.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using static Reactive.Bindings.Extensions.IDisposableExtensions;
using V5Lite.Models;
using V5LiteCommon;

namespace V5Lite.MassVideoLayout
{
    /// <summary>
    /// 参加者の静止画の画像取得管理クラス。
    /// </summary>
    public class ParticipantStaticImageDownloadManager : IDisposable
    {
        /// <summary>ダウンロードの優先度</summary>
        public enum DownloadPriority
        {
            /// <summary>高</summary>
            High,
            /// <summary>中</summary>
            Middle,
            /// <summary>低</summary>
            Low
        };

        private enum DownloadResult
        {
            Success,
            Error,
        }

        /// <summary>
        /// Holds the subscription made in Start; disposing it stops further calls to
        /// RunDownloadMainTask.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ParticipantStaticImageDownloadManager(RXLibVM5 rxLibVM5)
        {
            if (rxLibVM5 == null)
            {
                throw new ArgumentNullException("ParticipantStaticImageDownloadManager rxLibVM5 is null.");
            }

            waitingList = new List<StaticImageHandler>();
            downloadingList = new List<DownloadTask>();
            // cancelEvent ends the loop when set; resumingEvent lets it run when set and holds it
            // at WaitAny when reset. Both start unsignaled, so nothing runs before Start.
            cancelEvent = new ManualResetEvent(false);
            resumingEvent = new ManualResetEvent(false);

            this.rxLibVM5 = rxLibVM5;
        }

        ~ParticipantStaticImageDownloadManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the explicit Dispose releases the wait handles and the subscription; the finalizer
        /// passes false and releases nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (cancelEvent != null)
                {
                    cancelEvent.Dispose();
                }
                if (resumingEvent != null)
                {
                    resumingEvent.Dispose();
                }

                Disposable.Dispose();
            }
        }

        /// <summary>
        /// StaticImageDownloadManagerを開始する
        /// </summary>
        public void Start()
        {
            lock (lockObj)
            {
                if (isStarrted)
                {
                    return;
                }

                // Setting resumingEvent unpauses the loop, and resetting cancelEvent clears a
                // signal left over from an earlier Stop.
                resumingEvent.Set();
                cancelEvent.Reset();
                // CombineLatest first emits after all three sources have produced a value and
                // emits again on every later change. RunDownloadMainTask ignores blank values and
                // any call while a loop exists, so a running loop keeps the values it started
                // with.
                new IObservable<string>[]
                {
                    rxLibVM5.ConferenceFeature.ConferenceId,
                    rxLibVM5.ConferenceFeature.Token,
                    rxLibVM5.ConferenceFeature.MassimageServerAddress,
                }.CombineLatest().Subscribe(values =>
                {
                    RunDownloadMainTask(values[0], values[1], values[2]);
                }).AddTo(Disposable);

                isStarrted = true;
            }
        }

        /// <summary>
        /// StaticImageDownloadManagerを終了する
        /// </summary>
        public void Stop()
        {
            lock (lockObj)
            {
                if (!isStarrted)
                {
                    return;
                }

                // タスクが走っていない場合はマネージャ自体がDisposeでCompleteされる。
                // Disposeでキャンセルしていないのは、その時点でVMはDisposeされているため次のStartで再利用できないから。
                if (downloadMainTask != null)
                {
                    // The loop sees the signal at its next WaitAny or two-second wait and exits;
                    // downloads already in flight still finish through their callbacks. Clearing
                    // the reference allows a later RunDownloadMainTask to start a fresh loop.
                    cancelEvent.Set();
                    downloadMainTask = null;
                }

                isStarrted = false;
            }
        }

        /// <summary>
        /// StaticでStaticImageDownloadを中断する
        /// </summary>
        /// <remarks>
        /// StaticでStaticImageDownloadManagerを中断する
        /// タスク自体を終了しないので再開はすぐに可能
        /// </remarks>
        public void Suspend()
        {
            lock (lockObj)
            {
                if (!isStarrted)
                {
                    return;
                }

                // Resetting blocks the loop at WaitAny before its next pass; downloads in flight
                // still complete and requeue their handlers.
                resumingEvent.Reset();
            }
        }

        /// <summary>
        /// StaticImageDownloadManagerを再開する
        /// </summary>
        public void Resume()
        {
            lock (lockObj)
            {
                if (!isStarrted)
                {
                    return;
                }

                resumingEvent.Set();
            }
        }

        private void RunDownloadMainTask(string conferenceId, string token, string rootURI)
        {
            // Any blank value starts nothing; a later emission with all three values set can start
            // the loop.
            if (string.IsNullOrWhiteSpace(conferenceId)
                || string.IsNullOrWhiteSpace(token)
                || string.IsNullOrWhiteSpace(rootURI))
            {
                return;
            }

            // 多重起動しないようにする
            lock (lockObj)
            {
                // Only one loop may exist at a time; a non-null task means one was started and
                // Stop has not cleared it.
                if (downloadMainTask != null)
                {
                    return;
                }

                // Clears any earlier cancel signal so the new loop does not exit at its first
                // wait.
                cancelEvent.Reset();
                downloadMainTask = Task.Run(() =>
                {
                    DownloadMain(conferenceId, token, rootURI);
                });
            }
        }

        /// <summary>
        /// ダウンロードの順番待ちに参加者を登録して、そのダウンロード結果を受け取るためのハンドラを返す
        /// </summary>
        /// <param name="participantId">参加者ID</param>
        public StaticImageHandler RegisterParticipant(string participantId)
        {
            lock (lockObj)
            {
                // Matches by participant ID: a handler that is waiting, or whose download has not
                // been cancelled, is returned as is, so callers asking for the same participant
                // share one handler.
                foreach (var handler in waitingList)
                {
                    if (handler.ParticipantId == participantId)
                    {
                        return handler;
                    }
                }

                foreach (var downloadTask in downloadingList)
                {
                    if (downloadTask.StaticImageHandler.ParticipantId == participantId
                        && !downloadTask.IsCanceled)
                    {
                        return downloadTask.StaticImageHandler;
                    }
                }

                // A new handler has both times at DateTime.MinValue, which GetDownloadPriority
                // rates Middle, so it is picked up on the next pass.
                var newHandler = new StaticImageHandler(this, participantId);
                waitingList.Add(newHandler);

                return newHandler;
            }
        }

        /// <summary>
        /// ダウンロードの順番待ちから参加者を解除する
        /// </summary>
        /// <param name="staticImageHandler">参加者</param>
        public void UnregisterParticipant(StaticImageHandler staticImageHandler)
        {
            lock (lockObj)
            {
                // Matches by reference. A waiting handler is removed; a handler being downloaded
                // has its task cancelled, so the completion callback neither updates nor requeues
                // it. An unknown handler is ignored.
                if (waitingList.Contains(staticImageHandler))
                {
                    waitingList.Remove(staticImageHandler);
                    return;
                }
                else
                {
                    foreach (var downloadTask in downloadingList)
                    {
                        if (downloadTask.StaticImageHandler == staticImageHandler)
                        {
                            downloadTask.Cancel();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ダウンロードのメインメソッド
        /// </summary>
        private void DownloadMain(string conferenceId, string token, string rootURI)
        {
            // Work is always taken from the front of both the sorted waiting list and the worker
            // pool, hence index 0.
            const int InitialRemoveIndex = 0;

            const int NumberOfDownloadTaskPool = 10;

            var downloadTaskPool = new List<DownloadTask>();
            for (var taskCounter = 0; taskCounter < NumberOfDownloadTaskPool; taskCounter++)
            {
                // Each worker owns an image API client built from the values this loop started
                // with; the pool size caps concurrent downloads at ten.
                downloadTaskPool.Add(new DownloadTask(conferenceId, token, rootURI));
            }

            while (true)
            {
                // ループ中に複数回処理を入れるためにハンドルを参照しておく
                var events = new WaitHandle[] { cancelEvent, resumingEvent };

                // スリープ状態でキャンセルが入った場合はすぐ戻るようにする
                var index = WaitHandle.WaitAny(events);
                // WaitAny returns the lowest index among signaled handles, so cancel wins even
                // while the loop is resumed.
                if (index == 0)
                {
                    break;
                }

                // Keeps passes two seconds apart and still exits as soon as cancel is signaled.
                if (cancelEvent.WaitOne(2000))
                {
                    break;
                }

                lock (lockObj)
                {
                    var now = DateTime.Now;

                    // 取得リストの並び替え
                    ArrangeWaitingList(now);

                    // Limited by free workers: a worker in use is out of the pool until its
                    // callback returns it.
                    var taskSize = Math.Min(downloadTaskPool.Count, waitingList.Count);
                    for (var taskCounter = 0; taskCounter < taskSize; taskCounter++)
                    {
                        var participant = waitingList[InitialRemoveIndex];
                        // The list is sorted High, Middle, Low, so a Low handler at the head means
                        // every remaining handler is Low and waits for a later pass. Example: ten
                        // free workers and a waiting list of Middle, Middle, Low start two
                        // downloads and leave one handler waiting.
                        if (participant.GetDownloadPriority(now) == DownloadPriority.Low)
                        {
                            break;
                        }

                        waitingList.RemoveAt(InitialRemoveIndex);

                        var downloadTask = downloadTaskPool[InitialRemoveIndex];
                        downloadTaskPool.RemoveAt(InitialRemoveIndex);

                        downloadingList.Add(downloadTask);

                        // now is passed as the request time later handed to Update. The callback
                        // runs on the worker's thread once the download ends, whatever the
                        // outcome, and the bookkeeping below happens under lockObj so the loop
                        // always sees consistent lists.
                        downloadTask.Download(participant, now, (task, result, requestTime, completeTime, bitmap) =>
                        {
                            // Updated outside the lock: its listeners take their own lock, which
                            // they also hold while calling into this manager.
                            if (!task.IsCanceled)
                            {
                                task.StaticImageHandler.Update(bitmap, requestTime, completeTime);
                            }

                            lock (lockObj)
                            {
                                if (!task.IsCanceled)
                                {
                                    // A requeued handler goes to the end of the list; the next
                                    // ArrangeWaitingList puts it back in order.
                                    waitingList.Add(task.StaticImageHandler);
                                }

                                downloadingList.Remove(task);
                                // Tidy clears the finished task so the worker accepts its next
                                // Download call.
                                task.Tidy();
                                downloadTaskPool.Add(task);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// ダウンロードの優先度と取得要求時刻で順番待ちリストを並び替える
        /// </summary>
        /// <param name="now">現在の時間</param>
        private void ArrangeWaitingList(DateTime now)
        {
            // Monitor locks are reentrant, so taking lockObj again when called from DownloadMain's
            // locked section does not block.
            lock (lockObj)
            {
                waitingList.Sort((x, y) =>
                {
                    var xPriority = x.GetDownloadPriority(now);
                    var yPriority =  y.GetDownloadPriority(now);
                    if (xPriority == yPriority)
                    {
                        return DateTime.Compare(x.UpdateRequestTime, y.UpdateRequestTime);
                    }
                    else
                    {
                        // High, Middle and Low have increasing enum values, so the most urgent
                        // sort first; equal priorities put the older request time first, which
                        // places a handler still at DateTime.MinValue ahead of the others.
                        return (int)xPriority - (int)yPriority;
                    }
                });
            }
        }

        private class DownloadTask : IDisposable
        {
            private string conferenceId;
            private string token;
            private MultiPointImageAPI imageAPI;

            private Task task;
            private CancellationTokenSource cancellationTokenSource;

            /// <summary>キャンセルされたか</summary>
            public bool IsCanceled { get; private set; }

            /// <summary>静止画像ダウンロードマネージャのハンドラ</summary>
            public StaticImageHandler StaticImageHandler { get; private set; }

            public DownloadTask(string conferenceId, string token, string rootURI)
            {
                this.conferenceId = conferenceId;
                this.token = token;
                imageAPI = new MultiPointImageAPI(rootURI, new V5Lite.Preferences.NetworkPreference(new PersistenceManager()));
            }

            ~DownloadTask()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
            }

            protected virtual void Dispose(bool diposing)
            {
                if (diposing)
                {
                    if (task != null)
                    {
                        task.Dispose();
                    }
                    if (cancellationTokenSource != null)
                    {
                        cancellationTokenSource.Dispose();
                    }
                }
            }

            public void Tidy()
            {
                IsCanceled = false;
                this.StaticImageHandler = null;
                task = null;
                cancellationTokenSource = null;
            }

            public Task Download(StaticImageHandler staticImageHandler, DateTime requestTime, Action<DownloadTask, DownloadResult, DateTime, DateTime?, BitmapImage> onFinish)
            {
                // A worker that still holds a task is busy, so it returns null and starts nothing;
                // DownloadMain only uses pooled workers, which Tidy has cleared.
                if (task != null)
                {
                    return null;
                }

                IsCanceled = false;
                this.StaticImageHandler = staticImageHandler;

                cancellationTokenSource = new CancellationTokenSource();
                task = Task.Run(async () =>
                {
                    // These defaults describe a failure (Error, no completion time, no bitmap);
                    // only the success branch changes them.
                    var downloadResult = DownloadResult.Error;
                    DateTime? completeTime = null;
                    BitmapImage bitmap = null;

                    try
                    {
                        // StaticImageHandler is read through the property while the request runs,
                        // so Tidy must not run before the task finishes; the manager calls Tidy
                        // only from onFinish.
                        var result = await imageAPI.GetImage(conferenceId, StaticImageHandler.ParticipantId, token, cancellationTokenSource.Token);
                        if (!result.IsOK)
                        {
                            Logging.Instance.Log(VM5LoggingBase.Level.Warn, "ParticipantStaticImageDownloadManager#DownloadTask#Download GetImage result is not OK. participantID = {0}", StaticImageHandler.ParticipantId);
                        }
                        // 画像を返してきていなかった場合。
                        else if (result.image == null)
                        {
                            Logging.Instance.Log(VM5LoggingBase.Level.Warn, "ParticipantStaticImageDownloadManager#DownloadTask#Download result.image is null. participantID = {0}", StaticImageHandler.ParticipantId);
                        }
                        else
                        {
                            completeTime = DateTime.Now;
                            bitmap = result.image;
                            downloadResult = DownloadResult.Success;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any exception thrown by the request is logged and reported as a failed
                        // result with no bitmap.
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, "ParticipantStaticImageDownloadManager#DownloadTask#Download failed. Exception : {0}, {1}. participantID = {2}", exception, exception.Message, StaticImageHandler.ParticipantId);
                    }

                    // Runs after the try/catch, so every started download reports exactly once, on
                    // success or failure.
                    onFinish(this, downloadResult, requestTime, completeTime, bitmap);
                });

                return task;
            }

            public void Cancel()
            {
                // The completion callback checks this flag; cancelling the token only tries to end
                // the request early.
                IsCanceled = true;

                if (cancellationTokenSource != null)
                {
                    try
                    {
                        cancellationTokenSource.Cancel();
                    }
                    catch (Exception exception)
                    {
                        // An exception from Cancel is logged, not rethrown, so it does not reach
                        // UnregisterParticipant.
                        Logging.Instance.Log(VM5LoggingBase.Level.Warn, "ParticipantStaticImageDownloadManager#DownloadTask#Cancel failed. Exception : {0}, {1}", exception, exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 静止画像ダウンロードマネージャのハンドラ
        /// </summary>
        public class StaticImageHandler
        {
            /// <summary>画像を表示しないで何秒経ったら、最高優先度で画像ダウンロードの処理を設定するかの時間[s]</summary>
            private const int HIGH_PRIORITY_THRESHOLD_INTERVAL_IN_SECONDS = 30;

            /// <summary>画像を表示しないで何秒経ったら、中程度の優先度で画像ダウンロードの処理を設定するかの時間[s]</summary>
            private const int MIDDLE_PRIORITY_THRESHOLD_INTERVAL_IN_SECONDS = 2;

            public string ParticipantId { get; private set; }
            /// <summary>
            /// UpdateRequestTime is when the last download for this participant was requested;
            /// UpdateCompleteTime is when an image last arrived, or a reset point set by Update or
            /// NotifyVideoFrameRendered.
            /// </summary>
            public DateTime UpdateRequestTime { get; private set; }
            public DateTime UpdateCompleteTime { get; private set; }

            /// <summary>
            /// Raised outside lockObj, and only with a non-null bitmap.
            /// </summary>
            public event Action<BitmapImage> OnUpdate;

            /// <summary>この参加者の静止画像</summary>
            public BitmapImage StaticImage { get; private set; }

            /// <summary>
            /// Per-handler lock for the time fields and StaticImage, separate from the manager's
            /// lockObj of the same name.
            /// </summary>
            private object lockObj = new object();
            private ParticipantStaticImageDownloadManager downloadManager;

            public StaticImageHandler(ParticipantStaticImageDownloadManager downloadManager, string participantId)
            {
                this.downloadManager = downloadManager;
                this.ParticipantId = participantId;
                UpdateRequestTime = DateTime.MinValue;
                UpdateCompleteTime = UpdateRequestTime;
            }

            public void Update(BitmapImage bitmap, DateTime requestTime, DateTime? completetime)
            {
                lock (lockObj)
                {
                    UpdateRequestTime = requestTime;
                    if (completetime.HasValue)
                    {
                        UpdateCompleteTime = completetime.Value;
                    }
                    else
                    {
                        // On failure the priority is checked with the request time just stored. If
                        // the request came at least 30 s after the last completion, the complete
                        // time moves up to the request time, so the handler leaves High; otherwise
                        // the old complete time stays. Example: last image at T and a failed
                        // request at T+40 s give High, so complete becomes T+40, and two seconds
                        // later the handler is Middle.
                        switch (GetDownloadPriority(requestTime))
                        {
                            case DownloadPriority.High:
                                UpdateCompleteTime = UpdateRequestTime;
                                break;
                                default:
                                    break;
                        }
                    }

                    // A failed download keeps the previous image.
                    if (bitmap != null)
                    {
                        StaticImage = bitmap;
                    }
                }

                // The handler list is copied to a local before the null check, so an unsubscribe
                // between the check and the call cannot cause a null invoke.
                var onUpdate = OnUpdate;
                if (onUpdate != null)
                {
                    if(bitmap != null)
                    onUpdate(bitmap);
                }
            }

            public void Dispose()
            {
                // Gives the handler back to the manager, which removes it from the waiting list or
                // cancels its download.
                downloadManager.UnregisterParticipant(this);
            }

            /// <summary>
            /// ダウンロードの優先度を返す
            /// </summary>
            /// <param name="now"></param>
            /// <returns>ダウンロードの優先度</returns>
            public DownloadPriority GetDownloadPriority(DateTime now)
            {
                // High when the stored request time is at least 30 s after the stored complete
                // time; otherwise Middle once now is at least 2 s past the complete time, else
                // Low. Example: complete at T gives Low at T+1 s and Middle at T+3 s.
                lock (lockObj)
                {
                    // 前回の取得完了から取得要求まで一定時間以上経過している。
                    if (UpdateRequestTime - UpdateCompleteTime >= TimeSpan.FromSeconds(HIGH_PRIORITY_THRESHOLD_INTERVAL_IN_SECONDS))
                    {
                        return DownloadPriority.High;
                    }
                    else if (now - UpdateCompleteTime >= TimeSpan.FromSeconds(MIDDLE_PRIORITY_THRESHOLD_INTERVAL_IN_SECONDS))
                    {
                        return DownloadPriority.Middle;
                    }
                    else
                    {
                        return DownloadPriority.Low;
                    }
                }
            }

            public void NotifyVideoFrameRendered()
            {
                lock (lockObj)
                {
                    // Both times are set to now, so for the next two seconds the handler rates Low
                    // and the loop does not download a still image for it.
                    UpdateRequestTime = DateTime.Now;
                    UpdateCompleteTime = UpdateRequestTime;
                }
            }
        }

        /// <summary>
        /// Guards waitingList, downloadingList, downloadMainTask and isStarrted, which the public
        /// methods, the loop and the download callbacks all touch from different threads.
        /// </summary>
        private object lockObj = new object();

        private RXLibVM5 rxLibVM5;
        /// <summary>
        /// The single loop task; null means RunDownloadMainTask may start one.
        /// </summary>
        private Task downloadMainTask;
        /// <summary>
        /// Handlers waiting for their next download; each one moves to downloadingList inside its
        /// worker while it is fetched and comes back when the fetch finishes, unless it was
        /// cancelled.
        /// </summary>
        private List<StaticImageHandler> waitingList;
        private List<DownloadTask> downloadingList;
        private ManualResetEvent cancelEvent;
        private ManualResetEvent resumingEvent;
        private bool isStarrted;
    }
}
