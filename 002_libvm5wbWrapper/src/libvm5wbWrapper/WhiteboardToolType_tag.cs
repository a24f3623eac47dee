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
  WB_TOOL_TYPE_TEXT
};
}
