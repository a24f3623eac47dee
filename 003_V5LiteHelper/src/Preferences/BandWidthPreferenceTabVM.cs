/*
 * Extends the bandwidth preference view model with a command that saves the preference and with
 * enable flags for a preferences tab. PreTabIsEnabled is derived from the two setting flags and is
 * true whenever at least one of them is true; TabIsEnabled stands on its own.
 */
using V5Lite;
using V5LiteCommon;
using System.Reactive.Linq;

namespace V5LiteHelper.Preferences
{
    public class BandWidthPreferenceTabVM : BandWidthPreferenceVM
    {
        System.Windows.Input.ICommand _ApplyBandWidthPreferenceCommand;
        public System.Windows.Input.ICommand ApplyBandWidthPreferenceCommand { get { return _ApplyBandWidthPreferenceCommand; } }

        public Reactive.Bindings.ReactiveProperty<bool> PreTabIsEnabled { get; private set; }        
        public Reactive.Bindings.ReactiveProperty<bool> TabIsEnabled { get; private set; }
        public Reactive.Bindings.ReactiveProperty<bool> BandWidthSettingIsEnabled { get; private set; }
        public Reactive.Bindings.ReactiveProperty<bool> MaxNumberOfVideoIsEnabled { get; private set; }

        public BandWidthPreferenceTabVM(PersistenceManager persistenceManager) : base(persistenceManager)
        {
            // Runs the base class's SavePreference and ignores the command argument.
            _ApplyBandWidthPreferenceCommand = new DelegateCommand(x =>
            {
                SavePreference();
            });

            TabIsEnabled = new Reactive.Bindings.ReactiveProperty<bool>(true, Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            BandWidthSettingIsEnabled = new Reactive.Bindings.ReactiveProperty<bool>(true, Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            MaxNumberOfVideoIsEnabled = new Reactive.Bindings.ReactiveProperty<bool>(true, Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // Both sources raise their current value on subscribe, so CombineLatest fires at once
            // and the false seed is replaced by true. After that, false and true give true, and
            // both false give false, with each change logged at INFO.
            PreTabIsEnabled =
                Reactive.Bindings.ReactiveProperty.ToReactiveProperty<bool>(
                    System.Reactive.Linq.Observable.CombineLatest(
                        BandWidthSettingIsEnabled,
                        MaxNumberOfVideoIsEnabled,
                        (a, b) => a | b
                    ).Do(x => Logging.Instance.Log(VM5LoggingBase.Level.INFO, "BandWidthPreferenceTabVM.PreTabIsEnabled changed to {0}.", x))
                , false, Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        }
    }
}
