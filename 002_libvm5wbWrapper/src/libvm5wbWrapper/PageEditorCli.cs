/*
 * Wraps a native page editor for managed callers: it keeps the owning native handle, five viewer
 * canvases created at construction, and the page's identity, size, location and scale. Native
 * scale and transform notifications arrive through two callback objects. Each callback reaches the
 * editor only through a weak reference and re-raises the notification as a .NET event. Dispose
 * releases the native handle, while the finalizer path leaves that handle to its own finalizer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

// WBEditAnnotationType_tag identifies the types of editable annotations or groups of annotations.
using WBEditAnnotationType_tag = vrms5.core.whiteboard.WBEditAnnotationType_tag;

namespace libvm5wbWrapper
{
    /// <summary>
    /// Lets callback objects reach a PageEditorCli without keeping it reachable themselves.
    /// </summary>
    public class WeakPageEditorReference
    {
        private WeakReference m_Object;

        public WeakPageEditorReference(PageEditorCli obj)
        {
            this.m_Object = new WeakReference(obj);
        }
        public PageEditorCli Target
        {
            // Yields null once the editor has been collected; the cast passes null through
            // unchanged.
            get { return (PageEditorCli)this.m_Object.Target; }
        }
    }
}

namespace libvm5wbWrapper
{
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using vrms5tools;

    public partial class PageEditorCli : IDisposable
    {
        // Handlers of the OnChangeScale event
        private OnChangeScaleDelegate OnChangeScaleEvent;
        // Handlers of the OnChangeTransform event
        private OnChangeTransformDelegate OnChangeTransformEvent;

        /// <summary>
        /// Disposed only on the Dispose(true) path; on finalization the handle runs its own
        /// finalizer.
        /// </summary>
        private readonly PageEditorHandle m_PageEditor;           // Has ownership of pointers

        private ViewerCanvasCli m_Canvas;
        private ViewerCanvasCli m_TempCanvas;
        private ViewerCanvasCli m_OverlayCanvas;
        private ViewerCanvasCli m_OverlayTempCanvas;
        private ViewerCanvasCli m_BackgroundCanvas;

        private readonly string m_ID;
        private readonly Size m_Size;
        private Point m_Location;
        /// <summary>
        /// Starts at 1.0, the scale at which Size is measured.
        /// </summary>
        private double m_Scale = 1.0;
        // Native callbacks for scale and transform changes
        private readonly ScaleChangeCallbackBase m_ScaleChangeCallback;
        private readonly TransformChangeCallbackBase m_TransformChangeCallback;

        internal PageEditorCli(string id, Size size)
        {
            this.m_ID = id;
            this.m_Size = size;
            this.m_PageEditor = new PageEditorHandle();
            this.m_Canvas = new ViewerCanvasCli();
            this.m_TempCanvas = new ViewerCanvasCli();
            this.m_OverlayCanvas = new ViewerCanvasCli();
            this.m_OverlayTempCanvas = new ViewerCanvasCli();
            this.m_BackgroundCanvas = new ViewerCanvasCli();
            // Both callbacks receive this editor but store it only weakly, so a callback alone
            // never keeps the editor alive.
            this.m_ScaleChangeCallback = new OnChangeScaleEventCallbackCli(this);
            this.m_TransformChangeCallback = new OnChangeTransformEventCallbackCli(this);
        }

        public string ID { get { return this.m_ID; } }
        /// <summary>Size of the page at scale 1.</summary>
        public Size Size { get { return this.m_Size; } }
        /// <summary>Where the page's origin lies in the view (page-relative point = view point - Location).</summary>
        public Point Location { get { return this.m_Location; } }
        public double Scale { get { return this.m_Scale; } }

        private void OnDisposing()
        {
        }

        private void OnFinalizing()
        {
        }

        public ViewerCanvasCli Canvas { get { return this.m_Canvas; } }
        public ViewerCanvasCli TempCanvas { get { return this.m_TempCanvas; } }
        public ViewerCanvasCli OverlayCanvas { get { return this.m_OverlayCanvas; } }
        public ViewerCanvasCli OverlayTempCanvas { get { return this.m_OverlayTempCanvas; } }
        public ViewerCanvasCli BackgroundCanvas { get { return this.m_BackgroundCanvas; } }

        private IList<BackgroundAnnotationCli>
        BackgroundAnnotations { get
        {
            // Returns only the background canvas's annotations of the background type, typed as
            // BackgroundAnnotationCli.
            return m_BackgroundCanvas.GetAnnotationClis<BackgroundAnnotationCli>(WBEditAnnotationType_tag.WBEDITANNOTATION_BACKGROUND);
        } }

        private IList<FreehandAnnotationCli>
        FreehandAnnotations
        { get
        {
            // Returns only the main canvas's freehand annotations, typed as FreehandAnnotationCli.
            return m_Canvas.GetAnnotationClis<FreehandAnnotationCli>(WBEditAnnotationType_tag.WBEDITANNOTATION_FREEHAND);
        } }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // True when called from Dispose(), false when called from the finalizer, where other
            // managed objects such as the handle must not be touched.
            if ((disposing != false)) {
                // The finally block disposes the native handle even if OnDisposing throws.
                try {
                    OnDisposing();
                }
                finally {
                    ((IDisposable)this.m_PageEditor).Dispose();
                }
            }
            else {
                OnFinalizing();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer is unnecessary, so this stops ~PageEditorCli
            // from later running Dispose(false).
            GC.SuppressFinalize(this);
        }

        ~PageEditorCli()
        {
            Dispose(false);
        }

        public delegate void OnChangeScaleDelegate(double scale);

        public event OnChangeScaleDelegate OnChangeScale
        {
            // Synchronized locks the instance, so two threads subscribing at once cannot lose one
            // another's handler in the read-combine-write.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.OnChangeScaleEvent = (OnChangeScaleDelegate)Delegate.Combine(this.OnChangeScaleEvent, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.OnChangeScaleEvent = (OnChangeScaleDelegate)Delegate.Remove(this.OnChangeScaleEvent, value); }
        }

        // Raises the OnChangeScale event.
        private class OnChangeScaleEventCallbackCli : ScaleChangeCallbackBase
        {
            private readonly WeakPageEditorReference m_PageEditor;

            public OnChangeScaleEventCallbackCli(PageEditorCli pageEditor)
            {
                this.m_PageEditor = new WeakPageEditorReference(pageEditor);
            }

            /// <summary>
            /// Native code reports the scale as a float, which is widened to double when the event
            /// is raised.
            /// </summary>
            public override void OnCallback(float scale)
            {
                PageEditorCli pageEditor = m_PageEditor.Target;
                // Once the editor has been collected, the notification is dropped silently.
                if (pageEditor != null) {
                    pageEditor.raise_OnChangeScale(scale);
                }
            }
        }

        protected void raise_OnChangeScale(double value0)
        {
            // Copying the delegate first means an unsubscribe on another thread between the check
            // and the call cannot leave a null to invoke; with no subscribers nothing happens.
            OnChangeScaleDelegate handlerTemp = this.OnChangeScaleEvent;
            if (handlerTemp != null) {
                handlerTemp(value0);
            }
        }

        public event OnChangeTransformDelegate OnChangeTransform
        {
            // Serialized on the instance for the same reason as the scale event's accessors.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.OnChangeTransformEvent = (OnChangeTransformDelegate)Delegate.Combine(this.OnChangeTransformEvent, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.OnChangeTransformEvent = (OnChangeTransformDelegate)Delegate.Remove(this.OnChangeTransformEvent, value); }
        }

        public delegate void OnChangeTransformDelegate(Point point);

        // Raises the OnChangeTransform event.
        private class OnChangeTransformEventCallbackCli : TransformChangeCallbackBase
        {
            private readonly WeakPageEditorReference m_PageEditor;

            public OnChangeTransformEventCallbackCli(PageEditorCli pageEditor)
            {
                this.m_PageEditor = new WeakPageEditorReference(pageEditor);
            }

            public override unsafe void OnCallback(WBFloatPoint* point)
            {
                PageEditorCli pageEditor = m_PageEditor.Target;
                if (pageEditor != null) {
                    // The point is read as two consecutive floats, X then Y; for example {2.5, 4}
                    // becomes Point(2.5, 4).
                    Point value0 = new Point(((float*)point)[0], ((float*)point)[1]);
                    // raise C# event
                    pageEditor.raise_OnChangeTransform(value0);
                }
            }
        }

        protected void raise_OnChangeTransform(Point value0)
        {
            // Same copy-then-check pattern as raise_OnChangeScale.
            OnChangeTransformDelegate handlerTemp = this.OnChangeTransformEvent;
            if (handlerTemp != null) {
                handlerTemp(value0);
            }
        }
    }
}
