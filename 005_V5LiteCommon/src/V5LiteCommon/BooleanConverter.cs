/*
 * Maps a bool binding value to one of two fixed values of T, and back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace V5LiteCommon
{
    /// <summary>
    /// bool を、true のときの値・false のときの値に変換するコンバーターの基底クラス
    /// </summary>
    public class BooleanConverter<T> : IValueConverter
    {
        private readonly T trueValue;
        private readonly T falseValue;

        public BooleanConverter(T trueValue, T falseValue)
        {
            this.trueValue = trueValue;
            this.falseValue = falseValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-bool input yields falseValue.
            return value is bool && (bool)value ? trueValue : falseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a T equal to trueValue converts back to true; anything else, including null,
            // gives false.
            return value is T && Equals((T)value, trueValue);
        }
    }
}
