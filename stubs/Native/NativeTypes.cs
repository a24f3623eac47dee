// Stand-in: opaque declarations of the native engine types that the decompiled C++/CLI wrappers only point at.
// They carry no behaviour; the native engine behind them is not part of this build.
#pragma warning disable 0169

namespace boost {
    public unsafe struct PixelVectorSharedPtr { public std.PixelVector* px; public boost.detail.shared_count pn; }
    public unsafe struct aae {  }
    public unsafe struct aah {  }
    public unsafe struct aai {  }
    public unsafe struct aaj {  }
    public unsafe struct aak {  }
    public unsafe struct aal {  }
    public unsafe struct aam {  }
    public unsafe struct bz {  }
    public unsafe struct cb {  }
    namespace detail {
        public unsafe struct shared_count { public void* pi_; }
    }
    namespace signals2 {
        public unsafe struct connection {  }
    }
}
namespace msclr {
    public unsafe struct aag {  }
    public unsafe struct aix {  }
}
namespace std {
    public unsafe struct PixelVector { public sbyte* _Myfirst; public sbyte* _Mylast; public sbyte* _Myend; }
    public unsafe struct bx {  }
    public unsafe struct cd {  }
    public unsafe struct fj {  }
    public unsafe struct fu {  }
    public unsafe struct fv {  }
    public unsafe struct fw {  }
    public unsafe struct fx {  }
    public unsafe struct fy {  }
    public unsafe struct fz {  }
    public unsafe struct ga {  }
    public unsafe struct gb {  }
    public unsafe struct gc {  }
    public unsafe struct gd {  }
    public unsafe struct ge {  }
    public unsafe struct gf {  }
}
namespace vrms5 {
    public unsafe struct IVideoRenderer {  }
    public unsafe struct IVideoSubscriber {  }
    public unsafe struct V5Client {  }
    public unsafe struct ca {  }
    namespace signals {
        public unsafe struct Connection {  }
    }
}
/// <summary>
/// Empty here, unlike the Windows headers, where DECLARE_HANDLE gives HDC__ a single int field
/// named unused; code that only passes HDC__ pointers is unaffected, but the struct's size differs.
/// </summary>
public unsafe struct HDC__ {  }
public unsafe struct V5AdjusterInformation {  }
public unsafe struct V5AppCPUWarning_tag {  }
public unsafe struct V5AppParticipantLimit_tag {  }
public unsafe struct V5AppStreamAlarm_teg {  }
public unsafe struct V5CPUWarningInfo_tag {  }
public unsafe struct V5ClientUserData_tag {  }
public unsafe struct V5ConferenceStatisticsAllInfo_tag {  }
public unsafe struct V5ConferenceStatisticsInfo {  }
public unsafe struct V5VidyoDynamicParticipantOrderInfo {  }
public unsafe struct V5VidyoLocalMicrophoneStatisticsInfo {  }
public unsafe struct V5VidyoLocalSpeakerStatisticsInfo {  }
public unsafe struct V5VidyoLocalVideoSourceStatisticsInfo {  }
public unsafe struct V5VidyoMediaConnectionTransportStatisticsInfo {  }
public unsafe struct V5VidyoParticipantStatisticsInfo {  }
public unsafe struct V5VidyoRateShaperStatisticsInfo {  }
public unsafe struct V5VidyoRemoteMicrophoneStatisticsInfo {  }
public unsafe struct V5VidyoRemoteRendererStreamStatisticsInfo {  }
public unsafe struct V5VidyoRemoteSpeakerStreamStatisticsInfo {  }
public unsafe struct V5VidyoRemoteVideoSourceStatisticsInfo {  }
public unsafe struct V5VidyoRoomStatisticsInfo {  }
public unsafe struct V5VidyoStatisticsInfo {  }
public unsafe struct V5VidyoUserStatisticsInfo {  }
public unsafe struct V5EnqueteAnswerAggregate_tag {  }
public unsafe struct V5EnqueteAnswerUnanswered_tag {  }
public unsafe struct V5EnqueteAttributeLabel_tag {  }
public unsafe struct V5LayoutRect_tag {  }
public unsafe struct V5NativeFeaturePermissions_tag {  }
public unsafe struct V5ParticipantLimitInfo_tag {  }
public unsafe struct V5ParticipantStatus_tag {  }
public unsafe struct V5Participant_tag {  }
public unsafe struct V5Rect_tag {  }
public unsafe struct V5SelectedParticipants_tag {  }
public unsafe struct V5SharingState_tag {  }
public unsafe struct V5StatisticsBandwidthInfo_tag {  }
public unsafe struct V5StatisticsCommunicationInfo_tag {  }
public unsafe struct V5StatisticsConferenceInfo_tag {  }
public unsafe struct V5StatisticsConnectivity_tag {  }
public unsafe struct V5StatisticsEndpointStatus_tag {  }
public unsafe struct V5StatisticsFrameRateInfo_tag {  }
public unsafe struct V5StatisticsMediaInfo_tag {  }
public unsafe struct V5StatisticsParticipantData_tag {  }
public unsafe struct V5StatisticsParticipantInfo_tag {  }
public unsafe struct V5StatisticsParticipantStatisticsList_tag {  }
public unsafe struct V5StatisticsRateShaperInfo_tag {  }
public unsafe struct V5StatisticsSessionDisplayInfo_tag {  }
public unsafe struct V5StreamAlarmInfo_teg {  }
public unsafe struct V5VRect_tag {  }
public unsafe struct V5VidyoBandwidthStatisticsInfo {  }
public unsafe struct V5VidyoLocalRendererStreamStatisticsInfo {  }
public unsafe struct V5VoiceProcessing_tag {  }
public unsafe struct VM5AnonymousLabel_tag {  }
public unsafe struct VM5CancelJoinParticipant_tag {  }
public unsafe struct VM5ConfirmJoinParticipant_tag {  }
public unsafe struct VM5DeviceDefaultControl_tag {  }
public unsafe struct VM5PublishSharingState_tag {  }
public unsafe struct VM5RcvOverlayCursor_tag {  }
public unsafe struct VM5RemoteMuteControlInfo_tag {  }
public unsafe struct VM5ResultJoinParticipant_tag {  }
public unsafe struct VM5SpeechLang_tag {  }
public unsafe struct VM5TransOperateInfo_tag {  }
public unsafe struct VM5TransOperateReceived_tag {  }
public unsafe struct VM5TransOperate_tag {  }
public unsafe struct VM5TransSpeechInfo_tag {  }
public unsafe struct VM5TransSpeech_tag {  }
public unsafe struct VM5TransStateInfo_tag {  }
public unsafe struct VM5TransStateLogInfo_tag {  }
public unsafe struct VM5TransStateLog_tag {  }
public unsafe struct VM5TransState_tag {  }
public unsafe struct VideoRawFrame_tag { public uint format; public int width; public int height; }
namespace libv5liteWrapper {
    public unsafe struct V5ConferenceEventSink { }
    public unsafe struct V5DeviceEventSink { }
    public unsafe struct V5ChatEventSink { }
    public unsafe struct V5ShareEventSink { }
}
