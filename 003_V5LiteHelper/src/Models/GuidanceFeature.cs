/*
 * Decides whether the FAQ and quick-manual help pages may be opened, and opens them with the
 * system's default handler. The enabled check reloads the stored server preference on every read,
 * so a server URL changed after construction is picked up. Both open methods check it first; if it
 * is false they log a warning and return. Any exception from starting the process is logged and
 * not passed to the caller.
 */
using System;
using System.Diagnostics;
using System.Threading;
using V5Lite;
using V5Lite.Preferences;
using V5LiteCommon;

namespace V5LiteHelper.Models
{
    /**
     * Guidance feature
     * @note Implements the IGuidanceFeature interface.
     */
    public class GuidanceFeature : IGuidanceFeature
    {
        private const int CultureLCIDJapanese = 1041;
        private const string EvsaTorMtg5PortalServerURL = "https://mtg5l.example";
        private const string FAQURL = "https://mtg-support.example/hc/ja/";
        private const string QuickManualURL = "https://mtg-support.example/hc/ja/categories/900001273683/";

        /// <summary>
        /// Created once in the constructor and shared by the constructor and the enabled check;
        /// each read of IsFAQAndQuickManualEnabled calls Load on it again.
        /// </summary>
        private ServerPreference ServerPreference
        {
            get;
            set;
        }

        /// <summary>
        /// True only when the calling thread's UI culture has LCID 1041 (Japanese) and the stored
        /// server URL equals the portal constant exactly, using an ordinal, case-sensitive
        /// comparison. Because of the reload, each read costs a preference load.
        /// </summary>
        public bool IsFAQAndQuickManualEnabled
        {
            get
            {
                this.ServerPreference.Load();
                string serverURL = this.ServerPreference.ServerURL;
                return Thread.CurrentThread.CurrentUICulture.LCID == GuidanceFeature.CultureLCIDJapanese && serverURL.Equals(GuidanceFeature.EvsaTorMtg5PortalServerURL);
            }
        }

        /**
         * Constructor
         * @param persistenceManager Handler to manage persistence
         */
        public GuidanceFeature(IPersistenceManager persistenceManager)
        {
            if (persistenceManager == null)
            {
                throw new ArgumentNullException("persistenceManager is null");
            }
            this.ServerPreference = new ServerPreference(persistenceManager);
            // Loads the preference up front, although the enabled check loads it again anyway.
            this.ServerPreference.Load();
        }

        public void OpenFAQ()
        {
            if (!this.IsFAQAndQuickManualEnabled)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, "Can not use Frequently Asked Questions page.");
                return;
            }

            try
            {
                // Whatever this throws, for example when no handler is registered for the URL, is
                // caught below and only logged.
                Process.Start(FAQURL);
            }
            catch (Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, "An error occurred when opening the Frequently Asked Questions page. {0}", e);
            }
        }

        public void OpenQuickManual()
        {
            if (!this.IsFAQAndQuickManualEnabled)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, "Can not use Quick manual page.");
                return;
            }

            try
            {
                Process.Start(QuickManualURL);
            }
            catch (Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, "An error occurred when opening the Quick manual page. {0}", e);
            }
        }
    }
}
