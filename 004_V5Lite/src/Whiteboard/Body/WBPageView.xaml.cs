/*
 * Contains three parts. TransactionManager is a single flag that Start raises and Stop lowers.
 * WBPageView is the page view's code-behind, which forwards size, mouse, wheel, key and scroll-bar
 * input to the current WBDocumentVM's EventCaptureVM. A press on a page captures the mouse and
 * records that page until release, so drag moves are reported relative to that page; FindPage
 * locates pages by their Tag. WBPageValueConverter performs one conversion, chosen by Operation.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using libvm5wbWrapper;


#endregion

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 保証トランザクションを管理する
    /// </summary>
    public class TransactionManager
    {
        /// <summary>
        /// 次トランザクションが有効か否か
        /// </summary>
        private bool isAvailable;

        /// <summary>
        /// ユーザ操作（ズーム、マウス、描画）を開始するために呼ぶ
        /// 
        /// ユーザ操作が発生する前に次トランザクション保証が無効になっている場合は、ユーザ操作は行えない
        /// </summary>
        public void Start()
        {
            // A new instance starts with the flag false, so IsAvailable stays false until Start is
            // called.
            isAvailable = true;
        }

        /// <summary>
        /// ユーザ操作（ズーム、マウス、描画）を終了するために呼ぶ
        /// 
        /// ユーザ操作が終了した際に次トランザクション保証が無効になる
        /// </summary>
        public void Stop()
        {
            isAvailable = false;
        }

        /// <summary>
        /// 次トランザクションが有効か否かを返す
        /// </summary>
        /// <returns></returns>
        public bool IsAvailable()
        {
            // Returns true from Start until the next Stop.
            return isAvailable;
        }
    }

    /// <summary>
    /// WBのページ表示。表示中ページ（背景、注釈、リモートポインタ）を描き、マウス・キー・ホイール入力を EventCaptureVM に渡す
    /// </summary>
    public partial class WBPageView : Grid
    {
        /// <summary>
        /// 押下中のページ（ドラッグ中はページ外でもページ相対で渡す）
        /// </summary>
        private FrameworkElement capturedPage;

        public WBPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DataContext is read again on every event, so a changed DataContext takes effect at
        /// once. When it is not a WBDocumentVM, this is null and the handlers do nothing.
        /// </summary>
        private WBDocumentVM DocumentVM { get { return DataContext as WBDocumentVM; } }

        private void View_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DocumentVM?.EventCaptureVM.SizeChanged(e.NewSize);
        }

        private void View_MouseEnter(object sender, MouseEventArgs e)
        {
            DocumentVM?.EventCaptureVM.MouseEnterToWBArea(e.GetPosition(this));
        }

        private void View_MouseLeave(object sender, MouseEventArgs e)
        {
            DocumentVM?.EventCaptureVM.MouseLeaveFromWBArea();
        }

        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            var vm = DocumentVM;
            if (vm == null)
            {
                return;
            }
            // During a drag the captured page is used, so positions stay relative to the pressed
            // page even outside it. Otherwise the page is found by walking up from the element
            // under the mouse.
            var page = capturedPage ?? (e.OriginalSource as DependencyObject)?.FindPage();
            if (page != null)
            {
                // The flag tells the VM whether a button is held on a page, and the modifier flags
                // are always passed as their default value.
                vm.EventCaptureVM.MouseMove(e.GetPosition(page), capturedPage != null, default(WhiteboardMouseModifierFlag_tag));
            }
            // Moves over the whole area are reported only when no page drag is in progress.
            if (capturedPage == null)
            {
                vm.EventCaptureVM.MouseMoveInWBAreaExceptDragInPage(e.GetPosition(this));
            }
        }

        private void View_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel delta is passed unchanged, so one notch of a standard wheel is 120.
            DocumentVM?.EventCaptureVM.ScrollDeltaVertically(e.Delta);
        }

        private void View_KeyDown(object sender, KeyEventArgs e)
        {
            var vm = DocumentVM;
            if (vm != null)
            {
                // Handled takes the VM's result, so keys the VM does not use continue to route.
                e.Handled = vm.KeyDown(e.Key);
            }
        }

        private void Page_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var page = (FrameworkElement)sender;
            // Taking focus lets the keys pressed next reach View_KeyDown.
            Focus();
            capturedPage = page;
            // Mouse capture makes the release arrive at this page even when the button is released
            // outside it.
            page.CaptureMouse();
            DocumentVM?.EventCaptureVM.MouseDown(e.GetPosition(page), default(WhiteboardMouseModifierFlag_tag));
            // The page takes its own presses, so the window does not start a drag (and lose the release).
            e.Handled = true;
        }

        private void Page_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var page = (FrameworkElement)sender;
            // Clearing the page first makes later moves go back to finding the page by
            // hit-testing.
            capturedPage = null;
            page.ReleaseMouseCapture();
            DocumentVM?.EventCaptureVM.MouseUp(e.GetPosition(page), default(WhiteboardMouseModifierFlag_tag));
            e.Handled = true;
        }

        /// <summary>
        /// A scroll bar moves the page by the distance from the part shown now to where the bar was moved.
        /// </summary>
        private void ScrollBar_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            var bar = (System.Windows.Controls.Primitives.ScrollBar)sender;
            var scrollBarVM = bar.DataContext as UniformPageScrollBarVM;
            var vm = DocumentVM;
            if (vm == null || scrollBarVM == null)
            {
                return;
            }
            // The scroll is requested as a distance rather than by setting the value. For example,
            // moving the bar from 100 to 160 sends 60.
            var delta = e.NewValue - scrollBarVM.Value.Value;
            if (bar.Orientation == Orientation.Horizontal)
            {
                vm.EventCaptureVM.ScrollDeltaHorizontally(delta);
            }
            else
            {
                vm.EventCaptureVM.ScrollDeltaVertically(delta);
            }
        }

        private void ScrollBar_MouseEnter(object sender, MouseEventArgs e)
        {
            DocumentVM?.EventCaptureVM.OverScrollbar();
        }

        private void ScrollBar_MouseLeave(object sender, MouseEventArgs e)
        {
            DocumentVM?.EventCaptureVM.OutScrollbar();
        }

        private void Page_MouseEnter(object sender, MouseEventArgs e)
        {
            // The position is relative to the page that raised the event.
            DocumentVM?.EventCaptureVM.MouseEnter(e.GetPosition((IInputElement)sender));
        }

        private void Page_MouseLeave(object sender, MouseEventArgs e)
        {
            DocumentVM?.EventCaptureVM.MouseLeave(e.GetPosition((IInputElement)sender));
        }

        private void EditableText_Loaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var vm = element.DataContext as EditableTextAnnotationVM;
            if (vm == null)
            {
                return;
            }
            // The measured size is passed before Loaded, so the VM has it when its loading steps
            // run.
            vm.SetOriginalUiSize(new Size(element.ActualWidth, element.ActualHeight));
            vm.Loaded();
        }
    }

    static class WBPageViewExtension
    {
        /// <summary>
        /// マウスの下にある要素から、ページ（ページ押下を受ける要素）を探す
        /// </summary>
        public static FrameworkElement FindPage(this DependencyObject element)
        {
            // The element itself is checked first, and then each visual parent in turn, until an
            // element tagged as a page is found or the root is passed.
            while (element != null)
            {
                var page = element as FrameworkElement;
                // Calling Equals on the literal avoids a null Tag, and only a Tag that equals the
                // string "Page" matches.
                if (page != null && "Page".Equals(page.Tag))
                {
                    return page;
                }
                element = VisualTreeHelper.GetParent(element);
            }
            return null;
        }
    }

    /// <summary>
    /// ページ表示の値変換（図形の大きさと向き、手書き線の形）
    /// </summary>
    public class WBPageValueConverter : IValueConverter
    {
        /// <summary>
        /// Set in XAML. A null or unknown value passes the input through unchanged.
        /// </summary>
        public string Operation { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (Operation)
            {
                case "Abs":
                    return Math.Abs((double)value);
                case "Sign":
                    // Zero maps to 1. For example, -30 gives Abs 30 and Sign -1, so size and
                    // direction can be bound separately.
                    return (double)value < 0 ? -1.0 : 1.0;
                case "Negate":
                    return -(double)value;
                case "PenGeometry":
                    var pen = value as PenAnnotationVM;
                    if (pen == null)
                    {
                        return null;
                    }
                    // The open figure starts at the pen's StartPoint, and the pen's polyline
                    // segment supplies the remaining points. The stroke is not closed back to its
                    // start.
                    var figure = new PathFigure { StartPoint = pen.StartPoint, IsClosed = false };
                    figure.Segments.Add(pen.InternalPolyLineSegment);
                    var geometry = new PathGeometry();
                    geometry.Figures.Add(figure);
                    return geometry;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way, so values typed into the target are never written back.
            return Binding.DoNothing;
        }
    }
}
