/*
 * Turns a GDI+ bitmap into a WPF cursor with a chosen hotspot. It builds a native cursor handle
 * through Win32 icon calls and wraps it with CursorInteropHelper. A null bitmap leaves Cursor
 * null. Dispose destroys the native handle and disposes the WPF cursor.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32.SafeHandles;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    internal class MouseCursor : IDisposable
    {
        public Cursor Cursor
        {
            get; set;
        }
        private IntPtr CursorHandle { get; set; }

        #region ctor and dtor
        public MouseCursor(Bitmap bitmap, Point hotspot)
        {
            CursorHandle = CreateWin32Cursor(bitmap, hotspot);

            if (CursorHandle == IntPtr.Zero)
            {
                Cursor = null;
            }
            else
            {
                // The SafeFileHandle is created with ownsHandle false, so the native handle is
                // released only by DestroyIcon in Dispose.
                Cursor = CursorInteropHelper.Create(new SafeFileHandle(CursorHandle, false));
            }
        }

        public void Dispose()
        {
            if (CursorHandle != IntPtr.Zero)
            {
                Win32.DestroyIcon(CursorHandle);
            }

            if (Cursor != null)
            {
                Cursor.Dispose();
                Cursor = null;
            }
        }
        #endregion

        #region methods
        private IntPtr CreateWin32Cursor(Bitmap bitmap, Point hotspot)
        {
            if (bitmap == null)
            {
                return IntPtr.Zero;
            }
            Win32.ICONINFO iconInfo = new Win32.ICONINFO();
            Win32.GetIconInfo(bitmap.GetHicon(), ref iconInfo);

            iconInfo.xHotspot = hotspot.X;
            iconInfo.yHotspot = hotspot.Y;
            // With fIcon false, CreateIconIndirect builds a cursor, which uses the xHotspot and
            // yHotspot set above.
            iconInfo.fIcon = false;

            return Win32.CreateIconIndirect(ref iconInfo);
        }
        #endregion
    }
}
