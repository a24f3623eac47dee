/*
 * Event data for a transcription language update: a speech language type plus separate source and
 * translation language arrays, all set once and stored as given.
 */
using vrms5cli;
using Vrms5;

namespace V5Lite.Models
{
    /// <summary>
    /// 文字起こし言語情報の更新通知のイベント引数
    /// </summary>
    public class TranscribeSpeachLangUpdateArgs
    {
        public VM5SpeechLanguageType_tag Type { get; private set; }
        public V5TransSpeechLangCli[] SourceLangList { get; private set; }
        public V5TransSpeechLangCli[] TransLangList { get; private set; }

        public TranscribeSpeachLangUpdateArgs(VM5SpeechLanguageType_tag type, V5TransSpeechLangCli[] sourceLangList, V5TransSpeechLangCli[] transLangList)
        {
            this.Type = type;
            this.SourceLangList = sourceLangList;
            this.TransLangList = transLangList;
        }
    }
}
