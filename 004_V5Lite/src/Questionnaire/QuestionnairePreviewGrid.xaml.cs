/*
 * Code-behind for a WPF Grid whose constructor only loads its XAML-defined layout, with no further
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite.Questionnaire
{
    /// <summary>
    /// QuestionnairePreviewGrid.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionnairePreviewGrid : System.Windows.Controls.Grid
    {
        public QuestionnairePreviewGrid()
        {
            InitializeComponent();
        }
    }
}
