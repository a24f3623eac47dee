/*
 * Tracks whether the conference is being recorded and what became of the user's start, cancel and
 * stop recording requests, exposing both as reactive properties. The constructor wires two kinds
 * of source into them. The conference event sink's join-time and update states drive IsRecording,
 * and its result-status stream drives RecordingRequestResult. The ack and nack callbacks of three
 * reusable request objects also drive RecordingRequestResult. StartRecording, CancelRecording and
 * StopRecording only pass the matching request object to the library, and their outcome arrives
 * later through those callbacks.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Linq;
using V5LiteCommon;

namespace V5Lite.Models
{
    public class RecordingFeature
    {
        /// <summary>
        /// Library facade supplying both the conference event sink and V5Library; it is set once in
        /// the constructor and used by every request method.
        /// </summary>
        private RXLibVM5 rxLibVM5;

        /// <summary>
        /// Holds the same ReactiveProperty instance as the event sink, not a copy, so any
        /// subscriber here sees the sink's values directly.
        /// </summary>
        public ReactiveProperty<V5ConferenceEventSinkCli.RecordingStatus> RecordingStateAtJoinConference { get; private set; }
        public ReactiveProperty<V5ConferenceEventSinkCli.RecordingStatus> RecordingStateUpdate { get; private set; }
        /// <summary>
        /// Last known outcome of a recording request. Sink handlers write it on the UI dispatcher,
        /// while the request ack and nack handlers assign it directly without dispatching.
        /// </summary>
        public ReactiveProperty<RecordingRequestResultType> RecordingRequestResult { get; private set; }
        public ReactiveProperty<bool> IsRecording { get; private set; }

        /// <summary>
        /// Each request object is created once and reused on every call, so the OnAck and OnNack
        /// handlers attached in the constructor stay attached across repeated requests.
        /// </summary>
        private libv5liteWrapper.StartRecordRequest startRecordRequest = new libv5liteWrapper.StartRecordRequest();
        private libv5liteWrapper.CancelRecordRequest cancelRecordRequest = new libv5liteWrapper.CancelRecordRequest();
        private libv5liteWrapper.StopRecordRequest stopRecordRequest = new libv5liteWrapper.StopRecordRequest();

        public enum RecordingRequestResultType
        {
            IDLE,                                   //0
            STARTING_SUCCESS,                       //レコード開始要求 Ack受信
            START_FAIL_INCOMPATIBLE,                //レコード開始要求失敗 端末非対応
            START_FAIL_NOW_RECORDING,                    //レコード開始要求失敗 既にレコード中
            START_FAIL_UNKNOWN,                     //レコード開始要求失敗 その他原因
            START_FAIL_SRVER_TIMEOUT,               //レコード開始失敗(サーバータイムアウト)
            START_FAIL_VIDYO_SERVER_ERROR,          //レコード開始失敗(Vidyoサーバーエラー)
            START_FAIL_PORTAL_SERVER_ERROR,         //レコード開始失敗(ポータルサーバーエラー)
            START_FAIL_CAPACITY_SHORTAGE,           //レコード開始失敗(Vidyoのキャパシティー不足)
            START_FAIL_SERVER_CLOSE,                //レコード開始失敗(VidyoのMCU ClOSE中)
            START_CANCELED,
            START_CANCEL_FAIL,
            STARTED,
            STOP_SUCCESS,                           //レコード停止要求成功
            STOP_FAIL_RECORDING_NOT_STARTED,        //レコード停止要求失敗 レコード中でない
            STOP_FAIL                               //レコード停止要求失敗 その他原因
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rxLibVM5"></param>
        public RecordingFeature(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "[In] RecordingFeature");

            // Itemの初期化
            this.rxLibVM5 = rxLibVM5;
            // Created without an initial value, so it starts at the enum's default, IDLE.
            RecordingRequestResult = new ReactiveProperty<RecordingRequestResultType>();
            RecordingRequestResult.ObserveOnUIDispatcher().Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  RecordingFeature RecordingRequestResult : {0}", x);
            });
            IsRecording = new ReactiveProperty<bool>(false);
            // Resets the request result to IDLE when recording ends. Because ReactiveProperty by
            // default skips unchanged values, this fires for the initial false and afterwards only
            // on a true-to-false change. A failure result set while IsRecording is already false
            // therefore stays until something else overwrites it.
            IsRecording.ObserveOnUIDispatcher().Subscribe(x =>
                {
                    if (!x)
                    { RecordingRequestResult.Value = RecordingRequestResultType.IDLE; }
                });

            // 参加時のステータス受信通知
            RecordingStateAtJoinConference = this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.RecordingStateAtJoinConference;
            // Null values, such as the property's state before any notification, are filtered out
            // so that x.IsRecording is never read from null.
            this.RecordingStateAtJoinConference.Where(x => x != null).ObserveOnUIDispatcher().Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  RecordingFeature RecordingStateAtJoinConference.Subscribe IsRecording : {0}", x.IsRecording);
                // Lets a participant who joins a conference that is already being recorded see
                // IsRecording as true without sending any request.
                IsRecording.Value = x.IsRecording;
            });

            // 更新ステータス受信通知
            RecordingStateUpdate = this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.RecordingStateUpdate;   
            this.RecordingStateUpdate.Where(x => x != null).ObserveOnUIDispatcher().Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  RecordingFeature RecordingStateUpdate.Subscribe IsRecording: {0}", x.IsRecording);
                // Later updates overwrite the join-time state. When one sets IsRecording to false,
                // the subscription above also returns the request result to IDLE.
                IsRecording.Value = x.IsRecording;
            });
            

            // Maps the server's asynchronous recording result onto RecordingRequestResult. This
            // stream is not kept in a property, so only this mapping observes it here.
            rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.ResultRecordStatus.Where(x => x != null).ObserveOnUIDispatcher().Subscribe(x =>
            {
                switch (x.status)
                {
                    case vrms5cli.V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_STARTED:                                                
                        RecordingRequestResult.Value = RecordingRequestResultType.STARTED;
                        break;
                    // A start timeout is reported as START_CANCELED, the same value a successful
                    // cancel produces, so consumers cannot tell the two apart from this property.
                    case vrms5cli.V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_START_TIMEOUT:
                        RecordingRequestResult.Value = RecordingRequestResultType.START_CANCELED;
                        break;
                    case vrms5cli.V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_START_FAILED:
                        // Any reason not listed here, including one with no named member, falls
                        // to START_FAIL_UNKNOWN.
                        switch (x.reason)
                        {
                            case vrms5cli.V5ErrorReason_tag.V5_ERR_REASON_START_RECORD_TIMEOUT:
                                RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_SRVER_TIMEOUT;
                                break;
                            case vrms5cli.V5ErrorReason_tag.V5_ERR_REASON_START_RECORD_VIDYO_ERROR:
                                RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_VIDYO_SERVER_ERROR;
                                break;
                            case vrms5cli.V5ErrorReason_tag.V5_ERR_REASON_START_RECORD_VRMS_IS_ERROR:
                                RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_PORTAL_SERVER_ERROR;
                                break;
                            case vrms5cli.V5ErrorReason_tag.V5_ERR_REASON_START_RECORD_CAPACITY_ERROR:
                                RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_CAPACITY_SHORTAGE;
                                break;
                            case vrms5cli.V5ErrorReason_tag.V5_ERR_REASON_START_RECORD_VIDYO_CLOSE:
                                RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_SERVER_CLOSE;
                                break;
                            default:
                                RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_UNKNOWN;
                                break;
                        }
                        break;
                    // Statuses not matched here fall to the default branch and leave the current
                    // result unchanged.
                    case vrms5cli.V5ResultRecordStatus_tag.V5_RESULT_RECORD_STATUS_IDLE:
                        RecordingRequestResult.Value = RecordingRequestResultType.IDLE;
                        break;
                    default:
                        break;
                }
            });

            #region --- 開始 --------------------------
            // RequestStartRecord応答受信時
            startRecordRequest.OnAck += (() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  startRecordRequest.OnAck");
                // The ack only means the library accepted the request. STARTED is set separately
                // by the result-status handler above when the server reports that recording began.
                RecordingRequestResult.Value = RecordingRequestResultType.STARTING_SUCCESS;
            });

            // RequestStartRecord応答受信時
            startRecordRequest.OnNack += ((vrms5cli.V5ErrorReason_tag reason) =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  startRecordRequest.OnNack : {0}", reason);
                // Only two nack reasons have their own result. Any other reason, including an
                // unnamed value, becomes START_FAIL_UNKNOWN, the same value used for unlisted
                // server-side start failures.
                switch (reason)
                {
                    case vrms5cli.V5ErrorReason_tag.V5_ERR_START_RECORD_FAILED_VFAS_MODULE_ERR:     //端末機能非対応
                        RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_INCOMPATIBLE;
                        break;
                    case vrms5cli.V5ErrorReason_tag.V5_ERR_START_RECORD_FAILED_ALREADY_RECORDING:  //既にレコード中
                        RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_NOW_RECORDING;
                        break;
                    default:
                        RecordingRequestResult.Value = RecordingRequestResultType.START_FAIL_UNKNOWN;
                        break;
                }
            });
            #endregion

            #region --- 開始キャンセル/終了 ----------------
            // RequestCancelRecord応答受信時
            cancelRecordRequest.OnAck += (() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  cancelRecordRequest.OnAck");
                // Uses the same START_CANCELED value as a server start timeout.
                RecordingRequestResult.Value = RecordingRequestResultType.START_CANCELED;
            });

            // RequestCancelRecord応答受信時
            cancelRecordRequest.OnNack += ((vrms5cli.V5ErrorReason_tag reason) =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  cancelRecordRequest.OnNack");
                // The nack reason is ignored, so every cancel rejection maps to START_CANCEL_FAIL.
                RecordingRequestResult.Value = RecordingRequestResultType.START_CANCEL_FAIL;
            });
            #endregion

            #region --- 停止 --------------------------
            stopRecordRequest.OnAck += (() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  stopRecordRequest.OnAck");
                // A stop ack does not change IsRecording. That changes only through a sink update,
                // and when it turns false the result is reset from STOP_SUCCESS to IDLE.
                RecordingRequestResult.Value = RecordingRequestResultType.STOP_SUCCESS;
            });

            stopRecordRequest.OnNack += ((vrms5cli.V5ErrorReason_tag reason) =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "  stopRecordRequest.OnNack : {0}", reason);
                switch (reason)
                {
                    case vrms5cli.V5ErrorReason_tag.V5_ERR_STOP_RECORD_FAILED_NOT_RECORDING:
                        // Any other stop rejection reason maps to the generic STOP_FAIL.
                        RecordingRequestResult.Value = RecordingRequestResultType.STOP_FAIL_RECORDING_NOT_STARTED;
                        break;
                    default:
                        RecordingRequestResult.Value = RecordingRequestResultType.STOP_FAIL;
                        break;
                }
            });
            #endregion

            Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "[Out] RecordingFeature");
        }

        /// <summary>
        /// レコード開始
        /// </summary>
        public void StartRecording()
        {

            Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "[Call] rxLibVM5.V5Library.RequestStartRecord");
            // Returns once the library call returns, without waiting for the ack or nack. Callers
            // should watch RecordingRequestResult for the outcome.
            rxLibVM5.V5Library.RequestStartRecord(startRecordRequest);
            Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "[Retrun] rxLibVM5.V5Library.RequestStartRecord");
        }

        /// <summary>
        /// レコード開始キャンセル
        /// </summary>
        public void CancelRecording()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "[Call] rxLibVM5.V5Library.CancelRecord");
            // Sends the cancel request object. Its ack or nack sets START_CANCELED or
            // START_CANCEL_FAIL through the handlers attached in the constructor.
            rxLibVM5.V5Library.CancelRecord(cancelRecordRequest);
            Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "[Retrun] rxLibVM5.V5Library.CancelRecord");
        }

        /// <summary>
        /// レコード停止
        /// </summary>
        public void StopRecording()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "[Call] rxLibVM5.V5Library.StopRecord");
            // Sends the stop request object. Its ack or nack sets the STOP_ result values through
            // the handlers attached in the constructor.
            rxLibVM5.V5Library.StopRecord(stopRecordRequest);
            Logging.Instance.Log(VM5LoggingBase.Level.V5DEBUG, "[Retrun] rxLibVM5.V5Library.StopRecord");
        }
    }
}
