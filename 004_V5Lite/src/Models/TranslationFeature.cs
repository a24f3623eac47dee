/*
 * Relays five transcription notification streams from an ITranslationRXSource, each re-delivered
 * on the UI dispatcher through ObserveOn, and keeps a latest-display-mode flag that starts true
 * and changes through SetIsShowLatestMode. The flag is the only thing held in the composite, so
 * disposing releases it and leaves the relayed streams to their subscribers.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;

namespace V5Lite.Models
{
	/// <summary>
	/// 文字起こし機能
	/// </summary>
	public class TranslationFeature : IDisposable
	{
		#region Properties
		public IObservable<TranscribeSpeachLangUpdateArgs> TranscribeSpeachLangUpdate { get; private set; }
		public IObservable<Vrms5.V5TransStateInfoCli[]> TranscribeStateInfo { get; private set; }
		public IObservable<object[]> TranscribeLogUpdate { get; private set; }
		public IObservable<Vrms5.V5TransOperateReceivedCli> TranscribeOperateReceived { get; private set; }
		public IObservable<Vrms5.V5TransOperateInfoCli> TranscribeOperateInfo { get; private set; }

		/// <summary>最新表示モードであるかどうか</summary>
		public ReactiveProperty<bool> IsShowLatestMode { get; private set; }
		#endregion

		#region Private Properties

		private ITranslationRXSource RXSource { get; set; }

		/// <summary>
		/// 自動Disposeオブジェクト
		/// </summary>
		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TranslationFeature( ITranslationRXSource rxSource, Dispatcher uiDispatcher ) {
			Logging.Instance.Log( Logging.Level.DEBUG, "[In] TranslationFeature" );

			// rxSource is not null-checked; a null value fails at the first stream read below with
			// a NullReferenceException.
			this.RXSource = rxSource;

			// Each property is a new observable wrapping the source; nothing is subscribed here,
			// so source notifications are observed only once a consumer subscribes.
			this.TranscribeSpeachLangUpdate = this.RXSource.TranscribeSpeachLangUpdate
				.ObserveOn(uiDispatcher);
			
			this.TranscribeStateInfo = this.RXSource.TranscribeStateInfo
				.ObserveOn( uiDispatcher );
			
			this.TranscribeLogUpdate = this.RXSource.TranscribeLogUpdate
				.ObserveOn( uiDispatcher );
			
			this.TranscribeOperateReceived = this.RXSource.TranscribeOperateReceived
				.ObserveOn( uiDispatcher );
			
			this.TranscribeOperateInfo = this.RXSource.TranscribeOperateInfo
				.ObserveOn( uiDispatcher );

			this.IsShowLatestMode = new ReactiveProperty<bool>( true ).AddTo( this.Disposable );

			Logging.Instance.Log( Logging.Level.DEBUG, "[Out] TranslationFeature" );
		}

		~TranslationFeature() {
			// The finalizer passes false, so the managed composite is not touched from the
			// finalizer thread.
			Dispose( false );
		}

		#region IDisposable のメンバー
		public void Dispose() {
			Dispose( true );
		}

		protected virtual void Dispose( bool diposing ) {
			if( diposing ) {
				this.Disposable.Dispose();
			}
		}
		#endregion

		/// <summary>IsShowLatestMode設定</summary>
		/// <param name="isShowLatestMode">最新表示モードであるかどうか</param>
		public void SetIsShowLatestMode( bool isShowLatestMode ) {
			Logging.Instance.Log( Logging.Level.DEBUG, "[In] TranslationFeature.SetIsShowLatestMode :{0}", isShowLatestMode );
			// Setting the same value again raises no change notification under ReactiveProperty's
			// default mode, so subscribers see only real switches.
			this.IsShowLatestMode.Value = isShowLatestMode;
			Logging.Instance.Log( Logging.Level.DEBUG, "[Out] TranslationFeature.SetIsShowLatestMode" );
		}
	}
}
