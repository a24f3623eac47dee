/*
 * Gives DoubleConverter the pair 1.0 and 0.7 as its two output values.
 */
namespace V5LiteCommon
{
    public sealed class ReverseBooleanToDouble07Converter : DoubleConverter<double>
    {
        public ReverseBooleanToDouble07Converter() : base(1.0, 0.7) { }
    }
}
