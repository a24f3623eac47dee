/*
 * Builds a translation operation request for the library in two parts. One is a request object
 * that carries the caller's ack and nack handlers. The other is an info object that holds the
 * operation type and a source side and a target side. The constructor creates both sides empty,
 * and the Set methods fill each side's language codes, writing direction and participant ID before
 * the order is sent. The three subclasses only fix the operation type to start, stop or change,
 * and pass the handlers through.
 */
using libv5liteWrapper;
using Vrms5;
using vrms5cli;

namespace V5Lite.Translation
{
    public class OrderTranslationInfo
    {
        /// <summary>
        /// This object and the info object below are passed together to the library in
        /// TranslationLibExecutant.Order.
        /// </summary>
        public TranscribeOperateRequestObject TranscribeOperateRequestObject { get; private set; }
        public V5TransOperateRequestInfoCli V5TransOperateRequestInfoCli { get; private set; }

        #region Constractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OrderTranslationInfo(VM5TransOperationType_tag orderType, TranscribeOperateRequestObject.AckHandler ackHandler, TranscribeOperateRequestObject.NackHandler nackHandler)
        {
            TranscribeOperateRequestObject = new TranscribeOperateRequestObject();
            // Combining a null handler into an event adds nothing and does not throw. The stop
            // order built in StartTranslateMe passes null for both handlers.
            TranscribeOperateRequestObject.OnAck += ackHandler;
            TranscribeOperateRequestObject.OnNack += nackHandler;

            V5TransOperateRequestInfoCli = new V5TransOperateRequestInfoCli();
            V5TransOperateRequestInfoCli.type = orderType;
            // Both sides are created here so the Set methods can assign their fields without
            // checking for null first.
            V5TransOperateRequestInfoCli.from = new V5TransOperateRequestCli();
            V5TransOperateRequestInfoCli.to = new V5TransOperateRequestCli();
        }


        #endregion

        /// <summary>
        /// 翻訳前の言語作成
        /// </summary>
        public void SetFromLang(string langVCode, string langMCode, bool isRightToLeft)
        {
            V5TransOperateRequestInfoCli.from.evsatorCode = langVCode;
            V5TransOperateRequestInfoCli.from.msApiCode = langMCode;
            V5TransOperateRequestInfoCli.from.isWritingDirectionRightToLeft = isRightToLeft;
        }

        /// <summary>
        /// Sets only the source participant. SetFromLang fills the language fields separately, so a
        /// caller sets both before sending the order.
        /// </summary>
        public void SetFromParticipantId(string parcitipantId)
        {
            V5TransOperateRequestInfoCli.from.participantID = parcitipantId;
        }

        /// <summary>
        /// 翻訳後の言語作成
        /// </summary>
        public void SetToLang(string langVCode, string langMCode, bool isRightToLeft)
        {
            V5TransOperateRequestInfoCli.to.evsatorCode = langVCode;
            V5TransOperateRequestInfoCli.to.msApiCode = langMCode;
            V5TransOperateRequestInfoCli.to.isWritingDirectionRightToLeft = isRightToLeft;
        }

        public void SetToParticipantId(string parcitipantId)
        {
            V5TransOperateRequestInfoCli.to.participantID = parcitipantId;
        }

        /// <summary>
        /// 処理対象ユーザがローカルの場合True
        /// </summary>
        public bool IsForMyself()
        {
            // Compares the source and target participant IDs. The stop order that StartTranslateMe
            // builds for the local user sets both to the same ID, so it returns true for that
            // order.
            return V5TransOperateRequestInfoCli.from.participantID == V5TransOperateRequestInfoCli.to.participantID;
        }
    }

    /// <summary>
    /// 翻訳開始のオーダーです。
    /// </summary>
    public class StartOrderTranslationInfo : OrderTranslationInfo
    {

        #region Constractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StartOrderTranslationInfo(TranscribeOperateRequestObject.AckHandler ackHandler, TranscribeOperateRequestObject.NackHandler nackHandler)
            : base(VM5TransOperationType_tag.V5TransOperationTypeStart, ackHandler, nackHandler)
        {
        }

        #endregion
    }

    /// <summary>
    /// 翻訳停止のオーダーです。
    /// </summary>
    public class StopOrderTranslationInfo : OrderTranslationInfo
    {

        #region Constractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StopOrderTranslationInfo(TranscribeOperateRequestObject.AckHandler ackHandler, TranscribeOperateRequestObject.NackHandler nackHandler)
            : base(VM5TransOperationType_tag.V5TransOperationTypeStop, ackHandler, nackHandler)
        {
        }

        #endregion
    }

    /// <summary>
    /// 翻訳変更のオーダーです。
    /// </summary>
    public class ChangeOrderTranslationInfo : OrderTranslationInfo
    {

        #region Constractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ChangeOrderTranslationInfo(TranscribeOperateRequestObject.AckHandler ackHandler, TranscribeOperateRequestObject.NackHandler nackHandler)
            : base(VM5TransOperationType_tag.V5TransOperationTypeChange, ackHandler, nackHandler)
        {
        }

        #endregion
    }

}
