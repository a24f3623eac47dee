/*
 * Drives the pre-meeting screen. Once a session is linked, it shows the app logo and title. It
 * then either joins the conference at once or shows a display-name input, with password and
 * device-settings popups as side paths. ChangeState turns the private EnterRoomState into panel
 * visibility and storyboards. SetRX has to run before any join or device popup, because
 * OnSessionLinked, EnterRoomSelect, ShowPasswordPopup and the device grid's view model all use
 * rxLibVM5. Handlers that need ConferenceRoomEnterWindowVM read it from DataContext and return
 * early when it is absent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using V5LiteCommon.View;
using V5Lite.Controls;
using V5Lite.Controls.Popups;
using V5Lite.Controls.Popups.Common;
using V5Lite.Models;
using V5LiteCommon.Logging;
using V5LiteCommon.Util;

namespace V5Lite
{
	public partial class ConferenceRoomEnterWindow : WindowBase, System.ComponentModel.INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Builds the V5PasswdInfoCli that ShowPasswordPopup sends with a password-protected join.
		/// </summary>
		private HashGenerator hashGenerator = new HashGenerator( 200, 500 );
		private RXLibVM5 rxLibVM5;
		private PersistenceManager persistenceManager;
		/// <summary>
		/// Created in SetRX and released only by Dispose(true).
		/// </summary>
		private ChangeMuteOnOffCommandVM changeMuteOnOffCommandVM;
		/// <summary>
		/// Created lazily on the first device popup and reused after that, so its view model and
		/// close handler are attached once.
		/// </summary>
		private ConferenceRoomEnterWindowSettingDeviceGrid settingDeviceGrid;
		/// <summary>
		/// Kept in a field so the download and change handlers in SetLogoImage can assign this same
		/// instance to EnterRoomLogo after loading.
		/// </summary>
		private BitmapImage logoImageSource = null;

		/// <summary>
		/// Screen phases; only ChangeState interprets them.
		/// </summary>
		enum EnterRoomState
		{
			LogoDownloading,
			InputForEnterRoom,
			EnteringRoom
		}
		public ConferenceRoomEnterWindow( PersistenceManager persistenceManager )
		: base( Logging.Instance )
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] ConferenceRoomEnterWindow" );

			this.persistenceManager = persistenceManager;
			InitializeComponent();

			Logging.Instance.Log( Logging.Level.INFO, "[Out] ConferenceRoomEnterWindow" );
		}

		/// <summary>
		/// The finalizer passes false, so the managed mute view model is left alone on that path.
		/// </summary>
		~ConferenceRoomEnterWindow()
		{
			Dispose( false );
		}

		public void Dispose()
		{
			Dispose( true );
		}

		/// <summary>
		/// Disposes changeMuteOnOffCommandVM only on the explicit Dispose() path; the null check
		/// covers windows where SetRX never ran.
		/// </summary>
		protected virtual void Dispose( bool diposing )
		{
			if( diposing ) {
				if( this.changeMuteOnOffCommandVM != null ) {
					this.changeMuteOnOffCommandVM.Dispose();
				}
			}
		}

		/// <summary>
		/// All three mute buttons bind to one shared view model instance built on the given
		/// rxLibVM5.
		/// </summary>
		public void SetRX( RXLibVM5 rxLibVM5 )
		{
			this.rxLibVM5 = rxLibVM5;
			changeMuteOnOffCommandVM = new LoginWindowChangeMuteOnOffCommandVM( rxLibVM5 );

			ChangeCameraMuteOnOffButton.DataContext = changeMuteOnOffCommandVM;
			ChangeMicrophoneMuteOnOffButton.DataContext = changeMuteOnOffCommandVM;
			ChangeSpeakerMuteOnOffButton.DataContext = changeMuteOnOffCommandVM;
		}

		/// <summary>
		/// Closes open popups through PopupView and enters LogoDownloading, whose ChangeState
		/// branch only logs, so the logo-progress visuals stay as they are.
		/// </summary>
		public void Initialize()
		{
			PopupView.CloseAll( false );
			ChangeState( EnterRoomState.LogoDownloading );
		}

		/// <summary>
		/// Applies the logo and title from appData, then uses userData.requireNameInput to choose
		/// between waiting for a name and joining directly.
		/// </summary>
		public void OnSessionLinked( global::V5WebAPIUserDataCli userData, global::V5WebAPIAppDataCli appData )
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] OnSessionLinked()" );

			ConferenceRoomEnterWindowVM vm = this.DataContext as ConferenceRoomEnterWindowVM;
			if( vm == null ) {
				Logging.Instance.Log( Logging.Level.INFO, "[Out] OnSessionLinked() vm == null" );
				return;
			}

			// ロゴ画像URLを取得する
			string logoURL = GetLogoUrl( appData );

			// ロゴ画像URLが無ければデフォルトを表示し、あれば、背景透明のロゴを表示
			SetLogoImage( logoURL );

			// アプリ名を表示する
			if( appData.applicationName != string.Empty ) {
				// At DEBUG log level the title becomes the DEBUG_LOG_MODE resource, a space, and
				// then the app name; otherwise it is the app name alone.
				LogSettingManager setting = new LogSettingManager();
				vm.WindowTitle.Value = setting.GetLogLevel() == LogLevel.DEBUG ? V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " " + appData.applicationName : appData.applicationName;
			}

			// 参加者名必須設定ONの場合、参加者名入力画面へ
			if( userData.requireNameInput ) {
				// The join is deferred until the user submits a name through EnterRoomSelect.
				ChangeState( EnterRoomState.InputForEnterRoom );
			}
			else {
				// 参加者名必須設定OFFの場合、会議への入室処理
				this.ImageGrid.Opacity = 1;
				Logging.Instance.Log( Logging.Level.INFO, "[Call] rxLibVM5.ConferenceFeature.JoinConference DisplayName : {0}", userData.displayName );
				rxLibVM5.ConferenceFeature.JoinConference( userData.displayName, null, SharingFeatureBase.SharingAPIType.Auto );
				Logging.Instance.Log( Logging.Level.INFO, "[Return] rxLibVM5.ConferenceFeature.JoinConference" );

				// 会議参加処理に切り替える
				ChangeState( EnterRoomState.EnteringRoom );
			}

			Logging.Instance.Log( Logging.Level.INFO, "[Out] OnSessionLinked()" );
		}

		/// <summary>
		/// Public entry that returns the screen to the name-input phase.
		/// </summary>
		public void ReEnterDisplayName()
		{
			// 参加者名入力画面へ
			ChangeState( EnterRoomState.InputForEnterRoom );
		}

		/// <summary>
		/// Visibility changes apply immediately, but the panel being replaced is collapsed only in
		/// the storyboard's Completed handler, so it stays visible while the animation plays.
		/// </summary>
		private void ChangeState( EnterRoomState state )
		{
			switch( state ) {
				case EnterRoomState.LogoDownloading:
				{
					Logging.Instance.Log( Logging.Level.INFO, "EnterRoomState.LogoDownloading" );
					// 現状特に変更するものはなし
					break;
				}

				case EnterRoomState.InputForEnterRoom:
				{
					Logging.Instance.Log( Logging.Level.INFO, "EnterRoomState.InputForEnterRoom" );

					EnterRoom.Visibility = Visibility.Visible;
					EnteringRoomProgress.Visibility = Visibility.Collapsed;

					// Gives the name box focus so the user can type at once.
					this.DisplayNameInput.Focus();

					Storyboard storyboard = ( Storyboard )FindResource( "OpenEnterRoomStoryboard" );
					storyboard.Completed += ( s, e ) =>
					 {
						 LogoDownloadingProgress.Visibility = Visibility.Collapsed;
					 };
					storyboard.Begin();
					break;
				}

				case EnterRoomState.EnteringRoom:
				{
					Logging.Instance.Log( Logging.Level.INFO, "EnterRoomState.EnteringRoom" );
					// The logo-download indicator is hidden right away, so it is never shown
					// alongside the entering indicator.
					LogoDownloadingProgress.Visibility = Visibility.Collapsed;
					EnteringRoomProgress.Visibility = Visibility.Visible;

					Storyboard storyboard = ( Storyboard )FindResource( "EnteringRoomStoryboard" );
					storyboard.Completed += ( s, e ) =>
					 {
						 EnterRoom.Visibility = Visibility.Collapsed;
					 };
					storyboard.Begin();
					break;
				}
			}
		}

		/// <summary>
		/// Looks up one fixed key in appData.logoURL; a missing key returns null, which
		/// SetLogoImage treats as a signal to use the default logo.
		/// </summary>
		private string GetLogoUrl( global::V5WebAPIAppDataCli appData )
		{
			string logo_url = null;
			try {
				logo_url = appData.logoURL[ "101.1C56AD8F-EBA9-41CF-AA91-14239535CDD3" ].ToString();
			}
			catch( System.Collections.Generic.KeyNotFoundException ) {
				// 該当キーはない場合はnullのまま
			}

			return logo_url;
		}

		/// <summary>
		/// Shared by the join button and the Enter key. It records an analytics event type, then
		/// either shows the no-name message or switches to EnteringRoom and queues the join.
		/// </summary>
		private void EnterRoomSelect()
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] EnterRoomSelect()" );

			rxLibVM5.AmplitudeManager.SetEventType( "Other - Start MTG [BeforeMTG]" );

			ConferenceRoomEnterWindowVM vm = this.DataContext as ConferenceRoomEnterWindowVM;
			if( vm == null ) {
				Logging.Instance.Log( Logging.Level.INFO, "[Out] EnterRoomSelect() vm == null" );
				return;
			}

			// 参加者名が未入力の場合通知文言表示
			if( vm.IsDisplayNameEmpty.Value ) {
				ShowNoNamePopup();
				Logging.Instance.Log( Logging.Level.INFO, "[Out] EnterRoomSelect()" );
				return;
			}

			// The state switch runs before the queued join, so the entering visuals are already up
			// when JoinConference is called.
			ChangeState( EnterRoomState.EnteringRoom );

			// 先にJoinConferenceしちゃうとUI側にも画面切り替わりのイベント通知が上がってきて同じ処理を繰り返し実行してしまうためDispatcher経由で後から入室する。
			this.Dispatcher.BeginInvoke( new Action( () => {
				Logging.Instance.Log( Logging.Level.INFO, "[Call] rxLibVM5.ConferenceFeature.JoinConference DisplayName : {0}", vm.DisplayName.Value );
				rxLibVM5.ConferenceFeature.JoinConference( vm.DisplayName.Value, null, SharingFeatureBase.SharingAPIType.Auto );
				Logging.Instance.Log( Logging.Level.INFO, "[Return] rxLibVM5.ConferenceFeature.JoinConference" );
			} ) );

			Logging.Instance.Log( Logging.Level.INFO, "[Out] EnterRoomSelect()" );
		}

		/// <summary>
		/// 参加ボタンハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EnterRoomButton_Click( object sender, RoutedEventArgs e )
		{
			EnterRoomSelect();
		}

		/// <summary>
		/// 設定ボタンハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DeviceButton_Click( object sender, RoutedEventArgs e )
		{
			ShowDeviceSelectionPopup();
		}

		/// <summary>
		/// 参加者名入力欄Enterキーハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EnterRoomHandler( object sender, KeyEventArgs e )
		{
			ConferenceRoomEnterWindowVM vm = this.DataContext as ConferenceRoomEnterWindowVM;
			if( vm == null ) {
				Logging.Instance.Log( Logging.Level.INFO, "[Out] EnterRoomHandler() vm == null" );
				return;
			}

			// While the device popup is open, key presses are marked handled and ignored, so Enter
			// cannot start a join behind it.
			if( this.Popup.IsOpen ) {
				e.Handled = true;
				return;
			}

			// Enter on an empty name returns silently; only the button path reaches the no-name
			// message in EnterRoomSelect.
			if( e.Key == Key.Return ) {
				if( vm.IsDisplayNameEmpty.Value ) {
					return;
				}

				EnterRoomSelect();
			}
		}

		/// <summary>
		/// Opens a modal password popup. On Execute it closes the popup, hashes the entered text
		/// with hashGenerator, and joins again with the current display name and that hash.
		/// </summary>
		public void ShowPasswordPopup()
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] ShowPasswordPopup()" );

			ConferenceRoomEnterWindowVM vm = this.DataContext as ConferenceRoomEnterWindowVM;
			if( vm == null ) {
				Logging.Instance.Log( Logging.Level.INFO, "[Out] ShowPasswordPopup() vm == null" );
				return;
			}

			var popup = new Controls.Popups.PasswordPopup();
			var ctx = PopupView.ShowModal( popup );

			popup.Execute += ( string pass ) => {
				ctx.Close();
				V5PasswdInfoCli param = this.hashGenerator.Generate( pass );
				Logging.Instance.Log( Logging.Level.INFO, "[Call] rxLibVM5.ConferenceFeature.JoinConference DisplayName : {0}", vm.DisplayName.Value );
				rxLibVM5.ConferenceFeature.JoinConference( vm.DisplayName.Value, param, SharingFeatureBase.SharingAPIType.Auto );
				Logging.Instance.Log( Logging.Level.INFO, "[Return] rxLibVM5.ConferenceFeature.JoinConference" );
			};

			Logging.Instance.Log( Logging.Level.INFO, "[Out] ShowPasswordPopup()" );
		}

		/// <summary>
		/// Puts the reused settings grid into the popup and shows GlayBack behind it; Popup_Closed
		/// collapses GlayBack again. The grid's close button only clears IsOpen.
		/// </summary>
		private void ShowDeviceSelectionPopup()
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] DeviceButton_Click()" );

			if( settingDeviceGrid == null ) {
				settingDeviceGrid = new ConferenceRoomEnterWindowSettingDeviceGrid();
				settingDeviceGrid.DataContext = new ConferenceRoomEnterWindowSettingDeviceGridVM( this.rxLibVM5 );
				settingDeviceGrid.CloseButtonCliked += () => { this.Popup.IsOpen = false; };
			}

			this.Popup.Child = settingDeviceGrid;
			this.Popup.IsOpen = true;
			this.GlayBack.Visibility = Visibility.Visible;

			Logging.Instance.Log( Logging.Level.INFO, "[Out] DeviceButton_Click()" );
		}

		private void ShowNoNamePopup()
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] showNoNamePopup()" );

			// 入室時、参加者名が未入力の場合通知文言表示
			ShowMessageBox( V5LiteCommon.Properties.Resources.LABEL_ENTER_USER_NAME, V5LiteCommon.Properties.Resources.LABEL_ERROR );

			Logging.Instance.Log( Logging.Level.INFO, "[In] showNoNamePopup()" );
		}

		private void Popup_Closed( object sender, EventArgs e )
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] Popup_Closed()" );
			this.GlayBack.Visibility = Visibility.Collapsed;
			Logging.Instance.Log( Logging.Level.INFO, "[Out] Popup_Closed()" );
		}

		/// <summary>
		/// Logged wrapper that returns PopupView's context so callers can keep a handle to the
		/// shown message.
		/// </summary>
		public IMessageBoxContext ShowMessageBox( string message, string title = null, MessageBoxButtons buttons = MessageBoxButtons.OK )
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] ShowMessageBox()" );

			var ctx = PopupView.ShowMessage( message, title, buttons );

			Logging.Instance.Log( Logging.Level.INFO, "[Out] ShowMessageBox()" );
			return ctx;
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged( string name )
		{
			if( PropertyChanged != null ) {
				PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( name ) );
			}
		}

		/// <summary>
		/// A null or empty URL goes straight to the default logo; otherwise the bitmap is loaded
		/// from the URL.
		/// </summary>
		private void SetLogoImage( string logo_url )
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] SetLogoImage()" );
			Logging.Instance.Log( Logging.Level.INFO, "  logo_url : {0}", logo_url );
			if( !string.IsNullOrEmpty( logo_url ) ) {
				logoImageSource = new BitmapImage();
				logoImageSource.BeginInit();
				// These options keep WPF from reusing a cached copy of the same URI, so the logo
				// is fetched again on each call.
				logoImageSource.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
				logoImageSource.CacheOption = BitmapCacheOption.None;
				logoImageSource.UriSource = new Uri( logo_url );

				// Both DownloadCompleted and Changed assign the same instance, so whichever fires
				// first displays the image.
				EventHandler successHandler = ( sender, e ) => {
					EnterRoomLogo.Source = logoImageSource;
				};

				// DownloadCompletedとChangedの両方にハンドラを登録してソースに反映されるようにしておく
				logoImageSource.DownloadCompleted += successHandler;
				logoImageSource.Changed += successHandler;

				// On failure the exception is logged and the packaged default logo is shown
				// instead.
				logoImageSource.DownloadFailed += ( sender, e ) => {
					Logging.Instance.Log( Logging.Level.ERROR, "Logo Image Download Failed. {0}", e.ErrorException );
					SetDefaultLogo();
				};

				// EndInit starts the load, and every handler is attached before this call.
				logoImageSource.EndInit();
			}
			else {
				SetDefaultLogo();
			}
			Logging.Instance.Log( Logging.Level.INFO, "[Out] SetLogoImage()" );
		}

		private void SetDefaultLogo()
		{
			// Used both when no logo URL exists and when the download fails.
			var imageSource = new BitmapImage( new Uri( "images/Logo_login.png", UriKind.Relative ) );
			this.EnterRoomLogo.Source = imageSource;
		}

		private void ConferenceRoomEnterWindow_Loaded( object sender, RoutedEventArgs e )
		{
			// タイトルバーと同時に表示していたので、アイコンを押下してもタイトルバーが表示されないように対応
			Topmost = false;
			Logging.Instance.Log( Logging.Level.INFO, "ConferenceRoomEnterWindow_Loaded" );
		}
	}
}
