/*
 * Slides and fades the options panel of the questionnaire-creation view in and out, and reports
 * the height of its content when the grid's height changes. The constructor builds one storyboard
 * that holds a margin animation and an opacity animation, both aimed at MakeOptionsUi and both
 * lasting the duration passed in. ShowMakeOptionsUi and HideMakeOptionsUi only set new targets on
 * those two animations and restart the same storyboard. Grid_SizeChanged passes a computed content
 * height to OnContentHeightChangedEvent, which the owner subscribes to so it can resize its
 * surrounding container.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace V5Lite.Questionnaire.Make
{
    /// <summary>
    /// MakeQuestionnaireGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class MakeQuestionnaireGrid : Grid
    {
        /// <summary>
        /// Receives the height computed in Grid_SizeChanged; while it is null, height changes are
        /// not reported.
        /// </summary>
        public Action<double> OnContentHeightChangedEvent;

        /// <summary>
        /// Shared by show and hide, so starting one replaces the other's running animations instead
        /// of running both at once.
        /// </summary>
        private Storyboard m_optionsStoryBoard;
        private ThicknessAnimation m_optionsAnimation1;
        private DoubleAnimation m_optionsAnimation2;
        private int m_durationMSec;

        public MakeQuestionnaireGrid(int durationMSec)
        {
            this.InitializeComponent();

            m_durationMSec = durationMSec;

            m_optionsStoryBoard = new Storyboard();

            m_optionsAnimation1 = new ThicknessAnimation()
            {
                Duration = TimeSpan.FromMilliseconds(m_durationMSec)
            };
            m_optionsStoryBoard.Children.Add(m_optionsAnimation1);
            // Both animations target MakeOptionsUi, so the panel moves and fades as one.
            Storyboard.SetTarget(m_optionsAnimation1, this.MakeOptionsUi);
            Storyboard.SetTargetProperty(m_optionsAnimation1, new PropertyPath(FrameworkElement.MarginProperty));

            m_optionsAnimation2 = new DoubleAnimation()
            {
                Duration = TimeSpan.FromMilliseconds(m_durationMSec)
            };
            m_optionsStoryBoard.Children.Add(m_optionsAnimation2);
            Storyboard.SetTarget(m_optionsAnimation2, this.MakeOptionsUi);
            Storyboard.SetTargetProperty(m_optionsAnimation2, new PropertyPath(UIElement.OpacityProperty));
        }

        public void ShowMakeOptionsUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireGrid.ShowMakeOptionsUi()");

            // With From left null the slide starts at the panel's current margin, so a show that
            // interrupts a hide carries on from where the panel is; a top margin of 0 puts the
            // panel back in place and keeps the other three sides.
            m_optionsAnimation1.From = null;
            m_optionsAnimation1.To = new Thickness(
                this.MakeOptionsUi.Margin.Left,
                0,
                this.MakeOptionsUi.Margin.Right,
                this.MakeOptionsUi.Margin.Bottom);
            // Opacity always restarts at 0 on show, even if the panel was still partly visible.
            m_optionsAnimation2.From = 0;
            m_optionsAnimation2.To = 1;
            m_optionsStoryBoard.Begin();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireGrid.ShowMakeOptionsUi()");
        }

        public void HideMakeOptionsUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireGrid.HideMakeOptionsUi()");

            // Hiding pulls the panel up by its whole rendered height while it fades, e.g. an
            // ActualHeight of 120 gives a top margin of -120; the height is read at call time, so
            // an unlaid-out panel gives 0 and does not move.
            double makeOptionsHeight = this.MakeOptionsUi.ActualHeight;
            m_optionsAnimation1.From = null;
            m_optionsAnimation1.To = new Thickness(
                this.MakeOptionsUi.Margin.Left,
                -makeOptionsHeight,
                this.MakeOptionsUi.Margin.Right,
                this.MakeOptionsUi.Margin.Bottom);
            m_optionsAnimation2.From = 1;
            m_optionsAnimation2.To = 0;
            m_optionsStoryBoard.Begin();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireGrid.HideMakeOptionsUi()");
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only height changes are reported, and only when someone has subscribed.
            if (e.HeightChanged && OnContentHeightChangedEvent != null)
            {
                // Reported height is the content's rendered height plus its top and bottom margins
                // plus the buttons row's height, e.g. 200 + 10 + 10 + 40 = 260; Height.Value is
                // the raw number of the GridLength, which counts pixels only when the row is sized
                // in pixels.
                OnContentHeightChangedEvent(
                    this.contentUi.ActualHeight +
                    this.contentUi.Margin.Top +
                    this.contentUi.Margin.Bottom +
                    this.ButtonsRowDefinition.Height.Value );
            }
        }
    }
}
