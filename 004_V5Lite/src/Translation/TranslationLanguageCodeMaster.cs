/*
 * Caches the source and target language lists that the library reports for translation. Refresh
 * only sends a request for the normal speech language type. The answer comes back through the
 * TranscribeSpeachLangUpdate observable and is handled on the UI dispatcher. Each update rebuilds
 * both lists and the code-to-label map, which the getters and GetName then read. Until the first
 * update arrives, all three fields are unset.
 */
using libv5liteWrapper;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Reactive.Bindings.Extensions;
using V5Lite.Models;
using V5LiteCommon;
using V5LiteCommon.Properties;
using Vrms5;
using vrms5cli;
using Level = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite.Translation
{
	public class TranslationLanguageCodeMaster
	{
		public const string ToLangSelectVCode = "select";
		public const string ToLangCodeTranscription = "text";
		private ILibV5Lite libV5Lite;
		private Dictionary<string, string> lang;
		private List<TranslateLanguageCodeInfo> fromLang;
		private List<TranslateLanguageCodeInfo> toLang;
		RXLibVM5 RXLibVM5 { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="rxLibVM5"></param>
		public TranslationLanguageCodeMaster(RXLibVM5 rxLibVM5)
		{
			this.RXLibVM5 = rxLibVM5;
			this.libV5Lite = rxLibVM5.V5Library;
			// The handler runs on the UI dispatcher, so the fields are replaced on the UI thread
			// and never from the library's callback thread.
			this.RXLibVM5.TranslationFeature.TranscribeSpeachLangUpdate.ObserveOnUIDispatcher().Subscribe(OnTranscribeSpeachLangUpdate);
		}
		/// <summary>
		/// 現在使用できる言語のリストを取得する。
		/// </summary>
		public void Refresh()
		{
			Logging.Instance.Log(Level.DEBUG, "[In] TranslationLanguageCodeMaster.Refresh()");
			// Only the request is sent here; the cached lists change later, when the update event
			// reaches OnTranscribeSpeachLangUpdate.
			libV5Lite.SpeechLangGetRequest(VM5SpeechLanguageType_tag.VM5SpeechLanguageType_Normal);
			Logging.Instance.Log(Level.DEBUG, "[Out] TranslationLanguageCodeMaster.Refresh()");
		}
		/// <summary>
		/// 使用できる言語が更新された際に、更新後の情報を取得する。
		/// </summary>
		/// <param name="args"></param>
		public void OnTranscribeSpeachLangUpdate(TranscribeSpeachLangUpdateArgs args)
		{
			Logging.Instance.Log(Level.DEBUG, "[In] TranslationLanguageCodeMaster.OnTranscribeSpeachLangUpdate()");
			VM5SpeechLanguageType_tag type = args.Type;
			V5TransSpeechLangCli[] fromLang = args.SourceLangList;
			V5TransSpeechLangCli[] toLang = args.TransLangList;

			Logging.Instance.Log(Level.DEBUG, "From Language");
			// A new list is assigned instead of clearing the old one, so a list a caller got
			// earlier from GetFromLang keeps its old contents.
			this.fromLang = new List<TranslateLanguageCodeInfo>();
			for (int i = 0; i < fromLang.Length; i++)
			{
				// The log shows msApiCode first, but the constructor below takes evsatorCode
				// first, so the argument order differs between the two.
				string parameter = string.Format("{0}:{1}:{2}:{3}", fromLang[i].msApiCode, fromLang[i].evsatorCode, fromLang[i].label, fromLang[i].isWritingDirectionRightToLeft);
				Logging.Instance.Log(Level.DEBUG, parameter);
				this.fromLang.Add(new TranslateLanguageCodeInfo(fromLang[i].evsatorCode,
																fromLang[i].msApiCode,
																fromLang[i].label,
																fromLang[i].isWritingDirectionRightToLeft));
			}

			Logging.Instance.Log(Level.DEBUG, "To Language");
			this.toLang = new List<TranslateLanguageCodeInfo>();
			string selectLabel = string.Format("({0})", Resources.TRANSLATION_SELECT_LANGCODE);
			// The placeholder always takes index 0, so the list has one more entry than the server
			// list; for example, 3 target languages give 4 entries.
			this.toLang.Add(new TranslateLanguageCodeInfo(ToLangSelectVCode, string.Empty, selectLabel, false));
			for (int i = 0; i < toLang.Length; i++)
			{
				string parameter = string.Format("{0}:{1}:{2}:{3}", toLang[i].msApiCode, toLang[i].evsatorCode, toLang[i].label, toLang[i].isWritingDirectionRightToLeft);
				Logging.Instance.Log(Level.DEBUG, parameter);
				this.toLang.Add(new TranslateLanguageCodeInfo(toLang[i].evsatorCode,
															  toLang[i].msApiCode,
															  toLang[i].label,
															  toLang[i].isWritingDirectionRightToLeft));
			}

			// Keyed by evsatorCode and filled only from the server's target list, so GetName
			// resolves target codes but not source-only codes or the "select" entry. A duplicate
			// code keeps the label of its last occurrence.
			this.lang = new Dictionary<string, string>();
			for (int i = 0; i < toLang.Length; i++)
			{
				this.lang[toLang[i].evsatorCode] = toLang[i].label;
			}
			Logging.Instance.Log(Level.DEBUG, "[Out] TranslationLanguageCodeMaster.OnTranscribeSpeachLangUpdate()");
		}
		/// <summary>
		/// 翻訳元で設定されている言語情報とよみがな文字種別の組み合わせリストを返却する。
		/// </summary>
		public List<TranslateLanguageCodeInfo> GetFromLang()
		{
			// Returns the cached reference itself, which is null before the first update.
			return this.fromLang;
		}
		/// <summary>
		/// 翻訳先で設定されている言語情報とよみがな文字種別の組み合わせリストを返却する。
		/// </summary>
		public List<TranslateLanguageCodeInfo> GetToLang()
		{
			// The first entry is the "select" placeholder, not a real language.
			return this.toLang;
		}
		/// <summary>
		/// 引数の言語コードと共有されている言語情報リストの名称を返却する。
		/// </summary>
		/// <param name="langVCode">LangCode</param>
		/// <returns></returns>
		public string GetName(string langVCode)
		{
			// Null or empty codes return an empty string without using the map.
			if (string.IsNullOrEmpty(langVCode))
			{
				return string.Empty;
			}

			string result = string.Empty;
			// This needs the map built by a first update; a code not in it returns an empty
			// string.
			if (this.lang.ContainsKey(langVCode))
			{
				result = this.lang[langVCode];
			}
			return result;
		}
	}
}
