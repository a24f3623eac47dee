using System;

namespace V5Lite.Models
{
    /// <summary>
    /// このシグナルに関して行いたい処理に合うインターフェースを選択してください。
    /// メソッドのコメントを参照して使用方法を把握したあと、使ってください。
    /// ***翻訳***機能のシグナル一覧
    /// 各シグナルプロパティに処理登録・購読停止メソッドを実装することも可能になっています。
    /// インターフェースで機能制限したくない場合は以下のプロパティを参照してください。
    /// </summary>
    public interface ITranslationRXSource
    {
        /// <summary>
        /// 翻訳内容メッセージコールバック
        /// </summary>
        IObservable<TranscribeSpeachLangUpdateArgs> TranscribeSpeachLangUpdate { get; }

        /// <summary>
        /// 翻訳内容状態変換メッセージコールバック（翻訳状態通知）
        /// </summary>
        IObservable<Vrms5.V5TransStateInfoCli[]> TranscribeStateInfo { get; }

        /// <summary>
        /// ログ内容メッセージコールバック
        /// </summary>
        IObservable<object[]> TranscribeLogUpdate { get; }

        /// <summary>
        /// 翻訳操作受信メッセージコールバック
        /// </summary>
        IObservable<Vrms5.V5TransOperateReceivedCli> TranscribeOperateReceived { get; }

        /// <summary>
        /// 翻訳操作状態変換メッセージコールバック（翻訳状態操作）
        /// </summary>
        IObservable<Vrms5.V5TransOperateInfoCli> TranscribeOperateInfo { get; }

    }
}
