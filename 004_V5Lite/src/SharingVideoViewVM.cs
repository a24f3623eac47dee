/*
 * Adds to VideoViewVM a visibility value for a loading indicator over the shared image, with
 * change notification raised through the base class's SetProperty.
 */
using System.Reactive.Threading.Tasks;
using V5LiteCommon;
using V5Lite.Models;

namespace V5Lite
{
	/// <summary>
	/// ミーティングウインドウに表示する共有画像VM
	/// </summary>
	public class SharingVideoViewVM : VideoViewVM
	{
		private System.Windows.Visibility loadingProgressVisibility;

		public SharingVideoViewVM(vrms5cli.IVideoRenderer renderer, bool showDebugInfo)
			: base(renderer, showDebugInfo)
		{
		}

		public System.Windows.Visibility LoadingProgressVisibility
		{
			get { return this.loadingProgressVisibility; }
			set { this.SetProperty(ref this.loadingProgressVisibility, value); }
		}
	}
}
