/*
 * Base view model for one whiteboard page background. It holds the page's use type, id, size and
 * current file path, and exposes the loaded image as a bindable BackgroundImage. ChangePath stores
 * the new path and then calls the subclass's ChangePathCore, which reads Path and sets
 * BackgroundImage. After Dispose(true), ChangePath is ignored and the image is cleared.
 */
using System;
using System.Windows;
using System.Windows.Media;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
  public abstract class ABackgroundAnnotationVM : BindableBase, IDisposable
  {
    private ImageSource backgroundImage;
    public ImageSource BackgroundImage
    {
      get => this.backgroundImage;
      set => base.SetProperty(ref this.backgroundImage, value);
    }

    protected bool IsDisposed { get; set; }

    protected UseType UseType { get; set; }

    protected string PageId { get; set; }

    protected string Path { get; set; }

    protected Size Size { get; set; }

    public ABackgroundAnnotationVM(UseType useType, string pageId, Size size)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] ABackgroundAnnotationVM.ABackgroundAnnotationVM()");
      Logging.Instance.Log(VM5LoggingBase.Level.Information, " ABackgroundAnnotationVM.ABackgroundAnnotationVM() type:{0}, pageId:{1}", useType, pageId);
      
      this.UseType = useType;
      this.PageId = pageId;
      this.Size = size;
      this.Path = null;
      this.BackgroundImage = null;
      
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] ABackgroundAnnotationVM.ABackgroundAnnotationVM()");
    }

    /// <summary>
    /// Path must be assigned before ChangePathCore runs, because subclasses read it from the
    /// property rather than receiving it as an argument.
    /// </summary>
    public void ChangePath(string path)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] ABackgroundAnnotationVM.ChangePath()");
      
      if (this.IsDisposed)
      {
        return;
      }

      this.Path = path;

      this.ChangePathCore();
      
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] ABackgroundAnnotationVM.ChangePath()");
    }

    protected abstract void ChangePathCore();

    ~ABackgroundAnnotationVM()
    {
      this.Dispose(false);
    }

    public void Dispose()
    {
      this.Dispose(true);
    }

    /// <summary>
    /// Only the explicit Dispose call does any work; the finalizer passes false and leaves every
    /// field as it is.
    /// </summary>
    protected virtual void Dispose(bool diposing)
    {
      if (diposing)
      {
        this.IsDisposed = true;
        this.BackgroundImage = null;
      }
    }
  }
}
