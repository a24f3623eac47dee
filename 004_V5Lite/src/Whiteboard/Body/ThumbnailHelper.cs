/*
 * Produces BMP-encoded thumbnail bytes from one of three sources: a blank white bitmap, an image
 * file, or a PdfDocument. Each method first computes a target size from the original and view
 * sizes with WBHelper.GetUniformViewSize, then renders a System.Drawing bitmap at that size,
 * encodes it as BMP and disposes the bitmap, so callers receive only a byte array and hold nothing
 * disposable.
 */
using LogLevel = V5LiteCommon.VM5LoggingBase.Level;
using V5LiteCommon.Extensions;
using V5LiteCommon.Util;
using System.Windows;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// サムネイルのヘルパークラス
    /// </summary>
    public static class ThumbnailHelper
    {
        /// <summary>
        /// サムネイルを生成する（白色）
        /// </summary>
        /// <param name="originalSize"></param>
        /// <param name="viewSize"></param>
        /// <returns></returns>
        public static byte[] GenerateWhiteThumbnail(Size originalSize, Size viewSize)
        {
            Logging.Instance.Log(LogLevel.TraceSystem, "[In] ThumbnailHelper.GenerateWhiteThumbnail()");

            Size size = WBHelper.GetUniformViewSize(originalSize, viewSize);

            // The int casts drop the fractional part of the fitted size, so 159.7 by 120.0 becomes
            // a 159 by 120 bitmap.
            var drawingBitmap = BitmapHelper.CreateWhiteDrawingBitmap((int)size.Width, (int)size.Height);
            var bytes = drawingBitmap.ToArray(System.Drawing.Imaging.ImageFormat.Bmp);
            // The bitmap is released only after its bytes have been copied out by ToArray.
            drawingBitmap.Dispose();

            Logging.Instance.Log(LogLevel.TraceSystem, "[Out] ThumbnailHelper.GenerateWhiteThumbnail()");

            return bytes;
        }

        /// <summary>
        /// サムネイルを生成する（ファイルから）
        /// </summary>
        /// <param name="originalFileName"></param>
        /// <param name="originalSize"></param>
        /// <param name="viewSize"></param>
        /// <returns></returns>
        public static byte[] GenerateThumbnailFromFile(string originalFileName, Size originalSize, Size viewSize)
        {
            Logging.Instance.Log(LogLevel.TraceSystem, "[In] ThumbnailHelper.GenerateThumbnailFromFile()");

            Size size = WBHelper.GetUniformViewSize(originalSize, viewSize);

            // Unlike the white variant, the Size is passed through unconverted, so any rounding to
            // whole pixels is left to BitmapHelper.
            var drawingBitmap = BitmapHelper.CreateDrawingBitmap(originalFileName, size);
            var bytes = drawingBitmap.ToArray(System.Drawing.Imaging.ImageFormat.Bmp);
            drawingBitmap.Dispose();

            Logging.Instance.Log(LogLevel.TraceSystem, "[Out] ThumbnailHelper.GenerateThumbnailFromFile()");

            return bytes;
        }

        /// <summary>
        /// サムネイルを生成する（PdfDocumentから）
        /// </summary>
        /// <param name="pdfDocument"></param>
        /// <param name="originalSize"></param>
        /// <param name="viewSize"></param>
        /// <returns></returns>
        public static byte[] GenerateThumbnailFromPdfDocument(PdfDocument pdfDocument, Size originalSize, Size viewSize)
        {
            Logging.Instance.Log(LogLevel.TraceSystem, "[In] ThumbnailHelper.GenerateThumbnailFromPdfDocument()");

            Size size = WBHelper.GetUniformViewSize(originalSize, viewSize);

            // What gets rendered is up to the PdfDocument; this method supplies only the target
            // size and does not dispose the document, which stays with the caller.
            var drawingBitmap = pdfDocument.GetDrawingBitmap(size);
            var bytes = drawingBitmap.ToArray(System.Drawing.Imaging.ImageFormat.Bmp);
            drawingBitmap.Dispose();

            Logging.Instance.Log(LogLevel.TraceSystem, "[Out] ThumbnailHelper.GenerateThumbnailFromPdfDocument()");

            return bytes;
        }
    }
}
