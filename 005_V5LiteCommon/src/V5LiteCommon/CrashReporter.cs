/*
 * Reports unhandled exceptions through two channels: a Raygun client and a CrashReporter.NET
 * report posted to a configured address. AddCrashReportFeature subscribes to the WPF dispatcher
 * and AppDomain unhandled-exception events and fills static fields shared by all members with the
 * version, application type, per-type data, logger and Raygun client; until it runs, nothing is
 * sent. SetCrashReportCode can later change the user identifier and tag attached to Raygun
 * reports. When either handler fires, ReportCrash logs the exception, sends it to Raygun, then
 * builds a CrashReporter.NET report carrying the product name, version and WMI memory figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text;
using System.Management;

namespace V5LiteCommon
{
    /// <summary>
    /// アンハンドルドクラッシュレポートを各画面上の動作概要とともにCrashReporter.NETライブラリを用いて
    /// プレゼンテーションサーバーに送信する機能を提供する。
    /// </summary>
    /// <remarks>
    /// アンハンドルドクラッシュレポート送信機能はCrashReporter.NETに依存する。
    /// CrashReporter.NET
    ///  http://crashreporter.codeplex.com/
    /// アンハンドルドクラッシュレポート送信先のサーバーは別途納品。
    /// </remarks>
    public class CrashReporter
    {
        /// <summary>
        /// RaygunのAppApiKeyセット
        /// </summary>
        private class ApplicationData
        {
            /// <summary>
            /// プロダクトの名称
            /// </summary>
            public string LongName { get; private set; }

            /// <summary>
            /// Raygun.io アプリケーションAPIキー
            /// </summary>
            public string AppApiKey { get; private set; }

            /// <summary>
            /// App種類で切り分ける用オブジェクト生成
            /// </summary>
            /// <param name="longName">long_name</param>
            /// <param name="appApiKey">api_key</param>
            public ApplicationData(string longName, string appApiKey)
            {
                this.LongName = longName;
                this.AppApiKey = appApiKey;
            }
        };

        /// <summary>
        /// Indexed by the integer value of ApplicationType: Helper (0) selects the first entry and
        /// Conference (1) the second, so the entry order must follow the enum.
        /// </summary>
        private static ApplicationData[] applicationDataList
            = new ApplicationData[] {
                new ApplicationData( 
					"Resident Application",
                    "YOUR_RAYGUN_API_KEY_RESIDENT"
					),
                new ApplicationData(
                    "Conference Application",
                    "YOUR_RAYGUN_API_KEY_CONFERENCE"
					),
			};

        /// <summary>
        /// 継続記録を付加して送信するアプリケーションの種類
        /// </summary>
        public enum ApplicationType
        {
            /// <summary>
            /// 常駐アプリケーション
            /// </summary>
            Helper,
            /// <summary>
            /// 会議アプリケーション
            /// </summary>
            Conference,
            /// <summary>
            /// Alias with the same value as Helper (0), so it selects the same data entry and takes
            /// the same switch cases.
            /// </summary>
            HELPER_APP = Helper,
        }

        /// <summary>
        /// サーバーアドレス
        /// </summary>
        internal static string PostAddress { get; set; }


        /// <summary>
        /// Empty until set; ReportCrash attaches a log directory only when this is non-empty.
        /// </summary>
        private static string logDir = string.Empty;
        private static ApplicationData appData = null;

        /// <summary>
        /// Null until AddCrashReportFeature runs; while null, ReportCrash sends on neither channel.
        /// </summary>
        private static System.Version appVersion; // Raygunに送信するために確保
        private static ApplicationType appType;

        /// <summary>
        /// Optional logger; Log silently drops messages while it is null.
        /// </summary>
        private static VM5LoggingBase appLogging = null;

        /// <summary>
        /// アプリケーションログを保存場所を指定する。
        /// </summary>
        /// <param name="dir">アプリケーションログを保存するディレクトリの絶対パス</param>
        internal static string LogDir
        {
            // Shares logDir with SetLogDir, so either way of setting it applies to the next
            // report.
            get
            {
                return logDir;
            }
            set
            {
                logDir = value;
            }
        }

        #region Raygun
        /// <summary>
        /// Raygun.io Client（nugetで導入している）.
        /// </summary>
        private static Mindscape.Raygun4Net.RaygunClient raygunClient = null;

        /// <summary>
        /// Raygun.io 送信時にセットする識別情報
        /// </summary>
        private static List<String> raygunTags = new List<string>();
        #endregion

        /// <summary>
        /// アプリケーションのアンハンドルドクラッシュレポート機能を有効にする。
        /// </summary>
        /// <param name="postAddress">アンハンドルドクラッシュレポート送信先アドレス</param>
        /// <param name="appType_">アプリケーションの種類</param>
        public static void AddCrashReportFeature(string postAddress, System.Version appVersion_, ApplicationType appType_, VM5LoggingBase appLogging_)
        {
            // The dispatcher event covers exceptions on the UI thread and the AppDomain event
            // covers other threads; the handlers are attached before the fields below are filled,
            // and ReportCrash's null checks skip sending if a crash arrives in between.
            Application.Current.DispatcherUnhandledException += ApplicationDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            PostAddress = postAddress;

            appVersion = appVersion_;
            appType = appType_;
            // For example Conference casts to 1 and selects the conference entry; a value outside
            // 0 and 1 throws IndexOutOfRangeException.
            appData = applicationDataList[(int)appType_]; // 会議:1 常駐:0 のいずれかの応答
            appLogging = appLogging_;

            // Raygun Client
            raygunClient = new Mindscape.Raygun4Net.RaygunClient(appData.AppApiKey);
            // Must follow the client's creation, because SetCrashReportCode returns early while
            // raygunClient is null; this sets the initial identifier to "helper" or "unknown".
            SetCrashReportCode(CodeType.Unknown, null);
        }


        /// <summary>
        /// アプリケーションログを保存場所を指定する。
        /// </summary>
        /// <param name="dir">アプリケーションログを保存するディレクトリの絶対パス</param>
        public static void SetLogDir(string dir)
        {
            logDir = dir;
        }

        /// <summary>
        /// ログ保存処理
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="format">ログメッセージフォーマット</param>
        /// <param name="args">メッセージフォーマット可変引数</param>
        private static void Log(VM5LoggingBase.Level level, string format, params object[] args)
        {
            if (appLogging != null)
            {
                appLogging.Log(level, format, args);
            }
        }

        /// <summary>
        /// Pin is 1 and Token is 2; the other names are aliases, so EncryptedPin takes the Pin case
        /// and VolatileToken and JOIN_CONFERENCE_2 take the Token case.
        /// </summary>
        public enum CodeType
        {
            Unknown = 0,
            Pin,
            Token,
            EncryptedPin = Pin,
            VolatileToken = Token, JOIN_CONFERENCE_2 = Token,
        }

        /// <summary>
        /// ユーザー情報の変数にセットする
        /// </summary>
        /// <param name="codeType"></param>
        /// <param name="codeValue"></param>
        public static void SetCrashReportCode(CodeType codeType, String codeValue)
        {
            // Before AddCrashReportFeature has run, this only logs an error and changes nothing.
            if (raygunClient == null)
            {
                Log(VM5LoggingBase.Level.ERROR, "CrashReporter#SetCrashReportCode : raygunClient == null");
                return;
            }
            String identifier;
            // Helper ignores codeType and codeValue; Conference uses codeValue itself for Pin or
            // Token and "unknown" for Unknown, and any other value, such as an integer cast to
            // CodeType, returns without changing the identifier.
            switch (appType)
            {
                case ApplicationType.Helper:
                    identifier = "helper";
                    break;

                case ApplicationType.Conference:
                    switch (codeType)
                    {
                        case CodeType.Pin:
                            identifier = codeValue; // 暗号化したPINが指定される。
                            break;
                        case CodeType.Token:
                            identifier = codeValue; // 暗号化したTokenが指定される。
                            break;
                        case CodeType.Unknown:
                            identifier = "unknown";
                            break;
                        default:
                            return;
                    }
                    break;
                default: return;
            }
            // A new list replaces raygunTags rather than modifying it, so the tags always hold
            // just the current identifier, the same value given to raygunClient.User.
            List<string> xs = new List<string>();
            xs.Add(identifier);
            raygunClient.User = identifier;
            raygunTags = xs;
        }

        /// <summary>
        /// アプリケーションドメンインハンドルドエクスセプションハンドラ
        /// </summary>
        /// <param name="sender">DispatcherUnhandledExceptionEventArgs</param>
        /// <param name="unhandledExceptionEventArgs">UnhandledExceptionEventArgs</param>
        private static void CurrentDomainOnUnhandledException(
            object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject is typed as object; the cast expects it to be an Exception instance.
            ReportCrash((Exception)unhandledExceptionEventArgs.ExceptionObject);
        }

        /// <summary>
        /// アプリケーションハンドルドエクスセプションハンドラ
        /// </summary>
        /// <param name="sender">UnhandledExceptionEventHandler</param>
        /// <param name="e">ExceptionObject</param>
        private static void ApplicationDispatcherUnhandledException(
            object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // e.Handled is left false, so WPF's default handling of the exception continues after
            // the report.
            ReportCrash(e.Exception);
        }


        /// <summary>
        /// ハンドルドエクスセプションを送信する
        /// </summary>
        /// <param name="exception">Exception</param>
        private static void ReportCrash(Exception exception)
        {
            // Logged even when neither channel is configured.
            Log(VM5LoggingBase.Level.DEBUG, "ReportCrash:{0}", exception);

            // The version is written onto the client before each send, so every report carries the
            // version passed at startup.
            if (raygunClient != null && appVersion != null)
            {
                try
                {
                    raygunClient.ApplicationVersion = appVersion.ToString();
                    raygunClient.Send(exception, raygunTags);
                }
                catch (Exception e)
                {
                    // A Raygun failure is only logged and does not prevent the CrashReporter.NET
                    // send below.
                    Log(VM5LoggingBase.Level.ERROR, "ReportCrash: Failed to send a crash report. {0}", e);
                }
            }

            // Independent of the Raygun client; needs only the per-type data and the version.
            if (appData != null && appVersion != null)
            {
                // The message reads as "<LongName> Version: <version>, Memory Information:
                // <figures>".
                CrashReporterDotNET.ReportCrash errorReport = new CrashReporterDotNET.ReportCrash
                {
                    DeveloperMessage = string.Format("{0} Version: {1}, Memory Information: {2}",
                        appData.LongName, appVersion.ToString(), GetMemoryInfo()
                    )
                };

                if (logDir != string.Empty)
                {
                    errorReport.SetLogDirectory(logDir);
                }
                // Sent without asking the user; this call is outside any try block, so its
                // exceptions propagate out of the handler.
                errorReport.SendWithOutPermission(exception, PostAddress);
            }
        }

        /// <summary>
        /// 現在のハードウェアリソースのメモリ状態を出力する
        /// </summary>
        /// <returns>メモリ状況の文字列</returns>
        private static string GetMemoryInfo()
        {
            // Queries WMI's Win32_OperatingSystem; each figure is in kilobytes and uses #,#
            // grouping, so 8388608 becomes 8,388,608KB under a culture that groups with commas.
            string memoryInfo = string.Empty;

            try
            {
                using (ManagementObjectSearcher ManagementObjectSearcher = new ManagementObjectSearcher(new SelectQuery("Win32_OperatingSystem")))
                {
                    using (ManagementObjectCollection moCollection = ManagementObjectSearcher.Get())
                    {
                        StringBuilder sb = new StringBuilder();
                        // If several objects are returned, their segments are appended one after
                        // another with no separator between them.
                        foreach (ManagementObject mo in moCollection)
                        {
                            sb.AppendFormat("TotalVisibleMemorySize:{0:#,#}KB", mo["TotalVisibleMemorySize"]);
                            sb.Append(" / ");
                            sb.AppendFormat("TotalVirtualMemorySize:{0:#,#}KB", mo["TotalVirtualMemorySize"]);
                            sb.Append(" / ");
                            sb.AppendFormat("FreePhysicalMemory:{0:#,#}KB", mo["FreePhysicalMemory"]);
                            sb.Append(" / ");
                            sb.AppendFormat("FreeVirtualMemory:{0:#,#}KB", mo["FreeVirtualMemory"]);
                            sb.Append(" / ");
                            sb.AppendFormat("FreeSpaceInPagingFiles:{0:#,#}KB", mo["FreeSpaceInPagingFiles"]);
                        }
                        memoryInfo = sb.ToString();
                    }
                }
            }
            catch
            {
                // Any exception while querying yields this fixed text, so the crash report is
                // still built and sent.
                memoryInfo = "Could not get Memory Information.";
            }

            return memoryInfo;
        }
    }
}
