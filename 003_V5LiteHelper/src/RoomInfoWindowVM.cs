/*
 * Exposes one room's details to the room info window as bindable properties and drives the
 * PinCodeJoinSession behind it. UpdateRoomInfo formats each room info the session publishes into
 * names, counts and reservation times. Each failed refresh result is mapped to an error dialog
 * request raised through OnShowDialog. The session is resumed only while the window is shown and
 * active with no dialog or incident popup open, and is suspended otherwise. The enter button runs
 * EnterRoom, which closes the window on success. AbortedForDR is raised when the session cancels
 * for DR or when DR mode switching starts.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using V5LiteCommon;

using V5LiteHelper.ConnectionCheck;
using V5LiteHelper.Dialog;
using V5LiteHelper.PinCodeJoin;

using V5Lite;
using V5LiteCommon.Properties;
using V5LiteHelper.DR;

namespace V5LiteHelper
{
    public class RoomInfoWindowVM : IDisposable
    {
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();


        /// <summary>
        /// Source of room info updates and refresh results, and the target of Resume, Suspend,
        /// EnterRoom and Stop.
        /// </summary>
        private PinCodeJoinSession session;

        /// <summary>
        /// Only its IsChecking flag is read, to block entering a room while a connection check
        /// runs.
        /// </summary>
        private ConnectionCheckFeature connectionCheckFeature;

        /// <summary>
        /// 入室するルーム名
        /// </summary>
        public ReactiveProperty<string> RoomName { get; private set; }
        /// <summary>
        /// 入室するルームの最大参加者数
        /// </summary>
        public ReactiveProperty<int> MaxParticipants { get; private set; }
        /// <summary>
        /// 入室するルームの参加人数
        /// </summary>
        public ReactiveProperty<int> ParticipantsCount { get; private set; }
        /// <summary>
        /// 入室するルームの参加人名
        /// </summary>
        public ReactiveProperty<string> ParticipantNames { get; private set; }

        /// <summary>
        /// <see cref="RoomStatusMessage"/> 表示欄の可視性
        /// </summary>
        public ReactiveProperty<bool> RoomStatusVisibility { get; private set; }
        /// <summary>
        /// ルームステータスかルーム予約時間の赤枠部分の色
        /// </summary>
        public ReactiveProperty<Brush> RoomStatusBackground { get; private set; }
        /// <summary>
        /// ルームステータス表示欄のメッセージ
        /// </summary>
        public ReactiveProperty<string> RoomStatusMessage { get; private set; }

        /// <summary>
        /// 予約時間領域部の可視性
        /// </summary>
        public ReactiveProperty<System.Windows.Visibility> RoomReservationVisibility { get; private set; }
        /// <summary>
        /// 入室するルームの予約開始日時
        /// </summary>
        public ReactiveProperty<string> ReservationStartDateTime { get; private set; }
        /// <summary>
        /// 入室するルームの予約終了日時
        /// </summary>
        public ReactiveProperty<string> ReservationEndDateTime { get; private set; }
        /// <summary>
        /// 入室するルームの予約開始・終了日時のタイムゾーン
        /// </summary>
        public ReactiveProperty<string> ReservationTimeZone { get; private set; }
        /// <summary>
        /// 入室するルームの予約名
        /// </summary>
        public ReactiveProperty<string> ReservationName { get; private set; }

        /// <summary>
        /// 「入室」ボタンの入力可否
        /// </summary>
        public ReactiveProperty<bool> IsEnterRoomButtonCommandEnabled { get; private set; }
        /// <summary>
        /// 「入室」ボタンのコマンド
        /// </summary>
        public ReactiveCommand EnterRoomButtonCommand { get; private set; }


        /// <summary>
        /// 画面を閉じる時に発行される通知のコマンド
        /// </summary>
        public ReactiveCommand OnClose { get; private set; }

        /// <summary>
        /// ダイアログを表示する時に発行される通知のコマンド
        /// </summary>
        public ReactiveCommand<DialogController.DialogRequest> OnShowDialog { get; private set; }

        /// <summary>
        /// ウィンドウが表示されているか
        /// </summary>
        public ReactiveProperty<bool> IsWindowShown { get; private set; }

        /// <summary>
        /// ウィンドウがアクティブか
        /// </summary>
        public ReactiveProperty<bool> IsWindowActive { get; private set; }

        /// <summary>
        /// ダイアログが表示されているか (PIN コード入力画面・ルーム情報画面の両方を合わせてシステム全体で表示されている、の意)
        /// </summary>
        public ReactiveProperty<bool> IsDialogShown { get; private set; }


        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();



        /// <summary>
        /// Its IsIncidentDetailPopupOpen flag is one of the four inputs that gate room info
        /// refreshing.
        /// </summary>
        public DRAwareSubVM DRAwareSubVM { get; private set; }

        /// <summary>
        /// Raised with no arguments when a refresh result is CancelDRAware, and again the first
        /// time DR mode switching begins, so handlers may run more than once.
        /// </summary>
        public event Action AbortedForDR;



        public RoomInfoWindowVM(PinCodeJoinSession session_, ConnectionCheckFeature connectionCheckFeature_, DRAwareFeature drAwareFeature)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] PinCodeInputWindowVM.RoomInfoWindowVM()");

            this.session = session_;
            this.connectionCheckFeature = connectionCheckFeature_;
            DRAwareSubVM = new DR.DRAwareSubVM(drAwareFeature);

            // Most properties use DistinctUntilChanged, so setting the same value again raises
            // nothing. They also use RaiseLatestValueOnSubscribe, so a new subscriber, such as the
            // CombineLatest below, gets the current value at once. All of them are created before
            // any subscription that reads them.
            RoomName = new ReactiveProperty<string>(string.Empty, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            MaxParticipants = new ReactiveProperty<int>(0, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            ParticipantsCount = new ReactiveProperty<int>(0, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            ParticipantNames = new ReactiveProperty<string>(string.Empty, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            RoomStatusVisibility = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            RoomStatusBackground = new ReactiveProperty<Brush>(new SolidColorBrush(Color.FromRgb(0xd3, 0x0, 0x4)), mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            RoomStatusMessage = new ReactiveProperty<string>(Resources.LABEL_ROOM_STATUS_NOW, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            RoomReservationVisibility = new ReactiveProperty<System.Windows.Visibility>(System.Windows.Visibility.Collapsed, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            ReservationStartDateTime = new ReactiveProperty<string>(string.Empty, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            ReservationEndDateTime = new ReactiveProperty<string>(string.Empty, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            ReservationTimeZone = new ReactiveProperty<string>(string.Empty, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            ReservationName = new ReactiveProperty<string>(string.Empty, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // Uses the default modes and starts enabled; it is cleared while EnterRoom runs and
            // when the conference has finished.
            IsEnterRoomButtonCommandEnabled = new ReactiveProperty<bool>(true);
            EnterRoomButtonCommand = new ReactiveCommand();
            OnClose = new ReactiveCommand();
            OnShowDialog = new ReactiveCommand<DialogController.DialogRequest>();
            IsWindowShown = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            IsWindowActive = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            IsDialogShown = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Refreshing runs only when all four conditions line up. For example, shown=true,
            // active=true, dialog=false and popup=false give true and call Resume. Opening any
            // dialog makes IsDialogShown true, the combination becomes false, and Suspend is
            // called. The window's events and the dialog controller's callbacks feed the first
            // three flags.
            IsWindowShown.CombineLatest(IsWindowActive, IsDialogShown, DRAwareSubVM.IsIncidentDetailPopupOpen, (isWindowShown, isWindowActive, isDialogShown, isIncidentDetailPopupOpen) => isWindowShown && isWindowActive && !isDialogShown && !isIncidentDetailPopupOpen).Subscribe(isRoomInfoUpdateEnabled =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  PinCodeInputWindowVM SetIsRoomListUpdateEnabled {0}", isRoomInfoUpdateEnabled);

                if (isRoomInfoUpdateEnabled)
                    this.session.Resume();
                else
                    this.session.Suspend();

            }).AddTo(Disposable);

            // IsEnterRoomButtonCommandEnabled is false for the whole awaited EnterRoom call and is
            // set back to true once the call returns, whatever its result.
            EnterRoomButtonCommand.Subscribe(async _ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "PinCodeInputWindowVM.RoomInfoWindowVM(): EnterRoom() started");

                this.IsEnterRoomButtonCommandEnabled.Value = false;

                await EnterRoom();

                this.IsEnterRoomButtonCommandEnabled.Value = true;

                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "PinCodeInputWindowVM.RoomInfoWindowVM(): EnterRoom() finished");
            }).AddTo(Disposable);


            // Every room info the session publishes rewrites all displayed room fields;
            // UpdateRoomInfo does no change detection, and the properties drop repeated values.
            session.LastRoomInfo.Subscribe(roomInfo =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "PinCodeInputWindowVM.RoomInfoWindowVM() :  session.LastRoomInfo.Subscribe started");

                UpdateRoomInfo(roomInfo);

                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "PinCodeInputWindowVM.RoomInfoWindowVM() :  session.LastRoomInfo.Subscribe finished");
            }).AddTo(Disposable);


            // Successful refreshes are filtered out; every other result picks one message, and a
            // null message means no dialog is shown.
            this.session.LastUpdateRoomInfoResult.Where(result => result != PinCodeJoinSession.UpdateRoomInfoResult.Succeeded).Subscribe(result =>
            {
                string dialogMessage;

                Action<DialogController.DialogResult> onClose = null;

                switch (result)
                {
                    // A finished conference cannot be entered, so the button is disabled and
                    // dismissing the dialog closes the window through OnClose.
                    case PinCodeJoinSession.UpdateRoomInfoResult.ConferenceFinished:
                        IsEnterRoomButtonCommandEnabled.Value = false;
                        dialogMessage = Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_CONFERENCE_FINISHED;
                        onClose = _ =>
                        {
                            this.OnClose.Execute();
                        };

                        break;

                    // Connection and name resolution failures share one message.
                    case PinCodeJoinSession.UpdateRoomInfoResult.CommunicationConnectError:
                    case PinCodeJoinSession.UpdateRoomInfoResult.CommunicationNameResolutionError:
                        dialogMessage = Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_COMM_CONNECT;
                        break;

                    case PinCodeJoinSession.UpdateRoomInfoResult.CommunicationTimeoutError:
                        dialogMessage = Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_COMM_TIMEOUT;
                        break;

                    case PinCodeJoinSession.UpdateRoomInfoResult.CommunicationGenericError:
                        dialogMessage = Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_COMM_GENERIC;
                        break;

                    // DR cancellation shows no dialog and hands control to AbortedForDR handlers
                    // instead.
                    case PinCodeJoinSession.UpdateRoomInfoResult.CancelDRAware:
                        dialogMessage = null;
                        AbortedForDR?.Invoke();
                        break;

                    // Any other non-success value gets the generic message.
                    default:
                        dialogMessage = Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_GENERIC;
                        break;
                }

                if (dialogMessage != null)
                    OnShowDialog.Execute(new DialogController.DialogRequest(dialogMessage, Resources.ROOM_INFO_ERROR_DIALOG_BUTTON, onClose));

            }).AddTo(Disposable);


            // Resume is called only after both session subscriptions are attached, so results
            // produced after resuming reach their handlers. The CombineLatest gate suspends it
            // again as soon as the window flags say so.
            session.Resume();

            // The logging level read at construction chooses the icon and title once; a DEBUG
            // level switches to the debug icon and adds the debug-log prefix to the title.
            if (new LogSettingManager().GetLogLevel() == V5LiteCommon.Logging.LogLevel.DEBUG)
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                WindowTitle.Value = Resources.DEBUG_LOG_MODE + " " +  WindowTitleAdjuster.CreateWindowTitle(Resources.LABEL_WINDOW_ROOM_INFO);
            }
            else
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = WindowTitleAdjuster.CreateWindowTitle(Resources.LABEL_WINDOW_ROOM_INFO);
            }


            // Take(1) reacts only to the first time IsSwitchingMode becomes true; false values and
            // later switches raise nothing.
            drAwareFeature.IsSwitchingMode.Where(x => x).Take(1).Subscribe(x => { AbortedForDR?.Invoke(); }).AddTo(Disposable);


            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PinCodeInputWindowVM.RoomInfoWindowVM()");
        }

        #region IDisposable Support

        /// <summary>
        /// Only an explicit Dispose disposes the subscriptions held in Disposable; the finalizer
        /// path does nothing.
        /// </summary>
        ~RoomInfoWindowVM() { Dispose(false); }

        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool diposing)
        {
            if (diposing) {
                Disposable.Dispose();
            }
        }

        #endregion


        /// <summary>
        /// Copies one RoomInfo into the display properties. It substitutes resource labels for a
        /// missing room name and for an empty room, and chooses date formats relative to the local
        /// current day.
        /// </summary>
        private void UpdateRoomInfo(PinCodeJoinSession.RoomInfo roomInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] PinCodeInputWindowVM.UpdateRoomInfo()");

            // today is the local midnight that starts the current day, and tomorrowDayOfMidnight
            // is the midnight that ends it; they bound the range in which times are shown without
            // a date.
            var today = DateTime.Today;
            var tomorrowDayOfMidnight = today.AddDays(1);


            if (!string.IsNullOrEmpty(roomInfo.Name))
            {
                RoomName.Value = roomInfo.Name;
            }
            else
            {
                RoomName.Value = Resources.LABEL_ROOM_INFO_ROOM_NAME_NOT_FOUND;

            }

            MaxParticipants.Value = roomInfo.MaxParticipantCount;
            ParticipantsCount.Value = roomInfo.ParticipantCount;


            // The count, not the length of Participants, decides the branch; with two participants
            // named A and B the result is "A, B".
            if (roomInfo.ParticipantCount > 0)
            {
                ParticipantNames.Value = String.Join(", ", roomInfo.Participants.Select(x => x.Name));
            }
            else
            {
                ParticipantNames.Value = Resources.LABEL_ROOM_NO_PARTICIPANTS;
            }


            if (roomInfo.Reservation != null)
            {
                RoomReservationVisibility.Value = System.Windows.Visibility.Visible;

                // A start before today's midnight, or an end at or after tomorrow's midnight,
                // keeps its month and day. A reservation that started yesterday at 23:00 and ends
                // today at 10:30 shows the start with its date and the end as "10:30". One ending
                // exactly at the next midnight also shows its date.
                string startDateTimeFormat = roomInfo.Reservation.StartDateTime < today ? "M/d HH:mm" : "HH:mm";
                string endDateTimeFormat = roomInfo.Reservation.EndDateTime >= tomorrowDayOfMidnight ? "M/d HH:mm" : "HH:mm";

                ReservationStartDateTime.Value = roomInfo.Reservation.StartDateTime.ToString(startDateTimeFormat);
                ReservationEndDateTime.Value = roomInfo.Reservation.EndDateTime.ToString(endDateTimeFormat);
                // The zone label comes from the end time only; with a +09:00 offset the custom
                // format yields "(GMT +09:00)".
                ReservationTimeZone.Value = roomInfo.Reservation.EndDateTime.ToString("'(GMT 'zzz')'");
                ReservationName.Value = roomInfo.Reservation.Name;
            }
            else
            {
                // Without a reservation every reservation field is cleared, so values from an
                // earlier update do not stay on screen.
                RoomReservationVisibility.Value = System.Windows.Visibility.Collapsed;

                ReservationStartDateTime.Value = string.Empty;
                ReservationEndDateTime.Value = string.Empty;
                ReservationTimeZone.Value = string.Empty;
                ReservationName.Value = string.Empty;
            }



            // The status area is shown only for rooms that have a reservation.
            RoomStatusVisibility.Value = (roomInfo.Reservation != null);


            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PinCodeInputWindowVM.UpdateRoomInfo()");
        }



        /// <summary>
        /// Stops the session and returns when Stop completes; it neither closes the window nor
        /// disposes this view model.
        /// </summary>
        public async Task Logout()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] PinCodeInputWindowVM.Logout()");


            await session.Stop();


            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PinCodeInputWindowVM.Logout()");
        }


        /// <summary>
        /// Entering is refused while a connection check runs: a dialog is shown and the session is
        /// not called. Otherwise success closes the window, and each failure maps to a dialog
        /// message. CancelDRAware is the exception: it shows nothing and, unlike the refresh path,
        /// does not raise AbortedForDR.
        /// </summary>
        private async Task EnterRoom()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] PinCodeInputWindowVM.EnterRoom()");

            if (connectionCheckFeature.IsChecking.Value)
            {
                string dialogMessage = Resources.ROOM_INFO_ENTER_ROOM_ERROR_DIALOG_MESSAGE_CHECKING_NOW;

                Action<DialogController.DialogResult> onClose = null;

                OnShowDialog.Execute(new DialogController.DialogRequest(dialogMessage, Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_BUTTON, onClose));
            }
            else
            {
                var result = await session.EnterRoom();

                if (result == PinCodeJoinSession.EnterRoomResult.Succeeded)
                {
                    OnClose.Execute();
                }
                else
                {
                    string dialogMessage;

                    switch (result)
                    {
                        case PinCodeJoinSession.EnterRoomResult.Busy:
                            dialogMessage = Resources.ROOM_INFO_ENTER_ROOM_ERROR_DIALOG_MESSAGE_BUSY;
                            break;

                        // Connection and name resolution failures share one message, as in the
                        // refresh path.
                        case PinCodeJoinSession.EnterRoomResult.CommunicationConnectError:
                        case PinCodeJoinSession.EnterRoomResult.CommunicationNameResolutionError:
                            dialogMessage = Resources.ROOM_INFO_ENTER_ROOM_ERROR_DIALOG_MESSAGE_COMM_CONNECT;
                            break;

                        case PinCodeJoinSession.EnterRoomResult.CommunicationTimeoutError:
                            dialogMessage = Resources.ROOM_INFO_ENTER_ROOM_ERROR_DIALOG_MESSAGE_COMM_TIMEOUT;
                            break;

                        case PinCodeJoinSession.EnterRoomResult.CommunicationGenericError:
                            dialogMessage = Resources.ROOM_INFO_ENTER_ROOM_ERROR_DIALOG_MESSAGE_COMM_GENERIC;
                            break;

                        case PinCodeJoinSession.EnterRoomResult.CancelDRAware:
                            dialogMessage = null;
                            break;

                        default:
                            dialogMessage = Resources.ROOM_INFO_ENTER_ROOM_ERROR_DIALOG_MESSAGE_GENERIC;
                            break;
                    }

                    if(dialogMessage != null)
                        OnShowDialog.Execute(new DialogController.DialogRequest(dialogMessage, Resources.ROOM_INFO_ENTER_ROOM_ERROR_DIALOG_BUTTON, null));
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PinCodeInputWindowVM.EnterRoom()");
        }
    }
}
