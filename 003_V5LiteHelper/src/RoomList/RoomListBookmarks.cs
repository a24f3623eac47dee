/*
 * Keeps a set of bookmarked room IDs in a HashSet and converts it to and from JSON for storage.
 * Add, Remove and Contains pass straight through to the set and return its results.
 * RemoveAllInvalidBookmarks prunes IDs that are missing from a supplied list of current rooms.
 * Serialize writes the set as a one-element JSON array holding a sorted RoomIds list. The static
 * Deserialize reads back only the first element of such an array into a new instance, so the two
 * methods must keep the same shape.
 */
namespace V5LiteHelper.RoomList
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using V5LiteCommon;

    /// <summary>
    /// 共有モードのしおり情報を管理するためのクラス
    /// </summary>
    public class RoomListBookmarks
    {
        /// <summary>
        /// しおりデータ
        /// </summary>
        private HashSet<string> roomIds = new HashSet<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomListBookmarks"/> class.
        /// </summary>
        public RoomListBookmarks()
        {
        }

        /// <summary>
        /// Gets 部屋IDのしおり情報数
        /// </summary>
        public int Count
        {
            get
            {
                return this.roomIds.Count;
            }
        }

        /// <summary>
        /// しおり情報を追加
        /// </summary>
        /// <param name="roomId">部屋ID</param>
        /// <returns>しおり情報追加有無</returns>
        public bool Add(string roomId)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarks.Add()");

            // HashSet.Add returns false when the ID is already present, so adding a duplicate
            // leaves the count unchanged and reports false; a null ID is accepted as one ordinary
            // entry.
            bool ret = this.roomIds.Add(roomId);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarks.Add()");
            return ret;
        }

        /// <summary>
        /// しおり情報を削除
        /// </summary>
        /// <param name="roomId">部屋ID</param>
        /// <returns>しおり情報削除有無</returns>
        public bool Remove(string roomId)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarks.Remove()");

            // Returns false when the ID was not bookmarked, and nothing changes in that case.
            bool ret = this.roomIds.Remove(roomId);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarks.Remove()");
            return ret;
        }

        /// <summary>
        /// しおり情報有無を判定する
        /// </summary>
        /// <param name="roomId">部屋ID</param>
        /// <returns>しおり情報有無有無</returns>
        public bool Contains(string roomId)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarks.Remove()");

            bool ret = this.roomIds.Contains(roomId);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarks.Remove()");
            return ret;
        }

        /// <summary>
        /// 現在有効な部屋IDで、しおり情報が無駄もいなくなっているか
        /// </summary>
        /// <param name="validRoomIds">有効情報</param>
        /// <returns>変更なし（false)・変更あり（true）</returns>
        public bool RemoveAllInvalidBookmarks(IEnumerable<string> validRoomIds)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarks.RemoveAllInvalidBookmarks()");

            // Removals are collected first and applied in a second loop, because changing the
            // HashSet while enumerating it would throw InvalidOperationException.
            List<string> invalidRoomIds = new List<string>();
            // With no bookmarks, the valid list is never enumerated and the method returns false.
            if (this.roomIds.Count > 0)
            {
                // Copying the valid IDs into a HashSet gives a constant-time lookup for each
                // bookmark. Example: bookmarks {A, B, C} and valid IDs {B, C, D} collect A, remove
                // it, and the method returns true.
                var validRoomIdDic = new HashSet<string>(validRoomIds);
                foreach (var bookmarkRoomId in this.roomIds)
                {
                    if (!validRoomIdDic.Contains(bookmarkRoomId))
                    {
                        invalidRoomIds.Add(bookmarkRoomId);
                    }
                }

                foreach (var removeTargetRoomId in invalidRoomIds)
                {
                    this.roomIds.Remove(removeTargetRoomId);
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarks.RemoveAllInvalidBookmarks()");

            // True exactly when at least one bookmark was dropped, which tells the caller whether
            // the stored set changed.
            return invalidRoomIds.Count > 0;
        }

        /// <summary>
        /// JSON 文字列に変換する
        /// </summary>
        /// <returns>JSON 文字列</returns>
        public string Serialize()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarks.Serialize()");

            // The data is wrapped in a one-element array, giving JSON of the form
            // [{"RoomIds":[...]}], which is the shape Deserialize expects.
            var data = new RoomListBookmarks.SerializedData[1];
            data[0] = new RoomListBookmarks.SerializedData();
            data[0].RoomIds = new List<string>();
            foreach (var roomId in this.roomIds)
            {
                data[0].RoomIds.Add(roomId);
            }

            // 常に同じ順序の JSON にするためソートしておく
            data[0].RoomIds.Sort();

            var json = JsonConvert.SerializeObject(data);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarks.Serialize()");
            return json;
        }

        /// <summary>
        /// JSON 文字列をパースする
        /// </summary>
        /// <param name="data">JSON 文字列</param>
        /// <param name="bookmarks">しおり情報文字列</param>
        /// <returns>しおり情報</returns>
        public static bool Deserialize(string data, out RoomListBookmarks bookmarks)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarks.Deserialize()");

            bookmarks = null;
            bool ret = false;
            // Malformed JSON makes JsonConvert throw, and that exception is not caught here but
            // passes to the caller.
            List<RoomListBookmarks.SerializedData> list = JsonConvert.DeserializeObject<List<RoomListBookmarks.SerializedData>>(data);

            // Fails with bookmarks left null when the JSON is an empty array, deserializes to
            // null, or its first element lacks RoomIds; any elements after the first are ignored.
            if (list != null
                && list.Count > 0
                && list[0].RoomIds != null)
            {
                bookmarks = new RoomListBookmarks();

                foreach (var roomId in list[0].RoomIds)
                {
                    // Going through Add collapses duplicate IDs in the stored list into one entry.
                    bookmarks.Add(roomId);
                }

                ret = true;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarks.Deserialize()");
            return ret;
        }

        /// <summary>
        /// パースするためのクラス
        /// </summary>
        private class SerializedData
        {
            /// <summary>
            /// Gets or sets 部屋IDのリスト
            /// </summary>
            public List<string> RoomIds { get; set; }
        }
    }
}
