/*
 * Holds one row of the translation table: a participant's id and name, plus bindable fields for
 * the translating flag, language codes and display names, row span and width. Every settable
 * property goes through SetProperty, so bound views update on change.
 */
namespace V5Lite.Translation
{
    /// <summary> 翻訳テーブルの1行分のクラス標準値　</summary>
    public class ParticipantTranslationItem
        : BindableBase
    {
        /// <summary> For Property </summary>
        private bool isTranslating;
        private string fromLangVCode;
        private string fromLangName;
        private string toLangVCode;
        private string toLangName;
        /// <summary>
        /// Row span of the name cell, used when a name needs two lines.
        /// </summary>
        private int nameRowSpan;
        private double lineWidth;

        /// <summary> 参加者Id </summary>
        public string ParticipantId { get; private set; }

        /// <summary> 参加者名 </summary>
        public string Name { get; private set; }

        /// <summary> 翻訳中かどうか </summary>
        public bool IsTranslating
        {
            get { return this.isTranslating; }
            set { SetProperty(ref this.isTranslating, value); }
        }

        /// <summary> 翻訳元言語の仮想言語名 </summary>
        public string FromLangVCode
        {
            get { return this.fromLangVCode; }
            set { SetProperty(ref fromLangVCode, value); }
        }

        /// <summary> 翻訳中の場合の翻訳元言語名 </summary>
        public string FromLangName
        {
            get { return this.fromLangName; }
            set { SetProperty(ref this.fromLangName, value); }
        }

        /// <summary> 翻訳先言語の仮想言語名 </summary>
        public string ToLangVCode
        {
            get { return toLangVCode; }
            set { SetProperty(ref this.toLangVCode, value); }
        }

        /// <summary> 翻訳中の場合の翻訳先言語名 </summary>
        public string ToLangName
        {
            get { return toLangName; }
            set { SetProperty(ref this.toLangName, value); }
        }

        /// <summary> Frame内での表示行数（ゲストやホストの場合2行になり場合があるので追加） </summary>
        public int NameRowSpan
        {
            get { return this.nameRowSpan; }
            set { SetProperty(ref this.nameRowSpan, value); }
        }

        /// <summary> FrameWidth </summary>
        public double LineWidth
        {
            // Neither constructor sets LineWidth, so a new or copied row holds 0.0 until it is
            // assigned.
            get 
            {
                return lineWidth;
            }
            set
            {
                this.SetProperty(ref lineWidth, value);
            }
        }


      // ---- Method ---- // 

        public ParticipantTranslationItem(string participantId, string name, bool isTranslating, string fromLangVCode, string fromLangName, string toLangVCode, string toLangName, int nameRowSpan)
        {
            // Values are assigned through the property setters, so each one goes through
            // SetProperty.
            this.ParticipantId = participantId;
            this.Name = name;
            this.IsTranslating = isTranslating;
            this.FromLangVCode = fromLangVCode;
            this.FromLangName = fromLangName;
            this.ToLangVCode = toLangVCode;
            this.ToLangName = toLangName;
            this.NameRowSpan = nameRowSpan;
        }

        public ParticipantTranslationItem(ParticipantTranslationItem item)
        {
            // Copies every property of the source row except LineWidth.
            this.ParticipantId = item.ParticipantId;
            this.Name = item.Name;
            this.IsTranslating = item.IsTranslating;
            this.FromLangVCode = item.FromLangVCode;
            this.FromLangName = item.FromLangName;
            this.ToLangVCode = item.ToLangVCode;
            this.ToLangName = item.ToLangName;
            this.NameRowSpan = item.NameRowSpan;
        }
    }
}
