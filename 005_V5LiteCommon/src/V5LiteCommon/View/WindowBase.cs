/*
 * Makes a WPF window follow per-monitor DPI changes by resizing it and by publishing a scale
 * transform relative to the system DPI. Once the window handle exists, it reads the monitor's
 * effective DPI, treats the window as laid out at system DPI, adjusts once and hooks the window
 * procedure. WM_DPICHANGED records the new monitor DPI. It applies that DPI at once unless a move
 * or resize loop is running, in which case WM_EXITSIZEMOVE applies it when the loop ends. Every
 * adjustment goes through ChangeDPI, which works out a new size from the client area and checks
 * that the resized window would still land at the target DPI. It then updates the size, the
 * transform and WindowDPI, and raises AdjustedToDPI.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using V5LiteCommon.PerMonitorDPI;
using V5LiteCommon.Util;

namespace V5LiteCommon.View {

	/// <summary>
    /// Per-Monitor DPIに対応したWindowBase
    /// </summary>
    public class WindowBase : Window {

        /// <summary>
        /// ウインドウの移動またはサイズ変更ループ開始メッセージ
        /// </summary>
        private const int WM_ENTERSIZEMOVE = 0x0231;

        /// <summary>
        /// ウインドウの移動またはサイズ変更ループ終了メッセージ
        /// </summary>
        private const int WM_EXITSIZEMOVE = 0x0232;

        /// <summary>
        /// DPI変更メッセージ
        /// </summary>
        private const int WM_DPICHANGED = 0x02E0;

        /// <summary>
        /// DPIScaleTransformプロパティ
        /// </summary>
        public static readonly DependencyProperty DPIScaleTransformProperty = DependencyProperty.Register("DPIScaleTransform", typeof(Transform), typeof(WindowBase), new UIPropertyMetadata(Transform.Identity));

        /// <summary>
        /// Per-Monitor DPI調整が行われたときに発火されるイベント
        /// </summary>
        public event Action<DPI, DPI> AdjustedToDPI;

        /// <summary>
        /// システムのDPI。WPFアプリケーションのコーディング時に基準とする
        /// 96ピクセル/インチが標準
        /// </summary>
        protected DPI SystemDPI { get; private set; }

        /// <summary>
        /// ウインドウの現在のDPI
        /// </summary>
        protected DPI WindowDPI { get; private set; }

        /// <summary>
        /// ウインドウがまたがっている、モニターのプロパティから取得したDPI
        /// </summary>
        protected DPI MonitorDPI { get; private set; }

        /// <summary>
        /// 装飾されているHwndSourceへの参照
        /// </summary>
        private HwndSource HwndSource { get; set; }

        /// <summary>
        /// ウインドウを移動中、またはリサイズ中か
        /// </summary>
        private bool IsMovingOrResizing { get; set; }

        /// <summary>
        /// Last known window position in WPF units, kept current by the LocationChanged handler and
        /// used by GetExpectedDPI as the top-left corner of the rectangle it checks.
        /// </summary>
        private double LastLeft { get; set; }

        private double LastTop { get; set; }

        /// <summary>
        /// 現在のウインドウDPIに合わせて変形するのに使うTransform
        /// </summary>
        public Transform DPIScaleTransform {
            // Stored in the dependency property, so bindings to it see each change ChangeDPI
            // makes; it starts as the identity transform.
            get { return (Transform)GetValue(DPIScaleTransformProperty); }
            set { SetValue(DPIScaleTransformProperty, value); }
        }

        /// <summary>
        /// Logger
        /// </summary>
        private VM5LoggingBase Logger { get; set; }

        /// <summary>
        /// Converts between WPF units and device pixels for this window. It is created only once an
        /// HwndSource exists, and GetExpectedDPI and GetClientRectSize are reached only after that
        /// point.
        /// </summary>
        private CoordinateTransformer CoordinateTransformer { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WindowBase() {
            // No logger is set on this path, so every Log call does nothing.
            Initialize();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WindowBase(VM5LoggingBase logger) {
            // A null logger is rejected here; a window without logging uses the parameterless
            // constructor instead.
            if (logger == null) {
                throw new ArgumentNullException("logger is null.");
            }
            Logger = logger;
            Initialize();
        }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        private void Initialize() {
            // SystemDPI is read here before the window has a handle, and read again in
            // OnSourceInitialized once the handle exists.
            DPIScaleTransform = Transform.Identity;
            SystemDPI = PerMonitorDPIService.GetSystemDPI(this);
            IsMovingOrResizing = false;
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#Initialize SystemDPI: {0}", SystemDPI);
        }

        /// <summary>
        /// 実際にハンドルが実体化され、ウインドウの背景が表示される前に呼ばれます
        /// </summary>
        /// <param name="e">引数</param>
        protected override void OnSourceInitialized(EventArgs e) {
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#OnSourceInitialized()");
            base.OnSourceInitialized(e);

            // PerMonitorDPIがサポートされていない場合
            if (!PerMonitorDPIService.IsSupported) {
                // When per-monitor DPI is unsupported, no location tracking, message hook or
                // initial adjustment is set up, so the window keeps system-DPI scaling.
                Log(VM5LoggingBase.Level.INFO, "WindowBase#OnSourceInitialized() Per-Monitor DPI is not supported.");
                return;
            }

            // ウィンドウ位置が変更されたときのイベントハンドラー
            LocationChanged += new EventHandler(WindowBase_LocationChanged);
            // Seed the tracked position now, because LocationChanged only reports later moves.
            LastLeft = Left;
            LastTop = Top;

            // SystemDPIを再取得
            SystemDPI = PerMonitorDPIService.GetSystemDPI(this);
            Log(VM5LoggingBase.Level.INFO, "WindowBase#OnSourceInitialized() SystemDPI : {0}", SystemDPI);

            //Source is a presentation source which is HwndSource(A presentation source to allow Hwnd-based hosting.)
            HwndSource = PresentationSource.FromVisual(this) as HwndSource;
            // Everything below needs the window handle; without an HwndSource the window is left
            // unadjusted and no message hook is installed.
            if (HwndSource != null) {

                // Create coordinate transformer
                CoordinateTransformer = new CoordinateTransformer(this);

                // モニターの現在のDPIを取得
                MonitorDPI = PerMonitorDPIService.GetDPI(this, Win32.MonitorDpiType.EffectiveDpi);

                // 現在のウィンドウのDPIは、システムのDPIとして初期化する。
                WindowDPI = SystemDPI;
                // WindowDPI starts equal to SystemDPI, so the first ChangeDPI call scales the
                // window from system DPI to the monitor's effective DPI, and does nothing when the
                // two match.
                Log(VM5LoggingBase.Level.INFO, "WindowBase#OnSourceInitialized() MonitorDPI: {0}, WindowDPI: {1}", MonitorDPI, WindowDPI);

                // 現在のモニターDPIと、ウィンドウDPIの差分求めてウィンドウを調整する
                ChangeDPI(MonitorDPI);

                // HwdSourceを取得できたら、WndProcハンドラー登録
                HwndSource.AddHook(new HwndSourceHook(WndProc));
            }
        }

        /// <summary>
        /// LocationChangedイベントのハンドラー メインウィンドウが移動したときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_LocationChanged(object sender, EventArgs e) {
            // Only the position is recorded here; DPI changes arrive separately through
            // WM_DPICHANGED.
            LastLeft = Left;
            LastTop = Top;
        }

        /// <summary>
        /// 閉じられられたときに呼び出される
        /// </summary>
        /// <param name="e">引数</param>
        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);

            // HwndSourceからWndProcのフックを解除
            if (HwndSource != null) {
                // A new delegate over the same method and instance compares equal to the one given
                // to AddHook, which lets RemoveHook find it.
                HwndSource.RemoveHook(new HwndSourceHook(WndProc));
            }
        }

        /// <summary>
        /// ウィンドウメッセージを窓口で処理せずに、ここでカスタムで処理する
        /// wpfではhSource.AddHook(new HwndSourceHook(WndProc));でフックする
        /// </summary>
        /// <param name="hwnd">The window that's receiving the message.</param>
        /// <param name="msg">Message number.</param>
        /// <param name="wparam">First message parameter.</param>
        /// <param name="lparam">Second message parameter.</param>
        /// <param name="handled">Indicates whether this message was handled.</param>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled) {
            // Only three messages are inspected and IntPtr.Zero is returned for every message.
            // handled is set only for WM_DPICHANGED, so the two loop messages still continue to
            // normal processing.
            switch (msg) {

                // ウィンドウの移動またはサイズ変更ダイアログループに入ったことを示す
                case WM_ENTERSIZEMOVE:
                    Log(VM5LoggingBase.Level.INFO, "WindowBase#WndProc() WM_ENTERSIZEMOVE");
                    // While this flag is true, WM_DPICHANGED only records the new monitor DPI, and
                    // the window size is left alone until the loop ends.
                    IsMovingOrResizing = true;
                    break;

                // ウィンドウの移動またはサイズ変更ダイアログループを終了しようとしていることを示す
                case WM_EXITSIZEMOVE:
                    Log(VM5LoggingBase.Level.INFO, "WindowBase#WndProc() WM_EXITSIZEMOVE");
                    IsMovingOrResizing = false;
                    // Apply the DPI recorded during the loop. If the monitor DPI never changed,
                    // ChangeDPI finds it equal to WindowDPI and returns.
                    ChangeDPI(MonitorDPI);
                    break;

                // ウィンドウの DPI が変更され、ウィンドウに含まれる表示領域が新しい DPI の推奨サイズに大きくなるか小さくなるかしたことを示す。
                // WM_DPICHANGED は OS から発信される
                case WM_DPICHANGED:
                    // Both DPI values are taken from the two 16-bit halves of wParam; lParam,
                    // which carries the suggested window rectangle, is not read.
                    ushort xdpi = Win32.GetHiWord(wparam);
                    ushort ydpi = Win32.GetLoWord(wparam);
                    Log(VM5LoggingBase.Level.INFO, "WindowBase#WndProc() WM_DPICHANGED dpiX: {0}, dpiY: {1}", xdpi, ydpi);
                    MonitorDPI = new DPI(xdpi, ydpi);

                    // if Resizing mode is not activated, ApplyResize immediate
                    if (!IsMovingOrResizing) {
                        ChangeDPI(MonitorDPI);
                    }
                    // Marking the message handled stops it from being passed on, leaving the
                    // response to this class alone.
                    handled = true;
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 現在DPIと新しいDPIを比較して、ウィンドウを調整する
        /// </summary>
        /// <param name="dpi">モニターのベースになるDPI</param>
        private void ChangeDPI(PerMonitorDPI.DPI dpi) {
            // The window is resized only if per-monitor DPI is supported, the target differs from
            // WindowDPI, and the resized rectangle is expected to sit at that same DPI. If any
            // check fails, the method returns with nothing changed and no event raised.
            Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI current DPI: {0}, new DPI: {1}", WindowDPI, dpi);
            Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI current Window Rect : {0}, {1}, {2}, {3}", Left, Top, Width, Height);
            Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI current Window Actual Size : {0}, {1}", ActualWidth, ActualHeight);
            Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI current WindowState: {0}", WindowState);

            // PerMonitorDPIがサポートされていない
            if (!PerMonitorDPIService.IsSupported) {
                Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI Per-Monitor DPI is not supported.");
                return;
            }

            // 現在のウィンドウDPIと新しいDPIが同じ場合は、DPIが変わっていないものとして何もしない
            if (WindowDPI.Equals(dpi)) {
                Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI Window DPI is already [{0}].", dpi);
                return;
            }

            // 現在のウィンドウのサイズを新しいDPIベースの大きさに計算し直す
            var newSize = NewSize(WindowDPI, dpi);

            // newSizeから計算されるDPIが、dpiと同じか確認
            DPI expectedDPI = GetExpectedDPI(newSize);
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#ChangeDPI DPI expected after resizing : {0}", expectedDPI);
            // Resizing the window at its last position may move it onto a monitor with another
            // DPI. In that case the change is dropped and WindowDPI stays as it was, so a later
            // WM_DPICHANGED or WM_EXITSIZEMOVE can try again.
            if (dpi != expectedDPI) {
                Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI Specfied DPI({0}) and expected DPI({1}) unmatched.", dpi, expectedDPI, WindowState);
                return;
            }

            Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI new Window Size : {0}", newSize);
            
            // 各プロパティを変更
            Width = newSize.Width;
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#ChangeDPI Width was updated to {0}", this.Width);
            Height = newSize.Height;
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#ChangeDPI Height was updated to {0}", this.Height);
            // The scale is relative to SystemDPI, not to the previous WindowDPI. With SystemDPI 96
            // and a new DPI of 144 the scale is 1.5 on each axis, and going back to 96 restores
            // the identity transform.
            DPIScaleTransform = (dpi == SystemDPI) ?
            Transform.Identity :
            new ScaleTransform(
                (double)dpi.X / SystemDPI.X,
                (double)dpi.Y / SystemDPI.Y);
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#ChangeDPI DPIScaleTransform : {0}", DPIScaleTransform);
            
            // 現在のウィンドウDPIを変更
            // イベント通知用に旧DPIを保持しておく
            DPI oldWinDPI = WindowDPI;

            // WindowDPI changes only after the size and transform are set; for the example above,
            // the event receives (96, 144).
            WindowDPI = dpi;
            Log(VM5LoggingBase.Level.INFO, "WindowBase#ChangeDPI WindowDPI was updated to {0}", this.WindowDPI);

            // Handlers run synchronously on the calling thread, after all state has been updated.
            if(AdjustedToDPI != null) {
                AdjustedToDPI(oldWinDPI, WindowDPI);
            }
        }

        /// <summary>
        /// 新しいサイズから計算される、想定DPIを取得する
        /// </summary>
        /// <param name="newSize">新しいサイズ</param>
        /// <returns>想定DPI</returns>
        private DPI GetExpectedDPI(Size newSize) {
            // Predicts the DPI the window would have after resizing. The rectangle keeps the last
            // known top-left corner and takes the new size, is converted to device pixels, and its
            // edges are truncated to integers for the Win32 rectangle.
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#GetExpectedDPI newSize: {0} current window latest position: {1}, {2}", newSize, LastLeft, LastTop);

            // GDIはデバイス座標で処理するので、論理座標からデバイス座標に変換する
            Rect wpfResizedAndMovedWindow = new Rect(LastLeft, LastTop, newSize.Width, newSize.Height);
            Rect expectedInDevice = CoordinateTransformer.ToDevice(wpfResizedAndMovedWindow);
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#GetExpectedDPI expected Window Rect WPF: {0}, device: {1}", wpfResizedAndMovedWindow, expectedInDevice);
            
            return PerMonitorDPIService.GetDPIFromRect(new Win32.RECT((int)expectedInDevice.Left, (int)expectedInDevice.Top, (int)expectedInDevice.Right, (int)expectedInDevice.Bottom));
        }

        /// <summary>
        /// 現在のサイズと、現在のDPI、新しいDPIから、新しいサイズを計算する
        /// </summary>
        /// <param name="currentDPI">変更前のDPI</param>
        /// <param name="newDPI">新しいDPI</param>
        /// <returns>新しいサイズ</returns>
        private Size NewSize(PerMonitorDPI.DPI currentDPI, PerMonitorDPI.DPI newDPI) {
            // Only the client area is scaled, and the frame and title bar keep their current size.
            // Example: going from 96 to 144 DPI gives a scale of 1.5, so an 800x600 client area
            // grows by 400x300 and an 816x639 window becomes 1216x939.
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#NewSize currentDPI: {0}, newDPI: {1}", currentDPI, newDPI);
            // The DPI values are cast to double so the ratio is not an integer division.
            var widthScale = (double)newDPI.X / currentDPI.X;
            var heightScale = (double)newDPI.Y / currentDPI.Y;
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#NewSize widthScale: {0}, heightScale: {1}", widthScale, heightScale);

            Size clientRectSize = GetClientRectSize();
            
            // if client rect could not be measured, calc only by window size
            if(clientRectSize.IsEmpty) {
                // The fallback scales the whole window, frame included, by the DPI ratio.
                Log(VM5LoggingBase.Level.WARNING, "WindowBase#NewSize Could not get client rect size. Use Window size insted.");
                
                return new Size() {
                    Width = ActualWidth * widthScale,
                    Height = ActualHeight * heightScale
                };
            }

            var widthDifference = clientRectSize.Width * widthScale - clientRectSize.Width;
            var heightDifference = clientRectSize.Height * heightScale - clientRectSize.Height;
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#NewSize widthDiff: {0}, heightDiff: {1}", widthDifference, heightDifference);
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#NewSize client rect expected new Width: {0} new Height: {1}", (clientRectSize.Width + widthDifference), (clientRectSize.Height + heightDifference));

            Size newSize = new Size() {
                Width = ActualWidth + widthDifference,
                Height = ActualHeight + heightDifference
            };
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#NewSize calculated new window size: {0}", newSize);
            return newSize;
        }

        /// <summary>
        /// ウィンドウのクライアントエリア（フレーム、タイトルバーを除く部分）のサイズを取得する
        /// </summary>
        /// <returns>クライアントエリアのサイズ</returns>
        private Size GetClientRectSize() {
            // Returns Size.Empty when no HwndSource is found, which makes NewSize take its
            // whole-window fallback.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source == null) {
                Log(VM5LoggingBase.Level.DEBUG, "WindowBase#GetClientRectSize could not get HwndSource");
                return Size.Empty;
            }

            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#GetClientRectSize WPF from Device Transform Ratio  X: {0}, Y: {1}", CoordinateTransformer.TransformFromRatioX, CoordinateTransformer.TransformFromRatioY);

            // Win32.GetClientRectでは、モニターの解像度に依存した座標（デバイス座標と呼ぶ）でサイズが取得されてしまう
            Win32.RECT clientRect;
            // GetClientRect reports device pixels with Left and Top at zero, so Right and Bottom
            // give the width and height.
            Win32.GetClientRect(source.Handle, out clientRect);
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#GetClientRectSize Win32 clientRect: {0}, {1}, {2}, {3}", clientRect.Left, clientRect.Top, (clientRect.Right - clientRect.Left), (clientRect.Bottom - clientRect.Top));

            // 取得した Win32用のサイズ(デバイスサイズ) を、WPFで使用するサイズに変換する
            var deviceSize = new Size(clientRect.Right - clientRect.Left, clientRect.Bottom - clientRect.Top);
            // Converts device pixels back to WPF units, so the size can be combined with
            // ActualWidth and ActualHeight in NewSize.
            var wpfSize = CoordinateTransformer.FromDevice(deviceSize);
            Log(VM5LoggingBase.Level.DEBUG, "WindowBase#GetClientRectSize deviceSize: {0}, wpfSize: {1}", deviceSize, wpfSize);

            return wpfSize;
        }

        /// <summary>
        /// ログメソッド
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="format">フォーマット</param>
        /// <param name="param">フォーマットの可変長引数</param>
        private void Log(VM5LoggingBase.Level level, string format, params object[] param) {
            if (Logger != null) {
                // Each message gets the runtime type name in parentheses as a prefix, so derived
                // windows log under their own class. The format arguments are passed to the logger
                // as they are.
                Logger.Log(level, String.Format("({0}) ", this.GetType()) + format, param);
            }
        }
    }
}
