/*
 * Gathers the library wrapper, persistence manager, event sinks and conference feature behind one
 * interface.
 */
namespace V5LiteHelper.Models
{
    public interface IRXLibVM5
    {
        libv5liteWrapper.ILibV5Lite V5Library { get; }

        V5Lite.IPersistenceManager PersistenceManager { get; }

        EventSinkClis EventSinkClis { get;  }

        ConferenceFeature ConferenceFeature { get; }
    }
}
