/*
 * Attached properties that let a WPF Selector report Amplitude events when its selection changes.
 * EventType sends one fixed event name for the selector. IsItemEventEnabled instead sends the
 * EventType of the newly selected item when that item implements IItem. Both handlers use the
 * manager stored by SetAmplitudeManager. They report only while the selector is enabled, visible
 * and has keyboard focus or a mouse, stylus or touch capture within it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace V5LiteCommon.Amplitude
{
    public class SelectorEventSender
    {
        /// <summary>
        /// Implemented by list items to carry their own event name, which the IsItemEventEnabled
        /// path sends.
        /// </summary>
        public interface IItem
        {
            String EventType { get; }
        };

        private static AmplitudeManager amplitudeManager;

        public static readonly DependencyProperty EventTypeProperty =
            DependencyProperty.RegisterAttached("EventType", typeof(String), typeof(SelectorEventSender),
                new PropertyMetadata(null, EventType_PropertyChanged));

        public static readonly DependencyProperty IsItemEventEnabledProperty =
            DependencyProperty.RegisterAttached("IsItemEventEnabled", typeof(Boolean), typeof(SelectorEventSender),
                new PropertyMetadata(false, IsItemEventEnabled_PropertyChanged));

        public static void SetAmplitudeManager(AmplitudeManager am)
        {
            amplitudeManager = am;
        }

        public static void SetEventType(DependencyObject obj, String value)
        {
            obj.SetValue(EventTypeProperty, value);
        }

        public static String GetEventType(DependencyObject obj)
        {
            return (String)obj.GetValue(EventTypeProperty);
        }

        private static void EventType_PropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is Selector selector))
            {
                return;
            }

            // Non-blank text subscribes and blank or null text unsubscribes, the same rule the
            // button sender uses.
            if (!String.IsNullOrWhiteSpace(args.NewValue as String))
            {
                selector.SelectionChanged += Selector_SelectionChanged;
            }
            else
            {
                selector.SelectionChanged -= Selector_SelectionChanged;
            }
        }

        private static void Selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (amplitudeManager == null) return;
            if (!(sender is Selector selector)) return;
            // A selection change that happens while neither focus nor any capture is inside the
            // selector is not reported.
            bool hasFocus = selector.IsKeyboardFocusWithin
                || selector.IsMouseCaptureWithin
                || selector.IsStylusCaptureWithin
                || selector.AreAnyTouchesCapturedWithin;
            if (!selector.IsEnabled || !selector.IsVisible || !hasFocus) return;

            String eventType = GetEventType(selector);

            amplitudeManager.SetEventType(eventType);
        }

        public static void SetIsItemEventEnabled(DependencyObject obj, Boolean value)
        {
            obj.SetValue(IsItemEventEnabledProperty, value);
        }

        public static Boolean GetIsItemEventEnabled(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(IsItemEventEnabledProperty);
        }

        private static void IsItemEventEnabled_PropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is Selector selector))
            {
                return;
            }

            // This flag works independently of EventType; if both are set on one selector, a
            // single selection change can send two events.
            if ((Boolean)args.NewValue)
            {
                selector.SelectionChanged += Selector_SelectionChanged2;
            }
            else
            {
                selector.SelectionChanged -= Selector_SelectionChanged2;
            }
        }

        private static void Selector_SelectionChanged2(object sender, SelectionChangedEventArgs e)
        {
            if (amplitudeManager == null) return;
            if (!(sender is Selector selector)) return;
            bool hasFocus = selector.IsKeyboardFocusWithin
                || selector.IsMouseCaptureWithin
                || selector.IsStylusCaptureWithin
                || selector.AreAnyTouchesCapturedWithin;
            if (!selector.IsEnabled || !selector.IsVisible || !hasFocus) return;

            // Items that don't implement IItem, or a null selection after the selection is
            // cleared, send nothing.
            var selectedAs = (selector.SelectedItem as IItem);
            if (selectedAs == null) return;

            String eventType = selectedAs.EventType;

            // Item-level names can be blank, so such items are skipped rather than sent with an
            // empty type.
            if (String.IsNullOrWhiteSpace(eventType)) return;

            amplitudeManager.SetEventType(eventType);
        }
    }
}
