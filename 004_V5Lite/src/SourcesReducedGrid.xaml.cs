/*
 * Code-behind for a Grid that loads its XAML and answers hit tests by passing itself and the point
 * to ViewHelperStatic.DoesContain.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// SourcesReducedGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class SourcesReducedGrid : Grid
    {
        public SourcesReducedGrid()
        {
            InitializeComponent();
        }
        public bool DoesContain(Point p)
        {
            return ViewHelperStatic.DoesContain(this, p);
        }
    }
}
