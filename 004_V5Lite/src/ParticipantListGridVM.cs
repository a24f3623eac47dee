/*
 * Exposes participant-list state and bulk mute controls for binding, mostly by reusing streams and
 * commands owned by the participant and permission features. Button enablement comes from
 * permission flags. The all-mute button toggles a popup, and opening a context menu closes it. The
 * camera and microphone bulk commands also record an analytics event type. Subscriptions made here
 * go into Disposable, so disposing this object detaches them from the shared commands.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using V5Lite.Models;
using V5LiteCommon;
using System.Reactive.Linq;

namespace V5Lite
{
    public class ParticipantListGridVM : IDisposable
    {
        private RXLibVM5 rxLibVM5;

        // 全員のマイクとカメラをOFFにするポップアップ
        public ReactiveProperty<bool> IsShowAllMutePopup { get; private set; }

        // 一括操作ボタン
        public ReadOnlyReactiveProperty<bool> IsAllMuteButtonEnabled { get; private set; }

        public ReactiveCommand AllMuteButtonCommand { get; private set; }

        // 一括カメラOFFボタン
        public ReadOnlyReactiveProperty<bool> AllCamMuteButtonEnabled { get; private set; }

        public ReactiveCommand AllCamMuteButtonCommand { get; private set; }

        // 一括マイクOFFボタン
        public ReadOnlyReactiveProperty<bool> AllMicMuteButtonEnabled { get; private set; }

        public ReactiveCommand AllMicMuteButtonCommand { get; private set; }

        public ReactiveCollection<ParticipantItem> Participants { get; private set; }

        // 参加者キックボタン（リモートアサシン）が有効か
        public ReadOnlyReactiveProperty<bool> IsKickoutPerticipantsEnabled { get; private set; }

        // 破棄用CompositeDisposable
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ParticipantListGridVM(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[In] ParticipantListGridVM");

            this.rxLibVM5 = rxLibVM5;

            this.IsKickoutPerticipantsEnabled = this.rxLibVM5.PermissionFeature.IsKickoutPerticipantsEnabled.ToReadOnlyReactiveProperty();

            // The feature's collection itself is exposed, so changes to it show up here directly.
            this.Participants = this.rxLibVM5.ParticipantFeature.Participants;

            // Enabled only when the system, user and send flags are all true. CombineLatest emits
            // nothing until each of the three has produced a value, so the property holds false
            // until then.
            this.AllCamMuteButtonEnabled = rxLibVM5.PermissionFeature.IsRemoteCamMuteSystemAvailabled
                .CombineLatest(rxLibVM5.PermissionFeature.IsRemoteCamMuteUserAvailabled, rxLibVM5.PermissionFeature.IsRemoteCamMuteSendAvailabled, (system, user, send) => { return system && user && send; })
                .ToReadOnlyReactiveProperty();

            this.AllMicMuteButtonEnabled = rxLibVM5.PermissionFeature.IsRemoteMicMuteSystemAvailabled
                .CombineLatest(rxLibVM5.PermissionFeature.IsRemoteMicMuteUserAvailabled, rxLibVM5.PermissionFeature.IsRemoteMicMuteSendAvailabled, (system, user, send) => { return system && user && send; })
                .ToReadOnlyReactiveProperty();

            // The combined button is enabled if either bulk action is allowed; for example, camera
            // allowed and mic denied still gives true.
            this.IsAllMuteButtonEnabled = AllCamMuteButtonEnabled
                .CombineLatest(AllMicMuteButtonEnabled, (cam, mic) => { return cam || mic; })
                .ToReadOnlyReactiveProperty();

            this.IsShowAllMutePopup = new ReactiveProperty<bool>(false).AddTo(this.Disposable);

            this.AllMuteButtonCommand = rxLibVM5.ParticipantFeature.AllMuteButtonCommand;
            // Each press flips the popup, so a second press closes it; a context-menu command
            // always forces it closed.
            this.AllMuteButtonCommand.Subscribe(_ => this.IsShowAllMutePopup.Value = !this.IsShowAllMutePopup.Value).AddTo(Disposable);
            this.rxLibVM5.ParticipantFeature.ShowContextMenuCommand.Subscribe(x => this.IsShowAllMutePopup.Value = false).AddTo(Disposable);
            // These are the feature's confirm-popup commands; the handlers below add an event-type
            // call alongside any other subscribers.
            this.AllCamMuteButtonCommand = rxLibVM5.ParticipantFeature.ShowAllCamMuteConfirmPopupCommand;
            this.AllMicMuteButtonCommand = rxLibVM5.ParticipantFeature.ShowAllMicMuteConfirmPopupCommand;

            this.AllCamMuteButtonCommand.Subscribe(_ =>
            {
                rxLibVM5.AmplitudeManager.SetEventType("Setting - Turn Off All Users Camera");
            }).AddTo(Disposable);
            this.AllMicMuteButtonCommand.Subscribe(_ =>
            {
                rxLibVM5.AmplitudeManager.SetEventType("Setting - Turn Off All Users Mic");
            }).AddTo(Disposable);

            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] ParticipantVideoVM");
        }

        /// <summary>
        /// The finalizer passes false, which releases nothing; only Dispose() clears the
        /// subscriptions.
        /// </summary>
        ~ParticipantListGridVM()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }
    }
}
