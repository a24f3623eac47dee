/*
 * Debug window that registers itself through ApplicationController.AddOnWindowsClosed when
 * constructed. It then shows the executing assembly's version and adds MediaGrid tiles for the
 * VideoSystem's camera, microphone and speaker. It also keeps a text block showing the domain
 * information provider's latest formatted string.
 */
using System;
using System.Windows;
using System.Reflection;
using PriteTro.Controllers;
using System.Windows.Controls;

namespace PriteTro.DebugMode
{
    /// <summary>
    /// DebugWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DebugWindow : Window
    {
        public DebugWindow()
        {
            InitializeComponent();
            ApplicationController.Instance.AddOnWindowsClosed(this);
            View_ActiveContentView.Text = string.Format("MeetingPage Version {0}", Assembly.GetExecutingAssembly().GetName().Version);
            ShowMediaList(ApplicationController.Instance.VideoSystem);
            CreateSystemList();
            CreateDomainList();
        }

        private void ShowMediaList(VideoSystem videoSystem)
        {
            // Each tile pairs a MeetingMediaDevice, built from one VideoSystem device, with the
            // matching VMConfigManager entry, sized 160×120 with a 5-unit margin.
            Listbox_Media.Children.Add(new MediaGrid(new MeetingMediaDevice(videoSystem.Camera,videoSystem), VMConfigManager.Instance.Camera) { Margin = new Thickness(5, 5, 5, 5), Width = 160, Height = 120 });
            Listbox_Media.Children.Add(new MediaGrid(new MeetingMediaDevice(videoSystem.Microphone,videoSystem), VMConfigManager.Instance.Microphone) { Margin = new Thickness(5, 5, 5, 5), Width = 160, Height = 120 });
            Listbox_Media.Children.Add(new MediaGrid(new MeetingMediaDevice(videoSystem.Speaker,videoSystem), VMConfigManager.Instance.Speaker) { Margin = new Thickness(5, 5, 5, 5), Width = 160, Height = 120 });
        }

        private void CreateSystemList()
        {
        }

        private void CreateDomainList()
        {
            var domainInformationProvider = ApplicationController.Instance.DomainInformationProvider;
            // The text block is overwritten with each string OnFormatChanged emits.
            domainInformationProvider.OnFormatChanged.Subscribe(domainInformation =>
            {
                TextBlock_Domain.Text = domainInformation;
            });
        }
    }
}
