/*
 * Keeps an observable list of conference participants in step with the conference events of the
 * injected IRXLibVM5, and turns user actions into remote mute and reject calls on its V5Library. A
 * join or a reconnect rebuilds the list from scratch with the local participant first. A list
 * update adds unseen IDs and drops vanished ones, and a status update rewrites the mute flags of
 * the matching entry. View commands carry a display name, which DisplayNameToID resolves to
 * participant IDs before MuteRequest sends a mute request; the "all" variants target every entry
 * not marked IsSelf. The Get* lookups hand out the live per-participant properties, so bindings
 * follow later status updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using libv5liteWrapper;
using V5LiteCommon;
using Vrms5;
using vrms5cli;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Models
{
    /// <summary>
    /// Owns the Participants collection and the commands bound by the participant window. All
    /// wiring happens in the constructor, and the IRXLibVM5 it receives there is the only one this
    /// instance ever uses.
    /// </summary>
    public class ParticipantFeature : IDisposable
    {
        /// <summary>
        /// 参加者情報を保持する
        /// </summary>
        public ReactiveCollection<ParticipantItem> Participants { get; private set; }

        /// <summary>
        /// 一斉にミュートするボタンのコマンドを保持します
        /// </summary>
        public ReactiveCommand AllMuteButtonCommand { get; private set; }

        /// <summary>
        /// 「強制退席」を選択してポップアップを表示するコマンド
        /// </summary>
        public ReactiveCommand<string> ShowForceExitConfirmPopupCommand { get; private set; }

        /// <summary>
        /// 参加者カメラミュートをリクエストするコマンドを保持します
        /// </summary>
        public ReactiveCommand<string> RequestCamMuteCommand { get; private set; }

        /// <summary>
        /// 参加者マイクミュートをリクエストするコマンドを保持します
        /// </summary>
        public ReactiveCommand<string> RequestMicMuteCommand { get; private set; }

        /// <summary>
        /// 参加者詳細メニューを表示するコマンド
        /// </summary>
        public ReactiveCommand<string> ShowContextMenuCommand { get; private set; }

        /// <summary>
        /// 参加者ウィンドウを閉じるreactiveCommand
        /// </summary>
        public ReactiveCommand CloseParticipantListCommand { get; private set; }

        /// <summary>
        /// カメラ一斉ミュート要求ダイアログを表示するreactiveCommand
        /// </summary>
        public ReactiveCommand ShowAllCamMuteConfirmPopupCommand { get; private set; }

        /// <summary>
        /// マイク一斉ミュート要求ダイアログを表示するreactiveCommand
        /// </summary>
        public ReactiveCommand ShowAllMicMuteConfirmPopupCommand { get; private set; }

        /// <summary>
        /// Supplies the conference events subscribed in the constructor, and V5Library, through
        /// which mute and reject requests go out.
        /// </summary>
        private IRXLibVM5 RXLibVM5 { get; set; }
        /// <summary>
        /// Only Dispose(true) disposes this; the finalizer path leaves it untouched.
        /// </summary>
        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        // コンストラクタ
        public ParticipantFeature(IRXLibVM5 rxLibVM5)
        {
            // 画面から使うためのコマンドを定義
            this.RXLibVM5 = rxLibVM5;
            // Entries stay unique by Id because AddParticipants skips IDs already present. After a
            // join or reconnect, the local participant sits at index 0.
            this.Participants = new ReactiveCollection<ParticipantItem>();
            // Its subscriber only executes CloseParticipantListCommand; the reject itself is done
            // by ExecuteForceExit with the chosen display name.
            this.ShowForceExitConfirmPopupCommand = new ReactiveCommand<string>();
            // The string argument is a display name; the subscription below resolves it to every
            // matching ID and sends a camera mute request, and the microphone command works the
            // same way.
            this.RequestCamMuteCommand = new ReactiveCommand<string>();
            this.RequestMicMuteCommand = new ReactiveCommand<string>();
            this.ShowContextMenuCommand = new ReactiveCommand<string>();
            // The three Show*ConfirmPopup commands execute this so the list window is closed
            // before their dialog appears; nothing else in this class subscribes to it.
            this.CloseParticipantListCommand = new ReactiveCommand();
            this.ShowAllCamMuteConfirmPopupCommand = new ReactiveCommand();
            this.ShowAllMicMuteConfirmPopupCommand = new ReactiveCommand();

            // CamMuteリクエスト処理を設定
            this.RequestCamMuteCommand.Subscribe((x) => this.MuteRequest(this.DisplayNameToID(new string[] { x }), VM5RemoteMuteControlDeviceType_tag.VM5RemoteMuteControlDeviceType_Camera));

            // 一斉ミュートボタンのコマンドを生成
            this.AllMuteButtonCommand = new ReactiveCommand();

            // MicMuteリクエスト処理を設定
            this.RequestMicMuteCommand.Subscribe((x) => this.MuteRequest(this.DisplayNameToID(new string[] { x }), VM5RemoteMuteControlDeviceType_tag.VM5RemoteMuteControlDeviceType_Microphone));

            // 退席ダイアログ表示は、ウィンドウは既に閉じた状態で行うため、コマンドを実行してウィンドウを閉じる
            this.ShowForceExitConfirmPopupCommand.Subscribe((_) => this.CloseParticipantListCommand.Execute());

            // カメラ一斉ミュート要求ダイアログ表示は、ウィンドウは既に閉じた状態で行うため、コマンドを実行してウィンドウを閉じる
            this.ShowAllCamMuteConfirmPopupCommand.Subscribe((_) => this.CloseParticipantListCommand.Execute());

            // マイク一斉ミュート要求ダイアログ表示は、ウィンドウは既に閉じた状態で行うため、コマンドを実行してウィンドウを閉じる
            this.ShowAllMicMuteConfirmPopupCommand.Subscribe((_) => this.CloseParticipantListCommand.Execute());

            // 参加者一覧を取得する
            this.RXLibVM5.ConferenceFeature.JoinedConference.Subscribe((x) =>
            {
                // The local participant is read from the event sink's current ConferenceInfo
                // rather than from the join payload, which supplies only the participants array
                // used here.
                V5ParticipantCli selfParticipant = this.RXLibVM5.EventSinkClis.V5ConferenceEventSinkCli.ConferenceInfo.selfParticipant;
                // Rebuilding clears entries left from any earlier conference, so stale IDs do not
                // survive a new join.
                this.InitializeParticipants(selfParticipant, x.participants);
            });

            // 参加者リスト更新時処理
            this.RXLibVM5.ConferenceFeature.ParticipantListUpdated.Subscribe((x) => 
            { 
                // The update array is treated as the full current list: adding first and removing
                // second leaves exactly its IDs plus any entry marked IsSelf. Example: entries
                // {self, A, B} and update [A, C] become {self, A, C}.
                this.AddParticipants(x);
                this.RemoveParticipants(x);
            });

            // 会議再接続処理
            this.RXLibVM5.ConferenceFeature.ReconnectConference.Do(_ => Logging.Instance.Log(Logging.Level.Info, "ParticipantFeature ConferenceFeature.ReconnectConference")).ObserveOnUIDispatcher().Subscribe((conferenceInfo) =>
            {
                // Only this path is moved onto the UI dispatcher before rebuilding. Its payload
                // carries the local participant itself, so the event sink is not consulted.
                this.InitializeParticipants(conferenceInfo.selfParticipant, conferenceInfo.participants);
            });

            // 参加者状態更新時処理
            this.RXLibVM5.ConferenceFeature.ParticipantStatusUpdated.Subscribe((x) =>
            {
                // Every status event is logged, including ones whose ID is not in the list.
                Logging.Instance.Log(Logging.Level.Info, "  ParticipantFeature ParticipantStatusUpdated Name : {0}, ID : {1}, CamMute : {2}, MicMute : {3}", x.displayName, x.id, x.status.cameraMuted, x.status.microphoneMuted);
                foreach (ParticipantItem item in this.Participants)
                {
                    // Matching is by ID rather than display name, so two participants sharing a
                    // name each keep their own flags.
                    if (x.id.Equals(item.Id))
                    {
                        // Only the explicit true value counts as muted; any other value of
                        // V5DeviceMutedType_tag yields false. The existing ReactiveProperty is
                        // written in place, so bindings handed out by GetIsCamMute and
                        // GetIsMicMute see the change.
                        item.IsCamMute.Value = (x.status.cameraMuted == V5DeviceMutedType_tag.V5DeviceMutedType_true);
                        item.IsMicMute.Value = (x.status.microphoneMuted == V5DeviceMutedType_tag.V5DeviceMutedType_true);
                    }
                }
            });
        }

        // デストラクタ
        ~ParticipantFeature()
        {
            // Passes false, so the managed CompositeDisposable is left alone during finalization.
            this.Dispose(false);
        }

        /// <summary>
        /// リソースを破棄します
        /// </summary>
        public void Dispose()
        {
            // Releases the CompositeDisposable through Dispose(true).
            this.Dispose(true);
        }

        /// <summary>
        /// 参加者情報を初期化する
        /// </summary>
        private void InitializeParticipants(V5ParticipantCli selfParticipant, V5ParticipantCli[] participants)
        {
            // Null entries print as "null" so building the log message does not throw on them.
            Logging.Instance.Log(Logging.Level.Info, "ParticipantFeature#InitializeParticipants self: {0}, participants {1}", selfParticipant.displayName, participants.Select((p) => p == null ? "null" : p.displayName).ToArray());
            // Clear raises a collection reset, so bound views drop every row before the list is
            // refilled.
            this.Participants.Clear();
            // The local entry uses the three-argument ParticipantItem constructor with the raw
            // display name, so no DisplayNameConverter, role, mute or permission values are
            // applied. Adding it before AddParticipants means a copy of the local ID inside
            // participants is skipped as a duplicate.
            this.Participants.Add(new ParticipantItem(this.RXLibVM5, selfParticipant.id, selfParticipant.displayName));
            this.AddParticipants(participants);
        }

        /// <summary>
        /// 参加者情報を追加する
        /// </summary>
        private void AddParticipants(V5ParticipantCli[] newParticipants)
        {
            // Each new participant is checked with a linear scan of the current list, so cost
            // grows with new count times current count.
            foreach (V5ParticipantCli newParticipant in newParticipants)
            {
                bool isExist = false;
                foreach (ParticipantItem beforeParticipant in this.Participants)
                {
                    if (newParticipant.id.Equals(beforeParticipant.Id))
                    {
                        isExist = true;
                        break;
                    }
                }
                // An ID already listed is left as it is, even if its name, role or mute state now
                // differ; mute changes arrive through ParticipantStatusUpdated instead.
                if (!isExist)
                {
                    Logging.Instance.Log(Logging.Level.Info, "  ParticipantFeature participants Add Name : {0}, ID : {1}", newParticipant.displayName, newParticipant.id);
                    // The display name passes through DisplayNameConverter, so every lookup by
                    // display name in this class must use the converted form. Mute flags follow
                    // the same true-only rule as the status handler. The two permission entries
                    // record whether the participant's camera and microphone are mutable.
                    this.Participants.Add(new ParticipantItem(this.RXLibVM5,
                                                         newParticipant.id,
                                                         this.RXLibVM5.ConferenceFeature.DisplayNameConverter(newParticipant.displayName),
                                                         newParticipant.role,
                                                         newParticipant.status.cameraMuted == V5DeviceMutedType_tag.V5DeviceMutedType_true,
                                                         newParticipant.status.microphoneMuted == V5DeviceMutedType_tag.V5DeviceMutedType_true,
                                                         newParticipant.permissions[V5CameraDevicePermissionIndex.V5CameraDevicePermissionIndex_isCameraMutable],
                                                         newParticipant.permissions[V5MicrophoneDevicePermissionIndex.V5MicrophoneDevicePermissionIndex_isMicrophoneMutable]));
                }
            }
        }

        /// <summary>
        /// 参加者情報を削除する
        /// </summary>
        private void RemoveParticipants(V5ParticipantCli[] newParticipants)
        {
            // Walking backwards keeps the indices of unvisited entries valid after RemoveAt; a
            // forward loop would skip the entry that slides into the removed slot.
            for (int b = this.Participants.Count - 1; b >= 0; b--)
            {
                bool isRemoved = true;
                foreach (V5ParticipantCli newParticipant in newParticipants)
                {
                    if (this.Participants[b].Id.Equals(newParticipant.id))
                    {
                        isRemoved = false;
                        break;
                    }
                }
                // Entries marked IsSelf stay, so the local participant survives an update array
                // that does not contain it.
                if (isRemoved && !this.Participants[b].IsSelf)
                {
                    Logging.Instance.Log(Logging.Level.Info, "  ParticipantFeature participants Remove Name : {0}, ID : {1}", this.Participants[b].DisplayName, this.Participants[b].Id);
                    // 削除
                    this.Participants.RemoveAt(b);
                }
            }
        }

        /// <summary>
        /// 退席処理を行う
        /// </summary>
        public void ExecuteForceExit(string displayName)
        {
            // Every entry with this display name and a non-null Id gets a reject call, so two
            // participants sharing a name are both rejected; an unknown name sends nothing. The
            // list itself is not edited here.
            foreach (ParticipantItem participant in this.Participants)
            {
                if (participant.DisplayName.Equals(displayName) && participant.Id != null)
                {
                    Logging.Instance.Log(Logging.Level.Info, "[Call] libV5Lite.RejectParticipant(userID)");
                    this.RXLibVM5.V5Library.RejectParticipant(participant.Id);
                    Logging.Instance.Log(Logging.Level.Info, "[Return] libV5Lite.RejectParticipant(userID)");
                }
            }
        }

        /// <summary>
        /// 参加者全員にカメラミュート要求を行う
        /// </summary>
        public void CamMuteRequestAll()
        {
            Logging.Instance.Log(Logging.Level.Debug, "[In] CamMuteRequestAll");

            // Targets come from GetAllUserIDs, so the local entry is excluded. With only the local
            // entry present, the request goes out with an empty target array.
            this.MuteRequest(this.GetAllUserIDs(), VM5RemoteMuteControlDeviceType_tag.VM5RemoteMuteControlDeviceType_Camera);

            Logging.Instance.Log(Logging.Level.Debug, "[Out] CamMuteRequestAll");
        }

        /// <summary>
        /// 参加者全員にマイクミュート要求を行う
        /// </summary>
        public void MicMuteRequestAll()
        {
            Logging.Instance.Log(Logging.Level.Debug, "[In] MicMuteRequestAll");

            // Same flow as CamMuteRequestAll, with the microphone device type.
            this.MuteRequest(this.GetAllUserIDs(), VM5RemoteMuteControlDeviceType_tag.VM5RemoteMuteControlDeviceType_Microphone);

            Logging.Instance.Log(Logging.Level.Debug, "[Out] MicMuteRequestAll");
        }

        /// <summary>
        /// 表示名のリストをユーザーIDのリストに変換する
        /// </summary>
        /// <param name="displayNames"></param>
        /// <returns></returns>
        private string[] DisplayNameToID(string[] displayNames)
        {
            // Each display name may match several entries, and every matching Id is collected in
            // list order. Example: ["A"] with two entries named "A" yields both IDs, while an
            // unknown name yields an empty array that MuteRequest still sends.
            List<string> userIDs = new List<string>();
            foreach (var displayName in displayNames)
            {
                foreach (ParticipantItem item in this.Participants)
                {
                    // Comparison is exact and case-sensitive, against the converted display name
                    // stored on each entry.
                    if (displayName.Equals(item.DisplayName))
                    {
                        userIDs.Add(item.Id);
                    }
                }
            }
            return userIDs.ToArray();
        }

        /// <summary>
        /// 参加者全員のメンバーIDを取得する
        /// </summary>
        /// <returns></returns>
        private string[] GetAllUserIDs()
        {
            List<string> userIDs = new List<string>();
            foreach (ParticipantItem item in this.Participants)
            {
                // Entries marked IsSelf are left out, so "all" never includes the local
                // participant.
                if (!item.IsSelf)
                {
                    userIDs.Add(item.Id);
                }
            }
            return userIDs.ToArray();
        }

        /// <summary>
        /// ミュートリクエストを送信する
        /// </summary>
        private void MuteRequest(string[] targetIDs, VM5RemoteMuteControlDeviceType_tag type)
        {
            Logging.Instance.Log(Logging.Level.Debug, "[In] RemoteMuteControlRequest {0}, {1}", string.Join(",", targetIDs), type);

            // ミュートリクエスト
            RemoteMuteControlRequestObject req = new RemoteMuteControlRequestObject();
            // Both handlers are attached before the request object reaches the library. They only
            // log, so a refused request leaves the list and its flags unchanged.
            req.OnAck += () =>
            {
                Logging.Instance.Log(Logging.Level.Debug, "  RemoteMuteControlRequestObject OnAck Type : {0}", type);
            };
            req.OnNack += () =>
            {
                Logging.Instance.Log(Logging.Level.Error, "  RemoteMuteControlRequestObject OnNack Type : {0}", type);
            };

            // リクエストオブジェクト生成
            VM5RemoteMuteControlStateCli state = new VM5RemoteMuteControlStateCli();
            state.device = type;
            // Always true: this method only asks targets to mute, never to unmute.
            state.muteState = true;
            state.targets = targetIDs;

            // リクエスト
            Logging.Instance.Log(Logging.Level.Debug, "[Call] RemoteMuteControlRequest");
            // No mute flag in Participants changes here; only the ParticipantStatusUpdated handler
            // writes them, once the new state is reported.
            this.RXLibVM5.V5Library.RemoteMuteControlRequest(req, state);
            Logging.Instance.Log(Logging.Level.Debug, "[Return] RemoteMuteControlRequest");

            Logging.Instance.Log(Logging.Level.Debug, "[Out] RemoteMuteControlRequest");
        }

        /// <summary>
        /// CamMuteの状態を返す
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns></returns>
        public ReactiveProperty<bool> GetIsCamMute(string displayName)
        {
            // Returns the live IsCamMute of the first non-local entry with this name, so a binding
            // follows later status updates.
            foreach (ParticipantItem item in this.Participants)
            {
                if (displayName.Equals(item.DisplayName) && !item.IsSelf)
                {
                    return item.IsCamMute;
                }
            }
            // Unmatched or local names get a fresh, detached property holding false. Nothing ever
            // updates it, so a binding to it stays false even if that participant joins later.
            // RaiseLatestValueOnSubscribe makes each subscriber receive false at once.
            return new ReactiveProperty<bool>(false, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        }

        /// <summary>
        /// MicMuteの状態を返す
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns></returns>
        public ReactiveProperty<bool> GetIsMicMute(string displayName)
        {
            // Same lookup as GetIsCamMute, returning the live microphone flag of the first
            // non-local match.
            foreach (ParticipantItem item in this.Participants)
            {
                if (displayName.Equals(item.DisplayName) && !item.IsSelf)
                {
                    return item.IsMicMute;
                }
            }
            // Detached fallback, as in GetIsCamMute; it never reflects later microphone state.
            return new ReactiveProperty<bool>(false, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        }

        /// <summary>
        /// CamMuteを許可されているかの状態を返す
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns></returns>
        public ReactiveProperty<bool> GetCanCamMute(string displayName)
        {
            // CanReceiveCamMute comes from the permission read when the entry was added; nothing
            // in this class changes it afterwards.
            foreach (ParticipantItem item in this.Participants)
            {
                if (displayName.Equals(item.DisplayName) && !item.IsSelf)
                {
                    return item.CanReceiveCamMute;
                }
            }
            // Unknown or local names read as not permitted, through a property nothing updates.
            return new ReactiveProperty<bool>(false, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        }

        /// <summary>
        /// MicMuteを許可されているかの状態を返す
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns></returns>
        public ReactiveProperty<bool> GetCanMicMute(string displayName)
        {
            // Same lookup as GetCanCamMute, for the microphone permission read when the entry was
            // added.
            foreach (ParticipantItem item in this.Participants)
            {
                if (displayName.Equals(item.DisplayName) && !item.IsSelf)
                {
                    return item.CanReceiveMicMute;
                }
            }
            // Fallback false, detached like the other Get* fallbacks.
            return new ReactiveProperty<bool>(false, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        }


        /// <summary>
        /// リソースを破棄します
        /// </summary>
        /// <param name="diposing">Disposeメソッドが明示的に呼ばれた場合はtrue、デストラクタから呼ばれた場合はfalse</param>
        protected virtual void Dispose(bool diposing)
        {
            // Only an explicit Dispose releases the CompositeDisposable; the finalizer passes
            // false and skips managed objects.
            if (diposing)
            {
                // Reactive.Bindingsなどのリアクティブオブジェクトは破棄する
                this.Disposable.Dispose();
            }
        }
    }
}
