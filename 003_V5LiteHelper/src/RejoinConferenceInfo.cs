/*
 * Read-only holder for what a rejoin needs. ConferenceApplication.RejoinConference reads AppMode,
 * accepting only normal or sharingOnly, and passes the portal URL, token, password and password
 * hash fields into the rejoin message.
 */
using V5LiteConnection.Messages;

namespace V5LiteHelper
{
    public class RejoinConferenceInfo
    {
        public string AppMode { get; private set; }
        public string PortalUrl { get; private set; }
        public string Token { get; private set; }
        public string Password { get; private set; }
        public string PasswordHashType { get; private set; }
        public uint PasswordHashCount { get; private set; }
        public string PasswordSalt { get; private set; }

        public RejoinConferenceInfo(string appMode, string portalUrl, string token, string password,
            string passwordHasType, uint passwordHashCount, string passwordSalt)
        {
            this.AppMode = appMode;
            this.PortalUrl = portalUrl;
            this.Token = token;
            this.Password = password;
            this.PasswordHashType = passwordHasType;
            this.PasswordHashCount = passwordHashCount;
            this.PasswordSalt = passwordSalt;
        }
    }
}
