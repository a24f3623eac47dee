/*
 * Grid-based message box with two or more buttons; its XAML binds to the given view model, which
 * subclasses also reach through VM.
 */
using System.Windows;
using System.Windows.Controls;
using V5Lite.Controls.Popups.Common;

namespace V5Lite.Controls
{
    /// <summary>
    /// ボタン２つ以上のメッセージボックス.xaml の相互作用ロジック
    /// </summary>
    public partial class MultiCommandMessageBoxBase : Grid
    {
        protected MultiCommandMessageBoxVM VM { get; set; }
        public MultiCommandMessageBoxBase(MultiCommandMessageBoxVM vm)
        {
            VM = vm;
            this.DataContext = vm;
            InitializeComponent();
        }
    }
}
