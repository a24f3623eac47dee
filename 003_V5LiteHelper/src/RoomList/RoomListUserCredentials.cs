/*
 * Holds one set of portal sign-in data (server URI, user id, password hash and its encoding label)
 * as values fixed at construction, with no checks for null.
 */
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

namespace V5LiteHelper.RoomList
{
    public class RoomListUserCredentials
    {
        public string PortalServerUri { get; private set; }
        public string UserId { get; private set; }
        public string PasswordHash { get; private set; }
        public string PasswordEncoding { get; private set; }
        public RoomListUserCredentials(string portalServerUri, string userId, string passwordHash,string passwordEncoding)
        {
            PortalServerUri = portalServerUri;
            UserId = userId;
            PasswordHash = passwordHash;
            PasswordEncoding = passwordEncoding;
        }
    }
}
