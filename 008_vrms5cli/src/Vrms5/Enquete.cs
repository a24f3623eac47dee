using System;

namespace Vrms5
{
    /// <summary>
    /// アンケート情報(質問)のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class EnqueteInfo
    {
        public int QuestionType;					///< 質問種別
        public String Title;						///< アンケート名
        public String Question;						///< 質問文
    };

    /// <summary>
    /// アンケート一覧・詳細の1件
    /// @ingroup vrms5lite_group
    /// </summary>
    public class Enquete
    {
        public String EnqueteID;					///< アンケートID
        public EnqueteInfo Info;					///< 質問情報
        public UInt32 AttributeCount;				///< 回答属性数
    };

    /// <summary>
    /// 回答属性(選択肢)のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class EnqueteAttribute
    {
        public String Label;						///< 選択肢の表示文字列
    };

    /// <summary>
    /// アンケート一覧の取得条件
    /// @ingroup vrms5lite_group
    /// </summary>
    public class EnqueteGetOption
    {
    };

    /// <summary>
    /// アンケート回答のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class EnqueteAnswerRequest
    {
        public UInt32 AnswerNumber;					///< 回答番号
    };
}
