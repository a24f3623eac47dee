/*
 * Side menu with three widths, set by resizing MenuArea: 0 when closed, 16 when peeking and 240
 * when fully open. It also shows a caller-supplied questionnaire list in a popup. When that popup
 * closes, the questionnaire toggle view model's IsPopupOpen is set back to false. Closing the
 * menu, hiding the list and disposing all go through allPopupClose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using libv5liteWrapper;
using V5Lite.Models;

namespace V5Lite
{
    /// <summary>
    /// メニュー(ホバーで少し、メニューボタンで全部開く)。アンケート一覧はメニュー横のポップアップに出す
    /// </summary>
    public partial class MenuGrid : Grid, IQuestionnaireListView, IDisposable
    {
        private const double MENU_WIDTH = 240;
        private const double MENU_WIDTH_A_LITTLE = 16;

        private ChangeQuestionnaireOnOffCommandVM m_changeQuestionnaireOnOffCommandVM;
        private GuiWindow m_guiWindow;

        public MenuGrid(ConferenceParticipantMasterVM conferenceParticipantMasterVM, ParticipantListGridVM participantVM, VideoRecordingVM videoRecordingVM, ChangeQuestionnaireOnOffCommandVM changeQuestionnaireOnOffCommandVM, GuiWindow guiWindow, LibV5Lite libV5Lite, EventSinkClis eventSinkClis, FeatureFlags permissions)
        {
            InitializeComponent();
            m_changeQuestionnaireOnOffCommandVM = changeQuestionnaireOnOffCommandVM;
            m_guiWindow = guiWindow;

            QuestionnaireButton.Content = Properties.Resources.QUESTIONNAIRE_LABEL;
            ExitButton.Content = Properties.Resources.LABEL_MENU_EXIT;
        }

        public void OpenMenuAlittle()
        {
            MenuArea.Width = MENU_WIDTH_A_LITTLE;
        }

        public void OpenMenu()
        {
            MenuArea.Width = MENU_WIDTH;
        }

        public void CloseMenu()
        {
            // Popups are shut before the width is zeroed, so no popup remains open beside a hidden
            // menu.
            allPopupClose();
            MenuArea.Width = 0;
        }

        public void allPopupClose()
        {
            QuestionnaireListPopup.IsOpen = false;
            // Setting Child to null detaches the list element from the popup. Resetting
            // IsPopupOpen keeps the toggle view model in step with the closed popup.
            QuestionnaireListPopup.Child = null;
            m_changeQuestionnaireOnOffCommandVM.IsPopupOpen = false;
        }

        public bool somePopupIsOpen()
        {
            return QuestionnaireListPopup.IsOpen;
        }

        public bool DoesContain(Point p)
        {
            // The point is tested against MenuArea alone, not the whole grid.
            return ViewHelperStatic.DoesContain(MenuArea, p);
        }

        public void ShowQuestionnaireList(FrameworkElement questionnaireList)
        {
            QuestionnaireListPopup.Child = questionnaireList;
            QuestionnaireListPopup.IsOpen = true;
        }

        public void HideQuestionnaireList(bool closeMenu)
        {
            allPopupClose();
            if (closeMenu)
            {
                // With closeMenu true, the window is also asked to close the menu, after the popup
                // is already shut.
                m_guiWindow.CloseMenu();
            }
        }

        public void Dispose()
        {
            allPopupClose();
        }

        private void QuestionnaireButton_Click(object sender, RoutedEventArgs e)
        {
            // The button only runs the view model's command with a null parameter; deciding
            // whether to open or close is left to that command.
            m_changeQuestionnaireOnOffCommandVM.Command.Execute(null);
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            m_guiWindow.showExitPopup();
        }
    }
}
