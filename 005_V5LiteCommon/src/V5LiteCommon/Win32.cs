/*
 * Declares P/Invoke entry points and the structs and constants they take, grouped by the Windows
 * DLL that exports them, plus two helpers that split a pointer-sized value into 16-bit halves.
 * Nothing here keeps state. Callers own every handle they receive and must pair it with the
 * release call declared here: GetDC with ReleaseDC, the bitmaps that GetIconInfo fills in with
 * DeleteObject, and icons from CreateIconIndirect with DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace V5LiteCommon
{
    /// <summary>
    /// Win32 API (user32/kernel32/gdi32/shcore/dbghelp) の宣言
    /// </summary>
    public static class Win32
    {
        #region kernel32

        [DllImport("kernel32.dll")]
        public static extern uint GetCurrentThreadId();

        #endregion

        #region dbghelp

        /// <summary>
        /// Pack = 4 matches the native minidump exception structure, which is declared with 4-byte
        /// packing, so ExceptionPointers follows ThreadId directly even in a 64-bit process.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct MiniDumpExceptionInformation
        {
            public uint ThreadId;
            public IntPtr ExceptionPointers;
            [MarshalAs(UnmanagedType.Bool)]
            public bool ClientPointers;
        }

        [DllImport("dbghelp.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeHandle hFile, uint dumpType, ref MiniDumpExceptionInformation expParam, IntPtr userStreamParam, IntPtr callbackParam);

        /// <summary>
        /// This overload takes the exception information as a raw pointer, so IntPtr.Zero can be
        /// passed when no exception is recorded.
        /// </summary>
        [DllImport("dbghelp.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeHandle hFile, uint dumpType, IntPtr expParam, IntPtr userStreamParam, IntPtr callbackParam);

        #endregion

        #region gdi32

        /// <summary>
        /// Both indices report dots per inch, one for each axis of the device context.
        /// </summary>
        public enum GetDeviceCaps_Index
        {
            LOGPIXELSX = 88,
            LOGPIXELSY = 90,
        }

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, GetDeviceCaps_Index nIndex);

        #endregion

        #region user32

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct ICONINFO
        {
            /// <summary>
            /// Default bool marshalling in a struct is a 4-byte Win32 BOOL, which matches the
            /// native field.
            /// </summary>
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        public enum MonitorDefaultTo : uint
        {
            /// <summary>
            /// With the nearest-monitor flag, MonitorFromWindow and MonitorFromRect return a
            /// monitor even for a window or rectangle that lies off every display.
            /// </summary>
            MONITOR_DEFAULTTONEAREST = 2,
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, MonitorDefaultTo dwFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromRect(ref RECT lprc, MonitorDefaultTo dwFlags);

        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern uint SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool GetIconInfo(IntPtr hIcon, ref ICONINFO piconinfo);

        [DllImport("user32.dll")]
        public static extern IntPtr CreateIconIndirect(ref ICONINFO icon);

        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Shifts right by 16 and keeps the low 16 bits of the result, so 0x00030002 gives 3. On a
        /// 64-bit value, the cast drops bits above 31.
        /// </summary>
        public static ushort GetHiWord(IntPtr value)
        {
            return unchecked((ushort)((long)value >> 16));
        }

        /// <summary>
        /// The cast keeps only bits 0 to 15, so 0x00030002 gives 2.
        /// </summary>
        public static ushort GetLoWord(IntPtr value)
        {
            return unchecked((ushort)(long)value);
        }

        #endregion

        #region shcore

        public enum MonitorDpiType
        {
            EffectiveDpi = 0,
        }

        /// <summary>
        /// Returns an HRESULT as uint, where 0 is S_OK.
        /// </summary>
        [DllImport("shcore.dll")]
        public static extern uint GetDpiForMonitor(IntPtr hmonitor, MonitorDpiType dpiType, ref uint dpiX, ref uint dpiY);

        #endregion
    }
}
