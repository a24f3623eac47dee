/*
 * Shows the conference's phone number list by pointing the PhoneNumberList element at the
 * teleconference URL, which is read once from the conference status during construction.
 */
using System.Windows;
using System.Windows.Controls;
using V5LiteCommon.Logging;

namespace V5Lite
{
    /// <summary>
    /// PhoneNumberListWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class PhoneNumberListWindow : V5LiteCommon.View.WindowBase
    {
        private Models.EventSinkClis eventSinkClis;

        public PhoneNumberListWindow(Models.EventSinkClis eventSinkClis)
            : base(Logging.Instance)
        {
            this.eventSinkClis = eventSinkClis;

            InitializeComponent();

            string uri = this.eventSinkClis.V5ConferenceEventSinkCli.ConferenceInfo.conferenceStatus.TeleConferenceURL;
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "PhoneNumberListWindow() uri:{0}", uri);
            // Only a non-empty URL is turned into a Uri; an empty one leaves the element's Source
            // unchanged.
            if (uri != string.Empty)
            {
                this.PhoneNumberList.Source = new System.Uri(uri);
            }
        }
    }
}
