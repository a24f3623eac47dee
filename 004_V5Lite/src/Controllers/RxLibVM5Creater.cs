using System.Threading.Tasks;
using System.Windows;
using V5Lite.Models;

namespace V5Lite.Controllers
{
    /// <summary>
    /// Creates the engine wrapper on the UI dispatcher, queued behind the work in progress (the
    /// controller shows its first windows before the engine starts); the controller awaits
    /// RXLibVM5CreateTask. The features bind to the UI dispatcher, so they are built on its thread.
    /// </summary>
    class RxLibVM5Creater
    {
        public Task<RXLibVM5> RXLibVM5CreateTask { get; private set; }

        public RxLibVM5Creater(PersistenceManager persistenceManager)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] RxLibVM5Creater()");

            RXLibVM5CreateTask = Application.Current.Dispatcher.InvokeAsync(() => new RXLibVM5(persistenceManager)).Task;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] RxLibVM5Creater()");
        }
    }
}
