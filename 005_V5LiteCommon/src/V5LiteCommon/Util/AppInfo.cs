/*
 * Returns the file version stored in the version resource of the assembly that contains this code,
 * read through that assembly's location on disk.
 */
using System.Diagnostics;
using System.Reflection;

namespace V5LiteCommon.Util {
    /// <summary>
    /// アプリケーションの情報を取得するユーティリティ
    /// </summary>
    public class AppInfo {
        /// <summary>
        /// バージョン文字列を取得する
        /// </summary>
        /// <returns></returns>
        public static string GetVersionString() {
            return FileVersionInfo
                .GetVersionInfo(Assembly.GetExecutingAssembly().Location)
                .FileVersion;
        }
    }
}
