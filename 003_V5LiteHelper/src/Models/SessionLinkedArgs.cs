using V5Lite.Models;

namespace V5LiteHelper.Models
{
    /// <summary>
    /// EVSATOR Meeting ログインが完了したことを通知するイベント引数
    /// 
    /// ログイン完了時によばれます。Startメソッドの結果復帰をもって 完了とみなします。
    /// セッション接続が完了した事を通知するイベント引数
    /// ユーザー情報と、部屋情報をもちます
    /// </summary>
    public class SessionLinkedArgs
    {
        /// <summary>
        /// ユーザー情報
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<V5WebAPIUserDataCli> UserData { get; private set; }

        /// <summary>
        /// 部屋情報
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<V5WebAPIAppDataCli> AppData { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userData">ユーザー情報</param>
        /// <param name="appData">部屋情報</param>
        public SessionLinkedArgs(V5WebAPIUserDataCli userData, V5WebAPIAppDataCli appData)
        {
            // Each value is wrapped in its own ReactiveProperty so a subscriber can bind to it; a
            // null argument is stored as the initial value as it is.
            this.UserData = new Reactive.Bindings.ReactiveProperty<V5WebAPIUserDataCli>(userData);
            this.AppData = new Reactive.Bindings.ReactiveProperty<V5WebAPIAppDataCli>(appData);
        }
    }
}
