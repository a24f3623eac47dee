/*
 * Supplies the phone number list window with its passcode, icon and title, all read once in the
 * constructor from the conference status and the current log level.
 */
using Reactive.Bindings;
using System;
using V5LiteCommon.Logging;

namespace V5Lite
{
    public class PhoneNumberListWindowVM : BindableBase, IDisposable
    {
        private Models.EventSinkClis eventSinkClis;
        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();

        private string passCode = string.Empty;
        public string PassCode
        {
            get
            {
                return this.passCode;
            }
            set
            {
                this.passCode = value;
            }
        }

        public PhoneNumberListWindowVM(Models.EventSinkClis eventSinkClis)
        {
            this.eventSinkClis = eventSinkClis;
            // PassCode is copied at construction and is not read again from the conference status
            // afterward.
            PassCode = this.eventSinkClis.V5ConferenceEventSinkCli.ConferenceInfo.conferenceStatus.TeleConferencePasscode;
            // A new LogSettingManager is queried each time. At DEBUG the debug icon is used and
            // the title gets the debug-mode label plus a space in front; any other level uses the
            // normal icon and the plain title.
            if (new LogSettingManager().GetLogLevel() == V5LiteCommon.Logging.LogLevel.DEBUG)
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                WindowTitle.Value = V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " " +
                    V5LiteCommon.Properties.Resources.PHONE_NUMBER_LIST_LABEL;
            }
            else
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = V5LiteCommon.Properties.Resources.PHONE_NUMBER_LIST_LABEL;
            }
        }

        ~PhoneNumberListWindowVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Holds nothing to release, so both Dispose() and the finalizer end here without effect.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
        }
    }
}
