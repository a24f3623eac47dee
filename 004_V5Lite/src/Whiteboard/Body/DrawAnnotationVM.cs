/*
 * Holds the bindable state shared by drawn annotations: position, stroke thickness, stroke color
 * and a disposed flag. Setting StrokeThickness also recomputes AdjustmentMarginForLineWidth, so
 * the two never get out of step. The constructor sets defaults through the property setters, and
 * Dispose follows the disposing pattern in which subclasses override Dispose(bool) and then call
 * this base version.
 */
#region Using Directives

using System.Windows;
using System.Windows.Media;

using Reactive.Bindings;

#endregion

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 四角や丸、矢印趣味レーションを表示するのに必要な情報を持つレコードに対する
    /// プロパティアクセッサを定義する基底クラス
    /// </summary>
    public class DrawAnnotationVM : BindableBase, System.IDisposable
    {
        /// <summary>
        /// Pointerあるいはキャレットの座標を保持するプロパティで変更に合わせてViewを再描画する
        /// </summary>
        private double x;
        public double X
        {
            get
            {
                return this.x;
            }

            set
            {
                this.SetProperty(ref this.x, value);
            }
        }

        /// <summary>
        /// Pointerあるいはキャレットの座標を保持するプロパティで変更に合わせてViewを再描画する
        /// </summary>
        private double y;
        public double Y
        {
            get
            {
                return this.y;
            }

            set
            {
                this.SetProperty(ref this.y, value);
            }
        }

        /// <summary>
        /// ストロークの太さを保持するプロパティで変更に合わせてViewを再描画する
        /// </summary>
        private double strokeThickness;
        public double StrokeThickness
        {
            get
            {
                return this.strokeThickness;
            }

            set
            {
                this.SetProperty(ref this.strokeThickness, value);
                // The margin is derived from the new value on every set. For example, a thickness
                // of 4 gives (-2, -2, 0, 0), which shifts the view up and left by half the line
                // width while the right and bottom stay at 0.
                this.AdjustmentMarginForLineWidth = new Thickness(-value / 2, -value / 2, 0, 0);
            }
        }

        /// <summary>
        /// ラインの太さ分の描画位置の補正をするための値。
        /// 
        /// Viewはこのプロパティのマージンを補正値として利用している。
        /// 
        /// Viewの左上を原点とするため、キャレットの位置はーライン太さの半分の座標となる。
        /// 結果、キャレットの位置を表示させると、表示が切れてしまう。
        ///           キャレット
        ///       ----     |       -
        ///     ・        |        ・
        /// ユーザの意図  ・        |        ・
        ///      表示     ・  ------|------  ・
        ///               ・        |        ・
        ///                ・      -|-       ・
        ///               補正値       ・
        /// したがって、補正値を表すマージンを設定し、ラインの太さの半分分Viewの位置をずらす。
        /// </summary>
        private Thickness adjustmentMarginForLineWidth;
        public Thickness AdjustmentMarginForLineWidth
        {
            get
            {
                return this.adjustmentMarginForLineWidth;
            }

            set
            {
                this.SetProperty(ref this.adjustmentMarginForLineWidth, value);
            }
        }

        /// <summary>
        /// 描画色を保持するプロパティで変更に合わせてViewを再描画する
        /// </summary>
        private Color strokeColor;
        public Color StrokeColor
        {
            get
            {
                return this.strokeColor;
            }

            set
            {
                this.SetProperty(ref this.strokeColor, value);
            }
        }

        /// <summary>
        /// 廃棄済みかどうか
        /// </summary>
        protected bool IsDisposed { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DrawAnnotationVM()
        {
            this.X = 0;
            this.Y = 0;
            // This goes through the setter, so the correction margin is initialized too: with the
            // default thickness of 2 it becomes (-1, -1, 0, 0).
            this.StrokeThickness = Constant.DefaultThickness;
            this.StrokeColor = Colors.Black;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DrawAnnotationVM()
        {
            // The finalizer passes false, so the managed-only branch is skipped and IsDisposed is
            // not set from the finalizer.
            this.Dispose(false);
        }

        /// <summary>
        /// 描画先のcanvasから注釈が削除された場合に呼び出される
        /// （継承先に注釈削除時に行いたい処理を記載する）
        /// </summary>
        public void Dispose()
        {
            // Passes true, so every override of Dispose(bool) sees disposing set and releases its
            // handlers and subscriptions.
            this.Dispose(true);
        }

        /// <summary>
        /// Overrides release their own resources first and then call this method, which sets
        /// IsDisposed. Dispatcher callbacks queued earlier in subclasses check that flag and skip
        /// their work once it is set.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.IsDisposed = true;
            }
        }
    }
}
