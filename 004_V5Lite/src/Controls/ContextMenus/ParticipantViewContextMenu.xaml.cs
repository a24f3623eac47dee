/*
 * Context menu whose items and bindings live in its markup; the constructor only loads it.
 */
using System.Windows.Controls;

namespace V5Lite.Controls.ContextMenus
{
    public partial class ParticipantViewContextMenu : ContextMenu
    {
        public ParticipantViewContextMenu()
        {
            InitializeComponent();
        }
    }
}
