/*
 * Keeps a lock-guarded list of the annotations on one canvas and republishes each change as an
 * event. The AnnotationAdded and AnnotationRemoved handlers update the list under
 * m_AnnotationsLock, then raise OnAddAnnotation or OnRemoveAnnotation after releasing the lock.
 * Readers get copies through Annotations or GetAnnotationClis. Disposing releases the owned native
 * canvas handle.
 */
namespace libvm5wbWrapper
{
	using vrms5tools;
	using System;
	using System.Collections.Generic;
	using vrms5.core.whiteboard;


	public partial class ViewerCanvasCli : IDisposable
	{
		public delegate void OnAddAnnotationDelegate(IAnnotationCli annotation);

		public delegate void OnRemoveAnnotationDelegate(IAnnotationCli annotation);

		private OnAddAnnotationDelegate m_OnAddAnnotation;

		private OnRemoveAnnotationDelegate m_OnRemoveAnnotation;

		private readonly vrms5tools.NativeCanvasHandle m_ViewerCanvas;

		/// <summary>
		/// Guards every read and write of m_AnnotationList. The event fields are guarded
		/// separately, by the synchronized add/remove accessors.
		/// </summary>
		private object m_AnnotationsLock;

		/// <summary>
		/// Created lazily, so each access goes through SetUpAnnotationClisIfNotYet first. It keeps
		/// arrival order and can hold the same annotation twice.
		/// </summary>
		private IList<IAnnotationCli> m_AnnotationList;

		// Handlers the engine calls when it adds an annotation to, or removes one from, this canvas.
		internal readonly AnnotationEventHandlerBase AnnotationAdded;
		internal readonly AnnotationEventHandlerBase AnnotationRemoved;

		internal ViewerCanvasCli()
		{
			this.m_ViewerCanvas = new vrms5tools.NativeCanvasHandle();
			this.m_AnnotationsLock = new object();
			// The handlers hold only a weak reference to this canvas, so keeping them registered
			// does not by itself keep the canvas alive.
			this.AnnotationAdded = new AddAnnotationEvent(this);
			this.AnnotationRemoved = new RemoveAnnotationEvent(this);
		}

		/// <summary>
		/// Callers hold m_AnnotationsLock, so two threads cannot each create a list and lose an
		/// add.
		/// </summary>
		private void SetUpAnnotationClisIfNotYet()
		{
			if (this.m_AnnotationList == null)
			{
				this.m_AnnotationList = new System.Collections.Generic.List<IAnnotationCli>();
			}
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		protected void raise_OnAddAnnotation(IAnnotationCli value0)
		{
			// Copying the field first means an unsubscribe between the null check and the call
			// cannot turn the invocation into a call on null.
			OnAddAnnotationDelegate oDE = this.m_OnAddAnnotation;
			if (oDE != null)
			{
				oDE(value0);
			}
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		protected void raise_OnRemoveAnnotation(IAnnotationCli value0)
		{
			OnRemoveAnnotationDelegate oDE = this.m_OnRemoveAnnotation;
			if (oDE != null)
			{
				oDE(value0);
			}
		}

		public event OnAddAnnotationDelegate OnAddAnnotation
		{
			// Synchronized locks on this instance, so concurrent subscribes and unsubscribes
			// cannot overwrite each other's Combine/Remove result.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_OnAddAnnotation = (OnAddAnnotationDelegate)global::System.Delegate.Combine(this.m_OnAddAnnotation, value);
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_OnAddAnnotation = (OnAddAnnotationDelegate)global::System.Delegate.Remove(this.m_OnAddAnnotation, value);
			}
		}

		public event OnRemoveAnnotationDelegate OnRemoveAnnotation
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_OnRemoveAnnotation = (OnRemoveAnnotationDelegate)global::System.Delegate.Combine(this.m_OnRemoveAnnotation, value);
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_OnRemoveAnnotation = (OnRemoveAnnotationDelegate)global::System.Delegate.Remove(this.m_OnRemoveAnnotation, value);
			}
		}

		/// <summary>
		/// Returns a new list of the annotations whose Type equals type, in list order. For
		/// example, with A(X), B(Y), C(X) and type X, the result is [A, C]. Each match is cast
		/// through object, so a match that cannot be cast to AnnotationCliType throws
		/// InvalidCastException.
		/// </summary>
		public IList<AnnotationCliType> GetAnnotationClis<AnnotationCliType>(WBEditAnnotationType_tag type)
		{
			int num;
			using (Locker mAnnotationsLock = new Locker(this.m_AnnotationsLock))
			{
				this.SetUpAnnotationClisIfNotYet();
				System.Collections.Generic.List<AnnotationCliType> annotationCliTypes = new System.Collections.Generic.List<AnnotationCliType>();
				num = 0;
				while (num < this.m_AnnotationList.Count)
				{
					if (this.m_AnnotationList[num].Type == type)
					{
						annotationCliTypes.Add((AnnotationCliType)(object)this.m_AnnotationList[num]);
					}
					num++;
				}
				return annotationCliTypes;
			}
		}

		private void CleanUpOnDispose()
		{
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
					this.CleanUpOnDispose();
				}
				finally
				{
					// In a finally block so the native handle is released even if CleanUpOnDispose
					// throws.
					this.m_ViewerCanvas.Dispose();
				}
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
			GC.SuppressFinalize(this);
		}

		public IList<IAnnotationCli> Annotations
		{
			get
			{
				IList<IAnnotationCli> annotationClis;
				using (Locker mAnnotationsLock = new Locker(this.m_AnnotationsLock))
				{
					this.SetUpAnnotationClisIfNotYet();
					// The copy is taken under the lock, so later adds or removes do not show in
					// the returned list.
					annotationClis = new System.Collections.Generic.List<IAnnotationCli>(this.m_AnnotationList);
				}
				return annotationClis;
			}
		}

		private class AddAnnotationEvent : AnnotationEventHandlerBase
		{
			private readonly WeakCanvasReference m_ViewerCanvas;

			public AddAnnotationEvent(ViewerCanvasCli viewerCanvas)
			{
				m_ViewerCanvas = new WeakCanvasReference(viewerCanvas);
			}

			public override void OnCallback(IAnnotationCli annotation)
			{
				ViewerCanvasCli canvas = m_ViewerCanvas.Target;
				if (canvas != null)
				{
					using (Locker mAnnotationsLock = new Locker(canvas.m_AnnotationsLock))
					{
						canvas.SetUpAnnotationClisIfNotYet();
						canvas.m_AnnotationList.Add(annotation);
					}
					// Raised after the lock scope ends, so subscribers run without holding
					// m_AnnotationsLock.
					canvas.raise_OnAddAnnotation(annotation);
				}
			}
		}

		private class RemoveAnnotationEvent : AnnotationEventHandlerBase
		{
			private readonly WeakCanvasReference m_ViewerCanvas;

			public RemoveAnnotationEvent(ViewerCanvasCli viewerCanvas)
			{
				m_ViewerCanvas = new WeakCanvasReference(viewerCanvas);
			}

			public override void OnCallback(IAnnotationCli annotation)
			{
				ViewerCanvasCli canvas = m_ViewerCanvas.Target;
				if (canvas != null)
				{
					using (Locker mAnnotationsLock = new Locker(canvas.m_AnnotationsLock))
					{
						canvas.SetUpAnnotationClisIfNotYet();
						// Removes only the first equal entry. If the annotation is absent, nothing
						// changes, but OnRemoveAnnotation is still raised below.
						canvas.m_AnnotationList.Remove(annotation);
					}
					canvas.raise_OnRemoveAnnotation(annotation);
				}
			}
		}
	}
}
