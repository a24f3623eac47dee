using System.Windows.Controls;

namespace V5Lite.Controls.Popups.Common
{
    /// <summary>
    /// PopupView に表示するメッセージボックス(MessageBoxVM または MessageBoxVM2 を表示する)
    /// </summary>
    public partial class MessageBox : UserControl
    {
        public MessageBox(object vm)
        {
            DataContext = vm;
            InitializeComponent();
        }
    }
}
