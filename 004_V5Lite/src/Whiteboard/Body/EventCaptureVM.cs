/*
 * Turns input from the whiteboard view into calls on WhiteboardModel, converting view-relative
 * points into original page coordinates through wbViewHelper.Coordinate first. Mouse handling
 * keeps a small drag state. MouseDown opens a drag transaction and records the press point.
 * MouseMove sends movement deltas only while that transaction is open. MouseUp closes it, and is
 * ignored if none was opened. The freehand tool is the exception and gets absolute points on every
 * move. Hover and scroll bar events go to the view mode menu, and arrow keys turn pages.
 */
using libvm5wbWrapper;
using System.Windows;
using System.Windows.Input;
using V5LiteCommon.Extensions;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 各種イベントの受付先。
    /// </summary>
    public class EventCaptureVM
    {
        /// <summary>
        /// 引数で指定されたモデル
        /// </summary>
        private WhiteboardModel whiteboardModel = null;

        /// <summary>
        /// Supplies both coordinate conversion and the view mode menu; every handler uses it, so it
        /// must be non-null.
        /// </summary>
        private WBViewHelper wbViewHelper = null;

        /// <summary>
        /// 一様ビューの表示オフセットの移動量を算出する機構
        /// </summary>
        private DeltaGenerator<Point> uniformViewDragDelta = new DeltaGenerator<Point>(new Point(0, 0), (v, v0) => { return v.Subtract(v0); });

        /// <summary>
        /// マウスドラッグに関してのスキップ制御用
        /// </summary>
        private TransactionManager uniformViewMouseDrag = new TransactionManager();

        /// <summary>
        /// テンプレートではない生成者。モデルの名称指定は不要。
        /// </summary>
        public EventCaptureVM(WhiteboardModel whiteboardModel, WBViewHelper wbViewHelper)
        {
            this.whiteboardModel = whiteboardModel;
            this.wbViewHelper = wbViewHelper;
        }

        /// <summary>
        /// ボード表示部分が値が変わった
        /// </summary>
        public void SizeChanged(Size newSize)
        {
            // Later GetOriginalPoint calls depend on this view size, so it has to run whenever the
            // board area is resized.
            wbViewHelper.Coordinate.ChangeViewSize(newSize);
        }

        /// <summary>
        /// マウスがボード領域に入った。
        /// </summary>
        public void MouseEnter(Point relativeActualPoint)
        {
            //原本表示領域での相対位置を基に原本座標での絶対位置を算出
            Point originalPoint = wbViewHelper.Coordinate.GetOriginalPoint(relativeActualPoint);

            //全てのツールが対応しているわけではないので、ツールの判定はモデル側で行う
            whiteboardModel.PageMouseEnter(originalPoint);
        }

        /// <summary>
        /// マウスがボード領域から出た。
        /// </summary>
        public void MouseLeave(Point relativeActualPoint)
        {
            //原本表示領域での相対位置を基に原本座標での絶対位置を算出
            Point originalPoint = wbViewHelper.Coordinate.GetOriginalPoint(relativeActualPoint);

            //全てのツールが対応しているわけではないので、ツールの判定はモデル側で行う
            whiteboardModel.PageMouseLeave(originalPoint);
        }

        /// <summary>
        /// マウスのボタンが押された。
        /// </summary>
        public void MouseDown(Point relativeActualPoint, WhiteboardMouseModifierFlag_tag wbMouseModifier)
        {
            //MouseDownでマウスドラッグの処理を開始する
            //関係する初期化はここに記述しておきます。
            uniformViewMouseDrag.Start();
            // Resets the delta reference to the press point, so the first move is measured from
            // here rather than from where an earlier drag ended.
            uniformViewDragDelta.Init(relativeActualPoint);

            //原本表示領域での相対位置を基に原本座標での絶対位置を算出
            Point originalPoint = wbViewHelper.Coordinate.GetOriginalPoint(relativeActualPoint);

            //モデルに処理を渡す
            whiteboardModel.PageMouseDown(originalPoint, wbMouseModifier);
        }

        /// <summary>
        /// マウスが移動。
        /// </summary>
        public void MouseMove(Point relativeActualPoint, bool mouseDragging, WhiteboardMouseModifierFlag_tag wbMouseModifier)
        {
            //フリーハンド描画ツールのときの処理
            if (whiteboardModel.ToolSetting.CurrentTool.Value
                == WhiteboardToolType_tag.WHITEBOARD_TOOL_TYPE_FREEDRAW)
            {
                //原本表示領域での相対位置を基に原本座標での絶対位置を算出
                Point originalPoint = wbViewHelper.Coordinate.GetOriginalPoint(relativeActualPoint);

                //モデルに処理を渡す
                whiteboardModel.PageMouseMove(originalPoint);

                // Returning here skips the drag check, so freehand points reach the model on every
                // move whether or not a drag is open. For other tools, the rest of the method
                // sends a delta only during a drag and skips zero deltas. It converts the delta
                // with the same GetOriginalPoint used for points.
                return;
            }

            //ドラッグ中でなければ何もしない
            if (this.uniformViewMouseDrag.IsAvailable() == false)
                return;

            //移動量を整備する
            var v = this.uniformViewDragDelta.Set(relativeActualPoint);

            //移動量がないなら何もしない
            if (v.IsZero())
                return;

            //原本表示領域での相対位置を基に原本座標での絶対位置を算出
            Point originalDelta = wbViewHelper.Coordinate.GetOriginalPoint(v);

            //モデルに処理を渡す
            whiteboardModel.PageMouseMoveDelta(originalDelta, wbMouseModifier);
        }

        /// <summary>
        /// マウスのボタンが離された。
        /// </summary>
        public void MouseUp(Point relativeActualPoint, WhiteboardMouseModifierFlag_tag wbMouseModifier)
        {
            //MouseDownでドラッグが開始されていない場合は何もしない
            if (this.uniformViewMouseDrag.IsAvailable() == false)
            {
                // Without an open drag nothing reaches the model, so a button that was already
                // pressed when the pointer entered the page is not reported on release.
                return;
            }

            // Closing the transaction here means later moves send no deltas until the next
            // MouseDown.
            this.uniformViewMouseDrag.Stop();

            //原本表示領域での相対位置を基に原本座標での絶対位置を算出
            Point originalPoint = wbViewHelper.Coordinate.GetOriginalPoint(relativeActualPoint);

            //モデルに処理を渡す
            whiteboardModel.PageMouseUp(originalPoint, wbMouseModifier);
        }

        /// <summary>
        /// ボードの領域にマウスが入った
        /// </summary>
        /// <param name="p"></param>
        public void MouseEnterToWBArea(Point p)
        {
            // The menu gets the raw view point, not an original-coordinate point.
            wbViewHelper.ViewModeMenu.OnMouseEnter(p);
        }

        /// <summary>
        /// ボードの領域からマウスが出た
        /// </summary>
        public void MouseLeaveFromWBArea()
        {
            wbViewHelper.ViewModeMenu.OnMouseLeave();
        }

        /// <summary>
        /// ボードの領域内でマウスが移動した
        /// </summary>
        /// <param name="p"></param>
        public void MouseMoveInWBAreaExceptDragInPage(Point p)
        {
            wbViewHelper.ViewModeMenu.OnMouseMove(p);
        }

        /// <summary>
        /// ビュー全体での、横方向の表示オフセットに対しての移動操作（スクロールバー操作）
        /// </summary>
        public void ScrollDeltaHorizontally(double originalDelta)
        {
            // The value is already in original coordinates and is passed on unconverted;
            // ScrollDeltaVertically follows the same path.
            whiteboardModel.PageXOriginalDeltaChanged(originalDelta);
        }

        /// <summary>
        /// ビュー全体での、縦方向の表示オフセットに対しての移動操作（スクロールバー操作）
        /// </summary>
        public void ScrollDeltaVertically(double originalDelta)
        {
            whiteboardModel.PageYOriginalDeltaChanged(originalDelta);
        }


        public void OverScrollbar()
        {
            // Scroll bar hover is forwarded to the view mode menu; OutScrollbar below reports the
            // end of it.
            wbViewHelper.ViewModeMenu.OverScrollbar();
        }

        public void OutScrollbar()
        {
            wbViewHelper.ViewModeMenu.OutScrollbar();
        }

        /// <summary>
        /// ビュー上での矢印キー入力に関する処理。割り当てはアプリによりおこなう
        /// </summary>
        /// <param name="key"></param>
        public void KeyDown(Key key)
        {
            // Left and Up go back a page, Right and Down go forward; any other key is ignored.
            switch (key)
            {
                case Key.Left:
                case Key.Up:
                    whiteboardModel.PrevPage();
                    break;

                case Key.Right:
                case Key.Down:
                    whiteboardModel.NextPage();
                    break;
            }
        }


    }
}
