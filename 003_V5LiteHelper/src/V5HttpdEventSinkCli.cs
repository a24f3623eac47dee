/*
 * Answers callbacks from the native HTTP server wrapper. Alive checks report busy or idle from the
 * conference status object. Join requests are posted to the WPF dispatcher and raised there as
 * OnReceiveJoinConferenceRequest, while the callback returns at once without waiting for
 * subscribers.
 */
using System;
using libv5litehttpdwrapper;
using System.Windows;

namespace V5LiteHelper
{
    public class V5HttpdEventSinkCli : IV5HttpdEventSinkCli
    {
        //アプリケーションのビジーステータス
        private enum V5ApplicationState : int
        {
            Unknown = 0,
            Busy = 1,
            Idle = 2
        }

        /// <summary>
        /// カンファレンス中を通知するステータスインターフェイス
        /// </summary>
        private IConferenceApplicationStatus conferenceApplicationStatus;
        public event Action<JoinConferenceInfoCli> OnReceiveJoinConferenceRequest;

        /// <summary>
        /// Null is rejected with ArgumentException because OnAliveResponse reads the status object
        /// on every call.
        /// </summary>
        public V5HttpdEventSinkCli(IConferenceApplicationStatus conferenceAppStatus)
        {
            if (conferenceAppStatus == null)
            {
                throw new ArgumentException();
            }
            conferenceApplicationStatus = conferenceAppStatus;
        }

        /// <summary>
        /// Returns 1 when busy and 2 otherwise; Unknown (0) is never returned here.
        /// </summary>
        public UInt32 OnAliveResponse()
        {
            if (this.conferenceApplicationStatus.IsBusy)
            { 
                return (uint)V5ApplicationState.Busy; 
            }
            return (uint)V5ApplicationState.Idle;
        }

        /// <summary>
        /// true only acknowledges receipt; the event runs later on the UI thread, so its
        /// subscribers cannot affect the return value.
        /// </summary>
        public bool OnRequestJoinConfernce(JoinConferenceInfoCli joinConferenceInfo)
        {
            // コールバックを管理しているのがメインスレッドなのでメインスレッドに処理を信じる。
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (this.OnReceiveJoinConferenceRequest != null)
                {
                    this.OnReceiveJoinConferenceRequest(joinConferenceInfo);
                }
            }));
            // true:受け取りました。
            return true;
        }
    }
}
