/*
 * A settings Grid whose only logic forwards its close button click as CloseButtonCliked, which the
 * enter window uses to close its popup.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace V5Lite
{
	public partial class ConferenceRoomEnterWindowSettingDeviceGrid : Grid
	{
		public ConferenceRoomEnterWindowSettingDeviceGrid()
		{
			this.InitializeComponent();
		}

		public event Action CloseButtonCliked;

		private void CloseButton_Click( object sender, EventArgs e )
		{
			// Raises the event only when at least one handler is attached.
			if( CloseButtonCliked != null ) {
				CloseButtonCliked();
			}
		}
	}
}
