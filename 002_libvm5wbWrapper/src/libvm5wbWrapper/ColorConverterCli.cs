/*
 * Converts between a packed 0xRRGGBBAA unsigned integer and a WPF Color. NativeValueHelper
 * forwards the copy and destroy of a 4-byte native value to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using vrms5.core.whiteboard;
using libvm5wbWrapper;
using System.Windows;
using System.Windows.Media;
namespace libvm5wbWrapper
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct NativeValueHelper
    {
        public static unsafe void CopyValue(NativeValueHelper* target, NativeValueHelper* source)
        {
            Module1.CopyNativeValue((msclr.NativeValue*)target, (msclr.NativeValue*)source);
        }
        public static unsafe void DestroyValue(NativeValueHelper* target)
        {
            Module1.DestroyNativeValue((msclr.NativeValue*)target);
        }
    }
    /// <summary>
    /// Color <==> uint
    /// </summary>
    public class ColorConverterCli
    {
        /// <summary>
        /// Example: 0x11223344 gives R=0x11, G=0x22, B=0x33 and A=0x44; FromArgb takes alpha first,
        /// so the low byte is passed first.
        /// </summary>
        public static Color ToColor(uint rgba)
        {
            // 0xRRGGBBAA
            // argbで出力
            return Color.FromArgb((byte)(rgba & 0xff), (byte)((rgba >> 24) & 0xff), (byte)((rgba >> 16) & 0xff), (byte)((rgba >> 8) & 0xff));
        }
        public static uint ToRgba(Color color)
        {
            // This inverts ToColor by shifting each channel back to its byte slot, so
            // ToRgba(ToColor(0x11223344)) returns 0x11223344.
            return (uint)(color.A | (color.R << 24) | (color.G << 16) | (color.B << 8));
        }

        /// <summary>
        /// default constructor
        /// </summary>
        private ColorConverterCli()
        {
        }
    }
}
