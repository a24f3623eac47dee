using System.Windows.Controls;

namespace V5Lite.Controls.Popups.Common
{
    /// <summary>
    /// PopupView に表示するメッセージボックス(MessageBoxVM または MessageBoxVM2 を表示する)。
    /// XAML から作られたとき(ConfirmationMessageBoxWindow)はウィンドウの DataContext を受け継ぐ
    /// </summary>
    public partial class MessageBox : UserControl
    {
        public MessageBox()
        {
            InitializeComponent();
        }

        public MessageBox(object vm) : this()
        {
            DataContext = vm;
        }
    }
}
