/*
 * Chooses the item template for a translation result list: Notification items get
 * NotificationDataTemplate, and Translation or any other item type gets
 * TranslationResultDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite.Translation
{
    public class TranslationDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TranslationResultDataTemplate { get; set; }
        public DataTemplate NotificationDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item must be a TranslationResultItem, because ItemType is read from the cast
            // result without a null check.
            switch ((item as TranslationResultItem).ItemType)
            {
                case (TranslationResultItem.ItemTypeEnum.Translation):
                    return TranslationResultDataTemplate;
                case (TranslationResultItem.ItemTypeEnum.Notification):
                    return NotificationDataTemplate;
                default:
                    return TranslationResultDataTemplate;
            }
        }
    }
}
