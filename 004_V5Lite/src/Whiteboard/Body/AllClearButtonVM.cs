/*
 * Each execution of the toolbar button's command deletes every annotation through the model. The
 * button is enabled only while the current page's canvas holds at least one annotation.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace V5Lite.Whiteboard.Body
{
	public class AllClearButtonVM : ToolBarNormalButtonVM
	{
		public AllClearButtonVM(WhiteboardModel whiteboardModel, WBDocumentVM wbDocumentVM)
			: base(whiteboardModel)
		{
			Command = new ReactiveCommand().AddTo(Disposable);
			Command
				.Subscribe(_ =>
				{
					WhiteboardModel.DeleteAllAnnotations();
				})
				.AddTo(Disposable);

			// A count of 0 disables the button and any positive count enables it, so the command
			// cannot be run on an empty page.
			IsEnabled = wbDocumentVM.AnnotationCountInCurrentPageCanvas.Select(x => (x > 0)).ToReactiveProperty().AddTo(Disposable);
		}
	}
}
