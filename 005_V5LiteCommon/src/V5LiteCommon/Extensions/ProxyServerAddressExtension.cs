using System;

namespace V5LiteCommon.Extensions
{
    public static class ProxyServerAddressExtension
    {
        /// <summary>
        /// Checks if it is proper Proxy Server Address (only IP/Domain as hostname).
        /// No port number, no protocol including).
        /// </summary>
        public static string ValidServerAddress(this string value)
        {
            if (value == null) { return string.Empty; }

            Uri serverAddress;
            var result = string.Empty;
            if (Uri.TryCreate(value, UriKind.Absolute, out serverAddress))
            {
                result = serverAddress.Host;
            }
            else if (Uri.TryCreate("http://" + value, UriKind.Absolute, out serverAddress))
            {
                result = serverAddress.Host;
            }
            return result;
        }
    }
}
