/*
 * Base for setting groups that map their properties to getter and setter pairs of a shared
 * persistence manager. Callers construct a subclass, call Load to fill its properties, edit them,
 * and call Save to write them back.
 */
namespace V5Lite.Preferences
{
    public abstract class Preference
    {
        private IPersistenceManager persistenceManager;

        protected IPersistenceManager PersistenceManager
        {
            get { return persistenceManager; }
            set { persistenceManager = value; }
        }

        public abstract void Load();

        public abstract void Save();

        /// <summary>
        /// The manager is stored without a null check; Load and Save dereference it.
        /// </summary>
        public Preference(IPersistenceManager persistenceManager)
        {
            this.PersistenceManager = persistenceManager;
        }
    }
}
