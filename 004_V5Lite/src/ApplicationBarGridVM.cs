/*
 * Exposes the application bar's bindable state to a view. It holds a visibility flag and an
 * elapsed-time-only flag that mirrors the conference feature's contact-center mode. A menu-open
 * flag drives the menu button's tooltip text, and a command opens the audio control window. All
 * wiring happens in the constructor, and the derived properties are registered in a composite
 * disposable that Dispose releases.
 */
using V5LiteCommon;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using V5Lite.AudioControl;
using V5Lite.Models;

namespace V5Lite
{
    public class ApplicationBarGridVM : IDisposable
    {
        /// <summary>
        /// Source of the conference, audio-control and settings features used here; set once in the
        /// constructor.
        /// </summary>
        private readonly RXLibVM5 rxLibVM5;
        /// <summary>
        /// This field and the window below are created together on the first OpenAudioControl call
        /// and kept for reuse, so both stay null until then.
        /// </summary>
        private AudioControlWindowVM audioControlWindowVM;
        private AudioControlWindow audioControlWindow;
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// 「アプリケーションバーが見えているかどうか」
        /// </summary>
        public ReactiveProperty<bool> IsApplicationBarVisible { get; private set; }
        /// <summary>
        /// 経過時間のみを表示する
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsElapsedTimeOnly { get; private set; }
        /// <summary>
        /// 制御メニューが開かれているかどうか
        /// </summary>
        public ReactiveProperty<bool> MenuButtonIsChecked { get; private set; }
        /// <summary>
        /// 制御メニューボタンの ToolTip テキスト
        /// </summary>
        public ReactiveProperty<string> MenuButtonToolTipText { get; private set; }
        /// <summary>
        /// 音声制御を開くコマンド
        /// </summary>
        public ReactiveCommand OpenAudioControlCommand { get; private set; } = new ReactiveCommand();

        public ApplicationBarGridVM(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ApplicationBarGridVM");
            this.rxLibVM5 = rxLibVM5;

            IsElapsedTimeOnly
                = this.rxLibVM5.ConferenceFeature.IsContactCenterMode
                .ToReadOnlyReactiveProperty();

            // This subscription only logs each change on the UI dispatcher; the bound value itself
            // comes from the property above.
            IsElapsedTimeOnly
                .ObserveOnUIDispatcher()
                .Subscribe(x =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  ApplicationBarGridVM IsElapsedTimeOnly x : {0}", x);
                });

            // Starts true, so the bar is shown until something sets it false.
            IsApplicationBarVisible =
                new ReactiveProperty<bool>(true)
                .AddTo(Disposable);

            MenuButtonIsChecked = new ReactiveProperty<bool>(false);

            // The tooltip follows the checked state: with the initial false it holds the open-menu
            // text, and setting MenuButtonIsChecked to true switches it to the close-menu text.
            MenuButtonToolTipText
                = MenuButtonIsChecked
                .Select(isChecked =>
                    isChecked ?
                    V5LiteCommon.Properties.Resources.CLOSE_MENU_TOOL_TIP_TEXT:
                    V5LiteCommon.Properties.Resources.OPEN_MENU_TOOL_TIP_TEXT
                )
                .Do(text =>
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "ApplicationBarGridVM#MenuButtonToolTipText : {0}", text)
                )
                .ToReactiveProperty()
                .AddTo(Disposable);

            OpenAudioControlCommand
                .Subscribe(_ => OpenAudioControl());
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ApplicationBarGridVM");
        }

        ~ApplicationBarGridVM()
            => Dispose(false);

        public void Dispose()
            => Dispose(true);

        /// <summary>
        /// Only an explicit Dispose call (disposing true) releases the composite; the finalizer
        /// passes false and touches no managed objects.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// 音声制御画面を開きます。
        /// </summary>
        private void OpenAudioControl()
        {
            // The window and its view model are built once; later calls reuse the same instances.
            if (audioControlWindow == null)
            {
                audioControlWindowVM = new AudioControlWindowVM(rxLibVM5.AudioControlFeature, rxLibVM5.SettingsFeature);
                audioControlWindow = new AudioControlWindow(audioControlWindowVM);
            }
            // Each call reactivates the view model, then makes the window visible and brings it to
            // the front, in that order.
            audioControlWindowVM.Activate();
            audioControlWindow.Visibility = System.Windows.Visibility.Visible;
            audioControlWindow.Activate();
        }

    }
}
