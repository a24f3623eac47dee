using System.Threading.Tasks;
using System.Windows;
using V5Lite.Models;

namespace V5Lite.Controllers
{
    /// <summary>
    /// Creates the engine wrapper on the UI dispatcher, queued behind the work in progress (the
    /// controller shows its first windows before the engine starts); the controller awaits
    /// RXLibVM5CreateTask. The features bind to the UI dispatcher, so they are built on its thread.
    /// A failure is thrown on the dispatcher, so it reaches the app's unhandled-exception handler.
    /// </summary>
    class RxLibVM5Creater
    {
        public Task<RXLibVM5> RXLibVM5CreateTask { get; private set; }

        public RxLibVM5Creater(PersistenceManager persistenceManager)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] RxLibVM5Creater()");

            var created = new TaskCompletionSource<RXLibVM5>();
            Application.Current.Dispatcher.BeginInvoke((System.Action)(() => created.SetResult(new RXLibVM5(persistenceManager))));
            RXLibVM5CreateTask = created.Task;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] RxLibVM5Creater()");
        }
    }
}
