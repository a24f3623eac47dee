/*
 * Code-behind for a Grid page that stores rxLibVM5 and defines an attached BindableChild property,
 * which lets a binding supply the child of a Decorator such as a Border.
 */
using System.Windows;
using System.Windows.Controls;
using V5Lite.Models;
using V5Lite.Whiteboard;
using V5LiteCommon;

namespace V5Lite
{
    /// <summary>
    /// ShareBaseGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class ShareBaseGrid : Grid
    {
        public static readonly DependencyProperty BindableChildProperty =
            DependencyProperty.RegisterAttached("BindableChild", typeof(UIElement), typeof(ShareBaseGrid), new UIPropertyMetadata(null, BindableChildPropertyChanged));

        // Gets the BindableChild attached property.
        public static UIElement GetBindableChild(DependencyObject obj)
        {
            return (UIElement)obj.GetValue(BindableChildProperty);
        }

        // Sets the BindableChild attached property.
        public static void SetBindableChild(DependencyObject obj, UIElement value)
        {
            obj.SetValue(BindableChildProperty, value);
        }

        /// Handles changes to the BindableChild property.
        private static void BindableChildPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The target is treated as a Decorator, and each new value, including null, replaces
            // its Child.
            var dec = sender as Decorator;
            dec.Child = (UIElement)e.NewValue;
        }

        RXLibVM5 rxLibVM5;

        public ShareBaseGrid(RXLibVM5 rxLibVM5)
        {
            InitializeComponent();
            this.rxLibVM5 = rxLibVM5;
        }

    }
}
