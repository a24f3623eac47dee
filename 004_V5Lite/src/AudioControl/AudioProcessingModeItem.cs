using static V5Lite.Models.AudioControl.AudioControlFeature;

namespace V5Lite.AudioControl
{
    /// <summary>
    /// AudioProcessingModeコンボボックス表示用のアイテム
    /// </summary>
    public class AudioProcessingModeItem
    {
        /// <summary>
        /// ComboBoxネームプロパティ
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// VCSオーディオエンジン AudioProcessingMode
        /// </summary>
        public VoiceProcessingMode VoiceProcessingMode { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">ComboBoxネームプロパティ</param>
        /// <param name="mode">VCSオーディオエンジン AudioProcessingMode</param>
        public AudioProcessingModeItem(string name, VoiceProcessingMode mode)
        {
            // Pairs a combo box caption with the engine mode it selects. Both values are fixed
            // after construction.
            Name = name;
            VoiceProcessingMode = mode;
        }

        /// <summary>
        /// IComboBoxItem表示項目
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives the name and the mode, for logs. The combo box shows this text unless the
            // binding names a display member.
            return $"{nameof(AudioProcessingModeItem)} Name: {Name}, {nameof(VoiceProcessingMode)}: {VoiceProcessingMode}";
        }
    }
}
