/*
 * Shows a headline message in a WPF user control, with an OK command supplied by the host.
 * Assigning Headline runs a change callback that stores the message in HeadlineText. The setter of
 * HeadlineText is private, so the text can only come from the assigned headline. A null headline
 * clears the text to an empty string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using V5LiteCommon.Models;

namespace V5LiteCommon.DR
{
    /// <summary>
    /// Logic interaction for target UserControl
    /// </summary>
    public partial class InformIncidentMessageBox : UserControl
    {
        /// <summary>
        /// Null default. HeadlinePropertyChanged runs only when the stored value changes, so
        /// reassigning the same Headline instance does not recompute HeadlineText.
        /// </summary>
        public static readonly DependencyProperty HeadlineProperty =
            DependencyProperty.Register("Headline",
                typeof(Headline),
                typeof(InformIncidentMessageBox),
                new PropertyMetadata(null, HeadlinePropertyChanged));

        public static readonly DependencyProperty HeadlineTextProperty =
            DependencyProperty.Register("HeadlineText",
                typeof(string),
                typeof(InformIncidentMessageBox),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty OkCommandProperty =
            DependencyProperty.Register("OkCommand",
                typeof(ICommand),
                typeof(InformIncidentMessageBox), new PropertyMetadata(null));

        public InformIncidentMessageBox()
        {
            InitializeComponent();
        }

        private static void HeadlinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var messageBox = d as InformIncidentMessageBox;
            if (messageBox == null)
            {
                return;
            }

            // Anything that is not a Headline, including null, takes the branch that empties the
            // text.
            var headline = e.NewValue as Headline;
            if (headline == null)
            {
                messageBox.HeadlineText = string.Empty;
            }
            else
            {
                // The culture argument is null, leaving the Headline to decide which message text
                // to return.
                messageBox.HeadlineText = headline.GetHeadlineMessageForCulture(null);
            }
        }

        public Headline Headline
        {
            set { SetValue(HeadlineProperty, value); }
            get { return (Headline)GetValue(HeadlineProperty); }
        }

        public string HeadlineText
        {
            private set { SetValue(HeadlineTextProperty, value); }
            get { return (string)GetValue(HeadlineTextProperty); }
        }

        /// <summary>
        /// Stored only for binding; nothing in this class invokes it.
        /// </summary>
        public ICommand OkCommand
        {
            get { return (ICommand)GetValue(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }
    }
}
