/*
 * Code-behind for the grid that shows the meeting's invite URL and PIN code, each with a copy
 * button. The constructor makes the grid its own DataContext and reads both values once from the
 * conference status held by EventSinkClis; the plain properties raise no change notification. Each
 * copy handler records an event name and puts the text of the on-screen control on the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using Level = V5LiteCommon.VM5LoggingBase.Level;
using System.Runtime.InteropServices;

namespace V5Lite
{
	/// <summary>
	/// InviteFromURLGrid.xaml の相互作用ロジック
	/// </summary>
	public partial class InviteFromURLGrid : Grid
	{
		/// <summary>
		/// モデル
		/// </summary>
		private V5Lite.Models.RXLibVM5 rxLibVM5 = null;

		/// <summary>
		/// モデル（V5Lite.Models.EventSinkClis）
		/// </summary>
		private V5Lite.Models.EventSinkClis eventSinkClis = null;

		/// <summary>
		/// 会議のURL
		/// </summary>
		private string conferenceURL = string.Empty;

		/// <summary>
		/// 会議のURL
		/// </summary>
		public string ConferenceURL
		{
			get { return this.conferenceURL; }
			set { this.conferenceURL = value; }
		}

		/// <summary>
		/// 会議のPINコード
		/// </summary>
		private string conferencePinCode = string.Empty;

		/// <summary>
		///  会議のPINコード
		/// </summary>
		public string ConferencePinCode
		{
			get { return this.conferencePinCode; }
			set { this.conferencePinCode = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="rxLibVM5"></param>
		public InviteFromURLGrid(V5Lite.Models.RXLibVM5 rxLibVM5, V5Lite.Models.EventSinkClis eventSinkClis)
		{
			InitializeComponent();
			this.DataContext = this;
			this.rxLibVM5 = rxLibVM5;
			this.eventSinkClis = eventSinkClis;
			// Read only here, so later changes to the conference status do not reach these fields.
			this.conferenceURL = this.eventSinkClis.V5ConferenceEventSinkCli.ConferenceInfo.conferenceStatus.ConferenceURL;
			this.conferencePinCode = this.eventSinkClis.V5ConferenceEventSinkCli.ConferenceInfo.conferenceStatus.ConferencePinCode;
		}

		/// <summary>
		/// 会議URLをクリップボードにコピーする
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InviteURL_CopyToClip(object sender, RoutedEventArgs e)
		{
			// Amplitude イベント追加
			rxLibVM5.AmplitudeManager.SetEventType("Invite - Copy Invite URL");

			// クリップボードにコピー
			try
			{
				// Copies what the InviteURL control shows, not the conferenceURL field.
				// Clipboard.SetData throws COMException when the clipboard cannot be opened, for
				// example while another process holds it; that case is only logged.
				Clipboard.SetData(DataFormats.Text, this.InviteURL.Text);
			}
			catch (COMException e_com)
			{
				Logging.Instance.Log(Level.Error, "InviteURL_CopyToClip:Clipboard.SetData() failed e_com={0}", e_com);
			}
		}

		/// <summary>
		/// PINコードをクリップボードにコピーする
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PINCode_CopyToClip(object sender, RoutedEventArgs e)
		{
			// Amplitude イベント追加
			rxLibVM5.AmplitudeManager.SetEventType("Invite - Copy PIN [Drawer]");

			// クリップボードにコピー
			try
			{
				// Same handling for the PinCode control's text.
				Clipboard.SetData(DataFormats.Text, this.PinCode.Text);
			}
			catch (COMException e_com)
			{
				Logging.Instance.Log(Level.Error, "PINCode_CopyToClip:Clipboard.SetData() failed e_com={0}", e_com);
			}
		}
	}
}
