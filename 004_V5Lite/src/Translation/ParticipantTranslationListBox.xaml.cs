/*
 * Code-behind for the participant list box; on load it passes its view model a row width 100 less
 * than the box's actual width.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite.Translation
{
    /// <summary>
    /// ParticipantTranslationListBox.xaml
    /// </summary>
    public partial class ParticipantTranslationListBox 
        : ListBox
    {
        public ParticipantTranslationListBox()
        {
            InitializeComponent();
        }

        // リストボックスロード時
        private void ListBoxLoad(object sender, RoutedEventArgs e)
        {
            // Any other data context is ignored; a width of 500 gives rows of 400.
            ParticipantTranslationVM vm = DataContext as ParticipantTranslationVM;
            if (null != vm)
            {
                // 最小ウインドウサイズ時に、縦横でスクロールバーが出るのを防ぐため減らしている。
                vm.SetLineWidth(ParticipantTranslationListBoxName.ActualWidth - 100);
            }
        }
    }
}
