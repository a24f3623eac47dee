/*
 * Runs a connection check and turns its outcome into window content. The constructor subscribes to
 * four result streams of a ConnectionCheckFeature and executes CheckCommand at once, which shows
 * the progress state and starts the feature. When the feature reports success, network error,
 * server busy or connection failure, the matching Show method fills the message and button
 * properties, wires Button1 to CloseCommand and raises one of four visibility flags. For server
 * busy it also wires Button2 to a retry through CheckCommand. Subscriptions between the flags keep
 * them mutually exclusive, and Dispose aborts the feature and releases the result subscriptions.
 */
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using V5Lite;
using V5LiteHelper.ConnectionCheck;
using V5LiteCommon.Properties;

namespace V5LiteHelper
{
    public class ConnectionCheckWindowVM : IDisposable
    {
        /// <summary>
        /// Set once at the end of the constructor, choosing the debug icon and prefixed title when
        /// the configured log level is DEBUG.
        /// </summary>
        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();

        /// <summary>生成したオブジェクトを保持する入れ物</summary>
        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        /// <summary>
        /// Stays null when the constructor receives null: then no result stream is subscribed,
        /// Execute is never called, the progress state stays shown and every error code falls back
        /// to its CheckErrorCode default.
        /// </summary>
        private ConnectionCheckFeature connectionCheckFeature;

        /// <summary>
        /// Holds the current Button2 subscription so a repeated server-busy result can replace it
        /// rather than add a second retry handler.
        /// </summary>
        private IDisposable retrySubscription;

        public ReactiveCommand CheckCommand { get; set; }
        public ReactiveCommand CloseCommand { get; set; }

        /// <summary>
        /// One of these four flags is true at any time: ShowProgress starts true, and setting any
        /// flag true clears the other three.
        /// </summary>
        public ReactiveProperty<bool> ShowProgress { get; set; }
        public ReactiveProperty<bool> ShowOneButtonMessage { get; set; }
        public ReactiveProperty<bool> ShowOneButtonMessageWithHyperLink { get; set; }
        public ReactiveProperty<bool> ShowTowButtonMessage { get; set; }

        /// <summary>
        /// Message1 and Message2 are filled by every Show method. Message3, Message4 and
        /// LinkMessage are filled only by ShowConnectionFailedMessage, and Button2Label only by
        /// ShowServerBusyMessage.
        /// </summary>
        public ReactiveProperty<string> Message1 { get; set; }
        public ReactiveProperty<string> Message2 { get; set; }
        public ReactiveProperty<string> Message3 { get; set; }
        public ReactiveProperty<string> Message4 { get; set; }
        public ReactiveProperty<string> LinkMessage { get; set; }
        public ReactiveProperty<string> Button1Label { get; set; }
        public ReactiveProperty<string> Button2Label { get; set; }

        public ReactiveCommand HyperLinkCommand { get; set; }
        public ReactiveCommand Button1Command { get; set; }
        public ReactiveCommand Button2Command { get; set; }

        public ConnectionCheckWindowVM(ConnectionCheckFeature connectionCheckFeature)
        {
            Logging.Instance.Log(Logging.Level.Info, "[In] ConnectionCheckWindowVM");

            if (connectionCheckFeature != null)
            {
                this.connectionCheckFeature = connectionCheckFeature;

                // Only these four feature subscriptions go into Disposable, so they are the ones
                // released by Dispose.
                this.connectionCheckFeature.ConnectionFailed.Subscribe(_ =>
                {
                    ShowConnectionFailedMessage();
                }).AddTo(Disposable);

                this.connectionCheckFeature.NetworkError.Subscribe(_ =>
                {
                    ShowNetworkErrorMessage();
                }).AddTo(Disposable);

                this.connectionCheckFeature.ServerBusy.Subscribe(_ =>
                {
                    ShowServerBusyMessage();
                }).AddTo(Disposable);

                this.connectionCheckFeature.Success.Subscribe(_ =>
                {
                    ShowConnectionCheckSuccessMessage();
                }).AddTo(Disposable);
            }

            Message1 = new ReactiveProperty<string>();
            Message2 = new ReactiveProperty<string>();
            Message3 = new ReactiveProperty<string>();
            Message4 = new ReactiveProperty<string>();
            LinkMessage = new ReactiveProperty<string>();
            Button1Label = new ReactiveProperty<string>();
            Button2Label = new ReactiveProperty<string>();

            Button1Command = new ReactiveCommand();
            Button2Command = new ReactiveCommand();
            HyperLinkCommand = new ReactiveCommand();

            HyperLinkCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(Logging.Level.Info, "  ConnectionCheckWindowVM HyperLinkCommand");

                try
                {
                    // Both the feature and its LinkURL value may be absent; in either case the
                    // command does nothing beyond logging.
                    if (this.connectionCheckFeature != null && this.connectionCheckFeature.LinkURL.Value != null)
                    {
                        // A Win32Exception from starting the URL is logged below and not rethrown,
                        // so a failed launch does not propagate out of the command.
                        System.Diagnostics.Process.Start(this.connectionCheckFeature.LinkURL.Value.AbsoluteUri);
                    }
                }
                catch (Win32Exception e)
                {
                    Logging.Instance.Log(Logging.Level.Error, " ConnectionCheckWindowVM HyperLinkCommand {0}", e);
                }
            });

            // DistinctUntilChanged means assigning a flag its current value raises nothing, so
            // each Where(x => x) handler below runs only when its flag changes from false to true.
            // RaiseLatestValueOnSubscribe makes ShowProgress's handler run once at subscription
            // with its initial true.
            ShowProgress = new ReactiveProperty<bool>(true, mode: ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
            ShowOneButtonMessage = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
            ShowOneButtonMessageWithHyperLink = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
            ShowTowButtonMessage = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);

            // For example, a retry sets ShowProgress from false to true while ShowTowButtonMessage
            // is true; this handler clears that flag. The cleared flag's own handler is filtered
            // out because the new value is false, so the changes do not cascade.
            ShowProgress.Where(x => x).Subscribe(x =>
            {
                ShowOneButtonMessage.Value = false;
                ShowOneButtonMessageWithHyperLink.Value = false;
                ShowTowButtonMessage.Value = false;
            });

            ShowOneButtonMessage.Where(x => x).Subscribe(x =>
            {
                ShowProgress.Value = false;
                ShowOneButtonMessageWithHyperLink.Value = false;
                ShowTowButtonMessage.Value = false;
            });

            ShowOneButtonMessageWithHyperLink.Where(x => x).Subscribe(x =>
            {
                ShowProgress.Value = false;
                ShowOneButtonMessage.Value = false;
                ShowTowButtonMessage.Value = false;
            });

            ShowTowButtonMessage.Where(x => x).Subscribe(x =>
            {
                ShowProgress.Value = false;
                ShowOneButtonMessage.Value = false;
                ShowOneButtonMessageWithHyperLink.Value = false;
            });

            CheckCommand = new ReactiveCommand();
            CloseCommand = new ReactiveCommand();

            // Uses the constructor parameter, which is the same object stored in the field.
            // Setting ShowProgress first hides any result message before the feature runs again.
            CheckCommand.Subscribe(x =>
            {
                ShowProgress.Value = true;

                if (connectionCheckFeature != null)
                {
                    connectionCheckFeature.Execute();
                }
            });

            // ShowProgress is already true here, so DistinctUntilChanged suppresses that
            // assignment and the only effect is starting the feature.
            CheckCommand.Execute();

            // Reads the log level through a new LogSettingManager on each construction; any level
            // other than DEBUG gets the normal icon and title.
            if (new V5Lite.LogSettingManager().GetLogLevel() == V5LiteCommon.Logging.LogLevel.DEBUG)
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                WindowTitle.Value = Resources.DEBUG_LOG_MODE + " " + Resources.TITLE_CONNECTION_CHECK;
            }
            else
            {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = Resources.TITLE_CONNECTION_CHECK;
            }

            Logging.Instance.Log(Logging.Level.Info, "[Out] ConnectionCheckWindowVM");
        }

        ~ConnectionCheckWindowVM()
        {
            // The finalizer passes false, and all cleanup sits under the disposing branch, so
            // finalization itself releases nothing.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // The feature is aborted while the result subscriptions are still attached.
                // Disposing the CompositeDisposable afterwards detaches them from this view model.
                if (this.connectionCheckFeature != null)
                {
                    this.connectionCheckFeature.Abort();
                }

                Disposable.Dispose();
            }
        }

        /// <summary>
        /// 接続チェック完了ダイアログ表示
        /// </summary>
        public void ShowConnectionCheckSuccessMessage()
        {
            Logging.Instance.Log(Logging.Level.Info, "[In] showConnectionCheckSuccessMessage");
            // Button1 is labelled OK and leads to CloseCommand. No Button2 is shown for this
            // result.
            Message1.Value = Resources.LABEL_CONNECTION_CHECK_COMPLETED;
            Message2.Value = Resources.LABEL_CONNECTION_CHECK_SUCCESSFULL;
            Button1Label.Value = Resources.LABEL_OK;

            Button1Command.Subscribe(_ =>
            {
                //閉じるパスに遷移
                CloseCommand.Execute();
            });
            // Raising the flag after the texts and command are set means the one-button view
            // becomes visible with its content already in place.
            ShowOneButtonMessage.Value = true;

            Logging.Instance.Log(Logging.Level.Info, "[Out] showConnectionCheckSuccessMessage");
        }

        /// <summary>
        /// インターネット接続不可
        /// </summary>
        public void ShowNetworkErrorMessage()
        {
            Logging.Instance.Log(Logging.Level.Info, "[In] showNetworkErrorMessage");
            Message1.Value = Resources.LABEL_CONNECTION_CHECK_FAILED;

            // Starts from the category's default code and takes the feature's ErrorCode only when
            // the portal result was unsuccessful and the code is non-empty. For example, with
            // PortalResultSuccess true, "1" is shown whatever ErrorCode holds.
            string errorCode = CheckErrorCode.NetworkError;

            if (connectionCheckFeature != null)
            {
                if (!connectionCheckFeature.PortalResultSuccess.Value)
                {
                    if (!string.IsNullOrEmpty(connectionCheckFeature.ErrorCode.Value))
                    {
                        errorCode = connectionCheckFeature.ErrorCode.Value;
                    }
                }
            }

            // Message2 holds two lines: the cannot-connect text, then the error-code label
            // formatted with the chosen code.
            Message2.Value = Resources.LABEL_CANNOT_CONNECT_INTERNET + Environment.NewLine +
                             string.Format(Resources.LABEL_CONNECTION_CHECK_ERROR_CODE, errorCode);

            Button1Label.Value = Resources.LABEL_OK;

            Button1Command.Subscribe(_ =>
            {
                //閉じるパスに遷移
                CloseCommand.Execute();
            });
            ShowOneButtonMessage.Value = true;

            Logging.Instance.Log(Logging.Level.Info, "[Out] showNetworkErrorMessage");
        }

        /// <summary>
        /// サーバービジー
        /// </summary>
        public void ShowServerBusyMessage()
        {
            Logging.Instance.Log(Logging.Level.Info, "[In] showServerBusyMessage");
            Message1.Value = Resources.LABEL_CONNECTION_CHECK_CANNOT_START;

            // Same selection rule as the network-error case, with "2" as the default.
            string errorCode = CheckErrorCode.ServerBusy;

            if (connectionCheckFeature != null)
            {
                if (!connectionCheckFeature.PortalResultSuccess.Value)
                {
                    if (!string.IsNullOrEmpty(connectionCheckFeature.ErrorCode.Value))
                    {
                        errorCode = connectionCheckFeature.ErrorCode.Value;
                    }
                }
            }

            Message2.Value = Resources.LABEL_CONNECTION_CHECK_SERVER_BUSY + Environment.NewLine +
                string.Format(Resources.LABEL_CONNECTION_CHECK_ERROR_CODE, errorCode);

            Button1Label.Value = Resources.LABEL_CONNECTION_CHECK_CLOSE;

            // Here Button1 is labelled as a close action instead of OK, and Button2 offers a
            // retry.
            Button1Command.Subscribe(_ =>
            {
                // アプリケーションを閉じる
                CloseCommand.Execute();
            });

            Button2Label.Value = Resources.LABEL_CONNECTION_CHECK_RETRY;

            // Disposing the previous retry handler first means one Button2 press runs CheckCommand
            // only once, even after several server-busy results.
            if (retrySubscription != null)
            {
                retrySubscription.Dispose();
            }

            // A retry executes CheckCommand, which raises ShowProgress (hiding this two-button
            // message) and runs the feature again.
            retrySubscription = Button2Command.Subscribe(_ =>
            {
                // リトライ処理を行う
                CheckCommand.Execute();
            });

            // ShowTowButtonMessage is the only flag that displays Button2.
            ShowTowButtonMessage.Value = true;

            Logging.Instance.Log(Logging.Level.Info, "[Out] showServerBusyMessage");
        }

        /// <summary>
        /// 接続失敗
        /// </summary>
        public void ShowConnectionFailedMessage()
        {
            Logging.Instance.Log(Logging.Level.Info, "[In] showConnectionFailedMessage");
            Message1.Value = Resources.LABEL_CONNECTION_CHECK_FAILED;
            Message2.Value = Resources.LABEL_CONNECTION_CHECK_FAIL_CONNECT_SERVER;
            // LinkMessage is the text for the hyperlink whose command opens the feature's LinkURL;
            // this is the only result that uses the hyperlink layout.
            LinkMessage.Value = Resources.LABEL_CONNECTION_CHECK_FAQ_PAGE;
            Message3.Value = Resources.LABEL_CONNECTION_CHECK_PLEASE_CHECK_SETTING1;

            // Same selection rule as the other failure cases, with "3" as the default.
            string errorCode = CheckErrorCode.ConnectionFailed;

            if (connectionCheckFeature != null)
            {
                if (!connectionCheckFeature.PortalResultSuccess.Value)
                {
                    if (!string.IsNullOrEmpty(connectionCheckFeature.ErrorCode.Value))
                    {
                        errorCode = connectionCheckFeature.ErrorCode.Value;
                    }
                }
            }

            // The error code is appended to Message4 instead of Message2, under the second setting
            // hint.
            Message4.Value = Resources.LABEL_CONNECTION_CHECK_PLEASE_CHECK_SETTING2 + Environment.NewLine +
                             string.Format(Resources.LABEL_CONNECTION_CHECK_ERROR_CODE, errorCode);

            Button1Label.Value = Resources.LABEL_OK;
            Button1Command.Subscribe(_ =>
            {
                //閉じるパスに遷移
                CloseCommand.Execute();
            });
            // Selects the hyperlink variant of the one-button layout, which clears ShowProgress
            // and the other message flags.
            ShowOneButtonMessageWithHyperLink.Value = true;

            Logging.Instance.Log(Logging.Level.Info, "[Out] showConnectionFailedMessage");
        }

        /// <summary>
        /// ErrorCode
        /// </summary>
        private class CheckErrorCode
        {
            /// <summary>
            /// インターネット接続不可
            /// </summary>
            public const string NetworkError = "1";
            /// <summary>
            /// サーバービジー
            /// </summary>
            public const string ServerBusy = "2";
            /// <summary>
            /// 接続失敗
            /// </summary>
            public const string ConnectionFailed = "3";
        }
    }
}
