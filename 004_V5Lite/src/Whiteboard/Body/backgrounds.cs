/*
 * Keeps the background of one whiteboard page in step with a native canvas. Each public
 * constructor pairs a BmpBackgroundAnnotationVM with one PDF background variant, subscribes to the
 * canvas's OnAddAnnotation, and then applies the canvas's existing first annotation if it is a
 * background. Every added annotation is queued onto the WPF dispatcher and passed to Refresh.
 * Refresh ignores non-background or path-less annotations, sends the path to the PDF or bitmap
 * view model according to the background type, and updates IsPdf to match.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
  public class Backgrounds : IDisposable
  {
    public ABackgroundAnnotationVM BmpBackgroundAnnotationVM { get; private set; }

    public ABackgroundAnnotationVM PdfBackgroundAnnotationVM { get; private set; }

    public ReactiveProperty<bool> IsPdf { get; private set; }

    /// <summary>
    /// Set by Dispose(true) and checked by Refresh and by the queued dispatcher work, so
    /// notifications that arrive after disposal are dropped.
    /// </summary>
    private bool disposed;

    private CompositeDisposable Disposable { get; } = new CompositeDisposable();
    private ViewerCanvasCli canvasCli;
    private UseType useType;
    private string pageId;

    /// <summary>
    /// Shared by the public constructors; it stores the canvas so that Dispose can later
    /// unsubscribe from it.
    /// </summary>
    private Backgrounds(UseType useType, string pageId, ViewerCanvasCli canvasCli)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, " Backgrounds.Backgrounds() type:{0}, pageId:{1}", useType, pageId);

      this.useType = useType;
      this.pageId = pageId;
      this.canvasCli = canvasCli;
    }

    public Backgrounds(UseType useType, string pageId, ViewerCanvasCli canvasCli, Size size, WBViewHelper wbViewHelper, WBPageVM wbPageVM, ReadOnlyReactiveProperty<bool> convertWBPDFToMonitorScaledBMPForMyself)
      : this(useType, pageId, canvasCli)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] Backgrounds.Backgrounds()1");

      // The view models are created inside a delegate so that BackgroundsCore can run it after
      // IsPdf exists and the canvas subscription is in place; the PDF view model receives this
      // Backgrounds at that point.
      Action initializer = () => {
        this.BmpBackgroundAnnotationVM = new BmpBackgroundAnnotationVM(useType, pageId, size);
        this.PdfBackgroundAnnotationVM = new PdfBackgroundAnnotationVM(useType, pageId, size, wbViewHelper, wbPageVM, this, convertWBPDFToMonitorScaledBMPForMyself);
      };
      this.BackgroundsCore(canvasCli, initializer);
      
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] Backgrounds.Backgrounds()1");
    }

    public Backgrounds(UseType useType, string pageId, ViewerCanvasCli canvasCli, Size size, Size uniformPageViewSize)
      : this(useType, pageId, canvasCli)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] Backgrounds.Backgrounds()2");

      Action initializer = () => {
        this.BmpBackgroundAnnotationVM = new BmpBackgroundAnnotationVM(useType, pageId, size);
        this.PdfBackgroundAnnotationVM = new SimplePdfBackgroundAnnotationVM(useType, pageId, size, uniformPageViewSize);
      };
      this.BackgroundsCore(canvasCli, initializer);
      
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] Backgrounds.Backgrounds()2");
    }

    /// <summary>
    /// Legacy variant: the use type is fixed to UseType.Legacy for both the base fields and the
    /// bitmap view model.
    /// </summary>
    public Backgrounds(string pageId, ViewerCanvasCli canvasCli, Size size, ReadOnlyReactiveProperty<Size> uniformPageViewSize, ReadOnlyReactiveProperty<bool> needsToPrepare)
      : this(UseType.Legacy, pageId, canvasCli)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] Backgrounds.Backgrounds()2");

      Action initializer = () => {
        this.BmpBackgroundAnnotationVM = new BmpBackgroundAnnotationVM(UseType.Legacy, pageId, size);
        this.PdfBackgroundAnnotationVM = new LegacyPdfBackgroundAnnotationVM(pageId, size, uniformPageViewSize, needsToPrepare, this);
      };
      this.BackgroundsCore(canvasCli, initializer);

      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] Backgrounds.Backgrounds()2");
    }

    private void BackgroundsCore(ViewerCanvasCli canvasCli, Action initializer)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] Backgrounds.BackgroundsCore()");

      // Subscribing before the initial read below means later additions are handled by
      // OnAddAnnotation, while the current first annotation is applied directly.
      canvasCli.OnAddAnnotation += this.OnAddAnnotation;

      this.IsPdf = new ReactiveProperty<bool>(false)
        .AddTo(this.Disposable);

      if (initializer != null)
      {
        initializer();
      }

      // Only index 0 is inspected; if it is not a background annotation, BackgroundsCore returns
      // without applying anything.
      if (canvasCli.Annotations.Count > 0)
      {
        var backgroundCli = canvasCli.Annotations[0] as BackgroundAnnotationCli;
        if (backgroundCli == null)
        {
          return;
        }
        Refresh(backgroundCli);
      }
      
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] Backgrounds.BackgroundsCore()");
    }

    ~Backgrounds()
    {
      this.Dispose(false);
    }

    public void Dispose()
    {
      this.Dispose(true);
    }

    /// <summary>
    /// Unsubscribes from the canvas and drops the reference, disposes IsPdf through the composite,
    /// and disposes both background view models; the false path from the finalizer does nothing.
    /// </summary>
    protected virtual void Dispose(bool diposing)
    {
      if (diposing)
      {
        this.disposed = true;
        this.Disposable.Dispose();
        if (this.canvasCli != null)
        {
          this.canvasCli.OnAddAnnotation -= OnAddAnnotation;
          this.canvasCli = null;
        }

        if (this.BmpBackgroundAnnotationVM != null)
        {
          this.BmpBackgroundAnnotationVM.Dispose();
        }

        if (this.PdfBackgroundAnnotationVM != null)
        {
          this.PdfBackgroundAnnotationVM.Dispose();
        }
      }
    }

    /// <summary>
    /// BeginInvoke queues the work onto the WPF dispatcher without waiting. The disposed check runs
    /// inside the queued action because Dispose can happen between the event and the moment the
    /// action executes.
    /// </summary>
    private void OnAddAnnotation(IAnnotationCli annotationCli)
    {
      Application.Current.Dispatcher.BeginInvoke(new Action(() => {
        Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] Backgrounds.OnAddAnnotation()");
        if (annotationCli == null)
        {
          return;
        }

        Logging.Instance.Log(VM5LoggingBase.Level.Information, " OnAddAnnotation() type:{0} id:{1}", annotationCli.GetType(), annotationCli.ID);

        if (this.disposed)
        {
          return;
        }
        
        Refresh(annotationCli);
        Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] Backgrounds.OnAddAnnotation()");
      }));
    }

    private void Refresh(IAnnotationCli annotationCli_)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] Backgrounds.Refresh()");

      if (this.disposed)
      {
        return;
      }

      var annotationCli = annotationCli_ as BackgroundAnnotationCli;
      if (annotationCli == null)
      {
        Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] Backgrounds.Refresh1()");
        return;
      }

      if (string.IsNullOrEmpty(annotationCli.Path))
      {
        Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] Backgrounds.Refresh2() path is null or empty");
        return;
      }

      Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Backgrounds#Refresh Path: {0}", annotationCli.Path);

      // For a PDF background, the bitmap view model is given a null path. For any other type only
      // the bitmap view model changes and the PDF view model keeps its last path. IsPdf records
      // which of the two received the current path.
      if (WBBackgroundType_tag.WB_BACKGROUND_TYPE_PDF == annotationCli.BackgroundType)
      {
        this.IsPdf.Value = true;
        this.PdfBackgroundAnnotationVM.ChangePath(annotationCli.Path);
        this.BmpBackgroundAnnotationVM.ChangePath(null);
      }
      else
      {
        this.IsPdf.Value = false;
        this.BmpBackgroundAnnotationVM.ChangePath(annotationCli.Path);
      }

      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] Backgrounds.Refresh()");
    }
  }
}
