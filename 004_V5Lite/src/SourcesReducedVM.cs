/*
 * Exposes a bindable message explaining why video sources were reduced. The message is chosen from
 * stream alarm notifications, which the constructor subscribes to on the UI dispatcher so that
 * PropertyChanged is raised on the UI thread. CPU-related alarms take precedence over the
 * bandwidth alarm.
 */
using Reactive.Bindings.Extensions;
using System;
using System.ComponentModel;
using System.Xaml;
using V5Lite.Models;
using V5LiteCommon.Properties;
using Vrms5;

namespace V5Lite
{
    public class SourcesReducedVM : BindableBase
    {
        private string sourcesReducedMessage;

        public SourcesReducedVM(RXLibVM5 rxLibVM5)
        {
            rxLibVM5.ConferenceFeature.StreamAlarmInfo.ObserveOnUIDispatcher().Subscribe(OnStreamAlarmInfo);
        }

        /// <summary>
        /// Example: if txReducedFPSCPU and rxSourcesReducedBandWidth are both true, the CPU message
        /// wins. If no flag is set, no branch runs and the previous message stays unchanged; it is
        /// not cleared.
        /// </summary>
        public void OnStreamAlarmInfo(V5AppStreamAlarmCli info)
        {
            // [このPC] [他のコンテンツ]
            // CPU負荷の削減で不要
            if (info.streamAlarmInfo.txDownSamplingResolutionCPU ||
                info.streamAlarmInfo.txReducedFPSCPU ||
                info.streamAlarmInfo.rxSourcesReducedCPU)
            {
                SetSourcesReducedMessage(Resources.SOURCES_REDUCED_ON_CPU_USAGE);
            }
            // [他のコンテンツ]
            // 回線帯域が不足
            else if (info.streamAlarmInfo.rxSourcesReducedBandWidth)
            {
                SetSourcesReducedMessage(Resources.SOURCES_REDUCED_ON_BANDWIDTH);
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName))
                return;
        }

        public string SourcesReducedMessage
        {
            get
            {
                return sourcesReducedMessage;
            }
            set
            {
                SetProperty(ref sourcesReducedMessage, value);
            }
        }

        private void SetSourcesReducedMessage(string message)
        {
            SourcesReducedMessage = message;
        }
    }
}
