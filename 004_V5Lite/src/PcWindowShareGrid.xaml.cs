/*
 * A WPF Grid, built from its XAML markup, that reports whether a point lies inside it by passing
 * itself and the point to ViewHelperStatic.DoesContain.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// PcWindowShareGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class PcWindowShareGrid : Grid
    {
        public PcWindowShareGrid()
        {
            InitializeComponent();
        }

        public bool DoesContain(Point p)
        {
            return ViewHelperStatic.DoesContain(this, p);
        }
    }
}
