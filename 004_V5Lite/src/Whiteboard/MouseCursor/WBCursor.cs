/*
 * Pairs a WPF Cursor with a MouseCursorType value so the two can be stored and passed around as
 * one small value.
 */
using System.Windows.Input;

namespace V5Lite.Whiteboard.MouseCursor
{
    public struct WBCursor
    {
        public Cursor Cursor;
        public MouseCursorType MouseCursorType;
        public WBCursor(Cursor cursor, MouseCursorType mouseCursorType)
        {
            this.Cursor = cursor;
            this.MouseCursorType = mouseCursorType;
        }
    }
}
