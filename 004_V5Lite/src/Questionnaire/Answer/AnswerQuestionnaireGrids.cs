/*
 * Builds the answer-side questionnaire layout in code. Each piece binds to its data context by
 * property name: Question, Description, OptionText, AnswerCommand and IsEnabled.
 * AnswerQuestionnaireGrid shows the question above a panel to which callers add option grids, and
 * it reports that panel's height. Each option grid puts its option button above an empty Border
 * for the answer-count UI. The variant without a description animates its own height to reveal or
 * hide a 25-unit strip for that Border.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace V5Lite.Questionnaire.Answer
{
    /// <summary>
    /// 回答側アンケートUI（設問と選択肢UIの並び）
    /// </summary>
    public class AnswerQuestionnaireGrid : Grid
    {
        /// <summary>アンケート選択肢UIの高さが変わった</summary>
        public event Action<double> OnContentHeightChangedEvent;

        /// <summary>選択肢UIを並べる領域</summary>
        public StackPanel Questionnaires { get; private set; }

        public AnswerQuestionnaireGrid()
        {
            var panel = new StackPanel();
            var question = new TextBlock { TextWrapping = TextWrapping.Wrap };
            question.SetBinding(TextBlock.TextProperty, new Binding("Question"));
            panel.Children.Add(question);
            Questionnaires = new StackPanel();
            // Fires on every size change of the options panel and passes the new absolute height,
            // not the change.
            Questionnaires.SizeChanged += (s, e) => OnContentHeightChangedEvent?.Invoke(e.NewSize.Height);
            panel.Children.Add(Questionnaires);
            Children.Add(panel);
        }
    }

    /// <summary>
    /// 説明つき選択肢UI（数字＋アンケート文章回答）
    /// </summary>
    public class AnswerQuestionnaireOptionGrid : Grid
    {
        /// <summary>回答数UIを置く領域</summary>
        public Border AnswerNumberUi { get; private set; }

        public AnswerQuestionnaireOptionGrid()
        {
            var panel = new StackPanel();
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            row.Children.Add(AnswerQuestionnaireOptionButton.Create());
            var description = new TextBlock { TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center };
            description.SetBinding(TextBlock.TextProperty, new Binding("Description"));
            row.Children.Add(description);
            panel.Children.Add(row);
            // The Border is left empty here; the code that builds the answer-count UI puts it in
            // Child.
            AnswerNumberUi = new Border();
            panel.Children.Add(AnswerNumberUi);
            Children.Add(panel);
        }
    }

    /// <summary>
    /// 説明なし選択肢UI（はい・いいえ、数字のみ）。回答数表示の開閉に合わせて行の高さを伸縮する
    /// </summary>
    public class AnswerQuestionnaireOptionWithoutDescriptionGrid : Grid
    {
        private const double AnswerNumberHeight = 25;
        private int m_beginAfterMsec;
        private int m_msec;
        private double m_height;

        /// <summary>回答数UIを置く領域</summary>
        public Border AnswerNumberUi { get; private set; }

        /// <summary>
        /// beginAfterMsec delays the opening animation, msec is each animation's length, and height
        /// is the collapsed row height that the button also uses.
        /// </summary>
        public AnswerQuestionnaireOptionWithoutDescriptionGrid(int beginAfterMsec, int msec, double height)
        {
            m_beginAfterMsec = beginAfterMsec;
            m_msec = msec;
            m_height = height;
            // The row starts exactly as tall as the button, so the answer-count Border below it
            // only gets room once the height animates up.
            Height = height;
            var panel = new StackPanel();
            var button = AnswerQuestionnaireOptionButton.Create();
            button.Height = height;
            panel.Children.Add(button);
            AnswerNumberUi = new Border();
            panel.Children.Add(AnswerNumberUi);
            Children.Add(panel);
        }

        public void OpenAnswerNumberUi()
        {
            // With height 40 this animates to 65 after the delay. Closing goes back to 40 with no
            // delay.
            Resize(m_height + AnswerNumberHeight, m_beginAfterMsec);
        }

        public void CloseAnswerNumberUi()
        {
            Resize(m_height, 0);
        }

        private void Resize(double to, int beginAfterMsec)
        {
            var animation = new DoubleAnimation
            {
                To = to,
                BeginTime = TimeSpan.FromMilliseconds(beginAfterMsec),
                Duration = TimeSpan.FromMilliseconds(m_msec)
            };
            // A new animation on Height replaces a running one and starts from the current
            // animated value, so reversing halfway is smooth. The end value holds afterwards,
            // overriding the Height set in the constructor.
            BeginAnimation(HeightProperty, animation);
        }
    }

    /// <summary>
    /// 選択肢のボタン（選択肢番、回答コマンド）
    /// </summary>
    static class AnswerQuestionnaireOptionButton
    {
        public static Button Create()
        {
            // The bindings resolve against the inherited DataContext, so each button follows
            // whichever option object its row is bound to.
            var button = new Button { MinWidth = 40 };
            button.SetBinding(ContentControl.ContentProperty, new Binding("OptionText"));
            button.SetBinding(Button.CommandProperty, new Binding("AnswerCommand"));
            button.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled"));
            return button;
        }
    }
}
