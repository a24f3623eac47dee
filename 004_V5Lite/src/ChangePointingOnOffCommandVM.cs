/*
 * Drives the pointing on/off button for a shared window. The button is enabled only when the
 * sharer has approved pointing and the remote-pointing permission bit is set. Pressing it sends a
 * request or a release to the library, and IsOn changes only when the library acknowledges, not
 * when the button is pressed. Approval is dropped, and pointing released, on disapproval or when
 * the shared screen moves to a floating window; joining a conference resets both.
 */
using System;
using System.Windows.Input;
using libv5liteWrapper;
using vrms5cli;

namespace V5Lite
{
    /// <summary>
    /// ポインティングオンオフボタン(共有者が許可したウィンドウにだけポインティングできる)
    /// </summary>
    public class ChangePointingOnOffCommandVM : BindableBase
    {
        private LibV5Lite libV5Lite;
        private FeatureFlags permissions;
        private bool isApproved;

        private bool isOn;
        public bool IsOn
        {
            get { return isOn; }
            private set { SetProperty(ref isOn, value); }
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            private set { SetProperty(ref isEnabled, value); }
        }

        private DelegateCommand command;
        public ICommand Command { get { return command; } }

        public ChangePointingOnOffCommandVM(LibV5Lite libV5Lite, FeatureFlags permissions)
        {
            this.libV5Lite = libV5Lite;
            this.permissions = permissions;
            command = new DelegateCommand(_ =>
            {
                // When pointing is on, a press releases it instead of requesting it again.
                if (IsOn)
                {
                    ReleasePointing();
                    return;
                }
                var request = new RequestRemotePointingObject();
                // IsOn becomes true only through the acknowledgement, so the button shows "on"
                // only after the library confirms.
                request.OnAck += () => IsOn = true;
                libV5Lite.RequestRemotePointing(request);
            }, _ => IsEnabled);
        }

        public void OnSharingWindowPointingApproval()
        {
            isApproved = true;
            UpdateEnabled();
        }

        public void OnSharingWindowPointingDisapproval()
        {
            isApproved = false;
            // The release is sent before the button is disabled; ReleasePointing returns early if
            // pointing is already off.
            ReleasePointing();
            UpdateEnabled();
        }

        /// <summary>
        /// 入室時は未許可・オフから始める
        /// </summary>
        public void OnJoinedConference()
        {
            isApproved = false;
            // On joining, IsOn is cleared directly without sending a release request.
            IsOn = false;
            UpdateEnabled();
        }

        /// <summary>
        /// 共有画面が別ウィンドウに出たら、許可は新しいウィンドウに対して取り直す
        /// </summary>
        public void OnFloatingWindow(IntPtr hWnd)
        {
            // The window handle is not used; a floating window is handled exactly like a
            // disapproval.
            OnSharingWindowPointingDisapproval();
        }

        private void ReleasePointing()
        {
            if (!IsOn)
            {
                return;
            }
            var request = new ReleaseRemotePointingObject();
            request.OnAck += () => IsOn = false;
            libV5Lite.ReleaseRemotePointing(request);
        }

        private void UpdateEnabled()
        {
            // Both the approval and the permission bit are needed, and RaiseCanExecuteChanged
            // makes the bound button re-query the command's can-execute state.
            IsEnabled = isApproved && permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_REMOTE_POINTING];
            command.RaiseCanExecuteChanged();
        }
    }
}
