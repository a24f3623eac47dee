/*
 * MessageFormatter stores a composite format and a localized text and produces the final string by
 * placing that text at {0} and any extra values from {1} onward. MessageInfo is the title and body
 * pair that the error-message classes return; its properties are set only in its constructor.
 */
using System;
using System.Linq;

namespace V5Lite.Messages
{
    internal class MessageFormatter
    {
        private string Format { get; set; }

        private string Message { get; set; }

        /// <summary>
        /// 引数で指定した文字列を書式指定子とするMessageFormatterオブジェクトを生成します。
        /// </summary>
        /// <param name="format">書式指定子</param>
        /// <param name="message">エラーメッセージ</param>
        public MessageFormatter(string format, string message)
        {
            // Both arguments are checked once at construction, so a blank format or resource fails
            // when the owning static table is built rather than when a message is shown.
            if (string.IsNullOrWhiteSpace(format))
            {
                throw new System.ArgumentException("format is null or empty or whitespace.");
            }

            if (string.IsNullOrWhiteSpace(message))
            {
                throw new System.ArgumentException("localizedMessage is null or empty or whitespace.");
            }
            Format = format;
            Message = message;
        }

        /// <summary>
        /// コンストラクタで指定された書式指定子に対し、フォーマット化したメッセージを生成して返却します。
        /// </summary>
        /// <param name="additionalValues">書式指定子に埋め込む値</param>
        /// <returns>メッセージ情報</returns>
        public string FormatedMessage(params object[] additionalValues)
        {
            // Example: format "{0}\n{1}", text "A" and values ("B") give A, a newline, then B.
            // With format "{0}" the extra values are ignored, but a placeholder beyond the
            // supplied values throws FormatException.
            var args = (new object[] { Message }).Concat(additionalValues).ToArray();
            return string.Format(Format, args);
        }
    }

    /// <summary>
    /// 表示するメッセージ本文とメッセージタイトルを格納するクラスです。
    /// </summary>
    public class MessageInfo
    {
        /// <summary>
        /// メッセージのタイトル
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// メッセージの本文
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// メッセージのタイトル、本文を指定し、MessageInfo オブジェクトを初期化します。
        /// </summary>
        /// <param name="title">メッセージのタイトル</param>
        /// <param name="message">メッセージの本文</param>
        public MessageInfo(string title, string message)
        {
            Title = title;
            Message = message;
        }
    }
}
