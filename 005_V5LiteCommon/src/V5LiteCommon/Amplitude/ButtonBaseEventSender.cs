/*
 * Attached property that makes a WPF button report an Amplitude event on each click. Setting
 * EventType to non-blank text subscribes a shared Click handler, and blank or null text
 * unsubscribes it. The handler reads the property back from the clicked button and forwards it to
 * the AmplitudeManager stored by SetAmplitudeManager.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace V5LiteCommon.Amplitude
{
    public class ButtonBaseEventSender
    {
        /// <summary>
        /// Shared by every button; clicks are ignored until a manager is set.
        /// </summary>
        private static AmplitudeManager amplitudeManager;

        public static readonly DependencyProperty EventTypeProperty =
            DependencyProperty.RegisterAttached("EventType", typeof(String), typeof(ButtonBaseEventSender),
                new PropertyMetadata(null, EventType_PropertyChanged));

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
            // Targets that are not a ButtonBase are ignored, so the property has no effect on
            // them.
            if (!(sender is ButtonBase button))
            {
                return;
            }

            if (!String.IsNullOrWhiteSpace(args.NewValue as String))
            {
                button.Click += ButtonBase_Click;
            }
            else
            {
                button.Click -= ButtonBase_Click;
            }
        }

        private static void ButtonBase_Click(object sender, RoutedEventArgs e)
        {
            if (amplitudeManager == null) return;
            if (!(sender is DependencyObject button)) return;

            String eventType = GetEventType(button);

            amplitudeManager.SetEventType(eventType);
        }
    }
}
