/*
 * Computes tile rectangles for a number of equal-size videos inside an area. It tries grids whose
 * division runs from 1 to ceil(sqrt(count)) and keeps the one with the largest tile, after each
 * cell is clamped to an aspect between 4:3 and 16:9. It then places tiles row by row, centring the
 * grid vertically and each row horizontally. When the grid has spare cells, some rows hold one
 * tile fewer, split between the top and bottom of the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace V5Lite.Layout.MassVideoLayout
{
    public class FrameSizeBasedLayoutOptimizer
    {
        private const double ASPECT_16_TO_9 = 16.0 / 9.0;
        private const double ASPECT_4_TO_3 = 4.0 / 3.0;

        /// <summary>
        /// A negative count throws, and zero returns an empty array without using the size.
        /// Rectangles come out row by row, left to right.
        /// </summary>
        public Rect[] OptimizeLayout(Size videoAreaSize, int videoCount)
        {
            if (videoCount < 0)
            {
                throw new ArgumentException();
            }
            if (videoCount == 0)
            {
                return new Rect[0];
            }

            int maxColumnCount;
            int maxRowCount;
            Size videoSize;
            CalcLayoutPattern(videoAreaSize, videoCount, out maxColumnCount, out maxRowCount, out videoSize);
            return CalcVideoLayout(videoAreaSize, videoCount, maxColumnCount, maxRowCount, videoSize);
        }

        /// <summary>
        /// Example: 1920×1080 with 5 videos is not wide, and maxDivision is 3. Division 1 gives 1×5
        /// cells of 1920×216, clamped to 384×216. Division 2 gives 2 columns × 3 rows of 960×360,
        /// clamped to 640×360. Division 3 gives 3×2 cells of 640×540, clamped to 640×480; area
        /// 307200 is the largest. Result: 3 columns, 2 rows, tiles 640×480.
        /// </summary>
        private static void CalcLayoutPattern(Size videoAreaSize, int videoCount, out int maxColumnCount, out int maxRowCount, out Size videoSize)
        {
            // An area wider than 16:9 lets the division count rows, so the grid grows sideways;
            // otherwise the division counts columns.
            bool isWide = videoAreaSize.Width > videoAreaSize.Height * ASPECT_16_TO_9;
            int maxDivision = (int)Math.Ceiling(Math.Sqrt(videoCount));
            double maxSquare = 0d;
            maxColumnCount = 0;
            maxRowCount = 0;

            for (int division = 1; division <= maxDivision; division++)
            {
                // Integer ceiling of videoCount / division: the other dimension needed to fit
                // every video.
                int otherCount = (videoCount + division - 1) / division;
                int columnCount = isWide ? otherCount : division;
                int rowCount = isWide ? division : otherCount;

                double square = CalcVideoMaxSquare(columnCount, rowCount, videoAreaSize);
                // The strict comparison keeps the smallest division when areas tie.
                if (square > maxSquare)
                {
                    maxSquare = square;
                    maxColumnCount = columnCount;
                    maxRowCount = rowCount;
                }
            }

            videoSize = AdjustSizeByAspectRatio(maxColumnCount, maxRowCount, videoAreaSize);
        }

        private static double CalcVideoMaxSquare(int columnSize, int rowSize, Size videoAreaSize)
        {
            Size size = AdjustSizeByAspectRatio(new Size(videoAreaSize.Width / columnSize, videoAreaSize.Height / rowSize));
            return size.Width * size.Height;
        }

        private static Size AdjustSizeByAspectRatio(int columnSize, int rowSize, Size videoAreaSize)
        {
            return AdjustSizeByAspectRatio(new Size(videoAreaSize.Width / columnSize, videoAreaSize.Height / rowSize));
        }

        /// <summary>
        /// Shrinks one side so width/height lies in [4:3, 16:9] and never enlarges. For example,
        /// 960×360 (2.67) becomes width 640, and 640×540 (1.19) becomes height 480.
        /// </summary>
        private static Size AdjustSizeByAspectRatio(Size rawSize)
        {
            Size adjusted = rawSize;
            double aspect = adjusted.Width / adjusted.Height;
            if (aspect > ASPECT_16_TO_9)
            {
                adjusted.Width = adjusted.Height * ASPECT_16_TO_9;
            }
            else if (aspect < ASPECT_4_TO_3)
            {
                adjusted.Height = adjusted.Width / ASPECT_4_TO_3;
            }
            return adjusted;
        }

        /// <summary>
        /// A full grid is filled in order. Otherwise missingCount rows get maxColumnCount - 1
        /// tiles, with the odd extra short row at the top. Continuing the example (5 videos, 3×2
        /// tiles of 640×480, area 1920×1080): startY is 60 and missing is 1. That gives one 2-tile
        /// row starting at x 320, then one 3-tile row at x 0.
        /// </summary>
        private static Rect[] CalcVideoLayout(Size videoAreaSize, int videoCount, int maxColumnCount, int maxRowCount, Size videoSize)
        {
            var videoRectList = new List<Rect>();
            // Centres the whole grid vertically; Max keeps the start from going negative.
            double startY = Math.Max((videoAreaSize.Height - videoSize.Height * maxRowCount) / 2d, 0d);
            int missingCount = maxColumnCount * maxRowCount - videoCount;

            if (missingCount == 0)
            {
                double startX = Math.Max((videoAreaSize.Width - videoSize.Width * maxColumnCount) / 2d, 0d);
                for (int index = 0; index < videoCount; index++)
                {
                    int row = index / maxColumnCount;
                    int column = index % maxColumnCount;
                    videoRectList.Add(new Rect(new Point(startX + videoSize.Width * column, startY + videoSize.Height * row), videoSize));
                }
            }
            else
            {
                int upperShortRowCount = (missingCount + 1) / 2;
                int fullRowCount = maxRowCount - missingCount;
                int lowerShortRowCount = missingCount - upperShortRowCount;
                int rowIndex = 0;

                CalcVideoLayoutForSubSection(videoRectList, videoAreaSize, videoSize, startY, maxColumnCount - 1, upperShortRowCount, ref rowIndex);
                CalcVideoLayoutForSubSection(videoRectList, videoAreaSize, videoSize, startY, maxColumnCount, fullRowCount, ref rowIndex);
                CalcVideoLayoutForSubSection(videoRectList, videoAreaSize, videoSize, startY, maxColumnCount - 1, lowerShortRowCount, ref rowIndex);
            }

            return videoRectList.ToArray();
        }

        /// <summary>
        /// Adds rowCount rows of columnCount tiles, each row centred by its own startX. rowIndex is
        /// passed by ref so the next subsection continues on the row below.
        /// </summary>
        private static void CalcVideoLayoutForSubSection(List<Rect> videoRectList, Size videoAreaSize, Size videoSize, double startY, int columnCount, int rowCount, ref int rowIndex)
        {
            double startX = Math.Max((videoAreaSize.Width - videoSize.Width * columnCount) / 2d, 0d);
            while (rowCount > 0)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    videoRectList.Add(new Rect(new Point(startX + videoSize.Width * column, startY + videoSize.Height * rowIndex), videoSize));
                }
                rowCount--;
                rowIndex++;
            }
        }
    }
}
