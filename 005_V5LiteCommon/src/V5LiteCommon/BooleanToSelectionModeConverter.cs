/*
 * Turns a boolean into a list selection mode: Extended, allowing several items, or Single.
 */
using System.Windows.Controls;

namespace V5LiteCommon
{
    public sealed class BooleanToSelectionModeConverter : BooleanConverter<SelectionMode>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BooleanToSelectionModeConverter() : base(SelectionMode.Extended, SelectionMode.Single) { }
    }
}
