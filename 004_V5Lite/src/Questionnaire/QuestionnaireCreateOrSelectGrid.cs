/*
 * Builds, in code, a filter box, a list of saved questionnaires and three command buttons, all
 * bound by property name to the DataContext view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace V5Lite.Questionnaire
{
    /// <summary>
    /// 保存済みアンケートの一覧（名前で絞り込み、プレビュー、開始）と新規作成の画面
    /// </summary>
    public class QuestionnaireCreateOrSelectGrid : Grid
    {
        public QuestionnaireCreateOrSelectGrid()
        {
            var panel = new StackPanel();
            var name = new TextBox();
            // PropertyChanged pushes each keystroke to QuestionnaireName at once, instead of on
            // focus loss, so the filter can follow typing.
            name.SetBinding(TextBox.TextProperty, new Binding("QuestionnaireName") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            panel.Children.Add(name);
            var list = new ListBox { MinHeight = 100 };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Questionnaires"));
            // SelectedIndex binds two-way by default, so the view model both reads and sets the
            // selection.
            list.SetBinding(Selector.SelectedIndexProperty, new Binding("SelectedIndex"));
            panel.Children.Add(list);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(CreateButton("PreviewQuestionnaireCommand", "PreviewStartIsEnabled"));
            // Preview and Start share one enable flag; Create gets none.
            buttons.Children.Add(CreateButton("StartQuestionnaireCommand", "PreviewStartIsEnabled"));
            buttons.Children.Add(CreateButton("CreateQuestionnaireCommand", null));
            panel.Children.Add(buttons);
            Children.Add(panel);
        }

        private static Button CreateButton(string command, string isEnabled)
        {
            var button = new Button { MinWidth = 60 };
            button.SetBinding(Button.CommandProperty, new Binding(command));
            // With null, IsEnabled stays unbound, so only the command's CanExecute governs the
            // button.
            if (isEnabled != null)
            {
                button.SetBinding(UIElement.IsEnabledProperty, new Binding(isEnabled));
            }
            return button;
        }
    }
}
