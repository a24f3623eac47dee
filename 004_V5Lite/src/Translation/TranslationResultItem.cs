/*
 * Holds one entry of the translation log: either a spoken message with its translation, or a plain
 * notification line. The constructor that is used sets ItemType and decides which properties are
 * filled. The translation constructor sets the speaker, the time, both texts and their flow
 * directions. The notification constructor sets only the notification text, so every other
 * property keeps its default.
 */
using System.Windows;

namespace V5Lite.Translation
{
    /// <summary>
    /// 翻訳ログのアイテムです。
    /// </summary>
    public class TranslationResultItem
    {
        #region Enum

        /// <summary>
        /// 表示のタイプです。
        /// </summary>
        public enum ItemTypeEnum
        {
            // 翻訳ログ表示
            Translation,

            // 通知ログ表示
            Notification,
        }

        #endregion

        #region Property

        /// <summary>
        /// 翻訳の状態を取得します。
        /// </summary>
        public ItemTypeEnum ItemType { get; private set; }

        /// <summary>
        /// 翻訳中の状態を取得します。
        /// 翻訳中はTrue 翻訳終了はFalse。
        /// but 状態ログは False
        /// </summary>
        public bool IsTranslation { get; private set; }

        /// <summary>
        /// 名前を取得します。
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 時刻を取得します。
        /// </summary>
        public string TimeStamp { get; private set; }

        /// <summary>
        /// 翻訳前の文字を取得します。
        /// </summary>
        public string Recognition { get; private set; }

        /// <summary>
        /// 翻訳前の文字の表示方向を取得します。
        /// </summary>
        public FlowDirection RecognitionFlowDirection { get; private set; }

        /// <summary>
        /// 翻訳後の文字を取得します。
        /// </summary>
        public string Translation { get; private set; }

        /// <summary>
        /// 翻訳後の文字の表示方向を取得します。
        /// </summary>
        public FlowDirection TranslationFlowDirection { get; private set; }

        /// <summary>
        /// 通知を取得します。
        /// </summary>
        public string Notification { get; private set; }

        #endregion

        /// <summary>
        /// isTranslating says whether a translated text exists. TranslationResultVM passes false
        /// and a null translation when a speech entry has no target side.
        /// </summary>
        public TranslationResultItem(string name, string timeStamp, bool isTranslating, string recognition, bool recognitionRightToLeft, string translation, bool translationRightToLeft)
        {
            ItemType = ItemTypeEnum.Translation;

            // ログログの情報
            IsTranslation = isTranslating;
            Name = name;
            TimeStamp = timeStamp;
            Recognition = recognition;
            // Maps the right-to-left flag to the WPF FlowDirection so the view can bind to it
            // directly. False gives LeftToRight.
            RecognitionFlowDirection = recognitionRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            Translation = translation;
            TranslationFlowDirection = translationRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        public TranslationResultItem(string notification)
        {
            ItemType = ItemTypeEnum.Notification;
            // In this case IsTranslation stays false and the speech texts stay null. Both flow
            // directions keep the enum default, LeftToRight.
            Notification = notification;
        }
    }
}
