/*
 * Code-behind for the small application bar. It hosts the camera, microphone and speaker mute
 * buttons, the elapsed-time text, and two popups: one for conference information and one for the
 * participant list. The constructor creates the child view models, gives each control its own
 * DataContext, and closes the participant popup whenever rxLibVM5 emits
 * CloseParticipantListCommand. While either popup is open the main window's left-button handling
 * is disabled, and it is enabled again when that popup closes. The conference information grid is
 * rebuilt on every click. The participant list grid is created on first check and disposed with
 * its view model when the button is unchecked.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace V5Lite
{
	/// <summary>
	/// アプリケーションバー小のビューモデル
	/// </summary>
	public partial class MinApplicationBarGrid : Grid, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// モデル
		/// </summary>
		private V5Lite.Models.RXLibVM5 rxLibVM5 = null;

		/// <summary>
		/// 会議情報画面
		/// </summary>
		private ConferenceInfoGrid conferenceInfoGrid = null;

		/// <summary>
		/// メインウィンドウ
		/// </summary>
		private MainWindow mainWindow = null;

		/// <summary>
		/// ビューモデル：会議経過時間
		/// </summary>
		private ConferencePastTimeVM conferencePastTimeVM = null;

		/// <summary>
		/// ビューモデル：ミュート
		/// </summary>
		private ChangeMuteOnOffCommandVM changeMuteOnOffCommandVM = null;

		/// <summary>
		/// ビューモデル：参加者マスターモデル
		/// </summary>
		private ConferenceParticipantMasterVM conferenceParticipantMasterVM = null;

		/// <summary>
		/// 参加者リストなどのポップアウト画面
		/// </summary>
		private ParticipantListGrid participantListGrid = null;

		/// <summary>
		/// Proptety 更新時に呼び出されるイベントハンドラ
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// ビューモデル：経過時間のみの表示(お客様サポート画面)
		/// </summary>
		public MinApplicationBarGridVM MinApplicationBarGridVM { get; private set; }

		/// <summary>
		/// ディスパッチタイマー
		/// </summary>
		private DispatcherTimer resizeTimer = new DispatcherTimer
		{
			Interval = new TimeSpan(0, 0, 0, 0, 100),
			IsEnabled = false
		};

		/// <summary>
		/// Constructor
		/// </summary>
		public MinApplicationBarGrid(V5Lite.Models.RXLibVM5 rxLibVM5, MainWindow mainWindow, ConferencePastTimeVM conferencePastTimeVM)
		{
			this.rxLibVM5 = rxLibVM5;
			this.mainWindow = mainWindow;
			this.conferencePastTimeVM = conferencePastTimeVM;
			this.MinApplicationBarGridVM = new MinApplicationBarGridVM(rxLibVM5);

			InitializeComponent();
			// The grid binds to itself; the controls below get their own DataContext, which
			// overrides the inherited one.
			this.DataContext = this;

			// ミュートに関するビューモデルの設定
			changeMuteOnOffCommandVM = new ChangeMuteOnOffCommandVM(this.rxLibVM5);

			// One mute view model serves all three buttons, and Dispose releases it.
			ChangeCameraMuteOnOffButton.DataContext = changeMuteOnOffCommandVM;
			ChangeMicrophoneMuteOnOffButton.DataContext = changeMuteOnOffCommandVM;
			ChangeSpeakerMuteOnOffButton.DataContext = changeMuteOnOffCommandVM;

			// 会議経過時間に関するビューモデルの設定
			ConferencePastTimeText.DataContext = this.conferencePastTimeVM;
			ConferencePastTimeText2.DataContext = this.conferencePastTimeVM;

			// 参加者リストの初期化
			conferenceParticipantMasterVM = new ConferenceParticipantMasterVM(this.rxLibVM5);

			// 参加者リストのボタンにビューモデルを設定
			ParticipantListButton.DataContext = conferenceParticipantMasterVM;

			// CloseParticipantListCommand を受け取り参加者リストをクローズする。
			rxLibVM5.ParticipantFeature.CloseParticipantListCommand.Subscribe(_ =>
			{
				// Only sets IsOpen; unchecking the list button and re-enabling mouse handling
				// happen through the popup's close handling.
				this.ParticipantListPopup.IsOpen = false;
			});
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~MinApplicationBarGrid()
		{
			// The finalizer passes false, and Dispose(bool) releases nothing in that case, so the
			// view models are disposed only through Dispose().
			Dispose(false);
		}

		/// <summary>
		/// IDisposable.Dispose() の実体
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// リソースを破棄する
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				// Both view models are created in the constructor, so after construction both are
				// set when this runs.
				if (changeMuteOnOffCommandVM != null)
				{
					changeMuteOnOffCommandVM.Dispose();
				}
				MinApplicationBarGridVM.Dispose();
			}
		}

		/// <summary>
		/// クリックイベントをトラップするかどうか
		/// </summary>
		/// <param name="catchMouseEventState"></param>
		private void SetCatchMouseEventState(bool catchMouseEventState)
		{
			if (catchMouseEventState)
			{
				this.Background = new SolidColorBrush(Color.FromArgb(0x01, 0xFF, 0xFF, 0xFF));
			}
			else
			{
				this.Background = new SolidColorBrush(Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF));
			}
		}

		/// <summary>
		/// UIウィンドウ情報ポップアウトを閉じる
		/// </summary>
		public void CloseAllUiWindow()
		{
			if (this.ConferenceInfoButton.IsChecked == true)
			{
				this.ConferenceInfoButton.IsChecked = false;
			}
			// Setting IsChecked to false raises the button's Unchecked event when it was checked.
			this.ParticipantListButton.IsChecked = false;
		}

		/// <summary>
		/// 表示位置をコントロールする
		/// </summary>
		/// <param name="popupSize"></param>
		/// <param name="targetSize"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		private CustomPopupPlacement[] CustomPopupPlacementCallbackForTopRightAlignment(Size popupSize, Size targetSize, Point offset)
		{
			// Matches the Popup custom placement callback signature and asks PopupPlacementHelper
			// to place the popup at the top, aligned right.
			return PopupPlacementHelper.PlacePopup(popupSize, targetSize, offset,
				PopupPlacementHelper.VerticalPlacement.Top, PopupPlacementHelper.HorizontalPlacement.Right);
		}

		/// <summary>
		/// 会議情報のボタン押下処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ConferenceInfoButton_Click(object sender, RoutedEventArgs e)
		{
			// Any previous grid is dropped and a new one is built on each click. The participant
			// master view model is reset before it becomes the DataContext, so the popup opens
			// with fresh data.
			if (this.conferenceInfoGrid != null)
			{
				this.conferenceInfoGrid = null;
			}
			// 会議情報取得
			conferenceInfoGrid = new ConferenceInfoGrid(this.rxLibVM5);
			// 画面情報リセット
			this.conferenceParticipantMasterVM.Reset();
			// データとContexを再度設定
			this.conferenceInfoGrid.DataContext = this.conferenceParticipantMasterVM;

			this.ConferenceInfoPopup.Child = this.conferenceInfoGrid;
			this.ConferenceInfoPopup.IsOpen = true;
			// Must stay paired with EnableMouseLeftButtonDown in ConferenceInfo_Closed.
			this.mainWindow.DisableMouseLeftButtonDown();
		}

		/// <summary>
		/// 会議情報を閉じた時にボタン押下状態を解除する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ConferenceInfo_Closed(object sender, EventArgs e)
		{
			if (this.conferenceInfoGrid != null)
			{
				this.conferenceInfoGrid = null;
			}

			// Clearing the child and the field means the next click starts from a new
			// ConferenceInfoGrid; the toggle and the main window's mouse handling are then
			// released.
			if (this.ConferenceInfoPopup.Child != null)
			{
				this.ConferenceInfoPopup.Child = null;
			}

			this.ConferenceInfoButton.IsChecked = false;
			this.mainWindow.EnableMouseLeftButtonDown();
		}

		/// <summary>
		/// 参加者リストのボタン押下処理
		/// </summary>
		private void ParticipantListButton_Checked(object sender, RoutedEventArgs e)
		{
			// Built once and reused while the field holds it. ParticipantListButton_Unchecked
			// disposes its view model and clears the field, so the next check builds a new grid
			// and view model.
			if (this.participantListGrid == null)
			{
				this.participantListGrid = new ParticipantListGrid();
				this.participantListGrid.DataContext = new ParticipantListGridVM(this.rxLibVM5);
			}

			this.ParticipantListPopup.Child = this.participantListGrid;
			this.ParticipantListPopup.IsOpen = true;
			// Paired with EnableMouseLeftButtonDown in ParticipantList_Closed.
			this.mainWindow.DisableMouseLeftButtonDown();
		}

		/// <summary>
		/// 参加者リストが非表示になったときにビューモデルを破棄する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ParticipantListButton_Unchecked(object sender, RoutedEventArgs e)
		{
			// 参加者一覧のビューモデルを破棄
			if (this.participantListGrid != null)
			{
				((ParticipantListGridVM)(participantListGrid.DataContext)).Dispose();
				// The cast relies on the DataContext set when the grid was built, and the view
				// model is disposed before the reference is dropped.
				this.participantListGrid = null;
			}

			// Popupの中のGridを破棄
			if (this.ParticipantListPopup.Child != null)
			{
				this.ParticipantListPopup.Child = null;
			}
			this.ParticipantListPopup.IsOpen = false;
		}

		/// <summary>
		/// 参加者リストを閉じた時にボタン押下処理を解除する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ParticipantList_Closed(object sender, EventArgs e)
		{
			// Unchecking raises the button's Unchecked event, and the main window's left-button
			// handling is enabled again, matching the disable in ParticipantListButton_Checked.
			this.ParticipantListButton.IsChecked = false;
			this.mainWindow.EnableMouseLeftButtonDown();
		}

		/// <summary>
		///	プロパティ値の更新時に、自身が保有するイベントを発火させる
		/// </summary>
		/// <param name="name">プロパティ名</param>
		protected virtual void OnPropertyChanged(string name)
		{
			// Raised only when at least one handler is attached.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		/// <summary>
		/// Popupを全て閉じる
		/// </summary>
		public void AllPopupClose()
		{
			// Only IsOpen is set here; child grids are cleared by the close and uncheck handlers.
			this.ParticipantListPopup.IsOpen = false;
			this.ConferenceInfoPopup.IsOpen = false;
		}

		/// <summary>
		/// 親であるウィンドウへのイベント伝播を防ぐ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Marking the event handled stops the mouse-down from bubbling past this grid to its
			// parents, such as the window.
			e.Handled = true;
		}

		/// <summary>
		/// OnUncheckedイベント
		/// </summary>
		private void ConferenceInfoButton_Unchecked(object sender, RoutedEventArgs e)
		{
			// Clears the child and closes the popup; the conferenceInfoGrid field is cleared
			// separately in ConferenceInfo_Closed.
			this.ConferenceInfoPopup.Child = null;
			this.ConferenceInfoPopup.IsOpen = false;
		}
	}
}
