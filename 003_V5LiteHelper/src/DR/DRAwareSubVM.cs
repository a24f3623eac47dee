/*
 * Turns a DRAwareFeature's observable state into UI-bindable reactive properties and commands for
 * a service-status panel and incident popups. Feature streams are moved onto the UI dispatcher and
 * then wrapped as read-only properties, and each command either calls a feature action or changes
 * local state. The only state owned here is the flag that requests the incident-detail popup. The
 * commands set and clear that flag, and it is also cleared whenever the preferred incident becomes
 * null. IsPreventBorderVisible joins the three popup flags. Dispose releases the subscriptions
 * gathered in the composite.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using V5LiteCommon.Models;
using System.Reactive.Linq;

namespace V5LiteHelper.DR
{
    public class DRAwareSubVM : IDisposable
    {
        private readonly DRAwareFeature drAwareFeature;
        private readonly ReactiveProperty<bool> isIncidentDetailPopupOpenRequested;
        /// <summary>
        /// Holds the command subscriptions, the null-incident subscription and the combined border
        /// property, and is released in Dispose(true).
        /// </summary>
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        public ReadOnlyReactiveProperty<Headline> ServiceStatusHeadline { get; set; }
        public ReadOnlyReactiveProperty<bool> IsServiceStatusPanelVisible { get; private set; }

        /// <summary>
        /// ステータスパネルの詳細ボタンを押されたことしめす。
        /// </summary>
        public ReactiveCommand IncidentDetailButtonCommand { get; private set; }

        /// <summary>
        /// 詳細を取得するメッセージサービス/定期メンテナンスの情報を取得します。
        /// </summary>
        public ReadOnlyReactiveProperty<IncidentInfo> IncidentDetail { get; private set; }

        /// <summary>
        /// フェイルオーバーのお知らせポップアップを表示するかどうか。
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsInformIncidentPopupOpen { get; private set; }

        /// <summary>
        /// 送られてきた障害情報の「ユーザへの影響 - なし」を押されたか
        /// </summary>
        public ReactiveCommand InformOkCommand { get; private set; }

        /// <summary>
        /// 詳細を表示するかどうか。ポップアップかもしれないし、詳細パネルかもしれない。
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsIncidentDetailPopupOpen { get; private set; }

        /// <summary>
        /// 詳細パネルのクローズボタンを押されたことしめす。
        /// </summary>
        public ReactiveCommand IncidentDetailPanelCloseButtonCommand { get; private set; }

        /// <summary>
        /// 障害復旧をお知らせのポップアップを表示するかどうか。
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsResolvedPopupOpen { get; private set; }

        /// <summary>
        /// 復旧された障害情報を取得します。
        /// </summary>
        public ReadOnlyReactiveProperty<IncidentInfo> ResolvedIncident { get; private set; }

        /// <summary>
        /// 障害復旧をお知らせのポップアップの「OK」が押されたことをしめす。
        /// </summary>
        public ReactiveCommand ResolvedOkCommand { get; private set; }

        /// <summary>
        /// 障害報告・復旧報告のポップアップが表示されている装置
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsPreventBorderVisible { get; private set; }

        public DRAwareSubVM(DRAwareFeature drAwareFeature)
        {
            // The constructor reads the feature's streams at once, so a null feature is rejected
            // before any use.
            if (drAwareFeature == null) { throw new ArgumentNullException("drAwareFeature"); }
            this.drAwareFeature = drAwareFeature;

            // ObserveOnUIDispatcher delivers feature values on the UI thread, where bound views
            // can read them.
            this.ServiceStatusHeadline = this.drAwareFeature.ServiceStatusHeadline.ObserveOnUIDispatcher().ToReadOnlyReactiveProperty();
            this.IsServiceStatusPanelVisible = this.drAwareFeature.IsDRMode.ObserveOnUIDispatcher().ToReadOnlyReactiveProperty();

            this.IncidentDetailButtonCommand = new ReactiveCommand();
            this.IncidentDetailButtonCommand.Subscribe(_ => this.ShowIncidentDetail())
                .AddTo(this.disposable);
            this.IncidentDetail = this.drAwareFeature.PreferredIncident.ObserveOnUIDispatcher().ToReadOnlyReactiveProperty();

            this.IsInformIncidentPopupOpen = this.drAwareFeature.IsSwitchingToDRMode.ObserveOnUIDispatcher().ToReadOnlyReactiveProperty();
            this.InformOkCommand = new ReactiveCommand();
            this.InformOkCommand.Subscribe(_ => this.SwitchToDRMode())
                .AddTo(this.disposable);

            // Unlike the other popup flags, which mirror the feature, this one is driven locally
            // by the detail and close commands.
            this.isIncidentDetailPopupOpenRequested = new ReactiveProperty<bool>();
            // Only a null incident acts here, forcing the detail view closed. A non-null incident
            // never opens it; only IncidentDetailButtonCommand does.
            this.drAwareFeature.PreferredIncident.ObserveOnUIDispatcher().Where(x => x == null)
                .Subscribe(x => this.isIncidentDetailPopupOpenRequested.Value = false)
                .AddTo(this.disposable);
            this.IsIncidentDetailPopupOpen = this.isIncidentDetailPopupOpenRequested.ToReadOnlyReactiveProperty();
            this.IncidentDetailPanelCloseButtonCommand = new ReactiveCommand();
            this.IncidentDetailPanelCloseButtonCommand.Subscribe(_ => this.CloseIncidentDetail())
                .AddTo(this.disposable);

            this.IsResolvedPopupOpen = this.drAwareFeature.IsSwitchingToNormalMode.ObserveOnUIDispatcher().ToReadOnlyReactiveProperty();
            this.ResolvedOkCommand = new ReactiveCommand();
            this.ResolvedOkCommand.Subscribe(_ => this.OnInformedResolvedIncidents())
                .AddTo(this.disposable);
            this.ResolvedIncident = this.drAwareFeature.ResolvedIncident.ObserveOnUIDispatcher().ToReadOnlyReactiveProperty();

            // True while any of the three popups is open. For example, inform false, detail true
            // and resolve false gives true, and all false gives false.
            this.IsPreventBorderVisible = IsInformIncidentPopupOpen
                .CombineLatest(IsIncidentDetailPopupOpen, IsResolvedPopupOpen, (inform, detail, resolve) => inform || detail || resolve)
                .ToReadOnlyReactiveProperty()
                .AddTo(this.disposable);
        }

        /// <summary>
        /// Dispose(false) does nothing, so the subscriptions are released only by an explicit
        /// Dispose.
        /// </summary>
        ~DRAwareSubVM()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Managed subscriptions are touched only on the disposing path, because during
        /// finalization they may already have been collected.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.disposable.Dispose();
            }
        }

        private void SwitchToDRMode()
        {
            // Acknowledging the failover notice asks the feature to enter DR mode.
            this.drAwareFeature.SwitchToDRMode();
        }

        private void ShowIncidentDetail()
        {
            this.isIncidentDetailPopupOpenRequested.Value = true;
        }

        private void CloseIncidentDetail()
        {
            this.isIncidentDetailPopupOpenRequested.Value = false;
        }

        private void OnInformedResolvedIncidents()
        {
            // Confirming the resolved notice first clears the local incidents and then switches
            // the feature back to normal mode.
            this.drAwareFeature.CleanupLocalIncidents();
            this.drAwareFeature.SwitchToNormalMode();
        }
    }
}
