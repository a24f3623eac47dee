/*
 * Encrypts and decrypts byte arrays with Windows data protection scoped to the current user,
 * adding entropy derived from a caller-supplied string. Any failure is caught, and the method
 * returns an empty array instead of throwing.
 */
using System;
using System.Security.Cryptography;

namespace V5Lite.Util
{
    public class Cipher
    {
        /// <summary>
        /// A failure in Protect returns an empty array; NetworkPreference then stores that empty
        /// array.
        /// </summary>
        public byte[] Protect(byte[] plainText, String secretCode)
        {
            byte[] result = new byte[]{};
            try
            {
                // CurrentUser scope means only the same Windows user account can decrypt the
                // result.
                result = ProtectedData.Protect(plainText, GetEntropy(secretCode),
                    DataProtectionScope.CurrentUser);
            }
            catch (Exception e)
            {
            }
            return result;
        }

        /// <summary>
        /// Returns an empty array for null input, a different secret, data from another user, or
        /// damaged data.
        /// </summary>
        public byte[] Unprotect(byte[] cipherText, String secretCode)
        {
            byte[] result = new byte[] { };
            try
            {
                result = ProtectedData.Unprotect(cipherText, GetEntropy(secretCode),
                    DataProtectionScope.CurrentUser);
            }
            catch (Exception e)
            {
            }
            return result;
        }

        /// <summary>
        /// Encodes the string as UTF-16 and hashes it with SHA-256 three times, each pass hashing
        /// the previous 32-byte digest. The same string therefore always gives the same 32-byte
        /// entropy.
        /// </summary>
        private byte[] GetEntropy(String secretCode)
        {
            byte[] result = new byte[] { };
            try
            {
                var sHA256Managed = new SHA256Managed();
                result = System.Text.Encoding.Unicode.GetBytes(secretCode);
                for (int i = 0; i < 3; i++)
                {
                    result = sHA256Managed.ComputeHash(result);
                }
            }
            catch (Exception e)
            {
            }
            return result;
        }
    }
}
