using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace V5Lite
{
	/// <summary>
	/// Keeps the screen saver and display sleep off while a meeting runs: every interval it tells
	/// the system that the display is in use.
	/// </summary>
	public class ScreenSaverStopper : IDisposable
	{
		[DllImport("kernel32.dll")]
		private static extern uint SetThreadExecutionState(uint esFlags);

		private const uint ES_SYSTEM_REQUIRED = 0x00000001;
		private const uint ES_DISPLAY_REQUIRED = 0x00000002;

		private readonly TimeSpan interval;
		private Timer timer;

		/// <param name="intervalSeconds">通知の間隔（秒）</param>
		public ScreenSaverStopper(int intervalSeconds)
		{
			this.interval = TimeSpan.FromSeconds(intervalSeconds);
		}

		/// <summary>
		/// 停止を開始する（開始済みなら何もしない）
		/// </summary>
		public void Start()
		{
			if (timer != null) return;

			timer = new Timer(_ => SetThreadExecutionState(ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED), null, TimeSpan.Zero, interval);
		}

		/// <summary>
		/// 停止を終了する
		/// </summary>
		public void Stop()
		{
			if (timer == null) return;

			timer.Dispose();
			timer = null;
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
