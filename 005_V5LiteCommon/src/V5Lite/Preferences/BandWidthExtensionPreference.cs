/*
 * Loads and saves four video capability flags through the persistence manager. The CPU-usage
 * limiter defaults to true when unset, and the other three flags default to false.
 */
namespace V5Lite.Preferences
{
    public class BandWidthExtensionPreference : Preference
    {
        public bool VideoQualityCpuUsageAutoLimitterEnable { get; set; }
        public bool Allows30Fps { get; set; }
        public bool AllowsFullHd { get; set; }
        public bool AllowsRemoteCameraViewOriginalSize { get; set; }

        public BandWidthExtensionPreference(IPersistenceManager persistenceManager) : base(persistenceManager) {}

        /// <summary>
        /// Reads each flag once; later changes in the registry are not seen until Load is called
        /// again.
        /// </summary>
        public override void Load()
        {
            VideoQualityCpuUsageAutoLimitterEnable = PersistenceManager.GetVideoQualityCpuUsageAutoLimitterEnable();
            Allows30Fps = PersistenceManager.GetAllow30Fps();
            AllowsFullHd = PersistenceManager.GetAllowFullHd();
            AllowsRemoteCameraViewOriginalSize = PersistenceManager.GetAllowRemoteCameraViewOriginalSize();

        }

        /// <summary>
        /// Writes all four flags, each as a separate registry write.
        /// </summary>
        public override void Save()
        {
            PersistenceManager.SetVideoQualityCpuUsageAutoLimitterEnable(VideoQualityCpuUsageAutoLimitterEnable);
            PersistenceManager.SetAllow30Fps(Allows30Fps);
            PersistenceManager.SetAllowFullHd(AllowsFullHd);
            PersistenceManager.SetAllowRemoteCameraViewOriginalSize(AllowsRemoteCameraViewOriginalSize);
        }

    }
}
