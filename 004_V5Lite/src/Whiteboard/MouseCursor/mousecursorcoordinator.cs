/*
 * Coordinates the whiteboard mouse cursor between two outputs: the CurrentCursor property, which
 * holds a WPF Cursor, and an overlay window whose view model draws a tool image at the pointer.
 * The chosen type is stored in wbCursorInternal and, while isShow is true, applied to both outputs
 * at once. Show and Hide switch between that stored cursor and the default one. A temporary cursor
 * can override the outputs without changing the stored type, and SetPosition forwards pointer
 * positions to the overlay.
 */
using System;
using System.Windows;
  using System.Windows.Input;
 using libvm5wbWrapper;
using Reactive.Bindings;
using System.Reactive.Disposables;
using Reactive.Bindings.Extensions;
using System.Collections.Generic;

namespace V5Lite.Whiteboard.MouseCursor
{
  /// <summary>
  /// マウスカーソルの調整を一括して行うクラスです
  /// </summary>
  public class MouseCursorCoordinator : IDisposable
  {
    private MouseCursorWindow mouseCursorWindow;
    private MouseCursorWindowVM mouseCursorWindowVM;

    private CompositeDisposable Disposable { get; } = new CompositeDisposable();

    /// <summary>
    /// 現在のカーソル
    /// </summary>
    public ReactiveProperty<System.Windows.Input.Cursor> CurrentCursor { get; private set; }

    /// <summary>
    /// デフォルトのカーソルを保持する変数。
    /// </summary>
    private WBCursor defaultCursor;

    /// <summary>
    /// WB上に表示されるカーソルを保持する変数。
    /// </summary>
    private WBCursor wbCursorInternal;

    /// <summary>
    /// カーソルが表示される状態か
    /// WB上に表示状態の時SetMouseCursorはマウスカーソルの画像が変更される。
    /// 非表示の時はなにもしない。
    /// </summary>
    private bool isShow = false;

    /// <summary>
    /// All four listed types use Cursors.None, hiding the system pointer so only the overlay image
    /// shows; any type not listed, including DEFAULT, falls back to defaultCursor with a null
    /// Cursor.
    /// </summary>
    private static readonly Dictionary<MouseCursorType, WBCursor> WBCursorDict
     = new Dictionary<MouseCursorType, WBCursor>
     {
       {  MouseCursorType.MOUSE_CURSOR_TYPE_NONE, new WBCursor(Cursors.None, MouseCursorType.MOUSE_CURSOR_TYPE_NONE) },
       {  MouseCursorType.MOUSE_CURSOR_TYPE_FREE_HAND_DRAW, new WBCursor(Cursors.None, MouseCursorType.MOUSE_CURSOR_TYPE_FREE_HAND_DRAW) },
       {  MouseCursorType.MOUSE_CURSOR_TYPE_SHAPE, new WBCursor(Cursors.None, MouseCursorType.MOUSE_CURSOR_TYPE_SHAPE) },
       {  MouseCursorType.MOUSE_CURSOR_TYPE_TEXT, new WBCursor(Cursors.None, MouseCursorType.MOUSE_CURSOR_TYPE_TEXT) },
     };
    public MouseCursorCoordinator()
    {
      defaultCursor.Cursor = null;
      defaultCursor.MouseCursorType = MouseCursorType.MOUSE_CURSOR_TYPE_DEFAULT;
      // Runs while isShow is still false, so it only sets wbCursorInternal; the window view model
      // and CurrentCursor it would otherwise touch are created below.
      SetMouserCursor(MouseCursorType.MOUSE_CURSOR_TYPE_DEFAULT);
      
      this.isShow = false;

      this.mouseCursorWindowVM = new MouseCursorWindowVM();
      this.mouseCursorWindowVM.SetMouserCursor(MouseCursorType.MOUSE_CURSOR_TYPE_NONE);
      this.mouseCursorWindowVM.Hide();

      this.mouseCursorWindow = new MouseCursorWindow();
      this.mouseCursorWindow.DataContext = this.mouseCursorWindowVM;
      
       this.CurrentCursor = new ReactiveProperty<System.Windows.Input.Cursor>(this.defaultCursor.Cursor)
         .AddTo(this.Disposable);
    }

    ~MouseCursorCoordinator()
    {
      this.Dispose(false);
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The window is closed only on the Dispose path, since it belongs to the UI thread. Only the managed
    /// subscriptions are released when disposing is true.
    /// </summary>
    protected virtual void Dispose(bool diposing)
    {
      // ウィンドウを閉じないと残り続けてしまうので閉じる
      if (diposing)
      {
        this.mouseCursorWindow.Close();
        this.Disposable.Dispose();
      }
    }

    public void Open()
    {
      this.mouseCursorWindow.Show();
    }

    /// <summary>
    /// マウスカーソルの調整を一括して行う処理でマウスカーソルの状態を変更する場合
    /// ここからSetMouserCusor()を呼び出すとよい。
    /// MouseCoordinator.SetMouserCursor 
    /// </summary>
    public void SetMouserCursor(MouseCursorType mouseCursorType)
    {
      this.wbCursorInternal = this.defaultCursor;
      // The stored type is replaced even while hidden, so a later Show applies the most recent
      // choice.
      if (WBCursorDict.ContainsKey(mouseCursorType))
      {
        this.wbCursorInternal = WBCursorDict[mouseCursorType];
      }
      
      if (this.isShow)
      {
        this.CurrentCursor.Value = this.wbCursorInternal.Cursor;
        this.mouseCursorWindowVM.SetMouserCursor(this.wbCursorInternal.MouseCursorType);
      }
      
    }

    public void Show()
    {
      this.isShow = true;

      this.CurrentCursor.Value = this.wbCursorInternal.Cursor;
      this.mouseCursorWindowVM.SetMouserCursor(this.wbCursorInternal.MouseCursorType);
      this.mouseCursorWindowVM.Show();
    }

    public void Hide()
    {
      this.isShow = false;

      this.mouseCursorWindowVM.Hide();
      // wbCursorInternal is left untouched, so Show restores the tool cursor that was active
      // before Hide.
      this.mouseCursorWindowVM.SetMouserCursor(this.defaultCursor.MouseCursorType);
      this.CurrentCursor.Value = this.defaultCursor.Cursor;
    }

    public void ShowTempMouseCursor(WBCursor wbCursor)
    {
      // With no tool cursor chosen, the temporary cursor is ignored; otherwise it is applied
      // whether or not isShow is set.
      if (wbCursorInternal.MouseCursorType == MouseCursorType.MOUSE_CURSOR_TYPE_DEFAULT)
      {
        return;
      }
      
      this.CurrentCursor.Value = wbCursor.Cursor;
      this.mouseCursorWindowVM.SetMouserCursor(wbCursor.MouseCursorType);
    }

    public void ReleaseTempMouseCursor()
    {
      // Restores the stored cursor on both outputs without checking isShow.
      this.CurrentCursor.Value = wbCursorInternal.Cursor;
      this.mouseCursorWindowVM.SetMouserCursor(wbCursorInternal.MouseCursorType);
    }

    /// <summary>
    /// The overlay view model offsets this point by the cursor image's hot spot.
    /// </summary>
    public void SetPosition(Point position)
    {
      this.mouseCursorWindowVM.SetPosition(position);
    }
  }
}
