/*
 * Converts WPF points, sizes and rectangles between device pixels and device-independent units. It
 * multiplies them by the scale factors of the composition target hosting a given visual. The
 * constructor reads those factors once. If the visual has no presentation source yet, all four
 * ratios stay at 1.0 and conversions return their input unchanged. System.Drawing overloads are
 * first turned into WPF types and then scaled like those.
 */
using System;
using System.Windows;

namespace V5LiteCommon.Util
{
	public class CoordinateTransformer
	{
		/// <summary>
		/// Only the diagonal entries M11 and M22 of each matrix are kept, so any rotation, skew or
		/// translation in the device transforms has no effect.
		/// </summary>
		public double TransformFromRatioX { get; private set; } = 1.0;
		public double TransformFromRatioY { get; private set; } = 1.0;
		public double TransformToRatioX   { get; private set; } = 1.0;
		public double TransformToRatioY   { get; set; } = 1.0;

		public CoordinateTransformer(System.Windows.Media.Visual visual)
		{
			if (visual == null) {
				throw new ArgumentNullException("visual is null.");
			}

            var myPresentationSource = PresentationSource.FromVisual(visual);

            // A visual not yet connected to a window has no source, so returning here keeps the
            // identity ratios.
            if (myPresentationSource == null) return;
            if (myPresentationSource.CompositionTarget == null) return;

			var compositionTarget = myPresentationSource.CompositionTarget;
			this.TransformFromRatioX = compositionTarget.TransformFromDevice.M11;
			this.TransformFromRatioY = compositionTarget.TransformFromDevice.M22;
			this.TransformToRatioX   = compositionTarget.TransformToDevice.M11;
			this.TransformToRatioY   = compositionTarget.TransformToDevice.M22;
		}

		/// <summary>
		/// At a 150% display scale the from-ratio is about 0.667, so the device point (300, 150)
		/// becomes (200, 100).
		/// </summary>
		public Point FromDevice(Point src) => new Point(src.X * TransformFromRatioX, src.Y * TransformFromRatioY);
		public Point FromDevice(System.Drawing.Point src) => FromDevice(new Point(src.X, src.Y));
		public Size FromDevice(Size src) => new Size(src.Width * TransformFromRatioX, src.Height * TransformFromRatioY);
		public Size FromDevice(System.Drawing.Size src) => FromDevice(new Size(src.Width, src.Height));
		/// <summary>
		/// Location and size are scaled separately, which scales the rectangle about the origin.
		/// For example, (30, 60, 90, 120) at 0.5 becomes (15, 30, 45, 60).
		/// </summary>
		public Rect FromDevice(Rect src) => new Rect(FromDevice(src.Location), FromDevice(src.Size));
		public Rect FromDevice(System.Drawing.Rectangle src) => FromDevice(new Rect(src.Left, src.Top, src.Width, src.Height));

        public Point ToDevice(Point src) => new Point(src.X * TransformToRatioX, src.Y * TransformToRatioY);
		public Size ToDevice(Size src) => new Size(src.Width * TransformToRatioX, src.Height * TransformToRatioY);

        public Rect ToDevice(Rect src) => new Rect(ToDevice(src.Location), ToDevice(src.Size));
    }

}
