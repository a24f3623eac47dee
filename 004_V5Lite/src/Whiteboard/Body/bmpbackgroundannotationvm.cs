/*
 * Bitmap background: when a path is set, it reads the whole file into memory and decodes it into
 * BackgroundImage, or sets the image to null if decoding fails.
 */
using System.IO;
using System.Windows;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
  public class BmpBackgroundAnnotationVM : ABackgroundAnnotationVM
  {
    public BmpBackgroundAnnotationVM(UseType useType, string pageId, Size size)
      : base(useType, pageId, size)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] BmpBackgroundAnnotationVM.BmpBackgroundAnnotationVM()");
      
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] BmpBackgroundAnnotationVM.BmpBackgroundAnnotationVM()");
    }

    protected override void ChangePathCore()
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] BmpBackgroundAnnotationVM.ChangePathCore()");
      
      if (this.IsDisposed)
      {
        return;
      }

      // A null or empty path returns before touching BackgroundImage, so the previously loaded
      // image stays as it is.
      if (string.IsNullOrEmpty(this.Path))
      {
        Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] BmpBackgroundAnnotationVM.ChangePathCore1()");
        return;
      }

      // Only decoding is inside the try; an error reading the file itself propagates out through
      // ChangePath to its caller.
      byte[] binary = File.ReadAllBytes(this.Path);
      var backgroundImage = default(System.Windows.Media.Imaging.BitmapImage);
      try
      {
        backgroundImage = BitmapHelper.ToImageSource(binary);
      }
      catch (System.Exception e)
      {
        backgroundImage = null;
        Logging.Instance.Log(VM5LoggingBase.Level.Error, " BmpBackgroundAnnotationVM.ChangePathCore() exception:{0} file:{1}", e.GetType(), this.Path);
      }
      this.BackgroundImage = backgroundImage;
      
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] BmpBackgroundAnnotationVM.ChangePathCore()");
    }
  }
}
