/*
 * View model for entering a sharing session by PIN. EntryCommand is enabled only when PinCode and
 * DisplayName are both non-blank. Entry then checks service status (PrepareEntry), logs in with
 * the PIN at ServerURL, starts the meeting with the returned session and room id, and raises
 * success or error events for subscribers. ServerURL is shared state: it starts as the saved
 * preference, UpdateServiceStatusHeadline moves it to the headline's primary URL, and
 * SwitchToDRMode moves it to the secondary URL. Whatever it holds is used by PinLogin,
 * StartMeeting and the StartInfo handed out. Three popup flags drive the incident UI, and
 * IsPreventBorderVisible is true while any of them is open.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Reactive.Bindings;
using V5Lite.Preferences;
using V5Lite.Models;
using V5LiteCommon;
using V5LiteCommon.Models;

namespace V5Lite.SharingOnlyMode
{
    public class EntryWindowVM : BindableBase, IDisposable
    {
        /// <summary>
        /// Each event is raised only when it has subscribers. StartSuccessed comes from a
        /// successful Entry or from ShowAsRejoining, and the error events carry a server error code
        /// or the caught exception.
        /// </summary>
        public event Action<StartInfo> StartSuccessed;
        public event Action<string> PinLoginError;
        public event Action<string> StartError;
        public event Action<Exception> EntryError;

        /// <summary>
        /// PinCodeReceived fires with the entered PIN right after a successful PIN login.
        /// VolatileTokenReceived fires with the meeting token before StartSuccessed.
        /// </summary>
        public event Action<string> PinCodeReceived;

        public event Action<string> VolatileTokenReceived;


        private RXLibVM5 RXLibVM5 { get; set; }

        private string pinCode = string.Empty;
        /// <summary>
        /// The setter also notifies IsConnectButtonEnabled and the command's CanExecute, because
        /// both derive from this value. entryCommand is created in the constructor, so the setter
        /// can only be used after construction.
        /// </summary>
        public string PinCode
        {
            get
            {
                return pinCode;
            }
            set
            {
                SetProperty(ref pinCode, value, "PinCode");
                RaisePropertyChanged("IsConnectButtonEnabled");
                entryCommand.RaiseCanExecuteChanged();
            }
        }

        private bool pinCodeTextBoxEnabled = true;
        public bool IsPinCodeTextBoxEnabled
        {
            get
            {
                return pinCodeTextBoxEnabled;
            }
            set
            {
                SetProperty(ref pinCodeTextBoxEnabled, value, "IsPinCodeTextBoxEnabled");
            }
        }

        private string displayName = string.Empty;
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                SetProperty(ref displayName, value, "DisplayName");
                RaisePropertyChanged("IsConnectButtonEnabled");
                entryCommand.RaiseCanExecuteChanged();
            }
        }

        private bool displayNameTextBoxEnabled = true;
        public bool IsDisplayNameTextBoxEnabled
        {
            get
            {
                return displayNameTextBoxEnabled;
            }
            set
            {
                SetProperty(ref displayNameTextBoxEnabled, value, "IsDisplayNameTextBoxEnabled");
            }
        }

        /// <summary>
        /// Derived on each read, e.g. PinCode "1234" with DisplayName "  " gives false because
        /// whitespace counts as blank.
        /// </summary>
        public bool IsConnectButtonEnabled
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.PinCode) && !string.IsNullOrWhiteSpace(this.DisplayName);
            }
        }

        /// <summary>
        /// Entry and ShowAsRejoining show progress and collapse the entry panel, and Reset does the
        /// reverse.
        /// </summary>
        private Visibility progressVisibility = Visibility.Collapsed;
        public Visibility ProgressVisibility
        {
            get
            {
                return progressVisibility;
            }
            set
            {
                SetProperty(ref progressVisibility, value, "ProgressVisibility");
            }
        }

        /// <summary>
        /// With no initializer this starts as Visibility.Visible, the enum's default value.
        /// </summary>
        private Visibility entryPanelVisibility;
        public Visibility EntryPanelVisibility
        {
            get
            {
                return entryPanelVisibility;
            }
            set
            {
                SetProperty(ref entryPanelVisibility, value, "EntryPanelVisibility");
            }
        }

        private PersistenceManager persistenceManager;

        private DelegateCommand entryCommand;
        public DelegateCommand EntryCommand
        {
            get
            {
                return entryCommand;
            }
        }

        /// <summary>
        /// Login mode string sent with every PIN login from this window.
        /// </summary>
        private const string LOGIN_MODE_SHARING = "sharing";

        public ReactiveProperty<V5LiteCommon.Models.Headline> ServiceStatusHeadline { get; set; }
        public ReactiveProperty<bool> IsServiceStatusPanelVisible { get; private set; }

        public ReactiveCommand IncidentDetailButtonCommand { get; private set; }
        public ReactiveProperty<V5LiteCommon.Models.IncidentInfo> IncidentDetail { get; private set; }

        public ReactiveProperty<bool> IsInformIncidentPopupOpen { get; private set; }
        public ReactiveCommand InformOkCommand { get; private set; }

        public ReactiveProperty<bool> IsIncidentDetailPopupOpen { get; private set; }
        public ReactiveCommand IncidentDetailPanelCloseButtonCommand { get; private set; }

        public ReactiveProperty<bool> IsResolvedPopupOpen { get; private set; }
        public ReactiveProperty<V5LiteCommon.Models.IncidentInfo> ResolvedIncident { get; private set; }
        public ReactiveCommand ResolvedOkCommand { get; private set; }

        /// <summary>
        /// Used to block the rest of the window while the inform, incident detail or resolved popup
        /// is open.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsPreventBorderVisible { get; private set; }

        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();

        // internal state
        private string ServerURL { get; set; }
        private NetworkPreference NetworkPreference { get; set; }


        /// <summary>
        /// Both dependencies are required, and null throws ArgumentNullException. Until a headline
        /// arrives, ServerURL comes from the saved network preference. The icon and title switch to
        /// their debug variants when the log level is DEBUG.
        /// </summary>
        public EntryWindowVM(RXLibVM5 rxLibVM5, PersistenceManager persistenceManager)
        {
            if (rxLibVM5 == null)
            {
                throw new ArgumentNullException("rxLibVM5 is null.");
            }
            if (persistenceManager == null)
            {
                throw new ArgumentNullException("persistenceManager is null.");
            }


            this.RXLibVM5 = rxLibVM5;
            this.persistenceManager = persistenceManager;

            // Created before anything can set PinCode or DisplayName, whose setters call
            // RaiseCanExecuteChanged on it.
            entryCommand = new DelegateCommand(Entry, CanEntry);

            this.NetworkPreference = new NetworkPreference(persistenceManager);
            NetworkPreference.Load();

            this.ServerURL = NetworkPreference.ServerURL;

            if(new LogSettingManager().GetLogLevel() == V5LiteCommon.Logging.LogLevel.DEBUG)
            {
                this.IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico"; 
                this.WindowTitle.Value = V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " " + V5LiteCommon.Properties.Resources.LABEL_V5_LITE; 
            }
            else
            {
                this.IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                this.WindowTitle.Value = V5LiteCommon.Properties.Resources.LABEL_V5_LITE;
            }

            // Service Status
            this.ServiceStatusHeadline = new ReactiveProperty<Headline>();
            // DistinctUntilChanged suppresses writes of an equal value.
            // RaiseLatestValueOnSubscribe hands new subscribers the current value at once, which
            // lets the CombineLatest below produce a value as soon as it subscribes.
            this.IsServiceStatusPanelVisible = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            this.IncidentDetailButtonCommand = new ReactiveCommand();
            this.IncidentDetailButtonCommand.Subscribe(_ => { this.ShowIncidentDetail(); });

            this.IncidentDetail = new ReactiveProperty<IncidentInfo>();

            // Recomputed on every new headline: a null headline gives false, otherwise
            // HeadlineUtil decides. SwitchToDRMode can force it false until the headline next
            // changes to a different result.
            this.IsInformIncidentPopupOpen = this.ServiceStatusHeadline.Select(IsSwitchingToDRRequired).ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.InformOkCommand = new ReactiveCommand();
            this.InformOkCommand.Subscribe(_ => { this.SwitchToDRMode(); });

            this.IsIncidentDetailPopupOpen = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.IncidentDetailPanelCloseButtonCommand = new ReactiveCommand();
            this.IncidentDetailPanelCloseButtonCommand.Subscribe(_ => { this.CloseIncidentDetail(); });

            this.ResolvedIncident = new ReactiveProperty<IncidentInfo>();
            this.IsResolvedPopupOpen = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.ResolvedOkCommand = new ReactiveCommand();
            this.ResolvedOkCommand.Subscribe(_ => { this.OnInformedResolvedIncidents(); });

            // CombineLatest emits only after each source has produced a value, which the three
            // sources do on subscription. The OR is true if any popup is open.
            this.IsPreventBorderVisible = Observable
                    .CombineLatest(
                        this.IsInformIncidentPopupOpen, 
                        this.IsIncidentDetailPopupOpen, 
                        this.IsResolvedPopupOpen, 
                        (inform, detail, resolve) => 
                        {
                            return inform || detail || resolve ;
                        }
                )
                .ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        }

        /// <summary>
        /// The null check runs before HeadlineUtil, and the log uses null-conditional access so a
        /// null headline can be logged without throwing.
        /// </summary>
        private bool IsSwitchingToDRRequired(V5LiteCommon.Models.Headline headline)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "EntryWindowVM#IsSwitchingToDRRequired state: {0}, secondaryURL: {1}", headline?.State, headline?.SecondaryURL);
            if(headline == null)
            {
                return false;
            }
            return HeadlineUtil.IsSwitchingToDRRequired(headline);
        }

        /// <summary>
        /// Closes the inform popup and takes the headline's SecondaryURL as ServerURL for the next
        /// PIN login and meeting start. It also shows the status panel. It expects
        /// ServiceStatusHeadline.Value to be set, because the inform popup only opens for a
        /// non-null headline.
        /// </summary>
        private void SwitchToDRMode()
        {
            this.IsInformIncidentPopupOpen.Value = false;

            this.ServerURL = this.ServiceStatusHeadline.Value.SecondaryURL;
            this.IsServiceStatusPanelVisible.Value = true;
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "EntryWindowVM#SwitchToDR ServerURL switched to SecondaryURL {0}", this.ServerURL);
        }

        /// <summary>
        /// Only the first incident of the headline is used. Its local copy is looked up, and a
        /// missing headline, empty incident list or missing local copy each log an error and leave
        /// the popup closed.
        /// </summary>
        private void ShowIncidentDetail()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "EntryWindowVM#ShowIncidentDetail()");
            if (this.ServiceStatusHeadline.Value == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "EntryWindowVM#ShowIncidentDetail ServiceStatusHeadline is null.");
                return;
            }

            if (this.ServiceStatusHeadline.Value.Incidents == null || this.ServiceStatusHeadline.Value.Incidents.Length < 1)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "EntryWindowVM#ShowIncidentDetail details is null or empty.");
                return;
            }

            var deserializedIncident = this.ServiceStatusHeadline.Value.Incidents[0];

            var incident = RXLibVM5.ServiceStatusFeature.GetLoacalIncident(deserializedIncident);
            if (incident == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "EntryWindowVM#ShowIncidentDetail IncidentInfo not found.");
                return;
            }

            this.IncidentDetail.Value = incident;
            this.IsIncidentDetailPopupOpen.Value = true;
        }

        private void CloseIncidentDetail()
        {
            this.IsIncidentDetailPopupOpen.Value = false;
        }

        /// <summary>
        /// Closes the resolved popup and passes every stored local incident to
        /// CleanupLocalIncidents.
        /// </summary>
        private void OnInformedResolvedIncidents()
        {
            this.IsResolvedPopupOpen.Value = false;

            var allIncidents = RXLibVM5.ServiceStatusFeature.GetAllLocalIncidents();
            RXLibVM5.ServiceStatusFeature.CleanupLocalIncidents(allIncidents);
        }

        ~EntryWindowVM()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        protected virtual void Dispose(bool diposing)
        {
            
        }


        /// <summary>
        /// The command parameter is ignored, and availability follows IsConnectButtonEnabled.
        /// </summary>
        private bool CanEntry(object obj)
        {
            return IsConnectButtonEnabled;
        }

        /// <summary>
        /// Returns the window to its idle input state. Clearing DisplayName and PinCode through
        /// their setters also disables the entry command.
        /// </summary>
        public void Reset()
        {
            this.IsPinCodeTextBoxEnabled = true;
            this.IsDisplayNameTextBoxEnabled = true;
            this.ProgressVisibility = Visibility.Collapsed;
            this.EntryPanelVisibility = Visibility.Visible;

            this.DisplayName = string.Empty;
            this.PinCode = string.Empty;
        }

        /// <summary>
        /// The status panel and resolved popup are hidden first, so each call starts from a closed
        /// state.
        /// </summary>
        public void UpdateServiceStatusHeadline(Headline headline)
        {
            /*
             * Headline.jsonが無い場合: 未設定として扱う
             * Headline.statusが200になっている場合、主系構成障害（軽度）またはメンテナンス障害の正常復旧通知（Red Messageでの解除に運用されず、直に200になった場合を考慮）
             */
            this.IsServiceStatusPanelVisible.Value = false;
            this.IsResolvedPopupOpen.Value = false;

            // With a valid primary URL the headline is kept and its PrimaryURL becomes ServerURL.
            // Otherwise the headline is cleared, which also closes the inform popup, and ServerURL
            // falls back to the saved preference.
            if (HeadlineUtil.IsPrimaryURLValid(headline))
            {
                ServiceStatusHeadline.Value = headline;
                this.ServerURL = headline.PrimaryURL;
            }
            else
            {
                ServiceStatusHeadline.Value = null;
                this.ServerURL = NetworkPreference.ServerURL;
            }

            // This checks the argument, not the stored headline. A headline with State OK but no
            // valid primary URL can therefore still open the resolved popup if a resolved local
            // incident exists.
            if(headline != null && headline.State == Headline.StateOK)
            {
                this.ResolvedIncident.Value = RXLibVM5.ServiceStatusFeature.GetResolvedLocalIncident();
                if(this.ResolvedIncident.Value != null)
                {
                    this.IsResolvedPopupOpen.Value = true;
                }

            }
            // Always ends by resetting inputs, so any PIN and display name being typed are
            // cleared.
            this.Reset();
        }



        /// <summary>
        /// Locks the inputs and shows progress, then runs the status check, PIN login and meeting
        /// start in order, stopping at the first failure. The failure returns do not restore the
        /// inputs here. When PrepareEntry returns false, the UpdateServiceStatusHeadline call
        /// inside it has already run Reset.
        /// </summary>
        private async void Entry(object obj)
        {
            RXLibVM5.AmplitudeManager.SetEventType("Share - Login in Sharing Mode [ResidentApp]");

            this.IsPinCodeTextBoxEnabled = false;
            this.IsDisplayNameTextBoxEnabled = false;
            this.ProgressVisibility = Visibility.Visible;
            this.EntryPanelVisibility = Visibility.Collapsed;

            try
            {
                if (!await this.PrepareEntry())
                {
                    return;
                }

                Portal.API.User.PinLoginResult apiPinLoginResult = await this.PinLogin();
                if (apiPinLoginResult.IsFailure)
                {
                    this.RaisePinLoginError(apiPinLoginResult);

                    return;
                }
                else
                {
                    // Raised only after a successful login and before the meeting start is
                    // attempted.
                    this.RaisePinCodeReceived(this.PinCode);
                }


                // The session and room id from the login result are what authorise the meeting
                // start.
                Portal.API.Meeting.StartResult apiStartResult = await this.StartMeeting(apiPinLoginResult.data.session, apiPinLoginResult.data.room_id);
                if (apiStartResult.IsFailure)
                {
                    this.RaiseStartError(apiStartResult);

                    return;
                }
                else
                {
                    this.RaiseVolatileTokenReceived(apiStartResult.data.token);
                }

                this.RaiseMeetingStarted(apiStartResult);
            }
            catch (V5LiteCommon.IntentionalCrash.IntentionalException)
            {
                throw;
            }
            catch(Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.FATAL, "EntryWindowVM#Entry entry error : {0}", e);

                this.RaiseEntryError(e);
            }
        }

        /// <summary>
        /// Without a stored headline there is nothing to check, and entry proceeds. Otherwise the
        /// latest headline is fetched and local incidents are updated with it, even when it is
        /// null. A null headline clears the status state and stops entry. Entry proceeds only if
        /// the current ServerURL is still listed. Example: ServerURL is the primary URL, but the
        /// new headline lists only another URL, so the new headline is applied (possibly opening
        /// the inform popup) and the user must press connect again.
        /// </summary>
        private async Task<bool> PrepareEntry()
        {
            if (this.ServiceStatusHeadline.Value == null)
            {
                return true;
            }

            Headline latestHeadline = await RXLibVM5.ServiceStatusFeature.GetHeadline();
            await RXLibVM5.ServiceStatusFeature.UpdateLocalIncidents(latestHeadline);

            if (latestHeadline == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "EntryWindowVM#PrepareEntry Could not get Headline.json");
                UpdateServiceStatusHeadline(null);
                return false;
            }

            if (HeadlineUtil.IsContainServerURL(latestHeadline, this.ServerURL))
            {
                return true;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "EntryWindow#PrepareEntry ServerURL:{0} not found on latest Headline.json", ServerURL);
            UpdateServiceStatusHeadline(latestHeadline);
            return false;
        }

        /// <summary>
        /// The error helpers pass only error_cd on to subscribers. PinLoginErrorMessage turns such
        /// codes into message text.
        /// </summary>
        private void RaisePinLoginError(Portal.API.User.PinLoginResult pinLoginResult)
        {
            if (this.PinLoginError != null)
            {
                this.PinLoginError(pinLoginResult.error_info.error_cd);
            }
        }

        private void RaiseStartError(Portal.API.Meeting.StartResult startResult)
        {
            if (this.StartError != null)
            {
                this.StartError(startResult.error_info.error_cd);
            }
        }

        private void RaiseEntryError(Exception e)
        {
            if (this.EntryError != null)
            {
                this.EntryError(e);
            }
        }

        /// <summary>
        /// The StartInfo is built only when someone listens. Its PortalURL is the ServerURL at this
        /// moment, which may be the secondary URL after a DR switch.
        /// </summary>
        private void RaiseMeetingStarted(Portal.API.Meeting.StartResult startResult)
        {
            if (this.StartSuccessed != null)
            {
                StartInfo startInfo = new StartInfo();
                startInfo.Token = startResult.data.token;
                startInfo.PortalURL = this.ServerURL;
                startInfo.DisplayName = this.DisplayName;

                this.StartSuccessed(startInfo);
            }
        }

        private void RaisePinCodeReceived(string pinCode)
        {
            if (this.PinCodeReceived != null)
            {
                this.PinCodeReceived(pinCode);
            }
        }

        private void RaiseVolatileTokenReceived(string token)
        {
            if (this.VolatileTokenReceived != null)
            {
                this.VolatileTokenReceived(token);
            }
        }

        /// <summary>
        /// A fresh User client is built on each call with a new NetworkPreference read through the
        /// persistence manager, and it targets the current ServerURL.
        /// </summary>
        private async Task<Portal.API.User.PinLoginResult> PinLogin()
        {
            Portal.API.User portalUser = new Portal.API.User(this.ServerURL, new NetworkPreference(this.persistenceManager));

            return await portalUser.PinLogin(PinCode, LOGIN_MODE_SHARING);
        }

        /// <summary>
        /// Like PinLogin, this builds a new client per call, bound to ServerURL and the login
        /// session.
        /// </summary>
        private async Task<Portal.API.Meeting.StartResult> StartMeeting(string session, string roomId)
        {
            Portal.API.Meeting portalMeeting = new Portal.API.Meeting(this.ServerURL, session, new NetworkPreference(this.persistenceManager));

            return await portalMeeting.Start(roomId);
        }

        private void ShowPinLoginError(V5LiteCommon.Portal.API.APIResult apiResult)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "Pin Login Error:{0}", apiResult.error_msg);
        }

        private void ShowStartMeetingError(V5LiteCommon.Portal.API.APIResult apiResult)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "Start Meeting Error:{0}", apiResult.error_msg);
        }

        /// <summary>
        /// Turns the password from the popup into password info via HashGenerator. It then joins
        /// the conference under the current DisplayName using the Old sharing API type.
        /// </summary>
        internal void JoinConferenceWithPassword(string pass)
        {
            HashGenerator hashGenerator = new HashGenerator(200, 500);

            V5PasswdInfoCli passwordInfo = hashGenerator.Generate(pass);
            RXLibVM5.ConferenceFeature.JoinConference(DisplayName, passwordInfo, SharingFeatureBase.SharingAPIType.Old);
        }

        /// <summary>
        /// Shows the busy state without any PIN login and reuses a known portal URL and token. The
        /// events are queued through the application dispatcher with BeginInvoke, so handlers run
        /// after this call returns. StartSuccessed carries the supplied portalUrl, not ServerURL.
        /// </summary>
        public void ShowAsRejoining(string portalUrl, string token, String displayName)
        {
            this.IsPinCodeTextBoxEnabled = false;
            this.IsDisplayNameTextBoxEnabled = false;
            this.ProgressVisibility = Visibility.Visible;
            this.EntryPanelVisibility = Visibility.Collapsed;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                this.RaiseVolatileTokenReceived(token);

                if (this.StartSuccessed != null)
                {
                    var startInfo = new StartInfo();
                    startInfo.PortalURL = portalUrl;
                    startInfo.Token = token;
                    startInfo.DisplayName = displayName;

                    this.StartSuccessed(startInfo);
                }
            }));
        }


        /// <summary>
        /// Data passed to StartSuccessed subscribers: meeting token, portal URL and display name.
        /// </summary>
        public class StartInfo
        {
            public string Token { get; set; }
            public string PortalURL { get; set; }
            public string DisplayName { get; set; }
        }

    }

}
