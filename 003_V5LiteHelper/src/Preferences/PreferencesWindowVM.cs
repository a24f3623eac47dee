/*
 * View model for the preferences window. It holds the server, network, bandwidth and account view
 * models and turns their commands into window-level events. Applying or resetting the server URL
 * while logged in first switches to tab index 3 and runs the logout command, then raises
 * ServerURLChanged. Applying network settings raises NetworkPreferenceChanged. LoadAllPreference
 * reloads the three preference view models and raises PreferenceLoaded, which the window uses to
 * refresh its password box. The window icon and title are chosen once, at construction, from the
 * configured log level.
 */
using Reactive.Bindings;
using System;
using System.Reactive.Linq;
using V5Lite;
using V5Lite.Preferences;
using V5LiteCommon.Logging;

namespace V5LiteHelper.Preferences
{
    /// <summary>
    /// 環境設定ウィンドウのViewModel
    /// </summary>
    public class PreferencesWindowVM : BindableBase, IDisposable
    {
        /// <summary>
        /// サーバ設定用のViewModel
        /// </summary>
        public ServerPreferenceVM ServerPreferenceVM { get; private set; }

        /// <summary>
        /// ネットワーク設定用のViewModel
        /// </summary>
        public NetworkPreferenceVM NetworkPreferenceVM { get; private set; }

        /// <summary>
        /// 環境設定内の帯域設定用ViewModel（タブの名称が、DR-Awareと分かれているので分けた）
        /// </summary>
        public BandWidthPreferenceTabVM BandWidthPreferenceVM { get; private set; }

        /// <summary>
        /// アカウント設定用のViewModel
        /// </summary>
        public AccountInfoVM AccountInfoVM { get; private set; }

        /// <summary>
        /// 選択中のタブのインデックス
        /// </summary>
        public ReactiveProperty<int> SelectedIndex { get; private set; }

        /// <summary>
        /// 設定値がロードされた時に発行されるイベントです。
        /// </summary>
        public event Action<ServerPreferenceVM, NetworkPreferenceVM, BandWidthPreferenceTabVM> PreferenceLoaded;

        /// <summary>
        /// サーバURLが変更されたときに発行されるイベントです。
        /// </summary>
        public event Action ServerURLChanged;

        /// <summary>
        /// ネットワーク情報が変更されたときに発行されるイベントです。
        /// </summary>
        public event Action NetworkPreferenceChanged;

        /// <summary>
        /// ウィンドウのアイコンの画像ファイルへのパス
        /// </summary>
        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();

        /// <summary>
        /// ウィンドウのタイトル名
        /// </summary>
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serverPreferenceVM"></param>
        /// <param name="networkPreferenceVM"></param>
        /// <param name="bandWidthPreferenceVM"></param>
        /// <param name="accountInfoVM"></param>
        public PreferencesWindowVM(
            ServerPreferenceVM serverPreferenceVM,
            NetworkPreferenceVM networkPreferenceVM,
            BandWidthPreferenceTabVM bandWidthPreferenceVM,
            AccountInfoVM accountInfoVM)
        {
            // All four child view models are required. The exception is thrown before any field is
            // set or any subscription is made.
            if (serverPreferenceVM == null)
            {
                throw new ArgumentNullException("ServerPreferenceVM is null.");
            }

            if (networkPreferenceVM == null)
            {
                throw new ArgumentNullException("NetworkPreferenceVM is null.");
            }

            if (bandWidthPreferenceVM == null)
            {
                throw new ArgumentNullException("BandWidthPreferenceVM is null.");
            }

            if (accountInfoVM == null)
            {
                throw new ArgumentNullException("AccountInfoVM is null.");
            }

            this.ServerPreferenceVM = serverPreferenceVM;
            this.NetworkPreferenceVM = networkPreferenceVM;
            this.BandWidthPreferenceVM = bandWidthPreferenceVM;
            this.AccountInfoVM = accountInfoVM;

            //サーバURLが変更されたら
            serverPreferenceVM.ApplyServerURLCommand.Merge(serverPreferenceVM.ResetServerURLCommand).Subscribe(x=>
            {
                // Merge routes both the apply and the reset button through this one handler. When
                // logged in, the logout command is executed before ServerURLChanged is raised.
                if (accountInfoVM.IsLogin.Value == true)
                {
                    // ログイン中ならタブをアカウントにしておく
                    this.SelectedIndex.Value = 3;
                    // ログアウトしておく
                    accountInfoVM.LogoutWidhSettingChangeCommand.Execute();
                }
                // The null check skips raising the event when nothing has subscribed.
                if(ServerURLChanged != null)
                {
                    ServerURLChanged();
                }
            });

            //ネットワーク設定が変更されたら
            networkPreferenceVM.ApplyCommand.Subscribe(x =>
            {

                // Raised on every apply, whether or not any value actually changed.
                if (NetworkPreferenceChanged != null)
                {
                    NetworkPreferenceChanged();
                }
            });

            // Created after the subscriptions above; those handlers only use it when a command
            // runs, which is after construction.
            this.SelectedIndex = new ReactiveProperty<int>(0, ReactivePropertyMode.Default);

            // The log level is read once here, so changing it later does not update the icon or
            // the title.
            if (new LogSettingManager().GetLogLevel() == LogLevel.DEBUG)
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                WindowTitle.Value = V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " " + WindowTitleAdjuster.CreateWindowTitle(V5LiteCommon.Properties.Resources.LABEL_WINDOW_PREFERENCE);
            }
            else
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = WindowTitleAdjuster.CreateWindowTitle(V5LiteCommon.Properties.Resources.LABEL_WINDOW_PREFERENCE);
            }
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~PreferencesWindowVM()
        {
            // The finalizer passes false, so an overriding Dispose(bool) must not touch managed
            // objects in that case.
            Dispose(false);
        }

        /// <summary>
        /// リソースの解放を行う。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// リソースの解放を行うのは、継承先でも行うようにする。
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
        }


        /// <summary>
        /// 設定値をロードして反映
        /// </summary>
        public void LoadAllPreference()
        {
            // Loaded in order: server, network, then bandwidth. AccountInfoVM is not reloaded
            // here.
            this.ServerPreferenceVM.LoadPreference();
            this.NetworkPreferenceVM.LoadPreference();
            this.BandWidthPreferenceVM.LoadPreference();

            //読み込んだ時のイベント発行
            if (this.PreferenceLoaded != null)
            {
                // Raised only after all three have loaded, so handlers read fresh values.
                this.PreferenceLoaded(this.ServerPreferenceVM, this.NetworkPreferenceVM, this.BandWidthPreferenceVM);
            }
        }
    }
}
