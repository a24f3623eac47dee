/*
 * Base class for controllers that own the video engine object, raise events for the UI and
 * coordinate rejoining a conference. The constructor sets up shared helpers and a reactive gate
 * over three boolean subjects. Subclasses call StartToCreateRXLibVM5 to get the engine
 * asynchronously and receive it in OnRXLibVM5Created. For an error reason outside a fixed list,
 * SendRejoinConferenceRequestIfNeeded marks rejoining and raises RejoinConferenceRequestSending.
 * Once the resident and conference sides have also reported ready, StopForRejoining runs once.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using vrms5cli;
using V5LiteCommon;
using V5Lite.Models;

namespace V5Lite.Controllers
{
    abstract class Controller : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Set true only by SendRejoinConferenceRequest, just before RejoinConferenceRequestSending
        /// is raised. It is one of the three inputs to the rejoin gate built in the constructor.
        /// </summary>
        private BehaviorSubject<bool> isRejoining = null;

        /// <summary>
        /// Set true from outside the class through the public
        /// NoticeResidentApplicationIsReadyToRejoin.
        /// </summary>
        private BehaviorSubject<bool> isResidentApplicationReadyToRejoin = null;

        /// <summary>
        /// Set true by subclasses through the protected NoticeConferenceApplicationIsReadyToRejoin.
        /// </summary>
        private BehaviorSubject<bool> isConferenceApplicationReadyToRejoin = null;

        /// <summary>
        /// Supplies the task whose result becomes RXLibVM5.
        /// </summary>
        private RxLibVM5Creater rxLibVM5Creater = null;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Null until the continuation in StartToCreateRXLibVM5 assigns it, so code that runs
        /// before OnRXLibVM5Created cannot rely on it.
        /// </summary>
        protected RXLibVM5 RXLibVM5 { private set; get; }

        protected string VidyoRootCertWorkFolder { private set; get; }

        protected ScreenSaverStopper ScreenSaverStopper { private set; get; }

        protected PersistenceManager PersistenceManager { private set; get; }

        #endregion

        #region Public Events

        public event Action BandWidthSpecified;

        public event Action CannotChangeMaxNumberOfVideo;

        public event Action ControllerInitialized;

        public event Action Started;

        public event Action Exited;

        public event Action<V5LiteCommon.CrashReporter.CodeType, string> CrashReportCodeChangeRequested;

        public event Action<string, string, string, V5PasswdInfoCli> RejoinConferenceRequestSending;

        public event Action NoticeFirstWindowStarted;

        #endregion

        #region Protected Constructors

        protected Controller(PersistenceManager persistenceManager, RxLibVM5Creater rxLibVM5Creater)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] Controller()");

            VidyoRootCertWorkFolder = CustomConstants.GetVidyoCertFolderPathIfNotExistMake();
            PersistenceManager = persistenceManager;
            ScreenSaverStopper = new ScreenSaverStopper(30);

            this.rxLibVM5Creater = rxLibVM5Creater;

            // BehaviorSubjects start at false and replay their latest value, so CombineLatest has
            // all three inputs at once and emits false immediately instead of waiting for each
            // flag to change.
            isRejoining = new BehaviorSubject<bool>(false);
            isResidentApplicationReadyToRejoin = new BehaviorSubject<bool>(false);
            isConferenceApplicationReadyToRejoin = new BehaviorSubject<bool>(false);
            // The gate opens only when all three flags are true, set in any order. For example:
            // rejoining set true, then conference ready, then resident ready. The third OnNext
            // makes the combined value true, Where lets it through, and StopForRejoining runs
            // synchronously on that caller's thread. Take(1) then ends the subscription, so
            // StopForRejoining runs at most once per controller.
            Observable
                .CombineLatest(
                    isRejoining,
                    isResidentApplicationReadyToRejoin,
                    isConferenceApplicationReadyToRejoin,
                    (a, b, c) => { return (a && b && c); })
                .Where(isReadyToRejoin => { return isReadyToRejoin; })
                .Take(1)
                .Subscribe(isReadyToRejoin =>
                {
                    StopForRejoining();
                });

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] Controller()");
        }

        /// <summary>
        /// The finalizer passes false, so the subjects are not touched; in this class
        /// Dispose(false) does nothing and only overrides can act on it.
        /// </summary>
        ~Controller()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposing ends the three subjects that feed the rejoin gate.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                isRejoining.Dispose();
                isResidentApplicationReadyToRejoin.Dispose();
                isConferenceApplicationReadyToRejoin.Dispose();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called from the creation task's continuation right after RXLibVM5 has been assigned, so
        /// overrides can use the property.
        /// </summary>
        protected abstract void OnRXLibVM5Created();

        protected void StartToCreateRXLibVM5()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] StartToCreateRXLibVM5");

            // Returns as soon as the continuation is scheduled; the engine arrives later, so the
            // [Out] log does not mean creation has finished.
            rxLibVM5Creater
                .RXLibVM5CreateTask
                .ContinueWith(createTask =>
            {
                // A failed creation never completes the task: it reaches the app's unhandled-
                // exception handler instead (RxLibVM5Creater), so this runs only with an engine.
                RXLibVM5 = createTask.Result;

                OnRXLibVM5Created();
            });

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] StartToCreateRXLibVM5");
        }

        /// <summary>
        /// Like the other Raise helpers, this does nothing when no handler is attached and runs
        /// handlers synchronously on the caller's thread.
        /// </summary>
        protected void RaiseBandWidthSpecified()
        {
            if (BandWidthSpecified != null)
            {
                BandWidthSpecified();
            }
        }

        protected void RaiseCannotChangeMaxNumberOfVideo()
        {
            if (CannotChangeMaxNumberOfVideo != null)
            {
                CannotChangeMaxNumberOfVideo();
            }
        }

        protected void RaiseControllerInitialized()
        {
            if (ControllerInitialized != null)
            {
                ControllerInitialized();
            }
        }

        protected void RaiseStarted()
        {
            if (Started != null)
            {
                Started();
            }
        }

        protected void RaiseExited()
        {
            if (Exited != null)
            {
                Exited();
            }
        }

        protected void RaiseCrashReportCodeChangeRequested(V5LiteCommon.CrashReporter.CodeType codeType, string codeValue)
        {
            if (CrashReportCodeChangeRequested != null)
            {
                CrashReportCodeChangeRequested(codeType, codeValue);
            }
        }

        /// <summary>
        /// Hands the URL mapping to CustomConstants and logs the result.
        /// </summary>
        protected string GetEvsatorPortalUrl(string serverUrl)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] GetEvsatorPortalUrl()");

            string evsatorServerUrl = CustomConstants.GetPortalApiUrl(serverUrl);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] GetEvsatorPortalUrl() evsatorServerUrl={0}", evsatorServerUrl);

            return evsatorServerUrl;
        }

        /// <summary>
        /// The result may be null, which SendRejoinConferenceRequest treats as a reason not to
        /// rejoin.
        /// </summary>
        protected string GetPortalServerUrl(string portalApiUrl)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] GetPortalServerUrl()");

            var serverUrl = CustomConstants.GetPortalServerUrl(portalApiUrl);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] GetPortalServerUrl() serverUrl={0}", serverUrl);

            return serverUrl;
        }

        protected void SendRejoinConferenceRequestIfNeeded(V5ErrorInfoCli errInfo, string appMode, string portalApiBaseUrl, string token, V5PasswdInfoCli passwordInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] SendRejoinConferenceRequestIfNeeded");

            // A rejoin is tried only when the engine reports both IsRegenerateTokenApiAvailable
            // and IsUser as true; if either is false, only a warning is logged.
            if ((RXLibVM5 != null) && // 不可能为空，但为了安全在此处作此判断
                 RXLibVM5.PermissionFeature.IsRegenerateTokenApiAvailable.Value &&
                 RXLibVM5.ConferenceFeature.IsUser.Value)
            {
                if (IsRejoinConferenceRequestNeeded(errInfo))
                {
                    SendRejoinConferenceRequest(appMode, portalApiBaseUrl, token, passwordInfo);
                }
                else
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Warning, "Rejoining is not needed.");
                }
            }
            else
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Warning, "Rejoining is not available.");
            }

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] SendRejoinConferenceRequestIfNeeded");
        }

        /// <summary>
        /// Returns false for null error info or for any reason in the listed set (success,
        /// termcall, busy, forbidden, notfound, internalError, client send or receive failure,
        /// connection_denied, decline). Any other reason returns true. For example, V5Error_busy
        /// gives false, while a reason not listed falls through to true.
        /// </summary>
        private static bool IsRejoinConferenceRequestNeeded(V5ErrorInfoCli errInfo)
        {
            if (errInfo == null)
            {
                return false;
            }

            switch (errInfo.reason)
            {
                case V5ErrorReason_tag.V5Error_success:           // 正常終了
                case V5ErrorReason_tag.V5Error_termcall:
                    return false;

                case V5ErrorReason_tag.V5Error_busy:
                    return false;

                case V5ErrorReason_tag.V5Error_forbidden:
                    return false;

                case V5ErrorReason_tag.V5Error_notfound:          // 失敗 - 404 Not Found
                case V5ErrorReason_tag.V5Error_internalError:     // 内部エラー
                    return false;

                case V5ErrorReason_tag.V5Error_clientSendFailure:
                case V5ErrorReason_tag.V5Error_clientReceiveFailure:
                    return false;

                case V5ErrorReason_tag.V5Error_connection_denied:
                    return false;

                case V5ErrorReason_tag.V5Error_decline:
                    return false;
            }

            return true;
        }

        private void SendRejoinConferenceRequest(string appMode, string portalApiBaseUrl, string token, V5PasswdInfoCli passwordInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] SendRejoinConferenceRequest");

            // A missing mode, portal URL or token returns before isRejoining is set, so the rejoin
            // gate stays closed.
            if (string.IsNullOrEmpty(appMode) || string.IsNullOrEmpty(portalApiBaseUrl) || string.IsNullOrEmpty(token))
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] SendRejoinConferenceRequest");

                return;
            }

            // With no subscriber, or when the portal server URL resolves to null, nothing is
            // marked and no event is raised.
            if (RejoinConferenceRequestSending != null)
            {
                var portalServerUrl = GetPortalServerUrl(portalApiBaseUrl);
                if (portalServerUrl != null)
                {
                    // Marked before the event is raised, so a handler that reports readiness
                    // synchronously already finds rejoining true and can open the gate.
                    isRejoining.OnNext(true);

                    RejoinConferenceRequestSending(appMode, portalServerUrl, token, passwordInfo);
                }
            }

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] SendRejoinConferenceRequest");
        }

        /// <summary>
        /// Public, unlike its conference counterpart, so code outside the controller hierarchy
        /// reports the resident side. Once the gate has fired, further calls have no effect on it.
        /// </summary>
        public void NoticeResidentApplicationIsReadyToRejoin()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] NoticeResidentApplicationIsReadyToRejoin");

            isResidentApplicationReadyToRejoin.OnNext(true);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] NoticeResidentApplicationIsReadyToRejoin");
        }

        /// <summary>
        /// Subclasses report the conference side here; this call may be the one that completes the
        /// gate and triggers StopForRejoining right away.
        /// </summary>
        protected void NoticeConferenceApplicationIsReadyToRejoin()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] NoticeConferenceApplicationIsReadyToRejoin");

            isConferenceApplicationReadyToRejoin.OnNext(true);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] NoticeConferenceApplicationIsReadyToRejoin");
        }

        #endregion

        #region Abstract Methods

        public abstract void Prepare();

        public abstract void Start();

        public abstract void Stop();

        public abstract void ApplyBandWidthSetting();

        public abstract void ApplyMaxNumberOfVideoSetting();

        public abstract void ApplyBandWidthExtensionSetting();

        public abstract void ApplyWhiteboardSetting();

        public abstract void ShowConnectionInfoWindow();

        /// <summary>
        /// Invoked once by the constructor's rejoin gate, on the thread of whichever request or
        /// notice set the last of the three flags.
        /// </summary>
        protected abstract void StopForRejoining();

        #endregion

        #region Protected Methods

        /// <summary>
        /// Unlike the other Raise helpers, this one logs entry and exit around raising the event.
        /// </summary>
        protected void RaiseNoticeFirstWindowStarted()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[In] RaiseNoticeFirstWindowStarted");

            if (NoticeFirstWindowStarted != null)
            {
                NoticeFirstWindowStarted();
            }

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Information, "[Out] RaiseNoticeFirstWindowStarted");
        }

        #endregion
    }
}
