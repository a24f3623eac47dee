/*
 * Lists the camera, microphone and speaker devices known to LibV5Lite and exposes each list and
 * its selected position as properties that raise PropertyChanged, so the ComboBoxes bound to them
 * refresh. The SettingDeviceGridVM constructor only hands the DataContext to that model and does
 * no library work. The LibV5Lite constructor makes the grid its own DataContext, fills all three
 * lists, selects each device the library reports as current, and subscribes to the library's
 * list-changed events, which rebuild one list and reselect. A list entry's ComboBox position and
 * its library index can differ because null entries are skipped, so ToPosition converts between
 * them. Selection handlers send the chosen entry's library index back through SetConf.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using libv5liteWrapper;
using vrms5cli;
using V5Lite.Models;
using V5DeviceTypeCli = vrms5cli.V5DeviceType_tag;

namespace V5Lite
{
    /// <summary>
    /// SettingDeviceGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingDeviceGrid : Grid, INotifyPropertyChanged
    {
        /// <summary>
        /// One ComboBox entry: the displayed name and DeviceNum, the library index it was read
        /// from, which is what SetConf receives and what ToPosition searches for.
        /// </summary>
        public class Device
        {
            public string DeviceName { get; set; }
            public int DeviceNum { get; set; }
        }

        /// <summary>
        /// Set only by the LibV5Lite constructor; with the view-model constructor this and
        /// m_eventSinkClis stay null.
        /// </summary>
        private LibV5Lite m_libV5Lite;
        private EventSinkClis m_eventSinkClis;

        /// <summary>
        /// Each list is replaced by a new one rather than changed in place, so the property
        /// setter's PropertyChanged is what tells the bound ComboBox to reload.
        /// </summary>
        private List<Device> m_cameraList;
        private List<Device> m_microphoneList;
        private List<Device> m_speakerList;

        /// <summary>
        /// These hold positions within the lists above, not library indexes, and are -1 when the
        /// current device is not listed.
        /// </summary>
        private int m_cameraSelectedIndex;
        private int m_microphoneSelectedIndex;
        private int m_speakerSelectedIndex;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The device choice of the newest engine model: the XAML binds SettingDeviceGridVM.
        /// </summary>
        public SettingDeviceGrid(SettingDeviceGridVM settingDeviceGridVM)
        {
            InitializeComponent();
            this.DataContext = settingDeviceGridVM;
        }

        /// <summary>
        /// The fields must be assigned before initDevices, which calls into m_libV5Lite, and the
        /// event handlers are attached only after the first fill. Each lambda asks
        /// GetCurrentDeviceNo when the event fires, so the reselection uses the library's current
        /// device at that moment rather than a value captured here.
        /// </summary>
        public SettingDeviceGrid(LibV5Lite libV5Lite, EventSinkClis eventSinkClis)
        {
            InitializeComponent();
            this.DataContext = this;

            m_libV5Lite = libV5Lite;
            m_eventSinkClis = eventSinkClis;

            initDevices();

            // デバイス一覧更新のイベントハンドラを設定
            m_eventSinkClis.V5DeviceEventSinkCli.OnVideoDeviceListChangedEvent += () => onVideoDeviceListChanged(m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO));
            m_eventSinkClis.V5DeviceEventSinkCli.OnAudioInDeviceListChangedEvent += () => onAudioInDeviceListChanged(m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN));
            m_eventSinkClis.V5DeviceEventSinkCli.OnAudioOutDeviceListChangedEvent += () => onAudioOutDeviceListChanged(m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT));
        }

        /// <summary>
        /// The list is rebuilt first because ToPosition must search the new list. Example: the
        /// library reports index 0 as null, 1 as "A" and 2 as "B"; the list becomes [A(1), B(2)],
        /// and a current index of 2 gives position 1.
        /// </summary>
        private void onVideoDeviceListChanged(int index)
        {
            this.initCameraDeviceList();
            CameraSelectedIndex = ToPosition(CameraList, index);
        }

        private void onAudioInDeviceListChanged(int index)
        {
            this.initMicrophoneDeviceList();
            MicrophoneSelectedIndex = ToPosition(MicrophoneList, index);
        }

        private void onAudioOutDeviceListChanged(int index)
        {
            this.initSpeakerDeviceList();
            SpeakerSelectedIndex = ToPosition(SpeakerList, index);
        }

        /// <summary>
        /// The ComboBox position of the entry with the given library index, or -1 when it is not
        /// listed: null items are left out, so positions and library indexes can differ.
        /// </summary>
        private static int ToPosition(List<Device> list, int deviceNum)
        {
            // FindIndex scans from the start and returns the first match, or -1 when no entry has
            // that DeviceNum, for instance when the library index belongs to a skipped null entry.
            return list.FindIndex(d => d.DeviceNum == deviceNum);
        }

        /// <summary>
        /// For each device type the list is built before the selected position is computed, since
        /// ToPosition searches the list that was just assigned; reversing the two calls would
        /// search the previous, or a null, list.
        /// </summary>
        private void initDevices()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] initDevices()");

            // カメラ設定の初期化
            initCameraDeviceList();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
            CameraSelectedIndex = ToPosition(CameraList, m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO));
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");

            // マイク設定の初期化
            initMicrophoneDeviceList();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
            MicrophoneSelectedIndex = ToPosition(MicrophoneList, m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN));
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");

            // スピーカー設定の初期化
            initSpeakerDeviceList();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
            SpeakerSelectedIndex = ToPosition(SpeakerList, m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT));
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] initDevices()");
        }

        /// <summary>
        /// Assigning raises PropertyChanged with the property's name, which the bound ComboBox uses
        /// to reload its items.
        /// </summary>
        public List<Device> CameraList
        {
            get { return m_cameraList; }
            set
            {
                m_cameraList = value;
                OnPropertyChanged("CameraList");
            }
        }

        public List<Device> MicrophoneList
        {
            get { return m_microphoneList; }
            set
            {
                m_microphoneList = value;
                OnPropertyChanged("MicrophoneList");
            }
        }

        public List<Device> SpeakerList
        {
            get { return m_speakerList; }
            set
            {
                m_speakerList = value;
                OnPropertyChanged("SpeakerList");
            }
        }

        /// <summary>
        /// The setter is private, so only this class changes the selection from code; the value is
        /// a list position as returned by ToPosition.
        /// </summary>
        public int CameraSelectedIndex
        {
            get { return m_cameraSelectedIndex; }
            private set
            {
                m_cameraSelectedIndex = value;
                OnPropertyChanged("CameraSelectedIndex");
            }
        }

        public int MicrophoneSelectedIndex
        {
            get { return m_microphoneSelectedIndex; }
            private set
            {
                m_microphoneSelectedIndex = value;
                OnPropertyChanged("MicrophoneSelectedIndex");
            }
        }

        public int SpeakerSelectedIndex
        {
            get { return m_speakerSelectedIndex; }
            private set
            {
                m_speakerSelectedIndex = value;
                OnPropertyChanged("SpeakerSelectedIndex");
            }
        }

        /// <summary>
        /// Asks the library for the video device count, then reads items 0 to count-1, skipping
        /// nulls and storing each entry's loop index as DeviceNum. A count of zero or less gives an
        /// empty list. Example: count 3 with item 1 null gives entries with DeviceNum 0 and 2 at
        /// positions 0 and 1.
        /// </summary>
        private void initCameraDeviceList()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] initCameraDeviceList()");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
            int count = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");

            List<Device> list = new List<Device>();
            for (int i = 0; i < count; i++)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCameraItem(i)");
                V5DeviceNameCli device = m_libV5Lite.GetCameraItem(i);
                Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCameraItem(i)");
                if (device != null)
                {
                    list.Add(new Device
                    {
                        DeviceName = LocalizeSameAsSystemString(device.name),
                        DeviceNum = i
                    });
                }
            }
            // notify
            CameraList = list;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] initCameraDeviceList()");
        }

        /// <summary>
        /// Same steps as the camera list but for audio input via GetMicrophoneItem. It is public,
        /// and calling it alone replaces MicrophoneList without recomputing
        /// MicrophoneSelectedIndex; onAudioInDeviceListChanged and initDevices do that afterwards.
        /// </summary>
        public void initMicrophoneDeviceList()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] initMicrophoneDeviceList()");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
            int count = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");

            List<Device> list = new List<Device>();
            for (int i = 0; i < count; i++)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetMicrophoneItem(i)");
                V5DeviceNameCli device = m_libV5Lite.GetMicrophoneItem(i);
                Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetMicrophoneItem(i)");
                if (device != null)
                {
                    list.Add(new Device
                    {
                        DeviceName = LocalizeSameAsSystemString(device.name),
                        DeviceNum = i
                    });
                }
            }
            // notify
            MicrophoneList = list;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] initMicrophoneDeviceList()");
        }

        /// <summary>
        /// Same steps as the camera list, for audio output via GetSpeakerItem.
        /// </summary>
        private void initSpeakerDeviceList()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] initSpeakerDeviceList()");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
            int count = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");

            List<Device> list = new List<Device>();
            for (int i = 0; i < count; i++)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetSpeakerItem(i)");
                V5DeviceNameCli device = m_libV5Lite.GetSpeakerItem(i);
                Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetSpeakerItem(i)");
                if (device != null)
                {
                    list.Add(new Device
                    {
                        DeviceName = LocalizeSameAsSystemString(device.name),
                        DeviceNum = i
                    });
                }
            }
            // notify
            SpeakerList = list;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] initSpeakerDeviceList()");
        }

        /// <summary>
        /// Runs on every SelectionChanged, not only user picks: setting CameraSelectedIndex or
        /// replacing CameraList also lands here, so SetConf can receive the entry of the index the
        /// library just reported, or -1 when nothing is selected. The value is the selected
        /// Device.DeviceNum, not the ComboBox position.
        /// </summary>
        private void setCameraDevice(object sender, System.EventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] setCameraDevice()");

            // The as-cast yields null when nothing is selected or the item is not a Device, which
            // the next line turns into -1.
            Device selected = ((ComboBox)sender).SelectedItem as Device;
            int index = selected != null ? selected.DeviceNum : -1;
            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, index)");
            m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, index);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, index)");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] setCameraDevice()");
        }

        private void setMicrophoneDevice(object sender, System.EventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] setMicrophoneDevice()");

            // Same mapping as setCameraDevice: the selected entry's DeviceNum, or -1 with no
            // Device selected, goes to SetConf for audio input.
            Device selected = ((ComboBox)sender).SelectedItem as Device;
            int index = selected != null ? selected.DeviceNum : -1;
            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, index)");
            m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, index);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, index)");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] setMicrophoneDevice()");
        }

        private void setSpeakerDevice(object sender, System.EventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] setSpeakerDevice()");

            // Same mapping as setCameraDevice, sent to SetConf for audio output.
            Device selected = ((ComboBox)sender).SelectedItem as Device;
            int index = selected != null ? selected.DeviceNum : -1;
            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, index)");
            m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, index);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, index)");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] setSpeakerDevice()");
        }

        private void audioConfig_click(object sender, System.EventArgs e)
        {
            // Starts the Windows Sound control panel applet (mmsys.cpl) from the system directory
            // through the shell.
            Process.Start(System.Environment.SystemDirectory + "\\\\mmsys.cpl");
        }

        protected virtual void OnPropertyChanged(string name)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnPropertyChanged()");

            // PropertyChanged is null until something subscribes, such as a binding, so the check
            // keeps an early assignment from throwing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnPropertyChanged()");
        }

        /// <summary>
        /// Only an exact, case-sensitive match of the library's "Same as system" name is swapped
        /// for the localized resource label; every other name is shown as received.
        /// </summary>
        private string LocalizeSameAsSystemString(string str)
        {
            if (str.Equals("Same as system"))
            {
                return V5Lite.Properties.Resources.LABEL_VIDYO_SAME_AS_SYSTEM;
            }
            return str;
        }
    }
}
