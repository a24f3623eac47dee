using System.Windows;
using libvm5wbWrapper;
using V5Lite.Whiteboard.Body;
using Xunit;

namespace V5Lite.Tests
{
    public class WhiteboardScreensTests
    {
        [Fact]
        public void DragDeltaIsTheMoveSinceThePreviousPointAndRestartsAtInit()
        {
            var delta = new DeltaGenerator<Point>(new Point(0, 0), (a, b) => new Point(a.X - b.X, a.Y - b.Y));
            delta.Init(new Point(10, 10));
            Assert.Equal(new Point(5, -2), delta.Set(new Point(15, 8)));
            Assert.Equal(new Point(1, 1), delta.Set(new Point(16, 9)));
            delta.Init(new Point(0, 0));
            Assert.Equal(new Point(3, 4), delta.Set(new Point(3, 4)));
        }

        [Fact]
        public void TransactionIsAvailableOnlyBetweenStartAndStop()
        {
            var transaction = new TransactionManager();
            Assert.False(transaction.IsAvailable());
            transaction.Start();
            Assert.True(transaction.IsAvailable());
            transaction.Stop();
            Assert.False(transaction.IsAvailable());
        }

        [Fact]
        public void ZoomStepsAreClampedAndAnEngineScaleSnapsToTheStepBelow()
        {
            var scale = new ScaleSetting();
            Assert.Equal(1, scale.Down());
            Assert.Equal(1.25, scale.Up());
            for (int i = 0; i < 10; i++) { scale.Up(); }
            Assert.Equal(8, scale.Up());
            scale.SetRate(1.6);
            Assert.Equal(2, scale.CurrentRateNo.Value);
            Assert.Equal(1.75, scale.Up());
            scale.SetRate(0.5);
            Assert.False(scale.IsGreaterThanOne());
        }

        [Fact]
        public void ToolSettingCarriesMoveAcrossModesAndTogglesTheViewTool()
        {
            var tools = new WhiteboardToolSetting(new ScaleSetting());

            // First edit mode falls back to the pen (object) tool with colour and weight.
            var edit = tools.ChangeToEditMode();
            Assert.Equal(WhiteboardToolType_tag.WB_TOOL_TYPE_FREE_HAND_DRAW, edit.WhiteboardToolType);
            Assert.True(tools.CurrentEditModeToolProperty.Value.HasWeight);
            Assert.False(tools.InViewMode.Value);

            // Text has colour and font size but no weight.
            tools.SetEditModeTool(WhiteboardToolType_tag.WBToolType_Text);
            Assert.True(tools.CurrentEditModeToolProperty.Value.HasFontSize);
            Assert.False(tools.CurrentEditModeToolProperty.Value.HasWeight);

            // Move chosen in edit mode stays on in view mode.
            tools.SetEditModeTool(WhiteboardToolType_tag.kTOOL_MOVE);
            Assert.Equal(WhiteboardToolType_tag.kTOOL_MOVE, tools.ChangeToViewMode());
            Assert.True(tools.InViewMode.Value);

            // The pointer toggles off when picked twice in on/off mode.
            Assert.Equal(WhiteboardToolType_tag.WB_TOOL_POINTER, tools.SetViewModeTool(WhiteboardToolType_tag.WB_TOOL_POINTER, true));
            Assert.Equal(WhiteboardToolType_tag.kTOOL_VIEW, tools.SetViewModeTool(WhiteboardToolType_tag.WB_TOOL_POINTER, true));
            Assert.Equal(WhiteboardToolType_tag.kTOOL_VIEW, tools.CurrentTool.Value);
        }
    }
}
