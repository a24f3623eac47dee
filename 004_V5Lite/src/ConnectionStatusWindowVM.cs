// V5 Lite connection status window view model
using System;
using System.Runtime.InteropServices;
using System.Reactive.Disposables;
using V5LiteCommon.Logging;
using Microsoft.Win32;
using System.Reactive.Linq;
using System.Windows;
using libv5liteWrapper;
using System.Windows.Input;
using Reactive.Bindings;
using System.Reactive;

namespace V5Lite
{
    /// <summary>
    /// View model for a text report of call statistics. The constructor starts statistics
    /// collection in the library. UpdateStatus turns one statistics snapshot into the report and
    /// publishes it, together with the window icon and title. CopyInfoCommand puts the current
    /// report on the clipboard.
    /// </summary>
    public class ConnectionStatusWindowVM : BindableBase, IDisposable
    {
        /// <summary>
        /// Disposed only through Dispose(true), before statistics collection is stopped; the
        /// finalizer path never touches it.
        /// </summary>
        CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// The library handle passed to the constructor. Statistics are started on it at
        /// construction and stopped on it in Dispose(true), so each instance owns one start/stop
        /// pair.
        /// </summary>
        ILibV5Lite libV5Lite;

        /// <summary>
        /// Pack URI of the window icon. UpdateStatus rewrites it on every update, choosing the
        /// debug icon whenever the configured log level is DEBUG.
        /// </summary>
        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
        /// <summary>
        /// Window caption. UpdateStatus rewrites it on every update and prefixes the debug-mode
        /// label when the log level is DEBUG.
        /// </summary>
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();
        /// <summary>
        /// Set in the constructor to a DelegateCommand that runs CopyInfo; the command parameter is
        /// ignored.
        /// </summary>
        public ICommand CopyInfoCommand { get; set; }
        /// <summary>
        /// Plain auto-property, so setting it notifies nobody; UpdateStatus raises PropertyChanged
        /// for it by hand. It starts as an empty string, so copying before the first update puts
        /// empty text on the clipboard.
        /// </summary>
        public string ConnectionStatus { get; set; }

        /// <summary>
        /// The statistics call runs during construction, so a view model that is created but never
        /// disposed leaves collection running in the library.
        /// </summary>
        public ConnectionStatusWindowVM(ILibV5Lite libV5Lite)
        {
            ConnectionStatus = string.Empty;

            this.libV5Lite = libV5Lite;
            // The argument 5000 is passed through to the library unchanged, and StopStatisticsInfo
            // in Dispose(true) is its counterpart.
            this.libV5Lite.StartStatisticsInfo(5000);

            CopyInfoCommand = new DelegateCommand(CopyInfo);
        }
        /// <summary>
        /// Calls Dispose(false), which does nothing. Collection therefore stops only on an explicit
        /// Dispose, never on garbage collection.
        /// </summary>
        ~ConnectionStatusWindowVM()
        {
            Dispose(false);
        }
        /// <summary>
        /// The only path that releases the composite and stops library statistics.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Work happens only when disposing is true, because the finalizer path must not touch
        /// managed members such as the library handle.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
                // Runs after the composite is disposed. If Dispose(true) is called a second time,
                // StopStatisticsInfo is called again.
                libV5Lite.StopStatisticsInfo();
            }
        }

        /// <summary>
        /// Converts bits per second to a label, dividing by 1024 and rounding up. For example, 0
        /// gives "0 kbps", 1 gives "1 kbps", 1024 gives "1 kbps" and 1025 gives "2 kbps". Values
        /// within 1023 of ulong.MaxValue overflow the addition.
        /// </summary>
        private static string ToStringAsBitRates(ulong bps)
        {
            ulong kbps = (bps + 1023) / 1024;
            return string.Format("{0} kbps", kbps);
        }

        /// <summary>
        /// Same rounding up by 1024 for byte counts. For example, 2048 gives "2 KB" and 2049 gives
        /// "3 KB".
        /// </summary>
        private static string ToStringAsBytes(ulong bytes)
        {
            ulong kb = (bytes + 1023) / 1024;
            return string.Format("{0} KB", kb);
        }

        /// <summary>
        /// Reads only the first entry of each statistics array and leaves a local null when that
        /// array is empty. It then appends the report section by section; every field whose source
        /// is null prints as an empty string. The arrays are read through Length without null
        /// checks, so a null array throws. The report is published only once it is complete.
        /// </summary>
        public void UpdateStatus(V5ConferenceStatisticsInfoCli info)
        {
            V5VidyoLocalVideoSourceStatisticsInfoCli localVideoSource = null;
            V5VidyoRemoteRendererStreamStatisticsInfoCli localVideoRenderer = null;
            // Only the first local camera is reported; any further cameras are ignored.
            if (info.vidyoStatisticsInfo.localCameraStats.Length > 0)
            {
                localVideoSource = info.vidyoStatisticsInfo.localCameraStats[0];
            }
            if (localVideoSource != null)
            {
                if (localVideoSource.localRendererStreams.Length > 0)
                {
                    // not used
                }
                // The camera's first remote renderer stream supplies the send-side numbers shown
                // under Local Camera (frame rates, codec, bit rate, round trip time, dropped
                // frames) and the video part of the upload totals.
                if (localVideoSource.remoteRendererStreams.Length > 0)
                {
                    localVideoRenderer = localVideoSource.remoteRendererStreams[0];
                }
            }

            V5VidyoLocalVideoSourceStatisticsInfoCli localSharingSource = null;
            // Chooses the sharing source by priority: a virtual video source first, then a window
            // share, then a monitor. The first entry of the first non-empty list wins. For
            // example, with no virtual source and two window shares, window share [0] is used.
            if (info.vidyoStatisticsInfo.virtualVideoSourceStats.Length > 0)
            {
                localSharingSource = info.vidyoStatisticsInfo.virtualVideoSourceStats[0];
            }
            else if (info.vidyoStatisticsInfo.localWindowShareStats.Length > 0)
            {
                localSharingSource = info.vidyoStatisticsInfo.localWindowShareStats[0];
            }
            else if (info.vidyoStatisticsInfo.localMonitorStats.Length > 0)
            {
                localSharingSource = info.vidyoStatisticsInfo.localMonitorStats[0];
            }
            
            V5VidyoRemoteRendererStreamStatisticsInfoCli localSharingRenderer = null;
            if (localSharingSource != null)
            {
                if (localSharingSource.localRendererStreams.Length > 0)
                {
                    // not used
                }
                // The sharing source's first remote renderer stream supplies the sharing frame
                // rates, network fields and the Application upload bit rate.
                if (localSharingSource.remoteRendererStreams.Length > 0)
                {
                    localSharingRenderer = localSharingSource.remoteRendererStreams[0];
                }
            }

            V5VidyoUserStatisticsInfoCli netStats = null;
            V5VidyoRoomStatisticsInfoCli room = null;
            // The first user's first room feeds CPU usage, the participant list, encoder bit
            // rates, available bandwidth, download totals and transport. All of these are empty or
            // zero when there is no user or no room.
            if (info.vidyoStatisticsInfo.userStats.Length > 0)
            {
                netStats = info.vidyoStatisticsInfo.userStats[0];
            }
            if (netStats != null)
            {
                if (netStats.roomStats.Length > 0)
                {
                    room = netStats.roomStats[0];
                }
            }

            V5VidyoLocalMicrophoneStatisticsInfoCli localMicInfo = null;
            V5VidyoRemoteSpeakerStreamStatisticsInfoCli localMicStat = null;
            // The microphone's first remote speaker stream gives the codec, the sample rate and
            // the Audio upload bit rate; device fields come from localMicInfo itself.
            if (info.vidyoStatisticsInfo.localMicrophoneStats.Length > 0)
            {
                localMicInfo = info.vidyoStatisticsInfo.localMicrophoneStats[0];
            }
            if (localMicInfo != null)
            {
                if (localMicInfo.remoteSpeakerStreams.Length > 0)
                {
                    localMicStat = localMicInfo.remoteSpeakerStreams[0];
                }
            }

            V5VidyoLocalSpeakerStatisticsInfoCli localSpeakerInfo = null;
            // Only device fields are shown for the speaker; it has no network part.
            if (info.vidyoStatisticsInfo.localSpeakerStats.Length > 0)
            {
                localSpeakerInfo = info.vidyoStatisticsInfo.localSpeakerStats[0];
            }

			// Timestamp in local time, formatted year first, so each refresh shows when the
			// snapshot was turned into text.
			string connectionStatus = "Updated at : ";
            connectionStatus += DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss") + "\n";


            connectionStatus += "\n";
            connectionStatus += "-- Environment\n";

            connectionStatus += "[OS] ";
            connectionStatus += $"Name: {info.vidyoStatisticsInfo.osName}, ";
            connectionStatus += $"Version: {info.vidyoStatisticsInfo.osVersion}\n";

            connectionStatus += "[CPU] ";
            // CPU usage comes from the room, unlike the other CPU fields, so it is blank when
            // there is no room while brand and cores still print.
            connectionStatus += $"Usage: {(room != null ? room.cpuUsage.ToString() : string.Empty)}, ";
            connectionStatus += $"Brand: {info.vidyoStatisticsInfo.processorBrand}, ";
            connectionStatus += $"Model: {info.vidyoStatisticsInfo.processorModel}, ";
            connectionStatus += $"Speed: {info.vidyoStatisticsInfo.processorSpeed}, ";
            connectionStatus += $"Physical cores: {info.vidyoStatisticsInfo.processorPhysicalCores}, ";
            connectionStatus += $"Logical cores: {info.vidyoStatisticsInfo.processorLogicalCores}\n";


            connectionStatus += "\n";
			connectionStatus += "-- Video / Audio server\n";

            connectionStatus += "---- Local Camera\n";
            connectionStatus += "[Device] ";
            // Device and frame fields come from the camera source, while the frame rate and
            // network lines below come from its renderer stream, so either half can be blank on
            // its own.
            connectionStatus += $"Name: {(localVideoSource != null ? localVideoSource.name : string.Empty)}\n";
            connectionStatus += "[Frame] ";
            connectionStatus += $"Width: {(localVideoSource != null ? localVideoSource.width.ToString() : string.Empty)}, ";
            connectionStatus += $"Height: {(localVideoSource != null ? localVideoSource.height.ToString() : string.Empty)}, ";
            connectionStatus += $"Format: {(localVideoSource != null ? localVideoSource.format : string.Empty)}\n";
            connectionStatus += "[Frame rate] ";

			connectionStatus += $"Source: {(localVideoRenderer != null ? localVideoRenderer.fps.ToString() : string.Empty)}, ";
            connectionStatus += $"Encoder input: {(localVideoRenderer != null ? localVideoRenderer.fpsInput.ToString() : string.Empty)}, ";
            connectionStatus += $"Sent: {(localVideoRenderer != null ? localVideoRenderer.fpsSent.ToString() : string.Empty)}\n";
            connectionStatus += "[Network] ";
            connectionStatus += $"Codec name: {(localVideoRenderer != null ? localVideoRenderer.codecName : string.Empty)}, ";
            // Bit rate goes through the rounding-up kbps conversion; round trip time and dropped
            // frames print as raw values.
            connectionStatus += $"Bit rate: {(localVideoRenderer != null ? ToStringAsBitRates(localVideoRenderer.sendNetworkBitRate) : string.Empty)}, ";
            connectionStatus += $"Round trip time: {(localVideoRenderer != null ? localVideoRenderer.sendNetworkRtt.ToString() : string.Empty)}, ";
            connectionStatus += $"Dropped frames: {(localVideoRenderer != null ? localVideoRenderer.framesDropped.ToString() : string.Empty)}\n";

            connectionStatus += "\n";
            connectionStatus += "---- Local Microphone\n";
            connectionStatus += "[Device] ";
            connectionStatus += $"Name: {(localMicInfo != null ? localMicInfo.name : string.Empty)}\n";
            connectionStatus += "[Sample] ";
            // Sample format and the set and measured sample rates come from the device entry, not
            // the network stream.
            connectionStatus += $"Format: {(localMicInfo != null ? localMicInfo.format : string.Empty)}, ";
            connectionStatus += $"Number of Channels: {(localMicInfo != null ? localMicInfo.numberOfChannels.ToString() : string.Empty)}, ";
            connectionStatus += $"Bits per Sample: {(localMicInfo != null ? localMicInfo.bitsPerSample.ToString() : string.Empty)}\n";
            connectionStatus += "[Sample Rate] ";
			connectionStatus += $"Set: {(localMicInfo != null ? localMicInfo.sampleRateSet.ToString() : string.Empty)}, ";
			connectionStatus += $"Measured: {(localMicInfo != null ? localMicInfo.sampleRateMeasured.ToString() : string.Empty)}\n";

            connectionStatus += "[Network] ";
            connectionStatus += $"Codec name: {(localMicStat != null ? localMicStat.codecName : string.Empty)}, ";
            connectionStatus += $"Sample rate: {(localMicStat != null ? localMicStat.sampleRate.ToString() : string.Empty)}, ";
            // Only the bit rate is converted to kbps; the codec name and sample rate print as raw
            // values.
            connectionStatus += $"Bit rate: {(localMicStat != null ? ToStringAsBitRates(localMicStat.sendNetworkBitRate) : string.Empty)}\n";

            connectionStatus += "\n";
            connectionStatus += "---- Local Speaker\n";
            connectionStatus += "[Device] ";
            // Speaker fields print blank when no speaker entry exists.
            connectionStatus += $"Name: {(localSpeakerInfo != null ? localSpeakerInfo.name : string.Empty)}\n";
            connectionStatus += "[Sample] ";
            connectionStatus += $"Format: {(localSpeakerInfo != null ? localSpeakerInfo.format : string.Empty)}, ";
            connectionStatus += $"Number of Channels: {(localSpeakerInfo != null ? localSpeakerInfo.numberOfChannels.ToString() : string.Empty)}, ";
            connectionStatus += $"Bits per Sample: {(localSpeakerInfo != null ? localSpeakerInfo.bitsPerSample.ToString() : string.Empty)}\n";
            connectionStatus += "[Sample Rate] ";
            connectionStatus += $"Set: {(localSpeakerInfo != null ? localSpeakerInfo.sampleRateSet.ToString() : string.Empty)}, ";
            connectionStatus += $"Measured: {(localSpeakerInfo != null ? localSpeakerInfo.sampleRateMeasured.ToString() : string.Empty)}\n";

            connectionStatus += "\n";
            connectionStatus += "---- Local Sharing\n";
            connectionStatus += "[Frame] ";
            // The sharing section has no device name line; its frame size comes from whichever
            // source the priority above chose.
            connectionStatus += $"Width: {(localSharingSource != null ? localSharingSource.width.ToString() : string.Empty)}, ";
            connectionStatus += $"Height: {(localSharingSource != null ? localSharingSource.height.ToString() : string.Empty)}, ";
            connectionStatus += $"Format: {(localSharingSource != null ? localSharingSource.format : string.Empty)}\n";
            connectionStatus += "[Frame rate] ";
            connectionStatus += $"Source: {(localSharingRenderer != null ? localSharingRenderer.fps.ToString() : string.Empty)}, ";
            connectionStatus += $"Encoder input: {(localSharingRenderer != null ? localSharingRenderer.fpsInput.ToString() : string.Empty)}, ";
            connectionStatus += $"Sent: {(localSharingRenderer != null ? localSharingRenderer.fpsSent.ToString() : string.Empty)}\n";
            connectionStatus += "[Network] ";
            connectionStatus += $"Codec name: {(localSharingRenderer != null ? localSharingRenderer.codecName : string.Empty)}, ";
            connectionStatus += $"Bit rate: {(localSharingRenderer != null ? ToStringAsBitRates(localSharingRenderer.sendNetworkBitRate) : string.Empty)}, ";
            connectionStatus += $"Round trip time: {(localSharingRenderer != null ? localSharingRenderer.sendNetworkRtt.ToString() : string.Empty)}, ";
            connectionStatus += $"Dropped frames: {(localSharingRenderer != null ? localSharingRenderer.framesDropped.ToString() : string.Empty)}\n";

            connectionStatus += "\n";
            // Prints one block per entry of room.participantStats, in array order. Nothing is
            // printed under this heading when there is no room or the room has no participants.
            connectionStatus += "---- Remote participants\n";
            if(room != null) {
                foreach (var user in room.participantStats) {
                    V5VidyoRemoteVideoSourceStatisticsInfoCli remoteCamera = null;
                    V5VidyoRemoteMicrophoneStatisticsInfoCli remoteMic = null;
                    V5VidyoRemoteVideoSourceStatisticsInfoCli remoteSharing = null;
                    // Each participant is described by their first remote camera, microphone and
                    // window share. Remote monitor or virtual sources are not read here.
                    if (user.remoteCameraStats.Length > 0)
                    {
                        remoteCamera = user.remoteCameraStats[0];
                    }
                    V5VidyoLocalRendererStreamStatisticsInfoCli remoteCameraRenderer = null;
                    if (remoteCamera != null)
                    {
                        if (remoteCamera.localRendererStreams.Length > 0)
                        {
                            // The first local renderer stream of the remote camera supplies only
                            // the dropped-frame count (bufferDropped); every other video field
                            // comes from the camera entry.
                            remoteCameraRenderer = remoteCamera.localRendererStreams[0];
                        }
                    }

                    if (user.remoteMicrophoneStats.Length > 0)
                    {
                        remoteMic = user.remoteMicrophoneStats[0];
                    }

                    if (user.remoteWindowShareStats.Length > 0)
                    {
                        remoteSharing = user.remoteWindowShareStats[0];
                    }
                    V5VidyoLocalRendererStreamStatisticsInfoCli remoteSharingRenderer = null;
                    if (remoteSharing != null)
                    {
                        if (remoteSharing.localRendererStreams.Length > 0)
                        {
                            remoteSharingRenderer = remoteSharing.localRendererStreams[0];
                        }
                    }

                    // Each participant block starts with their display name as a sub-heading.
                    connectionStatus += $"------ {user.displayName}\n";

                    connectionStatus += "[Video] ";
                    connectionStatus += $"Frame width: {(remoteCamera != null ? remoteCamera.width.ToString() : string.Empty)}, ";
                    connectionStatus += $"Frame height: {(remoteCamera != null ? remoteCamera.height.ToString() : string.Empty)}, ";
                    // Remote frame rate uses the decoded rate, and remote bit rates are
                    // receive-side values converted to kbps.
                    connectionStatus += $"Frame rate: {(remoteCamera != null ? remoteCamera.fpsDecoded.ToString() : string.Empty)}, ";
                    connectionStatus += $"Bit rate: {(remoteCamera != null ? ToStringAsBitRates(remoteCamera.receiveNetworkBitRate) : string.Empty)}, ";
                    connectionStatus += $"Codec name: {(remoteCamera != null ? remoteCamera.codecName : string.Empty)}, ";
					connectionStatus += $"Dropped frames: {(remoteCameraRenderer != null ? remoteCameraRenderer.bufferDropped.ToString() : string.Empty)}, ";
                    connectionStatus += $"Lost packets: {(remoteCamera != null ? remoteCamera.receiveNetworkPacketsLost.ToString() : string.Empty)}, ";
                    connectionStatus += $"Reorderd packets: {(remoteCamera != null ? remoteCamera.receiveNetworkPacketsReordered.ToString() : string.Empty)}, ";
                    connectionStatus += $"Recovered packets: {(remoteCamera != null ? remoteCamera.receiveNetworkRecoveredWithFec.ToString() : string.Empty)}, ";
                    connectionStatus += $"Delta from audio: {(remoteCamera != null ? remoteCamera.videoDeltaFromAudioMs.ToString() : string.Empty)}\n";

                    connectionStatus += "[Audio] ";
                    // Remote audio shows the measured sample rate; delay, jitter and packet counts
                    // print as raw values.
                    connectionStatus += $"Sample rate: {(remoteMic != null ? remoteMic.sampleRateMeasured.ToString() : string.Empty)}, ";
                    connectionStatus += $"Bit rate: {(remoteMic != null ? ToStringAsBitRates(remoteMic.receiveNetworkBitRate) : string.Empty)}, ";
                    connectionStatus += $"Codec name: {(remoteMic != null ? remoteMic.codecName : string.Empty)}, ";
                    connectionStatus += $"Delay: {(remoteMic != null ? remoteMic.receiveNetworkDelay.ToString() : string.Empty)}, ";
                    connectionStatus += $"Dropped packets: {(remoteMic != null ? remoteMic.receiveNetworkDroppedPackets.ToString() : string.Empty)}, ";
                    connectionStatus += $"Jitter: {(remoteMic != null ? remoteMic.receiveNetworkJitter.ToString() : string.Empty)}, ";
                    connectionStatus += $"Concealed packets: {(remoteMic != null ? remoteMic.receiveNetworkPacketsConcealed.ToString() : string.Empty)}, ";
                    connectionStatus += $"Lost packets: {(remoteMic != null ? remoteMic.receiveNetworkPacketsLost.ToString() : string.Empty)}\n";

                    connectionStatus += "[Sharing] ";
                    connectionStatus += $"Frame width: {(remoteSharing != null ? remoteSharing.width.ToString() : string.Empty)}, ";
                    connectionStatus += $"Frame height: {(remoteSharing != null ? remoteSharing.height.ToString() : string.Empty)}, ";
                    connectionStatus += $"Frame rate: {(remoteSharing != null ? remoteSharing.fpsDecoded.ToString() : string.Empty)}, ";
                    connectionStatus += $"Bit rate: {(remoteSharing != null ? ToStringAsBitRates(remoteSharing.receiveNetworkBitRate) : string.Empty)}, ";
                    connectionStatus += $"Codec name: {(remoteSharing != null ? remoteSharing.codecName : string.Empty)}, ";
                    // As with video, dropped frames come from the sharing renderer stream and the
                    // remaining fields from the window share entry.
                    connectionStatus += $"Dropped frames: {(remoteSharingRenderer != null ? remoteSharingRenderer.bufferDropped.ToString() : string.Empty)}, ";
                    connectionStatus += $"Lost packets: {(remoteSharing != null ? remoteSharing.receiveNetworkPacketsLost.ToString() : string.Empty)}, ";
                    connectionStatus += $"Reorderd packets: {(remoteSharing != null ? remoteSharing.receiveNetworkPacketsReordered.ToString() : string.Empty)}, ";
                    connectionStatus += $"Recovered packets: {(remoteSharing != null ? remoteSharing.receiveNetworkRecoveredWithFec.ToString() : string.Empty)}\n";
                }
            }

            connectionStatus += "\n";
            connectionStatus += "---- Encoder Bitrate\n";
            connectionStatus += "[Video] ";
            // Target and actual encoder rates per media class come from the room and go through
            // the kbps conversion; all six are blank without a room.
            connectionStatus += $"Target encoder bit rate: {(room != null ? ToStringAsBitRates(room.bandwidthVideo.targetEncoderBitRate) : string.Empty)}, ";
            connectionStatus += $"Actual encoder bit rate: {(room != null ? ToStringAsBitRates(room.bandwidthVideo.actualEncoderBitRate) : string.Empty)}\n";

            connectionStatus += "[Audio] ";
            connectionStatus += $"Target encoder bit rate: {(room != null ? ToStringAsBitRates(room.bandwidthAudio.targetEncoderBitRate) : string.Empty)}, ";
            connectionStatus += $"Actual encoder bit rate: {(room != null ? ToStringAsBitRates(room.bandwidthAudio.actualEncoderBitRate) : string.Empty)}\n";

            connectionStatus += "[Application] ";
            connectionStatus += $"Target encoder bit rate: {(room != null ? ToStringAsBitRates(room.bandwidthApp.targetEncoderBitRate) : string.Empty)}, ";
            connectionStatus += $"Actual encoder bit rate: {(room != null ? ToStringAsBitRates(room.bandwidthApp.actualEncoderBitRate) : string.Empty)}\n";

            // Available Bandwidth
            ulong totalAvailableBandwidth = 0;
            ulong videoAvailableBandwidth = 0;
            ulong audioAvailableBandwidth = 0;
            ulong appAvailableBandwidth = 0;
            // Total is the plain sum of the three classes. For example, 300000 + 64000 + 0 =
            // 364000 bps, which prints as (364000 + 1023) / 1024 = 356 kbps.
            if (room != null) {
                videoAvailableBandwidth = room.bandwidthVideo.availableBandwidth;
                audioAvailableBandwidth = room.bandwidthAudio.availableBandwidth;
                appAvailableBandwidth = room.bandwidthApp.availableBandwidth;
                totalAvailableBandwidth = videoAvailableBandwidth + audioAvailableBandwidth + appAvailableBandwidth;
            }

            connectionStatus += "\n";
            connectionStatus += "---- Available Bandwidth\n";
            connectionStatus += "[Up] ";
            // These lines always print; without a room they show "0 kbps" rather than blank,
            // because the locals default to 0.
            connectionStatus += $"Total: {ToStringAsBitRates(totalAvailableBandwidth)}, ";
            connectionStatus += $"Video: {ToStringAsBitRates(videoAvailableBandwidth)}, ";
            connectionStatus += $"Audio: {ToStringAsBitRates(audioAvailableBandwidth)}, ";
            connectionStatus += $"Application: {ToStringAsBitRates(appAvailableBandwidth)}\n";

            // Actual bitrate
            ulong totalUpBitrate = 0;
            ulong upVideoBitrate = 0;
            ulong upAudioBitrate = 0;
            ulong upAppBitrate = 0;
            // Upload figures reuse the same send-side objects as the Local Camera, Microphone and
            // Sharing sections; a missing object contributes 0.
            if (localVideoRenderer != null){
                upVideoBitrate = localVideoRenderer.sendNetworkBitRate;
            }

            if (localMicStat != null){
                upAudioBitrate = localMicStat.sendNetworkBitRate;
            }

            if (localSharingRenderer != null){
                upAppBitrate = localSharingRenderer.sendNetworkBitRate;
            }
            // Each part is rounded up separately when printed, so the printed Total can differ
            // from the sum of the printed parts. For example, parts of 1, 1 and 1 bps print as 1
            // kbps each but the total of 3 also prints as 1 kbps.
            totalUpBitrate = upVideoBitrate + upAudioBitrate + upAppBitrate;

            ulong totalDownBitrate = 0;
            ulong downVideoBitrate = 0;
            ulong downAudioBitrate = 0;
            ulong downAppBitrate = 0;
            if (room != null) {
                // Download rates add up, across all participants, the receive bit rate of each
                // participant's first camera, microphone and window share. For example, two
                // cameras at 500000 and 300000 give 800000, which prints as 782 kbps.
                foreach (var user in room.participantStats) {
                    if (user.remoteCameraStats.Length > 0) {
                        downVideoBitrate += user.remoteCameraStats[0].receiveNetworkBitRate;
                    }

                    if (user.remoteMicrophoneStats.Length > 0) {
                        downAudioBitrate += user.remoteMicrophoneStats[0].receiveNetworkBitRate;
                    }

                    if (user.remoteWindowShareStats.Length > 0) {
                        downAppBitrate += user.remoteWindowShareStats[0].receiveNetworkBitRate;
                    }
                }
                // The total is computed only with a room; otherwise all download figures stay 0.
                totalDownBitrate = downVideoBitrate + downAudioBitrate + downAppBitrate;
            }

            connectionStatus += "\n";
            connectionStatus += "---- Actual Bitrate\n";
            connectionStatus += "[Up] ";
            connectionStatus += $"Total: {ToStringAsBitRates(totalUpBitrate)}, ";
            connectionStatus += $"Video: {ToStringAsBitRates(upVideoBitrate)}, ";
            connectionStatus += $"Audio: {ToStringAsBitRates(upAudioBitrate)}, ";
            connectionStatus += $"Application: {ToStringAsBitRates(upAppBitrate)}\n";
            connectionStatus += "[Down] ";
            connectionStatus += $"Total: {ToStringAsBitRates(totalDownBitrate)}, ";
            connectionStatus += $"Video: {ToStringAsBitRates(downVideoBitrate)}, ";
            connectionStatus += $"Audio: {ToStringAsBitRates(downAudioBitrate)}, ";
            connectionStatus += $"Application: {ToStringAsBitRates(downAppBitrate)}\n";


            connectionStatus += "\n";
            connectionStatus += "---- Traffic\n";
            connectionStatus += "[TCP] ";
            // Byte counters come straight from the snapshot and are shown in KB, rounded up per
            // value.
            connectionStatus += $"Total received bytes: {ToStringAsBytes(info.vidyoStatisticsInfo.bytesReceivedTcp)}, ";
            connectionStatus += $"Total sent bytes: {ToStringAsBytes(info.vidyoStatisticsInfo.bytesSentTcp)}\n";

            connectionStatus += "[UDP] ";
            connectionStatus += $"Total received bytes: {ToStringAsBytes(info.vidyoStatisticsInfo.bytesReceivedUdp)}, ";
            connectionStatus += $"Total sent bytes: {ToStringAsBytes(info.vidyoStatisticsInfo.bytesSentUdp)}\n";

            connectionStatus += "\n";
            connectionStatus += "---- Transport\n";
            if (room != null) {
                // One line per transport entry, labelled by its zero-based index, with each
                // field's default string form.
                for (int i = 0; i < room.transportInformation.Length; ++i) {
                    var transportInfo = room.transportInformation[i];
                    connectionStatus += $"[{i.ToString()}] ";
                    connectionStatus += $"Connection type: {transportInfo.connectionType}, ";
                    connectionStatus += $"Component type {transportInfo.componentType}, ";
                    connectionStatus += $"Address type: {transportInfo.addressType}, ";
                    connectionStatus += $"Transport plugIn: {transportInfo.transportPlugIn}, ";
                    connectionStatus += $"Interface type: {transportInfo.interfaceType}\n";
                }
            }

            connectionStatus += "\n";
            connectionStatus += "---- Dynamic Participant Order\n";
            // Names are joined with ", "; an empty list produces an empty line under the heading.
            connectionStatus += $"{string.Join(", ", info.vidyoDynamicParitipantOrderInfo.orderedDisplayNames)}\n";

            connectionStatus += "\n";
            connectionStatus += "---- Auto Adjuster Information\n";
            connectionStatus += "[Manual Setting] ";
            // The manual and adjusted limits print as raw numbers, and " kbps" is appended to the
            // bit-rate limits without the 1024 conversion used elsewhere.
            connectionStatus += $"Max local camera width: {info.adjusterInformation.mamualSetting.maxLocalCameraWidth}, ";
            connectionStatus += $"Max local camera height: {info.adjusterInformation.mamualSetting.maxLocalCameraHeight}, ";
            connectionStatus += $"Max local camera frame rate: {info.adjusterInformation.mamualSetting.maxLocalCameraFrameRate}, ";
            connectionStatus += $"Max camera view count: {info.adjusterInformation.mamualSetting.maxCameraViewCount}, ";
            connectionStatus += $"Max send bit rate: {info.adjusterInformation.mamualSetting.maxSendBitRate} kbps, ";
            connectionStatus += $"Max receive bit rate: {info.adjusterInformation.mamualSetting.maxReceiveBitRate} kbps\n";
            connectionStatus += "[Adjusted Setting] ";
            connectionStatus += $"Max local camera width: {info.adjusterInformation.adjustedSetting.maxLocalCameraWidth}, ";
            connectionStatus += $"Max local camera height: {info.adjusterInformation.adjustedSetting.maxLocalCameraHeight}, ";
            connectionStatus += $"Max local camera frame rate: {info.adjusterInformation.adjustedSetting.maxLocalCameraFrameRate}, ";
            connectionStatus += $"Max camera view count: {info.adjusterInformation.adjustedSetting.maxCameraViewCount}, ";
            connectionStatus += $"Max send bit rate: {info.adjusterInformation.adjustedSetting.maxSendBitRate} kbps, ";
            connectionStatus += $"Max receive bit rate: {info.adjusterInformation.adjustedSetting.maxReceiveBitRate} kbps\n";

			// The report is assigned in one step after it is fully built, and the change is raised
			// by hand because the property does not notify.
			ConnectionStatus = connectionStatus;
			RaisePropertyChanged ( "ConnectionStatus");
            // The log level is re-read through a new LogSettingManager on every update, so a
            // change of level shows in the icon and title at the next refresh.
            if ((new LogSettingManager ()).GetLogLevel () == LogLevel.DEBUG) {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
                WindowTitle.Value = V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " " + V5LiteCommon.Properties.Resources.LABEL_CONNCECTION_STATUS; 
            } else {
                IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
                WindowTitle.Value = V5LiteCommon.Properties.Resources.LABEL_CONNCECTION_STATUS;
            }
        }

        /// <summary>
        /// Copies whatever report was last published. A COMException from the clipboard is logged
        /// and swallowed so the command does not fail; other exception types propagate.
        /// </summary>
        void CopyInfo(object obj)
        {
            try
            {
                Clipboard.SetData(DataFormats.Text, ConnectionStatus);
            }
            catch (COMException exc)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "CopyInfo:Clipboard.SetData() failed e_com={0}", exc);
            }
        }
    }

}
