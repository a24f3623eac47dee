/*
 * Relays six parameterless notifications about a document's upload and conversion to managed
 * subscribers. Each notification has a private delegate field, an event whose add and remove
 * accessors combine or remove handlers under the instance lock, and two invokers that read that
 * same field: a protected raise_ method and a public Notify method. Code outside the class fires
 * the events through the Notify methods. Nothing here orders the start, success, failed and end
 * notifications, so callers decide which sequence they fire in. Disposal follows the standard
 * pattern, but both cleanup methods are empty, so it releases nothing.
 */
namespace libvm5wbWrapper
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;

	public class WBDocumnetUploadTaskEventCli
		: IDisposable
	{
		public WBDocumnetUploadTaskEventCli()
		{}
		/// <summary>
		/// Runs only if Dispose() was not called, because Dispose() suppresses finalization; it
		/// takes the disposing=false branch, which calls DisposeUnmanaged.
		/// </summary>
		~WBDocumnetUploadTaskEventCli()
		{
			this.Dispose(false);
		}
		private void DisposeManaged()
		{}
		private void DisposeUnmanaged()
		{}


		public delegate void OnDocumentUploadStartDelegate();

		/// <summary>
		/// Holds the combined invocation list for OnDocumentUploadStart and is null while nobody is
		/// subscribed, which is why both invokers test it before calling; the other five m_
		/// delegate fields below follow the same rule.
		/// </summary>
		private OnDocumentUploadStartDelegate m_OnDocumentUploadStart;

		public event WBDocumnetUploadTaskEventCli.OnDocumentUploadStartDelegate OnDocumentUploadStart
		{
			// Synchronized makes this accessor lock on the instance, so an add and a remove on
			// different threads cannot both read the old list and lose one of their writes.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDocumentUploadStart = (WBDocumnetUploadTaskEventCli.OnDocumentUploadStartDelegate)Delegate.Combine(m_OnDocumentUploadStart, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// Delegate.Remove takes out the last occurrence of value; removing a handler that
				// was never added leaves the list unchanged, and removing the only one sets the
				// field back to null.
				m_OnDocumentUploadStart = (WBDocumnetUploadTaskEventCli.OnDocumentUploadStartDelegate)Delegate.Remove(m_OnDocumentUploadStart, value);
			}
		}

		[SpecialName]
		protected void raise_OnDocumentUploadStart()
		{
			// Copying the field into a local before the null test means a remove on another thread
			// between the test and the call cannot leave handler null; a handler removed after the
			// copy still runs this once.
			WBDocumnetUploadTaskEventCli.OnDocumentUploadStartDelegate handler = m_OnDocumentUploadStart;
			if (handler != null)
			{
				// Handlers run synchronously on the calling thread in subscription order, and an
				// exception from one skips the remaining handlers and reaches the caller.
				handler.Invoke();
			}
		}

		public delegate void OnDocumentUploadSuccessDelegate();

		private OnDocumentUploadSuccessDelegate m_OnDocumentUploadSuccess;

		public event WBDocumnetUploadTaskEventCli.OnDocumentUploadSuccessDelegate OnDocumentUploadSuccess
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDocumentUploadSuccess = (WBDocumnetUploadTaskEventCli.OnDocumentUploadSuccessDelegate)Delegate.Combine(m_OnDocumentUploadSuccess, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDocumentUploadSuccess = (WBDocumnetUploadTaskEventCli.OnDocumentUploadSuccessDelegate)Delegate.Remove(m_OnDocumentUploadSuccess, value);
			}
		}

		[SpecialName]
		protected void raise_OnDocumentUploadSuccess()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentUploadSuccessDelegate handler = m_OnDocumentUploadSuccess;
			if (handler != null)
			{
				handler.Invoke();
			}
		}

		public delegate void OnDocumentUploadFailedDelegate();

		private OnDocumentUploadFailedDelegate m_OnDocumentUploadFailed;

		public event WBDocumnetUploadTaskEventCli.OnDocumentUploadFailedDelegate OnDocumentUploadFailed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDocumentUploadFailed = (WBDocumnetUploadTaskEventCli.OnDocumentUploadFailedDelegate)Delegate.Combine(m_OnDocumentUploadFailed, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDocumentUploadFailed = (WBDocumnetUploadTaskEventCli.OnDocumentUploadFailedDelegate)Delegate.Remove(m_OnDocumentUploadFailed, value);
			}
		}

		[SpecialName]
		protected void raise_OnDocumentUploadFailed()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentUploadFailedDelegate handler = m_OnDocumentUploadFailed;
			if (handler != null)
			{
				handler.Invoke();
			}
		}

		public delegate void OnDocumentConvertStartDelegate();

		private OnDocumentConvertStartDelegate m_OnDocumentConvertStart;

		public event WBDocumnetUploadTaskEventCli.OnDocumentConvertStartDelegate OnDocumentConvertStart
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDocumentConvertStart = (WBDocumnetUploadTaskEventCli.OnDocumentConvertStartDelegate)Delegate.Combine(m_OnDocumentConvertStart, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDocumentConvertStart = (WBDocumnetUploadTaskEventCli.OnDocumentConvertStartDelegate)Delegate.Remove(m_OnDocumentConvertStart, value);
			}
		}

		[SpecialName]
		protected void raise_OnDocumentConvertStart()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentConvertStartDelegate handler = m_OnDocumentConvertStart;
			if (handler != null)
			{
				handler.Invoke();
			}
		}

		public delegate void OnDocumentConvertEndDelegate();

		private OnDocumentConvertEndDelegate m_OnDocumentConvertEnd;

		public event WBDocumnetUploadTaskEventCli.OnDocumentConvertEndDelegate OnDocumentConvertEnd
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDocumentConvertEnd = (WBDocumnetUploadTaskEventCli.OnDocumentConvertEndDelegate)Delegate.Combine(m_OnDocumentConvertEnd, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDocumentConvertEnd = (WBDocumnetUploadTaskEventCli.OnDocumentConvertEndDelegate)Delegate.Remove(m_OnDocumentConvertEnd, value);
			}
		}

		[SpecialName]
		protected void raise_OnDocumentConvertEnd()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentConvertEndDelegate handler = m_OnDocumentConvertEnd;
			if (handler != null)
			{
				handler.Invoke();
			}
		}

		public delegate void OnDocumentConvertFailedDelegate();

		private OnDocumentConvertFailedDelegate m_OnDocumentConvertFailed;

		public event WBDocumnetUploadTaskEventCli.OnDocumentConvertFailedDelegate OnDocumentConvertFailed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDocumentConvertFailed = (WBDocumnetUploadTaskEventCli.OnDocumentConvertFailedDelegate)Delegate.Combine(m_OnDocumentConvertFailed, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDocumentConvertFailed = (WBDocumnetUploadTaskEventCli.OnDocumentConvertFailedDelegate)Delegate.Remove(m_OnDocumentConvertFailed, value);
			}
		}

		[SpecialName]
		protected void raise_OnDocumentConvertFailed()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentConvertFailedDelegate handler = m_OnDocumentConvertFailed;
			if (handler != null)
			{
				handler.Invoke();
			}
		}



		/// <summary>
		/// Same body as raise_OnDocumentUploadStart but public, so code outside this class and its
		/// subclasses can fire the event; each Notify method below pairs with its raise_ method the
		/// same way.
		/// </summary>
		public void NotifyDocumentUploadStart()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentUploadStartDelegate handler = m_OnDocumentUploadStart;
			if (handler != null)
			{
				handler.Invoke();
			}
		}


		public void NotifyDocumentUploadSuccess()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentUploadSuccessDelegate handler = m_OnDocumentUploadSuccess;
			if (handler != null)
			{
				handler.Invoke();
			}
		}


		public void NotifyDocumentUploadFailed()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentUploadFailedDelegate handler = m_OnDocumentUploadFailed;
			if (handler != null)
			{
				handler.Invoke();
			}
		}


		public void NotifyDocumentConvertStart()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentConvertStartDelegate handler = m_OnDocumentConvertStart;
			if (handler != null)
			{
				handler.Invoke();
			}
		}


		public void NotifyDocumentConvertEnd()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentConvertEndDelegate handler = m_OnDocumentConvertEnd;
			if (handler != null)
			{
				handler.Invoke();
			}
		}


		public void NotifyDocumentConvertFailed()
		{
			WBDocumnetUploadTaskEventCli.OnDocumentConvertFailedDelegate handler = m_OnDocumentConvertFailed;
			if (handler != null)
			{
				handler.Invoke();
			}
		}


		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Dispose() passes true and the finalizer passes false; the branches exclude each
			// other, so an explicit dispose runs only DisposeManaged and finalization runs only
			// DisposeUnmanaged.
			if (disposing)
			{
				this.DisposeManaged();
			}
			else
			{
				this.DisposeUnmanaged();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			// Suppressing finalization after the managed path stops the finalizer from running a
			// second, unmanaged cleanup on the same instance.
			GC.SuppressFinalize(this);
		}

	}
}
