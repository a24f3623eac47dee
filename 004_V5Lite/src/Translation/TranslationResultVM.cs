/*
 * Builds the translation log list for the view from batches that the library pushes through
 * TranscribeLogUpdate. Each speech entry becomes an item with the recognised text, the translated
 * text and an hour-and-minute time. Each state entry becomes a notification line that says who
 * started, stopped or changed translation, and for which language pair. After each batch, and on
 * each refresh request from the view, OnRefreshCommand fires only while the library's latest-mode
 * flag is on. All subscriptions and commands are collected in one CompositeDisposable, which
 * Dispose releases.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using V5Lite.Models;

namespace V5Lite.Translation
{
    /// <summary>
    /// 翻訳ログの説明モデルです。
    /// </summary>
    internal class TranslationResultVM : BindableBase, IDisposable
    {
        #region Property

        private TranslationLanguageCodeMaster langMaster;

        /// <summary>
        /// 翻訳ログを取得する。
        /// </summary>
        private ObservableCollection<TranslationResultItem> translationResult;
        /// <summary>
        /// Exposes the same collection instance for binding. This class only appends to it.
        /// </summary>
        public ObservableCollection<TranslationResultItem> TranslationResult { get { return this.translationResult; } }

        /// <summary>
        /// RXLibVM5
        /// </summary>
        private RXLibVM5 RXLibVM5 { get; set; }

        /// <summary>
        /// Executed toward the view after a log batch or an accepted refresh request, but only
        /// while latest mode is on.
        /// </summary>
        public ReactiveCommand OnRefreshCommand { get; private set; }

        /// <summary>
        /// The private inbound command behind Refresh. Its executions pass through the latest-mode
        /// filter below before they reach OnRefreshCommand.
        /// </summary>
        private ReactiveCommand OnRefreshRequestFromViewCommand { get; set; }

        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        #endregion

        #region Constractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TranslationResultVM(RXLibVM5 rxLibVM5, TranslationLanguageCodeMaster langMaster)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "[In] TranslationResultVM");

            this.langMaster = langMaster;

            RXLibVM5 = rxLibVM5;

            // 翻訳ログを取得するリストを生成
            translationResult = new ObservableCollection<TranslationResultItem>();

            // ライブラリから翻訳ログが飛んでくるのを購読
            RXLibVM5.TranslationFeature.TranscribeLogUpdate.Subscribe(OnTranscribeLogUpdate).AddTo(Disposable);

            OnRefreshCommand = new ReactiveCommand().AddTo(Disposable);
            OnRefreshRequestFromViewCommand = new ReactiveCommand().AddTo(Disposable);

            // Refreshリクエストを取得し、状態がLatestModeの時にRefeshを通知する。
            OnRefreshRequestFromViewCommand.Where(_ => RXLibVM5.TranslationFeature.IsShowLatestMode.Value).Subscribe(_ =>
            {
                OnRefreshCommand.Execute();
            }).AddTo(Disposable);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "[Out] TranslationResultVM");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~TranslationResultVM()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "[In] ~TranslationResultVM");

            // The finalizer passes false, so it does not touch Disposable. Only an explicit
            // Dispose releases the subscriptions and commands.
            Dispose(false);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "[Out] ~TranslationResultVM");
        }

        #endregion

        #region Method

        /// <summary>
        /// インスタンスが使用していたメモリの解放。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 確保していたリソースをメモリから解放する。
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// 翻訳ログを表示する処理を初期化します。
        /// </summary>
        public void SetIsShowLatestMode(bool isShowLatestMode)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "[In] TranslationResultVM.SetIsShowLatestMode");

            // This only forwards the flag to the library feature. The refresh checks in this class
            // read IsShowLatestMode from that same feature.
            RXLibVM5.TranslationFeature.SetIsShowLatestMode(isShowLatestMode);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "[Out] TranslationResultVM.SetIsShowLatestMode");
        }

        /// <summary>
        /// 表示しているリストのリフレッシュを依頼します。
        /// </summary>
        public void Refresh()
        {
            OnRefreshRequestFromViewCommand.Execute();
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// ライブラリから翻訳ログが飛んできました。
        /// </summary>
        public void OnTranscribeLogUpdate(object[] logs)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "[In] TranslationResultVM.OnTranscribeLogUpdate()");

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() logsIsNull:{0}", (logs == null));
            // The handler needs a non-null array, because Length is read here and again in the
            // loop condition.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() logsNum:{0}", logs.Length);

            for (int i = 0; i < logs.Length; i++)
            {
                // Entries that are neither speech nor state logs are skipped without a log line.
                if (logs[i] is Vrms5.V5TransSpeechInfoCli)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() speechInfo");

                    Vrms5.V5TransSpeechInfoCli speechInfo = (Vrms5.V5TransSpeechInfoCli)logs[i];

                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() speechInfo isNull:{0}", (speechInfo == null));

                    // 時間を調整する
                    // そのまま表示すると以下な感じになってしまう
                    // 2015/09/07 20:32:12 +0900 
                    // 時刻だけ取りたい
                    string timeStamp = UnixTimeHelperStatic.FromUnixTime(speechInfo.timestamp).ToString("HH:mm");

                    // 翻訳の結果が存在するかどうかを確認する
                    bool isTranslating = false;
                    string translation = null;
                    bool isTranslationRightToLeft = false;

                    // A speech entry with no target side is added as untranslated: isTranslating
                    // is false, the translation is null and the direction is left-to-right. The
                    // source side is read without a check, so each speech entry needs from to be
                    // set.
                    if (speechInfo.to != null)
                    {
                        isTranslating = true;
                        translation = speechInfo.to.message;
                        isTranslationRightToLeft = speechInfo.to.isWritingDirectionRightToLeft;
                    }

                    // 翻訳結果のモデルを追加
                    translationResult.Add(new TranslationResultItem(speechInfo.displayName, timeStamp, isTranslating, speechInfo.from.message, speechInfo.from.isWritingDirectionRightToLeft, translation, isTranslationRightToLeft));

                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() speechInfo Done");
                }
                else if (logs[i] is Vrms5.V5TransStateLogInfoCli)
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() stateLog");

                    Vrms5.V5TransStateLogInfoCli stateLog = (Vrms5.V5TransStateLogInfoCli)logs[i];

                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() stateLog isNull:{0}", (stateLog == null));

                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() stateLog.to isNull:{0}", (stateLog.to == null));

                    // 操作した人
                    string from = stateLog.from.displayName;

                    // 操作した相手・自分 表示名を取る
                    string to = (stateLog.to != null) ? stateLog.to.displayName : string.Empty;
                    string translationLang = string.Empty;
                    string toVCode = string.Empty;

                    // When there is no target, or its code is empty, toVCode stays empty and is
                    // passed unchanged to GetName below.
                    if ((stateLog.to != null) && (string.IsNullOrEmpty(stateLog.to.evsatorCode) == false))
                    {
                        toVCode = stateLog.to.evsatorCode;
                    }

                    // Builds the language suffix. For example, the names A and B give " - A > B".
                    // The start and change messages use it; the stop message does not.
                    translationLang = string.Format(" - {0} > {1}", langMaster.GetName(stateLog.from.evsatorCode), langMaster.GetName(toVCode));

                    // An operation type other than the three cases below leaves txt empty, and a
                    // notification item with that empty text is still added.
                    string txt = string.Empty;
                    switch (stateLog.type)
                    {
                        case vrms5cli.VM5TransOperationType_tag.V5TransOperationTypeStart:
                            txt = string.Format(V5LiteCommon.Properties.Resources.TRANSLATION_START_MESSAGE, from, to, translationLang);
                            break;
                        case vrms5cli.VM5TransOperationType_tag.V5TransOperationTypeStop:
                            txt = string.Format(V5LiteCommon.Properties.Resources.TRANSLATION_STOP_MESSAGE, from, to);
                            break;
                        case vrms5cli.VM5TransOperationType_tag.V5TransOperationTypeChange:
                            txt = string.Format(V5LiteCommon.Properties.Resources.TRANSLATION_CHANGE_MESSAGE, from, to, translationLang);
                            break;
                    }

                    translationResult.Add(new TranslationResultItem(txt));

                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "TranslationResultVM.OnTranscribeLogUpdate() stateLog Done");
                }
            }

            // Raised once after the whole batch, in addition to the collection's own change event
            // for each item. The refresh below uses the same latest-mode condition as the request
            // path.
            RaisePropertyChanged("TranslationResult");

            // LastMode
            if (RXLibVM5.TranslationFeature.IsShowLatestMode.Value)
            {
                // リフレッシュを行う。
                // View にRefresh命令を出す
                OnRefreshCommand.Execute();
            }

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "[Out] TranslationResultVM.OnTranscribeLogUpdate()");
        }

        #endregion
    }
}
