namespace libvm5wbWrapper
{
    /// <summary>
    /// Shape of the shape tool. Fill and wire forms; the WBShapeTool* names are the same shapes.
    /// The kSHAPETOOL_* names come from another engine version's tool set (WhiteboardToolSetting):
    /// line, rect, ellipse and triangle map to the wire shapes; pen, eraser, highlighter, laser
    /// pointer, tele pointer and paste have no shape of their own here and get values of their own.
    /// </summary>
    public enum WhiteboardShapeToolType_tag
    {
        WHITEBOARD_SHAPE_TOOL_TYPE_ELIPSE_FILL,
        WHITEBOARD_SHAPE_TOOL_TYPE_ELLIPSE,
        WHITEBOARD_SHAPE_TOOL_TYPE_RECTANGLE_FILL,
        WHITEBOARD_SHAPE_TOOL_TYPE_RECTANGLE,
        WHITEBOARD_SHAPE_TOOL_TYPE_TRIANGLE_FILL,
        WHITEBOARD_SHAPE_TOOL_TYPE_TRIANGLE,
        WHITEBOARD_SHAPE_TOOL_TYPE_STAR_FILL,
        WHITEBOARD_SHAPE_TOOL_TYPE_STAR,
        WHITEBOARD_SHAPE_TOOL_TYPE_LINE,
        WHITEBOARD_SHAPE_TOOL_TYPE_CROSS,
        WBShapeToolCircle = WHITEBOARD_SHAPE_TOOL_TYPE_ELIPSE_FILL,
        WBShapeToolCircleWire = WHITEBOARD_SHAPE_TOOL_TYPE_ELLIPSE,
        WBShapeToolSquare = WHITEBOARD_SHAPE_TOOL_TYPE_RECTANGLE_FILL,
        WBShapeToolSquareWire = WHITEBOARD_SHAPE_TOOL_TYPE_RECTANGLE,
        WBShapeToolTriangle = WHITEBOARD_SHAPE_TOOL_TYPE_TRIANGLE_FILL,
        WBShapeToolTriangleWire = WHITEBOARD_SHAPE_TOOL_TYPE_TRIANGLE,
        WBShapeToolStar = WHITEBOARD_SHAPE_TOOL_TYPE_STAR_FILL,
        WBShapeToolStarWire = WHITEBOARD_SHAPE_TOOL_TYPE_STAR,
        WBShapeToolLine = WHITEBOARD_SHAPE_TOOL_TYPE_LINE,
        WBShapeToolXWire = WHITEBOARD_SHAPE_TOOL_TYPE_CROSS,
        kSHAPETOOL_LINE = WHITEBOARD_SHAPE_TOOL_TYPE_LINE,
        kSHAPETOOL_RECT = WHITEBOARD_SHAPE_TOOL_TYPE_RECTANGLE,
        kSHAPETOOL_ELLIPSE = WHITEBOARD_SHAPE_TOOL_TYPE_ELLIPSE,
        kSHAPETOOL_TRIANGLE = WHITEBOARD_SHAPE_TOOL_TYPE_TRIANGLE,
        // No shape of this engine matches these tools of the other version.
        kSHAPETOOL_PEN = 100,
        kSHAPETOOL_ERASER,
        kSHAPETOOL_HIGHLIGHTER,
        kSHAPETOOL_LASERPOINTER,
        kSHAPETOOL_TELEPOINTER,
        kSHAPETOOL_PASTE
    }

    /// <summary>
    /// ドキュメントの状態（アップロード → 変換 → 共有）。
    /// </summary>
    public enum WBHotDocumentState_tag
    {
        WBHotDocumentState_UPLOAD_UPLOADING,
        WBHotDocumentState_UP_UPLOADED,
        WBHotDocumentState_UP_SHARED,
        DOCUMENT_STATE_UPLOADED = WBHotDocumentState_UP_UPLOADED,
        DOCUMENT_STATE_PUBLISHING = WBHotDocumentState_UP_SHARED
    }

    public enum WBBackgroundType_tag
    {
        WBBackgroundType_Unknown,
        WBBackgroundType_PDF,
        WBBackgroundType_BMP,
        WB_BACKGROUND_TYPE_PDF = WBBackgroundType_PDF
    }

    public enum WhiteboardLogLevel_tag
    {
        WhiteboardLogLevelTrace,
        WhiteboardLogLevelDebug,
        WhiteboardLogLevelInfo,
        WhiteboardLogLevelWarn,
        WhiteboardLogLevelError,
        WhiteboardLogLevelFatal,
        WhiteboardLogLevelOff
    }

    /// <summary>
    /// Modifier keys held with a mouse action (no member is named by the callers).
    /// </summary>
    [System.Flags]
    public enum WhiteboardMouseModifierFlag_tag
    {
    }
}
