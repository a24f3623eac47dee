/*
 * Gives the screen the conference details and the participant list. The participant list is
 * replaced, and listeners are notified, whenever the library sends a list update, a join or a
 * reconnect that carries a non-null list. Each change of the conference status reloads the name,
 * PIN code and legacy addresses from the current status.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using V5Lite.Models;

namespace V5Lite
{
    /// <summary>
    /// 会議情報(会議名、PIN、TV会議アドレス)と参加者の一覧を画面に渡すViewModel
    /// </summary>
    public class ConferenceParticipantMasterVM : BindableBase
    {
        private RXLibVM5 rxLibVM5;
        /// <summary>
        /// Starts as an empty array and is only ever replaced by non-null arrays, so
        /// GetParticipants never returns null.
        /// </summary>
        private V5ParticipantCli[] participants = new V5ParticipantCli[0];
        private string conferenceName;
        private string conferencePinCode;
        private int participantNumber;

        public string ConferenceName
        {
            get { return conferenceName; }
            private set { SetProperty(ref conferenceName, value); }
        }

        public string ConferencePinCode
        {
            get { return conferencePinCode; }
            private set { SetProperty(ref conferencePinCode, value); }
        }

        public int ParticipantNumber
        {
            get { return participantNumber; }
            private set { SetProperty(ref participantNumber, value); }
        }

        public string LegacyH323Address { get; private set; }

        public string LegacySipAddress { get; private set; }

        /// <summary>
        /// 参加者一覧が置き換わった
        /// </summary>
        public event Action OnParticipantsEvent;

        public ConferenceParticipantMasterVM(RXLibVM5 rxLibVM5)
        {
            this.rxLibVM5 = rxLibVM5;
            // 参加者一覧は入室・一覧更新・再接続のたびに置き換える
            rxLibVM5.ConferenceFeature.ParticipantListUpdated
                .Merge(rxLibVM5.ConferenceFeature.JoinedConference.Select(info => info.participants))
                .Merge(rxLibVM5.ConferenceFeature.ReconnectConference.Select(info => info.participants))
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    // The whole array is replaced, not merged, and ParticipantNumber is set from
                    // its length before listeners are told that the list changed.
                    participants = x;
                    ParticipantNumber = x.Length;
                    OnParticipantsEvent?.Invoke();
                });
            // The emitted value is ignored because Reset reads Status.Value itself.
            rxLibVM5.ConferenceFeature.Status.Subscribe(_ => Reset());
        }

        /// <summary>
        /// 会議状態から表示内容を取り直す
        /// </summary>
        public void Reset()
        {
            var status = rxLibVM5.ConferenceFeature.Status.Value;
            // A null status leaves the values shown before unchanged.
            if (status == null)
            {
                return;
            }
            ConferenceName = status.ConferenceName;
            ConferencePinCode = status.ConferencePinCode;
            LegacyH323Address = status.LegacyH323Address;
            LegacySipAddress = status.LegacySipAddress;
            // The legacy addresses are plain auto-properties, so the change is announced by hand,
            // while the other three properties announce their changes through SetProperty.
            RaisePropertyChanged("LegacyH323Address");
            RaisePropertyChanged("LegacySipAddress");
        }

        public V5ParticipantCli GetSelfParticipant()
        {
            return rxLibVM5.ConferenceFeature.SelfParticipant.Value;
        }

        public V5ParticipantCli[] GetParticipants()
        {
            // Returns the stored array itself, not a copy.
            return participants;
        }
    }
}
