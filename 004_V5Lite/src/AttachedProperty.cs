/*
 * Registers a bool attached property named IsSelected, default false, that any UIElement can carry
 * for styles or bindings.
 */
using System.Windows;

namespace V5Lite
{
    class AttachedProperty
    {

        /// <summary>
        /// The static SetIsSelected and GetIsSelected pair follows WPF's accessor naming, which
        /// XAML needs for attached properties.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
             DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(AttachedProperty), new PropertyMetadata(false));
        // Set
        public static void SetIsSelected(UIElement element, bool value)
        {
            element.SetValue(IsSelectedProperty, value);
        }
        // Get
        public static bool GetIsSelected(UIElement element)
        {
            return (bool)element.GetValue(IsSelectedProperty);
        }
    }
}
