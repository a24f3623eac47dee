/*
 * Builds the list of per-user questionnaire answers shown to the questioner, along with the total
 * number of users and how many of them answered. OnEnqueteAnswerAggregateForQuestioner stores the
 * question type, the answered and unanswered lists and the version-mismatch flag. That flag then
 * picks one of two builders. The newer builder lists answered entries followed by non-null
 * unanswered entries. The old-version builder walks the current participants, matches each by ID
 * against the answers, and then appends answers from people no longer in the participant list.
 * Both builders finish in SetUserAnswer, which swaps in the new collection and recomputes both
 * counts.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;

using V5Lite.Questionnaire.Common;
using V5Lite.Questionnaire.Question;


namespace V5Lite.Questionnaire.Question
{
    /// <summary>
    /// ユーザ回答VM
    /// </summary>
    internal class QuestionnaireUserAnswerVM : BindableBase
    {
        #region メンバー変数

        /// <summary>
        /// Participant source read only by the old-version builder, which calls GetParticipants
        /// again on every rebuild.
        /// </summary>
        private ConferenceParticipantMasterVM m_conferenceParticipantMasterVM;

        /// <summary>
        /// The question type, both lists and the mismatch flag hold the last aggregate's data;
        /// builders read these fields rather than parameters, so OnParticipants can rebuild from
        /// them later.
        /// </summary>
        private int m_questionType;
        private Vrms5.EnqueteAnswerAggregate[] m_answerList;
        private Vrms5.EnqueteAnswerUnanswered[] m_unAnswerList;
        private bool m_mismatchVer;

        /// <summary>
        /// Count of items whose IsAnswered is true, recomputed in SetUserAnswer.
        /// </summary>
        private int answeredNumber;
        public int AnsweredNumber
        {
            get { return answeredNumber; }
            set { SetProperty(ref answeredNumber, value); }
        }

        /// <summary>
        /// Total rows, including unanswered users and answerers who have left.
        /// </summary>
        private int userNumber;
        public int UserNumber
        {
            get { return userNumber; }
            set { SetProperty(ref userNumber, value); }
        }

        /// <summary>
        /// Replaced with a new instance on each rebuild rather than edited in place.
        /// </summary>
        private ObservableCollection<QuestionnaireUserAnswerItem> userAnswers;
        public ObservableCollection<QuestionnaireUserAnswerItem> UserAnswers
        {
            get { return userAnswers; }
            set { SetProperty(ref userAnswers, value); }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="conferenceParticipantMasterVM"></param>
        public QuestionnaireUserAnswerVM(ConferenceParticipantMasterVM conferenceParticipantMasterVM)
        {
            m_conferenceParticipantMasterVM = conferenceParticipantMasterVM;
            // Assigned to the backing field so a binding has an empty collection before the first
            // aggregate arrives.
            userAnswers = new ObservableCollection<QuestionnaireUserAnswerItem>();
        }
        #endregion

        #region 参加者一覧格納完了通知

        /// <summary>
        /// 参加者一覧格納完了通知
        /// </summary>
        public void OnParticipants()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.OnParticipants()");

            // This takes the same path as the last aggregate asked for. It reuses the lists stored
            // by the last aggregate call, so before any aggregate arrives it yields an empty list
            // and zero counts.
            if (m_mismatchVer)
            {
                UpdateUserAnswersOldVersion();
            }
            else
            {
                UpdateUserAnswers();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.OnParticipants()");
        }
        #endregion

        #region 集計中アンケート回答結果一覧

        /// <summary>
        /// 集計中アンケート回答結果一覧
        /// </summary>
        /// <param name="questionType"></param>
        /// <param name="answerList"></param>
        public void OnEnqueteAnswerAggregateForQuestioner(int questionType, Vrms5.EnqueteAnswerAggregate[] answerList, Vrms5.EnqueteAnswerUnanswered[] unAnswerList, bool mismatchVer)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.OnEnqueteAnswerAggregateForQuestioner()");

            // These must be stored before the builder runs, because both builders read the fields,
            // not the arguments.
            m_questionType = questionType;
            m_answerList = answerList;
            m_unAnswerList = unAnswerList;
            m_mismatchVer = mismatchVer;

            if (mismatchVer)
            {
                UpdateUserAnswersOldVersion();
            }
            else
            {
                UpdateUserAnswers();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.OnEnqueteAnswerAggregateForQuestioner()");
        }
        #endregion

        #region 回答ユーザー更新処理

        /// <summary>
        /// 回答ユーザー更新
        /// </summary>
        private void UpdateUserAnswers()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.UpdateUserAnswers()");

            ObservableCollection<QuestionnaireUserAnswerItem> newUserAnswers = new ObservableCollection<QuestionnaireUserAnswerItem>();

            // A null answer list yields no answered rows; rows keep the order of the server list
            // and are all marked answered.
            for (int i = 0; m_answerList != null && i < m_answerList.Count(); i++)
            {
                bool IsAnswered = true;
                String name = m_answerList[i].DisplayName;
                String anser = GetAnswerString(m_answerList[i].AnswerNumber);
                newUserAnswers.Add(new QuestionnaireUserAnswerItem(IsAnswered, name, anser));
            }
			
			//未回答のを追加
            for (int i = 0; m_unAnswerList != null && i < m_unAnswerList.Count(); i++)
            {
                // Null unanswered entries are skipped. For example, two answers plus unanswered
                // [A, null] give 3 rows with AnsweredNumber 2.
                if (m_unAnswerList[i] != null)
                {
                    bool IsAnswered = false;
                    String name = m_unAnswerList[i].DisplayName;
                    String anser = Properties.Resources.QUESTIONNAIRE_NOT_ANSWERED;
                    newUserAnswers.Add(new QuestionnaireUserAnswerItem(IsAnswered, name, anser));
                }
            }

            SetUserAnswer(newUserAnswers);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.UpdateUserAnswers()");
        }

        /// <summary>
        /// 回答者更新
        /// </summary>
        private void UpdateUserAnswersOldVersion()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.UpdateUserAnswersOldVersion()");

            // Each current participant gets exactly one row, in the order returned here.
            V5ParticipantCli[] participants = m_conferenceParticipantMasterVM.GetParticipants();

            ObservableCollection<QuestionnaireUserAnswerItem> newUserAnswers = new ObservableCollection<QuestionnaireUserAnswerItem>();

            for (int i = 0; i < participants.Count(); i++)
            {
                string participantId = participants[i].id;
                // A participant without a matching answer gets the not-answered text and counts as
                // unanswered.
                AnswerInfo answerInfo = GetAnswerString(participantId);

                bool IsAnswered = answerInfo.IsAnswered;
                String name = participants[i].displayName;
                String anser = answerInfo.AnsweredString;

                newUserAnswers.Add(new QuestionnaireUserAnswerItem(IsAnswered, name, anser));
            }

            // This runs after the participant loop so answerers who have left appear at the end.
            // For example, participants P1 and P2 with answers from P2 and P3 give rows P1 (not
            // answered), P2 and P3, so UserNumber is 3 and AnsweredNumber is 2.
            AddLeftParticipantAnswer(newUserAnswers, participants);

            SetUserAnswer(newUserAnswers);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.UpdateUserAnswersOldVersion()");
        }

        /// <summary>
        /// Lets the ID lookup return the answered flag and the display text together.
        /// </summary>
        private struct AnswerInfo
        {
            public bool IsAnswered;
            public string AnsweredString;
        }

        /// <summary>
        /// 回答文字列列挙取得
        /// </summary>
        /// <param name="participantId">参加者ID</param>
        /// <returns>回答文字列</returns>
        private AnswerInfo GetAnswerString(string participantId)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.GetAnswerString()");

            // These defaults are returned when the answer list is empty or no ID matches.
            AnswerInfo retInfo;
            retInfo.IsAnswered = false;
            retInfo.AnsweredString = Properties.Resources.QUESTIONNAIRE_NOT_ANSWERED;

            if (m_answerList == null || m_answerList.Count() == 0)
            {
                return retInfo;
            }

            // The first matching answer wins; later answers with the same ID are ignored here.
            for (int i = 0; i < m_answerList.Count(); i++)
            {
                // String == compares IDs ordinally and is case-sensitive.
                if (m_answerList[i].ParticipantID == participantId)
                {
                    retInfo.IsAnswered = true;
                    retInfo.AnsweredString = GetAnswerString(m_answerList[i].AnswerNumber);
                    break;
                }
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.GetAnswerString()");
            return retInfo;
        }

        /// <summary>
        /// 参加者一覧にいない人の回答を追加
        /// </summary>
        /// <param name="userAnswers">回答者一覧</param>
        /// <param name="participants">現在の参加者一覧</param>
        private void AddLeftParticipantAnswer(ObservableCollection<QuestionnaireUserAnswerItem> userAnswers, V5ParticipantCli[] participants)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.AddLeftParticipantAnswer()");

            if (m_answerList == null || m_answerList.Count() == 0)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.AddLeftParticipantAnswer()1");
                return;
            }

            for (int i = 0; i < m_answerList.Count(); i++)
            {
                // Answers whose ID is in the participant list already have a row from the
                // participant loop, so skipping them avoids duplicate rows.
                if (ExistsInParticipantList(m_answerList[i].ParticipantID, participants) == false)
                {
                    bool IsAnswered = true;
                    String name = m_answerList[i].DisplayName;
                    String anser = GetAnswerString(m_answerList[i].AnswerNumber);

                    userAnswers.Add(new QuestionnaireUserAnswerItem(IsAnswered, name, anser));
                }
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.AddLeftParticipantAnswer()");
        }

        /// <summary>
        /// 回答者についての参加者がいるのか
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="participants"></param>
        /// <returns></returns>
        private bool ExistsInParticipantList(string participantId, V5ParticipantCli[] participants)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.ExistsInParticipantList()");

            bool ret = false;

            // Linear scan, so a full rebuild costs participants × answers comparisons; an empty
            // participant array returns false.
            for (int i = 0; i < participants.Count(); i++)
            {
                if (participantId == participants[i].id)
                {
                    ret = true;
                    break;
                }
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.ExistsInParticipantList()");
            return ret;
        }

        /// <summary>
        /// 回答が表示可能な文字列を取得
        /// </summary>
        /// <param name="answerNumber">選択肢の番号</param>
        /// <returns>回答が表示可能な文字列</returns>
        private string GetAnswerString(uint answerNumber)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.GetAnswerString()");

            //初期値は未回答
            string answerString = Properties.Resources.QUESTIONNAIRE_NOT_ANSWERED;

            // For a binary question, 1 shows the yes label and any other number, including 0,
            // shows no. Other types show the number itself, so 3 shows "3". The not-answered
            // default above is always overwritten.
            if (m_questionType == (int)QuestionnaireCommon.QuestionType.BINARY)
            {
                if (answerNumber == 1)
                {
                    //肯定選択
                    answerString = Properties.Resources.LABEL_YES;
                }
                else
                {
                    //否定選択
                    answerString = Properties.Resources.LABEL_NO;
                }
            }
            else
            {
                answerString = answerNumber.ToString();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.GetAnswerString()");
            return answerString;
        }

        /// <summary>
        /// 回答者一覧設定
        /// </summary>
        /// <param name="userAnswers">回答者一覧</param>
        private void SetUserAnswer(ObservableCollection<QuestionnaireUserAnswerItem> userAnswers)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireUserAnswerVM.SetUserAnswer()");

            int answerCount = 0;
            // Only the IsAnswered flags are counted, so left participants' answers add to
            // AnsweredNumber.
            for (int i = 0; i < userAnswers.Count; i++)
            {
                if (userAnswers[i].IsAnswered)
                {
                    answerCount++;
                }
            }

            // The collection and both counts are set through SetProperty, so the collection
            // changes before the counts that describe it.
            UserAnswers = userAnswers;
            UserNumber = userAnswers.Count;
            AnsweredNumber = answerCount;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireUserAnswerVM.SetUserAnswer()");
        }
        #endregion
    }
}
