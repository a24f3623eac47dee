/*
 * View models for drawn shapes tied to a ShapeAnnotationCli. ShapeAnnotationVM fixes an anchor at
 * the CLI's X and Y. On each OnResized event, run on the dispatcher, it turns the signed drag
 * extent into a top-left position and signed ScaleX and ScaleY. Cross, line, triangle, rectangle
 * and ellipse add only constructors; the star overrides Resize to keep width and height equal
 * around the anchor. The hasFill constructors remove the stroke and fill with the stroke color.
 */
using libvm5wbWrapper;
using System;
using System.Windows;

namespace V5Lite.Whiteboard.Body
{
    public class CrossAnnotationVM : ShapeAnnotationVM
    {
        public CrossAnnotationVM(ShapeAnnotationCli shapeAnnotationCli) : base(shapeAnnotationCli)
        { }
    }

    public class LineAnnotationVM : ShapeAnnotationVM
    {
        public LineAnnotationVM(ShapeAnnotationCli shapeAnnotationCli) : base(shapeAnnotationCli)
        { }
    }

    public class StarAnnotationVM : ShapeAnnotationVM
    {
        public StarAnnotationVM(ShapeAnnotationCli shapeAnnotationCli) : base(shapeAnnotationCli)
        { }

        public StarAnnotationVM(ShapeAnnotationCli shapeAnnotationCli, bool hasFill) : base(shapeAnnotationCli, hasFill)
        { }

        protected override void Resize(Point delta)
        {
            // 縦横比を固定して伸縮する図形なので、横･縦の伸縮量が同じになるように調整する。
            var wh = Math.Min(Math.Abs(delta.X), Math.Abs(delta.Y));

            // タテヨコ小さい方の幅値で、書類上表示している枠の左上位置が決まり、
            // それが拡大し始める位置となる。
            this.X = this.DragStartPoint.X - wh;
            this.Y = this.DragStartPoint.Y - wh;
            // For delta (30, -50), wh is 30, the position is the anchor minus (30, 30), ScaleX is
            // 60 and ScaleY is -60. A zero on either axis makes wh 0, so both scales become 0.
            this.ScaleX = 2 * wh * Math.Sign(delta.X);
            this.ScaleY = 2 * wh * Math.Sign(delta.Y);
        }
    }

    public class TriangleAnnotationVM : ShapeAnnotationVM
    {
        public TriangleAnnotationVM(ShapeAnnotationCli shapeAnnotationCli) : base(shapeAnnotationCli)
        { }

        public TriangleAnnotationVM(ShapeAnnotationCli shapeAnnotationCli, bool hasFill) : base(shapeAnnotationCli, hasFill)
        { }
    }

    public class RectangleAnnotationVM : ShapeAnnotationVM
    {
        public RectangleAnnotationVM(ShapeAnnotationCli shapeAnnotationCli) : base(shapeAnnotationCli)
        { }

        public RectangleAnnotationVM(ShapeAnnotationCli shapeAnnotationCli, bool hasFill) : base(shapeAnnotationCli, hasFill)
        { }

    }

    public class EllipseAnnotationVM : ShapeAnnotationVM
    {
        public EllipseAnnotationVM(ShapeAnnotationCli shapeAnnotationCli) : base(shapeAnnotationCli)
        { }

        public EllipseAnnotationVM(ShapeAnnotationCli shapeAnnotationCli, bool hasFill) : base(shapeAnnotationCli, hasFill)
        { }

    }


    /// <summary>
    /// 図形を描画する状態のVM
    /// </summary>
    public class ShapeAnnotationVM : DrawAnnotationVM
    {
        private double scaleX;

        /// <summary>
        /// 図形の横方向のスケール
        /// </summary>
        public double ScaleX
        {
            get { return this.scaleX; }
            set { this.SetProperty(ref this.scaleX, value); }
        }

        private double scaleY;

        /// <summary>
        /// 図形の縦方向のスケール
        /// </summary>
        public double ScaleY
        {
            get { return this.scaleY; }
            set { this.SetProperty(ref this.scaleY, value); }
        }

        private System.Windows.Media.Color fillColor;

        public System.Windows.Media.Color FillColor
        {
            get { return this.fillColor; }
            set { this.SetProperty(ref this.fillColor, value); }
        }

        /// <summary>
        /// Assigned only after the first Resize, and cleared in Dispose.
        /// </summary>
        private ShapeAnnotationCli ShapeAnnotationCli { get; set; }

        #region DragStartPoint

        private Point dragStartPoint;
        /// <summary>
        /// Set once in the constructor; every later Resize measures from this anchor.
        /// </summary>
        protected Point DragStartPoint
        {
            get { return this.dragStartPoint; }
            set { this.dragStartPoint = value; }
        }

        #endregion

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="shapeAnnotationCli">CLIのモデル</param>
        public ShapeAnnotationVM(ShapeAnnotationCli shapeAnnotationCli)
        {
            this.DragStartPoint = new Point(shapeAnnotationCli.X, shapeAnnotationCli.Y);
            this.X = this.DragStartPoint.X;
            this.Y = this.DragStartPoint.Y;
            // Resize is virtual, so an override such as the star's also runs here, using the CLI's
            // current Width and Height.
            this.Resize(new Point(shapeAnnotationCli.Width, shapeAnnotationCli.Height));
            this.StrokeColor = shapeAnnotationCli.Color;
            this.StrokeThickness = shapeAnnotationCli.Weight;
            this.FillColor = System.Windows.Media.Colors.Transparent;

            this.ShapeAnnotationCli = shapeAnnotationCli;
            // Subscribed after the initial layout and detached in Dispose.
            this.ShapeAnnotationCli.OnResized += this.OnResized;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="shapeAnnotationCli">CLIのモデル</param>
        /// <param name="hasFill">塗りつぶす(true):塗りつぶさない(false)</param>
        public ShapeAnnotationVM(ShapeAnnotationCli shapeAnnotationCli, bool hasFill) : this(shapeAnnotationCli)
        {
            // With a fill, the stroke thickness becomes 0 and the fill takes the stroke color;
            // otherwise the base constructor's transparent fill stays.
            if (hasFill)
            {
                this.StrokeThickness = 0;
                this.FillColor = shapeAnnotationCli.Color;
            }
        }

        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.ShapeAnnotationCli != null)
                {
                    this.ShapeAnnotationCli.OnResized -= this.OnResized;
                    this.ShapeAnnotationCli = null;
                }
            }
            base.Dispose(diposing);
        }

        private void OnResized(Point delta)
        {
            // Queued on the dispatcher; a resize that arrives after disposal is ignored.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.IsDisposed)
                {
                    return;
                }

                this.Resize(delta);
            }));
        }

        protected virtual void Resize(Point delta)
        {
            // The scale keeps its sign and X or Y shift only for negative extents: with anchor
            // (100, 100) and delta (-40, 30), the position becomes (60, 100), ScaleX -40 and
            // ScaleY 30.
            var x = this.DragStartPoint.X;
            var y = this.DragStartPoint.Y;

            // x, yはマイナス方向には、図形の左上を向きとする。

            if (delta.X < 0)
            {
                x += delta.X;
            }
            if (delta.Y < 0)
            {
                y += delta.Y;
            }

            this.X = x;
            this.Y = y;

            this.ScaleX = delta.X;
            this.ScaleY = delta.Y;
        }
    }
}
