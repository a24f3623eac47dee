using System;

namespace V5Lite.Models
{
    /// <summary>
    /// このシグナルに関して行いたい処理に合うインターフェースを選択してください。
    /// メソッドのコメントを参照して使用方法を把握したあと、使ってください。
    /// ***Notice***機能のチャットに関したシグナル一覧
    /// 各シグナルプロパティに処理登録・購読停止メソッドを実装することも可能になっています。
    /// インターフェースで機能制限したくない場合は以下のプロパティを参照してください。
    /// </summary>
    public interface IChatRXSource
    {
        /// <summary>
		/// チャットメッセージが追加された
		/// </summary>
        IObservable<global::V5ChatMessageCli> ChatMessageAdded { get; }

    }
}
