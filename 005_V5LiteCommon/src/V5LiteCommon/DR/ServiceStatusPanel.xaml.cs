/*
 * Panel that shows a service-status headline with a detail button. Assigning Headline recomputes
 * HeadlineText through the property-changed callback. DetailButtonCommand is a bindable command
 * supplied by the host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using V5LiteCommon.Models;

namespace V5LiteCommon.DR
{
    /// <summary>
    /// ServiceStatusPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class ServiceStatusPanel : UserControl
    {
        #region Dependency Property

        /// <summary>
        /// Registered without metadata, so the default is null and no callback runs when the value
        /// changes.
        /// </summary>
        public static readonly DependencyProperty DetailButtonCommandProperty =
            DependencyProperty.Register("DetailButtonCommand", typeof(ICommand), typeof(ServiceStatusPanel));

        public static readonly DependencyProperty HeadlineProperty =
            DependencyProperty.Register("Headline", typeof(Headline), typeof(ServiceStatusPanel),
                new PropertyMetadata(null, HeadlinePropertyChanged));

        public static readonly DependencyProperty HeadlineTextProperty =
            DependencyProperty.Register("HeadlineText", typeof(String), typeof(ServiceStatusPanel),
                new PropertyMetadata(String.Empty));

        public ICommand DetailButtonCommand
        {
            get => (ICommand)GetValue(DetailButtonCommandProperty);
            set => SetValue(DetailButtonCommandProperty, value);
        }

        private static void HeadlinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ServiceStatusPanel control))
            {
                return;
            }

            // A null or non-Headline value clears the text so that an old headline is not left
            // showing.
            if (!(e.NewValue is Headline headline))
            {
                control.HeadlineText = string.Empty;
                return;
            }

            // Null is passed as the culture argument; which message that picks is decided inside
            // Headline.
            control.HeadlineText = headline.GetHeadlineMessageForCulture(null);
        }

        public Headline Headline
        {
            get => (Headline)GetValue(HeadlineProperty);
            set => SetValue(HeadlineProperty, value);
        }

        public String HeadlineText
        {
            get => (String)GetValue(HeadlineTextProperty);
            // Private setter, so the text changes only through HeadlinePropertyChanged.
            private set => SetValue(HeadlineTextProperty, value);
        }

        #endregion

        public ServiceStatusPanel()
        {
            InitializeComponent();
        }
    }
}
