/*
 * Debounces calls on the WPF dispatcher. Each Execute restarts a one-shot DispatcherTimer. Only
 * when the interval passes without another call does the stored action run, once, after which the
 * timer disables itself. The generic form hands the argument of the latest Execute to the action.
 * The plain form passes nothing but can report whether a run is pending. Stop cancels a pending
 * run, and the action runs on the dispatcher of the thread that created the timer.
 */
using System;
using System.Windows.Threading;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// イベントスキップ用の時間で管理をする。
    /// </summary>
    public class EventSkipTimer<T> 
    {
        /// <summary>
        /// 指定時刻を超えたら実行するイベント名を保持
        /// </summary>
        private Action<T> executeEvent;

        /// <summary>
        /// タイマー本体
        /// </summary>
        private DispatcherTimer onceTimer;

        /// <summary>
        /// タイマー完了後に送る値
        /// </summary>
        private T value;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="intervalMs">指定イベント実行までの時間</param>
        /// <param name="execute">指定時間超えたときに実行するイベント</param>
        public EventSkipTimer(uint intervalMs, Action<T> execute)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[In] EventSkipTimer<T>.EventSkipTimer()");

            // Stays default until the first Execute, which is the only way the action is reached.
            this.value = default(T);
            executeEvent = execute;
            onceTimer = new DispatcherTimer();
            // intervalMs is cast to int, so values above int.MaxValue wrap negative and the
            // Interval setter rejects them.
            onceTimer.Interval = new System.TimeSpan(0, 0, 0, 0, (int)intervalMs);
            // The timer starts disabled; nothing runs until Execute.
            onceTimer.IsEnabled = false;
            onceTimer.Tick += TimerTick;

            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[Out] EventSkipTimer<T>.EventSkipTimer()");
        }

        /// <summary>
        /// タイマーがタイムアウトした時のハンドラ
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            // Disabling first makes the timer one-shot: it fires once per quiet period instead of
            // repeating every interval.
            onceTimer.IsEnabled = false;

            if (this.executeEvent != null)
            {
                // With a null action the tick only disables the timer.
                executeEvent(this.value);
            }
        }

        /// <summary>
        /// 操作をスキップするために、このメソッドを呼ぶ
        /// 
        /// セットされている時間が経過したら、設定されているイベントを実行する。
        /// 
        /// 時間経過前に呼ばれたら、再度設定されている時間が経過しないと実行されない。
        /// </summary>
        /// 引数付きでも可能に
        public void Execute(T value)
        {
            // Enabling, stopping and starting again restarts the countdown from zero; for example
            // with 300 ms, calls at 0 ms and 200 ms lead to one run near 500 ms carrying the
            // second value.
            onceTimer.IsEnabled = true;
            onceTimer.Stop();
            // Each call overwrites the stored value, so only the last value before the quiet
            // period reaches the action.
            this.value = value;
            onceTimer.Start();
        }

        /// <summary>
        /// 指定されている時間のイベント実行を中止する。
        /// </summary>
        public void Stop()
        {
            onceTimer.IsEnabled = false;
            onceTimer.Stop();
        }
    }

    /// <summary>
    /// イベントスキップ用の時間で管理をする。
    /// </summary>
    public class EventSkipTimer
    {
        /// <summary>
        /// 指定時刻を超えたら実行するイベント名を保持
        /// </summary>
        private Action executeEvent;

        /// <summary>
        /// タイマー本体
        /// </summary>
        private DispatcherTimer onceTimer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="intervalMs">指定イベント実行までの時間</param>
        /// <param name="execute">指定時間超えたときに実行するイベント</param>
        public EventSkipTimer(uint intervalMs, Action execute)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[In] EventSkipTimer.EventSkipTimer()");

            executeEvent = execute;
            onceTimer = new DispatcherTimer();
            onceTimer.Interval = new System.TimeSpan(0, 0, 0, 0, (int)intervalMs);
            onceTimer.IsEnabled = false;
            onceTimer.Tick += TimerTick;

            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[Out] EventSkipTimer.EventSkipTimer()");
        }

        /// <summary>
        /// タイマーがタイムアウトした時のハンドラ
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            onceTimer.IsEnabled = false;

            if (this.executeEvent != null)
            {
                executeEvent();
            }
        }

        /// <summary>
        /// 操作をスキップするために、このメソッドを呼ぶ
        /// 
        /// セットされている時間が経過したら、設定されているイベントを実行する。
        /// 
        /// 時間経過前に呼ばれたら、再度設定されている時間が経過しないと実行されない。
        /// </summary>
        public void Execute()
        {
            onceTimer.IsEnabled = true;
            onceTimer.Stop();
            // Same restart sequence as the generic Execute, without a value.
            onceTimer.Start();
        }

        /// <summary>
        /// 指定されている時間のイベント実行を中止する。
        /// </summary>
        public void Stop()
        {
            onceTimer.IsEnabled = false;
            onceTimer.Stop();
        }

        /// <summary>
        /// タイマー中か？
        /// </summary>
        /// <returns>
        /// true: 稼働中
        /// false: 停止中
        /// </returns>
        public bool IsRunning()
        {
            // True from Execute until the tick fires or Stop runs, because both set IsEnabled to
            // false.
            return onceTimer.IsEnabled;
        }
    }
}
