using System;
using System.Collections.Generic;
using System.Globalization;
using V5LiteCommon.Util;

namespace V5LiteCommon.Models
{
    /// <summary>
    /// ヘッドラインを表すクラスです。
    /// </summary>
    public class Headline
    {
        /// <summary>
        /// ステータスが正常を表す値。
        /// </summary>
        public const int StateOK = 200;
        /// <summary>
        /// 障害復旧を表す値。
        /// </summary>
        public const int StateProblemResolved = 205;
        /// <summary>
        /// 障害継続中を表す値。
        /// </summary>
        public const int StateProblemContinuing = 501;
        /// <summary>
        /// 障害復旧中かつDR用サーバが使用可能な状態を表す値。
        /// </summary>
        public const int StateProblemDRAvailable = 503;

        /// <summary>
        /// <see cref="HeadlineMessages"/>で使用する日本語のキー
        /// </summary>
        public const string HeadlineMessageKeyJa = "ja";
        /// <summary>
        /// <see cref="HeadlineMessages"/>で使用する英語のキー
        /// </summary>
        public const string HeadlineMessageKeyEn = "en";

        /// <summary>
        /// システム全体の現在の状態を数値化したもの。
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// State値が更新された時刻、タイムスタンプ形式。
        /// </summary>
        public long UpdatedAt { get; set; }

        /// <summary>
        /// <see cref="UpdatedAt"/> の値を変換し、世界協定時刻で保持する。
        /// </summary>
        public DateTime UpdatedAtUtc
        {
            // UpdatedAt is read as seconds since the Unix epoch, not milliseconds.
            get { return DateTimeUtil.FromUnixTimeSecondsToUtc(UpdatedAt); }
        }

        /// <summary>
        /// 主サーバー群のドメイン。
        /// </summary>
        public string PrimaryURL { get; set; }
        /// <summary>
        /// DR（予備）サーバー群のドメイン。
        /// </summary>
        public string SecondaryURL { get; set; }

        /// <summary>
        /// システム中に存在し得る障害のID。
        /// </summary>
        public string[] Incidents { get; set; }

        /// <summary>
        /// 情報ページのURL。
        /// </summary>
        public string InfoURL { get; set; }

        /// <summary>
        /// 各言語で表示されるヘッドラインのメッセージ。
        /// <see cref="HeadlineMessageKeyEn"/>、
        /// <see cref="HeadlineMessageKeyJa"/> を使用しアクセスすることが出来ます。
        /// </summary>
        /// <example>
        /// <code>
        /// {
        ///   "ja": "メッセージJa",
        ///   "en": "Message_En"
        /// }
        /// </code>
        /// </example>
        public Dictionary<string, string> HeadlineMessages { get; set; }


        /// <summary>
        /// <see cref="HeadlineMessages"/>からカルチャ情報を指定して、
        /// その情報に対応したヘッドラインのメッセージを返却する。
        /// 下記言語を指定するとき、<see cref="HeadlineMessages"/>中のキー名は左カラムのように置き換えられます。
        /// 日本語 --> <code>ja</code>
        /// 英語   --> <code>en</code>
        /// </summary>
        /// <param name="cultureInfo">取得したいメッセージの言語。</param>
        /// <returns>取得できた場合はメッセージを返却する。
        /// <see cref="HeadlineMessages"/>が null の場合は、空文字を返却する。
        /// </returns>
        public string GetHeadlineMessageForCulture(CultureInfo cultureInfo = null)
        {
            // A null map gives an empty string, but a missing key returns null.
            if (HeadlineMessages == null) { return String.Empty; }
            string key;
            // Only the ja-JP LCID selects the Japanese text; every other culture gets the "en"
            // entry.
            if (CultureUtil.GetLCID(cultureInfo) == CultureUtil.LCIDJaJp) { key = Headline.HeadlineMessageKeyJa; }
            else { key = Headline.HeadlineMessageKeyEn; }
            string ret;
            HeadlineMessages.TryGetValue(key, out ret);
            return ret;
        }
        
    }

    /// <summary>
    /// ヘッドラインに対して、何らかの操作や、比較を行うメソッドを保持するクラス
    /// </summary>
    public class HeadlineUtil
    {

        /// <summary>
        /// PrimaryURL に指定されたドメインが正しい　Url形式かどうかを判定する。
        /// </summary>
        /// <param name="headline"></param>
        /// <returns></returns>
        public static bool IsPrimaryURLValid(Headline headline)
        {
            if(headline == null) { return false; }

            Uri uri;
            // Only checks that the value parses as an absolute URI; any scheme passes, and null or
            // empty fails.
            if(Uri.TryCreate(headline.PrimaryURL, UriKind.Absolute, out uri) == false)
            {
                return false;
            }else { return true; }
        }

        /// <summary>
        /// 引数のヘッドラインのDR系 URLが正しい形式かどうかを判定。
        /// </summary>
        /// <param name="headline"></param>
        /// <returns></returns>
        public static bool IsSecondaryURLValid(Headline headline)
        {
            if (headline == null) { return false; }

            Uri uri;
            if (Uri.TryCreate(headline.SecondaryURL, UriKind.Absolute, out uri) == false)
            {
                return false;
            } else { return true; }
        }


        public static bool IsContainServerURL(Headline headline, String url)
        {
            if(headline == null) { return false; }

            // Exact, case-sensitive comparison, so a trailing slash or different case does not
            // match. url must not be null, or Equals throws.
            return url.Equals(headline.PrimaryURL) ||
                    url.Equals(headline.SecondaryURL);

        }

        /// <summary>
        /// 通信先ドメインの切替が必要なケースかどうかを判定する。
        /// 
        /// 現在は、ステータスが <code>Headline.StateProblemDRAvailable</code>で、
        /// SecondaryURLが不正なUrlではない場合、切替が必要と判定する。
        /// それ以外は、切替が不要と判定する。
        /// </summary>
        /// <param name="headline"></param>
        /// <returns></returns>
        public static bool IsSwitchingToDRRequired(Headline headline)
        {
            if(headline == null)
            {
                return false;
            }
            // Only state 503 with a parseable SecondaryURL switches; every other state, including
            // 501, stays on the primary.
            return headline.State == Headline.StateProblemDRAvailable && IsSecondaryURLValid(headline);
        }
    }
}
