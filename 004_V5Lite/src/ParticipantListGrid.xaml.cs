/*
 * The code-behind only loads the XAML; the list's content comes from its DataContext.
 */
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// 参加者一覧(DataContext は ParticipantListGridVM)
    /// </summary>
    public partial class ParticipantListGrid : Grid
    {
        public ParticipantListGrid()
        {
            InitializeComponent();
        }
    }
}
