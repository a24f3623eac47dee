// Stand-in for the native conference engine behind libv5liteWrapper.LibV5Lite (the mixed-mode class
// that the programs create with new LibV5Lite(eventSinkClis)). No engine, portal, media server or
// devices are reachable here: it keeps the state that the calls set and answers through the event
// sinks that the caller registered, one answer after another on a worker thread, as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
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
        private int enqueteSeq;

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
        /// セッションを結ぶ。トークンが空ならポータルに拒否されたものとして失敗を通知する
        /// </summary>
        public V5CODE_tag BeginSession(string evsatorUrl, string token, string appVersion, string clientUUID)
        {
            lock (gate)
            {
                if (!logicStarted)
                {
                    return V5CODE_tag.V5Error;
                }
                if (string.IsNullOrEmpty(token))
                {
                    sessionLinked = false;
                    PostConference(s => s.OnBeginSessionFailed(Error(V5Component_tag.V5_COMPONENT_EVSATOR_PORTAL, V5ErrorReason_tag.V5_PORTAL_START_CONFERENCE_SESSION_HTTP_RESPONSE_RESULT_NG, "token is empty")));
                    return V5CODE_tag.V5OK;
                }
                portalUrl = evsatorUrl;
                this.token = token;
                conferenceId = Guid.NewGuid().ToString();
                sessionLinked = true;
            }
            var userInfo = new V5WebAPIUserDataCli { displayName = string.Empty, role = VM5UserRole_tag.VM5_USER_ROLE_USER, deviceMuteConfig = new VM5DeviceMuteConfigurationCli(), anonymousLabel = new VM5AnonymousLabelCli() };
            var appInfo = new V5WebAPIAppDataCli { logoURL = new Dictionary<string, object>(), applicationName = string.Empty, enableWhiteboardExtensions = new string[0] };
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
        /// 会議に入る。会議の参加者は自分一人
        /// </summary>
        public V5CODE_tag JoinConference(string displayName, V5PasswdInfoCli passwdInfo)
        {
            V5ConferenceInfoCli info;
            lock (gate)
            {
                if (!sessionLinked)
                {
                    return V5CODE_tag.V5Error;
                }
                if (inConference)
                {
                    return V5CODE_tag.V5Busy;
                }
                this.passwdInfo = passwdInfo;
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
                conferenceStatus = new V5ConferenceStatusCli { ConferenceStartTime = Now(), RecordStartStatus = new V5RecordStatusCli(), RecordStopStatus = new V5RecordStatusCli(), SpecifiedBandwidthInfo = new V5SpecifiedBandwidthCli() };
                inLobby = false;
                inConference = true;
                info = new V5ConferenceInfoCli { conferenceStatus = conferenceStatus, participants = participants.ToArray(), participantNumber = (uint)participants.Count, selfParticipant = self };
            }
            PostConference(s => s.OnJoinedConference(info));
            return V5CODE_tag.V5OK;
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
        /// 招待メールはポータルが送る。ポータルに届かないので送信失敗を通知する
        /// </summary>
        public V5CODE_tag SendInviteMail(string mailAddress)
        {
            if (!inConference)
            {
                return V5CODE_tag.V5Error;
            }
            PostConference(s => s.OnInviteMailIsSent(Error(V5Component_tag.V5_COMPONENT_EVSATOR_PORTAL, V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_HTTP_REQUEST_SEND_NG, "portal not reachable"), "NG", mailAddress));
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
        /// この環境のデバイス。カメラ・マイク・スピーカーは見つからない
        /// </summary>
        public V5DeviceCli[] GetDeviceList(V5DeviceType_tag type)
        {
            return new V5DeviceCli[0];
        }

        public string GetCurrentDeviceId(V5DeviceType_tag type)
        {
            lock (gate)
            {
                string id;
                return selectedDevices.TryGetValue(type, out id) ? id : string.Empty;
            }
        }

        public string GetCurrentDeviceName(V5DeviceType_tag type)
        {
            string id = GetCurrentDeviceId(type);
            var device = GetDeviceList(type).FirstOrDefault(d => d.id == id);
            return device != null ? device.name : id;
        }

        public bool SelectDevice(V5DeviceType_tag type, string id)
        {
            lock (gate)
            {
                selectedDevices[type] = id;
            }
            var sink = sinks == null ? null : sinks.iV5DeviceEventSinkCli;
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
            var sink = sinks == null ? null : sinks.iV5DeviceEventSinkCli;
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

        public void ShareImageData(int width, int height)
        {
        }
        #endregion

        #region Share API
        public void ShareAppWindow(string windowId)
        {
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
        /// 共有できるウィンドウとデスクトップ。この環境では列挙できるものはない
        /// </summary>
        public V5WindowsAndDesktopsCli GetWindowsAndDesktops()
        {
            return new V5WindowsAndDesktopsCli { windows = new V5WindowCli[0], desktops = new V5DesktopCli[0] };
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
        public void StartStatisticsInfo(int millisecs) { IsStatisticsStarted = true; }
        public void StopStatisticsInfo() { IsStatisticsStarted = false; }
        public void SetSendMaxKBPS(int kbps) { SendMaxKBPS = kbps; }
        public void SetRecvMaxKBPS(int kbps) { }
        public void SetSendBandWidth(V5SLayer_tag layer, V5SendBandWidth_tag bandWidth) { }
        public void SetVideoPreferences(V5VideoPreferences_tag preferences) { }
        #endregion

        #region Record API
        public bool RequestStartRecord(StartRecordRequest request)
        {
            return Record(request.ack, V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_RECORDING, true);
        }

        public bool StopRecord(StopRecordRequest request)
        {
            return Record(request.ack, V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_IDLE, false);
        }

        public bool CancelRecord(CancelRecordRequest request)
        {
            return Record(request.ack, V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_CANCELED, false);
        }

        private bool Record(Action ack, V5ResultRecordStatus_tag result, bool recording)
        {
            if (!inConference)
            {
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
            }
            var labels = Labels(attrList);
            PostConference(s => s.OnEnqueteQuestionStart(enqueteID, enqueteInfo, attributeCount, labels, false));
            return true;
        }

        public bool AnswerEnquete(AnswerEnqueteRequest request, string enqueteID, EnqueteAnswerRequest answerEnquete)
        {
            List<EnqueteAnswerAggregate> answers;
            lock (gate)
            {
                enqueteAnswers.TryGetValue(enqueteID, out answers);
            }
            if (!inConference || answers == null)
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
        /// 発信はサーバが行う。サーバに届かないので発信失敗を通知する
        /// </summary>
        public bool CalloutLegacyDevice(string address, string type, string sipID)
        {
            if (!inConference)
            {
                return false;
            }
            PostConference(s => s.OnCalloutLegacyDeviceResult(false, address));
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
        /// ビデオ通信地点と国番号の一覧はポータルが持つ。ここで返せる地点・国番号はない
        /// </summary>
        public bool getVideoAddressListRequest(string sortKey, string sortType)
        {
            PostConference(s => s.OnVideoAddressListUpdate(new V5VideoAddressCli[0]));
            return true;
        }

        public bool GetCountryCodesListRequest(string language)
        {
            PostConference(s => s.OnCountryCodesListUpdate(new V5CountryCodeCli[0], -1));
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

        private V5TransStateLogCli StateLog(V5TransOperateRequestCli side)
        {
            lock (gate)
            {
                var participant = participants.FirstOrDefault(p => p.id == side.participantID);
                return new V5TransStateLogCli
                {
                    displayName = participant != null ? participant.displayName : side.participantID,
                    evsatorCode = side.evsatorCode,
                    msApiCode = side.msApiCode,
                    isWritingDirectionRightToLeft = side.isWritingDirectionRightToLeft
                };
            }
        }

        // An accepted order (start, stop or change of a participant's translation) goes into the conference's translation log.
        public bool TranscribeOperateRequest(TranscribeOperateRequestObject request, V5TransOperateRequestInfoCli opReqInfo)
        {
            if (!Acked(request.ack, request.nack))
            {
                return false;
            }
            var log = new V5TransStateLogInfoCli
            {
                timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                type = opReqInfo.type,
                from = StateLog(opReqInfo.from),
                to = StateLog(opReqInfo.to)
            };
            PostConference(s => s.OnTranscribeLogUpdate(new object[] { log }));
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
                    PasswordInfo = passwdInfo,
                };
            }
        }
        #endregion

        #region performance setting
        public void ChangeIsLocalCameraQualityCpuUsageAutomaticLimitterEnabled(bool isEnabled) { }
        public void ChangeMaxLocalCameraResolution(uint width, uint height) { }
        public void ChangeMaxLocalCameraFrameRate(uint fps) { }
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
            videoSubscriber.Dispose();
        }
    }
}
