/*
 * Controls PC screen sharing. OpenVisual fetches desktops and windows from LibV5Lite and lists
 * those the permissions allow in a new PcWindowShareGrid placed in shareListArea and registered
 * for outside-click closing. Pressing share starts sharing the selection, closes the list, sets
 * IsSharing and raises OnSharingStartedEvent. StopSharing and end notices both pass through
 * OnSharingStopped, whose IsSharing guard lets the stopped event fire once per session.
 * ChangePcWindowShareOnOffCommandVM is the matching toggle: it stops sharing when on and opens the
 * list otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using libv5liteWrapper;
using V5Lite.Models;
using vrms5cli;

namespace V5Lite
{
    /// <summary>
    /// PCウィンドウ共有: 共有対象の一覧を出し、選んだデスクトップ／ウィンドウを共有する
    /// </summary>
    public class PcWindowShareController
    {
        public event Action OnSharingStartedEvent;
        public event Action OnSharingStoppedEvent;

        private LibV5Lite libV5Lite;
        private Grid shareListArea;
        private VisualCloseManagerWhenClickOutside visualCloseManager;
        private FeatureFlags permissions;
        private ChangePointingOnOffCommandVM changePointingOnOffCommandVM;
        private PcWindowShareGrid shareGrid;

        public bool IsSharing { get; private set; }

        public PcWindowShareController(LibV5Lite libV5Lite, Grid shareListArea, Grid baseGrid, VisualCloseManagerWhenClickOutside visualCloseManager, ChangeLayoutMode changeLayoutMode, FeatureFlags permissions, ChangePointingOnOffCommandVM changePointingOnOffCommandVM)
        {
            this.libV5Lite = libV5Lite;
            this.shareListArea = shareListArea;
            this.visualCloseManager = visualCloseManager;
            this.permissions = permissions;
            this.changePointingOnOffCommandVM = changePointingOnOffCommandVM;
        }

        /// <summary>
        /// 共有できるデスクトップとウィンドウの一覧を開く(権限のあるものだけ)
        /// </summary>
        public void OpenVisual()
        {
            // Closing first discards any earlier list, so shareListArea holds at most one share
            // grid and only the newest is registered with the close manager.
            CloseVisual();
            var targets = libV5Lite.GetWindowsAndDesktops();
            shareGrid = new PcWindowShareGrid { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom };
            var shareList = shareGrid.PcWindowListBox;
            shareList.DisplayMemberPath = "Name";
            // Desktops are added before windows. With neither permission the list is still opened,
            // just empty.
            if (permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_DESKTOP])
            {
                // A null array from the library is treated as empty.
                foreach (var desktop in targets.desktops ?? new V5DesktopCli[0])
                {
                    shareList.Items.Add(new PcWindowForShare(desktop));
                }
            }
            if (permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_APPLICATION])
            {
                foreach (var window in targets.windows ?? new V5WindowCli[0])
                {
                    shareList.Items.Add(new PcWindowForShare(window));
                }
            }
            // SelectedItem is read at click time. With nothing selected, Share receives null and
            // returns without acting.
            shareGrid.ShareButton.Click += (sender, e) => Share(shareList.SelectedItem as PcWindowForShare);
            shareListArea.Children.Add(shareGrid);
            // CloseVisual is registered as the close action, so an outside click removes the grid
            // by the same path as every other close.
            visualCloseManager.SetCloseVisual(VisualCloseManageArea.PcWindowShare, shareGrid, CloseVisual);
        }

        /// <summary>
        /// 共有対象の一覧を閉じる
        /// </summary>
        public void CloseVisual()
        {
            // Returning when no grid exists makes repeated calls a no-op.
            if (shareGrid == null)
            {
                return;
            }
            visualCloseManager.RemoveCloseVisual(VisualCloseManageArea.PcWindowShare);
            shareListArea.Children.Remove(shareGrid);
            shareGrid = null;
        }

        /// <summary>
        /// 共有をやめる
        /// </summary>
        public void StopSharing()
        {
            // Unshare is called even when IsSharing is false; the guard in OnSharingStopped then
            // suppresses the event.
            libV5Lite.Unshare();
            OnSharingStopped();
        }

        /// <summary>
        /// 共有が終わった(自分で止めた、または退出した)
        /// </summary>
        public void OnSharingStopped()
        {
            // Because of this guard, a second call, such as StopSharing followed by a leave
            // notice, raises nothing.
            if (!IsSharing)
            {
                return;
            }
            IsSharing = false;
            // Pointing approval is withdrawn together with the end of sharing.
            changePointingOnOffCommandVM.OnSharingWindowPointingDisapproval();
            OnSharingStoppedEvent?.Invoke();
        }

        private void Share(PcWindowForShare target)
        {
            if (target == null)
            {
                return;
            }
            if (target.ItemType == PcWindowForShare.ItemTypeEnum.DESKTOP)
            {
                libV5Lite.ShareSysDesktop(target.V5Desktop.sysDesktopId, true);
            }
            else
            {
                libV5Lite.ShareAppWindow(target.V5Window.appWindowId);
            }
            // The list is closed and IsSharing set after the library call and before the event, so
            // handlers of OnSharingStartedEvent see IsSharing as true.
            CloseVisual();
            IsSharing = true;
            OnSharingStartedEvent?.Invoke();
        }
    }

    /// <summary>
    /// PCウィンドウ共有ボタン(共有中なら止め、そうでなければ共有対象の一覧を開く)
    /// </summary>
    public class ChangePcWindowShareOnOffCommandVM : BindableBase
    {
        private bool isOn;
        public bool IsOn
        {
            get { return isOn; }
            private set { SetProperty(ref isOn, value); }
        }

        public bool IsEnabled { get; private set; }

        public System.Windows.Input.ICommand Command { get; private set; }

        public ChangePcWindowShareOnOffCommandVM(PcWindowShareController pcWindowShareController, FeatureFlags permissions)
        {
            // Enabled when either sharing permission is set. It is computed once here and not
            // updated later.
            IsEnabled = permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_DESKTOP] || permissions[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_APPLICATION];
            // Example: while IsOn is true a click calls StopSharing; otherwise it opens the list.
            // The command does not change IsOn itself, and canExecute returns IsEnabled.
            Command = new DelegateCommand(_ =>
            {
                if (IsOn)
                {
                    pcWindowShareController.StopSharing();
                    return;
                }
                pcWindowShareController.OpenVisual();
            }, _ => IsEnabled);
        }

        /// <summary>
        /// IsOn changes only through these two methods. SetProperty raises a change notification so
        /// a bound button follows the state.
        /// </summary>
        public void OnSharingStarted()
        {
            IsOn = true;
        }

        public void OnSharingStopped()
        {
            IsOn = false;
        }
    }
}
