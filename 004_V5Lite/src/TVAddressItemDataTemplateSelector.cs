/*
 * Picks the template for each address list entry. Separators get the separator template, entries
 * whose UserName is empty get the one-line template, and all others get the two-line template.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    // アドレスリストの表示を制御するデータテンプレートセレクタ
    public class TVAddressItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TwoLineDataTemplate { get; set; }
        public DataTemplate OneLineDataTemplate { get; set; }
        public DataTemplate SeparatorLineDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            TVAddressListGridVM.AddressItem addressItem;

            addressItem = item as TVAddressListGridVM.AddressItem;

            // セパレータかチェック
            if (addressItem.IsSeparator)
            {
                return SeparatorLineDataTemplate;
            }
            else if (addressItem.UserName == string.Empty)
            {
                return OneLineDataTemplate;
            }
            else
            {
                return TwoLineDataTemplate;
            }
        }
    }
}
