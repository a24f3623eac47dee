/*
 * Joins folder, file and URL pieces with a single separator (backslash for file system paths,
 * slash for URLs) and creates folders on demand. The three public join methods all go through
 * GetPath, which strips one separator from each side of the seam and optionally appends one at the
 * end.
 */
using System;
using System.IO;

namespace V5Lite
{
    public static class PathTool
    {
        private const string FolderBackSlash = @"\";
        private const string UrlBackSlash = @"/";

        /// <summary>
        /// 末尾にバックスラッシュがついていなければつけた文字列を返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string AppendBackSlashIfNotEndWith(string path)
        {
            string newPath = path;
            // path must be non-null; EndsWith on null throws.
            if (!newPath.EndsWith(FolderBackSlash))
            {
                newPath += FolderBackSlash;
            }
            return newPath;
        }

        /// <summary>
        /// フォルダを作成する
        /// </summary>
        /// <param name="folder">作成するディレクトリ</param>
        public static void PrepareFolder(string folder)
        {
            if(!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// フォルダパスを取得する。
        /// スラッシュ(または\) が重複するのを防く
        ///
        /// (Ex.1)
        /// baseFolder = "C:\\Documents and Settings\\All Users\\Application Data\\EVSATOR\\V5Lite"
        /// file = "Log\\"
        /// => "C:\\Documents and Settings\\All Users\\Application Data\\EVSATOR\\V5Lite\\Log"
        ///
        /// (Ex.2)
        /// baseFolder = "C:\\Documents and Settings\\All Users\\Application Data\\EVSATOR\\V5Lite\\"
        /// file = "\\Log"
        /// => "C:\\Documents and Settings\\All Users\\Application Data\\EVSATOR\\V5Lite\\Log"
        /// </summary>
        /// <param name="baseFolder"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public static string GetFilePath(string baseFolder, string file)
        {
            return GetPath(FolderBackSlash, baseFolder, file, false);
        }

        public static string GetFolderPath(string baseFolder, string folder, bool endWithSlash)
        {
            return GetPath(FolderBackSlash, baseFolder, folder, endWithSlash);
        }

        public static string GetUrlPath(string basePath, string addPath, bool endWithSlash)
        {
            return GetPath(UrlBackSlash, basePath, addPath, endWithSlash);
        }

        private static string GetPath(string slash, string basePath, string addPath, bool endWithSlash)
        {
            if (basePath == null || addPath == null)
            {
                return null;
            }
            // Only one separator is removed per side. Example: GetFolderPath(C:\A\, \B\, true)
            // gives C:\A + \ + B, and then \ is appended for C:\A\B\. A base ending in two
            // backslashes would keep one of them.
            string path = TrimEnd(basePath, slash) + slash + Trim(addPath, slash);
            // A result that already ends in a separator, such as when addPath is empty, gets no
            // second one.
            if(!path.EndsWith(slash) & endWithSlash)
            {
                path += slash;
            }
            return path;
        }

        private static string TrimStart(string path, string str)
        {
            string newPath = path;
            if (path.StartsWith(str))
            {
                // Substring(1) here and Length - 1 below rely on the separator being one
                // character, which both constants are.
                newPath = path.Substring(1);
            }
            return newPath;
        }

        private static string TrimEnd(string path, string str)
        {
            string newPath = path;
            if (path.EndsWith(str))
            {
                newPath = path.Substring(0, path.Length - 1);
            }
            return newPath;
        }

        private static string Trim(string path, string str)
        {
            return TrimEnd(TrimStart(path, str), str);
        }
    }
}
