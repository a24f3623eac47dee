/*
 * Edits the disaster recovery settings (feature switch, portal address and service status site
 * address) through an IPersistenceManager. Values are loaded once, at construction. The reset
 * buttons change only the bound values, and nothing is written until OK, which saves all three and
 * then raises SettingsChanged. Cancel writes nothing and only raises Canceled, leaving the
 * listener, such as DebugModeWindowVM, to close the window.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
namespace V5LiteHelper
{

    /// <summary>
    /// DisasterRecovery設定画面VM
    /// </summary>
    public class DebugModeWindowsDRTabVM : IDisposable
    {
        // MARK : 画面設定実行時のイベント

        /// <summary>
        /// 設定変更処理実行
        /// </summary>
        public event Action SettingsChanged;

        /// <summary>
        /// キャンセル処理
        /// </summary>
        public event Action Canceled;

        // MARK:: Exposed Properties

        /// <summary>
        /// 設定-DR機能 ON/OFF
        /// </summary>
        public ReactiveProperty<bool> IsEnableDRFeature { get; private set; }

        /// <summary>
        /// 設定-DRポータルTargetアドレス
        /// </summary>
        public ReactiveProperty<string> TargetPortalAddress { get; private set; }

        /// <summary>
        /// 設定-DRサビスステータスサイト
        /// </summary>
        public ReactiveProperty<string> TargetServiceStatusSiteAddress { get; private set; }

        /// <summary>
        /// DRターゲットサイトアドレス初期化ボタン押下時処理
        /// </summary>
        public ReactiveCommand ResetTargetPortalAddressButtonCommand { get; private set; }

        /// <summary>
        /// DRサービスステータスサイトアドレス初期化ボタン押下時処理
        /// </summary>
        public ReactiveCommand ResetTargetServiceStatusSiteAddressButtonCommand { get; private set; }

        /// <summary>
        /// OKボタン押下時
        /// </summary>
        public ReactiveCommand OkButtonCommand { get; private set; }

        /// <summary>
        /// キャンセルボタン押下時
        /// </summary>
        public ReactiveCommand CancelButtonCommand { get; private set; }

        // MARK:: アプリケーション情報

        /// <summary>
        /// アプリケーション永続化マネージャ
        /// </summary>
        private V5Lite.IPersistenceManager PersistenceManager { get; set; }

        /// <summary>
        /// ReactiveProperttyの破棄オブジェクト
        /// </summary>
        private CompositeDisposable RxDisposable { get; } = new CompositeDisposable();

        // MARK: 初期化と破棄

        public DebugModeWindowsDRTabVM(V5Lite.IPersistenceManager persistenceManager)
        {
            // A persistence manager is required because both the load at the end of the
            // constructor and the save on OK go through it.
            if (persistenceManager == null)
            {
                throw new ArgumentNullException("persistenceManager");
            }

            PersistenceManager = persistenceManager;

            // Each property is added to RxDisposable, so disposing this view model disposes all
            // three.
            IsEnableDRFeature = new ReactiveProperty<bool>()
                .AddTo(RxDisposable);

            TargetPortalAddress = new ReactiveProperty<string>()
                .AddTo(RxDisposable);

            TargetServiceStatusSiteAddress = new ReactiveProperty<string>()
                .AddTo(RxDisposable);

            // The properties must exist before LoadSettings runs, since it writes into them; that
            // is why the load comes last in the constructor.
            ResetTargetPortalAddressButtonCommand = new ReactiveCommand();
            ResetTargetPortalAddressButtonCommand.Subscribe(_ => ResetTargetPortalAddress());

            ResetTargetServiceStatusSiteAddressButtonCommand = new ReactiveCommand();
            ResetTargetServiceStatusSiteAddressButtonCommand.Subscribe(_ => ResetTargetServiceStatusSiteAddress());

            OkButtonCommand = new ReactiveCommand();
            OkButtonCommand.Subscribe(_ => {
                ApplySettings();
            });

            CancelButtonCommand = new ReactiveCommand();
            CancelButtonCommand.Subscribe(_ => Cancel());

            // 設定ロード
            LoadSettings();
        }

        /// <summary>
        /// 終端
        /// </summary>
        ~DebugModeWindowsDRTabVM()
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
                RxDisposable.Dispose();
            }
        }

        // MARK: アクション処理

        private void ResetTargetPortalAddress()
        {
            // Sets only the bound value. The address reaches the persistence manager only if OK is
            // pressed afterwards.
            TargetPortalAddress.Value = "https://portal.example";
        }

        private void ResetTargetServiceStatusSiteAddress()
        {
            TargetServiceStatusSiteAddress.Value = "https://status.example";
        }

        private void ApplySettings()
        {
            // Saving comes before the notification because the listener may restart the app, and
            // the restarted app reads the stored values.
            SaveSettings();

            // 設定変更通知
            if (SettingsChanged != null)
            {
                SettingsChanged();
            }
        }

        private void Cancel()
        {
            // Edited values stay unsaved, so storage keeps what was there before the window
            // opened.
            if (Canceled != null)
            {
                Canceled();
            }
        }

        /// <summary>
        /// 設定情報のロード
        /// </summary>
        private void LoadSettings()
        {
            // Called only from the constructor, so storage changes made later are not reflected in
            // an open window.
            IsEnableDRFeature.Value = PersistenceManager.GetEnableDRFeature();
            TargetPortalAddress.Value = PersistenceManager.GetDRTargetPortalAddress();
            TargetServiceStatusSiteAddress.Value = PersistenceManager.GetDRServiceStatusSiteAddress();
        }

        /// <summary>
        /// 設定情報のセーブ
        /// </summary>
        private void SaveSettings()
        {
            // All three values are written on every OK, whether or not they were edited.
            PersistenceManager.SetEnableDRFeature(IsEnableDRFeature.Value);
            PersistenceManager.SetDRTargetPortalAddress(TargetPortalAddress.Value);
            PersistenceManager.SetDRServiceStatusSiteAddress(TargetServiceStatusSiteAddress.Value);
        }

    }
}
