/*
 * Exposes a RoomListFeature's login state to a view and offers login and logout commands. The
 * constructor starts an auto-login on a pool thread without awaiting it. It then derives IsLogin
 * and LoginId from the feature's observables, and those two properties are the ones registered in
 * Disposable. The login command delegates to the window-opening command passed in by the caller.
 * Both logout commands set LogoutMessage first and then run the feature's Logout on a background
 * task, differing only in the message they show.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using V5LiteHelper.RoomList;

namespace V5LiteHelper
{
    public class AccountInfoVM : IDisposable
    {
        private V5LiteHelper.RoomList.RoomListFeature roomListFeature;

        public ReadOnlyReactiveProperty<bool> IsLogin { get; private set; }
        public ReadOnlyReactiveProperty<string> LoginId { get; private set; }
        public ReactiveCommand LoginButtonCommand { get; private set; }
        public ReactiveCommand LogoutButtonCommand { get; private set; }
        public ReactiveCommand LogoutWidhSettingChangeCommand { get; private set; }
        public ReactiveProperty<string> LogoutMessage { get; private set; }
        public ReactiveCommand ResetLogoutMessage { get; private set; }

        #region dispose

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// The finalizer passes false, so Disposable is left alone there and is only released
        /// through an explicit Dispose call.
        /// </summary>
        ~AccountInfoVM()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// AccountInfoVM construcntor
        /// </summary>
        /// <param name="roomListFeature"></param>
        /// <param name="openLoginWindowCommand"></param>
        public AccountInfoVM(V5LiteHelper.RoomList.RoomListFeature roomListFeature, ReactiveCommand openLoginWindowCommand)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] AccountInfoVM");
            this.roomListFeature = roomListFeature;

            //自動ログイン
            Task.Run(() =>
            {
                // Wait blocks only this pool thread. The result is written to the log and nothing
                // else, so the constructor returns before auto-login ends, and any change in login
                // state reaches the view through LoginStatus.
                Task<TryAutoLoginResult> tryAutoLoginResult = roomListFeature.TryAutoLogin();
                tryAutoLoginResult.Wait();
                Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  Application_Startup roomListFeature.TryAutoLogin Result : {0} ", tryAutoLoginResult.Result);
            });

            // IsLogin is true only while LoginStatus equals LoginState.IsLoggedIn. Every other
            // state maps to false.
            this.IsLogin = roomListFeature.LoginStatus
                                    .Select(x => x == LoginState.IsLoggedIn)
                                    .ToReadOnlyReactiveProperty()
                                    .AddTo(Disposable);

            // A local property follows the feature's property, so disposing this view model only
            // ends its own subscription and leaves the shared property alive.
            this.LoginId = roomListFeature.CurrentUserId
                                    .ToReadOnlyReactiveProperty()
                                    .AddTo(Disposable);

            // Starts with the login-request text. ResetLogoutMessage restores the same text after
            // the environment-change message has been shown.
            this.LogoutMessage = new ReactiveProperty<string>(V5LiteCommon.Properties.Resources.LABEL_LOGIN_REQUEST_MESSAGE_WITH_SETTINGWINDOW);
            this.ResetLogoutMessage = new ReactiveCommand();
            this.ResetLogoutMessage.Subscribe(_ =>
            {
                this.LogoutMessage.Value = V5LiteCommon.Properties.Resources.LABEL_LOGIN_REQUEST_MESSAGE_WITH_SETTINGWINDOW;
            });

            this.LoginButtonCommand = new ReactiveCommand();
            this.LoginButtonCommand.Subscribe(_ =>
            {
                // Opening the login window is left to the command supplied by the caller. This
                // view model only logs and forwards the request.
                Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  AccountInfoVM LoginButtonCommand");
                //Open ログインウインドウ.
                openLoginWindowCommand.Execute();
            });

            this.LogoutButtonCommand = new ReactiveCommand();
            this.LogoutButtonCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  AccountInfoVM LogoutButtonCommand");
                // The message is set on the calling thread before the background logout begins, so
                // it is already in place when the login state changes.
                this.LogoutMessage.Value = V5LiteCommon.Properties.Resources.LABEL_LOGIN_REQUEST_MESSAGE_WITH_SETTINGWINDOW;
                Task.Run(() =>
                {
                    // Logout is called with true for the argument marked fCheckConference. Reading
                    // Result blocks this background task until the logout finishes, so the log
                    // line carries the final outcome.
                    Task<bool> logoutTask = roomListFeature.Logout(/*fCheckConference*/ true);
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  roomListFeature.Logout Result : {0} ", logoutTask.Result);
                });
            });

            this.LogoutWidhSettingChangeCommand = new ReactiveCommand();
            this.LogoutWidhSettingChangeCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  AccountInfoVM LogoutWidhSettingChangeCommand");
                // Same logout as LogoutButtonCommand, but the message tells the user the logout
                // was caused by a change in environment settings.
                this.LogoutMessage.Value = V5LiteCommon.Properties.Resources.LABEL_ACCOUNT_INFO_LOGOUT_BECAUSE_OF_ENVIRONMENT_SETTING_CHANGE;
                Task.Run(() =>
                {
                    Task<bool> logoutTask = roomListFeature.Logout(/*fCheckConference*/ true);
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "  roomListFeature.Logout Result : {0} ", logoutTask.Result);
                });
            });

            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] AccountInfoVM");
            return;
        }
    }
}
