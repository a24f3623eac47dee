/*
 * Debug view model that drives a preview ConnectionCheckWindow through boolean switches.
 * ShowConnectionCheckWindow opens the window with its own view model on true and closes it on
 * false. Each of the other switches pushes one message state into that view model. Every handler
 * acts only on true, and DistinctUntilChanged means a switch must return to false before another
 * true fires again.
 */
using System;
using System.Windows;
using Reactive.Bindings;
using System.Reactive.Linq;
using V5LiteCommon;

namespace V5LiteHelper.DebugMode
{
	public class DebugWindowVM : IDisposable
	{
		/// <summary>
		/// Both fields are null until the first open; the window field returns to null when the
		/// window closes.
		/// </summary>
		private ConnectionCheckWindow connectionCheckWindow = null;
		private ConnectionCheckWindowVM connectionCheckWindowVM = null;

		public ReactiveProperty<bool> ShowConnectionCheckWindow { get; set; }
		public ReactiveProperty<bool> ShowConnectionCheckWindow_Progress { get; set; }
		public ReactiveProperty<bool> ShowConnectionCheckWindow_ConnectionFailed { get; set; }
		public ReactiveProperty<bool> ShowConnectionCheckWindow_NetworkError { get; set; }
		public ReactiveProperty<bool> ShowConnectionCheckWindow_ServerBusy { get; set; }
		public ReactiveProperty<bool> ShowConnectionCheckWindow_Success { get; set; }
		public DebugWindowVM()
		{
			this.ShowConnectionCheckWindow = new ReactiveProperty<bool>( mode:ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe );
			// Progress starts true, and RaiseLatestValueOnSubscribe replays that at subscription,
			// but no view model exists yet, so it has no effect; the same holds for the first
			// false of ShowConnectionCheckWindow.
			this.ShowConnectionCheckWindow_Progress = new ReactiveProperty<bool>( true, mode:ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe );
			this.ShowConnectionCheckWindow_ConnectionFailed = new ReactiveProperty<bool>( mode:ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe );
			this.ShowConnectionCheckWindow_NetworkError = new ReactiveProperty<bool>( mode:ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe );
			this.ShowConnectionCheckWindow_ServerBusy = new ReactiveProperty<bool>( mode:ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe );
			this.ShowConnectionCheckWindow_Success = new ReactiveProperty<bool>( mode:ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe );

			this.ShowConnectionCheckWindow.Where(x => x == true ).Subscribe( x =>
			{
				if( this.connectionCheckWindow == null )
				{
					this.connectionCheckWindow = new ConnectionCheckWindow();
					// No connection check feature is passed, because this preview only drives the
					// message display.
					this.connectionCheckWindowVM = new ConnectionCheckWindowVM( connectionCheckFeature:null );
					// The window binds to this view model through DataContext, so the message
					// switches below change what it shows.
					this.connectionCheckWindow.DataContext = this.connectionCheckWindowVM;
					// Closing by hand drops the reference first, so the false handler does not close
					// it twice, and then resets the switch so a later true opens a fresh window.
					this.connectionCheckWindow.Closed += ( object e, System.EventArgs s ) =>
					{
						this.connectionCheckWindow = null;
						this.ShowConnectionCheckWindow.Value = false;
						this.connectionCheckWindowVM.Dispose();
					};
				}
				// Show makes the window visible and Activate brings it to the front.
				this.connectionCheckWindow.Show();
				this.connectionCheckWindow.Activate();
				Logging.Instance.Log( VM5LoggingBase.Level.DEBUG, "DebugWindowVM ShowConnectionCheckWindow {0}", x );

			});
			// The false handler also runs from inside Closed; the reference is already cleared
			// there, so only a window still open is closed.
			this.ShowConnectionCheckWindow.Where(x => x == false ).Subscribe( x =>
			{
				if( this.connectionCheckWindow != null )
				{
					this.connectionCheckWindow.Close();
				}
			});
			// Progress sets a property, while the other switches call methods; each does nothing
			// before the first open.
			this.ShowConnectionCheckWindow_Progress.Where(x => x == true ).Subscribe( x =>
			{
				if( this.connectionCheckWindowVM != null )
				{
					this.connectionCheckWindowVM.ShowProgress.Value = true;
				}

			});
			this.ShowConnectionCheckWindow_ConnectionFailed.Where(x => x == true ).Subscribe( x =>
			{
				if( this.connectionCheckWindowVM != null )
				{
					this.connectionCheckWindowVM.ShowConnectionFailedMessage();
				}
					
			});
			this.ShowConnectionCheckWindow_NetworkError.Where(x => x == true ).Subscribe( x =>
			{
				if( this.connectionCheckWindowVM != null )
				{
					this.connectionCheckWindowVM.ShowNetworkErrorMessage();
				}
					
			});
			this.ShowConnectionCheckWindow_ServerBusy.Where(x => x == true ).Subscribe( x =>
			{
				if( this.connectionCheckWindowVM != null )
				{
					this.connectionCheckWindowVM.ShowServerBusyMessage();
				}
					
			});
			this.ShowConnectionCheckWindow_Success.Where(x => x == true ).Subscribe( x =>
			{
				if( this.connectionCheckWindowVM != null )
				{
					this.connectionCheckWindowVM.ShowConnectionCheckSuccessMessage();
				}
					
			});
		}

		~DebugWindowVM()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Only the view model is disposed here; the finalizer passes false and releases nothing.
		/// </summary>
		protected virtual void Dispose(Boolean diposing)
		{
			if (diposing == true)
			{
				if( this.connectionCheckWindowVM != null )
				{
					this.connectionCheckWindowVM.Dispose();
				}
			}
		}
	}
}
