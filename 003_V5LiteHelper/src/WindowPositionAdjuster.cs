/*
 * Chooses the monitor on which a window should open. It uses the primary screen unless several
 * monitors exist and the taskbar's rectangle can be read, in which case it uses the screen
 * containing the taskbar.
 */
namespace V5LiteHelper
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using V5LiteCommon;

    /// <summary>
    /// Window の位置補正クラスです。
    /// </summary>
    public static class WindowPositionAdjuster
    {
        /// <summary>
        /// EVSATOR ミーティング 5 Lite を起動するモニターを取得します。
        /// </summary>
        /// <returns>モニター情報</returns>
        private static Screen GetScreen()
        {
            Screen screen = Screen.PrimaryScreen;

            if (Screen.AllScreens.Length <= 1)
            {
                return screen;
            }

            IntPtr taskbarHandle = Win32.FindWindow("Shell_traywnd", string.Empty);
            if (taskbarHandle == IntPtr.Zero)
            {
                return screen;
            }

            Win32.RECT taskbar;
            if (!Win32.GetWindowRect(taskbarHandle, out taskbar))
            {
                return screen;
            }

            // Right and Bottom lie just outside the rectangle, so one is subtracted from each; a
            // taskbar ending at 1920 by 1080 gives the point 1919, 1079.
            screen = Screen.FromPoint(new Point(taskbar.Right - 1, taskbar.Bottom - 1));

            return screen;
        }
    }
}
