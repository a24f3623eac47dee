/*
 * Holds the current drawing tool's color, stroke thickness and font size as three reactive
 * properties. Each one emits only when its value actually changes and replays its latest value to
 * every new subscriber. All three are added to one composite disposable, so a single Dispose call
 * tears them down together.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;
using System.Windows.Media;

namespace V5Lite.Whiteboard.Body
{
    public class DrawingToolInfoRX: IDisposable
    {
        public ReactiveProperty<Color> Color { get; private set; }
        public ReactiveProperty<double> Thickness { get; private set; }
        public ReactiveProperty<double> FontSize { get; private set; }

        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        public DrawingToolInfoRX(Color color, double thickness, double fontSize)
        {
            Color = new ReactiveProperty<Color>(color, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            Thickness = new ReactiveProperty<double>(thickness, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            FontSize = new ReactiveProperty<double>(fontSize, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
        }

        ~DrawingToolInfoRX()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The finalizer passes false, so the properties are released only through an explicit
        /// Dispose call.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }
    }
}
