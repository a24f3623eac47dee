/*
 * Hosts a chat list box, exposes a command that brings the list's last entry into view, and
 * handles clicks on hyperlinks in its content. The command's can-execute check reads the list
 * box's UI Automation scroll pattern, so it relies on chatListBox, which InitializeComponent
 * creates before the constructor builds the command. Hyperlink clicks arrive as routed events, and
 * only absolute http or https targets are launched through the shell; anything else is ignored.
 */
using libv5liteWrapper;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace V5Lite
{
    public partial class ChatGrid : Grid
    {
        public ICommand ScrollUpCompletelyCommand { get; set; }

        public ChatGrid()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] ChatGrid()");

            InitializeComponent();

            ScrollUpCompletelyCommand = new DelegateCommand(ScrollUpCompletely, CanScrollUpCompletely);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ChatGrid()");
        }

        private bool CanScrollUpCompletely(object parameter)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] CanScrollUpCompletely()");

            // The automation peer reports scroll state without searching the list box's visual
            // tree for its ScrollViewer; if no scroll pattern is available, the command is
            // disabled.
            AutomationPeer peer = UIElementAutomationPeer.CreatePeerForElement(chatListBox);
            IScrollProvider scrollProvider = peer.GetPattern(PatternInterface.Scroll) as IScrollProvider;
            if (scrollProvider == null)
            {
                return false;
            }

            // When vertical scrolling is not possible at all, the command is reported as
            // executable.
            if (!scrollProvider.VerticallyScrollable)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] CanScrollUpCompletely()");
                return true;
            }

            bool ret = false;
            // VerticalScrollPercent runs from 0 to 100, so only a position at the very end enables
            // the command; for example, 99.5 leaves it disabled.
            if (scrollProvider.VerticalScrollPercent >= 100)
            {
                ret = true;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] CanScrollUpCompletely()");

            return ret;
        }

        private void ScrollUpCompletely(object parameter)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] ScrollUpCompletely()");

            // Guards against an empty list, where Items[Count - 1] would become Items[-1] and
            // throw.
            if (chatListBox.Items.Count >= 1)
            {
                chatListBox.ScrollIntoView(chatListBox.Items[chatListBox.Items.Count - 1]);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ScrollUpCompletely()");
        }

        private void rich_Click(object sender, RoutedEventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] rich_Click()");
            // A click whose original source is not a Hyperlink gives null here and does nothing.
            var link = e.OriginalSource as Hyperlink;

            if (link != null)
            {
                Uri uri = link.NavigateUri;
                if (uri != null && uri.IsAbsoluteUri &&
                    (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(uri.AbsoluteUri);
                }
            }
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] rich_Click()");
        }
    }
}
