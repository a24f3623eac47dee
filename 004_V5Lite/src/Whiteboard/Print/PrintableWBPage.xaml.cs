/*
 * Border that shows a printable whiteboard page laid out in its XAML; the constructor only loads
 * that layout and logs entry and exit.
 */
using System.Windows.Controls;
using VM5Logging = V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard.Print
{
    public partial class PrintableWBPage : Border
    {
        public PrintableWBPage()
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] PrintableWBPage.PrintableWBPage()");

            this.InitializeComponent();
            
            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] PrintableWBPage.PrintableWBPage()");
        }
    }
}
