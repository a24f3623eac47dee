/*
 * Builds the shape drop-down from three parts: ten fixed shape items in a two-row grid, a selected
 * index that pushes the chosen shape to the whiteboard model, and an open flag. Executing the
 * shape toolbar button opens the list. Each item's IsOn follows whether the shape tool is the
 * active edit tool. All subscriptions are held in Disposable and released together by Dispose.
 */
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace V5Lite.Whiteboard.Body
{
	public class ShapeToolComboBoxVM : IDisposable
	{
		private ShapeToolImageSetsHelper shapeToolImageSetsHelper;

		public ReactiveCollection<ShapeToolItem> Items { get; private set; }

		public ReactiveProperty<int> SelectedIndex { get; set; }

		public ReactiveProperty<bool> IsDropDownOpen { get; set; }

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public ShapeToolComboBoxVM(WhiteboardModel whiteboardModel, ShapeToolImageSetsHelper shapeToolImageSetsHelper, ShapeButtonVM shapeButtonVM)
		{
			this.shapeToolImageSetsHelper = shapeToolImageSetsHelper;
			// Insertion order fixes the indices that SelectedIndex refers to. Items 0-4 sit in row
			// 0 and items 5-9 in row 1, so index 6 selects WBShapeToolSquareWire.
			Items = new ReactiveCollection<ShapeToolItem>().AddTo(Disposable);
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolCircle, 0, 0, "Share - WB_Shape CircleFill [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolSquare, 0, 1, "Share - WB_Shape SquareFill [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolTriangle, 0, 2, "Share - WB_Shape TriangleFill [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolStar, 0, 3, "Share - WB_Shape StarFill [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolLine, 0, 4, "Share - WB_Shape Line [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolCircleWire, 1, 0, "Share - WB_Shape Circle [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolSquareWire, 1, 1, "Share - WB_Shape Square [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolTriangleWire, 1, 2, "Share - WB_Shape Triangle [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolStarWire, 1, 3, "Share - WB_Shape Star [EditMode]"));
			Items.Add(CreateShapeToolItem(WhiteboardShapeToolType_tag.WBShapeToolXWire, 1, 4, "Share - WB_Shape X [EditMode]"));

			// ReactiveProperty replays its current value to new subscribers, so the subscription
			// below sets WBShapeToolCircle (index 0) on the model as soon as it is made.
			SelectedIndex = new ReactiveProperty<int>(0).AddTo(Disposable);

			SelectedIndex
				.Where(x => x >= 0 )
				.Select(x => Items[x].ToolType)
				.Subscribe(x => 
				{
					whiteboardModel.SetEditModeTool(x);
				}).AddTo(Disposable);

			IsDropDownOpen = new ReactiveProperty<bool>(false).AddTo(Disposable);
			
			whiteboardModel.ToolSetting.CurrentEditModeTool
				.Select(x => x == WhiteboardToolType_tag.WBToolType_Shape)
				.ToReadOnlyReactiveProperty().AddTo(Disposable)
				.Subscribe(x =>
				{
					foreach (var item in Items)
					{
						item.IsOn.Value = x;
					}
				}).AddTo(Disposable);

			// Runs alongside ShapeButtonVM's own handler on the same command, so one click both
			// switches the tool and opens the list.
			shapeButtonVM.Command.Subscribe(_ =>
			{
				IsDropDownOpen.Value = true;
			}).AddTo(Disposable);
		}

		~ShapeToolComboBoxVM()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Only an explicit Dispose call releases the subscriptions. The finalizer passes false,
		/// and that path does nothing.
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				Disposable.Dispose();
			}
		}

		private ShapeToolItem CreateShapeToolItem(WhiteboardShapeToolType_tag shapeToolType, int row, int column, string amplitudeEventType)
		{
			return new ShapeToolItem(shapeToolType, row, column, shapeToolImageSetsHelper[shapeToolType], amplitudeEventType);
		}
	}
}
