/*
 * Republishes questionnaire events from an IQuestionnaireRXSource so that subscribers receive them
 * on the UI dispatcher. Each public observable wraps the matching source stream unchanged,
 * covering creation, detail and list results with their failure streams, answer aggregation and
 * its end, and answer finish, pause, resume and question start. Nothing is subscribed in this
 * class; each wrapper subscribes to the source only when a consumer subscribes to it, and each
 * consumer gets its own subscription.
 */
using Reactive.Bindings.Extensions;
using System;
using Reactive.Bindings;
using V5Lite.Questionnaire;
using System.Reactive.Disposables;
using System.Reactive;

namespace V5Lite.Models
{
	/// <summary>
	/// 質問紙機能モデルクラス
	/// </summary>
	public class QuestionnaireFeature : IDisposable
	{
		/// <summary>
		/// Failure streams carry a V5ErrorInfoCli, while each success or progress stream carries
		/// its own payload type.
		/// </summary>
		public IObservable<V5ErrorInfoCli> CreateQuestionnaireIsFailed { get; private set; }
		public IObservable<string> CreateQuestionnaireIsSuccess { get; private set; }
		public IObservable<V5ErrorInfoCli> QuestionnaireDetailIsFailed { get; private set; }
		public IObservable<QuestionnaireDetailIsSuccessArgs> QuestionnaireDetailIsSuccess { get; private set; }
		public IObservable<V5ErrorInfoCli> QuestionnaireListIsFailed { get; private set; }
		public IObservable<Vrms5.Enquete[]> QuestionnaireListIsSuccess { get; private set; }
		public IObservable<QuestionnaireAnswerAggregateArgs> QuestionnaireAnswerAggregate { get; private set; }
		public IObservable<QuestionnaireAnswerAggregateForQuestionerArgs> QuestionnaireAnswerAggregateForQuestioner { get; private set; }
		public IObservable<Unit> QuestionnaireAggregateEnd { get; private set; }
		public IObservable<string> QuestionnaireAnswerFinish { get; private set; }
		public IObservable<string> QuestionnaireAnswerPause { get; private set; }
		public IObservable<QuestionnaireAnswerResumeArgs> QuestionnaireAnswerResume { get; private set; }
		public IObservable<QuestionnaireQuestionStartArgs> QuestionnaireQuestionStart { get; private set; }

		/// <summary>
		/// Set once in the constructor; all thirteen public streams are derived from it.
		/// </summary>
		private IQuestionnaireRXSource RXSource { get; set; }
		CompositeDisposable Disposable { get; } = new CompositeDisposable();

		/// <summary>
		/// rxSource must not be null, or the first property access in the body throws a
		/// NullReferenceException.
		/// </summary>
		public QuestionnaireFeature(IQuestionnaireRXSource rxSource)
		{
			this.RXSource = rxSource;

			// ObserveOnUIDispatcher changes only the thread on which OnNext, OnError and
			// OnCompleted are delivered; the values themselves pass through as they are.
			this.CreateQuestionnaireIsFailed = this.RXSource.CreateQuestionnaireIsFailed.ObserveOnUIDispatcher();
			this.CreateQuestionnaireIsSuccess = this.RXSource.CreateQuestionnaireIsSuccess.ObserveOnUIDispatcher();
			this.QuestionnaireDetailIsFailed = this.RXSource.QuestionnaireDetailIsFailed.ObserveOnUIDispatcher();
			this.QuestionnaireDetailIsSuccess = this.RXSource.QuestionnaireDetailIsSuccess.ObserveOnUIDispatcher();
			this.QuestionnaireListIsFailed = this.RXSource.QuestionnaireListIsFailed.ObserveOnUIDispatcher();
			this.QuestionnaireListIsSuccess = this.RXSource.QuestionnaireListIsSuccess.ObserveOnUIDispatcher();
			this.QuestionnaireAnswerAggregate = this.RXSource.QuestionnaireAnswerAggregate.ObserveOnUIDispatcher();
			this.QuestionnaireAnswerAggregateForQuestioner = this.RXSource.QuestionnaireAnswerAggregateForQuestioner.ObserveOnUIDispatcher();
			this.QuestionnaireAggregateEnd = this.RXSource.QuestionnaireAggregateEnd.ObserveOnUIDispatcher();
			this.QuestionnaireAnswerFinish = this.RXSource.QuestionnaireAnswerFinish.ObserveOnUIDispatcher();
			this.QuestionnaireAnswerPause = this.RXSource.QuestionnaireAnswerPause.ObserveOnUIDispatcher();
			this.QuestionnaireAnswerResume = this.RXSource.QuestionnaireAnswerResume.ObserveOnUIDispatcher();
			this.QuestionnaireQuestionStart = this.RXSource.QuestionnaireQuestionStart.ObserveOnUIDispatcher();
		}

		/// <summary>
		/// デスクトラクタ
		/// </summary>
		~QuestionnaireFeature() => this.Dispose(false);
		/// <summary>
		/// リソース開放
		/// </summary>
		public void Dispose() => this.Dispose(true);
		/// <summary>
		/// リソース開放
		/// </summary>
		/// <param name="diposing">ユーザーコードからのリソース開放かどうか</param>
		protected virtual void Dispose(bool diposing)
		{
			// Managed resources are released only when Dispose is called from user code; the
			// finalizer passes false and does nothing.
			if (diposing)
			{
				this.Disposable.Dispose();
			}
		}
	}
}
