/*
 * Keeps a maximum video count that Load reads from the persistence manager and Save writes back to
 * it.
 */
namespace V5Lite.Preferences
{
    public class MaxNumberOfVideoPreference : Preference
    {
        /// <summary>
        /// Stays 0 until Load runs or a caller sets it.
        /// </summary>
        public uint MaxNumberOfVideo { get; set; }

        public MaxNumberOfVideoPreference(IPersistenceManager persistenceManager) : base(persistenceManager)
        {
            
        }

        public override void Load()
        {
            MaxNumberOfVideo = PersistenceManager.GetMaxNumberOfVideo();
        }

        public override void Save()
        {
            PersistenceManager.SetMaxNumberOfVideo(MaxNumberOfVideo);
        }
    }
}
