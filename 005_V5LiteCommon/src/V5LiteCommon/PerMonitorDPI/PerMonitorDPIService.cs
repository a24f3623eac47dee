/*
 * Reads the DPI of the monitor that shows a WPF visual, or that contains a rectangle, through
 * Win32 calls, and compares it with the DPI WPF uses for the visual. A lookup returns DPI.Default
 * when the OS version is too old, no window or monitor handle is found, or the Win32 call fails.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Interop;
using System.Collections.Concurrent;
using System.Timers;

namespace V5LiteCommon.PerMonitorDPI
{
    public static class PerMonitorDPIService
    {
        #region Properties
       
        public static bool IsSupported
        {
            get
            {
                Version version = Environment.OSVersion.Version;
                // True for major version 10 and above, or for version 6.3 and above; for example,
                // 6.2 and 6.1 give false.
                return (version.Major >= 10 || (version.Major == 6 && version.Minor >= 3));
            }
        }

        #endregion

        #region Methods

        public static DPI GetDPI(Visual visual, Win32.MonitorDpiType dpiType = Win32.MonitorDpiType.EffectiveDpi)
        {
            if (visual == null)
            {
                throw new ArgumentNullException("visual is null.");
            }

            if(IsSupported == false)
            {
                return DPI.Default;
            }

            // A visual not yet hosted in an HwndSource window has no handle to look up, so the
            // default is returned.
            HwndSource hwndSource = PresentationSource.FromVisual(visual) as HwndSource;
            if (hwndSource != null)
            {
                return PerMonitorDPIService.GetMonitorDPI(
                    Win32.MonitorFromWindow(hwndSource.Handle, Win32.MonitorDefaultTo.MONITOR_DEFAULTTONEAREST), dpiType);
            }
            else
            {
                return DPI.Default;
            }
        }
        
        public static DPI GetDPIFromRect(Win32.RECT rect)
        {
            if (IsSupported == false)
            {
                return DPI.Default;
            }

            return PerMonitorDPIService.GetMonitorDPI(
                Win32.MonitorFromRect(ref rect, Win32.MonitorDefaultTo.MONITOR_DEFAULTTONEAREST));
            
        }

        private static DPI GetMonitorDPI(IntPtr monitorHandle, Win32.MonitorDpiType dpiType = Win32.MonitorDpiType.EffectiveDpi)
        {
            if(IsSupported == false)
            {
                return DPI.Default;
            }

            if(monitorHandle == IntPtr.Zero)
            {
                return DPI.Default;
            }
            uint x = 96;
            uint y = 96;
            uint hr = Win32.GetDpiForMonitor(monitorHandle, dpiType, ref x, ref y);
            // A nonzero HRESULT means the call failed; its outputs are then ignored and 96 by 96
            // is used.
            if(hr != 0)
            {
                return DPI.Default;
            }
            return new DPI(x, y);
        }

        public static DPI GetSystemDPI(Visual visual)
        {
            PresentationSource ps = 
                PresentationSource.FromVisual(visual);

            if(ps != null && ps.CompositionTarget != null)
            {

                // TransformToDevice holds the scale from device-independent units to pixels. For
                // example, an M11 of 1.25 gives 120 DPI, with any fraction truncated by the uint
                // cast.
                return new DPI((uint)(96d * ps.CompositionTarget.TransformToDevice.M11),
                    (uint)(96d * ps.CompositionTarget.TransformToDevice.M22));
            }
            return DPI.Default;
        }

        public static Tuple<double, double> GetMagnification(Visual visual)
        {
            DPI systemDPI = PerMonitorDPIService.GetSystemDPI(visual);
            DPI currentDPI = PerMonitorDPIService.GetDPI(visual);

            // Ratio of the monitor's DPI to the DPI WPF already scales for; for example, 144 over
            // 96 gives 1.5 on each axis.
            return new Tuple<double, double>((double)currentDPI.X / (double)systemDPI.X, (double)currentDPI.Y / (double)systemDPI.Y);

        }

        #endregion

    }
}
