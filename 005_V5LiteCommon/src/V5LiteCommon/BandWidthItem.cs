/*
 * A fixed set of bandwidth choices, each pairing a localized label with a BandWidthPreference
 * value, is exposed as static instances; the private constructor keeps the set closed. A
 * dictionary keyed by that value maps a stored preference back to its item, so a UI can show the
 * matching label. GetBandWidthItem reads that dictionary and falls back to the no-limit item for
 * any value the table lacks.
 */
using System.Collections.Generic;

using V5LiteCommon.Properties;
using V5Lite.Preferences;

namespace V5LiteCommon
{
    public class BandWidthItem
    {
        /// <summary>
        /// Besides being a choice of its own, this item is the default returned by GetBandWidthItem
        /// for unmatched values.
        /// </summary>
        public static readonly BandWidthItem NoLimit = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_NO_LIMIT, BandWidthPreference.BandWidthValues.NO_LIMIT);
        public static readonly BandWidthItem BPS_128k = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_128, BandWidthPreference.BandWidthValues.BPS_128K);
        public static readonly BandWidthItem BPS_192k = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_192, BandWidthPreference.BandWidthValues.BPS_192K);
        public static readonly BandWidthItem BPS_256k = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_256, BandWidthPreference.BandWidthValues.BPS_256K);
        public static readonly BandWidthItem BPS_384k = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_384, BandWidthPreference.BandWidthValues.BPS_384K);
        public static readonly BandWidthItem BPS_512k = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_512, BandWidthPreference.BandWidthValues.BPS_512K);
        public static readonly BandWidthItem BPS_768k = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_768, BandWidthPreference.BandWidthValues.BPS_768K);
        public static readonly BandWidthItem BPS_1_0m = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_1024, BandWidthPreference.BandWidthValues.BPS_1_0M);
        public static readonly BandWidthItem BPS_1_2m = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_1228, BandWidthPreference.BandWidthValues.BPS_1_2M);
        public static readonly BandWidthItem BPS_1_5m = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_1536, BandWidthPreference.BandWidthValues.BPS_1_5M);
        public static readonly BandWidthItem BPS_1_7m = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_1740, BandWidthPreference.BandWidthValues.BPS_1_7M);
        public static readonly BandWidthItem BPS_2_0m = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_2048, BandWidthPreference.BandWidthValues.BPS_2_0M);
        public static readonly BandWidthItem BPS_3_0m = new BandWidthItem(Resources.BAND_WIDTH_ITEM_LABEL_3072, BandWidthPreference.BandWidthValues.BPS_3_0M);

        /// <summary>
        /// Static fields initialize in textual order, so this table must stay below the items;
        /// moved above them, each item would still be null and reading KBPS would throw during type
        /// initialization. Each entry is added with Add, so two items sharing one value would throw
        /// and make the whole type unusable.
        /// </summary>
        private static Dictionary<BandWidthPreference.BandWidthValues, BandWidthItem> bandWidthToItem = new Dictionary<BandWidthPreference.BandWidthValues, BandWidthItem>()
        {
            { NoLimit.KBPS, NoLimit},
            { BPS_128k.KBPS, BPS_128k} ,
            { BPS_192k.KBPS, BPS_192k},
            { BPS_256k.KBPS, BPS_256k},
            { BPS_384k.KBPS, BPS_384k} ,
            { BPS_512k.KBPS, BPS_512k},
            { BPS_768k.KBPS , BPS_768k},
            { BPS_1_0m.KBPS , BPS_1_0m},
            { BPS_1_2m.KBPS , BPS_1_2m},
            { BPS_1_5m.KBPS , BPS_1_5m},
            { BPS_1_7m.KBPS , BPS_1_7m},
            { BPS_2_0m.KBPS , BPS_2_0m},
            { BPS_3_0m.KBPS , BPS_3_0m}
        };

        private string name;
        public string Name { get { return name; } }

		private BandWidthPreference.BandWidthValues kbps;
		public BandWidthPreference.BandWidthValues KBPS { get { return kbps;} }

        /// <summary>
        /// Private, so the static fields above are the only instances and reference comparison
        /// between items is meaningful.
        /// </summary>
        private BandWidthItem(string name, BandWidthPreference.BandWidthValues kbps)
        {
            this.name = name;
            this.kbps = kbps;
        }

        public static BandWidthItem GetBandWidthItem(BandWidthPreference.BandWidthValues kbps)
        {
			// Preset to the no-limit item so that a value outside the table, such as an integer
			// cast to the enum, still yields a usable item instead of an exception.
			BandWidthItem item = NoLimit;
			if (bandWidthToItem.ContainsKey(kbps))
			{
				item = bandWidthToItem[kbps];
			}
			return item;
        }

    }
}
