/*
 * Builds the state for one participant's context menu. The pin and occupy labels are derived from
 * flags the caller passes in. The remote camera mute, remote microphone mute and forced-exit items
 * are enabled from permission and participant streams in rxLibVM5, which are looked up by the
 * display name held at construction. The occupy, mute and forced-exit commands each record an
 * event type through AmplitudeManager, and the three request commands then pass the current
 * display name to the participant feature. Every derived property and subscription goes into one
 * CompositeDisposable, which only Dispose() releases.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using V5Lite.Models;
using V5LiteCommon.Properties;

namespace V5Lite.Controls.ContextMenus
{
    public class ParticipantViewContextMenuVM : IDisposable
    {
        #region (private) members

        /// <summary>
        /// Collects every derived property and subscription created in the constructor, so
        /// disposing it stops the menu from reacting to the streams it was wired to.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        #endregion

        #region (public) properties

        /// <summary>
        /// コンテキストメニュー表示名
        /// ReactivePropertyオブジェクト
        /// </summary>
        public ReactiveProperty<string> DisplayName { get; private set; }
        
        /// <summary>
        /// コンテキストメニューの開閉状態
        /// ReactivePropertyオブジェクト
        /// </summary>
        public ReactiveProperty<bool> IsOpen { get; private set; }

        /// <summary>
        /// Pin/Unpinのコンテキストメニュー表記文字列
        /// ReactivePropertyオブジェクト
        /// </summary>
        public ReadOnlyReactiveProperty<string> PinText { get; private set; }

        /// <summary>
        /// Pin/Unpin実行コマンド
        /// </summary>
        public ReactiveCommand PinCommand { get; private set; }

        /// <summary>
        /// Occupy/Unoccupy有効化
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsOccupyEnable { get; private set; }

        /// <summary>
        /// Occupy/Unoccupyのコンテキストメニュー表記文字列
        /// ReactivePropertyオブジェクト
        /// </summary>
        public ReadOnlyReactiveProperty<string> OccupyText { get; private set; }

        /// <summary>
        /// Occupy/Unoccupy実行コマンド
        /// </summary>
        public ReactiveCommand OccupyCommand { get; private set; }

        /// <summary>
        /// カメラ遠隔OFF有効化
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsRemoteCamMuteEnable { get; private set; }

        /// <summary>
        /// Remote camera mute(off)のコンテキストメニュー表記文字列
        /// ReactivePropertyオブジェクト
        /// </summary>
        public ReadOnlyReactiveProperty<string> CamMuteMenuText { get; private set; }

        /// <summary>
        /// Remote camera mute(off)実行コマンド
        /// </summary>
        public ReactiveCommand<string> RequestCamMuteCommand { get; private set; } = new ReactiveCommand<string>();

        /// <summary>
        /// マイク遠隔OFF有効化
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsRemoteMicMuteEnable { get; private set; }

        /// <summary>
        /// Remote microphone mute(off)のコンテキストメニュー表記文字列
        /// ReactivePropertyオブジェクト
        /// </summary>
        public ReadOnlyReactiveProperty<string> MicMuteMenuText { get; private set; }

        /// <summary>
        /// Remote microphone mute(off)実行コマンド
        /// </summary>
        public ReactiveCommand<string> RequestMicMuteCommand { get; private set; } = new ReactiveCommand<string>();

        /// <summary>
        /// Kickout有効化
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsForceExitEnabled { get; private set; }

        /// <summary>
        /// Kickout実行コマンド
        /// </summary>
        public ReactiveCommand<string> ForceExitContextMenuCommand { get; private set; } = new ReactiveCommand<string>();

        #endregion

        #region constructor

        /// <summary>
        /// The display name value is read once here as the key for every participant stream lookup,
        /// so later changes to rxDisplayName do not re-target those streams. The commands, however,
        /// read the current value when they run. The caller's properties and commands are stored by
        /// reference and not added to Disposable, so the caller keeps ownership of them. Occupy is
        /// enabled only while GetIsCamMute reports false.
        /// </summary>
        public ParticipantViewContextMenuVM(
            RXLibVM5 rxLibVM5,
            ReactiveProperty<string> rxDisplayName,
            ReactiveProperty<bool> rxIsOpen,
            ReactiveProperty<bool> rxIsParticipantPinned,
            ReactiveCommand rxPinCommand,
            ReactiveProperty<bool> rxIsParticipantOccupant,
            ReactiveCommand rxOccupyCommand
        )
        {
            // コンテキストメニュー表示名
            this.DisplayName = rxDisplayName;
            // コンテキストメニューの開閉状態
            this.IsOpen = rxIsOpen;
            // Pin/Unpinのコンテキストメニューと文字列
            this.PinText = rxIsParticipantPinned
                .Select(x => GetPinText(x))
                .ToReadOnlyReactiveProperty()
                .AddTo(this.Disposable);
            // Pin/Unpinのコマンド登録
            this.PinCommand = rxPinCommand;
            // Occupy/Unoccupy有効化
            this.IsOccupyEnable = rxLibVM5.ParticipantFeature.GetIsCamMute(this.DisplayName.Value).Select(x => !x).ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            // Occupy/Unoccupyのコンテキストメニューと文字列
            this.OccupyText = rxIsParticipantOccupant
                .Select(x => GetOccupyText(x))
                .ToReadOnlyReactiveProperty()
                .AddTo(this.Disposable);
            // Occupy/Unoccupyのコマンド登録
            this.OccupyCommand = rxOccupyCommand;
            // 遠隔OFF cam
            var camMuteObserver = rxLibVM5.ParticipantFeature.GetCanCamMute(this.DisplayName.Value);
            // The item is enabled only when all four permission and can-mute values are true and
            // the camera is not already muted. For example, if all four are true but ismute is
            // true, the result is false. CombineLatest emits nothing until each of the five
            // sources has produced a value, so the property holds false until then.
            this.IsRemoteCamMuteEnable = rxLibVM5.PermissionFeature.IsRemoteCamMuteSendAvailabled
                .CombineLatest(
                camMuteObserver,
                rxLibVM5.PermissionFeature.IsRemoteCamMuteSystemAvailabled,
                rxLibVM5.PermissionFeature.IsRemoteCamMuteUserAvailabled,
                rxLibVM5.ParticipantFeature.GetIsCamMute(this.DisplayName.Value),
                (send, recv, system, user, ismute) => send & recv & system & user & !ismute
                )
                .ToReadOnlyReactiveProperty()
                .AddTo(this.Disposable);
            // 遠隔OFF mic
            var micMuteObserver = rxLibVM5.ParticipantFeature.GetCanMicMute(this.DisplayName.Value);
            // Same rule for the microphone, using GetIsMicMute, so a participant whose microphone
            // is already muted gets a disabled item even when every permission allows it.
            this.IsRemoteMicMuteEnable = rxLibVM5.PermissionFeature.IsRemoteMicMuteSendAvailabled
                .CombineLatest(
                micMuteObserver,
                rxLibVM5.PermissionFeature.IsRemoteMicMuteSystemAvailabled,
                rxLibVM5.PermissionFeature.IsRemoteMicMuteUserAvailabled,
                rxLibVM5.ParticipantFeature.GetIsMicMute(this.DisplayName.Value),
                (send, recv, system, user, ismute) => send & recv & system & user & !ismute
                )
                .ToReadOnlyReactiveProperty()
                .AddTo(this.Disposable);
            // Depends only on the kickout permission, with no per-participant condition, unlike
            // the two mute items.
            this.IsForceExitEnabled = rxLibVM5.PermissionFeature.IsKickoutPerticipantsEnabled
                .ToReadOnlyReactiveProperty()
                .AddTo(this.Disposable);
            // The label depends only on the can-mute stream. A false value shows the cannot label,
            // which matches the item being disabled through the recv term. A true value shows the
            // request label even when another term disables the item.
            this.CamMuteMenuText = camMuteObserver.Select(x =>
                    !x ? Resources.LABEL_CANNOT_CAM_MUTE : Resources.LABEL_REQUEST_CAM_MUTE
                ).ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            // Same label mapping as the camera item, driven by the microphone can-mute stream.
            this.MicMuteMenuText = micMuteObserver.Select(x =>
                    !x ? Resources.LABEL_CANNOT_MIC_MUTE : Resources.LABEL_REQUEST_MIC_MUTE
                ).ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            // Occupy/UnoccupyメニューのCommandの登録
            this.OccupyCommand
                .Subscribe(_ => rxLibVM5.AmplitudeManager.SetEventType("Setting - Zoom In User [Extra]"))
                .AddTo(this.Disposable);

            // Remote camera mute(off)のCommandの登録
            this.RequestCamMuteCommand
                .Subscribe(_ =>
                {
                    // Amplitudeにリモートカメラミュート実施を通知
                    rxLibVM5.AmplitudeManager.SetEventType("Setting - Turn Off Users Camera [Extra]");
                    // The display name is read at execution time and passed on; the string
                    // parameter of this menu command is ignored.
                    rxLibVM5.ParticipantFeature.RequestCamMuteCommand.Execute(this.DisplayName.Value);
                }).AddTo(this.Disposable);

            // Remote microphone mute(off)のCommandの登録
            this.RequestMicMuteCommand
                .Subscribe(_ =>
                {
                    // Amplitudeにリモートマイクミュート実施を通知
                    rxLibVM5.AmplitudeManager.SetEventType("Setting - Turn Off Users Mic [Extra]");
                    // As with the camera request, the event type is recorded first, then the
                    // current display name is forwarded.
                    rxLibVM5.ParticipantFeature.RequestMicMuteCommand.Execute(this.DisplayName.Value);
                }).AddTo(this.Disposable);

            // Kickout のCommandの登録
            this.ForceExitContextMenuCommand
                .Subscribe(_ =>
                {
                    // The event type is recorded before the confirmation popup command runs, so it
                    // is logged whatever the user then chooses in that popup.
                    rxLibVM5.AmplitudeManager.SetEventType("Setting - Forced Exit [Extra]");
                    rxLibVM5.ParticipantFeature.ShowForceExitConfirmPopupCommand.Execute(this.DisplayName.Value);
                }).AddTo(this.Disposable);
        }

        #endregion

        #region destructor

        /// <summary>
        /// The finalizer passes false, which releases nothing, so subscriptions stay alive until
        /// Dispose() is called explicitly.
        /// </summary>
        ~ParticipantViewContextMenuVM()
        {
            this.Dispose(false);
        }

        #endregion


        #region IDisposable implementation

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            // Managed subscriptions are released only on the explicit Dispose path, not from the
            // finalizer.
            if (diposing)
            {
                // Disposing a CompositeDisposable more than once has no further effect, so
                // repeated Dispose calls are harmless.
                this.Disposable.Dispose();
            }
        }

        #endregion

        #region (private) methods

        /// <summary> 
        /// コンテキストメニューのPin/Unpin表記文字列作成
        /// </summary>
        private static string GetPinText(bool isParticipantPinned)
        {
            // The label offers the opposite action: a pinned participant shows the unpin text, an
            // unpinned one shows the pin text.
            return isParticipantPinned
                        ? Resources.VIDEO_IMAGE_UNPIN
                        : Resources.VIDEO_IMAGE_PIN;
        }

        /// <summary> 
        /// コンテキストメニューのOccupy/Unoccupy表記文字列作成
        /// </summary>
        private static string GetOccupyText(bool isParticipantOccupant)
        {
            // An occupant shows the shrink text; any other participant shows the expand text.
            return isParticipantOccupant
                        ? Resources.VIDEO_IMAGE_SHRINK
                        : Resources.VIDEO_IMAGE_EXPAND;
        }

        #endregion
    }
}
