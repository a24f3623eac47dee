/*
 * Immutable result of a callout, pairing a success flag with the address that was called; both
 * values are set only in the constructor because the setters are private.
 */
using V5Lite.Models;

namespace V5LiteHelper.Models
{
    /// <summary>
    /// ASstartCalloutConferranceWithClientAppHandle関数を呼び出して、
    /// 呼び出し処理が完了した際に通知される
    /// 結果と呼び出した住所が通知される
    /// result がfalseの場合、住所が違う、Clinetの通信不良等が考えられる
    /// </summary>
    public class CalloutLegacyDeviceResultArgs
    {
        public bool Result { get; private set; }
        public string Address { get; private set; }

        public CalloutLegacyDeviceResultArgs(bool result, string address)
        {
            this.Result = result;
            this.Address = address;
        }
    }
}
