using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace V5LiteCommon.Extensions
{
    public static class ListBoxExtension
    {
        // LV-5000
        // For regression on the high DPI ratio change.
        // If scroll bar is disabled, always return true.
        // It is, if can't scroll, end of scroll is true.
        public static bool CheckIfScrollBarIsBottom(this ListBox listbox)
        {
            var scrollProvider = UIElementAutomationPeer.CreatePeerForElement(listbox).GetPattern(PatternInterface.Scroll) as IScrollProvider;
            if (scrollProvider == null ||
                scrollProvider.VerticallyScrollable == false)
            {
                return true;
            }

            bool isAtTheEnd = false;

            if(scrollProvider.VerticalScrollPercent >= 100d)
            {
                isAtTheEnd = true;
            }

            return isAtTheEnd;
        }
    }
}
