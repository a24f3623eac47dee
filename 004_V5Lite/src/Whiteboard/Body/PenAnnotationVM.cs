/*
 * View model for a freehand stroke, mirrored from a FreehandAnnotationCli into a PolyLineSegment.
 * The constructor copies style, position and any existing points. Later points arrive through
 * OnAddPoint, are queued on the dispatcher, appended, and pull X and Y toward the top-left of the
 * points seen. With no points yet, the start point becomes both the position and the first vertex.
 * Dispose detaches the handler and clears the points.
 */
using libvm5wbWrapper;
using System;
using System.Windows;
using System.Windows.Media;
using static V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// ペンによる描画状態のVM
    /// </summary>
    public class PenAnnotationVM : DrawAnnotationVM
    {
        /// <summary>
        /// Startアイコンを表示する座標
        /// </summary>
        private Point startPoint;
        public Point StartPoint
        {
            get { return this.startPoint; }
            private set { this.SetProperty(ref this.startPoint, value); }
        }

        private PolyLineSegment polyLineSegment;
        public PolyLineSegment InternalPolyLineSegment
        {
            get { return this.polyLineSegment; }
            set { this.SetProperty(ref this.polyLineSegment, value); }
        }

        private FreehandAnnotationCli freehandAnnotationCli;

        public PenAnnotationVM(FreehandAnnotationCli freehandAnnotationCli)
        {
            Logging.Instance.Log(Level.TRACE, "[In] PenAnnotationVM.PenAnnotationVM()");
            this.freehandAnnotationCli = freehandAnnotationCli;

            //  PolyLineSegmentを作成
            this.InternalPolyLineSegment = new PolyLineSegment();

            // PolyLineSegmentに折れ線コレクションを作成
            this.InternalPolyLineSegment.Points = new PointCollection();
            // Detached in Dispose, which also clears the CLI reference.
            this.freehandAnnotationCli.OnAddPoint += this.OnAddPoint;
            this.StrokeThickness = this.freehandAnnotationCli.Weight;
            this.StrokeColor = this.freehandAnnotationCli.Color;
            this.X = this.freehandAnnotationCli.X;
            this.Y = this.freehandAnnotationCli.Y;
            this.StartPoint = this.freehandAnnotationCli.InitialPoint;
            // When the CLI already has points, X and Y stay as the CLI reported them and the
            // points are copied in order.
            if (this.freehandAnnotationCli.Points.Count > 0)
            {
                for (int i = 0; i < this.freehandAnnotationCli.Points.Count; i++)
                {
                    this.InternalPolyLineSegment.Points.Add(this.freehandAnnotationCli.Points[i]);
                }
            }
            else
            {
                // 他のオブジェクトのように初期値(0,0)で描画されないようにする。
                this.X = this.StartPoint.X;
                // Without points the CLI's X and Y are replaced by the start point, which is also
                // added as the first vertex.
                this.Y = this.StartPoint.Y;
                this.InternalPolyLineSegment.Points.Add(new Point(this.X, this.Y));
            }
            Logging.Instance.Log(Level.TRACE, "[Out] PenAnnotationVM.PenAnnotationVM()");
        }

        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.freehandAnnotationCli != null)
                {
                    this.freehandAnnotationCli.OnAddPoint -= this.OnAddPoint;
                    this.freehandAnnotationCli = null;
                }
                // Clearing the collection empties the drawn polyline.
                this.InternalPolyLineSegment.Points.Clear();
            }
            base.Dispose(diposing);
        }

        #region UIスレッドか

        private void OnAddPoint(Point point)
        {
            // Queued on the dispatcher asynchronously; a point that arrives after disposal is
            // dropped by the IsDisposed check.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.IsDisposed)
                {
                    return;
                }
                this.AddPoint(point);
            }));
        }

        #endregion

        #region プライベート メソッド

        private void AddPoint(Point point)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // PolyLineSegmentに折れ線コレクションを追記。
            // Positionを設定しないと、原点配置になってしまい、線の左上座標が追従していかない。

            var leftTop = this.GetLeftTop(point);
            // AddPoint never increases X or Y: at (10, 20), a point (5, 30) moves the position to
            // (5, 20). The point itself is stored unchanged.
            this.X = leftTop.X;
            this.Y = leftTop.Y;

            this.InternalPolyLineSegment.Points.Add(point);
        }

        /// <summary>
        /// 座標リストから左上の座標を取得する。
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private Point GetLeftTop(Point point)
        {
            // Takes the smaller coordinate on each axis from the current position and the new
            // point separately.
            var x = Math.Min(this.X, point.X);
            var y = Math.Min(this.Y, point.Y);

            return new Point(x, y);
        }

        #endregion プライベート メソッド
    }
}
