/*
 * Expands an element by animating its height from 0 up to a given value while fading its opacity
 * from 0 to 1 in a single storyboard. Both animations share the start delay and duration fixed by
 * the constructor. Start makes the element visible and transparent and then begins. By default WPF
 * holds the end values, so the element stays at full height and opacity afterwards.
 */
namespace V5Lite.Questionnaire.Answer
{
    using System;
    using System.Windows;
    using System.Windows.Media.Animation;

    class OpenAnswerNumberAnimation
    {
        //アニメーション対象のUI
        private FrameworkElement m_answerNumberUi;

        //アニメーション用クラス
        private Storyboard m_storyBoard;
        private DoubleAnimation m_animation1;
        private DoubleAnimation m_animation2;

        #region 生成
        /// <summary>
        /// beginAfterMsec delays both animations and msec is their length; a delay of 0 starts the
        /// expansion immediately.
        /// </summary>
        public OpenAnswerNumberAnimation(FrameworkElement answerNumberUi, int beginAfterMsec, int msec)
        {
            this.m_answerNumberUi = answerNumberUi;

            m_storyBoard = new Storyboard();

            // The To value set here is replaced by Start, which sets the target height on every
            // call.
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
                From = 0,
                To = 1,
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
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OpenAnswerNumberAnimation.Start()");

            // For example, Start(270) grows the element from 0 to 270 high over msec milliseconds
            // after the delay.
            m_animation1.From = 0;
            m_animation1.To = hight;

            // Set to transparent first, so that making the element visible does not show it at
            // full opacity during the start delay.
            m_answerNumberUi.Opacity = 0;
            // The element must be visible for the height and fade to show; this class never hides
            // it again.
            m_answerNumberUi.Visibility = Visibility.Visible;

            m_storyBoard.Begin();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OpenAnswerNumberAnimation.Start()");
        }
        #endregion
    }
}
