using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using V5LiteCommon.Util;

namespace V5LiteCommon.Models
{
    /// <summary>
    /// 現在発生している障害の内容とその解決状況を管理します。
    /// </summary>
    /// <example>
    /// <code>
    /// {
    ///  "id": "1",
    ///  "revision": 1,
    ///  "state": 200,
    ///  "level": "critical",
    ///  "is_shown": false,
    ///  "created_at": 1213113299,
    ///  "updated_at": 1234141423,
    ///  "title":{
    ///  "ja":"title",
    ///  "en":"title_en"
    ///  },
    /// "description":{
    /// "ja":"This is a test demo .\nThis is line 2\nThis is line 3\nThis is line 4\n",
    /// "en":"\\u897F\\u65E5\\u672C\\u3067\\u901A\\u4FE1\\u969C\\u5BB3\\n\\u767A\\u751F\\u3057\\u3066\\u3044\\u308B\\u56DE\\u7DDA\\u3082\\u3042\\u308A\\u307E\\u3059\\u3002\\n"
    /// }
    /// }
    /// </code>
    /// </example>
    public class IncidentInfo
    {
        /// <summary>
        /// ステータスが障害復旧を表す値。
        /// </summary>
        public const int StateProblemResolved = 205;
        /// <summary>
        /// ステータスが障害継続中を表す値。
        /// </summary>
        public const int StateProblemContinuing = 501;
        /// <summary>
        /// ステータスが障害復旧予定時間内か、障害復旧後10分以内で、かつDR用のサーバが使用可能な状態を表す値。
        /// </summary>
        public const int StateProblemDRAvailable = 503;

        /// <summary>
        /// <see cref="Title"/>で使用する日本語のキー
        /// </summary>
        public const string TitleKeyJa = "ja";
        /// <summary>
        /// <see cref="Title"/>で使用する英語のキー
        /// </summary>
        public const string TitleKeyEn = "en";

        /// <summary>
        /// <see cref="Description"/>で使用する日本語のキー
        /// </summary>
        public const string DescriptionKeyJa = "ja";
        /// <summary>
        /// <see cref="Description"/>で使用する英語のキー
        /// </summary>
        public const string DescriptionKeyEn = "en";

        /// <summary>
        /// 障害を一意に特定するためのID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 同一IDの障害に対して、改訂などがおこなわれた場合にこの値が増加する。
        /// </summary>
        public int Revision { get; set; }
        /// <summary>
        /// 障害の現在のステータスを数値化したもの<br />
        /// 100 ~ 599　の範囲の整数を使ってください。<br />
        /// 値自体には特別な意味はありませんが、 以下のルールに基づいた値を推奨します：<br />
        /// 200     EMPTYの運用（障害情報が用意されてあるが、実際には何も発生していない場合）に利用する。<br />
        /// 205     障害復旧後 10分間の表示 <br />
        /// 501     障害継続中 <br />
        /// 503     障害復旧予定時間内か、障害復旧後10分以内で、かつDR用のサーバが使用可能
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// システム全体の障害レベル。<br />
        /// 以下の値を使ってください：<br />
        /// critical -- 重大な障害<br />
        /// popular  -- 軽微な障害<br />
        /// info     -- 一切影響がない参考情報<br />
        /// </summary>
        public string Level { get; set; }
        /// <summary>
        /// 作成日時。<br />
        /// この値は UnixEpoch からの秒数のタイムスタンプです。
        /// </summary>
        public long CreatedAt { get; set; }

        /// <summary>
        /// Derived value, excluded from JSON, so stored files round-trip only the raw seconds.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTime CreatedAtUtc
        {
            // CreatedAt is read as seconds since the Unix epoch.
            get { return DateTimeUtil.FromUnixTimeSecondsToUtc(this.CreatedAt); }
        }

        /// <summary>
        /// 最終更新日時。<br />
        /// この値は UnixEpoch からの秒数のタイムスタンプです。
        /// </summary>
        public long UpdatedAt { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public DateTime UpdatedAtUtc
        {
            get { return DateTimeUtil.FromUnixTimeSecondsToUtc(this.UpdatedAt); }
        }

        /// <summary>
        /// 障害のタイトル。
        /// 各言語でのタイトルを含んだハッシュ値。
        /// 利用可能なキーは、このクラスの定数 Title*** を参照してください。
        /// </summary>
        /// <example> 
        /// <code>
        /// { 
        ///   "ja" : "ポータルが繋がらない现象",
        ///   "en" : "Site down."
        /// }
        /// </code>
        /// </example>
        public Dictionary<string, string> Title { get; set; }
        /// <summary>
        /// <see cref="Title"/>からカルチャ情報を指定して、
        /// その情報に対応したメッセージを返却する。
        /// 下記言語を指定するとき、<see cref="Title"/>中のキー名は左カラムのように置き換えられます。
        /// 日本語 --> <code>ja</code>
        /// 英語   --> <code>en</code>
        /// </summary>
        /// <param name="cultureInfo">取得したいメッセージの言語。</param>
        /// <returns>取得できた場合はメッセージを返却する。
        /// <see cref="Title"/>が null の場合は、空文字を返却する。
        /// </returns>
        public string GetTitleForCulture(CultureInfo cultureInfo = null)
        {
            // Same culture rule as the headline: ja-JP selects "ja", any other culture "en". A
            // missing key returns null, not an empty string.
            if (Title == null) { return String.Empty;}
            string key;
            if (CultureUtil.GetLCID(cultureInfo) == CultureUtil.LCIDJaJp){ key = TitleKeyJa; }
            else{ key = TitleKeyEn; }
            string ret;
            Title.TryGetValue(key, out ret);
            return ret;
        }

        /// <summary>
        /// 障害の説明。
        /// 各言語での説明を含んだハッシュ値。
        /// 利用可能なキーは、このクラスの定数 Description*** を参照してください。
        /// </summary>
        /// <example> 
        /// <code>
        /// {"ja":"This is a test demo .\nThis is line 2\nThis is line 3\nThis is line 4\n",
        /// "en":"\\u897F\\u65E5\\u672C\\u3067\\u901A\\u4FE1\\u969C\\u5BB3\\n\\u767A\\u751F\\u3057\\u3066\\u3044\\u308B\\u56DE\\u7DDA\\u3082\\u3042\\u308A\\u307E\\u3059\\u3002\\n"}
        /// </code>
        /// </example>
        public Dictionary<string, string> Description { get; set; }
        /// <summary>
        /// <see cref="Description"/>からカルチャ情報を指定して、
        /// その情報に対応したメッセージを [Regex.Unescape] でエスケープ解除して返却する。
        /// 下記言語を指定するとき、<see cref="Description"/>中のキー名は左カラムのように置き換えられます。
        /// 日本語 --> <code>ja</code>
        /// 英語   --> <code>en</code>
        /// </summary>
        /// <param name="cultureInfo">取得したいメッセージの言語。</param>
        /// <returns>取得できた場合はエスケープ解除したメッセージを返却する。
        /// 取得できない場合は、空文字を返却する。
        /// エスケープ解除に失敗した場合は、取得したメッセージをそのまま返却する。
        /// </returns>
        public string GetUnescapedDescriptionForCulture(CultureInfo cultureInfo = null)
        {
            if (Description == null) { return String.Empty; }
            string key;
            if (CultureUtil.GetLCID(cultureInfo) == CultureUtil.LCIDJaJp) { key = DescriptionKeyJa; }
            else { key = DescriptionKeyEn; }
            string ret;
            // A missing key leaves ret null, which the next check turns into an empty string.
            Description.TryGetValue(key, out ret);

            if(String.IsNullOrEmpty(ret)) { return String.Empty; }
            try
            {
                return Regex.Unescape(ret);
            }
            catch(ArgumentException)
            {
                // 失敗したら そのまま返却する。
                return ret;
            }
        }
        
        /// <summary>
        ///  Trueの時のみ表示し、Falseのときは表示されない。
        /// </summary>
        public bool IsShown { get; set; }
    }
}
