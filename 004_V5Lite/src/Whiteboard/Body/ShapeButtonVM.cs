/*
 * Backs the shape toolbar button. The button shows the images of the shape kind currently chosen
 * in the model, and executing it switches the whiteboard to the shape tool with that same shape
 * kind. Both the images and IsOn come from the model's tool-setting streams, so they update when
 * the tool changes elsewhere.
 */
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;

namespace V5Lite.Whiteboard.Body
{
	public class ShapeButtonVM : ToolBarOnOffButtonVM
	{
		const WhiteboardToolType_tag ToolType = WhiteboardToolType_tag.WBToolType_Shape;

		private ShapeToolImageSetsHelper shapeToolImageSetsHelper;

		public ReadOnlyReactiveProperty<ImageSet> CurrentToolImageSet { get; private set; }

		private ReadOnlyReactiveProperty<WhiteboardShapeToolType_tag> CurrentEditModeShapeTool { get; set; }
		
		public ShapeButtonVM(WhiteboardModel whiteboardModel, ShapeToolImageSetsHelper shapeToolImageSetsHelper) : base(whiteboardModel)
		{
			this.shapeToolImageSetsHelper = shapeToolImageSetsHelper;
			// Kept as a property so the command handler can read the latest shape kind
			// synchronously through Value.
			CurrentEditModeShapeTool = WhiteboardModel.ToolSetting.CurrentEditModeShapeTool.ToReadOnlyReactiveProperty().AddTo(Disposable);
			
			CurrentToolImageSet = CurrentEditModeShapeTool
				.Select(x => shapeToolImageSetsHelper[x])
				.ToReadOnlyReactiveProperty()
				.AddTo(Disposable);
			Command = new ReactiveCommand().AddTo(Disposable);
			Command.Subscribe(_ =>
			{
				ChangeTool(CurrentEditModeShapeTool.Value);
			}).AddTo(Disposable);

			IsOn = WhiteboardModel.ToolSetting.CurrentEditModeTool.Select(x => x == ToolType).ToReactiveProperty().AddTo(Disposable);
		}

		/// <summary>
		/// Sets the tool category to Shape, then sends the current shape kind through the overload
		/// that takes a shape tool type.
		/// </summary>
		private void ChangeTool(WhiteboardShapeToolType_tag tool)
		{
			WhiteboardModel.SetEditModeTool(ToolType);
			WhiteboardModel.SetEditModeTool(tool);
		}
	}
}
