/*
 * Reads x86 native std::string objects in place: CStr finds where the characters are stored, and
 * ToInt32 parses them as a decimal integer.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace libv5liteWrapper
{
    /// <summary>
    /// ネイティブ側 std::string (x86) の読み取り補助
    /// </summary>
    internal static unsafe class NativeStdString
    {
        /// <summary>
        /// 文字列本体の先頭アドレスを取得する
        /// 容量が16以上の場合はヒープ上の領域、それ以外は内部バッファを指す
        /// </summary>
        public static sbyte* CStr(void* str)
        {
            byte* p = (byte*)str;
            // The capacity sits at offset 20. A capacity of 16 or more means the first 4 bytes
            // point to text on the heap; a capacity of 15 means the text is in the inline buffer
            // at offset 0.
            if (*(uint*)(p + 20) >= 16u)
            {
                return *(sbyte**)p;
            }
            return (sbyte*)p;
        }

        /// <summary>
        /// 文字列を10進数の整数として解釈する
        /// </summary>
        public static int ToInt32(void* str)
        {
            string text = Utf8UnicodeConverter.ToUnicode(CStr(str));
            // Only an optional sign and leading digits are taken: " 42kg" gives 42, "kg" throws
            // FormatException, and numbers beyond int range make int.Parse throw
            // OverflowException.
            Match match = Regex.Match(text ?? string.Empty, @"^\s*[+-]?[0-9]+");
            if (!match.Success)
            {
                throw new FormatException();
            }
            return int.Parse(match.Value.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }
    }
}
