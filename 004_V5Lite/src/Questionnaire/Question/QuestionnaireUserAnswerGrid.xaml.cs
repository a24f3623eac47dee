/*
 * Forwards the inner content's actual height to one assignable callback each time this grid's
 * height changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace V5Lite.Questionnaire.Question
{
    public partial class QuestionnaireUserAnswerGrid : Grid
    {
        // 画面高さ計算完了後に行われる
        public Action<double> OnContentHeightChangedEvent;

        public QuestionnaireUserAnswerGrid()
        {
            InitializeComponent();
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Width-only resizes are ignored, and nothing is raised until a callback has been
            // assigned.
            if (e.HeightChanged == true && OnContentHeightChangedEvent != null)
            {
                OnContentHeightChangedEvent(ContentUi.ActualHeight);
            }
        }
    }
}
