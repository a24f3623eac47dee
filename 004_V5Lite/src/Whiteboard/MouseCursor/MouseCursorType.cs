/*
 * Whiteboard cursor kinds: no-cursor and default entries, then freehand, shape and text.
 */
namespace V5Lite.Whiteboard.MouseCursor
{
    public enum MouseCursorType
    {
        MOUSE_CURSOR_TYPE_NONE,
        MOUSE_CURSOR_TYPE_DEFAULT,
        MOUSE_CURSOR_TYPE_FREE_HAND_DRAW,
        MOUSE_CURSOR_TYPE_SHAPE,
        MOUSE_CURSOR_TYPE_TEXT
    }
}
