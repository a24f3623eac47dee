/*
 * Window that shows the name passed to its constructor in its displayName element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace V5Lite
{
    public partial class PointerWindow : Window
    {
        public PointerWindow(string name)
        {
            InitializeComponent();
            displayName.Text = name;
        }

    }
}
