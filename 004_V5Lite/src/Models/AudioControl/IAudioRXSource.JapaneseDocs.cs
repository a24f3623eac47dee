using System;

namespace V5Lite.Models.AudioControl
{
    /// <summary>
    /// このシグナルに関して行いたい処理に合うインターフェースを選択してください。
    /// メソッドのコメントを参照して使用方法を把握したあと、使ってください。
    /// ***オーディオ***機能に関するシグナル一覧
    /// 各シグナルプロパティに処理登録・購読停止メソッドを実装することも可能になっています。
    /// インターフェースで機能制限したくない場合は以下のプロパティを参照してください。
    /// </summary>
    public interface IAudioRXSource
    {
        /// <summary>
        /// 自端末マイク入力音レベル更新
        /// </summary>
        IObservable<SelfMicrophoneAudioEnergyUpdatedParameter> SelfMicrophoneAudioEnergyUpdated { get; }
    }
}
