/*
 * Models whiteboard annotations that are being drawn or shown, one class per kind, over a common
 * base that fixes an ID, an engine annotation type and a starting point at construction. Callers
 * feed input points through Push, and each kind reads them its own way: freehand strokes collect
 * them, shapes resize from the start point, editable text moves, pointers pass them on, and text
 * and backgrounds ignore them. Each change is reported through events. Code that must act on the
 * concrete kind calls Visit, which calls the matching Accept overload of an
 * IAnnotationAcceptorCli.
 */
namespace libvm5wbWrapper
{
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Media;
	using WBEditAnnotationType_tag = global::vrms5.core.whiteboard.WBEditAnnotationType_tag;

	/// <summary>
	/// Receives an annotation by its concrete type (IAnnotationCli.Visit).
	/// </summary>
	public interface IAnnotationAcceptorCli
	{
		/// <summary>
		/// There is one overload per concrete annotation class, and each class's Visit passes
		/// itself here, so a new annotation class needs a new overload and every acceptor must then
		/// implement it.
		/// </summary>
		void Accept(FreehandAnnotationCli annotation);
		void Accept(ShapeAnnotationCli annotation);
		void Accept(TextAnnotationCli annotation);
		void Accept(EditableTextAnnotationCli annotation);
		void Accept(PointerAnnotationCli annotation);
		void Accept(BackgroundAnnotationCli annotation);
	}

	public abstract partial class IAnnotationCli
	{
		/// <summary>
		/// FreehandAnnotationCli.OnAddPoint, EditableTextAnnotationCli.OnMove and
		/// PointerAnnotationCli.OnMove pass positions through this delegate, but
		/// ShapeAnnotationCli.OnResized passes a (width, height) pair in the same Point type.
		/// </summary>
		public delegate void OnPointDelegate(Point point);

		/// <summary>
		/// ID, Type and InitialPoint have private setters, so these values cannot change after
		/// construction.
		/// </summary>
		protected IAnnotationCli(string id, WBEditAnnotationType_tag type, Point initialPoint)
		{
			this.ID = id;
			this.Type = type;
			this.InitialPoint = initialPoint;
		}

		public string ID { get; private set; }
		public WBEditAnnotationType_tag Type { get; private set; }
		/// <summary>
		/// ShapeAnnotationCli measures its width and height from this point, and
		/// BackgroundAnnotationCli passes a default Point, which is (0, 0).
		/// </summary>
		public Point InitialPoint { get; private set; }
	}

	/// <summary>
	/// 線・図形・テキストに共通の位置、色、太さ。
	/// </summary>
	public abstract class DrawnAnnotationCli : IAnnotationCli
	{
		// The engine keeps colours as 0xRRGGBBAA.
		private readonly uint m_Rgba;

		/// <summary>
		/// X and Y start at the initial point; of the classes shown, only EditableTextAnnotationCli
		/// moves them afterwards.
		/// </summary>
		protected DrawnAnnotationCli(string id, WBEditAnnotationType_tag type, Point initialPoint, uint rgba, double weight)
			: base(id, type, initialPoint)
		{
			this.X = initialPoint.X;
			this.Y = initialPoint.Y;
			this.m_Rgba = rgba;
			this.Weight = weight;
		}
		public double X { get; protected set; }
		public double Y { get; protected set; }
		/// <summary>
		/// The colour is converted from the stored engine value on every read and is not cached;
		/// Rgba keeps the raw value for code inside the assembly.
		/// </summary>
		public Color Color { get { return ColorConverterCli.ToColor(m_Rgba); } }
		internal uint Rgba { get { return m_Rgba; } }
		public double Weight { get; private set; }
		/// <summary>
		/// Drawn annotations need no commit step, so this does nothing; EditableTextAnnotationCli
		/// overrides it to report the finish.
		/// </summary>
		public override void Commit() { }
		/// <summary>
		/// Hands back the same native pointer it was given.
		/// </summary>
		protected unsafe override global::boost.NativeAnnotationEdit* this[global::boost.NativeAnnotationEdit* p0] { get { return p0; } }
	}

	public class FreehandAnnotationCli : DrawnAnnotationCli
	{
		/// <summary>
		/// The list is locked on itself wherever it is read or written, and the constructor seeds
		/// it with the initial point, so it is never empty.
		/// </summary>
		private readonly List<Point> m_Points = new List<Point>();
		public event OnPointDelegate OnAddPoint;
		public FreehandAnnotationCli(string id, Point initialPoint, uint rgba, double weight)
			: base(id, WBEditAnnotationType_tag.WBEDITANNOTATION_FREEHAND, initialPoint, rgba, weight)
		{
			m_Points.Add(initialPoint);
		}
		/// <summary>
		/// Returns a copy taken under the lock, so callers can enumerate it while other threads
		/// keep pushing points.
		/// </summary>
		public IList<Point> Points { get { lock (m_Points) { return new List<Point>(m_Points); } } }
		public override void Visit(IAnnotationAcceptorCli acceptor) { acceptor.Accept(this); }
		public override void Push(Point point)
		{
			// The event is raised after the lock is released, so handlers do not hold up Push or
			// Points on other threads while they run.
			lock (m_Points) { m_Points.Add(point); }
			OnAddPoint?.Invoke(point);
		}
	}

	public class ShapeAnnotationCli : DrawnAnnotationCli
	{
		public event OnPointDelegate OnResized;
		public ShapeAnnotationCli(string id, WhiteboardShapeToolType_tag shapeType, Point initialPoint, uint rgba, double weight)
			: base(id, WBEditAnnotationType_tag.WBEDITANNOTATION_SHAPE, initialPoint, rgba, weight)
		{
			this.ShapeType = shapeType;
		}
		public WhiteboardShapeToolType_tag ShapeType { get; private set; }
		public double Width { get; private set; }
		public double Height { get; private set; }
		public override void Visit(IAnnotationAcceptorCli acceptor) { acceptor.Accept(this); }
		/// <summary>
		/// The pushed point is the dragged corner; the event carries the new (width, height), which may be negative.
		/// </summary>
		public override void Push(Point point)
		{
			// Example: with InitialPoint (10, 20), pushing (4, 50) gives Width -6 and Height 30,
			// and OnResized receives (-6, 30).
			this.Width = point.X - InitialPoint.X;
			this.Height = point.Y - InitialPoint.Y;
			OnResized?.Invoke(new Point(this.Width, this.Height));
		}
	}

	public class TextAnnotationCli : DrawnAnnotationCli
	{
		public TextAnnotationCli(string id, Point location, uint rgba, double weight, string text)
			: base(id, WBEditAnnotationType_tag.WBEDITANNOTATION_TEXT, location, rgba, weight)
		{
			this.Text = text;
		}
		public string Text { get; private set; }
		public override void Visit(IAnnotationAcceptorCli acceptor) { acceptor.Accept(this); }
		/// <summary>
		/// Placed text is fixed, so pushed points are ignored.
		/// </summary>
		public override void Push(Point point) { }
	}

	/// <summary>
	/// Text being typed: it moves until Commit turns it into a TextAnnotationCli, or Cancel drops it.
	/// </summary>
	public class EditableTextAnnotationCli : DrawnAnnotationCli
	{
		/// <summary>
		/// The committed flag tells the two endings apart: Commit passes true and Cancel passes
		/// false.
		/// </summary>
		public delegate void OnFinishDelegate(EditableTextAnnotationCli annotation, bool committed);
		public event OnPointDelegate OnMove;
		internal event OnFinishDelegate OnFinish;
		public EditableTextAnnotationCli(string id, Point location, uint rgba, double weight)
			: base(id, WBEditAnnotationType_tag.WBEDITANNOTATION_EDITABLETEXT, location, rgba, weight)
		{
		}
		/// <summary>
		/// This is null until SetText is called, because the constructor never sets it.
		/// </summary>
		public string Text { get; private set; }
		public override void Visit(IAnnotationAcceptorCli acceptor) { acceptor.Accept(this); }
		/// <summary>
		/// Push turns the absolute point into a delta from the current position, so the annotation
		/// ends up at the pushed point; for example, at (5, 5) a push of (8, 1) gives the delta (3,
		/// -4), and MoveDelta moves to (8, 1).
		/// </summary>
		public override void Push(Point point) { MoveDelta(new Point(point.X - X, point.Y - Y)); }
		public void MoveDelta(Point delta)
		{
			this.X += delta.X;
			this.Y += delta.Y;
			// Handlers receive the new absolute position, not the delta.
			OnMove?.Invoke(new Point(this.X, this.Y));
		}
		public void SetText(string text) { this.Text = text; }
		/// <summary>
		/// OnFinish is internal, so only code in this assembly can learn that editing ended and
		/// whether it was committed.
		/// </summary>
		public void Cancel() { OnFinish?.Invoke(this, false); }
		public override void Commit() { OnFinish?.Invoke(this, true); }
	}

	public class PointerAnnotationCli : IAnnotationCli
	{
		public event OnPointDelegate OnMove;
		public PointerAnnotationCli(string id, Point initialPoint)
			: base(id, WBEditAnnotationType_tag.WBEDITANNOTATION_POINTER, initialPoint)
		{
		}
		public override void Visit(IAnnotationAcceptorCli acceptor) { acceptor.Accept(this); }
		/// <summary>
		/// The pointer stores no position of its own; every pushed point goes straight to OnMove,
		/// and InitialPoint stays as it was.
		/// </summary>
		public override void Push(Point point) { OnMove?.Invoke(point); }
		public override void Commit() { }
		protected unsafe override global::boost.NativeAnnotationEdit* this[global::boost.NativeAnnotationEdit* p0] { get { return p0; } }
	}

	public class BackgroundAnnotationCli : IAnnotationCli
	{
		/// <summary>
		/// A background has no drawing position, so it uses a default Point, and its Push and
		/// Commit do nothing.
		/// </summary>
		public BackgroundAnnotationCli(string id, string path, WBBackgroundType_tag backgroundType)
			: base(id, WBEditAnnotationType_tag.WBEDITANNOTATION_BACKGROUND, new Point())
		{
			this.Path = path;
			this.BackgroundType = backgroundType;
		}
		public string Path { get; private set; }
		public WBBackgroundType_tag BackgroundType { get; private set; }
		public override void Visit(IAnnotationAcceptorCli acceptor) { acceptor.Accept(this); }
		public override void Push(Point point) { }
		public override void Commit() { }
		protected unsafe override global::boost.NativeAnnotationEdit* this[global::boost.NativeAnnotationEdit* p0] { get { return p0; } }
	}
}
