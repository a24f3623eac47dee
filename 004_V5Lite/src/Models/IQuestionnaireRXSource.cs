using System;
using System.Reactive;

namespace V5Lite.Models
{
    /// <summary>
    /// このシグナルに関して行いたい処理に合うインターフェースを選択してください。
    /// メソッドのコメントを参照して使用方法を把握したあと、使ってください。
    /// ***アンケート***機能に関するシグナル一覧
    /// 各シグナルプロパティに処理登録・購読停止メソッドを実装することも可能になっています。
    /// インターフェースで機能制限したくない場合は以下のプロパティを参照してください。
    /// </summary>
    public interface IQuestionnaireRXSource
    {
        /// <summary>
		/// アンケート作成失敗時
		/// </summary>
        IObservable<global::V5ErrorInfoCli> CreateQuestionnaireIsFailed { get; }

        /// <summary>
		/// アンケート作成成功時
		/// </summary>
        IObservable<string> CreateQuestionnaireIsSuccess { get; }

        /// <summary>
		/// アンケート詳細取得失敗時
		/// </summary>
        IObservable<global::V5ErrorInfoCli> QuestionnaireDetailIsFailed { get; }

        /// <summary>
		/// アンケート詳細取得成功時
		/// </summary>
        IObservable<QuestionnaireDetailIsSuccessArgs> QuestionnaireDetailIsSuccess { get; }

        /// <summary>
		/// アンケートギャラリー取得失敗時
		/// </summary>
        IObservable<global::V5ErrorInfoCli> QuestionnaireListIsFailed { get; }

        /// <summary>
		/// アンケートギャラリー取得成功時
		/// </summary>
        IObservable<Vrms5.Enquete[]> QuestionnaireListIsSuccess { get; }

        /// <summary>
		/// アンケート集計通知（集計まで完了）
		/// </summary>
        IObservable<QuestionnaireAnswerAggregateArgs> QuestionnaireAnswerAggregate { get; }

        /// <summary>
		/// アンケート集計通知（集計で詳細が取れた時）
		/// </summary>
        IObservable<QuestionnaireAnswerAggregateForQuestionerArgs> QuestionnaireAnswerAggregateForQuestioner { get; }

        /// <summary>
		/// アンケート集計通知（集計終了）
		/// </summary>
        IObservable<Unit> QuestionnaireAggregateEnd { get; }

        /// <summary>
		/// アンケート回答終了通知
		/// </summary>
        IObservable<string> QuestionnaireAnswerFinish { get; }

        /// <summary>
		/// アンケート回答中断通知
		/// </summary>
        IObservable<string> QuestionnaireAnswerPause { get; }

        /// <summary>
		/// アンケート回答再開通知
		/// </summary>
        IObservable<QuestionnaireAnswerResumeArgs> QuestionnaireAnswerResume { get; }

        /// <summary>
		/// アンケート解答開始通知
		/// </summary>
        IObservable<QuestionnaireQuestionStartArgs> QuestionnaireQuestionStart { get; }
    }
}
