/*
 * Keeps a pool of ConferenceApplication instances under a single lock and forwards their events to
 * its own listeners. When a conference is requested, it reuses an app that is ready or launches a
 * new one. Start requests are ignored while an exit is in progress or while any app is awake;
 * otherwise the start action runs on the chosen app while the lock is held. When an app exits, it
 * is released and removed, its exit is announced, and a replacement standby app is started unless
 * an exit is under way. Exit sets the exit flag and asks every app to exit, and CanExit is posted
 * to the WPF dispatcher once the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using V5LiteCommon;
using V5LiteCommon.Amplitude;
using V5LiteConnection;
using V5LiteConnection.Messages;
using V5LiteHelper;

namespace V5LiteHelper
{
    public class ConferenceApplicationsManager : IConferenceApplicationStatus
    {
        public event Action CanExit;
        public event Action<MessageBody> SpecifiedBandWidthInfoReceived;
        public event Action<MessageBody> CannotChangeMaxNumberOfVideoReceived;
        public event Action<MessageBody> RejoinConferenceRequestReceived;
        public event Action<ConferenceApplicationBase> ConferenceApplicationExited;
        public event Action NoticeFirstWindowStarted;

        private AmplitudeManager amplitudeManager;
        /// <summary>
        /// Read and changed only inside lock(lockObject). Apps are added when launched and removed
        /// by ReleaseConferenceApplication.
        /// </summary>
        private List<ConferenceApplication> conferenceApplications = new List<ConferenceApplication>();
        private object lockObject = new object();
        /// <summary>
        /// Set by Exit and never cleared here; once set, it blocks every new launch and start.
        /// </summary>
        private bool isWorkingToExit;
        public ConferenceApplicationsManager(AmplitudeManager amplitudeManager)
        {
            this.amplitudeManager = amplitudeManager;
        }

        /// <summary>
        /// Returns null while exiting, otherwise the first IsReady app, otherwise a newly launched
        /// one. Monitor locks are re-entrant, so StartConference can call this while it already
        /// holds lockObject.
        /// </summary>
        private ConferenceApplication StartConferenceApplicationIfNeeded()
        {
            lock (lockObject)
            {
                if (isWorkingToExit)
                {
                    return null;
                }
                // Standby状態のアプリケーションはあるか？
                ConferenceApplication confApp = conferenceApplications.Find((conferenceApp) => conferenceApp.IsReady);

                if (confApp != null)
                {
                    return confApp;
                }


                // 新しいアプリケーションを、起動する
                confApp = new ConferenceApplication();
                conferenceApplications.Add(confApp);

                // Handlers are subscribed before Start so that Started or StartError cannot be
                // missed. Exited and NoticeFirstWindowStarted stay subscribed for the app's whole
                // life.
                confApp.Started += OnConferenceStarted;
                confApp.StartError += OnConferenceStartError;
                confApp.Exited += OnConferenceApplicationExited;
                confApp.NoticeFirstWindowStarted += OnConferenceApplicationNoticeFirstWindowStarted;
                confApp.Start();

                return confApp;
            }
        }


        /// <summary>
        /// Launches a standby app ahead of time, so a later conference request can reuse it.
        /// </summary>
        public void StartUp()
        {
            StartConferenceApplicationIfNeeded();
        }

        public bool IsAlive
        {
            get
            {
                lock (lockObject)
                {
                    return this.conferenceApplications.FindIndex((conferenceApp) => conferenceApp.IsAlive) != -1;
                }
            }
        }

        /// <summary>
        /// An app that IsAwake counts as busy, and a single busy app blocks every new start.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                lock (lockObject)
                {
                    return this.conferenceApplications.FindIndex((conferenceApp) => conferenceApp.IsAwake) != -1;
                }
            }
        }

        /// <summary>
        /// Requests are dropped silently when exiting or busy. Because the exit flag is checked
        /// under the same lock, confApp is not null when the action runs, and the action itself
        /// runs with the lock held.
        /// </summary>
        private void StartConference(Action<ConferenceApplication> startConference)
        {
            if (startConference == null) {
                return;
            }

            lock (lockObject)
            {
                if (isWorkingToExit)
                {
                    return;
                }

                // Busy状態なら何もしない
                if (IsBusy)
                {
                    return;
                }


                ConferenceApplication confApp = StartConferenceApplicationIfNeeded();

                startConference(confApp);
            }

        }

        public void StartNewConference(JoinConferenceInfo joinConferenceInfo)
        {
            // The user id is read inside the lambda, so it is fetched only when the start actually
            // goes ahead.
            StartConference((confApp) => confApp.StartNormalConference(joinConferenceInfo, amplitudeManager.GetUserId()));
        }

        public void StartSharingOnly()
        {
            StartConference((confApp) => confApp.StartSharingOnlyConference(amplitudeManager.GetUserId()));
        }

        public void RejoinConference(RejoinConferenceInfo rejoinConferenceInfo)
        {
            StartConference((confApp) => confApp.RejoinConference(rejoinConferenceInfo, amplitudeManager.GetUserId()));
        }
        
        /// <summary>
        /// The flag is set before the apps are told to exit, so their exits do not launch
        /// replacements. With no apps, CanExit is raised at once; otherwise it comes from
        /// ReleaseConferenceApplication when the last app is removed.
        /// </summary>
        public void Exit()
        {
            lock (lockObject)
            {
                isWorkingToExit = true;

                if (conferenceApplications.Count < 1)
                {
                    RaiseCanExit();
                    return;
                }

                conferenceApplications.ForEach((confApp) => confApp.Exit());
            }
        }

        public void ApplyBandWidthSettings()
        {
            lock (lockObject)
            {
                // Only awake apps receive the order; standby apps are skipped.
                conferenceApplications.FindAll((confApp) => confApp.IsAwake).ForEach((confApp) => confApp.ApplyBandWidthSettings());
            }

        }

        public void ShowConnectionStatus()
        {
            lock (lockObject)
            {
                conferenceApplications.FindAll((confApp) => confApp.IsAwake).ForEach((confApp) => confApp.ShowConnectionStatus());
            }
        }

        public void SendRejoinConferenceResponse()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[In] SendRejoinConferenceResponse");
            lock (lockObject)
            {
                conferenceApplications.FindAll((confApp) => confApp.IsAwake).ForEach((confApp) => confApp.SendRejoinConferenceResponse());
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[Out] SendRejoinConferenceResponse");
        }

        /// <summary>
        /// Once started, the start handlers are dropped and the message-related forwarders are
        /// attached.
        /// </summary>
        private void OnConferenceStarted(ConferenceApplicationBase confApp)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "OnConferenceStarted");
            RemoveConferenceStartDelegates(confApp);
            confApp.SpecifiedBandWidthInfoReceived += OnConferenceApplicationSpecifiedBandWidthInfoReceived;
            confApp.CannotChangeMaxNumberOfVideoReceived += OnConferenceApplicationCannotChangeMaxNumberOfVideoReceived;
            confApp.RejoinConferenceRequestReceived += OnCoferenceApplicationRejoinConferenceRequestReceived;
            confApp.ConnectionError += OnCoferenceApplicationConnectionError;
        }

        private void OnConferenceApplicationSpecifiedBandWidthInfoReceived(ConferenceApplicationBase confApp, MessageBody messageBody)
        {
            RaiseSpecifiedBandWidthInfoReceived(messageBody);
        }

        private void RaiseSpecifiedBandWidthInfoReceived(MessageBody messageBody)
        {
            if (this.SpecifiedBandWidthInfoReceived != null)
            {
                this.SpecifiedBandWidthInfoReceived(messageBody);
            }
        }

        private void OnConferenceApplicationCannotChangeMaxNumberOfVideoReceived(ConferenceApplicationBase confApp, MessageBody messageBody)
        {
            RaiseCannotChangeMaxNumberOfVideoReceived(messageBody);
        }

        private void RaiseCannotChangeMaxNumberOfVideoReceived(MessageBody messageBody)
        {
            if (this.CannotChangeMaxNumberOfVideoReceived != null)
            {
                this.CannotChangeMaxNumberOfVideoReceived(messageBody);
            }
        }

        private void OnCoferenceApplicationRejoinConferenceRequestReceived(ConferenceApplicationBase confApp, MessageBody messageBody)
        {
            RaiseRejoinConferenceRequestReceived(messageBody);
        }

        private void RaiseRejoinConferenceRequestReceived(MessageBody messageBody)
        {
            if (RejoinConferenceRequestReceived != null)
            {
                RejoinConferenceRequestReceived(messageBody);
            }
        }

        /// <summary>
        /// Unsubscribes itself before killing, so repeated errors do not trigger more kills; the
        /// resulting exit reaches OnConferenceApplicationExited.
        /// </summary>
        private void OnCoferenceApplicationConnectionError(ConferenceApplicationBase confApp, Exception e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnCoferenceApplicationConnectionError : {0}", e);
            confApp.ConnectionError -= OnCoferenceApplicationConnectionError;
            confApp.Kill();
        }

        /// <summary>
        /// Kills the process that was launched alongside the failed connection.
        /// </summary>
        private void OnConferenceStartError(ConferenceApplicationBase confApp)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnConferenceStartError");
            RemoveConferenceStartDelegates(confApp);
            confApp.Kill();
        }

        /// <summary>
        /// Releases before notifying, so listeners see the list without this app. Trying to start a
        /// replacement does nothing while exiting or when a ready app still exists.
        /// </summary>
        private void OnConferenceApplicationExited(ConferenceApplicationBase confApp)
        {
            ReleaseConferenceApplication(confApp);

            RaiseConferenceApplicationExited(confApp);

            StartConferenceApplicationIfNeeded();
        }

        private void RaiseConferenceApplicationExited(ConferenceApplicationBase confApp)
        {

            if (ConferenceApplicationExited != null)
            {
                ConferenceApplicationExited(confApp);
            }
        }

        private void ReleaseConferenceApplication(ConferenceApplicationBase confApp)
        {
            // Only ConferenceApplication instances are in the list, so any other type is ignored.
            if ((confApp is ConferenceApplication) == false) {
                return;
            }
            confApp.Release();

            lock (lockObject)
            {
                conferenceApplications.Remove(confApp as ConferenceApplication);
                // While exiting, removing the last app is what allows CanExit to be raised.
                if (isWorkingToExit)
                {
                    if (conferenceApplications.Count < 1)
                    {
                        RaiseCanExit();
                    }
                }
            }
        }

        /// <summary>
        /// BeginInvoke posts CanExit to the WPF application dispatcher, so handlers run later on
        /// the UI thread rather than inside the caller's lock.
        /// </summary>
        private void RaiseCanExit()
        {
            if (CanExit != null)
            {
                App.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    CanExit();
                }));

            }
        }

        private void RemoveConferenceStartDelegates(ConferenceApplicationBase confApp)
        {
            confApp.Started -= OnConferenceStarted;
            confApp.StartError -= OnConferenceStartError;
        }

        /// <summary>
        /// The message body is dropped, and listeners get a notification with no parameters.
        /// </summary>
        private void OnConferenceApplicationNoticeFirstWindowStarted(ConferenceApplicationBase confApp, MessageBody messageBody)
        {
            RaiseNoticeFirstWindowStarted();
        }

        private void RaiseNoticeFirstWindowStarted()
        {
            if (NoticeFirstWindowStarted != null)
            {
                NoticeFirstWindowStarted();
            }
        }

    }

}
