/*
 * Attached behavior that, when PreventsProtrudingFromScreen is true on a FrameworkElement, shrinks
 * the element on each Loaded event so it fits the working area of the monitor showing its window.
 * The property-changed callback adds or removes the Loaded handler, and the handler compares the
 * element's size with the screen's work area and caps Width, Height, MaxWidth and MaxHeight. Sizes
 * are checked only at Loaded, not on later moves or resizes.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using V5LiteCommon.Util;

namespace V5LiteCommon
{
    /// <summary>
    /// 要素の大きさを自動調節するアタッチドビヘイビアです。
    /// </summary>
    public class ElementSizeAdjuster
    {
        public static readonly DependencyProperty PreventsProtrudingFromScreenProperty =
            DependencyProperty.RegisterAttached("PreventsProtrudingFromScreen", typeof(Boolean),
                                                typeof(ElementSizeAdjuster),
                                                new PropertyMetadata(false, PropertyChanged));

        public static bool GetPreventsProtrudingFromScreen(DependencyObject obj)
        {
            return (bool)obj.GetValue(PreventsProtrudingFromScreenProperty);
        }

        public static void SetPreventsProtrudingFromScreen(DependencyObject obj, bool value)
        {
            obj.SetValue(PreventsProtrudingFromScreenProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting true twice does not add
        /// a second handler; non-FrameworkElement targets are ignored.
        /// </summary>
        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                element.Loaded += Element_Loaded;
            }
            else
            {
                element.Loaded -= Element_Loaded;
            }
        }

        private static void Element_Loaded(object sender, RoutedEventArgs e)
        {
            AdjustElementSize(sender as FrameworkElement);
        }

        private static void AdjustElementSize(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }

            // 要素が配置されているウィンドウを取得する
            var source = PresentationSource.FromVisual(element) as HwndSource;
            // No HwndSource means the element is not hosted in a window yet, so there is no screen
            // to measure against.
            if (source == null)
            {
                return;
            }
            IntPtr hWnd = source.Handle;

            // ディスプレイサイズを取得する
            var converter = new CoordinateTransformer(element);
            // Screen.FromHandle picks the monitor holding the window, and its WorkingArea excludes
            // the taskbar; the area is passed through FromDevice before it is compared with
            // element sizes.
            var workingArea = converter.FromDevice(System.Windows.Forms.Screen.FromHandle(hWnd).WorkingArea);

            // 画面からはみ出さないように、サイズを調整する
            if (element.ActualWidth > workingArea.Width)
            {
                element.Width = workingArea.Width;
            }

            if (element.ActualHeight > workingArea.Height)
            {
                element.Height = workingArea.Height;
            }

            // MaxWidth defaults to infinity, which exceeds any work area, so the cap is applied on
            // the first run; NaN is replaced as well.
            if (double.IsNaN(element.MaxWidth) || element.MaxWidth > workingArea.Width)
            {
                element.MaxWidth = workingArea.Width;
            }

            if (double.IsNaN(element.MaxHeight) || element.MaxHeight > workingArea.Height)
            {
                element.MaxHeight = workingArea.Height;
            }
        }
    }
}
