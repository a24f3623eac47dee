/*
 * One participant list entry: fixed identity fields plus four reactive flags for camera and
 * microphone mute and for whether a remote mute can be received. The self constructor chains to
 * the full one with a default role and all four flags false, then overrides IsSelf.
 */
using Reactive.Bindings;
using vrms5cli;

namespace V5Lite.Models
{
    /// <summary>
    /// 参加者一覧の1件（ID、表示名、自分自身か、カメラ/マイクのミュート状態とリモートミュート可否）
    /// </summary>
    public class ParticipantItem
    {
        private IRXLibVM5 rxLibVM5;

        public string Id { get; private set; }

        public string DisplayName { get; private set; }

        public VM5UserRole_tag Role { get; private set; }

        /// <summary>
        /// 自分自身の項目か（自分用コンストラクタで作られた項目のみtrue）
        /// </summary>
        public bool IsSelf { get; private set; }

        public ReactiveProperty<bool> IsCamMute { get; private set; }

        public ReactiveProperty<bool> IsMicMute { get; private set; }

        public ReactiveProperty<bool> CanReceiveCamMute { get; private set; }

        public ReactiveProperty<bool> CanReceiveMicMute { get; private set; }

        /// <summary>
        /// 自分自身の参加者情報
        /// </summary>
        public ParticipantItem(IRXLibVM5 rxLibVM5, string id, string displayName)
            : this(rxLibVM5, id, displayName, default(VM5UserRole_tag), false, false, false, false)
        {
            // The chained constructor has already set IsSelf to false. This line runs after it, so
            // the self entry ends up true.
            this.IsSelf = true;
        }

        /// <summary>
        /// 他の参加者の参加者情報
        /// </summary>
        public ParticipantItem(IRXLibVM5 rxLibVM5, string id, string displayName, VM5UserRole_tag role, bool isCamMute, bool isMicMute, bool canReceiveCamMute, bool canReceiveMicMute)
        {
            this.rxLibVM5 = rxLibVM5;
            this.Id = id;
            this.DisplayName = displayName;
            this.Role = role;
            this.IsSelf = false;
            // Each flag is its own ReactiveProperty, so a bound view can follow a later change to
            // one mute state without the entry being rebuilt.
            this.IsCamMute = new ReactiveProperty<bool>(isCamMute);
            this.IsMicMute = new ReactiveProperty<bool>(isMicMute);
            this.CanReceiveCamMute = new ReactiveProperty<bool>(canReceiveCamMute);
            this.CanReceiveMicMute = new ReactiveProperty<bool>(canReceiveMicMute);
        }
    }
}
