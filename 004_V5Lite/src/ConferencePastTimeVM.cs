/*
 * Shows elapsed conference time as hh:mm:ss. Joining seeds an offset in seconds from the
 * conference status; each start records an instant and runs a one-second timer showing offset plus
 * time since then, and each stop adds that interval to the offset. Leaving stops the timer and
 * resets the offset and text.
 */
using Reactive.Bindings.Extensions;
using System;
using V5Lite.Models;

namespace V5Lite {
    public class ConferencePastTimeVM : BindableBase {
		#region 定義
		private double pastTime = 0;
		private DateTime beginConferenceTime;
		System.Windows.Threading.DispatcherTimer dispatcherTimer;
		#endregion
		#region Property
		private RXLibVM5 RXLibVM5 { get; set; }
		public string ConferenceTime {
			get { return conferenceTime; }
			set { SetProperty(ref conferenceTime, value); }
		}
		private string conferenceTime = "00:00:00";
		#endregion
		#region Initializer
		public ConferencePastTimeVM(RXLibVM5 rxLibVM5) {
			RXLibVM5 = rxLibVM5;
			dispatcherTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
			dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
			dispatcherTimer.Tick += DispatcherTimer_Tick;
			// Handlers run on the UI dispatcher, the same thread as the timer's Tick, so they
			// share fields without locking.
			RXLibVM5.ConferenceFeature.JoinedConference.ObserveOnUIDispatcher().Subscribe(_ => OnJoinedConference());
			RXLibVM5.ConferenceFeature.PastTimeStart.ObserveOnUIDispatcher().Subscribe(_ => OnPastTimeStart());
			RXLibVM5.ConferenceFeature.PastTimeStop.ObserveOnUIDispatcher().Subscribe(_ => OnPastTimeStop());
		}

		public void LeavedConference() {
			dispatcherTimer.Stop();
			Clear();
		}
		#endregion
		void Clear() {
			pastTime = 0;
			ConferenceTime = "00:00:00";
		}
		private void DispatcherTimer_Tick(object sender, EventArgs e) {
			// Example: offset 90 and 30 seconds since start gives 00:02:00; hh shows only the
			// hours component, so whole days are dropped.
			TimeSpan time = (DateTime.Now.Subtract(beginConferenceTime)) + TimeSpan.FromSeconds(pastTime);
			if(time >= TimeSpan.Zero) {
				ConferenceTime = time.ToString(@"hh\:mm\:ss");
			}
		}
		private void OnJoinedConference() {
			pastTime = RXLibVM5.ConferenceFeature.Status.Value.PastTime;
		}
		private void OnPastTimeStart() {
			beginConferenceTime = DateTime.Now;
			dispatcherTimer.Start();
		}
		private void OnPastTimeStop() {
			// Adding the interval before stopping lets the next start continue from the same
			// total.
			pastTime += DateTime.Now.Subtract(beginConferenceTime).TotalSeconds;
			dispatcherTimer.Stop();
		}
	}
}
