/*
 * Cursor kinds for whiteboard page drawing: freehand, shape and text.
 */
namespace V5Lite.Whiteboard.Body
{
	public enum MouseCursorType
	{
		MOUSE_CURSOR_TYPE_FREE_HAND_DRAW,
		MOUSE_CURSOR_TYPE_SHAPE,
		MOUSE_CURSOR_TYPE_TEXT
	}
}
