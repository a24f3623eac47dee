/*
 * Attached property that draws placeholder text in an empty TextBox by replacing its Background
 * with a VisualBrush of a gray TextBlock. Setting the property hooks TextChanged and redraws at
 * once. After that, each text change either restores the normal background or paints the
 * placeholder again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace V5Lite
{
    /// <summary>
    /// 空の TextBox に入力例(プレースホルダ)を薄く表示する添付プロパティ
    /// </summary>
    public static class PlaceHolderBehavior
    {
        public static readonly DependencyProperty PlaceHolderTextProperty = DependencyProperty.RegisterAttached(
            "PlaceHolderText", typeof(string), typeof(PlaceHolderBehavior), new PropertyMetadata(null, OnPlaceHolderTextChanged));

        public static string GetPlaceHolderText(TextBox textBox)
        {
            return (string)textBox.GetValue(PlaceHolderTextProperty);
        }

        public static void SetPlaceHolderText(TextBox textBox, string placeHolderText)
        {
            textBox.SetValue(PlaceHolderTextProperty, placeHolderText);
        }

        private static void OnPlaceHolderTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null)
            {
                // The property can be attached to any DependencyObject in XAML; anything other
                // than a TextBox is left alone.
                return;
            }
            // Removing before adding keeps a single handler when the placeholder text is set more
            // than once; removing a handler that was never attached does nothing.
            textBox.TextChanged -= TextBox_TextChanged;
            textBox.TextChanged += TextBox_TextChanged;
            UpdateBackground(textBox);
        }

        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateBackground((TextBox)sender);
        }

        /// <summary>
        /// 文字が無い間だけ、プレースホルダを描いた背景にする
        /// </summary>
        private static void UpdateBackground(TextBox textBox)
        {
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                // ClearValue, rather than assigning a brush, lets the style or default background
                // apply again.
                textBox.ClearValue(Control.BackgroundProperty);
                return;
            }
            // The TextBlock is rebuilt on each change to empty text, so it always shows the
            // current PlaceHolderText.
            var placeHolder = new TextBlock
            {
                Text = GetPlaceHolderText(textBox),
                Foreground = Brushes.Gray,
                Margin = new Thickness(2, 0, 0, 0),
            };
            // With Stretch.None the text keeps its natural size. It sits left and vertically
            // centred, indented by the 2-unit margin.
            textBox.Background = new VisualBrush(placeHolder)
            {
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Center,
            };
        }
    }
}
