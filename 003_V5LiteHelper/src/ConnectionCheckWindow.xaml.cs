/*
 * Code-behind for a WPF window that only loads its XAML content, logging entry and exit around
 * that step.
 */
using System.Windows;
using V5LiteCommon;
using V5LiteHelper;

namespace V5LiteHelper
{
    public partial class ConnectionCheckWindow : Window
    {
        public ConnectionCheckWindow()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[In] ConnectionCheckWindow");
            this.InitializeComponent();
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[Out] ConnectionCheckWindow");
        }

        /// <summary>
        /// The finalizer only logs, which records when the window is collected.
        /// </summary>
        ~ConnectionCheckWindow()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[In] ~ConnectionCheckWindow");
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[Out] ~ConnectionCheckWindow");
        }
    }
}
