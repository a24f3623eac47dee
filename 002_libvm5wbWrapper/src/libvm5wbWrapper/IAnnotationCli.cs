/*
 * Abstract managed base for an annotation. Subclasses supply visiting with an acceptor, pushing
 * WPF points, committing, and mapping a native edit pointer. Its own disposal only routes to empty
 * cleanup hooks.
 */
namespace libvm5wbWrapper
{
	using System;

	public abstract partial class IAnnotationCli : IDisposable
	{
		[global::System.Runtime.CompilerServices.IndexerName("EditAnnotation")]
		protected unsafe abstract global::boost.NativeAnnotationEdit* this[global::boost.NativeAnnotationEdit* p0]
		{
			get;
		}

		private void CleanUpOnDispose()
		{
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				this.CleanUpOnDispose();
				return;
			}
			this.CleanUpOnFinalize();
		}

		private void CleanUpOnFinalize()
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			// SuppressFinalize runs only after Dispose(true) returns, so if cleanup throws,
			// finalization stays registered.
			GC.SuppressFinalize(this);
		}

		public abstract void Visit(IAnnotationAcceptorCli acceptor);

		public abstract void Push(System.Windows.Point point);

		public abstract void Commit();
	}
}
