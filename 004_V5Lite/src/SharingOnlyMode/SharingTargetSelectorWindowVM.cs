/*
 * View model built on PcWindowShareVM that starts application-window or desktop sharing for the
 * selected item and turns the library's start results into its own events. The constructor assigns
 * its own PcWindowShareCommand handler, hooks four start-result events on the sharing feature, and
 * derives a window-enabled flag and a blocking-border flag from the conference's reconnecting
 * state. Both success events end in SharingStarted and both failure events end in
 * SharingStartError, so the event alone does not tell application from desktop. Dispose(true)
 * releases the reactive subscriptions, unhooks the four handlers and then calls the base class.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using V5Lite.Models;
using V5LiteCommon;

namespace V5Lite.SharingOnlyMode
{
    public class SharingTargetSelectorWindowVM : PcWindowShareVM, IDisposable
    {
        /// <summary>
        /// 会議退出イベント
        /// </summary>
        public event Action Leaved;

        /// <summary>
        /// 共有開始イベント
        /// </summary>
        public event Action SharingStarted;

        /// <summary>
        /// 共有開始エラーイベント
        /// </summary>
        public event Action SharingStartError;

        /// <summary>
        /// アプリケーション一覧を開閉
        /// </summary>
        public System.Windows.Input.ICommand AppListToggleCommand { get; private set; }

        /// <summary>
        /// 再接続中はウィンドウを操作不可にします
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsWindowEnabled { get; private set; }

        /// <summary>
        /// 再接続中はウィンドウを操作不可にするボーダー
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsPreventUserOperationBorderVisible { get; private set; }

        /// <summary>
        /// 会議画面RIGHT_TOPにDRのインフォバーを表示するためのプロパティ
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsUsingDRInformBarVisible { get; private set; }

        CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public SharingTargetSelectorWindowVM(RXLibVM5 rxLibVM5)
            : base(rxLibVM5)
        {
            // Assigned after the base constructor has run, so this handler replaces any value set
            // there.
            PcWindowShareCommand = new DelegateCommand(PcWindowShare);
            AppListToggleCommand = new DelegateCommand(ToggleAppList);
            ShowShareStartButton(false);
            // Application and desktop results both go into the same two Raise methods below, and
            // each handler logs first.
            RXLibVM5.SharingFeature.ShareAppWindowStarted += SharingFeature_ShareAppWindowStarted;
            RXLibVM5.SharingFeature.ShareAppWindowStartError += SharingFeature_ShareAppWindowStartError;
            RXLibVM5.SharingFeature.ShareSysDesktopStarted += SharingFeature_ShareSysDesktopStarted;
            RXLibVM5.SharingFeature.ShareSysDesktopStartError += SharingFeature_ShareSysDesktopStartError;

            // 会議から退出時、このプロパティに紐づくコントロールのみ有効が解除されていなかったので個別にIsEnabledの有効制御を行っています。
            var isWindowEnabled = this.RXLibVM5.ConferenceFeature.IsReconnecting
                                    .Select(x => !x)
                                    .ToReadOnlyReactiveProperty(true, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            IsWindowEnabled = isWindowEnabled;

            // userOperationPreventedBorderのVisibleを取得
            IsPreventUserOperationBorderVisible = isWindowEnabled.Select(x => !x).ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);

            this.IsUsingDRInformBarVisible = this.RXLibVM5.ConferenceFeature.IsDRMode;
        }

        /// <summary>
        /// Subscriptions are released before the event handlers are unhooked. base.Dispose runs
        /// last on both the disposing path and the finalizer path.
        /// </summary>
        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
                RXLibVM5.SharingFeature.ShareAppWindowStarted -= SharingFeature_ShareAppWindowStarted;
                RXLibVM5.SharingFeature.ShareAppWindowStartError -= SharingFeature_ShareAppWindowStartError;
                RXLibVM5.SharingFeature.ShareSysDesktopStarted -= SharingFeature_ShareSysDesktopStarted;
                RXLibVM5.SharingFeature.ShareSysDesktopStartError -= SharingFeature_ShareSysDesktopStartError;
            }

            base.Dispose(diposing);
        }

        void SharingFeature_ShareAppWindowStarted(PcWindowForShare shareTarget)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VM5_INFO, "SharingTargetSelectorWindowVM Application Sharing was succeeded.");
            this.RaiseSharingStarted();
        }

        void SharingFeature_ShareAppWindowStartError()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VM5_ERROR, "SharingTargetSelectorWindowVM Application Sharing was failed.");
            this.RaiseSharingStartError();
        }

        void SharingFeature_ShareSysDesktopStarted(PcWindowForShare shareTarget)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VM5_INFO, "SharingTargetSelectorWindowVM Desktop Sharing was succeeded.");
            this.RaiseSharingStarted();
        }

        void SharingFeature_ShareSysDesktopStartError()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VM5_ERROR, "SharingTargetSelectorWindowVM Desktop Sharing was failed.");
            this.RaiseSharingStartError();
        }

        /// <summary>
        /// Asked on every read with no change notification; the window's Closing handler checks it
        /// to decide whether to prompt.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return RXLibVM5.V5Library.IsBusy();
            }
        }

        /// <summary>
        /// Posts Leaved onto the UI dispatcher, so handlers run after the caller returns, for
        /// example after the Closing handler or the popup OK click that triggered it.
        /// </summary>
        public void LeaveConference()
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (Leaved != null)
                {
                    Leaved();
                }
            }));
        }

        protected void PcWindowShare(object obj)
        {
            // The event type is recorded even when StartSharing then returns without sharing.
            RXLibVM5.AmplitudeManager.SetEventType("Share - Start Sharing [ResidentApp]");
            this.StartSharing();
        }

        void ToggleAppList(object obj)
        {
            // Acts only when the application folder is open and no application item is selected;
            // in every other case the toggle does nothing here.
            if (IsOpenApplicationFolder && SelectedAppItem == null)
            {
                var selected = SelectedItem; //RefreshApplicationsWindowsで一覧が変わるのでこっちに退避
                RXLibVM5.SharingFeature.UpdateSharingTargetsList();
                this.UpdateAppWindows();
                // FindSelectedItem maps the saved item onto the rebuilt list, so the selection
                // survives the refresh.
                this.SelectedItem = this.FindSelectedItem(selected);
                // 共有中はチェックが付いたままなのでひよこ表示されないように適切にしておく
                this.SeparatorIsEnabled = IsSharingDesktopEnabled.Value && IsSharingApplicationEnabled.Value;
            }
        }

        /// <summary>
        /// Only DESKTOP and APP_WINDOW items are shared; any other item type returns before the log
        /// line. Desktop sharing also passes the current state of the remote pointer toggle.
        /// </summary>
        private void StartSharing()
        {
            if (this.SelectedItem.ItemType != PcWindowForShare.ItemTypeEnum.DESKTOP &&
                this.SelectedItem.ItemType != PcWindowForShare.ItemTypeEnum.APP_WINDOW)
            {
                return;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.VM5_INFO, "SharingTargetSelectorWindowVM#StartSharing Type : {0}", this.SelectedItem.ItemType);

            // 共有開始ボタンが押された瞬間
            if (this.SelectedItem.ItemType == PcWindowForShare.ItemTypeEnum.APP_WINDOW)
            {
                RXLibVM5.SharingFeature.ShareAppWindow(this.SelectedItem);
            }
            else
            {
                RXLibVM5.SharingFeature.ShareSysDesktop(this.SelectedItem, this.IsRemotePointerToggleButtonChecked.Value);
            }
        }

        /// <summary>
        /// The null check skips raising when there are no subscribers; SharingTargetSelectorWindow
        /// subscribes to SharingStartError to show its error popup.
        /// </summary>
        private void RaiseSharingStarted()
        {
            if (SharingStarted != null)
            {
                SharingStarted();
            }
        }

        private void RaiseSharingStartError()
        {
            if (SharingStartError != null)
            {
                SharingStartError();
            }
        }

        /// <summary>
        /// The style follows isSelected: a selected item gives the enabled BlueButton style, and no
        /// selection gives the disabled GrayButton style. The text is the start-share label in both
        /// cases.
        /// </summary>
        protected override void ChangeShareButtonStyle(bool isShared, bool isSelected)
        {
            if (isSelected)
            {
                this.ShareButtonStyleName = "BlueButton";
                this.ShareButtonIsEnabled = true;
            }
            else
            {
                this.ShareButtonStyleName = "GrayButton";
                this.ShareButtonIsEnabled = false;
            }
            this.ShareButtonText = V5LiteCommon.Properties.Resources.LABEL_START_SHARE;
        }
    }
}
