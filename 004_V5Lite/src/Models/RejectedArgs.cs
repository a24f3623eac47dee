/*
 * Carries a rejection notice: the rejecting participant and its error info, each wrapped at
 * construction in its own ReactiveProperty that starts with the given value.
 */
using Reactive.Bindings;

namespace V5Lite.Models
{
	/// <summary>
	/// 拒否通知時メッセージ用パラメータ
	/// </summary>
	public class RejectedArgs
	{
		public ReactiveProperty<V5ParticipantCli> Rejecter { get; private set; }
		public ReactiveProperty<V5ErrorInfoCli> ErrorInfo { get; private set; }

		public RejectedArgs( V5ParticipantCli rejecter, V5ErrorInfoCli errInfo ) {
			this.Rejecter = new ReactiveProperty<V5ParticipantCli>( rejecter );
			this.ErrorInfo = new ReactiveProperty<V5ErrorInfoCli>( errInfo );
		}
	}
}
