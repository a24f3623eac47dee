/*
 * Completion notice for an invitation mail send, holding the error info result, a status string
 * and the target mail address, each assigned once in the constructor.
 */
using V5Lite.Models;

namespace V5LiteHelper.Models
{
    /// <summary>
    /// ASsendInvitationWithClientAppHandle 関数から実行されたメール送信処理の完了通知
    /// </summary>
    public class InviteMailIsSentArgs
    {
        public V5ErrorInfoCli Result { get; private set; }
        public string Status { get; private set; }
        public string MailAddress { get; private set; }

        public InviteMailIsSentArgs(V5ErrorInfoCli result, string status, string mailAddress)
        {
            this.Result = result;
            this.Status = status;
            this.MailAddress = mailAddress;
        }
    }
}
