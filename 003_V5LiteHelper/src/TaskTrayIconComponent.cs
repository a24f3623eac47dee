/*
 * Builds a Windows Forms tray icon with a context menu inside a WPF application and turns each
 * menu click into a parameterless event for the owner to subscribe to. The icon image switches
 * between login and logout assets whenever the room-list login status stream emits, with the
 * switch marshalled onto the UI dispatcher. Left-clicking the icon raises the same event as the
 * enter-conference-room item, and clicking the update balloon raises UpdateNotifyClicked. Holding
 * Shift while the menu receives keys reveals a debug item and its separator, which hide again on
 * release or after the item is clicked. The constructor needs InitializeComponent to create the
 * controls before SetupMenuItem assigns their texts and handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Forms;

using Reactive.Bindings.Extensions;
using V5LiteCommon;
using V5LiteHelper.RoomList;
using Application = System.Windows.Application;

namespace V5LiteHelper
{
    public class TaskTrayIconComponent : Component
    {
        /// <summary>
        /// Value is in milliseconds, as ShowBalloonTip expects; newer Windows versions may ignore
        /// it and use their own notification duration.
        /// </summary>
        private static readonly int BalloonShowTimeout = 60000; // タイムアウトを60秒に設定。

        /// <summary>
        /// Source of the LoginStatus stream that drives the tray icon image; it is read only in the
        /// constructor.
        /// </summary>
        private RoomListFeature roomListFeature;

        /// <summary>
        /// Each event here is raised with no arguments by its matching click handler, which checks
        /// for null so that nothing happens when there are no subscribers.
        /// </summary>
        public event Action EnterConferenceRoomClicked;
        public event Action EnterWithPinCodeClicked;
        public event Action StartSharingClicked;
        public event Action ConnectionCheckClicked;
        public event Action PreferenceClicked;
        public event Action UpdateClicked;
        public event Action FAQClicked;
        public event Action QuickManualClicked;
        public event Action EnterGuidanceClicked;
        public event Action WebSiteClicked;
        public event Action ExitClicked;
        /// <summary>
        /// Raised when the balloon shown by NotifyUpdate is clicked, not from a menu item.
        /// </summary>
        public event Action UpdateNotifyClicked;
        public event Action AppInfoClicked;
        /// <summary>
        /// Raised from the debug item, which is visible only while Shift is held over the open
        /// menu.
        /// </summary>
        public event Action DebugModeClicked;

        /// <summary>
        /// Affects only the menu item; a left click on the tray icon still raises
        /// EnterConferenceRoomClicked whatever this is set to.
        /// </summary>
        internal void ChangeVisibility(bool visible)
        {
            toolStripMenuItemEnterConferenceRoom.Visible = visible;
        }

        public TaskTrayIconComponent(RoomListFeature roomListFeature)
        {
            this.roomListFeature = roomListFeature;
            // Every control field is null until this runs, so it must precede SetupMenuItem and
            // the key handler wiring below.
            this.InitializeComponent();
            this.SetupMenuItem();

            // Shift tracking for the debug item; these events come from the context menu strip,
            // not from the icon.
            this.contextMenuStrip.KeyDown += KeyDown;
            this.contextMenuStrip.KeyUp += KeyUp;

            // Maps each login state to a bool and sets the icon on the UI dispatcher, since the
            // stream may emit on another thread. The icon is assigned only from here, so none is
            // set until LoginStatus first emits. The returned subscription is not stored, so
            // nothing in this class unsubscribes.
            this.roomListFeature.LoginStatus
                .Select(x => x == LoginState.IsLoggedIn)
                .ObserveOnUIDispatcher()
                .Subscribe(isLoggedIn =>
                {
                    this.SetupIcon(isLoggedIn);
                });
        }

        /// <summary>
        /// The FAQ item lives inside the Help submenu, not the top level.
        /// </summary>
        public void SetFAQVisibility(bool visible)
        {
            this.toolStripMenuItemFAQ.Visible = visible;
        }

        public void SetQuickManualVisibility(bool visible)
        {
            this.toolStripMenuItemQuickManual.Visible = visible;
        }

        /// <summary>
        /// A disabled item stays visible, but WinForms does not raise Click for it, so
        /// StartSharingClicked cannot fire from the menu.
        /// </summary>
        public void SetStartSharingEnabled(bool enabled)
        {
            this.toolStripMenuItemStartSharing.Enabled = enabled;
        }

        public void SetConnectionCheckEnabled(bool enabled)
        {
            this.toolStripMenuItemConnectionCheck.Enabled = enabled;
        }

        /// <summary>
        /// Shows an info balloon, since BalloonTipIcon is set to Info in InitializeComponent.
        /// Clicking it reaches NotifyIcon_BalloonTipClicked, which raises UpdateNotifyClicked. The
        /// title inserts the product label into a format resource.
        /// </summary>
        public void NotifyUpdate()
        {
            this.notifyIcon.BalloonTipTitle = string.Format(V5LiteCommon.Properties.Resources.LABEL_UPDATE_AVAILABLE, V5LiteCommon.Properties.Resources.LABEL_V5_LITE);
            this.notifyIcon.BalloonTipText = V5LiteCommon.Properties.Resources.LABEL_UPDATE_CLICK_TO_UPDATE;

            // バルーンを表示する。
            this.notifyIcon.ShowBalloonTip(BalloonShowTimeout);
        }

        /// <summary>
        /// Loads the login or logout .ico from the WPF application's resources through a relative
        /// URI and replaces the tray icon. It also rewrites the tooltip text on each call.
        /// </summary>
        private void SetupIcon(bool isLoggedIn)
        {
            // タスクトレイに追加。
            notifyIcon.Text = V5LiteCommon.Properties.Resources.LABEL_V5_LITE;

            System.Uri uri;

            if (isLoggedIn)
            {
                uri = new System.Uri("/assets/V-MTG5_login.ico", UriKind.Relative);
            }
            else
            {
                uri = new System.Uri("/assets/V-MTG5_logout.ico", UriKind.Relative);
            }

            var stream = Application.GetResourceStream(uri).Stream;
            notifyIcon.Icon = new Icon(stream);
        }

        /// <summary>
        /// Replaces the placeholder texts from InitializeComponent with localized resources and
        /// wires each item's Click to the handler that raises its event. Help gets no handler; it
        /// is only the parent of the FAQ, quick manual and guidance items.
        /// </summary>
        private void SetupMenuItem()
        {
            // Several labels are format strings that take the product label as their single
            // argument.
            this.toolStripMenuItemAppInfo.Text = string.Format(V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_APPINFO, V5LiteCommon.Properties.Resources.LABEL_V5_LITE);
            this.toolStripMenuItemAppInfo.Click += ToolStripMenuItemAppInfo_Click;

            this.toolStripMenuItemEnterConferenceRoom.Text = V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_ENTER_CONFERENCE_ROOM;
            this.toolStripMenuItemEnterConferenceRoom.Click += this.ToolStripMenuItemEnterConferenceRoomClick;

            this.toolStripMenuItemEnterWithPinCode.Text = V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_ENTER_WITH_PIN_CODE;
            this.toolStripMenuItemEnterWithPinCode.Click += this.ToolStripMenuItemEnterWithPinCodeClick;

            this.toolStripMenuItemStartSharing.Text = V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_START_SHARING;
            this.toolStripMenuItemStartSharing.Click += this.ToolStripMenuItemStartSharingClick;

            this.toolStripMenuItemConnectionCheck.Text = V5LiteCommon.Properties.Resources.LABEL_CONNECTION_CHECK;
            this.toolStripMenuItemConnectionCheck.Click += this.ToolStripMenuItemConnectionCheck_Click;

            this.toolStripMenuItemPreference.Text = V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_PREFERENCE;
            this.toolStripMenuItemPreference.Click += this.ToolStripMenuItemPreference_Click;

            this.toolStripMenuItemUpdate.Text = V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_CHECK_FOR_UPDATE;
            this.toolStripMenuItemUpdate.Click += this.ToolStripMenuItemUpdate_Click;

            this.toolStripMenuItemHelp.Text = V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_HELP;

            this.toolStripMenuItemFAQ.Text = V5LiteCommon.Properties.Resources.TASKTRAY_MENU_ITEM_LABEL_FAQ;
            this.toolStripMenuItemFAQ.Click += ToolStripMenuItemFAQ_Click;

            this.toolStripMenuItemQuickManual.Text = V5LiteCommon.Properties.Resources.TASKTRAY_MENU_ITEM_LABEL_QUICK_MANUAL;
            this.toolStripMenuItemQuickManual.Click += ToolStripMenuItemQuickManual_Click;

            this.toolStripMenuItemEnterGuidance.Text = V5LiteCommon.Properties.Resources.TASKTRAY_MENU_ITEM_LABEL_ENTER_GUIDANCE;
            this.toolStripMenuItemEnterGuidance.Click += ToolStripMenuItemEnterGuidance_Click;

            this.toolStripMenuItemWebSite.Text = string.Format(V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_WEBSITE, V5LiteCommon.Properties.Resources.LABEL_V5_LITE);
            this.toolStripMenuItemWebSite.Click += this.ToolStripMenuItemWebSite_Click;

            this.toolStripMenuItemExit.Text = string.Format(V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_QUIT, V5LiteCommon.Properties.Resources.LABEL_V5_LITE);
            this.toolStripMenuItemExit.Click += this.ToolStripMenuItemExit_Click;

            this.toolStripMenuItemDebugMode.Text = V5LiteCommon.Properties.Resources.LABEL_TASKTRAY_DEBUGMODE;
            this.toolStripMenuItemDebugMode.Click += ToolStripMenuItemDebugMode_Click;
        }

        private void ToolStripMenuItemEnterConferenceRoomClick(object sender, EventArgs e)
        {
            if (this.EnterConferenceRoomClicked != null)
            {
                this.EnterConferenceRoomClicked();
            }
        }

        private void ToolStripMenuItemEnterWithPinCodeClick(object sender, EventArgs e)
        {
            if (this.EnterWithPinCodeClicked != null)
            {
                this.EnterWithPinCodeClicked();
            }
        }

        private void ToolStripMenuItemStartSharingClick(object sender, EventArgs e)
        {
            if (this.StartSharingClicked != null)
            {
                this.StartSharingClicked();
            }
        }

        private void ToolStripMenuItemConnectionCheck_Click(object sender, EventArgs e)
        {
            if (this.ConnectionCheckClicked != null)
            {
                this.ConnectionCheckClicked();
            }
        }

        private void ToolStripMenuItemPreference_Click(object sender, EventArgs e)
        {
            if (this.PreferenceClicked != null)
            {
                this.PreferenceClicked();
            }
        }

        private void ToolStripMenuItemUpdate_Click(object sender, EventArgs e)
        {
            if (this.UpdateClicked != null)
            {
                this.UpdateClicked();
            }
        }

        private void ToolStripMenuItemFAQ_Click(object sender, EventArgs e)
        {
            if (this.FAQClicked != null)
            {
                this.FAQClicked();
            }
        }

        private void ToolStripMenuItemQuickManual_Click(object sender, EventArgs e)
        {
            if (this.QuickManualClicked != null)
            {
                this.QuickManualClicked();
            }
        }

        private void ToolStripMenuItemEnterGuidance_Click(object sender, EventArgs e)
        {
            if (this.EnterGuidanceClicked != null)
            {
                this.EnterGuidanceClicked();
            }
        }

        private void ToolStripMenuItemWebSite_Click(object sender, EventArgs e)
        {
            if (this.WebSiteClicked != null)
            {
                this.WebSiteClicked();
            }
        }

        private void ToolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            if (this.ExitClicked != null)
            {
                this.ExitClicked();
            }
        }

        /// <summary>
        /// Wired in InitializeComponent rather than SetupMenuItem, because the balloon belongs to
        /// notifyIcon, not to a menu item.
        /// </summary>
        private void NotifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            if (this.UpdateNotifyClicked != null)
            {
                this.UpdateNotifyClicked();
            }
        }

        private void ToolStripMenuItemAppInfo_Click(object sender, EventArgs e)
        {
            if (this.AppInfoClicked != null)
            {
                this.AppInfoClicked();
            }
        }

        /// <summary>
        /// After the event is raised, the item and its separator are hidden here as well, so the
        /// next opening of the menu starts without them, independent of KeyUp.
        /// </summary>
        private void ToolStripMenuItemDebugMode_Click(object sender, EventArgs e)
        {
            if (this.DebugModeClicked != null)
            {
                this.DebugModeClicked();
            }

            toolStripMenuItemDebugMode.Visible = false;
            toolStripSeparator4.Visible = false;
        }

        /// <summary>
        /// Only Shift reacts; key auto-repeat just sets Visible to true again.
        /// </summary>
        void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
            {
                toolStripMenuItemDebugMode.Visible = true;
                toolStripSeparator4.Visible = true;
            }
        }

        void KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
            {
                toolStripMenuItemDebugMode.Visible = false;
                toolStripSeparator4.Visible = false;
            }
        }

        /// <summary>
        /// MouseClick fires for every button; only the left button enters a room, and the right
        /// button is left to open the context menu.
        /// </summary>
        private void NotifyIcon_Click(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.EnterConferenceRoomClicked != null)
                {
                    this.EnterConferenceRoomClicked();
                }
            }
        }

        /// <summary>
        /// Disposing the container also disposes notifyIcon and contextMenuStrip, which were
        /// created inside it, and that removes the icon from the tray.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the icon and the strip inside the components container so that Dispose cleans
        /// them up. It places the debug item and its separator first but hidden, and nests FAQ,
        /// quick manual and guidance under Help. The icon is made visible here before any image is
        /// assigned.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemDebugMode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemAppInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemEnterConferenceRoom = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEnterWithPinCode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemStartSharing = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemConnectionCheck = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPreference = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFAQ = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEnterGuidance = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemWebSite = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemQuickManual = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Visible = true;
            this.notifyIcon.BalloonTipClicked += this.NotifyIcon_BalloonTipClicked;
            this.notifyIcon.MouseClick += this.NotifyIcon_Click;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDebugMode,
            this.toolStripSeparator4,
            this.toolStripMenuItemAppInfo,
            this.toolStripSeparator5,
            this.toolStripMenuItemEnterConferenceRoom,
            this.toolStripMenuItemEnterWithPinCode,
            this.toolStripSeparator3,
            this.toolStripMenuItemStartSharing,
            this.toolStripMenuItemConnectionCheck,
            this.toolStripMenuItemPreference,
            this.toolStripMenuItemUpdate,
            this.toolStripMenuItemHelp,
            this.toolStripSeparator2,
            this.toolStripMenuItemWebSite,
            this.toolStripSeparator1,
            this.toolStripMenuItemExit});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(225, 298);
            // 
            // toolStripMenuItemDebugMode
            // 
            this.toolStripMenuItemDebugMode.Name = "toolStripMenuItemDebugMode";
            this.toolStripMenuItemDebugMode.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemDebugMode.Text = "toolStripMenuItem1";
            this.toolStripMenuItemDebugMode.Visible = false;
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(221, 6);
            this.toolStripSeparator4.Visible = false;
            // 
            // toolStripMenuItemAppInfo
            // 
            this.toolStripMenuItemAppInfo.Name = "toolStripMenuItemAppInfo";
            this.toolStripMenuItemAppInfo.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemAppInfo.Text = "toolStripMenuItem1";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(221, 6);
            // 
            // toolStripMenuItemEnterConferenceRoom
            // 
            this.toolStripMenuItemEnterConferenceRoom.Name = "toolStripMenuItemEnterConferenceRoom";
            this.toolStripMenuItemEnterConferenceRoom.Size = new System.Drawing.Size(224, 24);
            // 
            // toolStripMenuItemEnterWithPinCode
            // 
            this.toolStripMenuItemEnterWithPinCode.Name = "toolStripMenuItemEnterWithPinCode";
            this.toolStripMenuItemEnterWithPinCode.Size = new System.Drawing.Size(224, 24);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(221, 6);
            // 
            // toolStripMenuItemStartSharing
            // 
            this.toolStripMenuItemStartSharing.Name = "toolStripMenuItemStartSharing";
            this.toolStripMenuItemStartSharing.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemStartSharing.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItemConnectionCheck
            // 
            this.toolStripMenuItemConnectionCheck.Name = "toolStripMenuItemConnectionCheck";
            this.toolStripMenuItemConnectionCheck.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemConnectionCheck.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItemPreference
            // 
            this.toolStripMenuItemPreference.Name = "toolStripMenuItemPreference";
            this.toolStripMenuItemPreference.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemPreference.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItemUpdate
            // 
            this.toolStripMenuItemUpdate.Name = "toolStripMenuItemUpdate";
            this.toolStripMenuItemUpdate.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemUpdate.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItemHelp
            // 
            this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemFAQ,
            this.toolStripMenuItemQuickManual,
            this.toolStripMenuItemEnterGuidance});
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            this.toolStripMenuItemHelp.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemHelp.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItemFAQ
            // 
            this.toolStripMenuItemFAQ.Name = "toolStripMenuItemFAQ";
            this.toolStripMenuItemFAQ.Size = new System.Drawing.Size(230, 26);
            this.toolStripMenuItemFAQ.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItemEnterGuidance
            // 
            this.toolStripMenuItemEnterGuidance.Name = "toolStripMenuItemEnterGuidance";
            this.toolStripMenuItemEnterGuidance.Size = new System.Drawing.Size(230, 26);
            this.toolStripMenuItemEnterGuidance.Text = "toolStripMenuItem1";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(221, 6);
            // 
            // toolStripMenuItemWebSite
            // 
            this.toolStripMenuItemWebSite.Name = "toolStripMenuItemWebSite";
            this.toolStripMenuItemWebSite.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemWebSite.Text = "toolStripMenuItem1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(221, 6);
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            this.toolStripMenuItemExit.Size = new System.Drawing.Size(224, 24);
            this.toolStripMenuItemExit.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItemQuickManual
            // 
            this.toolStripMenuItemQuickManual.Name = "toolStripMenuItemQuickManual";
            this.toolStripMenuItemQuickManual.Size = new System.Drawing.Size(32, 19);
            this.toolStripMenuItemQuickManual.Text = "toolStripMenuItem1";
            this.contextMenuStrip.ResumeLayout(false);
        }

        /// <summary>
        /// Owns the tray icon and the context menu; disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Visible from construction; its image comes from SetupIcon and its right-click menu is
        /// contextMenuStrip.
        /// </summary>
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemConnectionCheck;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPreference;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemUpdate;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemWebSite;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAppInfo;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemStartSharing;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEnterConferenceRoom;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEnterWithPinCode;
        /// <summary>
        /// Hidden by default and shown only while Shift is held.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDebugMode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// Paired with the debug item; every code path here toggles both together.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFAQ;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEnterGuidance;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemQuickManual;
    }
}
