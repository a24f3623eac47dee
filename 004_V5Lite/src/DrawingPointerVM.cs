/*
 * Drives a separate PointerWindow that mirrors a remote pointer on screen. The constructor
 * subscribes to the V5RemotePointer's delete, move and show events and creates the window at once.
 * Every handler then does its window work on the application dispatcher's thread: it calls
 * directly when already on that thread, and otherwise goes through Dispatcher.Invoke, which waits
 * for the work to finish. All handlers act on the single m_pointerWindow, so they depend on the
 * constructor having created it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using libv5liteWrapper;

namespace V5Lite
{
    /// <summary>
    /// ドローイングポインター表示用VM。
    /// </summary>
    class DrawingPointerVM : BindableBase
    {
        public ICommand PcWindowShareCommand { get; set; }

        /// <summary>
        /// Assigned only by createPointer; the move, show and delete handlers all work on whichever
        /// window it holds.
        /// </summary>
        private PointerWindow m_pointerWindow;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public DrawingPointerVM(Models.RXLibVM5 rxLibVM5, V5RemotePointer pointer)
        {
            pointer.OnPointDelete += DeletePointer;
            pointer.OnPointMove += SetPointerLocation;
            pointer.OnPointShow += SetPointerVisibility;
            CreatePointer(pointer);
        }

        private void CreatePointer(V5RemotePointer pointer)
        {
            Logging.Instance.Log(V5Lite.Logging.Level.DEBUG, "[IN] CreatePointer() displayName:{0}, pointer:{1}", pointer.DisplayName, pointer);
            var dispatcher = Application.Current.Dispatcher;
            // WPF windows belong to the thread that created them, so events raised on another
            // thread are marshalled here, and Invoke blocks that thread until the window exists.
            if (dispatcher.CheckAccess())
            {
                createPointer(pointer.DisplayName);
            }
            else
            {
                dispatcher.Invoke(() =>
                {
                    createPointer(pointer.DisplayName);
                });
            }
            Logging.Instance.Log(V5Lite.Logging.Level.DEBUG, "[Out] CreatePointer()");
        }

        private void DeletePointer(V5RemotePointer pointer)
        {
            Logging.Instance.Log(V5Lite.Logging.Level.DEBUG, "[IN] CreatePointer() displayName:{0}, pointer:{1}", pointer.DisplayName, pointer);
            var dispatcher = Application.Current.Dispatcher;
            if (dispatcher.CheckAccess())
            {
                deletePointer();
            }
            else
            {
                dispatcher.Invoke(() =>
                {
                    deletePointer();
                });
            }
            Logging.Instance.Log(V5Lite.Logging.Level.DEBUG, "[Out] CreatePointer()");
        }

        private void SetPointerVisibility(V5RemotePointer pointer, bool isVisible)
        {
            Logging.Instance.Log(V5Lite.Logging.Level.DEBUG, "[IN] SetPointerVisibility() isVisible:{0}", isVisible);
            var dispatcher = Application.Current.Dispatcher;
            if (dispatcher.CheckAccess())
            {
                setVisibility(isVisible);
            }
            else
            {
                dispatcher.Invoke(() =>
                {
                    setVisibility(isVisible);
                });
            }
            Logging.Instance.Log(V5Lite.Logging.Level.DEBUG, "[Out] SetPointerVisibility()");
        }

        /// <summary>
        /// ポインターを配置する場所を設定。
        /// </summary>
        /// <param name="pointer">リモートポインター</param>
        /// <param name="x">スクリーン座標(X)</param>
        /// <param name="y">スクリーン座標(Y)</param>
        public void SetPointerLocation(V5RemotePointer pointer, int x, int y)
        {
            Logging.Instance.Log(V5Lite.Logging.Level.DEBUG, "[IN] DrawPointger() x:{0}, y{1}", x, y);
            var dispatcher = Application.Current.Dispatcher;
            if (dispatcher.CheckAccess())
            {
                setLocation(pointer.DisplayName, x, y);
            }
            else
            {
                dispatcher.Invoke(() =>
                {
                    setLocation(pointer.DisplayName, x, y);
                });
            }
            Logging.Instance.Log(V5Lite.Logging.Level.DEBUG, "[Out] DrawPointger()");
        }

        private void createPointer(string displayName)
        {
            m_pointerWindow = new PointerWindow(displayName);
        }

        private void deletePointer()
        {
            // Close ends the window; unlike Hide in setVisibility, a closed WPF Window cannot be
            // shown again.
            m_pointerWindow.Close();
        }

        private void setVisibility(bool isVisible)
        {
            if (isVisible)
            {
                // Show and Hide keep the same window object, so a position set by setLocation is
                // kept across hiding and showing.
                m_pointerWindow.Show();
            }
            else
            {
                m_pointerWindow.Hide();
            }
        }

        private void setLocation(string displayName, int x, int y)
        {
            // The source exists only once the window has a native handle; without one, the
            // coordinates are used unscaled.
            var source = PresentationSource.FromVisual(m_pointerWindow);
            if (source != null && source.CompositionTarget != null)
            {
                // Divides device pixels by the DPI scale to get WPF units and truncates to whole
                // units. At 150% scaling M11 is 1.5, so x = 301 gives Left = (int)200.67 = 200.
                m_pointerWindow.Left = (int)(x / source.CompositionTarget.TransformToDevice.M11);
                m_pointerWindow.Top = (int)(y / source.CompositionTarget.TransformToDevice.M22);
            }
            else
            {
                m_pointerWindow.Left = x;
                m_pointerWindow.Top = y;
            }
        }
    }
}
