/*
 * Copies the rejoin parameters out of a received message body into read-only properties. The
 * feature sends Token with PortalUrl to regenerate a volatile token, then forwards the other
 * values, with that new token, as the start request.
 */
using V5LiteConnection.Messages;

namespace V5LiteHelper.RejoinConference
{
    public class RejoinConferenceRequestInfo
    {
        /// <summary>
        /// Application Mode
        /// </summary>
        public string AppMode { get; private set; }

        /// <summary>
        /// PortalURL
        /// </summary>
        public string PortalUrl { get; private set; }

        /// <summary>
        /// Token
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Password hash type
        /// </summary>
        public string PasswordHashType { get; private set; }

        /// <summary>
        /// Password hash count
        /// </summary>
        public uint PasswordHashCount { get; private set; }

        /// <summary>
        /// Password salt
        /// </summary>
        public string PasswordSalt { get; private set; }

        public RejoinConferenceRequestInfo(MessageBody messageBody)
        {
            // Using as string turns a value of another type into null rather than throwing.
            this.AppMode = (messageBody.Parameters[MessageParameterKeys.APP_MODE] as string);

            this.PortalUrl = (messageBody.Parameters[MessageParameterKeys.PORTAL_URI] as string);
            this.Token = (messageBody.Parameters[MessageParameterKeys.TOKEN] as string);
            this.Password = (messageBody.Parameters[MessageParameterKeys.PASSWORD] as string);
            this.PasswordHashType = (messageBody.Parameters[MessageParameterKeys.PASSWORD_HASH_TYPE] as string);
            // Unlike the other fields, the count is unboxed with a cast. A boxed int such as 1000
            // throws InvalidCastException, and a null value throws NullReferenceException.
            this.PasswordHashCount = ((uint)messageBody.Parameters[MessageParameterKeys.PASSWORD_HASH_COUNT]);
            this.PasswordSalt = messageBody.Parameters[MessageParameterKeys.PASSWORD_SALT] as string;
        }
    }
}
