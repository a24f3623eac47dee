/*
 * Backs the debug mode window, which hosts the disaster recovery tab. It relays that tab's events:
 * it restarts the helper application when settings are saved and raises CloseRequired when the tab
 * is canceled. The title and icon follow the stored log level at construction. Disposing this view
 * model also disposes the tab view model it was given.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Reactive.Bindings.Notifiers;
using System;
using System.Reactive.Disposables;

namespace V5LiteHelper
{

    /// <summary>
    /// DebugMode設定画面用DataContext
    /// </summary>
    public class DebugModeWindowVM : IDisposable
    {

        // MARK:: Exposed Properties - 各種ViewModel保持

        /// <summary>
        /// DR設定タブ用ViewModel
        /// </summary>
        public DebugModeWindowsDRTabVM DRTabVM { get; set; }

        // MARK:: Exposed Properties - UI要素用プロパティ

        /// <summary>
        /// 設定項目-アイコンパス
        /// </summary>
        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>(@"/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico");

        /// <summary>
        /// 設定項目-ウィンドウタイトル
        /// </summary>
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>("DebugMode");

        // MARK: アクション通知

        /// <summary>
        /// ウィンドウCloseリクエスト発行通知
        /// </summary>
        public event Action CloseRequired;

        // MARK:: 内部処理用変数

        /// <summary>
        /// ヘルパーアプリケーション
        /// </summary>
        private App HelperApp { get; set; }

        /// <summary>
        /// ReactiveProperttyの破棄オブジェクト
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        // MARK:: 初期化処理

        public DebugModeWindowVM(App app, DebugModeWindowsDRTabVM drTabVM)
        {
            // Both arguments are required and are checked in the order app, then drTabVM.
            if (app == null)
            {
                throw new System.ArgumentNullException("app");
            }
            HelperApp = app;

            if (drTabVM == null)
            {
                throw new System.ArgumentNullException("drTabVM");
            }

            DRTabVM = drTabVM;
            // Connects the tab's OK outcome to a restart and its Cancel outcome to a close
            // request.
            DRTabVM.SettingsChanged += OnDRSettingsChanged;
            DRTabVM.Canceled += OnDRCanceled;


            V5Lite.LogSettingManager logSettingManager = new V5Lite.LogSettingManager();
            // Overwrites the initializer defaults: only a DEBUG level keeps the debug icon and
            // puts the debug log label in front of the title.
            if (V5LiteCommon.Logging.LogLevel.DEBUG == logSettingManager.GetLogLevel())
            {
                IconSource.Value = @"/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                WindowTitle.Value = V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " DebugMode";
            }
            else
            {
                IconSource.Value = @"/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = "DebugMode";
            }
        }

        private void OnDRSettingsChanged()
        {
            // Helperアプリ再起動
            HelperApp.IsPerformRestart = true;
            // Sets the restart flag before exiting, the same order AppInfoWindowVM uses after
            // changing the log level.
            HelperApp.StartExit();
        }

        private void OnDRCanceled()
        {
            // Raised only when a listener is attached; with none, canceling leaves the window as
            // it is.
            if (CloseRequired != null)
            {
                CloseRequired();
            }
        }

        public void RestartApp()
        {
        }

        /// <summary>
        /// 終端
        /// </summary>
        ~DebugModeWindowVM()
        {
            Dispose(false);
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 内部向け破棄
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(Boolean diposing)
        {
            if (diposing)
            {
                // This view model owns the tab view model, so disposing it disposes the tab as
                // well.
                if (DRTabVM != null)
                {
                    DRTabVM.Dispose();
                }
                Disposable.Dispose();
            }
        }

    }
}
