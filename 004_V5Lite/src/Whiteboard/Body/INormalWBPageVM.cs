using System.Windows;
using Reactive.Bindings;

namespace V5Lite.Whiteboard.Body
{
	/// <summary>
	/// Contract for one normally displayed whiteboard page. It bundles layout, scroll bar,
	/// background and canvas view-models. The Temp canvases hold state until an AskPointingGesture
	/// send completes.
	/// </summary>
	public interface INormalWBPageVM
	{
		/// <summary>
		/// ページ表示制御ViewModel
		/// </summary>
		UniformPageViewVM UniformPageViewVM { get; }
		/// <summary>
		/// ページ表示内容制御ViewModel
		/// </summary>
		PageContentVM PageContentVM { get; }
		/// <summary>
		/// ページ横方向のスクロールバー制御ViewModel
		/// </summary>
		UniformPageScrollBarVM HorizontalScrollBarVM { get; }
		/// <summary>
		/// ページ縦方向のスクロールバー制御ViewModel
		/// </summary>
		UniformPageScrollBarVM VerticalScrollBarVM { get; }
		/// <summary>
		/// 背景情報
		/// </summary>
		Backgrounds Backgrounds { get; }

		/// <summary>
		/// DrawCanvasVM
		/// </summary>
		DrawCanvasVM CanvasVM { get; }

		/// <summary>
		/// DrawCanvasVM（一時）
		/// AskPointingGesture送信が完了する間の所持情報
		/// </summary>
		DrawCanvasVM TempCanvasVM { get; }

		/// <summary>
		/// OverlayCanvasVM
		/// </summary>
		OverlayCanvasVM OverlayCanvasVM { get; }

		/// <summary>
		/// OverlayCanvasVM（一時）
		/// AskPointingGesture送信が完了する間の所持情報
		/// </summary>
		OverlayCanvasVM TempOverlayCanvasVM { get; }

        /// <summary>
        /// 互換用CanvasViewModel
        /// </summary>
        LegacyWBPageVM LegacyWBPageVM { get; }

		/// <summary>
		/// 元のサイズ
		/// </summary>
		ReactiveProperty<Size> OriginalSize { get; }

		/// <summary>
		/// 元のスケール情報
		/// </summary>
		ReactiveProperty<double> OriginalScale { get; }

		bool IsEmpty();

		void ChangeRatioOfUniformFitSizeToOriginalSize(double ratio);
	}
}
