/*
 * Loads and saves the maximum number of shown videos. The reader limits stored values to 0 through
 * 16 and returns 8 otherwise.
 */
namespace V5Lite.Preferences
{
    public class MaxNumberOfVideoPreferenceOld : Preference
    {
        public uint MaxNumberOfVideo { get; set; }

        public MaxNumberOfVideoPreferenceOld(IPersistenceManager persistenceManager) : base(persistenceManager) {}

        public override void Load()
        {
            MaxNumberOfVideo = PersistenceManager.GetMaxNumberOfVideo();
        }

        /// <summary>
        /// Goes through the uint setter, so the count is stored as a DWORD.
        /// </summary>
        public override void Save()
        {
            PersistenceManager.SetMaxNumberOfVideo(MaxNumberOfVideo);
        }
    }
}
