namespace V5LiteHelper.RoomList
{
    using System.Collections.Generic;
    using Reactive.Bindings;

    /// <summary>
    /// 共有モード部屋情報のリアクティブラッパー
    /// </summary>
    public class RxRoom
    {
        /// <summary>
        /// 通知状態
        /// </summary>
        public enum ReservationNoticeState
        {
            /// <summary>
            /// 延長通知
            /// </summary>
            Extended,

            /// <summary>
            /// 開始中
            /// </summary>
            Now,

            /// <summary>
            /// 開始間近
            /// </summary>
            ComingSoon,

            /// <summary>
            /// 通知なし
            /// </summary>
            None,
        }

        /// <summary>
        /// 参加者
        /// </summary>
        public class Particiapnt
        {
            /// <summary>
            /// Gets ユーザー名
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="Particiapnt"/> class.
            /// </summary>
            /// <param name="name">ユーザー名</param>
            public Particiapnt(string name)
            {
                Name = name;
            }
        }

        /// <summary>
        /// よやく情報
        /// </summary>
        public class Reservation
        {
            /// <summary>
            /// Gets IDを取得します。
            /// </summary>
            public string ID { get; private set; }

            /// <summary>
            /// Gets よやく名を取得します。
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Gets 開始時刻(UTC)
            /// </summary>
            public System.DateTime StartDateTime { get; private set; }

            /// <summary>
            /// Gets 終了時刻(UTC)
            /// </summary>
            public System.DateTime EndDateTime { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="Reservation"/> class.
            /// </summary>
            /// <param name="id">ID</param>
            /// <param name="name">よやく名</param>
            /// <param name="startDateTime">開始時刻</param>
            /// <param name="endDateTime">終了時刻</param>
            public Reservation(string id, string name, System.DateTime startDateTime, System.DateTime endDateTime)
            {
                // The times are documented as UTC but are not converted here, so callers must pass
                // UTC values.
                ID = id;
                Name = name;
                StartDateTime = startDateTime;
                EndDateTime = endDateTime;
            }
        }

        /// <summary>
        /// Gets 部屋ID
        /// </summary>
        public ReactiveProperty<string> ID { get; private set; }

        /// <summary>
        /// Gets 部屋名
        /// </summary>
        public ReactiveProperty<string> Name { get; private set; }

        /// <summary>
        /// Gets 通知状態
        /// </summary>
        public ReactiveProperty<ReservationNoticeState> ReservationNoticeStatus { get; private set; }

        /// <summary>
        /// Gets 登録可能人数
        /// </summary>
        public ReactiveProperty<int> MaxParticipantCount { get; private set; }

        /// <summary>
        /// Gets 現在の参加者数
        /// </summary>
        public ReactiveProperty<int> ParticipantCount { get; private set; }

        /// <summary>
        /// Gets 参加者一覧
        /// </summary>
        public ReactiveProperty<IReadOnlyList<Particiapnt>> Particiapnts { get; private set; }

        /// <summary>
        /// Gets 予約一覧
        /// </summary>
        public ReactiveProperty<IReadOnlyList<Reservation>> Reservations { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RxRoom"/> class.
        /// </summary>
        /// <param name="id">部屋ID</param>
        /// <param name="name">部屋名</param>
        /// <param name="reservationNoticeStatus">通知状態</param>
        /// <param name="maxParticipants">最大参加数</param>
        /// <param name="currentParticipants">現在の参加者数</param>
        /// <param name="participants">参加者情報</param>
        /// <param name="reservations">予約一覧</param>
        public RxRoom(string id, string name, ReservationNoticeState reservationNoticeStatus, int maxParticipants, int currentParticipants, IReadOnlyList<Particiapnt> participants, IReadOnlyList<Reservation> reservations)
        {
            // Each value is wrapped in a ReactiveProperty so bound UI receives the current value
            // and any later changes.
            ID = new ReactiveProperty<string>(id);
            Name = new ReactiveProperty<string>(name);
            ReservationNoticeStatus = new ReactiveProperty<ReservationNoticeState>(reservationNoticeStatus);
            MaxParticipantCount = new ReactiveProperty<int>(maxParticipants);
            ParticipantCount = new ReactiveProperty<int>(currentParticipants);
            Particiapnts = new ReactiveProperty<IReadOnlyList<Particiapnt>>(participants);
            Reservations = new ReactiveProperty<IReadOnlyList<Reservation>>(reservations);
        }

        /// <summary>
        /// 値更新処理。
        /// ReactivePropertyの更新を行う。
        /// </summary>
        /// <param name="id">部屋ID</param>
        /// <param name="name">部屋名</param>
        /// <param name="reservationNoticeStatus">通知状態</param>
        /// <param name="maxParticipants">登録可能人数</param>
        /// <param name="currentParticipants">現在の参加者数</param>
        /// <param name="participants">参加者一覧</param>
        /// <param name="reservations">予約一覧</param>
        public void Update(string id, string name, ReservationNoticeState reservationNoticeStatus, int maxParticipants, int currentParticipants, IReadOnlyList<Particiapnt> participants, IReadOnlyList<Reservation> reservations)
        {
            // Properties are assigned one at a time. A subscriber to an early property can observe
            // later ones still holding their old values.
            ID.Value = id;
            Name.Value = name;
            ReservationNoticeStatus.Value = reservationNoticeStatus;
            MaxParticipantCount.Value = maxParticipants;
            ParticipantCount.Value = currentParticipants;
            // ReactiveProperty notifies only when the new value differs under the default
            // comparer, which for the lists means reference equality. Reusing a mutated list
            // instance raises no notification; passing a new list does.
            Particiapnts.Value = participants;
            Reservations.Value = reservations;
        }
    }
}
