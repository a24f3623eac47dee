/*
 * Notice that a join request has arrived, wrapping its token and portal URL in ReactiveProperty
 * instances so bindings can observe them; the constructor seeds each one, and the property
 * references cannot be replaced afterwards.
 */
using V5Lite.Models;

namespace V5LiteHelper.Models
{
    /// <summary>
    /// ユーザーがポータルサイト上で、会議に参加する操作を行い、
    /// アプリケーションへの参加要求がきたときに通知される
    /// </summary>
    public class ReceiveJoinConferenceRequestArgs
    {
        public Reactive.Bindings.ReactiveProperty<string> Token { get; private set; }
        public Reactive.Bindings.ReactiveProperty<string> PortalURL { get; private set; }        

        public ReceiveJoinConferenceRequestArgs(string token, string portalURL)
        {
            Token = new Reactive.Bindings.ReactiveProperty<string>(token);
            PortalURL = new Reactive.Bindings.ReactiveProperty<string>(portalURL);            
        }
    }
}
