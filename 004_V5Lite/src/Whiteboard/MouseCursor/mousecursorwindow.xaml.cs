/*
 * Code-behind for the cursor overlay window. Once its native handle exists, it adds the
 * WS_EX_TRANSPARENT extended style so mouse input passes through to whatever lies beneath.
 */
using System;
using System.Windows;

namespace V5Lite.Whiteboard.MouseCursor
{
  /// <summary>
  /// カーソルを表示するためのウィンドウです
  /// </summary>
  public partial class MouseCursorWindow : Window
  {
    private const int GWL_EXSTYLE = -20;
    private const uint WS_EX_TRANSPARENT = 0x00000020;

    public MouseCursorWindow()
    {
      this.InitializeComponent();
    }

    /// <summary>カーソルウィンドウにホバーイベントが行かないように設定する</summary>
    private void OnSourceInitialized(object sender, EventArgs e)
    {
      IntPtr windowHandle = (PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource).Handle;
      uint exstyle = V5LiteCommon.Win32.GetWindowLong(windowHandle, GWL_EXSTYLE);
      // The flag is ORed into the current style bits so the window's other extended styles are
      // kept.
      V5LiteCommon.Win32.SetWindowLong(windowHandle, GWL_EXSTYLE, exstyle | WS_EX_TRANSPARENT);
    }
  }
}
