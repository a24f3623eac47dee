/*
 * Prints the pages of a whiteboard document through the WinForms print dialog and a System.Drawing
 * PrintDocument. The constructor captures every page into PrintData; Print can then be called once
 * to show the dialog, queue the chosen pages in printTargets and start an STA thread that runs the
 * print job. Each PrintPage event takes the first queued page and renders it on the WPF dispatcher
 * into a bitmap, at a DPI mapped from the printer's DPI. The bitmap is passed through PNG into a
 * GDI+ image, drawn inside the margins and then removed from the queue. Cancel only sets a flag
 * that is polled before the dialog, after it closes and at each page. The outcome is reported once
 * through OnFinishPrint on the UI thread.
 */
using libvm5wbWrapper;
using V5LiteCommon;
using V5LiteCommon.Extensions;
using V5LiteCommon.Util;
using V5Lite.Whiteboard.Body;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using WinForms = System.Windows.Forms;
using Wpf = System.Windows;
using D2 = System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Media.Imaging;
using Size = System.Windows.Size;

namespace V5Lite.Whiteboard.Print
{
    public class WBPrinter : IDisposable
    {
        /// <summary>
        /// The reason given to Cancel, echoed back with the app-cancel results; None for every
        /// other result.
        /// </summary>
        public enum CancelByAppReason : int
        {
            None = 0,
            CloseAllUiWindow,
            StopShareDocument,
        }

        /// <summary>
        /// The "Start" values mean no page was sent, either before or at the dialog; the "Print"
        /// values mean the job ended during page output.
        /// </summary>
        public enum PrintResultType : int
        {
            None = 0,
            Success,
            CancelStartByUser,
            CancelStartByApp,
            CancelStartByIncompleteBackground,
            ErrorStart,
            CancelPrintByUser,
            CancelPrintByApp,
            ErrorPrint,
        }

        public delegate void OnFinishPrintHandler(PrintResultType resultType, CancelByAppReason cancelByAppReason);
        /// <summary>
        /// Raised on the UI dispatcher at most once per instance, with the first result that is
        /// reported.
        /// </summary>
        public event OnFinishPrintHandler OnFinishPrint;
        /// <summary>
        /// Read and written only inside Dispatcher.Invoke, so the check-and-set runs on one thread
        /// even when the print thread reports.
        /// </summary>
        private bool isOnFinishPrintNotified = false;

        /// <summary>
        /// One breakpoint of a piecewise-linear map from the printer's DPI to the DPI used to
        /// render the page bitmap.
        /// </summary>
        public class DpiLevel
        {
            public double RawDpi { get; private set; }
            public double AdjustedDpi { get; private set; }

            public DpiLevel(double rawDpi, double adjustedDpi)
            {
                RawDpi = rawDpi;
                AdjustedDpi = adjustedDpi;
            }

            /// <summary>
            /// True for any DPI at or below this breakpoint; scanning levels in ascending order
            /// makes the first match the segment that holds the value.
            /// </summary>
            public bool Contains(double rawDpi)
            {
                return (rawDpi <= RawDpi);
            }

            /// <summary>
            /// Interpolates linearly between the previous breakpoint and this one, and returns the
            /// flat AdjustedDpi for the first level. Example: 900 with previous (600,200) and this
            /// level (1200,300) gives (300-200)/(1200-600)*(900-600)+200 = 250.
            /// </summary>
            public double Adjust(double rawDpi, DpiLevel previousLevel)
            {
                if (previousLevel == null)
                {
                    return AdjustedDpi;
                }
                // Equal breakpoints would divide by zero, so the previous level's value is used.
                if(Math.Abs(RawDpi - previousLevel.RawDpi) < 0.0001)
                {
                    return previousLevel.AdjustedDpi;
                }
                return (AdjustedDpi - previousLevel.AdjustedDpi) / (RawDpi - previousLevel.RawDpi) * (rawDpi - previousLevel.RawDpi) + previousLevel.AdjustedDpi;
            }
        }

        /// <summary>
        /// Must stay sorted by RawDpi for AdjustDpi. Results: up to 600 gives 200, 600-1200 gives
        /// 200-300, 1200-2400 gives 300-350, and above 2400 gives 350.
        /// </summary>
        private static readonly DpiLevel[] DPILevels = new DpiLevel[]
        {
            new DpiLevel(600, 200),
            new DpiLevel(1200, 300),
            new DpiLevel(2400, 350),
        };

        /// <summary>
        /// Per-page snapshot: the page size, a new DrawCanvasVM over the page canvas, and the
        /// background canvas. The background annotation is filled in later by
        /// WaitForBackgroundAnnotaiton.
        /// </summary>
        public class PrintPageData : IDisposable
        {
            public Size PageSize { get; private set; }
            public DrawCanvasVM CanvasVM { get; private set; }
            public ViewerCanvasCli BackgroundCanvas { get; private set; }
            public BackgroundAnnotationCli BackgroundAnnotation { get; private set; }
            /// <summary>
            /// Manual-reset, so once signaled it stays set and later waits on this page return at
            /// once.
            /// </summary>
            public ManualResetEvent AnnotaitonAddEvent { get; set; } = new ManualResetEvent(false);
            AnnotationVMFactory annotationVMFactory;
            
            public PrintPageData(PageEditorCli pageEditor)
            {
                annotationVMFactory = new AnnotationVMFactory();
                PageSize = pageEditor.Size;
                // This object owns the DrawCanvasVM and disposes it.
                CanvasVM = new DrawCanvasVM(pageEditor.Canvas, annotationVMFactory, false);
                BackgroundCanvas = pageEditor.BackgroundCanvas;
            }

            ~PrintPageData()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Only CanvasVM is released, and only on an explicit Dispose; the finalizer path does
            /// nothing.
            /// </summary>
            protected virtual void Dispose(bool diposing)
            {
                if (diposing && CanvasVM != null)
                {
                    CanvasVM.Dispose();
                }
            }

            /// <summary>
            /// Subscribes before scanning the existing annotations, so an annotation added in
            /// between still signals the event. Waits at most the timeout. If none arrives,
            /// BackgroundAnnotation stays null and a later call waits again.
            /// </summary>
            public void WaitForBackgroundAnnotaiton(int timeoutInMilliseconds)
            {
                if (this.BackgroundAnnotation != null)
                {
                    return;
                }
                BackgroundCanvas.OnAddAnnotation += BackgroundCanvas_OnAddAnnotation;
                foreach (var annotation in BackgroundCanvas.Annotations)
                {
                    if (annotation is BackgroundAnnotationCli)
                    {
                        AnnotaitonAddEvent.Set();
                    }
                }
                // WaitOne returns true when signaled, so isTimeout is true on success and false
                // when the time ran out.
                bool isTimeout = AnnotaitonAddEvent.WaitOne(timeoutInMilliseconds);
                BackgroundCanvas.OnAddAnnotation -= BackgroundCanvas_OnAddAnnotation;
                BackgroundAnnotationCli background = null;
                if (isTimeout)
                {
                    // Rescans the list instead of keeping the annotation from the handler, and
                    // takes the first background annotation in list order.
                    foreach (var annotation in BackgroundCanvas.Annotations)
                    {
                        if (annotation is BackgroundAnnotationCli)
                        {
                            background = (BackgroundAnnotationCli)annotation;
                            break;
                        }
                    }
                }
                this.BackgroundAnnotation = background;
            }
            
            void BackgroundCanvas_OnAddAnnotation(IAnnotationCli annotation)
            {
                if (annotation is BackgroundAnnotationCli)
                {
                    AnnotaitonAddEvent.Set();
                }
            }

        }

        /// <summary>
        /// One PrintPageData per page editor in list order, plus the current page as a 0-based
        /// index into that array.
        /// </summary>
        public class PrintData : IDisposable
        {
            public string DocumentName { get; private set; }
            public int CurrentPageIndex { get; private set; }
            public PrintPageData[] PrintPageDataList { get; private set; }

            public PrintData(DocumentEditorCli docmentEditor, string documentName)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.PrintData.PrintData()");

                this.DocumentName = documentName;

                var pageEditorList = docmentEditor.PageEditorList;
                this.PrintPageDataList = new PrintPageData[pageEditorList.Count];
                for (int i = 0; i < pageEditorList.Count; i++)
                {
                    this.PrintPageDataList[i] = new PrintPageData(pageEditorList[i]);
                }
                // Clamped to the last index. Example: 3 pages with CurrentPageNumber 5 gives 2;
                // with 0 pages it gives -1, which turns off the current-page option in Print.
                this.CurrentPageIndex = (int)docmentEditor.CurrentPageNumber;
                if (CurrentPageIndex >= pageEditorList.Count)
                {
                    CurrentPageIndex = pageEditorList.Count - 1;
                }

                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.PrintData.PrintData()");
            }

            ~PrintData()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Disposes every page, including any already disposed for a current-page print, and
            /// marks the current index as -1.
            /// </summary>
            protected virtual void Dispose(bool diposing)
            {
                if (diposing)
                {
                    foreach (var printPageData in this.PrintPageDataList)
                    {
                        printPageData.Dispose();
                    }
                    this.CurrentPageIndex = -1;
                }
            }
        }

        /// <summary>
        /// Width of the white border around each rendered page, in the units of the size given to
        /// RenderPage.
        /// </summary>
        private const double BORDER_THICKNESS = 1d;

        private PrintData printData;
        /// <summary>
        /// Queue of pages still to print. It stays null until Print runs, which is what makes a
        /// second Print call throw. Pages are removed from the front, and the count left tells
        /// EndPrint whether the job finished.
        /// </summary>
        private IList<PrintPageData> printTargets;
        /// <summary>
        /// Set by Cancel and polled before the dialog, after it closes, and at the start of each
        /// page.
        /// </summary>
        private bool canceling = false;
        private CancelByAppReason cancelByAppReason = CancelByAppReason.None;
        /// <summary>
        /// Result of the latest PrintPage call; EndPrint maps it to the final PrintResultType.
        /// </summary>
        private PrintPageResutType lastPrintPageResultType = PrintPageResutType.Success;

        public WBPrinter(DocumentEditorCli docmentEditor, string documentName)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.WBPrinter()");

            this.printData = new PrintData(docmentEditor, documentName);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.WBPrinter()");
        }

        ~WBPrinter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.printData.Dispose();
                if (this.printTargets != null)
                {
                    this.printTargets.Clear();
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so a caller on the print thread waits until the
        /// handlers return. Only the first call per instance raises the event.
        /// </summary>
        private void NotifyFinishPrintEvent(PrintResultType resultType, CancelByAppReason cancelByAppReason)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.NotifyFinishPrintEvent(resultType={0}, cancelByAppReason={1})", resultType, cancelByAppReason);

            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!isOnFinishPrintNotified)
                {
                    isOnFinishPrintNotified = true;
                    if (this.OnFinishPrint != null)
                    {
                        OnFinishPrint(resultType, cancelByAppReason);
                    }
                }
            });

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.NotifyFinishPrintEvent()");
        }

        /// <summary>
        /// Does not close an open dialog or stop a page being drawn; it takes effect at the next
        /// check of canceling.
        /// </summary>
        public void Cancel(WBPrinter.CancelByAppReason cancelByAppReason)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.Cancel()");

            this.cancelByAppReason = cancelByAppReason;
            this.canceling = true;

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Cancel()");
        }

        /// <summary>
        /// Returns as soon as the print thread starts. Every outcome, including early exits,
        /// reaches the caller through OnFinishPrint.
        /// </summary>
        public void Print(bool withBackgroundDataDownloadedCheck)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.Print()");

            if (this.printTargets != null)
            {
                throw new InvalidOperationException();
            }

            // Assigned before any early return, so even a cancelled attempt uses up this
            // instance's one Print call.
            printTargets = new List<PrintPageData>();

            try
            {
                if (this.canceling)
                {
                    NotifyFinishPrintEvent(PrintResultType.CancelStartByApp, this.cancelByAppReason);
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Print()");
                    return;
                }                
                // With the check on, printing is refused when any page's background canvas has no
                // annotations yet.
                if(withBackgroundDataDownloadedCheck && !IsAllBackgroundDataDownloaded())
                {
                    NotifyFinishPrintEvent(PrintResultType.CancelStartByIncompleteBackground, CancelByAppReason.None);
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Print()");
                    return;
                }

                // 印刷設定
                var dlg = new WinForms.PrintDialog();
                dlg.Document = new PrintDocument();
                //プリンタのダイアログに表示されるドキュメント名
                dlg.Document.DocumentName = printData.DocumentName;
                //印刷ページ描画イベント
                dlg.Document.PrintPage += Document_PrintPage;
                //印刷開始イベント
                dlg.Document.BeginPrint += Document_BeginPrint;
                //印刷終了イベント
                dlg.Document.EndPrint += Document_EndPrint;
                //各印刷ページの用紙設定を指定する前に発生するイベント
                dlg.Document.QueryPageSettings += Document_QueryPageSettings;
                //Documentプロパティが破棄され、ガーベッジコレクションで回収できる状態にあることを示すイベント
                dlg.Document.Disposed += Document_Disposed;

                //印刷ページ数に1～総ページ数を設定
                dlg.PrinterSettings.MinimumPage = 1;
                // The dialog page numbers are 1-based, so they run from 1 to the page count.
                dlg.PrinterSettings.MaximumPage = printData.PrintPageDataList.Length;
                dlg.PrinterSettings.FromPage = dlg.PrinterSettings.MinimumPage;
                dlg.PrinterSettings.ToPage = dlg.PrinterSettings.MaximumPage;

                //印刷ダイアログをWindows7風（枠大きく、プレビュー付き）
                dlg.UseEXDialog = true;

                //印刷ページの選択としてカレントページを表示する
                dlg.AllowCurrentPage = (printData.CurrentPageIndex >= 0);

                //印刷ページ数指定オプションを表示可能にする
                dlg.AllowSomePages = true;

                //範囲選択オプションを禁止する
                dlg.AllowSelection = false;

                //印刷ページの選択として全ページを指定しておく
                dlg.PrinterSettings.PrintRange = System.Drawing.Printing.PrintRange.AllPages;

                //印刷ダイアログのヘルプボタンを消す
                dlg.ShowHelp = false;

                //ネットワーク接続中のプリンタがプリンタ一覧に表示されないようにする
                dlg.ShowNetwork = false;

                dlg.AllowPrintToFile = true;

                var dlgResult = dlg.ShowDialog();
                // Rechecked after the modal dialog, because Cancel can be called while it is open;
                // that case is reported below as CancelStartByApp.
                if (dlgResult == WinForms.DialogResult.OK && !this.canceling)
                {
                    PrintRange printRange = dlg.PrinterSettings.PrintRange;
                    switch (printRange)
                    {
                        case PrintRange.AllPages:
                            foreach (var pageData in printData.PrintPageDataList)
                            {
                                printTargets.Add(pageData);
                            }
                            break;
                        // Pages other than the current one are disposed at once because they will
                        // not be printed.
                        case PrintRange.CurrentPage:
                            printTargets.Add(printData.PrintPageDataList[printData.CurrentPageIndex]);
                            for (int i = 0; i < printData.CurrentPageIndex; i++)
                            {
                                printData.PrintPageDataList[i].Dispose();
                            }
                            for (int i = (printData.CurrentPageIndex + 1); i < printData.PrintPageDataList.Length; i++)
                            {
                                printData.PrintPageDataList[i].Dispose();
                            }
                            break;
                        case PrintRange.SomePages:
                            // FromPage and ToPage are 1-based and inclusive. Example: 2 to 4
                            // queues indices 1, 2 and 3.
                            for (int pageNumber = (dlg.PrinterSettings.FromPage - 1); pageNumber < dlg.PrinterSettings.ToPage; pageNumber++)
                            {
                                printTargets.Add(printData.PrintPageDataList[pageNumber]);
                            }
                            break;
                        // Selection is hidden by AllowSelection = false. It and any other range
                        // leave the queue empty, which is reported as ErrorStart.
                        case PrintRange.Selection:
                        default:
                            printTargets.Clear();
                            break;
                    }
                    if (printTargets.Count > 0)
                    {
                        //Documentプロパティを別スレッドから呼ぶ場合は、
                        //Thread.ApartmentStateをSTAにしてからDocumentにアクセスすると良い。
                        Thread thread = new Thread(() =>
                        {
                            try
                            {
                                dlg.Document.Print();
                            }
                            catch (Exception ex)
                            {
                                // If EndPrint has already reported a result, the once-only flag in
                                // NotifyFinishPrintEvent drops this one.
                                NotifyFinishPrintEvent(PrintResultType.ErrorPrint, CancelByAppReason.None);
                                Logging.Instance.Log(VM5LoggingBase.Level.Error, ex.ToString());
                                return;
                            }
                            finally
                            {
                                //印刷終了による正常終了・印刷エラーによる異常終了・印刷キャンセルの
                                //いずれの場合もここに来るようにしている。
                                dlg.Document.Dispose();
                                // The finally block also runs after the return in the catch, so
                                // the document and dialog are released on every path.
                                dlg.Document = null;
                                dlg.Dispose();
                            }
                        });
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                    }
                    else
                    {
                        NotifyFinishPrintEvent(PrintResultType.ErrorStart, CancelByAppReason.None);
                        Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Print()");
                    }
                }
                else
                {
                    if (this.canceling)
                    {
                        NotifyFinishPrintEvent(PrintResultType.CancelStartByApp, this.cancelByAppReason);
                    }
                    else
                    {
                        NotifyFinishPrintEvent(PrintResultType.CancelStartByUser, CancelByAppReason.None);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "WBPrinter.Print() failed to start printing whiteboard");
                Logging.Instance.Log(VM5LoggingBase.Level.Error, ex.ToString());
                NotifyFinishPrintEvent(PrintResultType.ErrorStart, CancelByAppReason.None);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Print()");
        }

        //Documentプロパティが破棄され、ガーベッジコレクションで回収できる状態にあることを示すイベント
        private void Document_Disposed(object sender, EventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.Document_Disposed()");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Document_Disposed()");
        }

        //印刷開始イベント
        private void Document_BeginPrint(object sender, PrintEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.Document_BeginPrint()");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Document_BeginPrint()");
        }

        //各印刷ページの用紙設定を指定する前に発生するイベント
        private void Document_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.Document_QueryPageSettings()");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Document_QueryPageSettings()");
        }

        //印刷ページ描画イベント
        private enum PrintPageResutType
        {
            Success,
            Error,
            CancelByApp,
        }
        /// <summary>
        /// Prints one page per call from the front of the queue and asks for more pages while any
        /// remain. Cancel or an error sets e.Cancel to end the job, and EndPrint reads
        /// lastPrintPageResultType.
        /// </summary>
        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Document_PrintPage()");

            if (this.canceling)
            {
                this.lastPrintPageResultType = PrintPageResutType.CancelByApp;
                e.Cancel = true;
                return;
            }

            // An empty queue here means there is nothing to draw, which is treated as an error.
            if(printTargets.Count == 0){
                this.lastPrintPageResultType = PrintPageResutType.Error;
                e.Cancel = true;
                return;
            }

            try
            {
                var pageData = printTargets[0];
                e.Graphics.InterpolationMode = D2.InterpolationMode.Default;
                e.Graphics.SmoothingMode = D2.SmoothingMode.Default;
                DrawPage(pageData, e.Graphics, e.PageBounds, e.MarginBounds, e.PageSettings);
                // The page is removed only after it is drawn, so a page that throws stays queued.
                printTargets.RemoveAt(0);
                e.HasMorePages = printTargets.Count > 0;
                this.lastPrintPageResultType = PrintPageResutType.Success;
            }
            catch(Exception ex)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "WBPrinter.Document_PrintPage() failed to print a page");
                Logging.Instance.Log(VM5LoggingBase.Level.Error, ex.ToString());
                this.lastPrintPageResultType = PrintPageResutType.Error;
                e.Cancel = true;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Document_PrintPage()");
        }

        //印刷終了イベント
        private void Document_EndPrint(object sender, PrintEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Document_EndPrint()");
            
            PrintResultType resultType;
            CancelByAppReason cancelByAppReason = CancelByAppReason.None;
            switch (this.lastPrintPageResultType)
            {
                case PrintPageResutType.Success:
                    // A successful last page with pages still queued means the job ended early,
                    // which is reported as a user cancel.
                    if (printTargets.Count == 0)
                    {
                        resultType = PrintResultType.Success;
                    }
                    else
                    {
                        resultType = PrintResultType.CancelPrintByUser;
                    }
                    break;
                case PrintPageResutType.CancelByApp :
                    resultType = PrintResultType.CancelPrintByApp;
                    cancelByAppReason = this.cancelByAppReason;
                    break;
                case PrintPageResutType.Error :
                default:
                    resultType = PrintResultType.ErrorPrint;
                    break;
            }

            NotifyFinishPrintEvent(resultType, cancelByAppReason);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.Document_EndPrint()");
        }

        /// <summary>
        /// Multiplies by 100/96, and ConvertLengthFromWpf undoes it. Example: 850 becomes 885.42,
        /// and 885.42 becomes 850 again.
        /// </summary>
        private static double ConvertLengthToWpf(int length)
        {
            return length * 100d / 96d;
        }

        private static float ConvertLengthFromWpf(double length)
        {
            return (float)(length * 96 / 100d);
        }

        /// <summary>
        /// Walks the ascending levels and interpolates in the first one that contains the value.
        /// Values above every level get the last AdjustedDpi. Examples: 300 gives 200, 2000 gives
        /// (350-300)/1200*800+300 = 333.3, and 4800 gives 350. The 100 applies only to an empty
        /// table.
        /// </summary>
        private static double AdjustDpi(double rawDpi)
        {
            if (DPILevels.Length == 0)
            {
                return 100;
            }
            DpiLevel prevLevel = null;
            foreach(var level in DPILevels)
            {
                if(level.Contains(rawDpi))
                {
                    return level.Adjust(rawDpi, prevLevel);
                }
                prevLevel = level;
            }
            return DPILevels[DPILevels.Length - 1].AdjustedDpi;
        }

        /// <summary>
        /// X and Y are mapped separately because a printer can report a different DPI on each axis.
        /// </summary>
        private void AdjustDpi(Graphics g, out double dpiX, out double dpiY)
        {
            dpiX = AdjustDpi(g.DpiX);
            dpiY = AdjustDpi(g.DpiY);
        }

        /// <summary>
        /// Renders the page to fit the margin area, converts the WPF bitmap into a GDI+ Image
        /// through an in-memory PNG, and draws it at the margin origin. RenderTargetBitmap.Width
        /// and Height are in device-independent units, so the drawn size does not depend on the
        /// DPI; the DPI only sets the pixel detail.
        /// </summary>
        private void DrawPage(PrintPageData pageData, Graphics g, Rectangle pageBounds, Rectangle marginBounds, PageSettings pageSettings)
        {
            // marginBounds は、印刷の余白を除いた部分のサイズ
            double widthWithoutMargin = ConvertLengthToWpf(marginBounds.Width);
            double heightWithoutMargin = ConvertLengthToWpf(marginBounds.Height);
            double dpiX, dpiY;
            AdjustDpi(g, out dpiX, out dpiY);
            RenderTargetBitmap printable = RenderPage(pageData, BORDER_THICKNESS, new Size(widthWithoutMargin, heightWithoutMargin), dpiX, dpiY);
            double pageWidth = printable.Width;
            double pageHeight = printable.Height;
            MemoryStream ms = new MemoryStream();
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(printable));
            encoder.Save(ms);
            // Rewound so Image.FromStream reads the PNG from its first byte.
            ms.Position = 0;
            encoder.Frames.Clear();
            printable = null;
            // Image.FromStream normally needs its stream kept open while the image is in use; here
            // the stream is disposed after drawing.
            using (Image bitmap = Image.FromStream(ms))
            {
                g.DrawImage(bitmap,
                        marginBounds.X,
                        marginBounds.Y,
                        ConvertLengthFromWpf(pageWidth),
                        ConvertLengthFromWpf(pageHeight));
            }
            ms.Dispose();
        }

        /// <summary>
        /// Runs on the print thread. The background wait therefore blocks only printing, and the
        /// view is then built and rendered synchronously on the dispatcher.
        /// </summary>
        private RenderTargetBitmap RenderPage(PrintPageData pageData, double borderThickness, Size maxPrintSize, double dpiX, double dpiY)
        {
            // After one second without a background annotation, the page is rendered with no
            // background.
            pageData.WaitForBackgroundAnnotaiton(1000);
            return Application.Current.Dispatcher.Invoke(() =>
            {
                PrintableWBPageVM printableVm = new PrintableWBPageVM(pageData, borderThickness, maxPrintSize);
                PrintableWBPage printable = new PrintableWBPage() { DataContext = printableVm };
                // The element is not in any visual tree, so layout must be forced before rendering
                // or it would have no size.
                printable.Measure(new Size(printableVm.Width, printableVm.Height));
                printable.Arrange(new Wpf.Rect(0, 0, printableVm.Width, printableVm.Height));
                printable.UpdateLayout();
                RenderTargetBitmap result = printable.ToBitmap(dpiX, dpiY);
                // The bitmap already holds the pixels, so the view model can be detached and
                // released before the result is returned.
                printable.DataContext = null;

                printableVm.Dispose();
                return result;
            });
        }

        /// <summary>
        /// Counts a page as downloaded when its background canvas holds any annotation of any type,
        /// and stops at the first empty page.
        /// </summary>
        private bool IsAllBackgroundDataDownloaded()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WBPrinter.IsAllBackgroundDataDownloaded()");
            bool result = true;
            foreach (var pageData in this.printData.PrintPageDataList)
            {
                if (pageData.BackgroundCanvas.Annotations.Count == 0)
                {
                    result = false;
                    break;
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WBPrinter.IsAllBackgroundDataDownloaded()");
            return result;
        }
    }
}
