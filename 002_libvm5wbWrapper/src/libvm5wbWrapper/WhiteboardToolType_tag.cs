namespace libvm5wbWrapper
{
    /// <summary>
    /// Implicit values 0 to 5 cross to native code; never reorder members.
    /// </summary>
    public enum WhiteboardToolType_tag{
  WB_TOOL_TYPE_FREE_HAND_DRAW,
  WB_TOOL_TYPE_HAND,
  WB_TOOL_TYPE_POINTER,
  WB_TOOL_TYPE_NONE,
  WB_TOOL_TYPE_SHAPE,
  WB_TOOL_TYPE_TEXT,
  // Other spellings in the conference program; kTOOL_* is the tool set of another engine version.
  WB_TOOL_TEXT_EDIT,                    // kTOOL_TEXT_EDIT: editing a placed text; no member of its own above
  WBToolType_Pen = WB_TOOL_TYPE_FREE_HAND_DRAW, WHITEBOARD_TOOL_TYPE_FREEDRAW = WB_TOOL_TYPE_FREE_HAND_DRAW, kTOOL_OBJECT = WB_TOOL_TYPE_FREE_HAND_DRAW,
  kTOOL_MOVE = WB_TOOL_TYPE_HAND,
  WhiteboardToolTypeLaser = WB_TOOL_TYPE_POINTER, WB_TOOL_POINTER = WB_TOOL_TYPE_POINTER,
  kTOOL_VIEW = WB_TOOL_TYPE_NONE,
  WBToolType_Shape = WB_TOOL_TYPE_SHAPE, WHITEBOARD_TOOL_SHAPE = WB_TOOL_TYPE_SHAPE, kTOOL_SHAPE = WB_TOOL_TYPE_SHAPE,
  WBToolType_Text = WB_TOOL_TYPE_TEXT, kTOOL_TEXT = WB_TOOL_TYPE_TEXT,
  kTOOL_TEXT_EDIT = WB_TOOL_TEXT_EDIT
};
}
