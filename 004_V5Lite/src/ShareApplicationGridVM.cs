/*
 * Keeps a list of application windows that can be shared, the window picked from it, and one
 * start/stop share button in step with the sharing state read from rxLibVM5.SharingFeature. The
 * constructor wires this up with reactive subscriptions. Changes of IsShared refresh the list and
 * set the button's text, color style and enabled flag. The button command starts or stops sharing
 * of the selected window. UpdateAppWindows rebuilds AppWindows from SharingFeature.WindowCliList
 * and restores the earlier selection by window id, while the suspendSelectedItem flag keeps that
 * restore from starting a share. Disposing releases the collection and properties registered in
 * the CompositeDisposable.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Linq;
using V5Lite.Models;
using V5LiteCommon;
using V5LiteCommon.Properties;

namespace V5Lite
{
    public class ShareApplicationGridVM : IDisposable
    {
        RXLibVM5 rxLibVM5;

        public ReactiveCollection<PcWindowForShare> AppWindows { get; private set; }
        public ReactiveProperty<PcWindowForShare> SelectedItem { get; private set; }
        public ReactiveCommand PcWindowShareCommand { get; private set; }
        public ReactiveProperty<string> ShareButtonText { get; private set; }
        public ReactiveProperty<bool> IsShareButtonEnabled { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsShared { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsShowList { get; private set; }
        public ReactiveProperty<string> ShareButtonStyleName { get; private set; }

        #region IDisposable Support
        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();
        #endregion
        /// <summary>
        /// Starts true, so a selection made before the first UpdateAppWindows finishes never
        /// triggers sharing. UpdateAppWindows sets it true while it refills the list and false
        /// afterwards.
        /// </summary>
        bool suspendSelectedItem = true;

        public ShareApplicationGridVM(RXLibVM5 rxLibVM5, ReactiveProperty<bool> isShowList)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] ShareApplicationGridVM");

            this.rxLibVM5 = rxLibVM5;
            IsShowList = isShowList.ToReadOnlyReactiveProperty();

            AppWindows = new ReactiveCollection<PcWindowForShare>().AddTo(Disposable);
            SelectedItem = new ReactiveProperty<PcWindowForShare>().AddTo(Disposable);
            ShareButtonText = new ReactiveProperty<string>(Resources.LABEL_START_SHARE).AddTo(Disposable);

            IsShared = this.rxLibVM5.SharingFeature.IsShareAppWindowSelf;
            // Every value IsShared emits rebuilds the window list. The work is moved to the UI
            // dispatcher before UpdateAppWindows touches AppWindows and SelectedItem.
            IsShared.ObserveOnUIDispatcher().Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  ShareApplicationGridVM IsShared {0}", x);
                UpdateAppWindows();
            });

            // シェアボタンにstart/stopシェアの文言をセットする
            IsShared.Where(x => x == true).Subscribe(x =>
            {
                // Shows the stop label while sharing is active; the next subscription restores the
                // start label when IsShared turns false.
                ShareButtonText.Value = Resources.LABEL_STOP_SHARE;
            });
            IsShared.Where(x => x == false).Subscribe(x =>
            {
                ShareButtonText.Value = Resources.LABEL_START_SHARE;
            });

            // シェアボタンを押したときの処理
            PcWindowShareCommand = new ReactiveCommand();
            // The single button toggles. With nothing selected it does nothing; otherwise it stops
            // sharing when IsShared is true and shares the selected window when it is false. In
            // both cases it records the matching analytics event type first.
            PcWindowShareCommand.Subscribe(_ =>
            {
                if (SelectedItem.Value == null)
                    return;

                if (IsShared.Value)
                {
                    rxLibVM5.AmplitudeManager.SetEventType("Share - App_Stop Sharing");
                    Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "ShareApplicationGridVM StopShareAppWindow() source : PcWindowShareCommand");
                    StopShareAppWindow();
                }
                else
                {
                    rxLibVM5.AmplitudeManager.SetEventType("Share - App_Start Sharing");
                    Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "ShareApplicationGridVM StartShareAppWindow() source : PcWindowShareCommand");
                    StartShareAppWindow();
                }
            });

            // The button's appearance follows three cases. Shared with a selection gives an
            // enabled RedButton, not shared with a selection gives an enabled BlueButton, and no
            // selection gives a disabled GrayButton. For example, IsShared false with a window
            // picked yields BlueButton; once sharing starts and IsShared turns true, the pair
            // recomputes to RedButton.
            IsShareButtonEnabled = new ReactiveProperty<bool>(false).AddTo(Disposable);
            ShareButtonStyleName = new ReactiveProperty<string>("GrayButton").AddTo(Disposable);
            IsShared.CombineLatest(SelectedItem, (share, select) => share && select!=null).Where(x => x == true).Subscribe(x =>
            {
                ShareButtonStyleName.Value = "RedButton";
                IsShareButtonEnabled.Value = true;
            });
            IsShared.CombineLatest(SelectedItem, (share, select) => !share && select != null).Where(x => x == true).Subscribe(x =>
            {
                ShareButtonStyleName.Value = "BlueButton";
                IsShareButtonEnabled.Value = true;
            });
            SelectedItem.Where(x => x == null).Subscribe(x =>
            {
                ShareButtonStyleName.Value = "GrayButton";
                IsShareButtonEnabled.Value = false;
            });

            SelectedItem.Where(x => x != null).Subscribe(x =>
            {
                // Picking another window while already sharing moves the share to it at once. This
                // is skipped while suspendSelectedItem is set, so the selection restored by
                // UpdateAppWindows does not restart a share.
                if (IsShared.Value && !suspendSelectedItem)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "ShareApplicationGridVM StartShareAppWindow() source : SelectedItem");
                    StartShareAppWindow();
                }
            });

            // Each time the caller's isShowList turns true, the list is rebuilt from the current
            // sharing targets.
            IsShowList.Where(x => x == true).Subscribe(x =>
            {
                UpdateAppWindows();
            });

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] ShareApplicationGridVM");
        }

        #region IDisposable Support
        // Finalizer
        ~ShareApplicationGridVM()
        {
            // Runs only from the garbage collector. Passing false releases nothing, because
            // Dispose(bool) acts only when disposing is true.
            this.Dispose(false);
        }

        public void Dispose() { this.Dispose(true); }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Disposes AppWindows, SelectedItem, ShareButtonText, IsShareButtonEnabled and
                // ShareButtonStyleName, the objects registered with AddTo.
                Disposable.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 共有可能なアプリケーションウィンドウを一覧を再取得する。
        /// </summary>
        public void UpdateAppWindows()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] UpdateAppWindows()");

            // The selection is remembered by appWindowId rather than by object, because the list
            // is refilled with new PcWindowForShare instances.
            String selectedAppWindowId = null;
            if (SelectedItem.Value != null)
                selectedAppWindowId = SelectedItem.Value.V5Window.appWindowId;

            AppWindows.Clear();
            // SharingFeature refreshes its targets before WindowCliList is read, so the rebuilt
            // list comes from the refreshed targets.
            rxLibVM5.SharingFeature.UpdateSharingTargetsList();
            suspendSelectedItem = true; // DataGridの初期化過程でSelectedItemを書き換えないように一時停止フラグ
            foreach(var w in rxLibVM5.SharingFeature.WindowCliList)
            {
                var pcWindowForShare = new PcWindowForShare(w);
                AppWindows.Add(pcWindowForShare);
                // Only a window whose id equals the earlier selection's id is reselected. If none
                // matches, SelectedItem keeps its previous value.
                if (selectedAppWindowId == pcWindowForShare.V5Window.appWindowId)
                    SelectedItem.Value = pcWindowForShare;
            }
            // Cleared only after the loop, so from here on picking a window while sharing switches
            // the share.
            suspendSelectedItem = false;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] UpdateAppWindows()");
        }

        private void StartShareAppWindow()
        {
            // Checked again here because both the command and the selection subscription call this
            // method.
            if (SelectedItem.Value == null)
                return;

            rxLibVM5.SharingFeature.ShareAppWindow(SelectedItem.Value);
        }

        private void StopShareAppWindow()
        {
            rxLibVM5.SharingFeature.Unshare();
        }
    }

}
