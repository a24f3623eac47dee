/*
 * Exposes four read-only flags that tell bound views whether the current edit-mode tool has any
 * property, a colour, a weight or a font size. Each flag is projected from
 * toolSetting.CurrentEditModeToolProperty and updates whenever that source emits. All four
 * subscriptions sit in one CompositeDisposable that is released by Dispose.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace V5Lite.Whiteboard.Body
{
	public class ToolPropertyVM : IDisposable
	{
		public ReadOnlyReactiveProperty<bool> HasProperty { get; private set; }
		public ReadOnlyReactiveProperty<bool> HasColor { get; private set; }
		public ReadOnlyReactiveProperty<bool> HasWeight { get; private set; }
		public ReadOnlyReactiveProperty<bool> HasFontSize { get; private set; }

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public ToolPropertyVM(WhiteboardToolSetting toolSetting)
		{
			// Each flag subscribes separately to the same source, so each one holds its own
			// subscription in Disposable.
			HasProperty = toolSetting.CurrentEditModeToolProperty
				.Select(x => x.HasProperty)
				.ToReadOnlyReactiveProperty()
				.AddTo(Disposable);

			HasColor = toolSetting.CurrentEditModeToolProperty
				.Select(x => x.HasColor)
				.ToReadOnlyReactiveProperty()
				.AddTo(Disposable);

			HasWeight = toolSetting.CurrentEditModeToolProperty
				.Select(x => x.HasWeight)
				.ToReadOnlyReactiveProperty()
				.AddTo(Disposable);

			HasFontSize = toolSetting.CurrentEditModeToolProperty
				.Select(x => x.HasFontSize)
				.ToReadOnlyReactiveProperty()
				.AddTo(Disposable);
		}

		/// <summary>
		/// The finalizer passes false, so the subscriptions are released only by an explicit
		/// Dispose call.
		/// </summary>
		~ToolPropertyVM()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// A second Dispose call disposes the CompositeDisposable again, which Rx treats as doing
		/// nothing.
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				Disposable.Dispose();
			}
			return;
		}

	}
}
