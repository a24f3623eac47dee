/*
 * Decides whether the app should use its normal server, a disaster-recovery (DR) server, or
 * neither, based on a service-status headline fetched by CheckServiceStatusAsync. Each fetched
 * headline is stored in latestServiceStatusHeadline, or null when its primary URL is invalid or it
 * could not be fetched. From there, reactive pipelines feed the mode state machine, the incident
 * properties and ServerURL. Mode moves through transitional Switching states: a DR switch waits
 * for SwitchToDRMode, and a normal switch completes at once unless a resolved local incident
 * exists, in which case it waits for SwitchToNormalMode. ServerURL combines headline and mode and
 * falls back to the saved network preference.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using V5LiteCommon;
using V5LiteCommon.Models;
using System.Threading;
using System.Threading.Tasks;
using V5Lite;
using V5Lite.Preferences;

namespace V5LiteHelper.DR
{
    /// <summary>
    /// DRを考慮した機能を提供するクラス.
    /// </summary>
    public class DRAwareFeature : IDisposable
    {
        /// <summary>
        /// 管理対象のIPersistenceManager.
        /// </summary>
        private readonly IPersistenceManager persistenceManager;

        /// <summary>
        /// 管理対象のサービスステータス取得機能を提供するインスタンス.
        /// </summary>
        private readonly IServiceStatusFeature serviceStatusFeature;

        /// <summary>
        /// 各Primitive型のReactivePropetyを管理するインスタンス.
        /// </summary>
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        /// <summary>
        /// Last published headline, or null; every derived property is built from this one source.
        /// </summary>
        private readonly ReactiveProperty<Headline> latestServiceStatusHeadline;
        /// <summary>
        /// Set from the headline only when its state is OK, and cleared by CleanupLocalIncidents.
        /// </summary>
        private readonly ReactiveProperty<IncidentInfo> resolvedLocalIncident;
        /// <summary>
        /// Current state of the DR state machine; starts as Disabled.
        /// </summary>
        private readonly ReactiveProperty<Mode> mode;
        /// <summary>
        /// A count of one lets only one CheckServiceStatusAsync run at a time.
        /// </summary>
        private readonly SemaphoreSlim checkServiceStatusAsyncSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Guards the read-then-write of mode in UpdateDRAwareMode and the two Switch methods.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// ServerURL.
        /// </summary>
        public ReadOnlyReactiveProperty<string> ServerURL { get; private set; }

        /// <summary>
        /// DRへの切り替えが必要な場合は最新のシステム情報、それ以外はnull.
        /// </summary>
        public ReadOnlyReactiveProperty<Headline> ServiceStatusHeadline { get; private set; }

        /// <summary>
        /// 最新のシステム情報が正常(state=200)の場合は解消したローカルのIncident、それ以外はnull.
        /// </summary>
        public ReadOnlyReactiveProperty<IncidentInfo> ResolvedIncident { get; private set; }

        /// <summary>
        /// ResolvedLocalIncidentが変わればそれを通知.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> HasResolvedIncident { get; private set; }

        /// <summary>
        /// 最新のシステム情報の先頭のIncidentに対応するローカルのIncident.
        /// </summary>
        public ReadOnlyReactiveProperty<IncidentInfo> PreferredIncident { get; private set; }

        /// <summary>
        /// ServerURL更新フラグ.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsSwitchingMode { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsSwitchingToNormalMode { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsSwitchingToDRMode { get; private set; }

        /// <summary>
        /// サーバ種別フラグ.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsDRMode { get; private set; }

        /// <summary>
        /// Three steady states plus three transitional ones; the transitional states are what
        /// IsSwitchingMode reports.
        /// </summary>
        private enum Mode
        {
            Disabled,
            Normal,
            DR,
            SwitchingToDisabled,
            SwitchingToNormal,
            SwitchingToDR,
        }

        public DRAwareFeature(IPersistenceManager persistenceManager, IServiceStatusFeature serviceStatusFeature)
        {
            if (persistenceManager == null)
            {
                throw new ArgumentNullException("persistenceManager");
            }

            if (serviceStatusFeature == null)
            {
                throw new ArgumentNullException("serviceStatusFeature");
            }

            this.persistenceManager = persistenceManager;
            this.serviceStatusFeature = serviceStatusFeature;

            latestServiceStatusHeadline = new ReactiveProperty<Headline>().AddTo(disposable);
            resolvedLocalIncident = new ReactiveProperty<IncidentInfo>().AddTo(disposable);
            // Passes the headline through only when a DR switch is required, otherwise null.
            ServiceStatusHeadline = latestServiceStatusHeadline.Select(UpdateServiceStatusHeadline).ToReadOnlyReactiveProperty().AddTo(disposable);
            // Subscribed before UpdateDRAwareMode, so the resolved incident it reads reflects the
            // same headline.
            latestServiceStatusHeadline.Subscribe(UpdateResolvedLocalIncidents).AddTo(disposable);
            ResolvedIncident = resolvedLocalIncident.ToReadOnlyReactiveProperty().AddTo(disposable);
            HasResolvedIncident = resolvedLocalIncident.Select(UpdateHasResolvedLocalIncident).ToReadOnlyReactiveProperty().AddTo(disposable);
            PreferredIncident = latestServiceStatusHeadline.Select(UpdatePreferredIncident).ToReadOnlyReactiveProperty().AddTo(disposable);

            // Must exist before the next subscription, because a ReactiveProperty replays its
            // current value on subscribe and calls UpdateDRAwareMode at once.
            mode = new ReactiveProperty<Mode>(Mode.Disabled).AddTo(disposable);
            latestServiceStatusHeadline.Subscribe(UpdateDRAwareMode).AddTo(disposable);
            // DistinctUntilChanged makes each flag notify only on a real change, e.g.
            // SwitchingToNormal then Normal gives true once, then false once.
            IsSwitchingToNormalMode = mode.Select(x => x == Mode.SwitchingToNormal).DistinctUntilChanged().ToReadOnlyReactiveProperty().AddTo(disposable);
            IsSwitchingToDRMode = mode.Select(x => x == Mode.SwitchingToDR).DistinctUntilChanged().ToReadOnlyReactiveProperty().AddTo(disposable);
            IsDRMode = mode.Select(x => x == Mode.DR).DistinctUntilChanged().ToReadOnlyReactiveProperty().AddTo(disposable);

            // Recomputed whenever the headline or the mode changes. For example, a headline
            // requiring DR gives the preference URL while mode is SwitchingToDR, and SecondaryURL
            // once mode becomes DR.
            ServerURL = latestServiceStatusHeadline.CombineLatest(mode, UpdateServerURL).DistinctUntilChanged().ToReadOnlyReactiveProperty().AddTo(disposable);
            ServerURL.DistinctUntilChanged().Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFO, "DRAwareFeature ServerURL:{0}", x);
            }).AddTo(disposable);

            // True in any of the three transitional modes.
            IsSwitchingMode = mode.Select(x => x == Mode.SwitchingToDisabled || x == Mode.SwitchingToNormal || x == Mode.SwitchingToDR).DistinctUntilChanged().ToReadOnlyReactiveProperty().AddTo(disposable);
        }

        /// <summary>
        /// Disctructor.
        /// </summary>
        ~DRAwareFeature()
        {
            // Passes false so the managed subscriptions are left untouched during finalization.
            Dispose(false);
        }

        /// <summary>
        /// Dispose the resource.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose the resource.
        /// </summary>
        /// <param name="diposing">Indicates if the method is called explicitly.</param>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Runs for each published headline and decides the transition. When DR is required, the
        /// mode moves to SwitchingToDR and waits for SwitchToDRMode. When normal is required, the
        /// mode passes through SwitchingToNormal and goes straight on to Normal only if there is no
        /// resolved local incident. Otherwise, any non-Disabled mode is pulsed through
        /// SwitchingToDisabled to Disabled.
        /// </summary>
        private void UpdateDRAwareMode(Headline headline)
        {
            lock (lockObject)
            {
                var currentMode = mode.Value;
                var incidnet = resolvedLocalIncident.Value;
                if (IsSwitchingToDRRequired(headline))
                {
                    if (currentMode != Mode.DR)
                    {
                        mode.Value = Mode.SwitchingToDR;
                    }
                }
                else if (IsSwitchingToNormalRequired(headline))
                {
                    if (currentMode != Mode.Normal)
                    {
                        if (currentMode != Mode.SwitchingToNormal)
                        {
                            mode.Value = Mode.SwitchingToNormal;
                        }

                        // The incident value was read before any mode change; while it is
                        // non-null, the mode stays at SwitchingToNormal.
                        if (incidnet == null)
                        {
                            mode.Value = Mode.Normal;
                        }
                    }
                }
                else
                {
                    if (currentMode != Mode.Disabled)
                    {
                        // Two back-to-back assignments, so subscribers see IsSwitchingMode turn
                        // true and then false.
                        mode.Value = Mode.SwitchingToDisabled;
                        mode.Value = Mode.Disabled;
                    }
                }
            }
        }

        /// <summary>
        /// Forces Normal whatever the headline says, always going through SwitchingToNormal first
        /// so the switching flags fire.
        /// </summary>
        public void SwitchToNormalMode()
        {
            lock (lockObject)
            {
                if (mode.Value != Mode.SwitchingToNormal)
                {
                    mode.Value = Mode.SwitchingToNormal;
                }

                mode.Value = Mode.Normal;
            }
        }

        /// <summary>
        /// Forces DR the same way, going through SwitchingToDR first.
        /// </summary>
        public void SwitchToDRMode()
        {
            lock (lockObject)
            {
                if (mode.Value != Mode.SwitchingToDR)
                {
                    mode.Value = Mode.SwitchingToDR;
                }

                mode.Value = Mode.DR;
            }
        }

        /// <summary>
        /// ローカルに保存されているIncidentを解消する.
        /// </summary>
        public void CleanupLocalIncidents()
        {
            // Resolves every stored local incident and clears resolvedLocalIncident, which turns
            // HasResolvedIncident false; the mode is left unchanged.
            var localIncidents = serviceStatusFeature.GetAllLocalIncidents();
            serviceStatusFeature.CleanupLocalIncidents(localIncidents);
            resolvedLocalIncident.Value = null;
        }

        /// <summary>
        /// Maps only the headline's first incident to its local counterpart; a null headline or an
        /// empty or null incident list gives null.
        /// </summary>
        private IncidentInfo UpdatePreferredIncident(Headline latestServiceStatusHeadline)
        {
            if (latestServiceStatusHeadline == null)
            {
                // 最新のシステム情報が取得できていない場合
                return null;
            }

            if (latestServiceStatusHeadline.Incidents == null ||
                latestServiceStatusHeadline.Incidents.Length < 1)
            {
                // 事故発生中で、Incidentが発生していない場合
                return null;
            }

            // 先頭のみを取得する
            return serviceStatusFeature.GetLoacalIncident(latestServiceStatusHeadline.Incidents[0]);
        }

        /// <summary>
        /// Returns SecondaryURL only when DR is required and mode is DR. Returns PrimaryURL only
        /// when the state is OK and mode is Normal. Any other pairing, such as state OK with mode
        /// SwitchingToNormal, falls back to the persisted URL.
        /// </summary>
        private string UpdateServerURL(Headline latestServiceStatusHeadline, Mode mode)
        {
            if (IsSwitchingToDRRequired(latestServiceStatusHeadline) && mode == Mode.DR)
            {
                return latestServiceStatusHeadline.SecondaryURL;
            }

            if (IsSwitchingToNormalRequired(latestServiceStatusHeadline) && mode == Mode.Normal)
            {
                return latestServiceStatusHeadline.PrimaryURL;
            }

            // A new preference object is loaded on every evaluation, so the stored value is read
            // fresh each time.
            var networkPreference = new NetworkPreference(persistenceManager);
            networkPreference.Load();
            return networkPreference.ServerURL;
        }

        /// <summary>
        /// Any state other than OK, or a null headline, clears the resolved incident.
        /// </summary>
        private void UpdateResolvedLocalIncidents(Headline latestServiceStatusHeadline)
        {
            if (latestServiceStatusHeadline != null &&
                     latestServiceStatusHeadline.State == Headline.StateOK)
            {
                resolvedLocalIncident.Value = serviceStatusFeature.GetResolvedLocalIncident();
            }
            else
            {
                resolvedLocalIncident.Value = null;
            }
        }

        private bool UpdateHasResolvedLocalIncident(IncidentInfo resolvedLocalIncident)
        {
            return (resolvedLocalIncident != null);
        }

        /// <summary>
        /// A headline whose primary URL fails validation is published as null, the same as a failed
        /// fetch.
        /// </summary>
        private void UpdateLatestServiceStatusHeadline(Headline headline)
        {
            if (HeadlineUtil.IsPrimaryURLValid(headline))
            {
                latestServiceStatusHeadline.Value = headline;
            }
            else
            {
                latestServiceStatusHeadline.Value = null;
            }
        }

        /// <summary>
        /// True when the current mode already matches what the headline demands; a null headline
        /// always allows continuing.
        /// </summary>
        private bool CanContinue(Headline headline)
        {
            if (headline == null)
            {
                return true;
            }

            var currentMode = mode.Value;
            if (IsSwitchingToDRRequired(headline))
            {
                return currentMode == Mode.DR;
            }
            else if (IsSwitchingToNormalRequired(headline))
            {
                return currentMode == Mode.Normal;
            }
            else
            {
                return currentMode == Mode.Disabled;
            }
        }

        /// <summary>
        /// The mode is read before awaiting, and CanContinue runs before the headline is published,
        /// so the result reflects the state before this headline's transitions. Local incidents are
        /// updated first, so subscribers fired by publishing read the updated store.
        /// </summary>
        private async Task<bool> CheckServiceStatusAsyncInternal()
        {
            var currentMode = mode.Value;
            var latestHeadline = await serviceStatusFeature.GetHeadline();
            var canContinue = false;

            if (latestHeadline == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "DRAwareFeature#CheckServiceStatusAsync Could not get Headline.json");
                // With no headline, the process continues only if the mode is already Disabled;
                // publishing null then moves any other mode to Disabled.
                canContinue = (currentMode == Mode.Disabled);
                UpdateLatestServiceStatusHeadline(null);
            }
            else
            {
                canContinue = CanContinue(latestHeadline);
                await serviceStatusFeature.UpdateLocalIncidents(latestHeadline);
                UpdateLatestServiceStatusHeadline(latestHeadline);
            }

            if (!canContinue)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "DRAwareFeature#CheckServiceStatusAsync ServerURL:{0} cannot continue the current process");
            }

            return canContinue;
        }

        /// <summary>
        /// Serializes checks through the semaphore, so overlapping calls run one after another
        /// instead of interleaving mode updates.
        /// </summary>
        public async Task<bool> CheckServiceStatusAsync()
        {
            await checkServiceStatusAsyncSemaphore.WaitAsync();
            try
            {
                return await CheckServiceStatusAsyncInternal();
            }
            finally
            {
                // Released in a finally block, so later calls can proceed even when the check throws.
                checkServiceStatusAsyncSemaphore.Release();
            }
        }

        /// <summary>
        /// DRサーバの稼働状態で、メインメニューのサーバ種別（データ送受信経路が正常か）に使用するフラグを取得する。
        /// </summary>
        private bool IsSwitchingToDRRequired(Headline headline)
        {
            // Logs before the null check, so a null headline is also traced.
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "DRAwareFeature#IsSwitchingToDRRequired state: {0}, secondaryURL: {1}", headline?.State, headline?.SecondaryURL);

            if (headline == null)
            {
                return false;
            }

            return HeadlineUtil.IsSwitchingToDRRequired(headline);
        }

        private bool IsSwitchingToNormalRequired(Headline headline)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "DRAwareFeature#IsSwitchingToNormalRequired state: {0}, secondaryURL: {1}", headline?.State, headline?.SecondaryURL);

            if (headline == null)
            {
                return false;
            }

            // Normal only requires state OK; callers test DR first, so DR wins when both hold.
            return headline.State == Headline.StateOK;
        }

        /// <summary>
        /// Used for ServiceStatusHeadline: a non-null value means a DR switch is required.
        /// </summary>
        private Headline UpdateServiceStatusHeadline(Headline headine)
        {
            if (IsSwitchingToDRRequired(headine))
            {
                return headine;
            }

            return null;
        }
    }
}
