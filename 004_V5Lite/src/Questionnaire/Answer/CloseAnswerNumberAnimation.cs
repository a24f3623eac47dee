/*
 * Collapses an element by animating its height down to 0 while fading its opacity from 1 to 0 in a
 * single storyboard. Both animations share the same start delay and duration, which are fixed by
 * the constructor. Each Start call supplies the height to shrink from. Because WPF animations hold
 * their end values by default, the element stays at height 0 and opacity 0 until another animation
 * changes it.
 */
namespace V5Lite.Questionnaire.Answer
{
    using System;
    using System.Windows;
    using System.Windows.Media.Animation;

    class CloseAnswerNumberAnimation
    {
        //アニメーション対象のUI
        private FrameworkElement m_answerNumberUi;

        //アニメーション用クラス
        private Storyboard m_storyBoard;
        private DoubleAnimation m_animation1;
        private DoubleAnimation m_animation2;

        #region 生成
        /// <summary>
        /// beginAfterMsec delays both animations and msec is their length; for example 300 and 300
        /// start after 300 ms and finish 600 ms after Begin.
        /// </summary>
        public CloseAnswerNumberAnimation(FrameworkElement answerNumberUi, int beginAfterMsec, int msec)
        {
            this.m_answerNumberUi = answerNumberUi;

            m_storyBoard = new Storyboard();

            // From is left unset here and is filled in by Start with the current height.
            m_animation1 = new DoubleAnimation
            {
                To = 0,
                BeginTime = TimeSpan.FromMilliseconds(beginAfterMsec),
                Duration = TimeSpan.FromMilliseconds(msec)
            };
            m_storyBoard.Children.Add(m_animation1);
            Storyboard.SetTarget(m_animation1, m_answerNumberUi);
            Storyboard.SetTargetProperty(m_animation1, new PropertyPath(FrameworkElement.HeightProperty));

            m_animation2 = new DoubleAnimation
            {
                From = 1,
                To = 0,
                BeginTime = TimeSpan.FromMilliseconds(beginAfterMsec),
                Duration = TimeSpan.FromMilliseconds(msec)
            };
            m_storyBoard.Children.Add(m_animation2);
            Storyboard.SetTarget(m_animation2, m_answerNumberUi);
            Storyboard.SetTargetProperty(m_animation2, new PropertyPath(FrameworkElement.OpacityProperty));
        }
        #endregion

        #region 外部からの要求
        public void Start(double hight)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] CloseAnswerNumberAnimation.Start()");

            // Setting From and To before each Begin lets one storyboard collapse from whatever
            // height is passed in.
            this.m_animation1.From = hight;
            this.m_animation1.To = 0;

            // Resetting opacity to 1 keeps the element fully visible during the start delay,
            // before the fade begins.
            m_answerNumberUi.Opacity = 1;

            m_storyBoard.Begin();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] CloseAnswerNumberAnimation.Start()");
        }
        #endregion
    }
}
