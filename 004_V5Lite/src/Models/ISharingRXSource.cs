using System;

namespace V5Lite.Models
{
    /// <summary>
    /// このシグナルに関して行いたい処理に合うインターフェースを選択してください。
    /// メソッドのコメントを参照して使用方法を把握したあと、使ってください。
    /// ***共有***機能関連のシグナル一覧。
	/// 各シグナルプロパティに処理登録・購読停止メソッドを実装することも可能になっています。
	/// インターフェースで機能制限したくない場合は以下のプロパティを参照してください。
    /// </summary>
    public interface ISharingRXSource
    {
		/// <summary>
		/// リモートポインタ作成通知
		/// </summary>
        IObservable<libv5liteWrapper.V5RemotePointer> RemotePointerObjectAdded { get; }
        
		/// <summary>
		/// WatchShare
		/// </summary>
        IObservable<string> WatchShare { get; }
        
		/// <summary>
		/// UnwatchShare
		/// </summary>
        IObservable<System.Reactive.Unit> UnwatchShare { get; }

        /// <summary>
        /// 画面共有状態更新通知
        /// </summary>
        IObservable<Vrms5.SharingStateCli> SelfSharingStateChanged { get; }

		/// <summary>
		/// 画面共有開始
		/// </summary>
        IObservable<Vrms5.PublishSharingStateCli> StartSharing { get; }

		/// <summary>
		/// 画面共有終了
		/// </summary>
        IObservable<Vrms5.PublishSharingStateCli> StopSharing { get; }
    }
}
