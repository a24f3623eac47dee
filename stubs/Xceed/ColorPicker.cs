// Stand-in for the Xceed WPF toolkit (Xceed.Wpf.Toolkit.ColorPicker and the XAML namespace
// http://schemas.xceed.com/wpf/xaml/toolkit). A button that opens a popup of standard colours;
// picking one sets SelectedColor and closes it. Members: IsOpen, SelectedColor, Opened, Closed.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(ColorPicker),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        /// <summary>
        /// Changing SelectedColor raises no event in this stub, unlike the Xceed ColorPicker, which
        /// raises SelectedColorChanged when the selection changes.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly RoutedEvent OpenedEvent = EventManager.RegisterRoutedEvent(
            "Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorPicker));

        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent(
            "Closed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorPicker));

        private static readonly Color[] StandardColors =
        {
            Colors.Black, Colors.White, Colors.Red, Colors.Orange, Colors.Yellow,
            Colors.Green, Colors.Blue, Colors.Purple, Colors.Gray, Colors.Brown,
        };

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedEventHandler Opened
        {
            add { AddHandler(OpenedEvent, value); }
            remove { RemoveHandler(OpenedEvent, value); }
        }

        public event RoutedEventHandler Closed
        {
            add { AddHandler(ClosedEvent, value); }
            remove { RemoveHandler(ClosedEvent, value); }
        }

        public ColorPicker()
        {
            var toggle = new ToggleButton { MinWidth = 24, MinHeight = 24 };
            toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsOpen") { Source = this, Mode = BindingMode.TwoWay });
            var swatch = new Border { Width = 16, Height = 16 };
            swatch.SetBinding(Border.BackgroundProperty, new Binding("SelectedColor") { Source = this, Converter = new ColorToBrushConverter() });
            toggle.Content = swatch;

            var palette = new WrapPanel { Width = 5 * 24, Background = Brushes.White };
            foreach (var color in StandardColors)
            {
                var button = new Button { Width = 24, Height = 24, Background = new SolidColorBrush(color) };
                var picked = color;
                button.Click += (s, e) => { SelectedColor = picked; IsOpen = false; };
                palette.Children.Add(button);
            }

            var popup = new Popup { PlacementTarget = toggle, StaysOpen = false, Child = palette };
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsOpen") { Source = this, Mode = BindingMode.TwoWay });

            var root = new Grid();
            root.Children.Add(toggle);
            root.Children.Add(popup);
            Content = root;
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            picker.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? OpenedEvent : ClosedEvent, picker));
        }

        private class ColorToBrushConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value is Color color ? new SolidColorBrush(color) : Brushes.Transparent;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return Binding.DoNothing;
            }
        }
    }
}

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
    // 004 WBPageView imports this namespace of the toolkit; it uses none of its types.
    internal static class NamespaceAnchor
    {
    }
}
