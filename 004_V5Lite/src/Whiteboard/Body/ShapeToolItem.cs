/*
 * Holds one entry of the shape drop-down: its shape tool type, images, grid position, on/off flag
 * and the event type string passed in by the combo box. Only IsOn is reactive and owned here, and
 * Dispose releases it.
 */
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;

namespace V5Lite.Whiteboard.Body
{
	public class ShapeToolItem : IDisposable, V5LiteCommon.Amplitude.SelectorEventSender.IItem
	{
		public WhiteboardShapeToolType_tag ToolType { get; private set; }

		public ImageSet ImageSet { get; private set; }
		
		public int Row { get; private set; }

		public int Column { get; private set; }

		public ReactiveProperty<bool> IsOn { get; set; }

		public String EventType { get; private set; }

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public ShapeToolItem(WhiteboardShapeToolType_tag toolType, int row, int column, ImageSet imageSet, String amplitudeEventType)
		{
			ToolType = toolType;
			ImageSet = imageSet;
			Row = row;
			Column = column;
			// Starts on. ShapeToolComboBoxVM then overwrites it with whether the shape tool is the
			// active edit tool.
			IsOn = new ReactiveProperty<bool>(true).AddTo(Disposable);
			EventType = amplitudeEventType;
		}

		~ShapeToolItem()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				Disposable.Dispose();
			}
		}
	}
}
