/*
 * Re-exposes the source's chat message stream through ObserveOn on the given dispatcher, so each
 * added message reaches subscribers on the UI thread.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Threading;

namespace V5Lite.Models
{
	/// <summary>
	/// チャット機能（チャットメッセージの追加をUIスレッドに載せ替えて通知する）
	/// </summary>
	public class ChatFeature
	{
		/// <summary>
		/// チャットメッセージが追加された（UIスレッドで通知）
		/// </summary>
		public IObservable<global::V5ChatMessageCli> ChatMessageAdded { get; private set; }

		public ChatFeature( IChatRXSource rxSource, Dispatcher uiDispatcher ) {
			Logging.Instance.Log( Logging.Level.DEBUG, "[In] ChatFeature" );

			// Nothing is subscribed here; ObserveOn only wraps the source stream until a caller
			// subscribes.
			this.ChatMessageAdded = rxSource.ChatMessageAdded.ObserveOn( uiDispatcher );

			Logging.Instance.Log( Logging.Level.DEBUG, "[Out] ChatFeature" );
		}
	}
}
