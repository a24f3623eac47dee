/*
 * Adds nothing to BooleanConverter, and T is not restricted to double.
 */
namespace V5LiteCommon
{
    /// <summary>
    /// bool を数値(不透明度など)に変換するコンバーターの基底クラス
    /// </summary>
    public class DoubleConverter<T> : BooleanConverter<T>
    {
        public DoubleConverter(T trueValue, T falseValue) : base(trueValue, falseValue) { }
    }
}
