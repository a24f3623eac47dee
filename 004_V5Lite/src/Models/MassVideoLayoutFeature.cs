/*
 * Holds one bindable boolean, IsParticipantStaticImageOnly, which starts false, and releases it
 * when the object is disposed. Nothing in this class stores the flag or sends it to the library.
 */
using System;
using System.Reactive.Disposables;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Models
{
	public class MassVideoLayoutFeature : IDisposable
	{
		public ReactiveProperty<bool> IsParticipantStaticImageOnly { get; private set; }

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public MassVideoLayoutFeature()
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] MassVideoLayoutFeature"
			);

			// Every instance starts at false; no stored preference is read.
			this.IsParticipantStaticImageOnly = new ReactiveProperty<bool>(false).AddTo(this.Disposable);

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] MassVideoLayoutFeature"
			);
		}

		#region IDisposable members

		// Destructor
		~MassVideoLayoutFeature()
		{
			// Call Dispose function with false paramter.
			this.Dispose(false);
		}

		// Dispose all resouse function.
		public void Dispose()
		{
			// Call Dispose function with true paramter.
			this.Dispose(true);
		}

		// immplementing dispose pattern
		protected virtual void Dispose(bool diposing)
		{
			// Only an explicit Dispose releases the flag; the finalizer passes false.
			if (diposing)
			{
				this.Disposable.Dispose();
			}
		}

		#endregion
	}
}
