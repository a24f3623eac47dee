/*
 * Tests the whiteboard view-model layer in V5Lite.Whiteboard.Body over documents shared by
 * WhiteboardLibTests.SharedDocument. ModelOf builds a WhiteboardModel without running its
 * constructor: it fills the needed reactive properties by reflection and relays OnChangePage into
 * them directly. The tests drive page buttons, mouse-drawn strokes, DeltaGenerator,
 * TransactionManager, ScaleSetting steps, the page scroll bar, stopping a share, and
 * WhiteboardToolSetting mode and tool switching. Uninitialized objects from ScreensVideoTests
 * stand in for nested models that a path reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using libvm5wbWrapper;
using Reactive.Bindings;
using V5Lite.Whiteboard.Body;
using Xunit;

namespace V5Lite.Tests
{
    public class WhiteboardScreensTests
    {
        /// <summary>
        /// The whiteboard model over a shared document, its page kept as its OnChangePage keeps it
        /// (that handler posts to the WPF dispatcher, which Mono lacks).
        /// </summary>
        private static WhiteboardModel ModelOf(DocumentEditorCli editor)
        {
            // GetUninitializedObject skips the constructor, and SuppressFinalize keeps the
            // finalizer from running on this partly built object.
            var model = (WhiteboardModel)FormatterServices.GetUninitializedObject(typeof(WhiteboardModel));
            GC.SuppressFinalize(model);
            // Each key must name a settable WhiteboardModel property, or the reflection below
            // throws. PageNum starts at the editor's MaxPageNumber; the current page and its
            // number stay empty until OnChangePage fires.
            var values = new Dictionary<string, object>
            {
                { "DocumentEditorCli", new ReactiveProperty<DocumentEditorCli>(editor) },
                { "CurrentPageEditorCli", new ReactiveProperty<PageEditorCli>() },
                { "CurrentPageNo", new ReactiveProperty<int>() },
                { "PageNum", new ReactiveProperty<uint>(editor.MaxPageNumber) },
                { "ToolSetting", new WhiteboardToolSetting(new ScaleSetting()) },
            };
            foreach (var value in values)
            {
                typeof(WhiteboardModel).GetProperty(value.Key).SetValue(model, value.Value);
            }
            // Attached before Subscribe, so the first page the editor delivers becomes the model's
            // current page, with its number cast from the editor's unsigned CurrentPageNumber.
            editor.OnChangePage += page =>
            {
                model.CurrentPageEditorCli.Value = page;
                model.CurrentPageNo.Value = (int)editor.CurrentPageNumber;
            };
            editor.Subscribe();
            return model;
        }

        [Fact]
        public void PagingToTheLastOfThreePagesAndBackCountsFromZeroWithPrevAndNextEnabledInBetween()
        {
            var model = ModelOf(WhiteboardLibTests.SharedDocument("%PDF /Type /Page /Type /Page /Type /Page"));
            var prev = new PrevPageButtonVM(model);
            var next = new NextPageButtonVM(model);
            var seen = new List<string>();
            // Each snapshot reads "page prevEnabled nextEnabled".
            Action look = () => seen.Add($"{model.CurrentPageNo.Value} {prev.IsEnabled.Value} {next.IsEnabled.Value}");

            look();
            // Next, next, prev, prev walks 0→1→2→1→0. Prev is disabled on page 0 and next on page
            // 2, the last of three counted from zero.
            foreach (var button in new ToolBarNormalButtonVM[] { next, next, prev, prev })
            {
                button.Command.Execute();
                look();
            }
            Assert.Equal(new[] { "0 False True", "1 True True", "2 True False", "1 True True", "0 False True" }, seen);
        }

        [Fact]
        public void PenStrokeSentAsThePageViewSendsItStandsOnThePageWithItsPoints()
        {
            var model = ModelOf(WhiteboardLibTests.SharedDocument("text"));
            // The model is switched to edit mode before the mouse events are sent.
            model.ChangeToEditMode();

            model.PageMouseDown(new Point(10, 10), 0);
            model.PageMouseMove(new Point(20, 15));
            model.PageMouseMove(new Point(30, 25));
            // The release lands on the last move point and adds no duplicate, so the stroke holds
            // the press and the two moves: three points.
            model.PageMouseUp(new Point(30, 25), 0);

            var stroke = (FreehandAnnotationCli)Assert.Single(model.CurrentPageEditorCli.Value.Canvas.Annotations);
            Assert.Equal(new[] { new Point(10, 10), new Point(20, 15), new Point(30, 25) }, stroke.Points);
        }

        [Fact]
        public void DragDeltaIsTheMoveSinceThePreviousPointAndRestartsAtInit()
        {
            // The delegate subtracts the previous point from the new one; each Set then stores the
            // new point as the previous one.
            var delta = new DeltaGenerator<Point>(new Point(0, 0), (a, b) => new Point(a.X - b.X, a.Y - b.Y));
            delta.Init(new Point(10, 10));
            // (15,8)−(10,10) gives (5,−2), and then (16,9)−(15,8) gives (1,1). Init resets the
            // previous point, so (3,4)−(0,0) gives (3,4).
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
            // Down at the start stays at rate 1. One Up gives 1.25, and after ten more Ups the
            // next one is clamped at 8. SetRate(1.6) snaps to step number 2, whose next step is
            // 1.75, and a rate of 0.5 is not greater than one.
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
        public void ScrollBarThumbOfAPageZoomedTwiceCoversHalfOfTheTrack()
        {
            // Built without a constructor like the model; only the clip point, scale and size the
            // scroll bar reads are filled in.
            var page = (WBPageVM)FormatterServices.GetUninitializedObject(typeof(WBPageVM));
            GC.SuppressFinalize(page);
            typeof(WBPageVM).GetProperty("OriginalClipPoint").SetValue(page, new ReactiveProperty<Point>(new Point(0, 0)));
            typeof(WBPageVM).GetProperty("OriginalScale").SetValue(page, new ReactiveProperty<double>(2));
            typeof(WBPageVM).GetProperty("OriginalSize").SetValue(page, new ReactiveProperty<Size>(new Size(1000, 800)));

            // The selector picks the X axis, making this the horizontal bar.
            var bar = new UniformPageScrollBarVM(page, p => p.X);

            // 1000 wide at rate 2: the clip moves 0..500 and shows 500, so the thumb is half the track.
            Assert.Equal(500, bar.Maximum.Value);
            Assert.Equal(500, bar.ViewportSize.Value);
        }

        [Fact]
        public void StoppingTheShareInEditModeLeavesTheToolInViewModeForTheNextDocument()
        {
            // A one-page PDF document is shared.
            var editor = WhiteboardLibTests.SharedDocument("%PDF /Type /Page");
            var model = ModelOf(editor);
            // as OnStartShareDocument and the construction leave them
            typeof(WhiteboardModel).GetField("documentEditorCli", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, editor);
            typeof(WhiteboardModel).GetProperty("IStartWBSharing").SetValue(model, new ReactiveProperty<bool>(true));
            // The nested settings object is filled with VideoModeIsFullFlat alone, set to true.
            typeof(WhiteboardModel).GetField("rxLibVM5", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, ScreensVideoTests.Uninitialized<V5Lite.Models.RXLibVM5>(
                "SettingsFeature", ScreensVideoTests.Uninitialized<V5Lite.Models.SettingsFeature>("VideoModeIsFullFlat", new ReactiveProperty<bool>(true))));
            model.ChangeToEditMode();

            // The share is stopped with the shared document's own id while the model is still in
            // edit mode.
            model.OnStopShareDocument(editor.DocumentID);

            Assert.True(model.ToolSetting.InViewMode.Value);
        }

        [Fact]
        public void ToolSettingCarriesMoveAcrossModesAndTogglesTheViewTool()
        {
            var tools = new WhiteboardToolSetting(new ScaleSetting());

            // First edit mode falls back to the pen (object) tool with colour and weight.
            var edit = tools.ChangeToEditMode();
            // The first ChangeToEditMode returns WB_TOOL_TYPE_FREE_HAND_DRAW.
            Assert.Equal(WhiteboardToolType_tag.WB_TOOL_TYPE_FREE_HAND_DRAW, edit.WhiteboardToolType);
            Assert.True(tools.CurrentEditModeToolProperty.Value.HasWeight);
            Assert.False(tools.InViewMode.Value);

            // Text has colour and font size but no weight.
            tools.SetEditModeTool(WhiteboardToolType_tag.WBToolType_Text);
            Assert.True(tools.CurrentEditModeToolProperty.Value.HasFontSize);
            Assert.False(tools.CurrentEditModeToolProperty.Value.HasWeight);

            // Every shape of the toolbar's combo offers colour and weight.
            for (var shape = WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_ELIPSE_FILL; shape <= WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_CROSS; shape++)
            {
                tools.SetEditModeTool(shape);
                Assert.True(tools.CurrentEditModeToolProperty.Value.HasColor && tools.CurrentEditModeToolProperty.Value.HasWeight, shape.ToString());
            }

            // Move chosen in edit mode stays on in view mode.
            tools.SetEditModeTool(WhiteboardToolType_tag.kTOOL_MOVE);
            // ChangeToViewMode returns kTOOL_MOVE, the edit tool it keeps.
            Assert.Equal(WhiteboardToolType_tag.kTOOL_MOVE, tools.ChangeToViewMode());
            Assert.True(tools.InViewMode.Value);

            // The pointer toggles off when picked twice in on/off mode.
            Assert.Equal(WhiteboardToolType_tag.WB_TOOL_POINTER, tools.SetViewModeTool(WhiteboardToolType_tag.WB_TOOL_POINTER, true));
            Assert.Equal(WhiteboardToolType_tag.kTOOL_VIEW, tools.SetViewModeTool(WhiteboardToolType_tag.WB_TOOL_POINTER, true));
            Assert.Equal(WhiteboardToolType_tag.kTOOL_VIEW, tools.CurrentTool.Value);
        }
    }
}
