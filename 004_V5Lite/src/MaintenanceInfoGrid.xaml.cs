/*
 * Shows a maintenance notice with a caller-supplied title and message, and leaves closing to the
 * owning window instead of hiding itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// メンテナンス情報(×で閉じる)
    /// </summary>
    public partial class MaintenanceInfoGrid : Grid
    {
        private GuiWindow m_guiWindow;

        public MaintenanceInfoGrid(GuiWindow guiWindow, string title, string message)
        {
            InitializeComponent();
            m_guiWindow = guiWindow;
            TitleText.Text = title;
            MessageText.Text = message;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The grid does not collapse itself, so the window decides how the popup is removed.
            m_guiWindow.HideMaintenanceInfoPopup();
        }
    }
}
