/*
 * View model for the server URL setting, backed by a ServerPreference persisted through the given
 * persistence manager. The constructor loads the saved URL into ServerURL. The apply command
 * writes the current ServerURL back and saves it; the reset command first replaces ServerURL with
 * a fixed default and then saves. PreferencesWindowVM merges both commands to react to URL
 * changes.
 */
using System;
using System.Reactive.Disposables;
using Reactive.Bindings;
using V5Lite;
using V5Lite.Preferences;

namespace V5LiteHelper.Preferences
{
    /// <summary>
    /// サーバ設定用ViewModel
    /// </summary>
    public class ServerPreferenceVM : BindableBase, IDisposable
    {
        private ServerPreference serverPreference;

        /// <summary>
        /// サーバURLの「適用」ボタンを押したときのコマンド。
        /// </summary>
        public ReactiveCommand ApplyServerURLCommand { get; private set; }

        /// <summary>
        /// サーバURLの「デフォルト」ボタンを押したときのコマンド。
        /// </summary>
        public ReactiveCommand ResetServerURLCommand { get; private set; }

        /// <summary>
        /// サーバのURL
        /// </summary>
        public ReactiveProperty<string> ServerURL { get; private set; }
        /// <summary>
        /// Disposed only by an explicit Dispose call, never from the finalizer.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServerPreferenceVM(PersistenceManager persistenceManager)
        {
            serverPreference = new ServerPreference(persistenceManager);
            this.ServerURL = new ReactiveProperty<string>();

            this.ApplyServerURLCommand = new ReactiveCommand();
            // Saves whatever ServerURL currently holds.
            this.ApplyServerURLCommand.Subscribe(_ => {
                SavePreference();
            });
            this.ResetServerURLCommand = new ReactiveCommand();
            this.ResetServerURLCommand.Subscribe(_ => {
                // The default is written into ServerURL before saving, so it is both shown and
                // persisted at once.
                ServerURL.Value = "https://meeting-service.example";
                SavePreference();
            });

            //起動時に設定値の読み込み
            LoadPreference();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ServerPreferenceVM()
        {
            //破棄（ファイナライザによる）
            Dispose(false);
        }

        /// <summary>
        /// リソースの解放を行う。
        /// </summary>
        public void Dispose()
        {
            //リソース破棄（利用者による）
            Dispose(true);
        }

        /// <summary>
        /// リソースの解放を行う継承先でも、親の解放処理を行うようにすることで、確実な破棄を行います。
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            // Managed objects are released only on an explicit Dispose, because during
            // finalization they may already have been collected.
            if (diposing)
            {
                // マネージドしているリソースの破棄
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// 設定値の読み込み
        /// </summary>
        public void LoadPreference()
        {
            if (serverPreference != null)
            {
                serverPreference.Load();
                // Load runs before the read, so ServerURL shows the persisted value and any
                // unsaved edit is discarded.
                this.ServerURL.Value = serverPreference.ServerURL;
            }
        }

        /// <summary>
        /// 設定値の保存
        /// </summary>
        private void SavePreference()
        {
            // No validation is done here; an empty or malformed URL is stored as is.
            serverPreference.ServerURL = this.ServerURL.Value;
            serverPreference.Save();
        }
    }
}
