/*
 * Gives the notification view a reactive copy of the SettingsFeature's IsShowNotification value.
 */
using Reactive.Bindings;

namespace V5Lite
{
    /// <summary>
    /// Notificationボタン による会議室ウィンドウ拡張
    /// </summary>
    public class NotificationGridVM
    {
        public ReactiveProperty<bool> IsShowNotification { get; private set; }

        public NotificationGridVM(Models.RXLibVM5 rxLibVM5)
        {
            IsShowNotification = rxLibVM5.SettingsFeature.IsShowNotification.ToReactiveProperty();
        }
    }
}
