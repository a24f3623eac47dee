/*
 * Reads the desktop's logical DPI on each axis. Each call takes the screen device context, queries
 * one capability and releases the context again, so every call repeats the full acquire, query and
 * release cycle.
 */
using System;
namespace V5LiteCommon.Util
{
    public class Display
    {
		public static int GetDPIX()
		{
			//DC(Device Context)を取得します.
			IntPtr desktopDC = Win32.GetDC(IntPtr.Zero);

			//デバイスのデータを取得します.
			int dpiX = Win32.GetDeviceCaps(desktopDC, Win32.GetDeviceCaps_Index.LOGPIXELSX);

			//DCを解放します.
			Win32.ReleaseDC(IntPtr.Zero, desktopDC);

			return dpiX;
		}

		public static int GetDPIY()
		{
			//DC(Device Context)を取得します.
			IntPtr desktopDC = Win32.GetDC(IntPtr.Zero);

			//デバイスのデータを取得します.
			int dpiY = Win32.GetDeviceCaps(desktopDC, Win32.GetDeviceCaps_Index.LOGPIXELSY);

			//DCを解放します.
			Win32.ReleaseDC(IntPtr.Zero, desktopDC);

			return dpiY;
		}
	}
}
