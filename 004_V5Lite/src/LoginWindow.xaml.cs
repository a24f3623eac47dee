/*
 * Runs the screen shown before a conference: the user types a display name, can open device
 * settings, and joins a conference through the LibV5Lite wrapper. The window is its own data
 * context, so the DisplayName setter switches the enter button's style and enabled state and
 * raises PropertyChanged for the bindings. The enter button and the Return key both lead to
 * EnterRoomSelect, which shows a progress state and queues the layout setup and JoinConference on
 * the dispatcher. When called, ShowPasswordPopup joins again with a hashed password, and
 * OnSessionLinked replaces the logo from a URL or falls back to a bundled image.
 */
using System;
using System.ComponentModel;
using System.Windows;
using libv5liteWrapper;

namespace V5Lite
{
	/// <summary>
	/// LoginWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class LoginWindow : Window, INotifyPropertyChanged
	{
		#region Common member variables
		private libv5liteWrapper.LibV5Lite m_libV5Lite;
        private App m_app;
		private EventSinkClis m_eventSinkCli;
        private PersistenceManager m_persistenceManager;
        private ChangeLayoutMode m_changeLayoutMode;
        private ChangeMuteOnOffCommandVM m_changeMuteOnOffCommandVM;
		#region Hash
        // Hashgeneratorのインスタンス生成
        private HashGenerator m_hashGenerator = new HashGenerator(200, 500);
		#endregion
		
		#endregion

		// Constructor
		public LoginWindow(App app, libv5liteWrapper.LibV5Lite libV5Lite, EventSinkClis eventSinkCli, PersistenceManager persistenceManager, ChangeLayoutMode changeLayoutMode, FeatureFlags permissions)
		{
			m_libV5Lite = libV5Lite;
            m_app = app;
			m_eventSinkCli = eventSinkCli;
            m_persistenceManager = persistenceManager;
            m_changeLayoutMode = changeLayoutMode;

			// InitializeComponent must run before any named control below is touched; DataContext
			// = this lets the XAML bind to DisplayName on this window.
			InitializeComponent();
			DataContext = this;
			FontFamily = FontFamilyHelper.Common;

            // One view model is shared by all three mute buttons, so their state comes from a
            // single object; it is initialized here and again by the public Initialize.
            m_changeMuteOnOffCommandVM = new ChangeMuteOnOffCommandVM(m_libV5Lite, m_changeLayoutMode, permissions);
            ChangeCameraMuteOnOffButton.DataContext = m_changeMuteOnOffCommandVM;
            ChangeMicrophoneMuteOnOffButton.DataContext = m_changeMuteOnOffCommandVM;
            ChangeSpeakerMuteOnOffButton.DataContext = m_changeMuteOnOffCommandVM;
            m_changeMuteOnOffCommandVM.Initialize();
			
		}
		// Methods
        public void Initialize()
        {
            // Re-syncs the mute buttons when the window is shown again after construction.
            m_changeMuteOnOffCommandVM.Initialize();
        }
        public void Clear()
        {
            // Going through the setter disables the enter button and notifies bindings, so the
            // window returns to its empty-name state.
            DisplayName = null;
            PopupView.CloseAll(false);
            PopupView.Visibility = Visibility.Visible;
            // Restores the enter button in case a previous join left the progress indicator
            // showing.
            EnterProgress(false);
            DisplayNameInput.Focus();
        }

        // 接続中表示フラグをセットする
        public void EnterProgress(bool progress = true)
        {
            // Hidden keeps each element's layout space, so the button and the progress indicator
            // swap in place without moving other controls.
            if (progress)
            {
                // プログレスを表示する
                EnterRoom.Visibility = Visibility.Hidden;
                EnterRoomProgress.Visibility = Visibility.Visible;
            }
            else
            {
                // プログレスを非表示にする
                EnterRoom.Visibility = Visibility.Visible;
                EnterRoomProgress.Visibility = Visibility.Hidden;
            }
        }

        // 会議入室ボタンイベント
        private void EnterRoomSelect()
        {
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] EnterRoomSelect()");
			
			// Null or whitespace-only names show an error popup and never start a join.
			if (IsDisplayNameEmpty)
            {
                showNoNamePopup();
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] EnterRoomSelect()");
                return;
            }
            
            // The progress state is set now; the join itself is queued to run on the UI thread
            // after this handler returns.
            EnterProgress();
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    var flatmode = m_persistenceManager.VideoModeIsFlat();
                    // A missing stored video-mode setting is treated as the non-flat layout.
                    if(!flatmode.HasValue)
                    {
                        flatmode = false;
                    }
                    m_changeLayoutMode.SetLayoutMode(flatmode.Value);
					Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.JoinConference(ParticipantName.Text, null)");
                    // The first attempt passes no password; a password-protected room is then
                    // retried through ShowPasswordPopup.
                    m_libV5Lite.JoinConference(DisplayName, null);
					Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.JoinConference(ParticipantName.Text, null)");
                })
                );
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] EnterRoomSelect()");
		}


		// VRMSサーバへの会議入室を行う
		private void EnterRoomButton_Click(object sender, RoutedEventArgs e)
		{
		    EnterRoomSelect();
		}

		// デバイス設定ボタンのイベントハンドラ
		private void DeviceButton_Click(object sender, RoutedEventArgs e)
		{
			showDeviceSelectionPopup();
		}

        private void EnterRoomHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {

            // While the device popup is open, key presses are swallowed so Return cannot start a
            // join behind it.
            if (this.Popup.IsOpen)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == System.Windows.Input.Key.Return)
            {
		        // Unlike the button, Return with an empty name does nothing and shows no error
		        // popup.
		        if(IsDisplayNameEmpty)
		        {
		            return;
		        }
                EnterRoomSelect();
            }
        }

        // パスワード入力ポップアップを表示する
        public void ShowPasswordPopup()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] ShowPasswordPopup()");

            Controls.Popups.PasswordPopup passwordPopup = new Controls.Popups.PasswordPopup();
            // ShowModal returns a context that the Execute handler uses to close this popup.
            var ctx = this.PopupView.ShowModal(passwordPopup);

            // Each call builds a new popup, so the handler is attached once per popup.
            passwordPopup.Execute += (pass) => 
            {
            	ctx.Close();
            	// The entered password is turned into a hash by the shared generator, and only
            	// that hash goes to JoinConference.
            	var hash = m_hashGenerator.generate(pass);
                m_libV5Lite.JoinConference(DisplayName, hash);
            };
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ShowPasswordPopup()");
        }

        // デバイス設定ポップアップを表示する
        private void showDeviceSelectionPopup()
        {
	        Logging.Instance.Log(Logging.Level.DEBUG, "[In] DeviceButton_Click()");

			// The settings grid is created once and reused, so its state survives reopening and
			// its close handler is attached only once.
			if (m_settingDeviceGrid == null)
			{
	            // 設定項目の画面の作成
		        m_settingDeviceGrid = new LoginWindowSettingDeviceGrid(m_libV5Lite, m_eventSinkCli);
		        m_settingDeviceGrid.CloseButtonCliked += () => { Popup.IsOpen = false; };
			}
            
            // 設定項目の画面の表示
            Popup.Child = m_settingDeviceGrid;
            Popup.IsOpen = true;
            // The gray backdrop stays visible until Popup_Closed hides it.
            GlayBack.Visibility = Visibility.Visible;
	        
	        Logging.Instance.Log(Logging.Level.DEBUG, "[Out] DeviceButton_Click()");
		}

		#region GetterSetter

		string displayName;
		public string DisplayName
		{
			set
			{
				// Assigning the same value returns early, with no style change and no
				// notification.
				if (displayName == value)
					return;
				displayName = value;

                // The button changes only when its enabled state disagrees with the name: e.g. "
                // " on an enabled button gives the gray style and disables it, and "Bob" on a
                // disabled one gives the blue style and enables it.
                if (IsDisplayNameEmpty &&
                    ButtonEnterRoom.IsEnabled == true)
                {
                    ButtonEnterRoom.Style = Application.Current.FindResource("GrayButton") as Style;
                    ButtonEnterRoom.IsEnabled = false;
                }
                else
                {
                    if (!IsDisplayNameEmpty && ButtonEnterRoom.IsEnabled == false)
                    {
                        ButtonEnterRoom.Style = Application.Current.FindResource("BlueButton") as Style;
                        ButtonEnterRoom.IsEnabled = true;
                    }
                }

                OnPropertyChanged("DisplayName");
			}
			get
			{
                return displayName;
			}
		}
			
		/// <summary>
		/// Trim makes whitespace-only names count as empty, e.g. "   " gives true.
		/// </summary>
		public bool IsDisplayNameEmpty { get { return null == displayName || "" == displayName.Trim(); } }
        #endregion

        #region PopupEvents

        #region 名前入力してください
        private void showNoNamePopup()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] showNoNamePopup()");
            // The message box is shown through PopupView like the other popups.
            this.ShowMessageBox(Properties.Resources.LABEL_ENTER_USER_NAME, Properties.Resources.LABEL_ERROR, Controls.Popups.Common.MessageBoxButtons.OK);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] showNoNamePopup()");
        }
        #endregion

        private void Popup_Closed(object sender, EventArgs e)
        {
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] Popup_Closed()");
            // Hides the backdrop set by showDeviceSelectionPopup, including when the grid's close
            // button closes the popup.
            GlayBack.Visibility = Visibility.Hidden;
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Popup_Closed()");
        }

        #endregion

        #region PortalService

        private string GetEvsatorPortalUrl(string serverUrl)
        {
	        Logging.Instance.Log(Logging.Level.DEBUG, "[In] GetEvsatorPortalUrl()");
	        
            var evsatorPortalUrl = serverUrl;
            
            if (!evsatorPortalUrl.EndsWith("/"))
            {
                evsatorPortalUrl = evsatorPortalUrl + "/";
            }

            evsatorPortalUrl = evsatorPortalUrl + "api/v5lite/client/";
            
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GetEvsatorPortalUrl()");
            return evsatorPortalUrl;
        }


        #endregion

        public Controls.IMessageBoxContext ShowMessageBox(string message, string title = null, Controls.Popups.Common.MessageBoxButtons buttons = Controls.Popups.Common.MessageBoxButtons.OK)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] ShowMessageBox()");
            // The returned context lets callers react to the user's choice or close the box.
            Controls.IMessageBoxContext result = PopupView.ShowMessage(message, title, buttons);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ShowMessageBox()");
            return result;
        }

        #region Login Sequece

        /// <summary>
        /// A missing logo key raises KeyNotFoundException, which is caught to show the default
        /// logo.
        /// </summary>
        public void OnSessionLinked(string displayName, System.Collections.Generic.Dictionary<string, object> param)
        {
            //login window のロゴ上書き(カスタマイズ項目)
	        try
	        {
		        var login_window_logo_url = param["101.1C56AD8F-EBA9-41CF-AA91-14239535CDD3"].ToString();
		        SetLogoImage(login_window_logo_url);
	        }
	        catch (System.Collections.Generic.KeyNotFoundException)
	        {
		        SetLogoImage("");
	        }
        }

        #endregion
        
        #region PropertyChange

        /// <summary>
        /// Starting with an empty delegate means the event is never null, so OnPropertyChanged can
        /// raise it without a check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        protected virtual void OnPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion PropertyChange

        #region private

        /// <summary>
        /// The image is kept in a field so the download handlers and the logo controls refer to the
        /// same instance.
        /// </summary>
        System.Windows.Media.Imaging.BitmapImage m_logoImageSource;
        LoginWindowSettingDeviceGrid m_settingDeviceGrid;

        /// <summary>
        /// Loginウィンドウ等に配置するロゴの上書き。
        /// </summary>
        /// <param name="logo_url">ロゴ画像ファイルのURL。画像以外はサポートしません。空文字で呼ぶとデフォルト値になります。</param>
        private void SetLogoImage(string logo_url)
        {
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] SetLogoImage()");
			Logging.Instance.Log(Logging.Level.DEBUG, "  logo_url : {0}", logo_url);
	        // An empty string selects the bundled default logo instead of a download.
	        if (logo_url != "")
	        {
		        m_logoImageSource = new System.Windows.Media.Imaging.BitmapImage();
		        m_logoImageSource.BeginInit();
		        // Both options make each call fetch the image from the URL again instead of
		        // reusing a cached copy.
		        m_logoImageSource.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache;
		        m_logoImageSource.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.None;
		        m_logoImageSource.UriSource = new Uri(logo_url);

                // Sizes both logo controls to the downloaded image's pixel dimensions, so the logo
                // appears at its native size.
                EventHandler downloadFinishedHandler = ((sender, e)=>
                {
                    EnterRoomLogo.Source = m_logoImageSource;
                    EnterRoomLogo.Width = m_logoImageSource.PixelWidth;
                    EnterRoomLogo.Height = m_logoImageSource.PixelHeight;

                    EnterRoomProgressLogo.Source = m_logoImageSource;
                    EnterRoomProgressLogo.Width = m_logoImageSource.PixelWidth;
                    EnterRoomProgressLogo.Height = m_logoImageSource.PixelHeight;

                });

                // Handlers are attached before EndInit so events raised once loading starts are
                // not missed.
                m_logoImageSource.DownloadCompleted += downloadFinishedHandler;//ロード完了時のイベントハンドラ
		        m_logoImageSource.Changed += downloadFinishedHandler;//ロード完了時のイベントハンドラ(こっちはなくてもいい)
		        m_logoImageSource.DownloadFailed += ((sender, e) =>
		        {
			        // A failed download is logged and both logo controls fall back to the default
			        // image.
			        Logging.Instance.Log(Logging.Level.WARNING, "Logo Image Download Failed. {0}", e.ErrorException);
                    //ロードに失敗したときはデフォルト画像に戻す。
		            SetDefaultLogo();
		        });
		        m_logoImageSource.EndInit();
	        }
	        else
	        {
		        SetDefaultLogo();
	        }
	        Logging.Instance.Log(Logging.Level.DEBUG, "[Out] SetLogoImage()");
        }

        /// <summary>
        /// Loginウィンドウ等に配置するロゴをデフォルト画像にする
        /// </summary>
        void SetDefaultLogo()
        {
            // Relative URI to the bundled image; its Width and Height are in device-independent
            // units, unlike the PixelWidth used for downloaded logos.
            System.Windows.Media.Imaging.BitmapImage BI = new System.Windows.Media.Imaging.BitmapImage(new Uri("images/Logo_login.png", UriKind.Relative));

            EnterRoomLogo.Source = BI;
            EnterRoomLogo.Width = BI.Width;
            EnterRoomLogo.Height = BI.Height;

            EnterRoomProgressLogo.Source = BI;
            EnterRoomProgressLogo.Width = BI.Width;
            EnterRoomProgressLogo.Height = BI.Height;
        }

        #endregion
        
	}
}
