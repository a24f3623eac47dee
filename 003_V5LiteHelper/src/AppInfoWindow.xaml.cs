/*
 * Backs the application information window. It shows the name and file version, and it reflects
 * whether debug logging is on in the title, button text and icon. It also lets the user switch the
 * log mode and packs the log folder into a zip on the desktop. Changing the mode does not flip
 * IsDebugMode. Instead it writes new levels through LogSettingManager and restarts the app, and
 * the next instance reads the level back in its constructor. Log collection runs on a worker task
 * while its button stays disabled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Reactive.Linq;
using Reactive.Bindings;
using System.Reactive.Subjects;
using System.Reactive.Disposables;

namespace V5LiteHelper
{
    public class AppInfoWindowVM : IDisposable
    {
        private App app;

        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> ApplicationName { get; private set; } = new ReactiveProperty<string>(V5LiteCommon.Properties.Resources.LABEL_V5_LITE);
        /// <summary>
        /// The version label comes from the file version of the executing assembly and is read
        /// once, when the view model is built.
        /// </summary>
        public ReactiveProperty<string> VersionInfo { get; private set; } = new ReactiveProperty<string>(V5LiteCommon.Properties.Resources.LABEL_VERSION + " " + System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion);
        public ReactiveProperty<string> DebugModeButtonText { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<Boolean> IsDebugMode { get; private set; } = new ReactiveProperty<Boolean>(false);
        public ReactiveCommand ChangeDebugModeButtonCommand { get; private set; } = new ReactiveCommand();
        public ReactiveCommand RetriveLogDataButtonCommand { get; private set; } = new ReactiveCommand();
        /// <summary>
        /// Bound to the collect-logs button, it is false while a collection task runs, so a second
        /// zip cannot be started on top of the first.
        /// </summary>
        public ReactiveProperty<Boolean> IsRetriveLogDataButtonEnabled { get; private set; } = new ReactiveProperty<bool>(true);

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// The subscriptions are set up before the log level is read at the end, so that final
        /// assignment drives the title, button text and icon.
        /// </summary>
        public AppInfoWindowVM(App app)
        {
            this.app = app;

            // IsDebugModeチェンジ。
            IsDebugMode.Where(x => x).Subscribe(x =>
            {
                WindowTitle.Value = V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " " + V5LiteCommon.Properties.Resources.LABEL_V5_LITE;
                DebugModeButtonText.Value = V5LiteCommon.Properties.Resources.TURN_OFF_DEBUG_LOG;
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
            });
            // With ReactiveProperty's default mode, a new subscriber gets the current value at
            // once. This handler therefore runs with the initial false and sets the non-debug
            // title, text and icon before the stored level is known. Setting false again later
            // raises nothing.
            IsDebugMode.Where(x => !x).Subscribe(x =>
            {
                WindowTitle.Value = V5LiteCommon.Properties.Resources.LABEL_V5_LITE;
                DebugModeButtonText.Value = V5LiteCommon.Properties.Resources.SET_DEBUG_LOG;
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
            });

            ChangeDebugModeButtonCommand.Subscribe(_ =>
            {
                // Asks for the opposite of the current mode. IsDebugMode itself is left as is,
                // because a confirmed change restarts the app.
                this.ChangeLogMode(!IsDebugMode.Value);
            });
            RetriveLogDataButtonCommand.Subscribe(_ =>
            {
                // Disabled before the task starts. RetriveLogDataToDesktop catches its own
                // exceptions, so the re-enable after it runs on success and failure alike.
                IsRetriveLogDataButtonEnabled.Value = false;
                System.Threading.Tasks.Task.Run(() =>
                {
                    this.RetriveLogDataToDesktop();
                    IsRetriveLogDataButtonEnabled.Value = true;
                });
            });

            V5Lite.LogSettingManager logSettingManager = new V5Lite.LogSettingManager();
            // Debug mode counts as on only when the stored log level is exactly DEBUG; every other
            // level counts as off.
            IsDebugMode.Value = V5LiteCommon.Logging.LogLevel.DEBUG == logSettingManager.GetLogLevel() ? true : false;
        }

        ~AppInfoWindowVM()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// The finalizer path passes false and releases nothing; only an explicit Dispose call
        /// disposes the CompositeDisposable.
        /// </summary>
        protected virtual void Dispose(Boolean diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }
        /// <summary>
        /// Does nothing unless the user answers Yes to the restart prompt, whose text depends on
        /// the requested mode.
        /// </summary>
        private void ChangeLogMode(bool isSetDebugLog)
        {
            if (System.Windows.MessageBox.Show(isSetDebugLog ? V5LiteCommon.Properties.Resources.RESTART_MTG5_TO_SET_DEBUG_LOG : V5LiteCommon.Properties.Resources.RESTART_MTG5_TO_TURN_OFF_DEBUG_LOG, string.Empty, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                V5Lite.LogSettingManager logSettingManager = new V5Lite.LogSettingManager();

                // ログレベルを書き換えてアプリ再起動。
                if (isSetDebugLog)
                {
                    logSettingManager.LOG_LEVEL = "DEBUG";
                    logSettingManager.LIB_CONF_LOG_LEVEL_FOR_EVSATOR = "DEBUG";
                    // In debug mode, VidyoClient and VidyoConnector log at debug while the other
                    // listed components stay at warning. The off branch puts those two back to
                    // warning.
                    logSettingManager.LIB_CONF_LOG_LEVEL_FOR_VIDYO = "error debug@VidyoClient debug@VidyoConnector warning@LmiCsConnMgr warning@LmiPortalSession warning@LmiCsEmcp";
                    logSettingManager.LIB_WB_LOG_LEVEL = "DEBUG";
                }
                else
                {
                    logSettingManager.LOG_LEVEL = "INFO";
                    logSettingManager.LIB_CONF_LOG_LEVEL_FOR_EVSATOR = "INFO";
                    logSettingManager.LIB_CONF_LOG_LEVEL_FOR_VIDYO = "error warning@VidyoClient warning@VidyoConnector warning@LmiCsConnMgr warning@LmiPortalSession warning@LmiCsEmcp";
                    logSettingManager.LIB_WB_LOG_LEVEL = "INFO";
                }
                // The settings are saved before the restart flag is set and exit begins, so the
                // new levels are stored for the next instance, whose constructor reads the level
                // back.
                logSettingManager.Save();
                app.IsPerformRestart = true;
                app.StartExit();
            }
        }

        private void RetriveLogDataToDesktop()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Trace, "[In] RetriveLogDataToDesktop");

            try
            {
                // The name is MTG5_ plus the date as yyyyMMdd. Collecting twice on one day
                // therefore targets the same file, which is why an existing zip is deleted below.
                string zipFileName = "MTG5_" + DateTime.Now.ToString("yyyyMMdd") + ".zip";
                string zipFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + zipFileName;
                string mtgLogFileDir = new V5Lite.LogSettingManager().LOG_FILE_DIR;
                // This staging folder is deleted and recreated on every run, so leftovers from an
                // earlier run that failed before cleanup are never packed into the new zip.
                string tempFileDir = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\EVSATOR\V5Lite\_tempLogData\";

                // リトライ可能な処理ではないため、例外処理と合わせて、開始前にディレクトリやファイルの存在判定を行う。

                // ログ出力の一時フォルダ作成
                if (System.IO.Directory.Exists(tempFileDir))
                {
                    System.IO.Directory.Delete(tempFileDir, true);
                }
                System.IO.Directory.CreateDirectory(tempFileDir);
                // Walks every file below the log folder. If that folder does not exist, the
                // enumeration throws and the catch shows the failure message.
                foreach (string logfileName in System.IO.Directory.EnumerateFiles(mtgLogFileDir, "*", System.IO.SearchOption.AllDirectories))
                {
                    // Files are copied keeping their folder path below the log folder, so files
                    // with the same name in different subfolders do not collide.
                    string destFileName = tempFileDir + logfileName.Substring(mtgLogFileDir.Length).TrimStart('\\', '/');
                    // Example: for log folder D:\logs and file D:\logs\sub\a.log, the relative
                    // part \sub\a.log is trimmed to sub\a.log, and tempFileDir + sub is created
                    // before the copy. The trim gives the same result whether or not the log
                    // folder ends with a separator.
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destFileName));
                    // Copy is called without overwrite; no name clash arises because the staging
                    // folder was just recreated empty.
                    System.IO.File.Copy(logfileName, destFileName);
                }

                // ログzip出力先の掃除
                if (System.IO.File.Exists(zipFilePath))
                {
                    System.IO.File.Delete(zipFilePath);
                }

                // ログzip出力
                System.IO.Compression.ZipFile.CreateFromDirectory(tempFileDir, zipFilePath);
                // The staging folder is removed only on success. After a failure it stays until
                // the next run clears it at the start.
                if (System.IO.Directory.Exists(tempFileDir))
                {
                    System.IO.Directory.Delete(tempFileDir, true);
                }
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Trace, "RetriveLogDataToDesktop Success. {0}", zipFileName);
                _ = System.Windows.MessageBox.Show(string.Format(V5LiteCommon.Properties.Resources.SAVED_DESKTOP_DEBUG_LOG, zipFileName), string.Empty, MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                // Any failure while copying, zipping or cleaning up ends here. It is logged at
                // Critical with the exception, and the user sees one generic failure message.
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Critical, "AppInfoWindowVM Logs retrive failed. {0}", ex);
                _ = System.Windows.MessageBox.Show(V5LiteCommon.Properties.Resources.FAILED_COLLECT_DEBUG_LOG, string.Empty, MessageBoxButton.OK);
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Trace, "[Out] RetriveLogDataToDesktop");
        }
    }
}
