/*
 * Code-behind for the preferences window. It keeps the password box in step with the network view
 * model and checks a proxy by sending one asynchronous HTTP request to the configured server URL
 * through it. SettingButton_Click hands a proxy-enabled setup to CheckProxy, which validates the
 * inputs and builds the request kept in the shared webRequest field. StartWebRequest shows the
 * progress panel and begins the request. FinishWebRequest runs on a callback thread and posts all
 * its UI changes to the dispatcher. NetworkCheckCancel_Click aborts that same request, and closing
 * the window only hides it, so the instance is reused.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace V5LiteHelper.Preferences
{
    public partial class PreferencesWindow : Window
    {
        // 接続確認用
        private HttpWebRequest webRequest;

        public PreferencesWindow()
        {
            // Builds the controls declared in XAML; the DataContext, and with it the view model,
            // is assigned later, which triggers Window_DataContextChanged.
            InitializeComponent();
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            // Cancelling the close keeps this window object alive so it can be shown again; only
            // its visibility changes.
            e.Cancel = true;

            // ログアウトメッセージを初期化
            PreferencesWindowVM vm = this.DataContext as PreferencesWindowVM;
            if(vm != null)
            {
                // Clears the account tab's logout message when the window is hidden, so it does
                // not linger into the next visit.
                vm.AccountInfoVM.ResetLogoutMessage.Execute();
            }
        }

        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PreferencesWindowVM vm = this.DataContext as PreferencesWindowVM;
            if (vm != null)
            {
                // PasswordBox.Password is not a dependency property and cannot be bound, so each
                // edit is copied into the view model here. DataContextChanged and PreferenceLoaded
                // copy the value in the other direction.
                vm.NetworkPreferenceVM.Password.Value = password.Password;
            }
        }


        #region Network Preference

        /// <summary>
        /// VMの情報が変更されたときに行う処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PreferencesWindowVM vm = this.DataContext as PreferencesWindowVM;
            if (vm != null)
            {
                // The box is filled from the view model when it is first attached, before any
                // PreferenceLoaded event has fired.
                password.Password = vm.NetworkPreferenceVM.Password.Value;
                // The handler is added once for each view model object that becomes the
                // DataContext.
                vm.PreferenceLoaded += VM_PreferenceLoaded;
            }
        }

        /// <summary>
        /// 設定ファイルを読み込んだ時の処理
        /// </summary>
        private void VM_PreferenceLoaded(
            ServerPreferenceVM serverPreferenceVM, 
            NetworkPreferenceVM networkPreferenceVM, 
            BandWidthPreferenceTabVM bandWidthPreferenceTabVM)
        {
            // Reloading settings clears proxy errors left on screen and refreshes the password
            // box, which binding alone would not update.
            HideAllErrorMessage();

            password.Password = networkPreferenceVM.Password.Value;
        }

        /// <summary>
        /// 接続確認
        /// </summary>
        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            // エラー表示を初期化
            HideAllErrorMessage();

            PreferencesWindowVM vm = this.DataContext as PreferencesWindowVM;

            if (vm != null)
            {
                
                // A check runs only when the proxy option is on and both server name and port are
                // non-empty. In every other case the click does nothing here.
                if (vm.NetworkPreferenceVM.UseProxySetting.Value == true)
                {
                    //プロキシを使用しない場合、入力値に関わらず設定継続

                    // プロキシサーバを使用する場合、入力値チェック
                    if (!string.IsNullOrEmpty(vm.NetworkPreferenceVM.ServerName.Value) && !string.IsNullOrEmpty(vm.NetworkPreferenceVM.PortNumber.Value))
                    {
                        //プロキシサーバを使用する場合は、接続確認を行う
                        CheckProxy(vm);
                    }
                }
            }
        }

        /// <summary>
        /// プロキシサーバの接続確認を行う
        /// </summary>
        private void CheckProxy(PreferencesWindowVM vm)
        {
            // プロキシ指定のチェック処理

            // 接続先URLを PreferencesWindowVM の ServerPreferenceVM.ServerURL から取得
            string requestUri = vm.ServerPreferenceVM.ServerURL.Value;

            // プロキシ指定方法に応じて形成
            if (vm.NetworkPreferenceVM.ServerName.Value == string.Empty)
            {
                // サーバ名入力なし
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "CheckProxy() ServerName is Empty.");
                // Any failed check ends the method before a request is created, so webRequest
                // keeps its previous value.
                ShowConnectionFailedMessage();
                return;
            }

            if (vm.NetworkPreferenceVM.PortNumber.Value == string.Empty)
            {
                // ポート番号入力なし
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "CheckProxy() PortNumber is Empty.");
                ShowConnectionFailedMessage();
                return;
            }

            //認証指定あり時
            if (vm.NetworkPreferenceVM.UsePasswordAuthentication.Value == true)
            {
                //ユーザー名、パスワードが未入力時
                if (vm.NetworkPreferenceVM.UserName.Value == string.Empty)
                {
                    // ユーザー名入力なし
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "CheckProxy() UserName is Empty.");
                    // Missing user name and missing password both show the same credentials
                    // message in the ProxyAuthError area.
                    ShowUserPassSettingMessage();
                    return;
                }
                if (vm.NetworkPreferenceVM.Password.Value == string.Empty)
                {
                    // パスワード入力なし
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "CheckProxy() Password is Empty.");
                    ShowUserPassSettingMessage();
                    return;
                }
            }

            // URLチェック
            Uri requestUriObj;
            // A relative or malformed server URL stops the check with the connection-failed
            // message.
            if (!Uri.TryCreate(requestUri, UriKind.Absolute, out requestUriObj))
            {
                // サーバURL入力値エラー
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "ChackProxy() ServerURL is invalid.");
                ShowConnectionFailedMessage();
                return;
            }

            // サーバ名チェック
            WebProxy requestProxyObj;
            try
            {
                requestProxyObj = new WebProxy(vm.NetworkPreferenceVM.ServerName.Value + @":" + vm.NetworkPreferenceVM.PortNumber.Value);
            }
            catch (System.FormatException)
            {
                // プロキシサーバ名/ポート入力値エラー
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "ChackProxy() ProxyServerName and/or ProxyServerPort is invalid.");
                ShowConnectionFailedMessage();
                return;
            }

            // 接続方式はHTTPのみ
            if (requestProxyObj.Address.Scheme != "http")
            {
                // プロキシサーバ名入力値エラー
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "ChackProxy() ProxyServerName Scheme is invalid.");
                ShowConnectionFailedMessage();
                return;
            }


            // プロキシ情報の取得
            webRequest = (HttpWebRequest)WebRequest.Create(requestUriObj);
            // Turns off connection reuse, so each check opens its own connection through the
            // proxy.
            webRequest.KeepAlive = false;
            webRequest.Proxy = requestProxyObj;

            //ユーザー名パスワードありの場合
            if (vm.NetworkPreferenceVM.UsePasswordAuthentication.Value == true)
            {
                // The typed user name and password are used only when authentication is enabled.
                webRequest.Proxy.Credentials = new NetworkCredential(vm.NetworkPreferenceVM.UserName.Value, vm.NetworkPreferenceVM.Password.Value);
            }
            else
            {
                // Without explicit authentication, the current Windows user's default credentials
                // are offered to the proxy.
                webRequest.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "CheckProxy() Proxy:{0}", webRequest.Proxy);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "CheckProxy() RequestURL:{0}", requestUri);

            // Webとの通信
            StartWebRequest();
        }

        /// <summary>
        /// Web通信開始リクエスト。
        /// </summary>
        private void StartWebRequest()
        {
            // BeginGetResponseメソッドを呼ぶ直前でないと、キャンセルボタンが効かない
            ShowConnectionCheckProgress();
            // The response arrives on a thread-pool callback, and no state object is passed.
            // FinishWebRequest reaches the request through the webRequest field, which is also
            // what the cancel button aborts.
            webRequest.BeginGetResponse(
                new AsyncCallback(FinishWebRequest),
                null
            );
        }

        /// <summary>
        /// Web通信完了時処理。
        /// </summary>
        private void FinishWebRequest(IAsyncResult result)
        {
            HttpWebResponse webResult = null;

            // 「このスレッドは、オブジェクトを所有していないため、
            // ターゲットのオブジェクトを呼び出し中に例外が発生しました。」対策。
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Posted first, so the progress panel is hidden whatever the outcome. The callback
                // thread cannot touch the controls directly.
                HideConnectionCheckProgress();
            }));
            try
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "FinishWebRequest() call GetResponse");
                // EndGetResponse rethrows any failure of the request as a WebException, which the
                // catch below handles.
                webResult = webRequest.EndGetResponse(result) as HttpWebResponse;
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "FinishWebRequest() StatusCode:{0}, StatusDescription:{1}",
                    webResult.StatusCode, webResult.StatusDescription);

                // ProxyAuthenticationRequired:プロキシ認証エラー
                if (webResult.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // プロキシ認証エラーを表示
                        ShowProxyAuthFailedMessage();
                    }));

                }
            }
            catch (WebException webEx)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "FinishWebRequest() catch GetResponse");

                // ProtocolError means the server sent an error status. Its URI and status are
                // logged from the response carried by the exception.
                if (webEx.Status == WebExceptionStatus.ProtocolError)
                {
                    // 例外内よりレスポンス情報の取得
                    HttpWebResponse webResponse = webEx.Response as HttpWebResponse;
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "FinishWebRequest() ResponseURI:{0}", webResponse.ResponseUri);
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "FinishWebRequest() StatusCode:{0}, StatusDescription:{1}",
                        webResponse.StatusCode, webResponse.StatusDescription);
                }
                else
                {
                    // 上記以外のエラー
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "FinishWebRequest() Message:{0}", webEx.Message);
                }

                // ストリーム取得前にキャンセルしたとき
                if (webEx.Status != WebExceptionStatus.RequestCanceled)
                {
                    // エラー内のレスポンスがあり、プロキシ認証が必要だった場合のみ独自エラー表示
                    HttpWebResponse webResponse = webEx.Response as HttpWebResponse;
                    // A request aborted by the cancel button surfaces as RequestCanceled and shows
                    // no error. Any other failure shows the proxy authentication message when the
                    // response is a 407, and otherwise the connection-failed message with the
                    // server URL.
                    if (webResponse != null && webResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // プロキシ認証エラーを表示
                            ShowProxyAuthFailedMessage();
                        }));
                    }
                    else
                    {
                        // それ以外の場合はサーバ接続エラー表示
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ShowConnectionFailedMessage();
                        }));
                    }
                }
            }
            finally
            {
                // The response is closed on every path, releasing the connection even when only
                // the status was read.
                if (webResult != null)
                {
                    webResult.Close();
                }
            }
        }

        /// <summary>
        /// 接続確認画面（中止ボタンのみ）を表示
        /// </summary>
        private void ShowConnectionCheckProgress()
        {
            // While the check runs, the settings panel is hidden but keeps its layout space, and
            // only the progress panel with its cancel button is visible.
            networkCheckStackPanel.Visibility = Visibility.Visible;
            networkSettingStackPanel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 接続確認画面（中止ボタンのみ）を表示を除去
        /// </summary>
        private void HideConnectionCheckProgress() 
        {
            // The progress panel is collapsed rather than hidden, so it takes no layout space once
            // the check ends.
            networkCheckStackPanel.Visibility = Visibility.Collapsed;
            networkSettingStackPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// プロキシ認証エラーを表示する
        /// </summary>
        private void ShowProxyAuthFailedMessage()
        {
            ProxyAuthError.Visibility = Visibility.Visible;
            // The authentication failure text comes from shared resources and takes no format
            // arguments.
            ProxyAuthError.Text = V5LiteCommon.Properties.Resources.NETWORKSETTING_PROXY_AUTH_FAILED;
        }

        /// <summary>
        /// サーバに接続できないエラーを表示する
        /// </summary>
        private void ShowConnectionFailedMessage()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "[In] showConnectionFailedMessage()");
            string url = string.Empty;

            PreferencesWindowVM vm = this.DataContext as PreferencesWindowVM;
            if (vm != null)
            {
                // The server URL is inserted into the message when a view model is attached.
                // Otherwise an empty string is used.
                url = vm.ServerPreferenceVM.ServerURL.Value;
            }

            ProxySettingError.Visibility = Visibility.Visible;
            ProxySettingError.Text = string.Format(V5LiteCommon.Properties.Resources.NETWORKSETTING_CONNECTION_FAILED, url);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "[Out] showConnectionFailedMessage()");
        }

        /// <summary>
        /// プロキシサーバの認証情報の入力不備を伝えるエラーを表示する
        /// </summary>
        private void ShowUserPassSettingMessage()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "[In] showUserPassSettingMessage()");
            string url = string.Empty;

            PreferencesWindowVM vm = this.DataContext as PreferencesWindowVM;
            if (vm != null)
            {
                url = vm.ServerPreferenceVM.ServerURL.Value;
            }

            // Shares the ProxyAuthError element with the authentication failure message, so only
            // one of the two texts is visible at a time.
            ProxyAuthError.Visibility = Visibility.Visible;
            ProxyAuthError.Text = string.Format(V5LiteCommon.Properties.Resources.NETWORKSETTING_USERPASS_SETTING, url);
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.WARN, "[Out] showUserPassSettingMessage()");
        }

        /// <summary>
        /// 表示されているエラーメッセージを除去
        /// </summary>
        private void HideAllErrorMessage()
        {
            ProxySettingError.Visibility = Visibility.Collapsed;
            // Both error areas are collapsed, so they take no space until one is shown again.
            ProxyAuthError.Visibility = Visibility.Collapsed;
        }

        // <summary>
        // 接続確認の中止ボタン
        // </summary>
        private void NetworkCheckCancel_Click(object sender, RoutedEventArgs e)
        {
            // Abort makes the pending EndGetResponse throw a WebException with RequestCanceled,
            // which FinishWebRequest ignores. The panel is restored here directly so the settings
            // reappear at once.
            webRequest.Abort();
            HideConnectionCheckProgress();
        }

        #endregion

    }
}
