/*
 * One option row of the creation view, which animates its own arrival and removal. The constructor
 * builds two storyboards on this grid: adding grows Height from 0 to 30 while fading in, and
 * removing shrinks Height to 0 from its current value while fading out. The remove button only
 * starts the remove animation; when it completes, the row calls its view model, which raises the
 * event the manager uses to detach and discard the row. So the row stays in the manager's lists
 * and in the panel until the animation ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace V5Lite.Questionnaire.Make
{
    /// <summary>
    /// MakeQuestionnaireOptionGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class MakeQuestionnaireOptionGrid : Grid
    {
        private int m_durationMSec;
        /// <summary>
        /// Captured from DataContext; it becomes null once the manager clears the DataContext,
        /// which stops the completion callback.
        /// </summary>
        private MakeQuestionnaireOptionVM m_vm;
        private Storyboard m_addOptionStoryBoard;
        private DoubleAnimation m_addOptionAnimation1;
        private DoubleAnimation m_addOptionAnimation2;
        private Storyboard m_removeOptionStoryBoard;
        private DoubleAnimation m_removeOptionAnimation1;
        private DoubleAnimation m_removeOptionAnimation2;

        public MakeQuestionnaireOptionGrid(int durationMSec)
        {
            this.InitializeComponent();

            m_durationMSec = durationMSec;

            // 選択肢を追加するアニメーションを定義
            m_addOptionStoryBoard = new Storyboard();
            // The row's height comes from this fixed 30 rather than from its content, and under
            // WPF's default hold-at-end fill behaviour the animation keeps Height at 30 after it
            // finishes.
            m_addOptionAnimation1 = new DoubleAnimation() { From = 0, To = 30, Duration = TimeSpan.FromMilliseconds(m_durationMSec) };
            m_addOptionStoryBoard.Children.Add(m_addOptionAnimation1);
            Storyboard.SetTarget(m_addOptionAnimation1, this);
            Storyboard.SetTargetProperty(m_addOptionAnimation1, new PropertyPath(FrameworkElement.HeightProperty));
            m_addOptionAnimation2 = new DoubleAnimation() { From = 0, To = 1, Duration = TimeSpan.FromMilliseconds(m_durationMSec) };
            m_addOptionStoryBoard.Children.Add(m_addOptionAnimation2);
            Storyboard.SetTarget(m_addOptionAnimation2, this);
            Storyboard.SetTargetProperty(m_addOptionAnimation2, new PropertyPath(UIElement.OpacityProperty));

            // 選択肢を削除するアニメーションを定義
            m_removeOptionStoryBoard = new Storyboard();
            // With no From, the row shrinks from whatever height it has, e.g. a row halfway
            // through its add animation at 15 collapses from 15.
            m_removeOptionAnimation1 = new DoubleAnimation() { To = 0, Duration = TimeSpan.FromMilliseconds(m_durationMSec) };
            m_removeOptionStoryBoard.Children.Add(m_removeOptionAnimation1);
            Storyboard.SetTarget(m_removeOptionAnimation1, this);
            Storyboard.SetTargetProperty(m_removeOptionAnimation1, new PropertyPath(FrameworkElement.HeightProperty));
            // Opacity jumps to fully visible before fading, even if the add fade had not finished.
            m_removeOptionAnimation2 = new DoubleAnimation() { From = 1, To = 0, Duration = TimeSpan.FromMilliseconds(m_durationMSec) };
            m_removeOptionStoryBoard.Children.Add(m_removeOptionAnimation2);
            Storyboard.SetTarget(m_removeOptionAnimation2, this);
            Storyboard.SetTargetProperty(m_removeOptionAnimation2, new PropertyPath(UIElement.OpacityProperty));
            // Only this completion triggers the actual removal from the manager.
            m_removeOptionStoryBoard.Completed += RemoveAnimationCompleted;
        }

        public void StartAddOptionAnimation()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireOptionGrid.StartAddOptionAnimation()");

            m_addOptionStoryBoard.Begin();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireOptionGrid.StartAddOptionAnimation()");
        }

        private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireOptionGrid.Grid_DataContextChanged()");

            // A DataContext that is not an option view model throws InvalidCastException here; a
            // null DataContext gives null.
            m_vm = (MakeQuestionnaireOptionVM)this.DataContext;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireOptionGrid.Grid_DataContextChanged()");
        }

        private void RemoveOptionButton_Click(object sender, RoutedEventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireOptionGrid.RemoveOptionButton_Click()");

            m_removeOptionStoryBoard.Begin();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireOptionGrid.RemoveOptionButton_Click()");
        }

        private void RemoveAnimationCompleted(object sender, EventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireOptionGrid.RemoveAnimationCompleted()");

            // Skips the callback when the row has already been detached.
            if (m_vm != null)
            {
                m_vm.ExecuteAfterRemoveOptionAnimation();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireOptionGrid.RemoveAnimationCompleted()");
        }
    }
}
