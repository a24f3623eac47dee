/*
 * Template selector for dialout items: every item, whatever its type or container, gets
 * OneLineDataTemplate, which is null if never set.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    public class DialoutItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OneLineDataTemplate { get; set; }
        public DataTemplate SeparatorLineDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return OneLineDataTemplate;
        }
    }
}
