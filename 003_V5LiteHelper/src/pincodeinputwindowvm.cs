/*
 * Drives PIN-based entry. InputButtonCommand takes PinCode, clears IsInputButtonCommandEnabled
 * while LoginWithPinCode runs, and sets it again afterwards. LoginWithPinCode asks the
 * PinCodeJoinFeature to log in and, on success, starts the returned session. A started session is
 * passed to OnLoggedIn. Each failed start or failed login is mapped to a localized message and
 * sent through OnShowDialog, for the view to show in a dialog. A DR-aware cancellation shows
 * nothing. At construction, the window icon and title are chosen from the configured log level.
 */
using System;
using System.Threading.Tasks;
using Reactive.Bindings;
using System.Reactive.Disposables;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using V5LiteHelper.PinCodeJoin;
using V5LiteHelper.Dialog;
using V5LiteHelper.DR;

namespace V5LiteHelper
{
    /// <summary>
    /// ViewModel of PinCodeInoutWindow.
    /// This ViewModel does the authentication of PinCode.
    /// </summary>
    public class PinCodeInputWindowVM : IDisposable
    {
        /// <summary>
        /// The feature that does both the PIN login and the session start. It is fixed at
        /// construction.
        /// </summary>
        private V5LiteHelper.PinCodeJoin.PinCodeJoinFeature pinCodeJoinFeature;

        /// <summary>
        /// Pin code.
        /// </summary>
        public ReactiveProperty<string> PinCode { get; private set; }

        /// <summary>
        /// Whether to enable InputButtonCommand.
        /// If it is disabled, to prevent a double click.
        /// </summary>
        public ReactiveProperty<bool> IsInputButtonCommandEnabled { get; private set; }

        /// <summary>
        /// Command of the input button.
        /// </summary>
        public ReactiveCommand InputButtonCommand { get; private set; }


        /// <summary>
        /// When PinCode is authenticated, run this command.
        /// This command is defined in this ViewModel User.
        /// </summary>
        public ReactiveCommand<V5LiteHelper.PinCodeJoin.PinCodeJoinSession> OnLoggedIn { get; set; }


        /// <summary>
        /// Invoke DialogController.
        /// </summary>
        public ReactiveCommand<DialogController.DialogRequest> OnShowDialog { get; private set; }

        /// <summary>
        /// Disaster recovery awareness.
        /// </summary>
        public DRAwareSubVM DRAwareSubVM { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();


        /// <summary>
        /// Icon of this Window.
        /// </summary>
        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
        /// <summary>
        /// Title of this Window.
        /// </summary>
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();


        /// <summary>
        /// ViewModel of PinCodeInputWindow.
        /// </summary>
        /// <param name="feature">PinCodeJoinFeature</param>
        /// <param name="drAwareFeature">DRAwareFeature</param>
        public PinCodeInputWindowVM(V5LiteHelper.PinCodeJoin.PinCodeJoinFeature feature
            , V5LiteHelper.DR.DRAwareFeature drAwareFeature)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] PinCodeInputWindowVM.PinCodeInputWindowVM()");

            this.pinCodeJoinFeature = feature;
            this.DRAwareSubVM = new DRAwareSubVM(drAwareFeature);

            // DistinctUntilChanged suppresses a notification when the same text is set again.
            // RaiseLatestValueOnSubscribe gives each new subscriber the current value at once.
            this.PinCode = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // The flag starts true so that the button is usable when the window first appears.
            this.IsInputButtonCommandEnabled = new ReactiveProperty<bool>(/*初期値*/ true);
            this.InputButtonCommand = new ReactiveCommand();
            // OnLoggedIn has a public setter, so the owner can replace this default command with
            // its own.
            this.OnLoggedIn = new ReactiveCommand<V5LiteHelper.PinCodeJoin.PinCodeJoinSession>();
            this.OnShowDialog = new ReactiveCommand<DialogController.DialogRequest>();

            // The command has no can-execute source of its own. IsInputButtonCommandEnabled blocks
            // a second click only through whatever the view binds to it.
            this.InputButtonCommand
                .ObserveOnUIDispatcher()
                .Subscribe(async (_) => {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "PinCodeInputWindowVM.PinCodeInputWindowVM() InputButtonCommand : LoginWithPinCode() started");
                    // The flag is cleared before the await and set again after it, so it stays
                    // false for the whole login and session start.
                    this.IsInputButtonCommandEnabled.Value = false;
                    await this.LoginWithPinCode(this.PinCode.Value);
                    this.IsInputButtonCommandEnabled.Value = true;

                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "PinCodeInputWindowVM.PinCodeInputWindowVM() : LoginWithPinCode() finished");
                })
                .AddTo(Disposable);

            var logSettingManager = new V5Lite.LogSettingManager();
            // At DEBUG log level, the title becomes the DEBUG_LOG_MODE text, one space, then the
            // adjusted window title. Any other level uses the plain icon and the adjusted title
            // alone.
            if (logSettingManager.GetLogLevel() == V5LiteCommon.Logging.LogLevel.DEBUG)
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                WindowTitle.Value = string.Format(
                    "{0} {1}"
                    , V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE
                    , WindowTitleAdjuster.CreateWindowTitle(V5LiteCommon.Properties.Resources.LABEL_WINDOW_LOGIN_WITH_PIN_CODE)
                );
            }
            else
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = WindowTitleAdjuster.CreateWindowTitle(V5LiteCommon.Properties.Resources.LABEL_WINDOW_LOGIN_WITH_PIN_CODE);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] PinCodeInputWindowVM.PinCodeInputWindowVM() : LoginWithPinCode() finished");
        }

        #region destructor
        /// <summary>
        /// The finalizer passes false, so Disposable is released only through an explicit Dispose
        /// call.
        /// </summary>
        ~PinCodeInputWindowVM()
        {
            this.Dispose(false);
        }
        #endregion //destructor


        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }
        #endregion //Dispose


        /// <summary>
        /// The login is done in two steps. Only when both pinCodeJoinFeature.LoginWithPinCode
        /// succeeds and the returned session starts does the session reach OnLoggedIn. Every other
        /// result either shows one dialog or, for a DR-aware cancellation, ends quietly.
        /// </summary>
        private async Task LoginWithPinCode(string pinCode)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] PinCodeInputWindowVM.LoginWithPinCode()");

            // The result carries both a status and, when the status is Success, the session to
            // start.
            var loginResult = await pinCodeJoinFeature.LoginWithPinCode(this.PinCode.Value);

            if (loginResult.Result == PinCodeJoinFeature.LoginWithPinCodeResult.Success)
            {
                PinCodeJoinSession session = loginResult.Session;

                // A successful PIN login alone does not complete entry. The session's own Start
                // must also return Success before OnLoggedIn runs.
                PinCodeJoinSession.StartResult result = await session.Start();
                switch (result)
                {
                    case PinCodeJoinSession.StartResult.Success:
                        this.OnLoggedIn.Execute(session); //OnLoggedIn is defined in user of PinCodeInputWindowVM.
                        break;

                    case PinCodeJoinSession.StartResult.ConferenceFinished:
                        this.OnShowDialog.Execute(new DialogController.DialogRequest(
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_CONFERENCE_FINISHED,
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_BUTTON));
                        break;

                    // Connect errors and name-resolution errors share the same message.
                    case PinCodeJoinSession.StartResult.CommunicationConnectError:
                    case PinCodeJoinSession.StartResult.CommunicationNameResolutionError:
                        this.OnShowDialog.Execute(new DialogController.DialogRequest(
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_COMM_CONNECT,
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_BUTTON));
                        break;

                    case PinCodeJoinSession.StartResult.CommunicationTimeoutError:
                        this.OnShowDialog.Execute(new DialogController.DialogRequest(
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_COMM_TIMEOUT,
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_BUTTON));
                        break;

                    case PinCodeJoinSession.StartResult.CommunicationGenericError:
                        this.OnShowDialog.Execute(new DialogController.DialogRequest(
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_COMM_GENERIC,
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_BUTTON));
                        break;

                    // A DR-aware cancellation ends without any dialog.
                    case PinCodeJoinSession.StartResult.CancelDRAware:
                        break;

                    // Any other start result gets the generic room-info error message.
                    default:
                        this.OnShowDialog.Execute(new DialogController.DialogRequest(
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_MESSAGE_GENERIC,
                            V5LiteCommon.Properties.Resources.ROOM_INFO_ERROR_DIALOG_BUTTON));
                        break;
                }
            }
            else
            {
                // Login failures use the INPUT_PIN_CODE message set and their own button text,
                // which keeps them apart from the session-start messages above.
                string message;
                switch (loginResult.Result)
                {
                    case PinCodeJoinFeature.LoginWithPinCodeResult.InvalidPinCode:
                        message = V5LiteCommon.Properties.Resources.INPUT_PIN_CODE_ERROR_DIALOG_MESSAGE_INVALID_PIN_CODE;
                        break;

                    case PinCodeJoinFeature.LoginWithPinCodeResult.ConferenceNotStarted:
                        message = V5LiteCommon.Properties.Resources.INPUT_PIN_CODE_ERROR_DIALOG_MESSAGE_CONFERENCE_NOT_STARTED;
                        break;

                    case PinCodeJoinFeature.LoginWithPinCodeResult.CommunicationConnectError:
                    case PinCodeJoinFeature.LoginWithPinCodeResult.CommunicationNameResolutionError:
                        message = V5LiteCommon.Properties.Resources.INPUT_PIN_CODE_ERROR_DIALOG_MESSAGE_COMM_CONNECT;
                        break;

                    case PinCodeJoinFeature.LoginWithPinCodeResult.CommunicationTimeoutError:
                        message = V5LiteCommon.Properties.Resources.INPUT_PIN_CODE_ERROR_DIALOG_MESSAGE_COMM_TIMEOUT;
                        break;

                    case PinCodeJoinFeature.LoginWithPinCodeResult.CommunicationGenericError:
                        message = V5LiteCommon.Properties.Resources.INPUT_PIN_CODE_ERROR_DIALOG_MESSAGE_COMM_GENERIC;
                        break;

                    case PinCodeJoinFeature.LoginWithPinCodeResult.CancelDRAware:
                        // A null message marks a DR-aware cancellation, and the check below then
                        // shows no dialog.
                        message = null;
                        break;

                    default:
                        message = V5LiteCommon.Properties.Resources.INPUT_PIN_CODE_ERROR_DIALOG_MESSAGE_GENERIC;
                        break;
                }

                // At most one dialog is requested per failed login.
                if (message != null)
                {
                    this.OnShowDialog.Execute(new DialogController.DialogRequest(
                        message,
                        V5LiteCommon.Properties.Resources.INPUT_PIN_CODE_ERROR_DIALOG_BUTTON));
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] PinCodeInputWindowVM.LoginWithPinCode()");
        }
    }
}
