/*
 * Updates one option's result display. It sets the count label, shows the count panel only for
 * non-zero counts, and animates the bar's width to this option's share of all answers.
 */
namespace V5Lite.Questionnaire.Answer
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// 回答数の棒グラフを回答数/回答総数の幅まで伸縮させ、回答数ラベルを更新する
    /// </summary>
    class UpdateAnswerNumberAnimation
    {
        private FrameworkElement m_bar;
        private double m_maxWidth;
        private Label m_label;
        private FrameworkElement m_panel;
        private int m_beginAfterMsec;
        private int m_msec;

        public UpdateAnswerNumberAnimation(FrameworkElement bar, double maxWidth, Label label, FrameworkElement panel, int beginAfterMsec, int msec)
        {
            m_bar = bar;
            m_maxWidth = maxWidth;
            m_label = label;
            m_panel = panel;
            m_beginAfterMsec = beginAfterMsec;
            m_msec = msec;
        }

        /// <summary>
        /// 回答数を反映する。開く時は開くアニメーションの後に伸ばす
        /// </summary>
        public void Change(int answerNumber, int answerSum, bool opening)
        {
            m_label.Content = answerNumber.ToString();
            m_panel.Visibility = answerNumber != 0 ? Visibility.Visible : Visibility.Collapsed;

            // With maxWidth 200 and 3 of 12 answers the width is 50. A sum of 0 gives width 0
            // instead of dividing by zero.
            double width = answerSum > 0 ? m_maxWidth * answerNumber / answerSum : 0;
            var animation = new DoubleAnimation
            {
                To = width,
                BeginTime = TimeSpan.FromMilliseconds(opening ? m_beginAfterMsec : 0),
                Duration = TimeSpan.FromMilliseconds(m_msec)
            };
            // A new animation replaces any running one on Width and starts from the bar's current
            // width.
            m_bar.BeginAnimation(FrameworkElement.WidthProperty, animation);
        }
    }
}
