/*
 * Static helpers that turn image data into WPF and GDI+ bitmaps: decoding a byte array into a
 * BitmapImage, scaling an image file onto a new bitmap of a given size, and creating a plain white
 * bitmap.
 */
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using V5LiteCommon;
using Drawing = System.Drawing;
using Windows = System.Windows;

namespace V5Lite.Whiteboard.Body
{
  public static class BitmapHelper
  {
    public static BitmapImage ToImageSource(byte[] binary)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] BitmapHelper.ToImageSource()");
      // The stream is not disposed here; it becomes the image's StreamSource, and an undecodable
      // array makes EndInit throw.
      MemoryStream stream = new MemoryStream(binary);
      
      var bitmapImage = new BitmapImage();
      bitmapImage.BeginInit();
      bitmapImage.StreamSource = stream;
      bitmapImage.EndInit();

      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] BitmapHelper.ToImageSource()");
      return bitmapImage;
    }

    public static Bitmap CreateDrawingBitmap(string fileName, Windows.Size size)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] BitmapHelper.CreateDrawingBitmap()");

      // Width and height are truncated to int, e.g. 1280.7 by 720.4 gives a 1280 by 720 bitmap,
      // and the source image is stretched to fill it without keeping its aspect ratio.
      var bitmap = new Bitmap((int)size.Width, (int)size.Height);
      using (Graphics g = Graphics.FromImage(bitmap))
      using (Drawing.Image bgImage = Drawing.Image.FromFile(fileName))
      {
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        g.DrawImage(bgImage, 0, 0, (int)size.Width, (int)size.Height);
      }

      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] BitmapHelper.CreateDrawingBitmap()");
      return bitmap;
    }
    
    public static Bitmap CreateWhiteDrawingBitmap(int width, int height)
    {
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[In] BitmapHelper.CreateWhiteDrawingBitmap()");

      var bitmap = new Bitmap(width, height);
      using (Graphics g = Graphics.FromImage(bitmap))
      {
        // A new Bitmap starts transparent; filling the visible clip bounds, which cover the whole
        // bitmap for a fresh Graphics, makes every pixel opaque white.
        g.FillRectangle(Brushes.White, g.VisibleClipBounds);
      }
      
      Logging.Instance.Log(VM5LoggingBase.Level.Information, "[Out] BitmapHelper.CreateWhiteDrawingBitmap()");

      return bitmap;
    }
  }
}
