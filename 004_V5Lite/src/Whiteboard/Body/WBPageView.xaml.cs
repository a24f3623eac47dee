#region Using Directives

using System.Windows;


#endregion

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 保証トランザクションを管理する
    /// </summary>
    public class TransactionManager
    {
        /// <summary>
        /// 次トランザクションが有効か否か
        /// </summary>
        private bool isAvailable;

        /// <summary>
        /// ユーザ操作（ズーム、マウス、描画）を開始するために呼ぶ
        /// 
        /// ユーザ操作が発生する前に次トランザクション保証が無効になっている場合は、ユーザ操作は行えない
        /// </summary>
        public void Start()
        {
            // Start and Stop only set a flag; nested Start/Stop pairs are not counted, so one Stop
            // clears availability for every caller.
            isAvailable = true;
        }

        /// <summary>
        /// ユーザ操作（ズーム、マウス、描画）を終了するために呼ぶ
        /// 
        /// ユーザ操作が終了した際に次トランザクション保証が無効になる
        /// </summary>
        public void Stop()
        {
            isAvailable = false;
        }

        /// <summary>
        /// 次トランザクションが有効か否かを返す
        /// </summary>
        /// <returns></returns>
        public bool IsAvailable()
        {
            return isAvailable;
        }
    }
}
