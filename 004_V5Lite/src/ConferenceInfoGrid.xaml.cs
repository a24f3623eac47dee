/*
 * Shows a maintenance notice in the conference information grid when the reported remaining
 * maintenance time is positive and at most 86400. The constructor stores the view model,
 * subscribes to conference status updates, and then runs the check once, so the notice is correct
 * when the grid is created. After that, each status update repeats the check only if the
 * remaining-time value is flagged as changed. The check converts the start and end Unix times to
 * "yyyy/MM/dd (ddd) HH:mm" strings and inserts them into a resource template, or else clears and
 * hides the text.
 */
using libv5liteWrapper;
using System;
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    public partial class ConferenceInfoGrid : Grid
    {
        private V5Lite.Models.RXLibVM5 m_rxLibVM5 = null;

        public ConferenceInfoGrid(V5Lite.Models.RXLibVM5 rxLibVM5)
        {
            InitializeComponent();

            m_rxLibVM5 = rxLibVM5;
            m_rxLibVM5.ConferenceFeature.ConferenceStatusUpdated.Subscribe(_ => OnConferenceStatusUpdated());

            CheckMaintenanceInfo();
        }

        public bool DoesContain(Point p)
        {
            return ViewHelperStatic.DoesContain(this, p);
        }

        private void OnConferenceStatusUpdated()
        {
            V5ConferenceStatusCli conferenceStatus = m_rxLibVM5.ConferenceFeature.Status.Value;
            if (conferenceStatus.MaintenanceRemainTimeChanged)
            {
                CheckMaintenanceInfo();
            }
        }

        private void CheckMaintenanceInfo()
        {
            V5ConferenceStatusCli conferenceStatus = m_rxLibVM5.ConferenceFeature.Status.Value;
            // The notice appears only for values from 1 through 86400 inclusive; for example, 0, a
            // negative value, or 86401 hides it.
            if (conferenceStatus.MaintenanceRemainTime <= 86400 && conferenceStatus.MaintenanceRemainTime > 0)
            {
                DateTime begin = UnixTimeHelperStatic.FromUnixTime(conferenceStatus.MaintenanceStartTime);
                string beginStr = begin.ToString("yyyy/MM/dd (ddd) HH:mm");
                DateTime end = UnixTimeHelperStatic.FromUnixTime(conferenceStatus.MaintenanceEndTime);
                string endStr = end.ToString("yyyy/MM/dd (ddd) HH:mm");

                ShowMaintenanceInfo(beginStr, endStr);
            }
            else
            {
                HideMaintenanceInfo();
            }
        }

        private void ShowMaintenanceInfo(string begin, string end)
        {
            MaintenanceInfo.Text = string.Format(Properties.Resources.LABEL_SYSTEM_MAINTENANCE_TIME, begin, end);
            MaintenanceInfo.Visibility = Visibility.Visible;
        }

        private void HideMaintenanceInfo()
        {
            MaintenanceInfo.Text = "";
            // Hidden rather than Collapsed keeps the text block's layout space reserved, so the
            // surrounding layout does not shift.
            MaintenanceInfo.Visibility = Visibility.Hidden;
        }
    }
}
