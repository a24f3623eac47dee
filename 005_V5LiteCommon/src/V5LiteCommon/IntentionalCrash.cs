/*
 * Throws a deliberate IntentionalException when the event name passed to TryCrash matches a name
 * stored in user settings for the current application type. Initialize stores the type,
 * persistence manager and logger in static fields; until it runs, TryCrash only logs an error. A
 * Helper reads its stored name through GetCrashHelper and a Conference through GetCrashConference,
 * and the comparison ignores case.
 */
using System;
using Microsoft.Win32;
using V5Lite;

namespace V5LiteCommon
{
    public class IntentionalCrash
    {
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
            /// Alias with the same value as Helper, so it takes the Helper branch in TryCrash.
            /// </summary>
            HELPER_APP = Helper,
        };

        [Serializable]
        public class IntentionalException : Exception
        {
            public IntentionalException(string message)
                : base(message)
            {
            }
        }

        private static ApplicationType appType;
        private static PersistenceManager persistenceManager = null;
        private static VM5LoggingBase appLogging = null;

        /// <summary>
        /// アプリケーション種別とユーザー設定のマネージャをセット
        /// </summary>
        /// <param name="appType_"></param>
        /// <param name="persistenceManager_"></param>
        /// <param name="appLogging_"></param>
        public static void Initialize(ApplicationType appType_, PersistenceManager persistenceManager_, VM5LoggingBase appLogging_)
        {
            appType = appType_;
            persistenceManager = persistenceManager_;
            appLogging = appLogging_;
        }

        private static void Log(VM5LoggingBase.Level level, string format, params object[] args)
        {
            if (appLogging != null)
            {
                appLogging.Log(level, format, args);
            }
        }

        public static void TryCrash(string eventName)
        {
            // The persistence manager doubles as the marker that Initialize has run.
            if (persistenceManager == null)
            {
                Log(VM5LoggingBase.Level.ERROR, "IntentionalCrash.TryCrash : Not Initialized");
                return;
            }

            string name;
            switch (appType)
            {
                case ApplicationType.Helper:
                    name = persistenceManager.GetCrashHelper();
                    break;
                case ApplicationType.Conference:
                    name = persistenceManager.GetCrashConference();
                    break;
                default:
                    Log(VM5LoggingBase.Level.ERROR, "IntentionalCrash.TryCrash : Unknown Application Type = {0}", appType);
                    return;
            }

            // A null stored name never matches; for example, a stored "OnJoin" and an eventName of
            // "onjoin" both lower to "onjoin" and lead to the throw.
            if (name == null || !(name.ToLower().Equals(eventName.ToLower())))
            {
                return;
            }

            // The message carries the application type and the lowered stored name; if no caller
            // catches it, the unhandled-exception handlers, such as CrashReporter's, receive it.
            throw new IntentionalException(String.Format(
                    "This is intentional exception type {0}. caused by the registry item \"{1}\".",
                    appType, name.ToLower()
                    ));
        }
    }
}
