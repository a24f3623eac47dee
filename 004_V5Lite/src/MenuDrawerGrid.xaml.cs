/*
 * Builds the in-meeting menu drawer from the shared RXLibVM5 model. At construction it fills the
 * share, document upload, personal, device, quality and recording tabs. The invite tabs are built
 * lazily, the first time the drawer becomes visible. Visibility changes and tab switches both call
 * UpdateShareListShown, which keeps isShareListShown true only while the drawer is visible with
 * the share tab selected. That flag is handed to the share view model. The recording buttons
 * forward straight to RecordingFeature, which is also the recording panel's DataContext.
 */
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Models;
using V5Lite.Preferences;

namespace V5Lite
{
    /// <summary>
    /// 会議画面のメニュー(ドロワー): 共有、招待(メール・URL・電話・TV会議)、設定、録画
    /// </summary>
    public partial class MenuDrawerGrid : Grid
    {
        private RXLibVM5 rxLibVM5;

        private MainWindow mainWindow;

        /// <summary>
        /// 共有タブが表示されている間 true(共有対象一覧はこのとき取り直される)
        /// </summary>
        private ReactiveProperty<bool> isShareListShown = new ReactiveProperty<bool>(false);

        public MenuDrawerGrid(RXLibVM5 rxLibVM5, MainWindow mainWindow, PersistenceManager persistenceManager)
        {
            InitializeComponent();
            this.rxLibVM5 = rxLibVM5;

            this.mainWindow = mainWindow;

            // This same isShareListShown instance goes to the share view model, so every value set
            // in UpdateShareListShown reaches it.
            ShareTab.Content = new ShareBaseGrid(rxLibVM5) { DataContext = new ShareBaseGridVM(rxLibVM5, isShareListShown) };
            var uploadDocumentSelectGridVM = new UploadDocumentSelectGridVM(rxLibVM5);
            var uploadDocumentSelectGrid = new UploadDocumentSelectGrid { DataContext = uploadDocumentSelectGridVM };
            // The preview element is built from this view model's CurrentPreview, so the preview
            // follows that view model and not the grid.
            uploadDocumentSelectGrid.Preview.Child = new V5Lite.Whiteboard.SimpleWBPageGrid(uploadDocumentSelectGridVM.CurrentPreview);
            UploadDocumentSelectContent.Content = uploadDocumentSelectGrid;
            // ObserveOnUIDispatcher moves each IsShowHotList change onto the UI thread before
            // Visibility is set, because WPF elements may only be changed on their own thread.
            rxLibVM5.WhiteboardFeature.IsShowHotList.ObserveOnUIDispatcher()
                .Subscribe(x => UploadDocumentSelectContent.Visibility = x ? Visibility.Visible : Visibility.Collapsed);

            // mainWindow.CloseMenu is passed as a callback, so the personal settings view can
            // close the menu without holding the window.
            PersonalSettingContent.Content = new PersonalSettingGrid(new PersonalSettingGridVM(rxLibVM5, persistenceManager, mainWindow.CloseMenu));
            DeviceSettingContent.Content = new SettingDeviceGrid(new SettingDeviceGridVM(rxLibVM5));
            // 管理者が帯域を指定した会議では帯域を、大人数レイアウトとコンタクトセンターでは映像数を変更できない
            var bandWidthSettingIsEnabled = rxLibVM5.ConferenceFeature.IsBandWidthSpecifiedByAdmin.Select(x => !x).ToReactiveProperty();
            // CombineLatest recomputes whenever either source changes. For example, mass video
            // false and contact center false gives true (enabled), while either one true gives
            // false.
            var maxNumberOfVideoIsEnabled = rxLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled
                .CombineLatest(rxLibVM5.ConferenceFeature.IsContactCenterMode, (massVideo, contactCenter) => !massVideo && !contactCenter)
                .ToReactiveProperty();
            QualitySettingContent.Content = new QualitySettingGrid
            {
                DataContext = new QualitySettingVM(rxLibVM5, bandWidthSettingIsEnabled, maxNumberOfVideoIsEnabled)
            };

            RecordingPanel.DataContext = rxLibVM5.RecordingFeature;
            // The tab's initial state is copied from the current Value, and the subscription below
            // keeps it in step with later changes.
            RecordingTab.IsEnabled = rxLibVM5.PermissionFeature.IsRecordingConferenceEnabled.Value;
            rxLibVM5.PermissionFeature.IsRecordingConferenceEnabled.ObserveOnUIDispatcher().Subscribe(x => RecordingTab.IsEnabled = x);

            // Runs on every show and hide. A null InviteMailTab.Content is the marker for "not yet
            // created", so the invite grids are built once.
            IsVisibleChanged += (s, e) =>
            {
                // 招待画面は会議情報(URL・PIN)を読むので、入室後に初めて開いたときに作る
                if (IsVisible && InviteMailTab.Content == null)
                {
                    CreateInviteGrids();
                }
                // This also runs on hide, so the share flag drops back to false when the drawer
                // closes.
                UpdateShareListShown();
            };
        }

        private void CreateInviteGrids()
        {
            // The participant master and the two call-out devices are each created once and given
            // to both the grid and its view model, so both sides share the same instance.
            var participantMaster = new ConferenceParticipantMasterVM(rxLibVM5);
            var callOutPhoneDevice = new CallOutPhoneDevice(rxLibVM5, mainWindow, participantMaster);
            var callOutLegacyDevice = new CallOutLegacyDevice(rxLibVM5, mainWindow);
            var outlookController = new OutlookController();

            InviteMailTab.Content = new InviteFromMailGrid(mainWindow, rxLibVM5);
            InviteURLTab.Content = new InviteFromURLGrid(rxLibVM5, rxLibVM5.EventSinkClis);
            InvitePhoneTab.Content = new InviteFromPhoneCallGrid(rxLibVM5, mainWindow, callOutPhoneDevice, outlookController)
            {
                DataContext = new InviteFromPhoneCallGridVM(rxLibVM5, mainWindow, participantMaster, callOutPhoneDevice, outlookController)
            };
            InviteTVTab.Content = new InviteFromTVCallGrid(rxLibVM5, mainWindow, callOutLegacyDevice)
            {
                DataContext = new InviteFromTVCallGridVM(rxLibVM5, participantMaster, callOutLegacyDevice)
            };
        }

        private void UpdateShareListShown()
        {
            // Example: with the drawer visible and the share tab selected this gives true. Hiding
            // the drawer or picking another tab gives false.
            isShareListShown.Value = IsVisible && ShareTab.IsSelected;
        }

        private void MenuTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from selectors nested inside
            // the tabs. Checking Source limits the update to the drawer's own tab switch.
            if (e.Source == MenuTabControl)
            {
                UpdateShareListShown();
            }
        }

        private void StartRecordingButton_Click(object sender, RoutedEventArgs e)
        {
            rxLibVM5.RecordingFeature.StartRecording();
        }

        private void StopRecordingButton_Click(object sender, RoutedEventArgs e)
        {
            rxLibVM5.RecordingFeature.StopRecording();
        }

        private void CancelRecordingButton_Click(object sender, RoutedEventArgs e)
        {
            rxLibVM5.RecordingFeature.CancelRecording();
        }
    }
}
