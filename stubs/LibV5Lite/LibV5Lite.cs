// Stand-in for the native conference engine behind libv5liteWrapper.LibV5Lite (the mixed-mode class
// that the programs create with new LibV5Lite(eventSinkClis)). No engine, portal, media server or
// devices are reachable here: it keeps the state that the calls set and answers through the event
// sinks that the caller registered, one answer after another on a worker thread, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Vrms5;
using vrms5cli;

namespace libv5liteWrapper
{
    public class LibV5Lite : ILibV5Lite, IDisposable
    {
        /// <summary>
        /// エンジン自身のログとクラッシュレポートの設定。この代替にはエンジンのログもダンプもない
        /// </summary>
        public static void Initialize(string logFolder, V5LogLevel level, string confLogLevel, uint rotateConfCount, uint rotateFileCount, uint rotateFileSizeKB, bool crashReport, string dumpFolder, string reportUrl)
        {
        }

        private readonly EventISinkClis sinks;
        private readonly object gate = new object();
        private Task last = Task.FromResult(0);
        private readonly VideoSubscriber videoSubscriber = new VideoSubscriber();
        private readonly FeatureFlags featurePermissions = new FeatureFlags();

        private bool logicStarted;
        private bool sessionLinked;
        private bool inLobby;
        private bool inConference;
        private string portalUrl;
        private string token;
        private string conferenceId;
        private string sessionName;
        private V5PasswdInfoCli passwdInfo;
        private V5ParticipantCli self;
        private readonly List<V5ParticipantCli> participants = new List<V5ParticipantCli>();
        private V5ConferenceStatusCli conferenceStatus = new V5ConferenceStatusCli();
        private bool cameraMuted, microphoneMuted, speakerMuted;
        private readonly Dictionary<V5DeviceType_tag, string> selectedDevices = new Dictionary<V5DeviceType_tag, string>();
        private readonly Dictionary<string, uint> microphoneVolumes = new Dictionary<string, uint>();
        private readonly Dictionary<string, bool> microphoneVoiceProcessing = new Dictionary<string, bool>();
        private readonly Dictionary<string, Enquete> enquetes = new Dictionary<string, Enquete>();
        private readonly Dictionary<string, EnqueteAttribute[]> enqueteAttributes = new Dictionary<string, EnqueteAttribute[]>();
        private readonly List<string> savedEnquetes = new List<string>();
        private readonly Dictionary<string, List<EnqueteAnswerAggregate>> enqueteAnswers = new Dictionary<string, List<EnqueteAnswerAggregate>>();
        private readonly HashSet<string> pausedEnquetes = new HashSet<string>();
        private readonly HashSet<string> finishedEnquetes = new HashSet<string>();
        private int enqueteSeq;
        private readonly List<string> askedWindows = new List<string>();
        private Timer statisticsTimer;
        private uint maxCameraWidth, maxCameraHeight, maxCameraFrameRate;

        // The stand-in's own devices: one camera, one microphone and one speaker.
        private static readonly Dictionary<V5DeviceType_tag, string> deviceNames = new Dictionary<V5DeviceType_tag, string>
        {
            { V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO, "Stand-in Camera" },
            { V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN, "Stand-in Microphone" },
            { V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT, "Stand-in Speaker" },
        };

        // The whiteboard's live server and content store are the whiteboard stand-in (stubs/Whiteboard), on this machine.
        private const string WhiteboardServerURL = "http://localhost/whiteboard/";

        public LibV5Lite(EventISinkClis eventSinkClis)
        {
            sinks = eventSinkClis;
        }

        // 設定値 (読み出し用)
        public string ProxyAddress { get; private set; }
        public ushort ProxyPort { get; private set; }
        public string ProxyId { get; private set; }
        public string ProxyPassword { get; private set; }
        public bool ProxyForce { get; private set; }
        public uint MaxParticipants { get; private set; }
        public int SendMaxKBPS { get; private set; }
        public int RecvMaxKBPS { get; private set; }
        public bool IsStatisticsStarted { get; private set; }

        /// <summary>
        /// エンジンのスレッドから通知するのと同じく、通知は呼び出し元へ戻った後に順に行う
        /// </summary>
        private void Post(Action action)
        {
            lock (gate)
            {
                last = last.ContinueWith(_ => action(), TaskScheduler.Default);
            }
        }

        private IV5ConferenceEventSinkCli Conference { get { return sinks == null ? null : sinks.iV5ConferenceEventSinkCli; } }
        private IV5DeviceEventSinkCli Devices { get { return sinks == null ? null : sinks.iV5DeviceEventSinkCli; } }

        private void PostConference(Action<IV5ConferenceEventSinkCli> action)
        {
            var sink = Conference;
            if (sink != null)
            {
                Post(() => action(sink));
            }
        }

        private static V5ErrorInfoCli Error(V5Component_tag category, V5ErrorReason_tag reason, string description)
        {
            return new V5ErrorInfoCli { category = category, reason = reason, status = string.Empty, description = description };
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        #region -- for Debug   --
        public IVideoSubscriber VideoSubscriber { get { return videoSubscriber; } }

        public void LogBaseFileNameChange(string fileName)
        {
        }
        #endregion

        #region common function
        public V5CODE_tag StartLogic(IntPtr pParentWndHnd, Rect rect, string fontPath, string certificatePath, string configKeyPath)
        {
            lock (gate)
            {
                if (logicStarted)
                {
                    return V5CODE_tag.V5AlreadyInitialized;
                }
                logicStarted = true;
            }
            var sink = Devices;
            if (sink != null)
            {
                Post(sink.OnVideoDeviceListChanged);
                Post(sink.OnAudioInDeviceListChanged);
                Post(sink.OnAudioOutDeviceListChanged);
            }
            return V5CODE_tag.V5OK;
        }

        public V5CODE_tag StopLogic()
        {
            lock (gate)
            {
                logicStarted = false;
                sessionLinked = false;
                inLobby = false;
                inConference = false;
                participants.Clear();
            }
            return V5CODE_tag.V5OK;
        }

        /// <summary>
        /// セッションを結ぶ。トークンが空ならポータルに拒否されたものとして失敗を通知する。
        /// ユーザー名はこのエンジンで最後に入室した名前で、名前のないセッションは名前の入力を求める
        /// </summary>
        public V5CODE_tag BeginSession(string evsatorUrl, string token, string appVersion, string clientUUID)
        {
            string name;
            lock (gate)
            {
                if (!logicStarted)
                {
                    return V5CODE_tag.V5Error;
                }
                portalUrl = evsatorUrl;
                this.token = token;
                if (string.IsNullOrEmpty(token))
                {
                    sessionLinked = false;
                    PostConference(s => s.OnBeginSessionFailed(Error(V5Component_tag.V5_COMPONENT_EVSATOR_PORTAL, V5ErrorReason_tag.V5_PORTAL_START_CONFERENCE_SESSION_HTTP_RESPONSE_RESULT_NG, "token is empty")));
                    return V5CODE_tag.V5OK;
                }
                conferenceId = Guid.NewGuid().ToString();
                sessionLinked = true;
                name = sessionName;
            }
            // the room imposes no device default: each device's mute is the user's choice
            var assign = VM5DeviceDefaultControlType_tag.VM5DeviceDefaultControlTypeAssign;
            var userMuteChoice = new VM5DeviceMuteConfigurationCli { camera = assign, microphone = assign, speaker = assign };
            var userInfo = new V5WebAPIUserDataCli { displayName = name ?? string.Empty, requireNameInput = string.IsNullOrEmpty(name), role = VM5UserRole_tag.VM5_USER_ROLE_USER, deviceMuteConfig = userMuteChoice, anonymousLabel = new VM5AnonymousLabelCli() };
            var appInfo = new V5WebAPIAppDataCli { logoURL = new Dictionary<string, object>(), applicationName = string.Empty, enableWhiteboardExtensions = new[] { "pdf", "png", "jpg", "jpeg", "bmp" } };
            // the room's permissions hold from the linked session on, so that the pre-join window's device mutes can be used
            Post(GrantPermissions);
            PostConference(s => s.OnSessionLinked(userInfo, appInfo));
            return V5CODE_tag.V5OK;
        }

        public V5CODE_tag JoinToLobby(string displayName, V5PasswdInfoCli passwdInfo)
        {
            lock (gate)
            {
                if (!sessionLinked)
                {
                    return V5CODE_tag.V5Error;
                }
                inLobby = true;
                this.passwdInfo = passwdInfo;
            }
            PostConference(s => s.OnJoinToLobbySuccess());
            return V5CODE_tag.V5OK;
        }

        /// <summary>
        /// 会議に入る。会議の参加者は自分一人。セッションがないとき、名前が空でポータルが拒否したときは失敗を通知する
        /// </summary>
        public V5CODE_tag JoinConference(string displayName, V5PasswdInfoCli passwdInfo)
        {
            V5ConferenceInfoCli info;
            lock (gate)
            {
                if (inConference)
                {
                    return V5CODE_tag.V5Busy;
                }
                if (!sessionLinked)
                {
                    PostConference(s => s.OnJoinConferenceFailed(Error(V5Component_tag.V5_COMPONENT_EVSATOR_PORTAL, V5ErrorReason_tag.V5_PORTAL_JOIN_CONF_HTTP_REQUEST_SEND_NG, "no session")));
                    return V5CODE_tag.V5Error;
                }
                if (string.IsNullOrWhiteSpace(displayName))
                {
                    PostConference(s => s.OnJoinConferenceFailed(Error(V5Component_tag.V5_COMPONENT_EVSATOR_PORTAL, V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_REQUIRED_DISPLAY_NAME, "display name required")));
                    return V5CODE_tag.V5OK;
                }
                this.passwdInfo = passwdInfo;
                sessionName = displayName;
                self = new V5ParticipantCli
                {
                    id = Guid.NewGuid().ToString(),
                    displayName = displayName,
                    status = CurrentStatus(),
                    permissions = featurePermissions,
                    role = VM5UserRole_tag.VM5_USER_ROLE_USER,
                };
                participants.Clear();
                participants.Add(self);
                conferenceStatus = new V5ConferenceStatusCli
                {
                    ConferenceName = "Conference " + conferenceId.Substring(0, 8),
                    ConferenceURL = portalUrl.TrimEnd('/') + "/" + conferenceId,
                    ConferencePinCode = (BitConverter.ToUInt32(Guid.Parse(conferenceId).ToByteArray(), 0) % 1000000000).ToString("D9"),
                    ConferenceStartTime = Now(), RecordStartStatus = new V5RecordStatusCli(), RecordStopStatus = new V5RecordStatusCli(), SpecifiedBandwidthInfo = new V5SpecifiedBandwidthCli()
                };
                inLobby = false;
                inConference = true;
                info = new V5ConferenceInfoCli { conferenceStatus = conferenceStatus, participants = participants.ToArray(), participantNumber = (uint)participants.Count, selfParticipant = self };
            }
            Post(GrantPermissions);
            PostConference(s => s.OnJoinedConference(info));
            return V5CODE_tag.V5OK;
        }

        /// <summary>
        /// この代替の会議はすべての権限グループを与える。エンジンと同じく、各グループの観測者の変更通知で知らせる
        /// </summary>
        private void GrantPermissions()
        {
            var all = new BitArray(32, true);
            var p = featurePermissions;
            foreach (var group in new[] { p.ConferenceOperation, p.QuickEnquete, p.Sharing, p.CameraDevice, p.MicrophoneDevice, p.SpeakerDevice, p.RoomSetting, p.Whiteboard, p.Feature })
            {
                ((BitArrayObserver)group).Update(all);
            }
        }

        private V5ParticipantStatusCli CurrentStatus()
        {
            return new V5ParticipantStatusCli
            {
                cameraMuted = cameraMuted ? V5DeviceMutedType_tag.V5_DEVICE_MUTED_TYPE_TRUE : V5DeviceMutedType_tag.V5_DEVICE_MUTED_TYPE_FALSE,
                microphoneMuted = microphoneMuted ? V5DeviceMutedType_tag.V5_DEVICE_MUTED_TYPE_TRUE : V5DeviceMutedType_tag.V5_DEVICE_MUTED_TYPE_FALSE,
            };
        }

        private bool Leave()
        {
            lock (gate)
            {
                if (!inConference && !inLobby)
                {
                    return false;
                }
                inConference = false;
                inLobby = false;
                participants.Clear();
            }
            return true;
        }

        private static V5ErrorInfoCli LeaveInfo()
        {
            return Error(V5Component_tag.V5_COMPONENT_APPLICATION, V5ErrorReason_tag.V5_APP_LEAVE_CONFERENCE_REASON_SUCCESS, "leave conference");
        }

        public void LeaveConferenceSync()
        {
            if (Leave())
            {
                var sink = Conference;
                if (sink != null)
                {
                    sink.OnLeavedConference(LeaveInfo());
                }
            }
        }

        public AsyncResult_tag LeaveConferenceAsync()
        {
            if (!Leave())
            {
                return AsyncResult_tag.ASYNC_COMPLETE;
            }
            PostConference(s => s.OnLeavedConference(LeaveInfo()));
            return AsyncResult_tag.ASYNC_PENDING;
        }

        /// <summary>
        /// 招待メールはポータルが送る。宛先が空なら拒否され、それ以外は送信される
        /// </summary>
        public V5CODE_tag SendInviteMail(string mailAddress)
        {
            if (!inConference)
            {
                return V5CODE_tag.V5Error;
            }
            bool sent = !string.IsNullOrWhiteSpace(mailAddress);
            var result = sent ? Error(V5Component_tag.V5_COMPONENT_EVSATOR_PORTAL, V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_EMAIL_SEND_SUCCESS, "sent")
                : Error(V5Component_tag.V5_COMPONENT_EVSATOR_PORTAL, V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_HTTP_RESPONSE_EMAIL_ADDRESS_EMPTY, "mail address is empty");
            PostConference(s => s.OnInviteMailIsSent(result, sent ? "OK" : "NG", mailAddress));
            return V5CODE_tag.V5OK;
        }

        public bool IsBusy()
        {
            return inConference;
        }

        public bool IsGuest()
        {
            return false;
        }
        #endregion

        #region Mute API
        public bool IsCameraMuted() { return cameraMuted; }
        public bool IsMicrophoneMuted() { return microphoneMuted; }
        public bool IsSpeakerMuted() { return speakerMuted; }

        public void MuteCamera(bool muted)
        {
            cameraMuted = muted;
            StatusUpdated();
        }
        public void MuteMicrophone(bool muted)
        {
            microphoneMuted = muted;
            StatusUpdated();
        }
        public void MuteSpeaker(bool muted)
        {
            speakerMuted = muted;
        }

        private void StatusUpdated()
        {
            V5ParticipantCli p;
            lock (gate)
            {
                if (!inConference)
                {
                    return;
                }
                self.status = CurrentStatus();
                p = self;
            }
            PostConference(s => s.OnParticipantStatusUpdated(p));
        }
        #endregion

        #region Chat API
        /// <summary>
        /// 送ったメッセージは自分のメッセージとしてチャットに届く
        /// </summary>
        public void SendChatMessage(string sendMessage)
        {
            if (!inConference || sinks == null || sinks.iV5ChatEventSinkCli == null)
            {
                return;
            }
            var chat = sinks.iV5ChatEventSinkCli;
            var message = new V5ChatMessageCli { text = sendMessage, from = self.id, displayName = self.displayName, timestamp = Now(), isSelfMessage = true };
            Post(() => chat.OnChatMessageAdded(message));
        }
        #endregion

        #region Device API
        /// <summary>
        /// この代替のデバイス。種類ごとに一つ
        /// </summary>
        public V5DeviceCli[] GetDeviceList(V5DeviceType_tag type)
        {
            string name;
            return deviceNames.TryGetValue(type, out name) ? new[] { new V5DeviceCli { id = name, name = name } } : new V5DeviceCli[0];
        }

        /// <summary>
        /// 選ばれていなければ null
        /// </summary>
        public string GetCurrentDeviceId(V5DeviceType_tag type)
        {
            lock (gate)
            {
                string id;
                return selectedDevices.TryGetValue(type, out id) ? id : null;
            }
        }

        public string GetCurrentDeviceName(V5DeviceType_tag type)
        {
            string id = GetCurrentDeviceId(type);
            var device = GetDeviceList(type).FirstOrDefault(d => d.id == id);
            return device != null ? device.name : null;
        }

        public bool SelectDevice(V5DeviceType_tag type, string id)
        {
            if (!GetDeviceList(type).Any(d => d.id == id))
            {
                return false;
            }
            lock (gate)
            {
                selectedDevices[type] = id;
            }
            var sink = Devices;
            if (sink != null)
            {
                switch (type)
                {
                    case V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN: Post(() => sink.OnAudioInDeviceSelected(id)); break;
                    case V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT: Post(() => sink.OnAudioOutDeviceSelected(id)); break;
                    case V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO: Post(() => sink.OnVideoDeviceSelected(id)); break;
                }
            }
            return true;
        }

        public bool SelectDefaultDevice(V5DeviceType_tag type)
        {
            var list = GetDeviceList(type);
            return list.Length > 0 && SelectDevice(type, list[0].id);
        }

        // 旧版の画面 (SettingDeviceGrid, GuiWindow) が使う、番号でのデバイス操作と描画領域の通知
        public int GetDeviceNumber(V5DeviceType_tag type)
        {
            return GetDeviceList(type).Length;
        }

        public int GetCurrentDeviceNo(V5DeviceType_tag type)
        {
            string id = GetCurrentDeviceId(type);
            return Array.FindIndex(GetDeviceList(type), d => d.id == id);
        }

        private V5DeviceNameCli GetDeviceItem(V5DeviceType_tag type, int index)
        {
            var device = GetDeviceList(type)[index];
            return new V5DeviceNameCli { name = device.name, phyDevName = device.id };
        }

        public V5DeviceNameCli GetCameraItem(int index) { return GetDeviceItem(V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO, index); }
        public V5DeviceNameCli GetMicrophoneItem(int index) { return GetDeviceItem(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN, index); }
        public V5DeviceNameCli GetSpeakerItem(int index) { return GetDeviceItem(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT, index); }

        public void SetConf(V5DeviceType_tag type, int index)
        {
            var list = GetDeviceList(type);
            if (index >= 0 && index < list.Length)
            {
                SelectDevice(type, list[index].id);
            }
        }

        public void V5WindowResize(Rect rect)
        {
        }

        public bool UnselectDevice(V5DeviceType_tag type)
        {
            lock (gate)
            {
                if (!selectedDevices.Remove(type))
                {
                    return false;
                }
            }
            var sink = Devices;
            if (sink != null)
            {
                switch (type)
                {
                    case V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN: Post(() => sink.OnAudioInDeviceUnselected()); break;
                    case V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT: Post(() => sink.OnAudioOutDeviceUnselected()); break;
                    case V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO: Post(() => sink.OnVideoDeviceUnselected()); break;
                }
            }
            return true;
        }
        #endregion

        #region Conference API
        public void LockConference(bool lockStatus)
        {
            UpdateStatus(st => { st.OldisLocked = st.isLocked; st.isLocked = lockStatus; st.isLockedChanged = true; });
        }

        public void RejectParticipant(string rejectPID)
        {
            V5ParticipantCli rejected;
            lock (gate)
            {
                rejected = participants.FirstOrDefault(p => p.id == rejectPID && p != self);
                if (rejected == null)
                {
                    return;
                }
                participants.Remove(rejected);
            }
            PostConference(s => s.OnParticipantLeaved(rejected));
        }

        public void UpdateConferenceName(string conferenceName)
        {
            UpdateStatus(st => { st.OldConferenceName = st.ConferenceName; st.ConferenceName = conferenceName; st.ConferenceNameChanged = true; });
        }

        private void UpdateStatus(Action<V5ConferenceStatusCli> change)
        {
            V5ConferenceStatusCli status;
            lock (gate)
            {
                if (!inConference)
                {
                    return;
                }
                change(conferenceStatus);
                status = conferenceStatus;
            }
            PostConference(s => s.OnConferenceStatusUpdated(status));
        }

        public V5ConferenceStatusCli GetConferenceStatus()
        {
            return conferenceStatus;
        }
        #endregion

        #region Participant API
        public V5ParticipantCli GetSelfParticipant()
        {
            return self;
        }

        public V5ParticipantCli[] GetParticipantList()
        {
            lock (gate)
            {
                return participants.ToArray();
            }
        }

        public V5ParticipantCli GetTargetParticipantData(string targetID)
        {
            lock (gate)
            {
                return participants.FirstOrDefault(p => p.id == targetID);
            }
        }
        #endregion

        #region View API
        public void SetVideoLayout(VM5VideoLayoutMode_tag mode)
        {
        }

        public unsafe void putShareImage(byte* data, int width, int height, int size)
        {
        }

        /// <summary>
        /// 画像の共有 (ホワイトボードなど) を始める。共有状態はアプリケーション共有として届く
        /// </summary>
        public void ShareImageData(int width, int height)
        {
            SetSharing(V5SharingType_tag.V5_SHARING_TYPE_APPLICATION);
        }
        #endregion

        #region Share API
        public void ShareAppWindow(string windowId)
        {
            lock (gate)
            {
                if (!askedWindows.Contains(windowId))
                {
                    askedWindows.Add(windowId);
                }
            }
            SetSharing(V5SharingType_tag.V5_SHARING_TYPE_APPLICATION);
        }

        public void ShareSysDesktop(string desktopId, bool pointingState)
        {
            SetSharing(V5SharingType_tag.V5_SHARING_TYPE_DESKTOP);
        }

        public void Unshare()
        {
            SetSharing(V5SharingType_tag.V5_SHARING_TYPE_NON_SHARE);
        }

        private void SetSharing(V5SharingType_tag type)
        {
            if (!inConference)
            {
                return;
            }
            var state = new SharingStateCli { type = type, selfRenderingState = type != V5SharingType_tag.V5_SHARING_TYPE_NON_SHARE };
            PostConference(s => s.OnSelfSharingState(state));
        }

        /// <summary>
        /// 共有できるウィンドウとデスクトップ。この代替のデスクトップ一つと、共有を求められたウィンドウ
        /// </summary>
        public V5WindowsAndDesktopsCli GetWindowsAndDesktops()
        {
            lock (gate)
            {
                return new V5WindowsAndDesktopsCli
                {
                    windows = askedWindows.Select(id => new V5WindowCli { appWindowId = id, appWindowName = id, appWindowAppName = id }).ToArray(),
                    desktops = new[] { new V5DesktopCli { sysDesktopId = "desktop", sysDesktopName = "Stand-in Desktop", sysDesktopRect = new V5VideoRectCli { width = 1920, height = 1080 } } },
                };
            }
        }
        #endregion

        #region Preference API
        public void SetMaxParticipants(uint maxParticipants) { MaxParticipants = maxParticipants; }
        public uint GetMaxParticipants() { return MaxParticipants; }

        public void SetProxySetting(string address, ushort port, string id, string password)
        {
            ProxyAddress = address;
            ProxyPort = port;
            ProxyId = id;
            ProxyPassword = password;
        }

        public void SetProxyForce(bool force) { ProxyForce = force; }
        public void StartStatisticsInfo() { IsStatisticsStarted = true; }

        /// <summary>
        /// 止めるまで、間隔ごとに統計情報を通知する
        /// </summary>
        public void StartStatisticsInfo(int millisecs)
        {
            StopStatisticsInfo();
            IsStatisticsStarted = true;
            statisticsTimer = new Timer(_ => PostConference(s => s.OnConferenceStatisticsNotice(Statistics())), null, millisecs, millisecs);
        }

        public void StopStatisticsInfo()
        {
            IsStatisticsStarted = false;
            if (statisticsTimer != null)
            {
                statisticsTimer.Dispose();
                statisticsTimer = null;
            }
        }

        // Bit rates are reported in bit/s and shown divided by 1024, so a cap of n kbps reads back as n.
        private V5ConferenceStatisticsInfoCli Statistics()
        {
            lock (gate)
            {
                string camera = GetCurrentDeviceId(V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO);
                string microphone = GetCurrentDeviceId(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
                string speaker = GetCurrentDeviceId(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT);
                var room = new V5VidyoRoomStatisticsInfoCli
                {
                    id = conferenceId,
                    conferenceId = conferenceId,
                    bandwidthVideo = new V5VidyoBandwidthStatisticsInfoCli { availableBandwidth = (ulong)Math.Max(0, SendMaxKBPS) * 1024 },
                    bandwidthAudio = new V5VidyoBandwidthStatisticsInfoCli(),
                    bandwidthApp = new V5VidyoBandwidthStatisticsInfoCli(),
                    sendBitRateAvailable = (ulong)Math.Max(0, SendMaxKBPS) * 1024,
                    receiveBitRateAvailable = (ulong)Math.Max(0, RecvMaxKBPS) * 1024,
                    participantStats = participants.Where(p => p != self).Select(p => new V5VidyoParticipantStatisticsInfoCli
                    {
                        id = p.id, userId = p.id, name = p.displayName, displayName = p.displayName,
                        remoteCameraStats = new V5VidyoRemoteVideoSourceStatisticsInfoCli[0],
                        remoteMicrophoneStats = new V5VidyoRemoteMicrophoneStatisticsInfoCli[0],
                        remoteWindowShareStats = new V5VidyoRemoteVideoSourceStatisticsInfoCli[0],
                    }).ToArray(),
                    transportInformation = new V5VidyoMediaConnectionTransportStatisticsInfoCli[0],
                };
                var setting = new V5InternalSettingCli
                {
                    maxLocalCameraWidth = maxCameraWidth, maxLocalCameraHeight = maxCameraHeight, maxLocalCameraFrameRate = maxCameraFrameRate,
                    maxCameraViewCount = MaxParticipants, maxSendBitRate = (uint)Math.Max(0, SendMaxKBPS), maxReceiveBitRate = (uint)Math.Max(0, RecvMaxKBPS),
                };
                return new V5ConferenceStatisticsInfoCli
                {
                    vidyoStatisticsInfo = new V5VidyoStatisticsInfoCli
                    {
                        id = conferenceId,
                        timeStamp = DateTime.Now.ToString("s"),
                        osName = Environment.OSVersion.Platform.ToString(),
                        osVersion = Environment.OSVersion.Version.ToString(),
                        processorLogicalCores = (uint)Environment.ProcessorCount,
                        localCameraStats = camera == null ? new V5VidyoLocalVideoSourceStatisticsInfoCli[0]
                            : new[] { new V5VidyoLocalVideoSourceStatisticsInfoCli { id = camera, name = camera, localRendererStreams = new V5VidyoLocalRendererStreamStatisticsInfoCli[0], remoteRendererStreams = new V5VidyoRemoteRendererStreamStatisticsInfoCli[0] } },
                        localMicrophoneStats = microphone == null ? new V5VidyoLocalMicrophoneStatisticsInfoCli[0]
                            : new[] { new V5VidyoLocalMicrophoneStatisticsInfoCli { id = microphone, name = microphone, remoteSpeakerStreams = new V5VidyoRemoteSpeakerStreamStatisticsInfoCli[0] } },
                        localSpeakerStats = speaker == null ? new V5VidyoLocalSpeakerStatisticsInfoCli[0] : new[] { new V5VidyoLocalSpeakerStatisticsInfoCli { id = speaker, name = speaker } },
                        localMonitorStats = new V5VidyoLocalVideoSourceStatisticsInfoCli[0],
                        localWindowShareStats = new V5VidyoLocalVideoSourceStatisticsInfoCli[0],
                        virtualVideoSourceStats = new V5VidyoLocalVideoSourceStatisticsInfoCli[0],
                        userStats = !sessionLinked ? new V5VidyoUserStatisticsInfoCli[0] : new[]
                        {
                            new V5VidyoUserStatisticsInfoCli { id = self == null ? null : self.id, host = portalUrl, roomStats = inConference ? new[] { room } : new V5VidyoRoomStatisticsInfoCli[0] }
                        },
                    },
                    vidyoDynamicParitipantOrderInfo = new V5VidyoDynamicParticipantOrderInfoCli { orderedDisplayNames = participants.Select(p => p.displayName).ToArray() },
                    adjusterInformation = new V5AdjusterInformationCli { mamualSetting = setting, adjustedSetting = setting },
                };
            }
        }

        public void SetSendMaxKBPS(int kbps) { SendMaxKBPS = kbps; }
        public void SetRecvMaxKBPS(int kbps) { RecvMaxKBPS = kbps; }
        public void SetSendBandWidth(V5SLayer_tag layer, V5SendBandWidth_tag bandWidth) { }
        public void SetVideoPreferences(V5VideoPreferences_tag preferences) { }
        #endregion

        #region Record API
        /// <summary>
        /// 録画中の開始は拒否される
        /// </summary>
        public bool RequestStartRecord(StartRecordRequest request)
        {
            return Record(request.ack, () => request.nack(V5ErrorReason_tag.V5_ERR_START_RECORD_FAILED_ALREADY_RECORDING), V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_RECORDING, true);
        }

        /// <summary>
        /// 録画していないときの停止は拒否される
        /// </summary>
        public bool StopRecord(StopRecordRequest request)
        {
            return Record(request.ack, () => request.nack(V5ErrorReason_tag.V5_ERR_STOP_RECORD_FAILED_NOT_RECORDING), V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_IDLE, false);
        }

        public bool CancelRecord(CancelRecordRequest request)
        {
            return Record(request.ack, null, V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_CANCELED, false);
        }

        private bool Record(Action ack, Action refuse, V5ResultRecordStatus_tag result, bool recording)
        {
            if (!inConference)
            {
                return false;
            }
            if (refuse != null && conferenceStatus.isRecoading == recording)
            {
                Post(refuse);
                return false;
            }
            Post(ack);
            var recStatus = new V5ResultRecordStatusInfoCli(result, V5ErrorReason_tag.V5_CONFERENCE_RESULT_RECORD_STATUS_REASON_SUCCESS);
            PostConference(s => s.OnResultRecordStatus(recStatus));
            UpdateStatus(st => { st.OldisRecoading = st.isRecoading; st.isRecoading = recording; st.isRecoadingChanged = true; });
            return true;
        }
        #endregion

        #region Remote Control API
        public void RequestRemotePointing(RequestRemotePointingObject request)
        {
            Acked(request.ack, request.nack);
        }

        public void RemotePointing(RemotePointingObject request, Position pos, Dimension remoteDesktopSize)
        {
            Acked(request.ack, request.nack);
        }

        public void ReleaseRemotePointing(ReleaseRemotePointingObject request)
        {
            Acked(request.ack, request.nack);
        }

        /// <summary>
        /// 会議中の要求は受け付けて ack、会議外なら nack で答える
        /// </summary>
        private bool Acked(Action ack, Action nack)
        {
            bool ok = inConference;
            Post(ok ? ack : nack);
            return ok;
        }
        #endregion

        #region QuickEnquete API
        public bool GetQuickEnqueteList()
        {
            Enquete[] list;
            lock (gate)
            {
                list = savedEnquetes.Select(id => enquetes[id]).ToArray();
            }
            PostConference(s => s.OnEnqueteListIsSuccess(list));
            return true;
        }

        public bool GetQuickEnqueteListSelect(EnqueteGetOption option)
        {
            return GetQuickEnqueteList();
        }

        public bool GetQuickEnqueteDetail(string enqueteID)
        {
            Enquete enquete;
            EnqueteAttribute[] attributes;
            lock (gate)
            {
                enquetes.TryGetValue(enqueteID, out enquete);
                enqueteAttributes.TryGetValue(enqueteID, out attributes);
            }
            if (enquete == null)
            {
                PostConference(s => s.OnEnqueteDetailIsFailed(Error(V5Component_tag.V5_COMPONENT_EVSATOR_PORTAL, V5ErrorReason_tag.V5_PORTAL_ENQUETE_DETAIL_HTTP_RESPONSE_RESULT_NG, "no such enquete")));
                return true;
            }
            PostConference(s => s.OnEnqueteDetailIsSuccess(enquete, attributes));
            return true;
        }

        public bool CreateQuickEnquete(EnqueteInfo enqueteInfo, uint attrCount, string[] attrLabelStringList, bool save)
        {
            string id;
            lock (gate)
            {
                id = (++enqueteSeq).ToString();
                enquetes[id] = new Enquete { EnqueteID = id, Info = enqueteInfo, AttributeCount = attrCount };
                enqueteAttributes[id] = attrLabelStringList.Take((int)attrCount).Select(l => new EnqueteAttribute { Label = l }).ToArray();
                if (save)
                {
                    savedEnquetes.Add(id);
                }
            }
            PostConference(s => s.OnCreateEnqueteIsSuccess(id));
            return true;
        }

        private static EnqueteAttributeLabel[] Labels(EnqueteAttribute[] attrList)
        {
            return attrList.Select((a, i) => new EnqueteAttributeLabel(a.Label, i + 1)).ToArray();
        }

        public bool RequestStartEnquete(RequestStartEnqueteRequest request, string enqueteID, EnqueteInfo enqueteInfo, uint attributeCount, EnqueteAttribute[] attrList)
        {
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            lock (gate)
            {
                enquetes[enqueteID] = new Enquete { EnqueteID = enqueteID, Info = enqueteInfo, AttributeCount = attributeCount };
                enqueteAttributes[enqueteID] = attrList;
                enqueteAnswers[enqueteID] = new List<EnqueteAnswerAggregate>();
                pausedEnquetes.Remove(enqueteID);
                finishedEnquetes.Remove(enqueteID);
            }
            var labels = Labels(attrList);
            PostConference(s => s.OnEnqueteQuestionStart(enqueteID, enqueteInfo, attributeCount, labels, false));
            return true;
        }

        /// <summary>
        /// 一時停止中・終了したアンケートへの回答は拒否される
        /// </summary>
        public bool AnswerEnquete(AnswerEnqueteRequest request, string enqueteID, EnqueteAnswerRequest answerEnquete)
        {
            List<EnqueteAnswerAggregate> answers;
            bool closed;
            lock (gate)
            {
                enqueteAnswers.TryGetValue(enqueteID, out answers);
                closed = pausedEnquetes.Contains(enqueteID) || finishedEnquetes.Contains(enqueteID);
            }
            if (!inConference || answers == null || closed)
            {
                Post(request.nack);
                return false;
            }
            lock (gate)
            {
                answers.RemoveAll(a => a.ParticipantID == self.id);
                answers.Add(new EnqueteAnswerAggregate(self.id, self.displayName, answerEnquete.AnswerNumber, answerEnquete.AnswerNumber.ToString()));
            }
            Post(request.ack);
            PostAnswerAggregate(enqueteID);
            return true;
        }

        // The running count of a poll: answers per option (option n is AnswerNumber n), who answered and who has not.
        private void PostAnswerAggregate(string enqueteID)
        {
            Enquete enquete;
            EnqueteAnswerAggregate[] answerList;
            EnqueteAnswerUnanswered[] unAnswerList;
            int[] aggregateList;
            lock (gate)
            {
                enquete = enquetes[enqueteID];
                answerList = enqueteAnswers[enqueteID].ToArray();
                unAnswerList = participants.Where(p => !answerList.Any(a => a.ParticipantID == p.id))
                    .Select(p => new EnqueteAnswerUnanswered(p.id, p.displayName)).ToArray();
                int optionCount = enquete.Info.QuestionType == 1 ? 2 : (int)enquete.AttributeCount;
                aggregateList = Enumerable.Range(1, optionCount).Select(n => answerList.Count(a => a.AnswerNumber == n)).ToArray();
            }
            PostConference(s => s.OnEnqueteAnswerAggregate(enqueteID, enquete.Info, answerList.Length, aggregateList, enquete.AttributeCount, answerList, unAnswerList, false));
        }

        public bool PauseEnquete(PauseEnqueteRequest request, string enqueteID)
        {
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            lock (gate)
            {
                pausedEnquetes.Add(enqueteID);
            }
            PostConference(s => s.OnEnqueteAnswerPause(enqueteID));
            return true;
        }

        public bool ResumeEnquete(ResumeEnqueteRequest request, string enqueteID)
        {
            Enquete enquete;
            EnqueteAttribute[] attributes;
            lock (gate)
            {
                enquetes.TryGetValue(enqueteID, out enquete);
                enqueteAttributes.TryGetValue(enqueteID, out attributes);
            }
            if (enquete == null || !Acked(request.ack, request.nack))
            {
                return false;
            }
            lock (gate)
            {
                pausedEnquetes.Remove(enqueteID);
            }
            var labels = Labels(attributes);
            PostConference(s => s.OnEnqueteAnswerResume(enqueteID, enquete.Info, enquete.AttributeCount, labels));
            return true;
        }

        public bool FinishEnquete(FinishEnqueteRequest request, string enqueteID, bool save)
        {
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            lock (gate)
            {
                finishedEnquetes.Add(enqueteID);
                if (save && enquetes.ContainsKey(enqueteID) && !savedEnquetes.Contains(enqueteID))
                {
                    savedEnquetes.Add(enqueteID);
                }
            }
            PostConference(s => s.OnEnqueteAnswerFinish(enqueteID));
            return true;
        }

        /// <summary>
        /// 集計を通知する
        /// </summary>
        public bool NoticeAnswerEnquete(NoticeAnswerEnqueteRequest request, string enqueteID)
        {
            bool started;
            lock (gate)
            {
                started = enqueteAnswers.ContainsKey(enqueteID);
            }
            if (!started)
            {
                Post(request.nack);
                return false;
            }
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            PostAnswerAggregate(enqueteID);
            return true;
        }

        public bool NoticeAnswerClose(NoticeAnswerCloseRequest request, string enqueteID)
        {
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            PostConference(s => s.OnEnqueteAnswerAggregateEnd());
            return true;
        }
        #endregion

        #region Voice Process
        private V5VoiceProcessingCli voiceProcessing;
        public void SetVoiceProcessing(V5VoiceProcessingCli VoiceProcess) { voiceProcessing = VoiceProcess; }
        public V5VoiceProcessingCli GetVoiceProcessing() { return voiceProcessing; }
        #endregion

        #region Callout API
        /// <summary>
        /// 発信の結果は入力に従う。アドレス（SIP はユーザー名も）があれば発信し、空なら失敗を通知する
        /// </summary>
        public bool CalloutLegacyDevice(string address, string type, string sipID)
        {
            if (!inConference)
            {
                return false;
            }
            bool called = !string.IsNullOrEmpty(address) && (type != "sip" || !string.IsNullOrEmpty(sipID));
            PostConference(s => s.OnCalloutLegacyDeviceResult(called, address));
            return true;
        }
        #endregion

        #region プリファレンス系
        private VM5SelfViewRenderingType_tag selfViewRendering;
        private uint microphoneVolume, speakerVolume;

        public void SetJoinConferenceExtention(V5JoinConferenceExtention_tag extention) { }
        public void SetSelfViewRenderingRawFrame(VM5SelfViewRenderingType_tag type) { selfViewRendering = type; }
        public VM5SelfViewRenderingType_tag GetSelfViewRenderingRawFrame() { return selfViewRendering; }

        public bool SetMicrophoneVolume(string deviceId, uint volumePercent)
        {
            lock (gate)
            {
                microphoneVolumes[deviceId] = volumePercent;
            }
            return true;
        }

        public void SetMicrophoneVolume(uint volume) { microphoneVolume = volume; }

        public bool GetMicrophoneVolume(string deviceId, out uint volumePercent)
        {
            lock (gate)
            {
                return microphoneVolumes.TryGetValue(deviceId, out volumePercent);
            }
        }

        public uint GetMicrophoneVolume() { return microphoneVolume; }
        public void SetSpeakerVolume(uint volume) { speakerVolume = volume; }
        public uint GetSpeakerVolume() { return speakerVolume; }

        public V5DialOutErrorResult_tag SendDialOutRequest(DialOutRequest request, string countryCode, string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return V5DialOutErrorResult_tag.V5_DIALOUT_ERROR_RESULT_NUMBER_ERROR;
            }
            if (!inConference)
            {
                return V5DialOutErrorResult_tag.V5_DIALOUT_ERROR_RESULT_REQUEST_SEND_ERROR;
            }
            Post(request.ack);
            return V5DialOutErrorResult_tag.V5_DIALOUT_ERROR_RESULT_OK;
        }

        public V5DialOutErrorResult_tag SendDialOutCancelRequest(DialOutCancelRequest request, string countryCode, string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return V5DialOutErrorResult_tag.V5_DIALOUT_ERROR_RESULT_NUMBER_ERROR;
            }
            if (!inConference)
            {
                return V5DialOutErrorResult_tag.V5_DIALOUT_ERROR_RESULT_REQUEST_SEND_ERROR;
            }
            Post(request.ack);
            return V5DialOutErrorResult_tag.V5_DIALOUT_ERROR_RESULT_OK;
        }
        #endregion

        #region その他
        /// <summary>
        /// ビデオ通信地点と国番号の一覧はポータルが持つ。このポータルの地点はこのマシン上の H.323 と SIP の一台ずつで、
        /// 名前・プロトコル・地点 ID のいずれかで並べる（"desc" は降順）
        /// </summary>
        public bool getVideoAddressListRequest(string sortKey, string sortType)
        {
            var addresses = new[]
            {
                new V5VideoAddressCli { AddressId = "1", Protocol = "H323", Name = "TV system (H.323)", SipUserName = string.Empty, IpAddress = "localhost" },
                new V5VideoAddressCli { AddressId = "2", Protocol = "SIP", Name = "TV system (SIP)", SipUserName = "tvsystem", IpAddress = "localhost" },
            };
            Func<V5VideoAddressCli, string> key = a => sortKey == "name" ? a.Name : sortKey == "protocol" ? a.Protocol : a.AddressId;
            var sorted = (sortType == "desc" ? addresses.OrderByDescending(key, StringComparer.Ordinal) : addresses.OrderBy(key, StringComparer.Ordinal)).ToArray();
            PostConference(s => s.OnVideoAddressListUpdate(sorted));
            return true;
        }

        /// <summary>
        /// 国番号の一覧。先頭の日本を既定として返す
        /// </summary>
        public bool GetCountryCodesListRequest(string language)
        {
            var codes = new[]
            {
                new V5CountryCodeCli { CountryId = "JP", Region = "Asia", Name = "Japan", Code = "81" },
                new V5CountryCodeCli { CountryId = "US", Region = "North America", Name = "United States", Code = "1" },
                new V5CountryCodeCli { CountryId = "GB", Region = "Europe", Name = "United Kingdom", Code = "44" },
                new V5CountryCodeCli { CountryId = "CN", Region = "Asia", Name = "China", Code = "86" },
            };
            PostConference(s => s.OnCountryCodesListUpdate(codes, 0));
            return true;
        }

        public void SetRawFrameDataType(VM5RawFrameDataType_tag type) { }
        #endregion

        #region voice translation
        public string GetCurrentMicrophoneName()
        {
            return GetCurrentDeviceName(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
        }

        public void StartVoiceTranslation(VM5TranslatorLanguageCli fromLang, VM5TranslatorLanguageCli toLang, string micDeviceName, string micDeviceId, bool micMute) { }
        public void StopVoiceTranslation(bool orderStopMyself) { }

        public void ChangeMicrophoneInVoiceTranslation(string micDeviceName, string micDeviceId) { }
        public void MuteMicrophoneInVoiceTranslation(bool mute) { }
        #endregion

        #region transcribe
        /// <summary>
        /// 音声翻訳の言語一覧はサーバが持つ。ここで返せる言語はない
        /// </summary>
        public bool SpeechLangGetRequest(VM5SpeechLanguageType_tag type)
        {
            PostConference(s => s.OnTranscribeSpeachLangUpdate(type, new V5TransSpeechLangCli[0], new V5TransSpeechLangCli[0]));
            return true;
        }

        private string NameOf(string participantID)
        {
            lock (gate)
            {
                var participant = participants.FirstOrDefault(p => p.id == participantID);
                return participant != null ? participant.displayName : participantID;
            }
        }

        private V5TransStateLogCli StateLog(V5TransOperateRequestCli side)
        {
            return new V5TransStateLogCli { displayName = NameOf(side.participantID), evsatorCode = side.evsatorCode, msApiCode = side.msApiCode, isWritingDirectionRightToLeft = side.isWritingDirectionRightToLeft };
        }

        private V5TransStateCli State(V5TransOperateRequestCli side)
        {
            return new V5TransStateCli { displayName = NameOf(side.participantID), participantID = side.participantID, evsatorCode = side.evsatorCode, msApiCode = side.msApiCode, isWritingDirectionRightToLeft = side.isWritingDirectionRightToLeft };
        }

        private V5TransOperateCli Operate(V5TransOperateRequestCli side)
        {
            return new V5TransOperateCli { displayName = NameOf(side.participantID), participantID = side.participantID, evsatorCode = side.evsatorCode, msApiCode = side.msApiCode, isWritingDirectionRightToLeft = side.isWritingDirectionRightToLeft };
        }

        // An accepted order (start, stop or change of a participant's translation) goes into the conference's translation log and
        // is announced to everyone as the target's new state; the target (to) is ordered to act when it is this user.
        public bool TranscribeOperateRequest(TranscribeOperateRequestObject request, V5TransOperateRequestInfoCli opReqInfo)
        {
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            var log = new V5TransStateLogInfoCli
            {
                timestamp = Now(),
                type = opReqInfo.type,
                from = StateLog(opReqInfo.from),
                to = StateLog(opReqInfo.to)
            };
            PostConference(s => s.OnTranscribeLogUpdate(new object[] { log }));
            var info = new V5TransOperateInfoCli { type = opReqInfo.type, timestamp = log.timestamp, from = State(opReqInfo.from), to = State(opReqInfo.to) };
            PostConference(s => s.OnTranscribeOperateInfo(info));
            if (opReqInfo.to.participantID == self.id)
            {
                var order = new V5TransOperateReceivedCli { type = opReqInfo.type, fromOperate = Operate(opReqInfo.from), toOperate = Operate(opReqInfo.to) };
                PostConference(s => s.OnTranscribeOperateReceived(order));
            }
            return true;
        }

        public bool TranscribeMessageRequest(V5TransMessageRequestInfoCli messageReqInfo)
        {
            return inConference;
        }
        #endregion

        #region camera control
        public bool DisableCameraControl() { return true; }
        public bool EnableCameraControl() { return true; }
        #endregion

        #region join conference request accept
        public bool AcceptJoinConferenceRequest(AcceptJoinConferenceRequestObject request, VM5AcceptJoinParticipantCli participantCli)
        {
            return Acked(request.ack, request.nack);
        }
        #endregion

        #region mass image
        public bool WillStartSharingRequest(WillStartSharingRequestObject request, VM5WillSharingType_tag type, bool showCursor)
        {
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            var state = new PublishSharingStateCli { displayName = self.displayName, pid = self.id, type = type, isSelfShare = true };
            PostConference(s => s.OnStartSharing(state));
            return true;
        }

        public bool WillStopSharingRequest(WillStopSharingRequestObject request, VM5WillSharingType_tag type)
        {
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            var state = new PublishSharingStateCli { displayName = self.displayName, pid = self.id, type = type, isSelfShare = false };
            PostConference(s => s.OnStopSharing(state));
            return true;
        }
        #endregion

        #region remote mute
        public bool RemoteMuteControlRequest(RemoteMuteControlRequestObject request, VM5RemoteMuteControlStateCli state)
        {
            return Acked(request.ack, request.nack);
        }
        #endregion

        #region notice status
        public void SetNoticeStatusRequest(bool value) { }
        #endregion

        #region set user agent information
        public bool SetOsName(string osName) { return true; }
        public bool SetOsVersion(string osVersion) { return true; }
        public bool SetAppVersion(string appVersion) { return true; }
        public bool SetDeviceName(string deviceName) { return true; }
        #endregion

        #region overlay cursor
        public void SendShowOverlayCursor(ShowOverlayCursorRequestObject request, VM5OverlayCursorCli position) { Acked(request.ack, request.nack); }
        public void SendMoveOverlayCursor(MoveOverlayCursorRequestObject request, VM5OverlayCursorCli position) { Acked(request.ack, request.nack); }
        public void SendHideOverlayCursor(HideOverlayCursorRequestObject request) { Acked(request.ack, request.nack); }
        #endregion

        #region FeatureFlags
        public IFeatureFlags FeaturePermissions { get { return featurePermissions; } }
        #endregion

        #region configタグ追加
        public ILibV5Lite.ConnectionParam GetConnectionParam()
        {
            lock (gate)
            {
                return new ILibV5Lite.ConnectionParam
                {
                    PotalURL = portalUrl,
                    ConferenceID = conferenceId,
                    Token = token,
                    PaticipantID = self == null ? null : self.id,
                    WBLiveServerURL = conferenceId == null ? null : WhiteboardServerURL + "live",
                    WBContentBaseURL = conferenceId == null ? null : WhiteboardServerURL + "contents?",
                    PasswordInfo = passwdInfo,
                };
            }
        }
        #endregion

        #region performance setting
        public void ChangeIsLocalCameraQualityCpuUsageAutomaticLimitterEnabled(bool isEnabled) { }
        public void ChangeMaxLocalCameraResolution(uint width, uint height) { maxCameraWidth = width; maxCameraHeight = height; }
        public void ChangeMaxLocalCameraFrameRate(uint fps) { maxCameraFrameRate = fps; }
        public void ChangeMaxRemoteCameraViewInputFrameResolution(uint width, uint height) { }
        public bool ChangeIsSelfMicrophoneAudioEnergyEnabled(bool isEnabled) { return true; }
        #endregion

        #region voice prosessing
        public bool GetMicrophoneVoiceProcessing(string deviceId, out bool isEnabled)
        {
            lock (gate)
            {
                return microphoneVoiceProcessing.TryGetValue(deviceId, out isEnabled);
            }
        }

        public bool SetMicrophoneVoiceProcessing(string deviceId, bool isEnabled, V5VidyoVoiceProcessingMode mode)
        {
            lock (gate)
            {
                microphoneVoiceProcessing[deviceId] = isEnabled;
            }
            return true;
        }
        #endregion

        public void Dispose()
        {
            StopStatisticsInfo();
            videoSubscriber.Dispose();
        }
    }
}
