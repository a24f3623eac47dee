/*
 * Presents stored network and proxy settings as bindable properties, works out which fields can be
 * edited, and writes edits back. The constructor builds the input properties, the enable flags and
 * a watcher on IsSecure and UseSystemProxy, then loads the stored values. Applying saves the
 * values and then executes ApplyCommand, so listeners act on what was persisted. The
 * NetworkPreference instance is the shared state: loading and the proxy watcher read it, and
 * saving writes it.
 */
using System;
using System.Windows.Input;
using V5Lite;
using V5Lite.Preferences;
using V5LiteCommon;
using V5LiteCommon.Network;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace V5LiteHelper.Preferences
{
    public class NetworkPreferenceVM : BindableBase,IDisposable
    {
        ICommand applyNetworkPreferenceCommand;

        /// <summary>
        /// Holds the nine input properties so that Dispose releases them together.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ReactiveProperty<bool> UseTCP { get; private set; }
        public ReactiveProperty<bool> UseProxySetting { get; private set; }
        public ReactiveProperty<bool> IsSecure { get; private set; }
        public ReactiveProperty<bool> UseSystemProxy { get; private set; }
        public ReactiveProperty<string> ServerName { get; private set; }
        public ReactiveProperty<string> PortNumber { get; private set; }
        public ReactiveProperty<bool> UsePasswordAuthentication { get; private set; }
        public ReactiveProperty<string> UserName { get; private set; }
        public ReactiveProperty<string> Password { get; set; }

        public ReadOnlyReactiveProperty<bool> IsUseSystemProxyEnabled { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsServerNameEnabled { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsPortNumberEnabled { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsUsePasswordAuthenticationEnabled { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsUserNameEnabled { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsPasswordEnabled { get; private set; }

        public ReactiveCommand ApplyCommand { get; private set; }

        /// <summary>
        /// Backing store for every load and save; it is created once in the constructor.
        /// </summary>
        NetworkPreference networkPreference;

        /// <summary>
        /// Fills the host and port fields. With the system proxy on, it reloads the stored
        /// preference to get the current ServerURL and asks Proxy.GetSystemSetting for that URL.
        /// With it off, it restores the stored manual values, so unsaved edits to these two fields
        /// are replaced.
        /// </summary>
        private void UpdateProxyInfo()
        {
            if (this.UseSystemProxy.Value)
            {
                networkPreference.Load();
                var proxyInfo = V5LiteCommon.Network.Proxy.GetSystemSetting(this.networkPreference.ServerURL);
                this.ServerName.Value = proxyInfo.Host;
                this.PortNumber.Value = proxyInfo.Port;
            }
            else
            {
                this.ServerName.Value = this.networkPreference.ServerName;
                this.PortNumber.Value = this.networkPreference.PortNumber;
            }
        }

        public ICommand ApplyNetworkSettingCommand { get { return applyNetworkPreferenceCommand; } }

        public NetworkPreferenceVM(PersistenceManager persistenceManager)
        {
            this.networkPreference = new NetworkPreference(persistenceManager);
            this.UseTCP = new ReactiveProperty<bool>().AddTo(Disposable);
            this.UseProxySetting = new ReactiveProperty<bool>().AddTo(Disposable);
            this.IsSecure = new ReactiveProperty<bool>().AddTo(Disposable);
            this.UseSystemProxy = new ReactiveProperty<bool>().AddTo(Disposable);
            this.ServerName = new ReactiveProperty<string>().AddTo(Disposable);
            this.PortNumber = new ReactiveProperty<string>().AddTo(Disposable);
            this.UsePasswordAuthentication = new ReactiveProperty<bool>().AddTo(Disposable);
            this.UserName = new ReactiveProperty<string>().AddTo(Disposable);
            this.Password = new ReactiveProperty<string>().AddTo(Disposable);
            // Runs UpdateProxyInfo when either flag changes, ignoring the combined value. It also
            // runs once on subscription, because the properties raise their current value then.
            Observable.CombineLatest(IsSecure, UseSystemProxy, (secure, system) => secure || system)
                .Subscribe(_ => UpdateProxyInfo());

            this.IsUseSystemProxyEnabled = this.UseProxySetting.ToReadOnlyReactiveProperty(false, Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // Both properties share one instance, enabled only when a proxy is used and it is not
            // the system one; proxy on with system proxy on gives false.
            this.IsServerNameEnabled = 
            this.IsPortNumberEnabled = Observable.CombineLatest(this.UseProxySetting, this.UseSystemProxy, 
                (proxy,sysProxy)=>proxy && !sysProxy ).ToReadOnlyReactiveProperty(false, Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.IsUsePasswordAuthenticationEnabled = this.UseProxySetting.ToReadOnlyReactiveProperty(false, Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // User name and password share one instance, enabled only when both the proxy and
            // password authentication are on.
            this.IsUserNameEnabled =
            this.IsPasswordEnabled = Observable.CombineLatest(this.UseProxySetting, this.UsePasswordAuthentication,
                (useProxy, useAuth) => useProxy & useAuth).ToReadOnlyReactiveProperty(false, Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // Loads after the flags exist, so the derived properties and the proxy watcher react
            // to the loaded values.
            LoadPreference();
            applyNetworkPreferenceCommand = new DelegateCommand(ApplyNetworkPreference);
            ApplyCommand = new ReactiveCommand();
        }

        ~NetworkPreferenceVM()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the explicit Dispose path releases what Disposable holds; the finalizer passes
        /// false and releases nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if(diposing) Disposable.Dispose();
        }

        /// <summary>
        /// Reloads from storage and discards edits; does nothing if no preference object exists.
        /// </summary>
        public void LoadPreference()
        {
            if (this.networkPreference != null)
            {
                this.networkPreference.Load();

                InitializeProperties();
            }
        }

        /// <summary>
        /// Saves first, so anything executing on ApplyCommand reads the persisted settings.
        /// </summary>
        void ApplyNetworkPreference(object obj)
        {
            this.SavePreference();
            ApplyCommand.Execute();
        }

        /// <summary>
        /// Order matters: setting UseSystemProxy triggers UpdateProxyInfo, which overwrites host
        /// and port, so the normalized host and port are assigned afterwards and win. IsSecure is
        /// always reset to false here.
        /// </summary>
        void InitializeProperties()
        {
            UseTCP.Value = this.networkPreference.UseTCP;
            UseProxySetting.Value = this.networkPreference.UseProxySetting;
            var normalizedProxySettings = V5LiteCommon.Network.Proxy.GetNormalizedProxySettings(this.networkPreference.ServerURL, this.networkPreference);
            IsSecure.Value = false;
            UseSystemProxy.Value = normalizedProxySettings.UseSystemProxy;
            ServerName.Value = normalizedProxySettings.ProxyInfo.Host;
            PortNumber.Value = normalizedProxySettings.ProxyInfo.Port;
            UsePasswordAuthentication.Value = normalizedProxySettings.UsePasswordAuthentication;
            UserName.Value = normalizedProxySettings.UserId;
            Password.Value = normalizedProxySettings.Password;
        }

        void SavePreference()
        {
            this.networkPreference.UseTCP = this.UseTCP.Value;
            this.networkPreference.UseProxySetting = this.UseProxySetting.Value;
            this.networkPreference.IsSecure = this.IsSecure.Value;
            this.networkPreference.UseSystemProxy = this.UseSystemProxy.Value;

            // With the system proxy on, the shown host and port came from the system setting, so
            // they are not stored and the saved manual values are kept.
            if (!this.UseSystemProxy.Value)
            {
                this.networkPreference.ServerName = this.ServerName.Value;
                this.networkPreference.PortNumber = this.PortNumber.Value;
            }

            // Credentials are written even when authentication is off, so they survive toggling
            // it.
            this.networkPreference.UsePasswordAuthentication = this.UsePasswordAuthentication.Value;
            this.networkPreference.UserName = this.UserName.Value;
            this.networkPreference.Password = this.Password.Value;
            this.networkPreference.Save();
        }
    }
}
