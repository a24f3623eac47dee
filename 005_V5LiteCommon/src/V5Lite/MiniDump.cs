/*
 * Writes a minidump of the current process through MiniDumpWriteDump into a given folder. First it
 * deletes older dumps with the same prefix, so that when the sweep succeeds no more than
 * NumOfDumpFilesToKeep remain once the new file exists. Write builds the exception-information
 * block, names the file from the prefix and the current time, and returns the native call's
 * success flag. The Option flags are passed straight through as the dump type.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.IO;
using V5LiteCommon;
using System.Linq;
using System.Text.RegularExpressions;

namespace V5Lite
{
    public static class MiniDump
    {
        /// <summary>
        /// 出力対象の情報
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms680519(v=vs.85).aspx
        /// </summary>
        [Flags]
        public enum Option : uint
        {
            /// <summary>
            /// The values mirror the Windows MINIDUMP_TYPE bit flags and are combined with |;
            /// Normal (0) adds no optional data.
            /// </summary>
            Normal = 0x00000000,
            WithDataSegs = 0x00000001,
            WithFullMemory = 0x00000002,
            WithHandleData = 0x00000004,
            FilterMemory = 0x00000008,
            ScanMemory = 0x00000010,
            WithUnloadedModules = 0x00000020,
            WithIndirectlyReferencedMemory = 0x00000040,
            FilterModulePaths = 0x00000080,
            WithProcessThreadData = 0x00000100,
            WithPrivateReadWriteMemory = 0x00000200,
            WithoutOptionalData = 0x00000400,
            WithFullMemoryInfo = 0x00000800,
            WithThreadInfo = 0x00001000,
            WithCodeSegs = 0x00002000,
            WithoutAuxiliaryState = 0x00004000,
            WithFullAuxiliaryState = 0x00008000,
            WithPrivateWriteCopyMemory = 0x00010000,
            IgnoreInaccessibleMemory = 0x00020000,
            /// <summary>
            /// ValidTypeFlags is every flag above ORed together (bits 0 to 17), not a dump type of
            /// its own.
            /// </summary>
            ValidTypeFlags = 0x0003ffff,
        };

        /// <summary>
        /// 例外発生時のメモリダンプ出力対応
        /// </summary>
        public enum ExceptionInfo
        {
            None,
            Present,
        };

        /// <summary>
        /// 古いDUMPファイルを5つを上限に削除する
        /// </summary>
        /// <param name="dir">ダンプファイル格納ディレクトリ</param>
        /// <param name="prefix">プレフィックス</param>
        private static void SweepOldDumps(string dir, string prefix)
        {
            try
            {
                // A missing folder throws here. The catch below then skips the sweep, and the
                // FileStream in Write throws instead.
                var files = Directory.GetFiles(Path.GetFullPath(dir));
                // The prefix goes into the regex as is, and the match is unanchored against full
                // paths. Any path containing the prefix, at least one more character and .dmp
                // counts.
                var pattern = String.Format(@".*{0}.+\.{1}", prefix, CustomConstants.DumpFileExt);
                var dumpFiles = files.Where(f => Regex.IsMatch(f, pattern));
                if (dumpFiles.Count() >= CustomConstants.NumOfDumpFilesToKeep)
                {
                    // Deletes enough files to leave room for the new dump. Example: 7 matching
                    // files with 5 to keep gives 7 - 5 + 1 = 3 deleted, leaving 4 plus the one
                    // about to be written.
                    var excessiveFiles = dumpFiles.Count() - CustomConstants.NumOfDumpFilesToKeep + 1;
                    // Ordering by full path sorts by the yyyyMMdd_HHmmss part when all files share
                    // the folder and prefix, so the oldest are deleted first.
                    dumpFiles.Select(d => d).OrderBy(d => d).Take(excessiveFiles).ToList().ForEach(f => File.Delete(Path.GetFullPath(f)));
                }
            }
            catch
            {
                // プロセス側には影響は出さない
            }
        }

        //-----------------------------------------------------------------------
        // Public methods.

        /// <summary>
        /// Write dump file.
        /// </summary>
        /// <param name="outputDir">ダンプファイル出力先の親ディレクトリのフルパス</param>
        /// <param name="prefix">ファイル名の文頭につける文字列</param>
        /// <param name="options">ダンプファイルに残すオプション情報のビットマップ</param>
        /// <param name="exceptionInfo">例外情報のオプション</param>
        /// <returns></returns>
        public static bool Write(string outputDir, string prefix, Option options, ExceptionInfo exceptionInfo)
        {
            // 古いDUMPファイルを5つを上限に削除する
            SweepOldDumps(outputDir, prefix);

            var currentProcess = Process.GetCurrentProcess();
            var currentProcessHandle = currentProcess.Handle;
            UInt32 currentProcessId = (UInt32)currentProcess.Id;

            Win32.MiniDumpExceptionInformation exceptionInfo1;    // dump with exception information.
            exceptionInfo1.ThreadId = Win32.GetCurrentThreadId();
            exceptionInfo1.ClientPointers = false;
            exceptionInfo1.ExceptionPointers = IntPtr.Zero;

            if (exceptionInfo == ExceptionInfo.Present)
            {
                // Outside an active exception handler, Marshal.GetExceptionPointers gives
                // IntPtr.Zero, and the branch below then writes the dump without exception
                // information.
                exceptionInfo1.ExceptionPointers = Marshal.GetExceptionPointers();
            }

            var result = false;
            var now = DateTime.Now;

            // VYWPF-15:MTGV5-61 ファイル名を日付毎にする
            // フォーマットを以下で固定する（他アプリのログ/ダンプファイルとも統一するため）
            // {PREFIX}{yyyyMMdd_HHmmss}.dmp
            var dumpFileName = String.Format("{0}{1}.{2}", prefix, now.ToString("yyyyMMdd_HHmmss"), CustomConstants.DumpFileExt);
  
            // The same prefix within the same second produces the same name, and FileMode.Create
            // overwrites that earlier file. The stream stays open until the native call has
            // written through its handle.
            using (FileStream fs = new FileStream(Path.GetFullPath(Path.Combine(outputDir, dumpFileName)), FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
            {
                var fileHandleSafe = fs.SafeFileHandle;

                // 例外情報ポインタがポインタ値がNULLの場合は渡さない
                if (exceptionInfo1.ExceptionPointers == IntPtr.Zero)
                {
                    result = Win32.MiniDumpWriteDump(
                        currentProcessHandle,
                        currentProcessId,
                        fileHandleSafe,
                        (uint)options,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        IntPtr.Zero
                    );
                }
                else
                {
                    // 例外情報ポインタがポインタ値がNULLではない場合
                    result = Win32.MiniDumpWriteDump(
                        currentProcessHandle,
                        currentProcessId,
                        fileHandleSafe,
                        (uint)options,
                        ref exceptionInfo1,
                        IntPtr.Zero,
                        IntPtr.Zero
                    );
                }
            }

            // false means the native write failed; the file created above is left in place either
            // way.
            return result;
        }

        /// <summary>
        /// Write dump file.
        /// </summary>
        /// <param name="outputDir">ダンプファイル出力先の親ディレクトリのフルパス</param>
        /// <param name="prefix">ファイル名の文頭につける文字列</param>
        /// <param name="dumpType">ダンプファイルに残すオプション情報のビットマップ</param>
        /// <returns></returns>
        public static bool Write(string outputDir, string prefix, Option dumpType)
        {
            // This overload never attaches exception information.
            return Write(outputDir, prefix, dumpType, ExceptionInfo.None);
        }

    }
}
