/*
 * Fixed set of 17 instances for the values 0 through 16. The constructor is private, so only these
 * exist and two items for the same value are the same object. Lookup goes through the Items table,
 * and Name is the value as text for display.
 */
namespace V5Lite.Preferences
{
    using System.Linq;

    /// <summary>
    /// 同時表示映像数の選択項目(0～16)。Name は表示用の数字、MaxNumberOfVideo は保存する値。
    /// </summary>
    public class MaxNumberOfVideoItem
    {
        public static readonly MaxNumberOfVideoItem MP_0 = new MaxNumberOfVideoItem(0);
        public static readonly MaxNumberOfVideoItem MP_1 = new MaxNumberOfVideoItem(1);
        public static readonly MaxNumberOfVideoItem MP_2 = new MaxNumberOfVideoItem(2);
        public static readonly MaxNumberOfVideoItem MP_3 = new MaxNumberOfVideoItem(3);
        public static readonly MaxNumberOfVideoItem MP_4 = new MaxNumberOfVideoItem(4);
        public static readonly MaxNumberOfVideoItem MP_5 = new MaxNumberOfVideoItem(5);
        public static readonly MaxNumberOfVideoItem MP_6 = new MaxNumberOfVideoItem(6);
        public static readonly MaxNumberOfVideoItem MP_7 = new MaxNumberOfVideoItem(7);
        public static readonly MaxNumberOfVideoItem MP_8 = new MaxNumberOfVideoItem(8);
        public static readonly MaxNumberOfVideoItem MP_9 = new MaxNumberOfVideoItem(9);
        public static readonly MaxNumberOfVideoItem MP_10 = new MaxNumberOfVideoItem(10);
        public static readonly MaxNumberOfVideoItem MP_11 = new MaxNumberOfVideoItem(11);
        public static readonly MaxNumberOfVideoItem MP_12 = new MaxNumberOfVideoItem(12);
        public static readonly MaxNumberOfVideoItem MP_13 = new MaxNumberOfVideoItem(13);
        public static readonly MaxNumberOfVideoItem MP_14 = new MaxNumberOfVideoItem(14);
        public static readonly MaxNumberOfVideoItem MP_15 = new MaxNumberOfVideoItem(15);
        public static readonly MaxNumberOfVideoItem MP_16 = new MaxNumberOfVideoItem(16);

        /// <summary>
        /// Static fields initialise in textual order, so the MP_ fields above are already set when
        /// this array is built; moving it above them would fill it with nulls. Only listed items
        /// can be found by the lookup.
        /// </summary>
        private static readonly MaxNumberOfVideoItem[] Items =
        {
            MP_0, MP_1, MP_2, MP_3, MP_4, MP_5, MP_6, MP_7, MP_8, MP_9, MP_10, MP_11, MP_12, MP_13, MP_14, MP_15, MP_16,
        };

        /// <summary>
        /// Computed on each read from the stored value, for example "12" for MP_12.
        /// </summary>
        public string Name { get { return MaxNumberOfVideo.ToString(); } }

        public uint MaxNumberOfVideo { get; private set; }

        private MaxNumberOfVideoItem(uint maxNumberOfVideo)
        {
            this.MaxNumberOfVideo = maxNumberOfVideo;
        }

        /// <summary>
        /// 値に対応する項目。範囲外の値は最大(MP_16)とする。
        /// </summary>
        public static MaxNumberOfVideoItem GetMaxNumberOfVideoItem(uint maxNumberOfVideo)
        {
            // A value of 5 returns MP_5, while 17 or 1000 falls back to MP_16; the result is never
            // null.
            return Items.FirstOrDefault(item => item.MaxNumberOfVideo == maxNumberOfVideo) ?? MP_16;
        }
    }
}
