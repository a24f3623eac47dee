/*
 * Maps each bandwidth video quality value to a fixed item that pairs it with a label from the
 * resources. The six items are static instances built by the private constructor, so callers
 * compare and bind to those same instances. qualityToItem indexes them by their Quality, and
 * GetVideoQualityItem looks them up there, falling back to Auto.
 */
using System.Collections.Generic;

using V5LiteCommon.Properties;
using V5Lite.Preferences;

namespace V5LiteCommon
{
    public class VideoQualityItem
    {
        public static readonly VideoQualityItem Auto = new VideoQualityItem(Resources.VIDEO_QUALITY_ITEM_LABEL_AUTO, BandWidthPreference.VideoQualityValues.AUTO);
        public static readonly VideoQualityItem Best = new VideoQualityItem(Resources.VIDEO_QUALITY_ITEM_LABEL_BEST, BandWidthPreference.VideoQualityValues.BEST);
        public static readonly VideoQualityItem High = new VideoQualityItem(Resources.VIDEO_QUALITY_ITEM_LABEL_HIGH, BandWidthPreference.VideoQualityValues.HIGH);
        public static readonly VideoQualityItem Mid = new VideoQualityItem(Resources.VIDEO_QUALITY_ITEM_LABEL_MID, BandWidthPreference.VideoQualityValues.MID);
        public static readonly VideoQualityItem Low = new VideoQualityItem(Resources.VIDEO_QUALITY_ITEM_LABEL_LOW, BandWidthPreference.VideoQualityValues.LOW);
        public static readonly VideoQualityItem ForNarrowBand = new VideoQualityItem(Resources.VIDEO_QUALITY_ITEM_LABEL_FOR_NARROW_BAND, BandWidthPreference.VideoQualityValues.FOR_NARROW_BAND);

        /// <summary>
        /// Static initializers run in textual order, so the six items above already exist when this
        /// table reads their Quality. Placed above them, Auto would still be null, and reading its
        /// Quality would throw while the type initializes.
        /// </summary>
        private static Dictionary<BandWidthPreference.VideoQualityValues, VideoQualityItem> qualityToItem = new Dictionary<BandWidthPreference.VideoQualityValues, VideoQualityItem>()
        {
            { Auto.Quality, Auto },
            { Best.Quality, Best },
            { High.Quality, High },
            { Mid.Quality, Mid },
            { Low.Quality, Low },
            { ForNarrowBand.Quality, ForNarrowBand }
        };

        private string name;
        public string Name { get { return name; } }

        private BandWidthPreference.VideoQualityValues quality;
        public BandWidthPreference.VideoQualityValues Quality { get { return quality; } }

        private VideoQualityItem(string name, BandWidthPreference.VideoQualityValues quality)
        {
            this.name = name;
            this.quality = quality;
        }

        public static VideoQualityItem GetVideoQualityItem(BandWidthPreference.VideoQualityValues quality)
        {
            // Any value missing from the table gives Auto rather than null or an exception.
            VideoQualityItem item = Auto;
            if (qualityToItem.ContainsKey(quality))
            {
                item = qualityToItem[quality];
            }
            return item;
        }
    }
}
