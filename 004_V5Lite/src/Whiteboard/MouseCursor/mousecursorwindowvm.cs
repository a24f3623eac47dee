/*
 * Describes each whiteboard cursor image and drives the overlay window that shows it.
 * MouseCursorWindowVM looks up a MouseCursorInfo by type and copies the image size into Width and
 * Height. It shows or hides the image by setting Opacity to 1 or 0, and places the window so the
 * image's hot spot sits on the given point.
 */
using System.Collections.Generic;
using System.Windows;

namespace V5Lite.Whiteboard.MouseCursor
{
  /// <summary>
  /// Immutable description of one cursor image: the type it reports, a resource path, the drawn
  /// size, and the hot spot measured from the image's top-left corner.
  /// </summary>
  public class MouseCursorInfo
  {
    public MouseCursorType MouseCursorType { get; private set; }

    public string ImageSource { get; private set; }

    public Size ImageSize { get; private set; }

    public Point HotSpot { get; private set; }

    public MouseCursorInfo(MouseCursorType mouseCursorType, string imageSource, Size imageSize, Point hotSpot)
    {
      this.MouseCursorType = mouseCursorType;
      this.ImageSource = imageSource;
      this.ImageSize = imageSize;
      this.HotSpot = hotSpot;
    }
  }

  /// <summary>
  /// MouseCursorWindowのVMです
  /// </summary>
  public class MouseCursorWindowVM : BindableBase
  {
    /// <summary>
    /// NONE and DEFAULT both map to an entry with no image, zero size and type NONE; the three tool
    /// entries give an image path, a size and a hot spot.
    /// </summary>
    private static readonly Dictionary<MouseCursorType, MouseCursorInfo> MouseCursorInfos
      = new Dictionary<MouseCursorType, MouseCursorInfo>
      {
        { MouseCursorType.MOUSE_CURSOR_TYPE_NONE, new MouseCursorInfo(MouseCursorType.MOUSE_CURSOR_TYPE_NONE, null, new Size(0 ,0), new Point(0, 0)) },
        { MouseCursorType.MOUSE_CURSOR_TYPE_DEFAULT, new MouseCursorInfo(MouseCursorType.MOUSE_CURSOR_TYPE_NONE, null, new Size(0 ,0), new Point(0, 0)) },
        { MouseCursorType.MOUSE_CURSOR_TYPE_FREE_HAND_DRAW, new MouseCursorInfo(MouseCursorType.MOUSE_CURSOR_TYPE_FREE_HAND_DRAW, "/images/WBTool_CursolIconPen.png" ,new Size(16 ,16), new Point(1, 16)) },
        { MouseCursorType.MOUSE_CURSOR_TYPE_SHAPE, new MouseCursorInfo(MouseCursorType.MOUSE_CURSOR_TYPE_SHAPE, "/images/WBTool_CursolIconShape.png" ,new Size(17 ,17), new Point(8, 9)) },
        { MouseCursorType.MOUSE_CURSOR_TYPE_TEXT, new MouseCursorInfo(MouseCursorType.MOUSE_CURSOR_TYPE_TEXT, "/images/WBTool_CursolIconText.png" ,new Size(10 ,20), new Point(5, 10)) },
      };

    /// <summary>不透明度</summary>
    private double opacity;
    public double Opacity { 
      get => this.opacity; 
      set => this.SetProperty(ref this.opacity, value); 
    }

    /// <summary>X座標</summary>
    private double x;
    public double X { 
      get => this.x; 
      set => this.SetProperty(ref this.x, value); 
    }

    /// <summary>Y座標</summary>
    private double y;
    public double Y { 
      get => this.y; 
      set => this.SetProperty(ref this.y, value); 
    }

    /// <summary>幅</summary>
    private double width;
    public double Width { 
      get => this.width; 
      set => this.SetProperty(ref this.width, value); 
    }

    /// <summary>高さ</summary>
    private double height;
    public double Height { 
      get => this.height; 
      set => this.SetProperty(ref this.height, value); 
    }

    /// <summary>表示するマウスカーソルの情報(画像のパスやホットスポットの場所)</summary>
    private MouseCursorInfo mouseCursor;
    public MouseCursorInfo MouseCursor { 
      get => this.mouseCursor; 
      set => this.SetProperty(ref this.mouseCursor, value); 
    }

    public MouseCursorWindowVM()
    {
      // SetMouserCursor must run before SetPosition, which reads MouseCursor.HotSpot and would
      // fail while MouseCursor is still null.
      this.SetMouserCursor(MouseCursorType.MOUSE_CURSOR_TYPE_NONE);
      this.Hide();
      this.SetPosition(new Point(0, 0));
    }

    /// <summary>
    /// 管理しているすべてのマウスカーソルから指定したタイプのマウスカーソルをセットする
    /// 指定した種類のマウスカーソルが見つからない場合のMouseCursorTypeは
    /// MOUSE_CURSOR_TYPE_NONEになる
    /// </summary>
    public void SetMouserCursor(MouseCursorType mouseCursorType)
    {
      var type = MouseCursorType.MOUSE_CURSOR_TYPE_NONE;
      // Because of the fallback, MouseCursor is never null afterwards; Width and Height follow the
      // image, e.g. TEXT gives 10 by 20 and NONE gives 0 by 0.
      if(MouseCursorInfos.ContainsKey(mouseCursorType))
      {
        type = mouseCursorType;
      }
      this.MouseCursor = MouseCursorInfos[type];
      this.Width = this.MouseCursor.ImageSize.Width;
      this.Height = this.MouseCursor.ImageSize.Height;
    }

    /// <summary>
    /// WB上で表示状態にする
    /// </summary>
    public void Show()
    {
      this.Opacity = 1;
    }

    /// <summary>
    /// マウスカーソルを非表示にする
    /// </summary>
    public void Hide()
    {
      this.Opacity = 0;
    }

    /// <summary>
    /// カーソルの位置を設定する
    /// </summary>
    public void SetPosition(Point position)
    {
      // Subtracting the hot spot puts that pixel of the image on the pointer, e.g. the pen cursor
      // with hot spot (1, 16) at (100, 200) places the window at (99, 184).
      this.X = position.X - this.MouseCursor.HotSpot.X;
      this.Y = position.Y - this.MouseCursor.HotSpot.Y;
    }
  }
}
