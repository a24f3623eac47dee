using System;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using V5LiteCommon.View;
using V5Lite.Controls;
using V5Lite.Controls.Popups.Common;
using V5Lite.Layout;
using V5Lite.Models;
using V5Lite.Questionnaire.Answer;
using V5Lite.Translation;

namespace V5Lite
{
	/// <summary>
	/// The main meeting window. Its handle is made before the join, so that it can be kept out of
	/// screen sharing; the window is seen only once the meeting is joined (ShowSpecially).
	/// </summary>
	public partial class MainWindow : WindowBase, IDisposable, IUIContainer
	{
		private Coordinator layoutCoordinator;
		private PersistenceManager persistenceManager;
		private RXLibVM5 rxLibVM5;
		private TranslationLanguageCodeMaster translationLanguageCodeMaster;
		private bool isJoinedConference = false;
		private bool isMouseLeftButtonDownEnabled = true;

		/// <summary>
		/// Closing the window when the meeting has already been left (for example after a forced
		/// exit) ends the controller through this event.
		/// </summary>
		public event Action OnClosingAfterForcedToLeaveConferenceEvent;

		public MainWindow( Coordinator layoutCoordinator, PersistenceManager persistenceManager )
			: base( Logging.Instance )
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] MainWindow" );

			this.layoutCoordinator = layoutCoordinator;
			this.persistenceManager = persistenceManager;
			InitializeComponent();

			Logging.Instance.Log( Logging.Level.INFO, "[Out] MainWindow" );
		}

		public void Dispose()
		{
			PopupView.CloseAll( true );
		}

		public void SetRX( RXLibVM5 rxLibVM5 )
		{
			this.rxLibVM5 = rxLibVM5;
			SetRXToVideoAndApplicationBarAreas( rxLibVM5 );
			SetRXToMenuDrawer( rxLibVM5 );
			SetRXToWhiteboardAndTranslation( rxLibVM5 );
			SetRXToQuestionnaire( rxLibVM5 );
		}

		#region whiteboard confirmations and print results, voice translation

		/// <summary>
		/// The whiteboard's all-clear and print ask here, and print results are told here. Voice translation:
		/// the executant carries out orders for this participant and moves a running translation to the chosen
		/// microphone, the board (a tab of the menu, shown when the system offers translation and enabled by the
		/// translation permissions) orders translation for others and the log shows the results (the language
		/// master is set by the controller before SetRX).
		/// </summary>
		private void SetRXToWhiteboardAndTranslation( RXLibVM5 rxLibVM5 )
		{
			var whiteboard = rxLibVM5.WhiteboardFeature;
			whiteboard.ShowConfirmDeleteAllAnnotationsCommand.Subscribe( _ =>
				ShowMessageBox( V5LiteCommon.Properties.Resources.WHITEBOARD_CONFIRM_DELETE_ALL_ANNOTATION, null, MessageBoxButtons.OKCancel ).OnOkClick += () => whiteboard.DeleteAllAnnotationsCommand.Execute() );
			whiteboard.RequestPrintCommand.Subscribe( _ => whiteboard.StartPrintCommand.Execute( true ) );
			whiteboard.RejectPrintCommand.Subscribe( _ => ShowMessageBox( V5LiteCommon.Properties.Resources.WHITEBOARD_PRINT_OUT_REJECT_NOW_PRINTING ) );
			whiteboard.FinishPrintCommand.Subscribe( result => {
				switch( result.ResultType ) {
					case Whiteboard.Print.WBPrinter.PrintResultType.CancelStartByIncompleteBackground:
						// Some page backgrounds are not downloaded yet: print anyway only if the user agrees.
						ShowMessageBox( V5LiteCommon.Properties.Resources.WHITEBOARD_PRINT_OUT_CONFIRM_PRINT_NOT_READY_DATA, null, MessageBoxButtons.OKCancel ).OnOkClick += () => whiteboard.StartPrintCommand.Execute( false );
						break;
					case Whiteboard.Print.WBPrinter.PrintResultType.CancelStartByApp:
					case Whiteboard.Print.WBPrinter.PrintResultType.CancelPrintByApp:
						if( result.CancelByAppReason == Whiteboard.Print.WBPrinter.CancelByAppReason.StopShareDocument ) {
							ShowMessageBox( V5LiteCommon.Properties.Resources.WHITEBOARD_PRINT_OUT_FAILURE_STOP_SHARE_DOCUMENT );
						}
						break;
					case Whiteboard.Print.WBPrinter.PrintResultType.ErrorStart:
					case Whiteboard.Print.WBPrinter.PrintResultType.ErrorPrint:
						ShowMessageBox( V5LiteCommon.Properties.Resources.WHITEBOARD_PRINT_OUT_FAILURE_GENERIC_ERROR );
						break;
				}
			} );

			// Participants on older versions get the shared whiteboard as an application share of its legacy page.
			new Whiteboard.Body.SampleCapturer( rxLibVM5, WBPage.LegacyWBPage, 1000, ( (MainWindowVM)DataContext ).WBDocumentVM );

			var translationLibExecutant = new TranslationLibExecutant( rxLibVM5, this );
			rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnAudioInDeviceSelectedEvent += translationLibExecutant.OnAudioInDeviceSelected;
			rxLibVM5.EventSinkClis.V5DeviceEventSinkCli.OnAudioInDeviceUnselectedEvent += translationLibExecutant.OnAudioInDeviceUnselected;
			var translationBoard = new ParticipantTranslationBoardView {
				DataContext = new ParticipantTranslationBoardVM( rxLibVM5, translationLibExecutant, new ConferenceParticipantMasterVM( rxLibVM5 ), this, translationLanguageCodeMaster )
			};
			var translationMenuTab = new System.Windows.Controls.TabItem { Header = V5LiteCommon.Properties.Resources.TRANSLATION_MENU, Content = translationBoard };
			var translationMenuVM = new TranslationMenuVM( rxLibVM5 );
			translationMenuTab.SetBinding( IsEnabledProperty, new System.Windows.Data.Binding( "IsEnabled.Value" ) { Source = translationMenuVM } );
			translationMenuTab.SetBinding( VisibilityProperty, new System.Windows.Data.Binding( "IsSystemAvailable.Value" ) { Source = translationMenuVM, Converter = new System.Windows.Controls.BooleanToVisibilityConverter() } );
			menuDrawerGrid.MenuTabControl.Items.Add( translationMenuTab );
			TranslationContent.DataContext = new TranslationResultVM( rxLibVM5, translationLanguageCodeMaster );
		}

		private void TranslationAreaClose_Click( object sender, RoutedEventArgs e )
		{
			TranslationArea.Visibility = Visibility.Collapsed;
		}

		#endregion

		#region polls answered in the meeting

		private AnswerQuestionnaireManager answerQuestionnaireManager;
		private MovableUiContainer questionnaireUi;

		/// <summary>
		/// A poll that another participant starts is shown over the popup area, answered there and its counts
		/// shown, as GuiWindow joins the answer side (making, list, preview and the questioner's view have no menu here).
		/// </summary>
		private void SetRXToQuestionnaire( RXLibVM5 rxLibVM5 )
		{
			var questionnaire = rxLibVM5.QuestionnaireFeature;
			answerQuestionnaireManager = new AnswerQuestionnaireManager( (libv5liteWrapper.LibV5Lite)rxLibVM5.V5Library, this, (libv5liteWrapper.FeatureFlags)rxLibVM5.V5Library.FeaturePermissions );
			answerQuestionnaireManager.OnQuestionnaireErrorOccuredEvent += message => ShowMessageBox( message, Properties.Resources.QUESTIONNAIRE_LABEL );
			questionnaire.QuestionnaireQuestionStart.Subscribe( a => answerQuestionnaireManager.OnEnqueteQuestionStart( a.EnqueteID, a.EnqueteInfo, a.AttrCount, a.AttrLabelList, a.PauseAnswerEnquete ) );
			questionnaire.QuestionnaireAnswerFinish.Subscribe( answerQuestionnaireManager.OnEnqueteAnswerFinish );
			questionnaire.QuestionnaireAnswerAggregate.Subscribe( a => answerQuestionnaireManager.OnEnqueteAnswerAggregate( a.EnqueteID, a.EnqueteInfo, a.NumAnswers, a.AggregateList, a.AttrCount, a.AnswerList ) );
			questionnaire.QuestionnaireAggregateEnd.Subscribe( _ => answerQuestionnaireManager.OnEnqueteAnswerAggregateEnd() );
			questionnaire.QuestionnaireAnswerPause.Subscribe( answerQuestionnaireManager.OnEnqueteAnswerPause );
			questionnaire.QuestionnaireAnswerResume.Subscribe( a => answerQuestionnaireManager.OnEnqueteAnswerResume( a.EnqueteID, a.EnqueteInfo, a.AttrCount, a.AttrLabelList ) );
		}

		/// <summary>
		/// Shows the poll centred in the popup area, under its message boxes; one poll at a time.
		/// </summary>
		public void AddCenter( MovableUiContainer ui )
		{
			Remove();
			ui.HorizontalAlignment = HorizontalAlignment.Left;
			ui.VerticalAlignment = VerticalAlignment.Top;
			ui.Loaded += ( s, e ) => ui.Margin = new Thickness( Math.Max( 0, ( PopupArea.ActualWidth - ui.ActualWidth ) / 2 ), Math.Max( 0, ( PopupArea.ActualHeight - ui.ActualHeight ) / 2 ), 0, 0 );
			PopupArea.Children.Insert( 0, ui );
			questionnaireUi = ui;
		}

		public void FitMeVertically()
		{
			questionnaireUi?.FitVerticalQuestionnaireUi( PopupArea.ActualHeight, false );
		}

		public void Remove()
		{
			if( questionnaireUi != null ) {
				PopupArea.Children.Remove( questionnaireUi );
				questionnaireUi = null;
			}
		}

		#endregion

		#region menu drawer (share, invite, settings, recording)

		private MenuDrawerGrid menuDrawerGrid;

		/// <summary>
		/// メニュー(ドロワー)を作り、MenuButton で開閉する。CloseMenu で閉じる
		/// </summary>
		private void SetRXToMenuDrawer( RXLibVM5 rxLibVM5 )
		{
			menuDrawerGrid = new MenuDrawerGrid( rxLibVM5, this, persistenceManager );
			MenuDrawerArea.Child = menuDrawerGrid;
			MenuButton.Checked += ( s, e ) => MenuDrawerArea.Visibility = Visibility.Visible;
			MenuButton.Unchecked += ( s, e ) => MenuDrawerArea.Visibility = Visibility.Collapsed;
			MenuClosing += () => MenuButton.IsChecked = false;
		}

		#endregion

		#region video tiles, mass video layout, application bar, chat, notices, participant confirmations

		private VideoSubscribeView videoSubscribeView;
		private ConferencePastTimeVM conferencePastTimeVM;
		private MinApplicationBarGrid minApplicationBarGrid;

		/// <summary>
		/// Creates the screens of the video, chat, notice and application bar areas; the window's
		/// DataContext (MainWindowVM, already given the RXLibVM5) drives their placement.
		/// </summary>
		private void SetRXToVideoAndApplicationBarAreas( RXLibVM5 rxLibVM5 )
		{
			var vm = (MainWindowVM)DataContext;

			// 映像タイル: エンジンのレンダラを参加者・アプリケーションのタイルか外部ウィンドウへ振り分ける
			videoSubscribeView = new VideoSubscribeView( rxLibVM5, this, persistenceManager );
			videoSubscribeView.VideoRegistrationChanged += () => Dispatcher.BeginInvoke( (Action)( () => vm.VideoImageCount.Value = videoSubscribeView.LayoutedVideoCount ) );
			videoSubscribeView.HasOccupant.Subscribe( vm.SetHasOccupant );
			VideoAreaBase.SizeChanged += ( s, e ) => {
				videoSubscribeView.VideoAreaSizeChanged( (uint)e.NewSize.Width, (uint)e.NewSize.Height );
				vm.UpdateVideoAreaSize( e.NewSize );
			};
			// 映像・ホワイトボード領域が縦長なら上下に並べ、ウィンドウが狭ければチャットに場所を割かない(アプリケーションバーの最小幅 364)
			VisualContentArea.SizeChanged += ( s, e ) => vm.SetVisualContentAreaIsHorizontallyLong( e.NewSize.Width >= e.NewSize.Height );
			SizeChanged += ( s, e ) => layoutCoordinator.SetWindowSize( e.NewSize.Width < 364 ? Coordinator.WindowSize.Narrow : Coordinator.WindowSize.Normal );

			// アプリケーションバー
			conferencePastTimeVM = new ConferencePastTimeVM( rxLibVM5 );
			minApplicationBarGrid = new MinApplicationBarGrid( rxLibVM5, this, conferencePastTimeVM );
			ApplicationBarArea.Children.Add( minApplicationBarGrid );
			MenuClosing += minApplicationBarGrid.CloseAllUiWindow;
			VideoControlPanel.DataContext = new VideoControlPanelVM( rxLibVM5, layoutCoordinator, persistenceManager );
			var applicationBarGridVM = new ApplicationBarGridVM( rxLibVM5 );
			AudioControlButton.DataContext = applicationBarGridVM;
			MenuButton.DataContext = applicationBarGridVM;

			// 通知(会議サーバーへの再接続中の表示を含む)
			var informationBarGridVM = new InformationBarGridVM( rxLibVM5 );
			InformationBar.DataContext = informationBarGridVM;
			vm.ShowReconnectionToConferenceServerInfo.Subscribe( _ => informationBarGridVM.AddInformationBarItem( InformationBarGridVM.InformationBarLevel.WARNING,
				InformationBarGridVM.InformationBarType.RECONNECTING_TO_CONFERENCE_SERVER, V5LiteCommon.Properties.Resources.RECONNECTING_TO_CONFERENCE_SERVER_INFO_MESSAGE ) );
			vm.HideReconnectionToConferenceServerInfo.Subscribe( _ => informationBarGridVM.RemoveInformationBarItem( InformationBarGridVM.InformationBarType.RECONNECTING_TO_CONFERENCE_SERVER ) );
			vm.CloseAllUI.Subscribe( _ => CloseAllUiWindow() );
			SourcesReducedArea.DataContext = new SourcesReducedVM( rxLibVM5 );
			NotificationArea.DataContext = new NotificationGridVM( rxLibVM5 );
			rxLibVM5.ConferenceFeature.ParticipantJoined.Where( p => !string.IsNullOrEmpty( p.displayName ) ).Subscribe( p =>
				NotificationContent.ShowNotification( string.Format( V5LiteCommon.Properties.Resources.NOTICE_PARTICIPANT_JOINED_MESSAGE, p.displayName ), true ) );
			rxLibVM5.ConferenceFeature.ParticipantLeft.Where( p => !string.IsNullOrEmpty( p.displayName ) ).Subscribe( p =>
				NotificationContent.ShowNotification( string.Format( V5LiteCommon.Properties.Resources.NOTICE_PARTICIPANT_LEAVED_MESSAGE, p.displayName ), true ) );

			// 共有の開始・終了が拒まれたとき(共有のみモードと同じ表示)
			rxLibVM5.SharingFeature.ShareSysDesktopStartError += () => ShowMessageBox( V5LiteCommon.Properties.Resources.ERROR_COULD_NOT_START_SHARING );
			rxLibVM5.SharingFeature.ShareAppWindowStartError += () => ShowMessageBox( V5LiteCommon.Properties.Resources.ERROR_COULD_NOT_START_SHARING );
			rxLibVM5.SharingFeature.UnshareError += type => {
				if( type == SharingFeatureBase.SharingType.Desktop || type == SharingFeatureBase.SharingType.Application ) {
					ShowMessageBox( V5LiteCommon.Properties.Resources.ERROR_COULD_NOT_STOP_SHARING );
				}
			};

			// チャット
			var chatMessageVM = new ChatMessageVM( rxLibVM5 );
			chatMessageVM.ScrollUpCompletelyCommand = ChatArea.ScrollUpCompletelyCommand;
			ChatArea.DataContext = chatMessageVM;
			ChatArea.IsVisibleChanged += ( s, e ) => chatMessageVM.IsChatVisible = (bool)e.NewValue;
			// 未読数はチャットのオン・オフボタンに出す
			chatMessageVM.PropertyChanged += ( s, e ) => {
				if( e.PropertyName == "UnreadMessages" ) {
					UnreadMessageText.Text = chatMessageVM.UnreadMessage > 0 ? chatMessageVM.UnreadMessage.ToString() : string.Empty;
				}
			};

			// 参加者の強制退出と一斉ミュートの確認
			var participantFeature = rxLibVM5.ParticipantFeature;
			participantFeature.ShowForceExitConfirmPopupCommand.Subscribe( displayName => {
				var box = ShowMessageBox( string.Format( V5LiteCommon.Properties.Resources.LABEL_CONFERENCE_FORCE_EXIT, displayName ),
					V5LiteCommon.Properties.Resources.LABEL_POPUP_TITLE_WARNING, MessageBoxButtons.OKCancel );
				box.OkCommandLabel = V5LiteCommon.Properties.Resources.LABEL_FORCE_EXIT;
				box.OnOkClick += () => participantFeature.ExecuteForceExit( displayName );
			} );
			participantFeature.ShowAllCamMuteConfirmPopupCommand.Subscribe( _ => {
				var box = ShowMessageBox( V5LiteCommon.Properties.Resources.LABEL_CONFIRM_ALL_CAM_MUTE, null, MessageBoxButtons.OKCancel );
				box.OkCommandLabel = V5LiteCommon.Properties.Resources.LABEL_REQUEST_ALL_CAM_MUTE;
				box.OnOkClick += participantFeature.CamMuteRequestAll;
			} );
			participantFeature.ShowAllMicMuteConfirmPopupCommand.Subscribe( _ => {
				var box = ShowMessageBox( V5LiteCommon.Properties.Resources.LABEL_CONFIRM_ALL_MIC_MUTE, null, MessageBoxButtons.OKCancel );
				box.OkCommandLabel = V5LiteCommon.Properties.Resources.LABEL_REQUEST_ALL_MIC_MUTE;
				box.OnOkClick += participantFeature.MicMuteRequestAll;
			} );
		}

		private void ChatOnOffButton_Click( object sender, RoutedEventArgs e )
		{
			layoutCoordinator.SetChatVisibility( !layoutCoordinator.ChatAreaIsOn.Value );
		}

		#endregion

		public void SetTranslationLanguageCodeMaster( TranslationLanguageCodeMaster translationLanguageCodeMaster )
		{
			this.translationLanguageCodeMaster = translationLanguageCodeMaster;
		}

		public void OnSessionLinked( global::V5WebAPIUserDataCli userData, global::V5WebAPIAppDataCli appData )
		{
			Logging.Instance.Log( Logging.Level.INFO, "MainWindow.OnSessionLinked() applicationName : {0}", appData.applicationName );
		}

		/// <summary>
		/// 会議参加時の処理
		/// </summary>
		public void JoinedConference()
		{
			isJoinedConference = true;
		}

		/// <summary>
		/// 会議退出時の処理
		/// </summary>
		public void LeavedConference()
		{
			isJoinedConference = false;
			PopupView.CloseAll( true );
			answerQuestionnaireManager?.Clear();
			if( conferencePastTimeVM != null ) {
				conferencePastTimeVM.LeavedConference();
			}
		}

		/// <summary>
		/// Brings the window, unseen since start, up as the meeting window.
		/// </summary>
		public void ShowSpecially()
		{
			this.Opacity = 1;
			this.ShowInTaskbar = true;
			this.Show();
		}

		/// <summary>
		/// 開いているメニューとポップアップをすべて閉じる
		/// </summary>
		public void CloseAllUiWindow()
		{
			CloseMenu();
			PopupView.CloseAll( false );
		}

		/// <summary>
		/// メニューを閉じる（メニューを持つ画面が登録する）
		/// </summary>
		public void CloseMenu()
		{
			if( MenuClosing != null ) {
				MenuClosing();
			}
		}

		/// <summary>
		/// Raised by CloseMenu; the screens that own a menu close it.
		/// </summary>
		public event Action MenuClosing;

		/// <summary>
		/// 文字起こしタブを表示する
		/// </summary>
		public void ShowTranslationTab()
		{
			TranslationArea.Visibility = Visibility.Visible;
		}

		public void EnableMouseLeftButtonDown()
		{
			isMouseLeftButtonDownEnabled = true;
		}

		public void DisableMouseLeftButtonDown()
		{
			isMouseLeftButtonDownEnabled = false;
		}

		public IMessageBoxContext ShowMessageBox( string message, string title = null, MessageBoxButtons buttons = MessageBoxButtons.OK )
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] MainWindow.ShowMessageBox()" );

			var ctx = PopupView.ShowMessage( message, title, buttons );

			Logging.Instance.Log( Logging.Level.INFO, "[Out] MainWindow.ShowMessageBox()" );
			return ctx;
		}

		/// <summary>
		/// A press on the window starts a window drag, unless a popup of the app bar has disabled it.
		/// </summary>
		private void MainWindow_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
		{
			if( isMouseLeftButtonDownEnabled ) {
				DragMove();
			}
		}

		/// <summary>
		/// While joined, closing the window leaves the meeting instead; the controller ends the app
		/// when the leave is done. After the meeting was left, closing ends the controller.
		/// </summary>
		private void MainWindow_Closing( object sender, CancelEventArgs e )
		{
			Logging.Instance.Log( Logging.Level.INFO, "[In] MainWindow_Closing() isJoinedConference : {0}", isJoinedConference );

			e.Cancel = true;
			if( isJoinedConference ) {
				rxLibVM5.V5Library.LeaveConferenceAsync();
			}
			else if( OnClosingAfterForcedToLeaveConferenceEvent != null ) {
				OnClosingAfterForcedToLeaveConferenceEvent();
			}

			Logging.Instance.Log( Logging.Level.INFO, "[Out] MainWindow_Closing()" );
		}
	}
}
