/*
 * Listens for changes to six permission groups of a FeatureFlags object and prints the current
 * value of each feature in the changed group to the console. The constructor stores the flags and
 * then subscribes one handler to each group's OnChange. Dispose, which the finalizer also calls,
 * unsubscribes the same six handlers. When built with null, nothing is stored or subscribed, so
 * later Dispose calls see a null field and do nothing. The handlers ignore their bits argument and
 * read every value back through the stored object's indexer.
 */
using System;

namespace V5Lite
{
    class FeatureFlagsWatcher
    {
        #region フィールド

        /// <summary>
        /// FeatureFlags
        /// </summary>
        libv5liteWrapper.FeatureFlags       m_featureFlags;

		#endregion


        #region パブリック

		/// <summary>
		/// コンストラクター
		/// </summary>
		public FeatureFlagsWatcher(libv5liteWrapper.FeatureFlags featureFlags)
        {
            // A null argument is only logged, and the instance stays unsubscribed with
            // m_featureFlags left null.
            if (featureFlags == null)
            {
                Console.WriteLine("FeatureFlags is null.");
                return;
            }

            // The flags are stored before subscribing because every handler reads m_featureFlags,
            // and a change raised while the field was still null would dereference null.
            m_featureFlags = featureFlags;
            AddFeatureFlagsDelegates(m_featureFlags);
        }

        /// <summary>
        /// Dispose実装
        /// </summary>
        public void Dispose()
        {
            // Dispose is not guarded, so an explicit call followed by the finalizer runs the
            // removal and its log line twice.
            RemoveFeatureFlagsDelegates(m_featureFlags);
        }

        /// <summary>
        /// デストラクター
        /// </summary>
        ~FeatureFlagsWatcher()
        {
            // Runs on the finalizer thread, so this unsubscription and its console output happen
            // outside the thread that created the watcher.
            Dispose();
        }

        #endregion


        #region プライベート

        /// <summary>
        /// FeatureFlagsField要素変更時のデリゲートを登録する。  
        /// </summary>
        void AddFeatureFlagsDelegates(libv5liteWrapper.FeatureFlags featureFlags)
        {
            if (featureFlags != null)
            {
                // Each handler is an instance method, so while subscribed the delegate holds a
                // reference to this watcher from the flags object.
                featureFlags.CameraDevice.OnChange          += new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(CameraDevice_OnChange);
                featureFlags.ConferenceOperation.OnChange   += new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(ConferenceOperation_OnChange);
                featureFlags.MicrophoneDevice.OnChange      += new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(MicrophoneDevice_OnChange);
                featureFlags.QuickEnquete.OnChange          += new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(QuickEnquete_OnChange);
                featureFlags.Sharing.OnChange               += new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(Sharing_OnChange);
                featureFlags.SpeakerDevice.OnChange         += new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(SpeakerDevice_OnChange);
            }
        }

        /// <summary>
        /// FeatureFlagsField要素変更時のデリゲートを解除する。  
        /// </summary>
        void RemoveFeatureFlagsDelegates(libv5liteWrapper.FeatureFlags featureFlags)
        {
            if (featureFlags != null)
            {
                // Removal works with freshly created delegates because delegates built from the
                // same method on the same instance compare equal.
                featureFlags.CameraDevice.OnChange -= new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(CameraDevice_OnChange);
                featureFlags.ConferenceOperation.OnChange -= new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(ConferenceOperation_OnChange);
                featureFlags.MicrophoneDevice.OnChange -= new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(MicrophoneDevice_OnChange);
                featureFlags.QuickEnquete.OnChange -= new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(QuickEnquete_OnChange);
                featureFlags.Sharing.OnChange -= new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(Sharing_OnChange);
                featureFlags.SpeakerDevice.OnChange -= new libv5liteWrapper.BitArray32Observer.ChangeEventHandler(SpeakerDevice_OnChange);

                // This line is logged whenever the argument is non-null, whether or not the
                // handlers were attached.
                Console.WriteLine("FeatureFlags Delegates was Removed.");
            }
        }

        /// <summary>
        /// Each handler prints a header naming the group, then one indented NAME:value line per
        /// feature index it reads, then a blank line.
        /// </summary>
        void SpeakerDevice_OnChange(libv5liteWrapper.BitArray32Observer bits)
        {
            Console.WriteLine("SPEAKER_DEVICE Permission was Changed.");
            Console.WriteLine("  SPEAKER_DEVICE_MUTE:{0}", m_featureFlags[vrms5cli.V5SpeakerDeviceFeatureIndex.SPEAKER_DEVICE_MUTE]);
            Console.WriteLine();
        }

        void Sharing_OnChange(libv5liteWrapper.BitArray32Observer bits)
        {
            Console.WriteLine("DESKTOP_SHARE Permission was Changed.");
            Console.WriteLine("  DESKTOP_SHARE_START:{0}", m_featureFlags[vrms5cli.V5DesktopShareFeatureIndex.DESKTOP_SHARE_START]);
            Console.WriteLine("  DESKTOP_SHARE_OWNER:{0}", m_featureFlags[vrms5cli.V5DesktopShareFeatureIndex.DESKTOP_SHARE_OWNER]);
            Console.WriteLine("  REMOTE_POINTING:{0}", m_featureFlags[vrms5cli.V5DesktopShareFeatureIndex.REMOTE_POINTING]);
            Console.WriteLine();
        }

        void QuickEnquete_OnChange(libv5liteWrapper.BitArray32Observer bits)
        {
            Console.WriteLine("QUICK_ENQUETE Permission was Changed.");
            Console.WriteLine("  QUICK_ENQUETE_OWNER:{0}", m_featureFlags[vrms5cli.V5QuickEnqueteFeatureIndex.QUICK_ENQUETE_OWNER]);
            Console.WriteLine("  QUICK_ENQUETE_ANSWERER:{0}", m_featureFlags[vrms5cli.V5QuickEnqueteFeatureIndex.QUICK_ENQUETE_ANSWERER]);
            Console.WriteLine("  QUICK_ENQUETE_READER:{0}", m_featureFlags[vrms5cli.V5QuickEnqueteFeatureIndex.QUICK_ENQUETE_READER]);
            Console.WriteLine();
        }

        void MicrophoneDevice_OnChange(libv5liteWrapper.BitArray32Observer bits)
        {
            Console.WriteLine("MICROPHONE_DEVICE Permission was Changed.");
            Console.WriteLine("  MICROPHONE_DEVICE_MUTE:{0}", m_featureFlags[vrms5cli.V5MicrophoneDeviceFeatureIndex.MICROPHONE_DEVICE_MUTE]);
            Console.WriteLine();
        }

        /// <summary>
        /// The conference group reads back five features, the most of any group.
        /// </summary>
        void ConferenceOperation_OnChange(libv5liteWrapper.BitArray32Observer bits)
        {
            Console.WriteLine("CONFERENCE Permission was Changed.");
            Console.WriteLine("  CHANGE_CONFERENCE_NAME:{0}", m_featureFlags[vrms5cli.V5ConferenceFeatureIndex.CHANGE_CONFERENCE_NAME]);
            Console.WriteLine("  INVITE_PERTICIPANTS:{0}", m_featureFlags[vrms5cli.V5ConferenceFeatureIndex.INVITE_PERTICIPANTS]);
            Console.WriteLine("  KICKOUT_PERTICIPANTS:{0}", m_featureFlags[vrms5cli.V5ConferenceFeatureIndex.KICKOUT_PERTICIPANTS]);
            Console.WriteLine("  RECORDING_CONFERENCE:{0}", m_featureFlags[vrms5cli.V5ConferenceFeatureIndex.RECORDING_CONFERENCE]);
            Console.WriteLine("  ROOM_LOCK:{0}", m_featureFlags[vrms5cli.V5ConferenceFeatureIndex.ROOM_LOCK]);
            Console.WriteLine();
        }

        /// <summary>
        /// The camera, microphone and speaker groups each report only their single mute feature.
        /// </summary>
        void CameraDevice_OnChange(libv5liteWrapper.BitArray32Observer bits)
        {
            Console.WriteLine("CAMERA_DEVICE Permission was Changed.");
            Console.WriteLine("  CAMERA_DEVICE_MUTE:{0}", m_featureFlags[vrms5cli.V5CameraDeviceFeatureIndex.CAMERA_DEVICE_MUTE]);
            Console.WriteLine();
        }

		#endregion
    }
}
