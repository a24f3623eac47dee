/*
 * Receives device notifications from the native wrapper through IV5DeviceEventSinkCli and
 * re-raises each one as a .NET event on the UI dispatcher passed to the constructor. Every
 * callback only queues work with BeginInvoke and returns at once, so handlers run later on the UI
 * thread, in the order the callbacks were queued. All nine callbacks follow one pattern inside the
 * queued delegate: log entry, raise the matching event if it has subscribers, log exit.
 */
using System;
using Level = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite.Models
{
    public class V5DeviceEventSinkCli : libv5liteWrapper.IV5DeviceEventSinkCli
    {
        /// <summary>
        /// Every callback posts to this dispatcher, so it must belong to the thread that owns the
        /// handlers' UI objects; it is only assigned in the constructor.
        /// </summary>
        System.Windows.Threading.Dispatcher UiDispatcher { get; set; }

        public event Action OnVideoDeviceListChangedEvent;
        public event Action OnAudioInDeviceListChangedEvent;
        public event Action OnAudioOutDeviceListChangedEvent;
        public event Action<string> OnVideoDeviceSelectedEvent;
        public event Action<string> OnAudioInDeviceSelectedEvent;
        public event Action<string> OnAudioOutDeviceSelectedEvent;
        public event Action OnVideoDeviceUnselectedEvent;
        public event Action OnAudioInDeviceUnselectedEvent;
        public event Action OnAudioOutDeviceUnselectedEvent;

        public V5DeviceEventSinkCli(System.Windows.Threading.Dispatcher uiDispathcer)
        {
            UiDispatcher = uiDispathcer;
        }

        /// <summary>
        /// Runs asynchronously: the native caller returns before any handler has run.
        /// </summary>
        public void OnVideoDeviceListChanged()
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnVideoDeviceListChanged()");
                // The null check runs when the queued delegate executes, not when the native
                // callback fires, so a handler attached in between still receives the
                // notification; with no handlers, the delegate only logs.
                if (OnVideoDeviceListChangedEvent != null)
                {
                    OnVideoDeviceListChangedEvent();
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnVideoDeviceListChanged()");
            }));
        }

        /// <summary>
        /// Same queued pattern as OnVideoDeviceListChanged, for the audio input list.
        /// </summary>
        public void OnAudioInDeviceListChanged()
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnAudioInDeviceListChanged()");
                if (OnAudioInDeviceListChangedEvent != null)
                {
                    OnAudioInDeviceListChangedEvent();
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnAudioInDeviceListChanged()");
            }));
        }

        /// <summary>
        /// Same queued pattern, for the audio output list.
        /// </summary>
        public void OnAudioOutDeviceListChanged()
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnAudioOutDeviceListChanged()");
                if (OnAudioOutDeviceListChangedEvent != null)
                {
                    OnAudioOutDeviceListChangedEvent();
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnAudioOutDeviceListChanged()");
            }));
        }

        /// <summary>
        /// deviceId is captured by the closure and handed to handlers unchanged, including when it
        /// is null or empty.
        /// </summary>
        public void OnVideoDeviceSelected(string deviceId)
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnVideoDeviceSelected()");
                if (OnVideoDeviceSelectedEvent != null)
                {
                    OnVideoDeviceSelectedEvent(deviceId);
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnVideoDeviceSelected()");
            }));
        }

        /// <summary>
        /// Same pattern as OnVideoDeviceSelected, for the audio input device.
        /// </summary>
        public void OnAudioInDeviceSelected(string deviceId)
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnAudioInDeviceSelected()");
                if (OnAudioInDeviceSelectedEvent != null)
                {
                    OnAudioInDeviceSelectedEvent(deviceId);
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnAudioInDeviceSelected()");
            }));
        }

        /// <summary>
        /// Same pattern as OnVideoDeviceSelected, for the audio output device.
        /// </summary>
        public void OnAudioOutDeviceSelected(string deviceId)
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnAudioOutDeviceSelected()");
                if (OnAudioOutDeviceSelectedEvent != null)
                {
                    OnAudioOutDeviceSelectedEvent(deviceId);
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnAudioOutDeviceSelected()");
            }));
        }

        /// <summary>
        /// The unselected callbacks carry no device id, unlike the selected ones.
        /// </summary>
        public void OnVideoDeviceUnselected()
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnVideoDeviceUnselected()");
                if (OnVideoDeviceUnselectedEvent != null)
                {
                    OnVideoDeviceUnselectedEvent();
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnVideoDeviceUnselected()");
            }));
        }

        /// <summary>
        /// Same queued pattern as OnVideoDeviceUnselected, for audio input.
        /// </summary>
        public void OnAudioInDeviceUnselected()
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnAudioInDeviceUnselected()");
                if (OnAudioInDeviceUnselectedEvent != null)
                {
                    OnAudioInDeviceUnselectedEvent();
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnAudioInDeviceUnselected()");
            }));
        }

        /// <summary>
        /// Same queued pattern as OnVideoDeviceUnselected, for audio output.
        /// </summary>
        public void OnAudioOutDeviceUnselected()
        {
            UiDispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Level.Debug, "[In] OnAudioOutDeviceUnselected()");
                if (OnAudioOutDeviceUnselectedEvent != null)
                {
                    OnAudioOutDeviceUnselectedEvent();
                }
                Logging.Instance.Log(Level.Debug, "[Out] OnAudioOutDeviceUnselected()");
            }));
        }
    }
}
