/*
 * A Border whose visibility follows its content: it starts collapsed, and each assignment to Child
 * shows it when a child is set and collapses it again when Child is set to null.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite.Controls
{
    // VIEW のレイヤー構造を簡単にするためにラッパークラスを作成する。
    /// <summary>
    /// ポップアップのワイプアウトを残した状態で、そのワイプアウトの前面に置きたいポップアップ表示用のView。
    /// </summary>
    public class ModalScreen : Border
    {
        public ModalScreen()
        {
            Visibility = Visibility.Collapsed;
        }

        public override UIElement Child
        {
            get
            {
                return base.Child;
            }

            set
            {
                base.Child = value;
                Visibility = Child == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
