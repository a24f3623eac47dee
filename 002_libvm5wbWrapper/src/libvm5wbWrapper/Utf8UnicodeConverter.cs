/*
 * Turns a native, NUL-terminated UTF-8 byte string into a .NET string, and returns an empty string
 * for a null pointer.
 */
namespace libvm5wbWrapper
{
    /// <summary>
    /// ネイティブ側の UTF-8 文字列（NUL 終端）を .NET の文字列に変換する。
    /// </summary>
    internal static class Utf8UnicodeConverter
    {
        public static unsafe string ToUnicode(sbyte* text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            int length = 0;
            // This counts bytes up to the terminating zero, not characters; the UTF-8 decoder then
            // joins multi-byte sequences into characters.
            while (text[length] != 0)
            {
                length++;
            }
            return new string(text, 0, length, System.Text.Encoding.UTF8);
        }
    }
}
