/*
 * Shows a single incident in a WPF user control. Assigning IncidentInfo fires a change callback
 * that fills TitleText and DescriptionText. Outside code can read those two texts, but only that
 * callback writes them, so they always follow the incident last assigned. CloseButtonCommand is a
 * bindable slot for a command supplied by the host; this class never invokes it.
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
    public partial class IncidentDetailPanel : UserControl
    {
        /// <summary>
        /// Registered with a null default and IncidentInfoPropertyChanged as its callback. WPF
        /// calls the callback only when the stored value actually changes, so assigning the same
        /// instance again does not refresh the texts.
        /// </summary>
        public static readonly DependencyProperty IncidentInfoProperty =
            DependencyProperty.Register("IncidentInfo",
                typeof(IncidentInfo),
                typeof(IncidentDetailPanel),
                new PropertyMetadata(null, IncidentInfoPropertyChanged));

        /// <summary>
        /// Defaults to an empty string, so before any incident is assigned the title reads as empty
        /// rather than null. DescriptionText below follows the same rule.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register("TitleText",
                typeof(string),
                typeof(IncidentDetailPanel),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty DescriptionTextProperty =
            DependencyProperty.Register("DescriptionText",
                typeof(string),
                typeof(IncidentDetailPanel),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty CloseButtonCommandProperty =
            DependencyProperty.Register("CloseButtonCommand",
                typeof(ICommand),
                typeof(IncidentDetailPanel), new PropertyMetadata(null));

        private static void IncidentInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var incidentDetailPanel = d as IncidentDetailPanel;
            if (incidentDetailPanel == null)
            {
                return;
            }

            // A null value, or anything that is not an IncidentInfo, clears both texts to empty
            // strings rather than leaving the previous incident's text in place.
            var incidentInfo = e.NewValue as IncidentInfo;
            if (incidentInfo == null)
            {
                incidentDetailPanel.TitleText = string.Empty;
                incidentDetailPanel.DescriptionText = string.Empty;
            }
            else
            {
                // Both texts are taken with a null culture argument, which leaves IncidentInfo to
                // pick the language.
                incidentDetailPanel.TitleText = incidentInfo.GetTitleForCulture(null);
                incidentDetailPanel.DescriptionText = incidentInfo.GetUnescapedDescriptionForCulture(null);
            }
        }

        public IncidentInfo IncidentInfo
        {
            set { SetValue(IncidentInfoProperty, value); }
            get { return (IncidentInfo)GetValue(IncidentInfoProperty); }
        }

        public string TitleText
        {
            // The setter is private so the title can only come from the assigned incident through
            // the callback above.
            private set { SetValue(TitleTextProperty, value); }
            get { return (string)GetValue(TitleTextProperty); }
        }

        public string DescriptionText
        {
            private set { SetValue(DescriptionTextProperty, value); }
            get { return (string)GetValue(DescriptionTextProperty); }
        }

        public ICommand CloseButtonCommand
        {
            get { return (ICommand)GetValue(CloseButtonCommandProperty); }
            set { SetValue(CloseButtonCommandProperty, value); }
        }


        public IncidentDetailPanel()
        {
            InitializeComponent();
        }
    }
}
