/*
 * Value type bundling what is needed to join a conference: a token and a portal URI, plus an
 * optional entry method, display name and password.
 */
namespace V5LiteHelper
{
    /// <summary>
    /// V5Liteに渡す会議参加用の情報
    /// </summary>
    public struct JoinConferenceInfo
    {
        public string Token;
        public string PortalURI;
        public string EntryMethod;
        public string DefaultDisplayName;
        public string Password;

        public JoinConferenceInfo(
            string token,
            string portalURI,
            string entryMethod,
            string defaultDisplayName,
            string password )
        {
            Token = token;
            PortalURI = portalURI;
            EntryMethod = entryMethod;
            DefaultDisplayName = defaultDisplayName;
            Password = password;
        }

        /// <summary>
        /// Fills the three optional fields with empty strings rather than null.
        /// </summary>
        public JoinConferenceInfo( string token, string portalURI )
            : this( token, portalURI, string.Empty, string.Empty, string.Empty )
        {}

        public override string ToString()
        {
            // Password is left out of the text. base.ToString() on a struct yields its type name.
            return string.Format( "{0} token:{1}, portalURI{2}, entryMethod:{3}, defaultDisplayName:{4}"
                , base.ToString()
                , this.Token
                , this.PortalURI
                , this.EntryMethod
                , this.DefaultDisplayName
                );
        }
    }
}
