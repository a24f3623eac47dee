using System.Windows;

namespace V5LiteCommon
{
    /// <summary>
    /// Visibility型を返す逆BoolConverter
    /// Trueの時Falseで、FalseのときTrueで返す
    /// </summary>
    public sealed class ReverseBooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReverseBooleanToVisibilityConverter() : base(Visibility.Collapsed, Visibility.Visible) { }
    }
}
