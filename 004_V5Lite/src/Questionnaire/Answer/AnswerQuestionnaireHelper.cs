/*
 * Turns raw questionnaire data into what the answering screen needs: a title, a question kind and
 * a list of numbered options. A numeric question type is mapped to a kind, and
 * GetQuestionnaireOptionItems then builds the options for that kind. The two public overloads
 * differ only in the attribute array they read labels from. Both first build an array of option
 * texts, but only for the number-with-text kind, and then pass it to
 * GetQuestionnaireOptionItemsCore. The methods are static, keep no state and may be called in any
 * order.
 */
namespace V5Lite.Questionnaire.Answer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Stateless helpers used by AnswerQuestionnaireManager when it builds answer option lists for
    /// a received questionnaire.
    /// </summary>
    class AnswerQuestionnaireHelper
    {
        /// <summary>
        /// アンケートのタイトルを決定する
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public static string DecideQuestionnaireTitle(string title)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireHelper.DecideQuestionnaireTitle()");

            // The caller's title is kept unless it is null or empty, in which case the default
            // questionnaire label resource is used instead.
            var ret = title;

            // 仕様書:5.(1)①アンケートUI生成処理 タイトル表示
            if (string.IsNullOrEmpty(title))
            {
                ret = Properties.Resources.QUESTIONNAIRE_LABEL;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireHelper.DecideQuestionnaireTitle()");

            return ret;
        }

        /// <summary>
        /// 設問種別に対応したQuestionnaireKindEnumを返します
        /// </summary>
        /// <param name="questionType"></param>
        /// <returns></returns>
        public static QuestionnaireKindEnum GetQuestionnaireKind(int questionType)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireHelper.QuestionnaireKindEnum()");

            //設問種別を解析し、適切な解答項目生成方法を設定(仕様書:3.(4)設問種別の確認)
            QuestionnaireKindEnum kind = QuestionnaireKindEnum.YesNo;
            // Only 1, 2 and 3 are recognised; any other value, such as 0 or 4, falls through and
            // keeps the YesNo kind set above.
            switch (questionType)
            {
                case 1:
                    // はい・いいえ回答
                    kind = QuestionnaireKindEnum.YesNo;
                    break;

                case 2:
                    // 数字のみ回答
                    kind = QuestionnaireKindEnum.OnlyNumber;
                    break;

                case 3:
                    // 数字＋アンケート文章回答
                    kind = QuestionnaireKindEnum.NumberWithText;
                    break;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireHelper.QuestionnaireKindEnum()");

            return kind;
        }

        /// <summary>
        /// 解答項目一覧を返します(仕様書:2.(3)
        /// アンケート種別によってUIの差分を吸収するViewModelの配列です
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="optionNum"></param>
        /// <param name="optionTexts"></param>
        /// <returns></returns>
        private static List<QuestionnaireOptionElement> GetQuestionnaireOptionItemsCore(
            QuestionnaireKindEnum kind,
            uint optionNum,
            string[] optionTexts
            )
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireHelper.GetQuestionnaireOptionItemsCore()");

            // A kind not handled by the switch below yields an empty list rather than an error.
            var ret = new List<QuestionnaireOptionElement>();

            switch (kind)
            {
                // The yes/no kind always produces exactly two options, with ids "1" and "2", and
                // ignores optionNum and optionTexts.
                case QuestionnaireKindEnum.YesNo:
                    ret.Add(new QuestionnaireOptionElement("1", Properties.Resources.LABEL_YES, ""));
                    ret.Add(new QuestionnaireOptionElement("2", Properties.Resources.LABEL_NO, ""));
                    break;

                case QuestionnaireKindEnum.OnlyNumber:
                    // Ids and labels are both the 1-based position as text, so optionNum 3 gives
                    // "1", "2", "3"; an optionNum of 0 gives an empty list.
                    for (var i = 0; i < optionNum; i++)
                    {
                        string strNum = (1 + i).ToString();
                        ret.Add(new QuestionnaireOptionElement(strNum, strNum, ""));
                    }
                    break;

                case QuestionnaireKindEnum.NumberWithText:
                    for (var i = 0; i < optionNum; i++)
                    {
                        string strNum = (1 + i).ToString();
                        var strText = "";

                        // Missing or short text arrays are padded with empty strings; for example,
                        // optionNum 3 with texts ["A","B"] yields ("1","1","A"), ("2","2","B") and
                        // ("3","3","").
                        if (optionTexts != null && i < optionTexts.Count())
                        {
                            strText = optionTexts[i];
                        }

                        ret.Add(new QuestionnaireOptionElement(strNum, strNum, strText));
                    }
                    break;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireHelper.GetQuestionnaireOptionItemsCore()");

            return ret;
        }

        #region アンケート選択肢の文言配列を作る
        /// <summary>
        /// アンケート選択肢の文言配列を作る
        /// </summary>
        /// <param name="attrCount"></param>
        /// <param name="attrLabelList"></param>
        /// <returns></returns>
        private static string[] GetOptionTexts(
            uint attrCount,
            Vrms5.EnqueteAttributeLabel[] attrLabelList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireHelper.GetOptionTexts1()");

            // Returns null when the count is 0 or the list is null, and the core method treats
            // that as all-empty texts.
            string[] ret = null;
            if ((attrCount > 0) && (attrLabelList != null))
            {
                ret = new string[attrCount];
                // The result always has attrCount entries: labels beyond the list's length become
                // "", and labels past attrCount are dropped, so count 2 with three labels keeps
                // only the first two.
                for (var i = 0U; i < attrCount; i++)
                {
                    var text = "";
                    if (i < attrLabelList.Count())
                    {
                        text = attrLabelList[i].Label;
                    }
                    ret[i] = text;
                }
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireHelper.GetOptionTexts1()");

            return ret;
        }

        /// <summary>
        /// アンケート選択肢の文言配列込みで解答項目一覧を返します(仕様書:2.(3)
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="attrCount"></param>
        /// <param name="attrLabelList"></param>
        /// <returns></returns>
        public static List<QuestionnaireOptionElement> GetQuestionnaireOptionItems(
            QuestionnaireKindEnum kind,
            uint attrCount,
            Vrms5.EnqueteAttributeLabel[] attrLabelList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireHelper.GetQuestionnaireOptionItems1()");

            string[] optionTexts = null;
            // Texts are only collected for the number-with-text kind; for the other kinds the core
            // ignores them, so null is passed.
            if (kind == QuestionnaireKindEnum.NumberWithText)
            {
                optionTexts = GetOptionTexts(attrCount, attrLabelList);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireHelper.GetQuestionnaireOptionItems1()");

            // attrCount doubles as the number of options for both numeric kinds, even when the
            // label list is shorter or null.
            return GetQuestionnaireOptionItemsCore(kind, attrCount, optionTexts);
        }
        #endregion

        #region アンケート選択肢の文言配列を作る
        /// <summary>
        /// アンケート選択肢の文言配列を作る
        /// </summary>
        /// <param name="attrCount"></param>
        /// <param name="attrList"></param>
        /// <returns></returns>
        private static string[] GetOptionTexts(
            uint attrCount,
            Vrms5.EnqueteAttribute[] attrList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireHelper.GetOptionTexts2()");

            string[] ret = null;
            // Same padding and truncation rules as the EnqueteAttributeLabel overload, reading
            // Label from EnqueteAttribute instead.
            if ((attrCount > 0) && (attrList != null))
            {
                ret = new string[attrCount];
                for (var i = 0U; i < attrCount; i++)
                {
                    var text = "";
                    if (i < attrList.Count())
                    {
                        text = attrList[i].Label;
                    }
                    ret[i] = text;
                }
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireHelper.GetOptionTexts2()");

            return ret;
        }
        /// <summary>
        /// アンケート選択肢の文言配列込みで解答項目一覧を返します(仕様書:2.(3)
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="attrCount"></param>
        /// <param name="attrList"></param>
        /// <returns></returns>
        public static List<QuestionnaireOptionElement> GetQuestionnaireOptionItems(
            QuestionnaireKindEnum kind,
            uint attrCount,
            Vrms5.EnqueteAttribute[] attrList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireHelper.GetQuestionnaireOptionItems2()");

            string[] optionTexts = null;
            if (kind == QuestionnaireKindEnum.NumberWithText)
            {
                // As in the other overload, only the number-with-text kind needs option texts.
                optionTexts = GetOptionTexts(attrCount, attrList);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireHelper.GetQuestionnaireOptionItems2()");

            // From here on the result matches the other overload for equal counts and labels.
            return GetQuestionnaireOptionItemsCore(kind, attrCount, optionTexts);
        }
        #endregion

    }
}
