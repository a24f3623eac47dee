/*
 * Holds the enter-room screen's window title and participant name as reactive properties, and
 * derives whether that name is blank. Every property is added to one CompositeDisposable, so
 * Dispose releases them together. SetRX only stores the engine wrapper.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Models;

namespace V5Lite
{
	/// <summary>
	/// 入室画面のVM（ウィンドウタイトル、参加者名とその未入力状態）
	/// </summary>
	public class ConferenceRoomEnterWindowVM : IDisposable
	{
		private RXLibVM5 rxLibVM5;

		public ReactiveProperty<string> WindowTitle { get; private set; }

		/// <summary>
		/// 参加者名（セッション接続時に候補が入る）
		/// </summary>
		public ReactiveProperty<string> DisplayName { get; private set; }

		/// <summary>
		/// 参加者名が未入力（空白のみを含む）か
		/// </summary>
		public ReadOnlyReactiveProperty<bool> IsDisplayNameEmpty { get; private set; }

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public ConferenceRoomEnterWindowVM()
		{
			this.WindowTitle = new ReactiveProperty<string>( string.Empty ).AddTo( Disposable );
			this.DisplayName = new ReactiveProperty<string>( string.Empty ).AddTo( Disposable );
			// Whitespace-only input counts as empty: "  " gives true and "Ann" gives false. The
			// starting value true matches the empty initial name.
			this.IsDisplayNameEmpty = this.DisplayName
				.Select( name => string.IsNullOrWhiteSpace( name ) )
				.ToReadOnlyReactiveProperty( true )
				.AddTo( Disposable );
		}

		public void SetRX( RXLibVM5 rxLibVM5 )
		{
			this.rxLibVM5 = rxLibVM5;
		}

		public void Dispose()
		{
			Disposable.Dispose();
		}
	}
}
