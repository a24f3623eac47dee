/*
 * Holds the sizes and background image for one whiteboard page as it will appear on paper,
 * computed once from a WBPrinter.PrintPageData. The constructor fits the page's aspect ratio into
 * the printable area minus a border on every side. It then loads the page's background annotation
 * either as a rendered PDF image or as a bitmap file. Dispose only drops the references: the
 * CanvasVM belongs to the PrintPageData, which disposes it.
 */
using System;
using V5LiteCommon;
using V5LiteCommon.Extensions;
using V5LiteCommon.Util;
using V5Lite.Whiteboard.Body;
using libvm5wbWrapper;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace V5Lite.Whiteboard.Print
{
    class PrintableWBPageVM : BindableBase, IDisposable
    {
        //用紙サイズ
        public Size OriginalSize { get; private set; }
        public Size ActualSize { get; private set; }
        //用紙サイズに対する実際の印刷サイズの比率
        public double ActualScale { get; private set; }
        //印刷時の白背景の厚み
        public Thickness BorderThickness { get; private set; }

        public ImageSource PdfBackgroundImage { get; private set; }
        public ImageSource BmpBackgroundImage { get; private set; }

        public double Width { get; private set; }
        public double Height { get; private set; }

        public DrawCanvasVM CanvasVM { get; private set; }

        /// <summary>
        /// Fits the largest rectangle with the page's aspect ratio into printSize, limited by
        /// height when the area is relatively wider and by width otherwise. Example: an 800x600
        /// area (ratio 1.33) with pageAspect 1.0 is height-limited and gives 600x600; with
        /// pageAspect 2.0 it is width-limited and gives 800x400.
        /// </summary>
        private Size CalculateInnerAreaSize(Size printSize, double pageAspect)
        {
            if ((printSize.Width / printSize.Height) >= pageAspect)
            {
                return new Size(printSize.Height * pageAspect, printSize.Height);
            }
            return new Size(printSize.Width, printSize.Width / pageAspect);
        }

        public PrintableWBPageVM(WBPrinter.PrintPageData pageData, double borderThickness, Size maxPrintSize)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] PrintableWBPageVM.PrintableWBPageVM()");

            BorderThickness = new Thickness(borderThickness);

            OriginalSize = pageData.PageSize;
            double pageAspect = OriginalSize.Width / OriginalSize.Height;
            // The border is taken off the available size before fitting and added back afterwards,
            // so Width and Height never exceed maxPrintSize. Example: with a border of 1 and a
            // 802x602 maximum, the inner area is fitted into 800x600.
            Size innerAreaMaxSize = CalculateInnerAreaSize(
                new Size(maxPrintSize.Width - BorderThickness.Left - BorderThickness.Right, maxPrintSize.Height - BorderThickness.Top - BorderThickness.Bottom),
                pageAspect);
            Width = innerAreaMaxSize.Width + BorderThickness.Left + BorderThickness.Right;
            Height = innerAreaMaxSize.Height + BorderThickness.Top + BorderThickness.Bottom;
            ActualScale = WBHelper.GetUniformRate(OriginalSize, innerAreaMaxSize);
            ActualSize = WBHelper.GetUniformViewSize(OriginalSize, innerAreaMaxSize);
            CanvasVM = pageData.CanvasVM;
            var ba = pageData.BackgroundAnnotation;
            if (ba != null)
            {
                var filePath = ba.Path;
                switch (ba.BackgroundType)
                {
                    case WBBackgroundType_tag.WBBackgroundType_Unknown:
                        break;
                    // The PDF is rendered straight to the inner-area pixel size, covering the
                    // whole page rectangle in page coordinates.
                    case WBBackgroundType_tag.WBBackgroundType_PDF:
                        try
                        {
                            PdfDocument pdfDocument = new PdfDocument(Logging.Instance);
                            pdfDocument.Load(filePath);
                            PdfBackgroundImage = pdfDocument.GetBitmapSource(innerAreaMaxSize, new Rect(0, 0, OriginalSize.Width, OriginalSize.Height));
                        }
                        catch (Exception ex)
                        {
                            // On any load or render failure, only the exception type and path are
                            // logged and the image stays null, so the page still prints without a
                            // background.
                            Logging.Instance.Log(VM5LoggingBase.Level.Error, " PrintableWBPageVM.PrintableWBPageVM() failed to render image from background annotation's pdf data. exception:{0} file:{1}", ex.GetType(), filePath);
                        }
                        break;
                    case WBBackgroundType_tag.WBBackgroundType_BMP:
                        try
                        {
                            // BMP backgrounds are read from the annotation's file path as raw
                            // bytes; a missing or unreadable file lands in the catch below.
                            byte[] data = File.ReadAllBytes(filePath);
                            BmpBackgroundImage = BitmapHelper.ToImageSource(data);
                        }
                        catch (Exception ex)
                        {
                            Logging.Instance.Log(VM5LoggingBase.Level.Error, " PrintableWBPageVM.PrintableWBPageVM() failed to render image from background annotation's image data. exception:{0} file:{1}", ex.GetType(), filePath);
                        }
                        break;
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] PrintableWBPageVM.PrintableWBPageVM()");
        }

        /// <summary>
        /// The references are nulled without raising change notifications. Callers clear the view's
        /// DataContext first.
        /// </summary>
        public void Dispose()
        {
            PdfBackgroundImage = null;
            BmpBackgroundImage = null;
            CanvasVM = null;
        }

    }
}
