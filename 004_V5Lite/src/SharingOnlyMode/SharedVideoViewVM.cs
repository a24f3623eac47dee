/*
 * Shows frames from one video renderer at a time and switches between a loading indicator and the
 * video image. UpdateRenderer swaps in a new renderer, detaching and releasing the old one, and
 * resets to the loading state. The renderer's render event then flips to the image on the first
 * frame and queues each frame fetch onto the UI dispatcher, where the inherited Render method
 * draws it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using vrms5cli;

namespace V5Lite.SharingOnlyMode
{
    public class SharedVideoViewVM : VideoViewVM
    {
        IVideoRenderer renderer;

        #region 画面描画

        public SharedVideoViewVM()
        {
        }

        Visibility loadingProgressVisibility = Visibility.Visible;
        public Visibility LoadingProgressVisibility
        {
            get
            {
                return this.loadingProgressVisibility;
            }
            set
            {
                this.SetProperty(ref this.loadingProgressVisibility, value);
            }
        }

        Visibility videoImageVisibility;
        public Visibility VideoImageVisibility
        {
            get
            {
                return this.videoImageVisibility;
            }
            set
            {
                this.SetProperty(ref this.videoImageVisibility, value);
            }
        }

        /// <summary>
        /// The new renderer must be non-null, because SetRendererEventHandlers subscribes to it
        /// directly.
        /// </summary>
        public void UpdateRenderer(IVideoRenderer renderer)
        {
            if (this.renderer != null)
            {
                this.RemoveRendererEventHandlers();
                this.renderer.Release();
            }
            this.renderer = renderer;
            
            // Loading state lasts until the first render event. The image is Hidden rather than
            // Collapsed, so it keeps its layout space.
            this.LoadingProgressVisibility = Visibility.Visible;
            this.VideoImageVisibility = Visibility.Hidden;

            this.SetRendererEventHandlers();
        }

        void Renderer_RenderEvent()
        {
            // Only the first frame after a renderer change passes this check, so the visibility
            // flip happens once per renderer rather than once per frame.
            if (this.LoadingProgressVisibility != Visibility.Collapsed)
            {
                this.LoadingProgressVisibility = Visibility.Collapsed;
                this.VideoImageVisibility = Visibility.Visible;
            }
            // The frame is read later on the UI thread at Background priority. A null frame is
            // skipped, and Render gets the frame's own size; for example, a 1280 by 720 source
            // gives Size(1280, 720).
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new System.Action(() =>
            {
                ImageSource source = renderer.getVideoFrame();
                if (source == null)
                {
                    return;
                }
                this.Render(source, new Size(source.Width, source.Height));
            }));

        }

        /// <summary>
        /// Only detaches the handlers; the field keeps the renderer, so the next UpdateRenderer
        /// still calls Release on it.
        /// </summary>
        void Renderer_DisposeEvent()
        {
            this.RemoveRendererEventHandlers();
        }

        void SetRendererEventHandlers()
        {
            this.renderer.RenderEvent += Renderer_RenderEvent;
            this.renderer.DisposeEvent += Renderer_DisposeEvent;
        }

        void RemoveRendererEventHandlers()
        {
            this.renderer.RenderEvent -= Renderer_RenderEvent;
            this.renderer.DisposeEvent -= Renderer_DisposeEvent;
        }
        #endregion
    }
}
