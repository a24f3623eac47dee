/*
 * The window shown while rejoining. Its Closed handler forwards every close, whether by the user
 * or by code, to the view model's Closed command.
 */
using System;
using System.Reactive;
using System.Windows;

namespace V5LiteHelper.RejoinConference
{
    /// <summary>
    /// RejoiningConferenceWindow.xaml 
    /// </summary>
    public partial class RejoiningConferenceWindow : Window
    {
        public RejoiningConferenceWindow(RejoiningConferenceWindowVM vm)
        {
            this.InitializeComponent();
            this.DataContext = vm;
        }

        // Closed
        private void Window_Closed(object sender, EventArgs e)
        {
            // If the DataContext is not the view model, the close is not reported.
            RejoiningConferenceWindowVM vm = this.DataContext as RejoiningConferenceWindowVM;
            if (vm == null)
            {
                return;
            }
            vm.Closed.Execute(Unit.Default);
        }
    }
}
