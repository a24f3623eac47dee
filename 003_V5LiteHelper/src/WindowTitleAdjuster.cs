namespace V5LiteHelper
{
    /// <summary>
    /// タイトルのアドジャスター
    /// </summary>
    public static class WindowTitleAdjuster
    {
        /// <summary>
        /// Formatted window title.
        /// </summary>
        /// <param name="format">format</param>
        /// <returns>Formatted window title.</returns>
        public static string CreateWindowTitle(string format)
        {
            // The suffix resource is filled with the product label and then inserted into the
            // caller's format at {0}. A format without {0} drops the suffix.
            string windowSuffix = string.Format(V5LiteCommon.Properties.Resources.LABEL_WINDOW_SUFFIX, V5LiteCommon.Properties.Resources.LABEL_V5_LITE);
            return string.Format(format, windowSuffix);
        }
    }
}
