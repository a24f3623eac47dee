/*
 * Code-behind for a Grid-based board view. When its DataContext becomes a
 * ParticipantTranslationBoardVM, it gives the participant list box and the two language combo
 * boxes their own data contexts, taken from that view model.
 */
using System.Windows.Controls;

namespace V5Lite.Translation
{
    public partial class ParticipantTranslationBoardView : Grid
    {
        public ParticipantTranslationBoardView()
        {
            InitializeComponent();

            // The list and the two language lists take their view models from the board's.
            DataContextChanged += (sender, e) =>
            {
                var vm = e.NewValue as ParticipantTranslationBoardVM;
                // Any other DataContext, including null, leaves the child controls' contexts as
                // they were.
                if (vm == null) { return; }
                ParticipantTranslationListBox.DataContext = vm.GetDataContextForParticipantTranslationListBox();
                TranslateLanguageComboBox.DataContext = vm.GetDataContextForTranslateCode();
                TranslateIntoLanguageComboBox.DataContext = vm.GetDataContextForTranslateIntoCode();
            };
        }
    }
}
