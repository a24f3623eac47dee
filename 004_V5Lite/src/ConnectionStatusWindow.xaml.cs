using System;
using V5LiteCommon.View;

namespace V5Lite
{
	/// <summary>
	/// 接続状態（通信統計）ウィンドウ。DataContext の ConnectionStatusWindowVM が統計を文字列にし、コピーする。
	/// </summary>
	public partial class ConnectionStatusWindow : WindowBase
	{
		public ConnectionStatusWindow()
			: base( Logging.Instance )
		{
			InitializeComponent();
		}

		/// <summary>
		/// Closing the window ends the statistics collection that its view model started.
		/// </summary>
		private void ConnectionStatusWindow_Closed( object sender, EventArgs e )
		{
			( this.DataContext as IDisposable )?.Dispose();
		}
	}
}
