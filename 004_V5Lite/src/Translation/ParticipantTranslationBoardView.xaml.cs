using System.Windows.Controls;

namespace V5Lite.Translation
{
    public partial class ParticipantTranslationBoardView : Grid
    {
        public ParticipantTranslationBoardView()
        {
            // The named list box and combo boxes exist only after this call.
            InitializeComponent();
        }
    }
}
