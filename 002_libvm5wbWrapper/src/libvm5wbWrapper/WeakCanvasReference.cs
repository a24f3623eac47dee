/*
 * Wraps a WeakReference, so Target yields the ViewerCanvasCli, or null once it has been collected.
 */
namespace libvm5wbWrapper
{
	using System;

	public class WeakCanvasReference
	{
		private global::System.WeakReference m_Object;

		public ViewerCanvasCli Target
		{
			get
			{
				return (ViewerCanvasCli)this.m_Object.Target;
			}
		}

		public WeakCanvasReference(ViewerCanvasCli obj)
		{
			m_Object = new WeakReference(obj);
		}
	}
}
