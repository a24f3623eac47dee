/*
 * Turns the mouse cursor position into coordinates relative to a rectangle, where 0 to 1 on each
 * axis means inside it, and sorts the resulting stream into enter, move and leave signals. A
 * subclass's Start captures desktop or window bounds and then calls the base Start. The base Start
 * emits an off-screen default point and starts a 200 ms timer, and every tick pushes one freshly
 * computed ratio through the Position observable. OverlayCursorPosition consumes such a stream,
 * pairs each inside/outside flag with the one before it, and exposes the transitions as reactive
 * properties.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Ink;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using Level = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite.Models.OverlayCursorFeature
{
    /// <summary>
    /// Subclasses provide their own public Start overloads, which set their bounds before calling
    /// the protected Start; Stop is public and halts further ticks.
    /// </summary>
    public abstract class MouseRatePositionGenerator : IDisposable
    {
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();
        /// <summary>
        /// Lies outside the 0..1 range on both axes, so OverlayCursorPosition treats it as the
        /// cursor being outside; it is emitted on Start and whenever the bounds have zero width or
        /// height.
        /// </summary>
        protected System.Windows.Point DefaultPosition { get; } = new System.Windows.Point(-0.1, -0.1);
        private readonly int kTimerIntervalMSec = 200;

        private Subject<System.Windows.Point> position;
        public IObservable<System.Windows.Point> Position { get; private set; }
        private System.Timers.Timer timer;

        public MouseRatePositionGenerator()
        {
            Logging.Instance.Log(Level.Debug, "[In] MouseRatePositionGenerator");

            position = new Subject<System.Windows.Point>().AddTo(Disposable);
            Position = position.AsObservable();

            // No SynchronizingObject is set, so Elapsed is raised on a thread-pool thread and
            // Position values arrive off the UI thread.
            timer = new System.Timers.Timer(kTimerIntervalMSec);
            timer.Elapsed += TickTimer;


            Logging.Instance.Log(Level.Debug, "[Out] MouseRatePositionGenerator");
        }

        ~MouseRatePositionGenerator()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing path releases the timer and the subject held in Disposable; the
        /// finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (timer != null) timer.Dispose();
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// Called on every timer tick; returns the cursor as a fraction of the subclass's
        /// rectangle, or DefaultPosition when there is no usable rectangle.
        /// </summary>
        protected abstract System.Windows.Point GetMouseRateLocation();

        /// <summary>
        /// Emits the default point first so observers start from outside, and stops the timer
        /// before starting it so a repeated call begins from a stopped timer.
        /// </summary>
        protected void Start()
        {
            Clear();
            Stop();
            timer.Start();
        }
        public void Stop()
        {
            timer.Stop();
        }

        private void Clear()
        {
            position.OnNext(DefaultPosition);
        }

        private void TickTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            position.OnNext(GetMouseRateLocation());
        }
    }

    public class DesktopMouseRatePositionGenerator : MouseRatePositionGenerator
    {
        public DesktopMouseRatePositionGenerator()
        {
            Logging.Instance.Log(Level.Debug, "[In] DesktopMouseRatePositionGenerator");
        }

        private System.Windows.Rect desktopRect;

        public void Start(global::V5DesktopCli v5DesktopCli)
        {
            // Bounds are copied once here; later desktop changes are only picked up by calling
            // Start again.
            desktopRect = new System.Windows.Rect(
                v5DesktopCli.sysDesktopRect.xPos,
                v5DesktopCli.sysDesktopRect.yPos,
                v5DesktopCli.sysDesktopRect.width,
                v5DesktopCli.sysDesktopRect.height);

            Start();
        }

        protected override System.Windows.Point GetMouseRateLocation()
        {
            // A zero-sized rectangle, including the default one before Start sets it, would divide
            // by zero, so the off-screen default is returned instead.
            if (desktopRect.Width == 0d || desktopRect.Height == 0d)
            {
                return DefaultPosition;
            }

            // Example: a desktop at (0,0) sized 1920x1080 with the cursor at (960,540) gives
            // (0.5,0.5); a cursor left of or above the rectangle gives a negative ratio, and one
            // past its right or bottom edge gives more than 1.
            var mouse = System.Windows.Forms.Cursor.Position;
            return new System.Windows.Point(
                (mouse.X - desktopRect.X) / desktopRect.Width,
                (mouse.Y - desktopRect.Y) / desktopRect.Height);
        }
    }

    public class AppWindowMouseRatePositionGenerator : MouseRatePositionGenerator
    {
        public AppWindowMouseRatePositionGenerator()
        {
            Logging.Instance.Log(Level.Debug, "[In] AppWindowMouseRatePositionGenerator");
        }

        private IntPtr hWnd;

        public void Start(global::V5WindowCli v5WindowCli)
        {
            // Only the handle is stored; the window rectangle is read again on every tick, so
            // moves and resizes are followed.
            hWnd = v5WindowCli.appWindowHandle;

            Start();
        }

        protected override System.Windows.Point GetMouseRateLocation()
        {
            Win32.RECT rect = default(Win32.RECT);
            // A failed call is turned into an empty rectangle, so the zero-size check below
            // returns the default point.
            if (!Win32.GetWindowRect(hWnd, out rect))
            {
                rect.Left = rect.Top = rect.Right = rect.Bottom = 0;
            }

            if (rect.Right - rect.Left == 0 || rect.Bottom - rect.Top == 0)
            {
                return DefaultPosition;
            }

            var mouse = System.Windows.Forms.Cursor.Position;
            // The integer differences are cast to double before dividing so the ratio keeps its
            // fraction; with left 100, right 500 and the cursor at x 300 the X ratio is 0.5.
            return new System.Windows.Point(
                (double)(mouse.X - rect.Left) / (rect.Right - rect.Left),
                (double)(mouse.Y - rect.Top) / (rect.Bottom - rect.Top));
        }
    }

    /// <summary>
    /// The first point only seeds the pairing and raises nothing by itself.
    /// </summary>
    public class OverlayCursorPosition : IDisposable
    {
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public Reactive.Bindings.ReadOnlyReactiveProperty<System.Windows.Point> Enter { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<System.Windows.Point> Move { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<bool> Leave { get; private set; }

        private Reactive.Bindings.ReactiveProperty<System.Windows.Point> Position { get; set; }
        private IObservable<bool> IsInsideStream { get; set; }

        public OverlayCursorPosition(IObservable<System.Windows.Point> positionStream)
        {
            Logging.Instance.Log(Level.Debug, "[In] OverlayCursorPosition");

            // Subscribed to the stream before the other chains, so when Enter reads Position.Value
            // the new point is already held; as a ReactiveProperty it does not re-raise a point
            // equal to its current one.
            Position = positionStream.ToReactiveProperty().AddTo(Disposable);
            // Inside means both coordinates are within 0..1 inclusive, so the default (-0.1,-0.1)
            // counts as outside. Each Zip below subscribes to this stream twice, once directly and
            // once skipping the first element, which pairs point n with point n+1.
            IsInsideStream = positionStream.Select(p => p.X >= 0.0 && p.X <= 1.0 && p.Y >= 0.0 && p.Y <= 1.0);

            // Example: flags outside, inside, inside, outside give pairs (F,T), (T,T), (T,F); only
            // (F,T) raises Enter, carrying the point that arrived with it.
            Enter = IsInsideStream.Zip(
                IsInsideStream.Skip(1),
                (previous, current) => { return current && !(current == previous); }).Where(x => x).Select(_ => Position.Value).ToReadOnlyReactiveProperty().AddTo(Disposable);
            // True for an inside-to-inside pair such as (T,T). Position subscribed to the stream
            // first, so Move reads this flag before this chain has processed the same point.
            var movedInside = IsInsideStream.Zip(IsInsideStream.Skip(1), (previous, current) => { return current && (current == previous); }).ToReadOnlyReactiveProperty(false).AddTo(Disposable);
            // The nonnegative check drops points left of or above the rectangle even while
            // movedInside is still true.
            Move = Position.Where(_ => movedInside.Value).Where(x => x.X >= 0.0 && x.Y >= 0.0).ToReadOnlyReactiveProperty().AddTo(Disposable);
            // Becomes true for an inside-to-outside pair such as (T,F), and becomes false again at
            // the next pair, since any other pair yields false.
            Leave = IsInsideStream.Zip(IsInsideStream.Skip(1), (previous, current) => { return !current && !(current == previous); }).ToReadOnlyReactiveProperty(false).AddTo(Disposable);

            Logging.Instance.Log(Level.Debug, "[Out] OverlayCursorPosition");
        }

        ~OverlayCursorPosition()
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
                Disposable.Dispose();
            }
        }
    }
}
