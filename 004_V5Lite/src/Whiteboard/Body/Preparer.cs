/*
 * Polls a predicate against a fixed target every 500 ms on a DispatcherTimer after Start is
 * called, raising FireEvent and stopping as soon as the predicate returns true. If 30 seconds pass
 * from Start without success, polling stops with no event. Stop, Dispose and the finalizer only
 * halt the timer, so the instance can be started again, and each Start resets the 30-second
 * window.
 */
using System;
using System.Windows.Threading;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// Predicate プロパティが True になるまで待つ
    /// 30秒付近で諦める
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Preparer<T> : IDisposable
    {
        private T predicateTarget;
        private Predicate<T> predicate;

        private DateTime startTime;

        private DispatcherTimer timer;

        private static readonly TimeSpan MaxTimeSpan = new TimeSpan(0, 0, 30);

        public event Action FireEvent;

        public Preparer(T predicateTarget, Predicate<T> predicate)
        {
            this.predicateTarget = predicateTarget;
            this.predicate = predicate;

            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += TickTimer;
        }

        ~Preparer()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            Stop();
        }

        public void Start()
        {
            startTime = DateTime.Now;
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        private void TickTimer(object sender, EventArgs e)
        {
            // The timeout is checked before the predicate, so a tick at or past 30 seconds stops
            // the timer without firing, even if the predicate would now hold.
            if (TimeSpan.Compare(DateTime.Now.Subtract(startTime), MaxTimeSpan) >= 0)
            {
                // 30秒付近で諦める
                timer.Stop();
                return;
            }

            if (predicate(predicateTarget))
            {
                FireEvent?.Invoke();
                timer.Stop();
            }
        }
    }
}
