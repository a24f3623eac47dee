/*
 * Converts a boolean to Visible or Hidden; Hidden keeps the element's layout space, so it never
 * collapses.
 */
using System.Windows;
using System.Windows.Data;

namespace V5LiteCommon
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BooleanToNoCollapseVisibilityConverter : BooleanConverter<Visibility>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BooleanToNoCollapseVisibilityConverter() : base(Visibility.Visible, Visibility.Hidden) { }
    }
}
