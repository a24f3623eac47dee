/*
 * Message-box control that shows a resolved DR incident. Assigning IncidentInfo recomputes
 * TitleText and DescriptionText from the incident, so the two text properties change only through
 * that callback. OkCommand is a bindable command supplied by the host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using V5LiteCommon.Models;

namespace V5LiteCommon.DR
{
    /// <summary>
    /// ResolvedMessageBox.xaml の相互作用ロジック
    /// </summary>
    public partial class ResolvedMessageBox : UserControl
    {
        #region Dependency Property

        public static readonly DependencyProperty IncidentInfoProperty =
            DependencyProperty.Register("IncidentInfo", typeof(IncidentInfo), typeof(ResolvedMessageBox),
                new PropertyMetadata(null, IncidentInfoPropertyChanged));

        /// <summary>
        /// Defaults to empty text so that bindings show nothing before an incident is assigned.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register("TitleText", typeof(String), typeof(ResolvedMessageBox),
                new PropertyMetadata(String.Empty));

        public static readonly DependencyProperty DescriptionTextProperty =
            DependencyProperty.Register("DescriptionText", typeof(String), typeof(ResolvedMessageBox),
                new PropertyMetadata(String.Empty));

        public static readonly DependencyProperty OkCommandProperty =
            DependencyProperty.Register("OkCommand", typeof(ICommand), typeof(ResolvedMessageBox),
                new PropertyMetadata(null));

        /// <summary>
        /// Runs on every IncidentInfo change and copies the incident's title and unescaped
        /// description into the read-only text properties.
        /// </summary>
        private static void IncidentInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ResolvedMessageBox control))
            {
                return;
            }

            // Setting IncidentInfo to null, or to anything that is not an IncidentInfo, clears
            // both texts instead of leaving the previous incident's text showing.
            if (!(e.NewValue is IncidentInfo incident))
            {
                control.TitleText = String.Empty;
                control.DescriptionText = String.Empty;
                return;
            }

            // Null is passed as the culture argument; which text that selects is decided inside
            // IncidentInfo.
            control.TitleText = incident.GetTitleForCulture(null);
            control.DescriptionText = incident.GetUnescapedDescriptionForCulture(null);
        }

        public IncidentInfo IncidentInfo
        {
            get => (IncidentInfo)GetValue(IncidentInfoProperty);
            set => SetValue(IncidentInfoProperty, value);
        }

        public String TitleText
        {
            get => (String)GetValue(TitleTextProperty);
            // The private setter keeps the text derived from IncidentInfo rather than set by
            // callers.
            private set => SetValue(TitleTextProperty, value);
        }

        public String DescriptionText
        {
            get => (String)GetValue(DescriptionTextProperty);
            private set => SetValue(DescriptionTextProperty, value);
        }

        public ICommand OkCommand
        {
            get => (ICommand)GetValue(OkCommandProperty);
            set => SetValue(OkCommandProperty, value);
        }

        #endregion

        public ResolvedMessageBox()
        {
            InitializeComponent();
        }
    }
}
