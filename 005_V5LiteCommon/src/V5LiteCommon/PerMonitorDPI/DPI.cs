/*
 * Value type holding horizontal and vertical dots per inch, compared by both components. Default
 * is 96 by 96, the value PerMonitorDPIService falls back to when no reading is available.
 */
using System;
using System.Windows.Interop;
using System.Windows;

namespace V5LiteCommon.PerMonitorDPI
{
    public struct DPI
    {
        public static readonly DPI Default = new DPI(96, 96);

        public uint X
        {
            get;
            set;
        }

        public uint Y
        {
            get;
            set;
        }

        public DPI(uint x, uint y)
        {
            X = x;
            Y = y;
        }

        public static bool operator ==(DPI dpi1, DPI dpi2)
        {
            return dpi1.X == dpi2.X && dpi1.Y == dpi2.Y;
        }
        public static bool operator !=(DPI dpi1, DPI dpi2)
        {
            return !(dpi1 == dpi2);
        }

        public override string ToString()
        {
            return string.Format("X: {0}, Y: {1}", X, Y);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj is DPI)
            {
                DPI dpi = (DPI)obj;
                return X == dpi.X && Y == dpi.Y;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            // Builds the hash from the same two values that Equals compares, so equal DPI values
            // hash alike.
            return Tuple.Create(X, Y).GetHashCode();
        }

    }

}
