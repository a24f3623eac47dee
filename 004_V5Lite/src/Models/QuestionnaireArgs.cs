/*
 * Event argument classes for the questionnaire flow: detail fetched, aggregate results, the
 * questioner's aggregate view, resume and start. Each is a read-only snapshot. All values are set
 * once in the constructor and exposed through private setters. Arrays are kept as the same
 * references that were passed in.
 */
using Vrms5;

namespace V5Lite.Models
{
    /// <summary>
    /// アンケート詳細（設問と選択肢）取得成功通知のイベント引数
    /// </summary>
    public class QuestionnaireDetailIsSuccessArgs
    {
        /// <summary>
        /// Enquete and AttrList are stored together exactly as handed over by the caller.
        /// </summary>
        public Enquete Enquete { get; private set; }
        public EnqueteAttribute[] AttrList { get; private set; }

        public QuestionnaireDetailIsSuccessArgs(Enquete enquete, EnqueteAttribute[] attrList)
        {
            this.Enquete = enquete;
            this.AttrList = attrList;
        }
    }

    /// <summary>
    /// アンケート集計通知のイベント引数
    /// </summary>
    public class QuestionnaireAnswerAggregateArgs
    {
        /// <summary>
        /// EnqueteID and EnqueteInfo identify the questionnaire, with the same pair of fields as in
        /// the resume and start arguments.
        /// </summary>
        public string EnqueteID { get; private set; }
        public EnqueteInfo EnqueteInfo { get; private set; }
        /// <summary>
        /// NumAnswers, AggregateList, AttrCount and AnswerList are stored independently. The
        /// constructor does not check that any array length agrees with the counts.
        /// </summary>
        public int NumAnswers { get; private set; }
        public int[] AggregateList { get; private set; }
        public uint AttrCount { get; private set; }
        public EnqueteAnswerAggregate[] AnswerList { get; private set; }

        public QuestionnaireAnswerAggregateArgs(string enqueteID, EnqueteInfo enqueteInfo, int numAnswers, int[] aggregateList, uint attrCount, EnqueteAnswerAggregate[] answerList)
        {
            this.EnqueteID = enqueteID;
            this.EnqueteInfo = enqueteInfo;
            this.NumAnswers = numAnswers;
            this.AggregateList = aggregateList;
            this.AttrCount = attrCount;
            this.AnswerList = answerList;
        }
    }

    /// <summary>
    /// アンケート集計通知（質問者向け）のイベント引数
    /// </summary>
    public class QuestionnaireAnswerAggregateForQuestionerArgs
    {
        /// <summary>
        /// QuestionType is a plain int passed through unchanged; this class gives it no meaning.
        /// </summary>
        public int QuestionType { get; private set; }
        public EnqueteAnswerAggregate[] AnswerList { get; private set; }
        /// <summary>
        /// Answered and unanswered entries arrive as two separate arrays rather than one combined
        /// list.
        /// </summary>
        public EnqueteAnswerUnanswered[] UnAnswerList { get; private set; }
        public bool MismatchVer { get; private set; }

        public QuestionnaireAnswerAggregateForQuestionerArgs(int questionType, EnqueteAnswerAggregate[] answerList, EnqueteAnswerUnanswered[] unAnswerList, bool mismatchVer)
        {
            this.QuestionType = questionType;
            this.AnswerList = answerList;
            this.UnAnswerList = unAnswerList;
            this.MismatchVer = mismatchVer;
        }
    }

    /// <summary>
    /// アンケート再開通知のイベント引数
    /// </summary>
    public class QuestionnaireAnswerResumeArgs
    {
        /// <summary>
        /// Resume carries the same four fields as start: ID, info, attribute count and label array.
        /// </summary>
        public string EnqueteID { get; private set; }
        public EnqueteInfo EnqueteInfo { get; private set; }
        public uint AttrCount { get; private set; }
        public EnqueteAttributeLabel[] AttrLabelList { get; private set; }

        public QuestionnaireAnswerResumeArgs(string enqueteID, EnqueteInfo enqueteInfo, uint attrCount, EnqueteAttributeLabel[] attrLabelList)
        {
            this.EnqueteID = enqueteID;
            this.EnqueteInfo = enqueteInfo;
            this.AttrCount = attrCount;
            this.AttrLabelList = attrLabelList;
        }
    }

    /// <summary>
    /// アンケート開始通知のイベント引数
    /// </summary>
    public class QuestionnaireQuestionStartArgs
    {
        public string EnqueteID { get; private set; }
        public EnqueteInfo EnqueteInfo { get; private set; }
        public uint AttrCount { get; private set; }
        public EnqueteAttributeLabel[] AttrLabelList { get; private set; }
        /// <summary>
        /// PauseAnswerEnquete is the one field that start adds over resume.
        /// </summary>
        public bool PauseAnswerEnquete { get; private set; }

        public QuestionnaireQuestionStartArgs(string enqueteID, EnqueteInfo enqueteInfo, uint attrCount, EnqueteAttributeLabel[] attrLabelList, bool pauseAnswerEnquete)
        {
            this.EnqueteID = enqueteID;
            this.EnqueteInfo = enqueteInfo;
            this.AttrCount = attrCount;
            this.AttrLabelList = attrLabelList;
            this.PauseAnswerEnquete = pauseAnswerEnquete;
        }
    }
}
