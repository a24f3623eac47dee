/*
 * Code-behind for a WPF Grid whose constructor only loads its XAML-defined layout; it adds no
 * other behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite.Questionnaire.Question
{
    /// <summary>
    /// QuestionerViewGrid.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionerViewGrid : System.Windows.Controls.Grid
    {
        public QuestionerViewGrid()
        {
            InitializeComponent();
        }
    }
}
