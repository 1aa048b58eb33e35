using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace com.lanbenia.http.util
{
    /// <summary>
    /// Checks API credentials and builds the Authorization header that signs every XML API request:
    ///
    ///     LANBENIA-HMAC-SHA-256 id={id},ts={ts},nonce={nonce},sig={sig}
    ///
    /// id is the API ID without its region prefix, ts the milliseconds since 1970-01-01 UTC and nonce
    /// 16 random bytes, in lower-case hex. The signing key is HMAC-SHA256, keyed by the hex-decoded
    /// API key, of "{nonce}:{ts}". sig is HMAC-SHA256, under that signing key, of
    /// "id={id}&amp;host={host}&amp;url={path}{urlParams}&amp;method={method}" (urlParams "" when null),
    /// in lower-case hex. All text is UTF-8.
    /// </summary>
    public static class HmacAuthHeader
    {
        private const string SCHEME = "LANBENIA-HMAC-SHA-256";

        /// <summary>
        /// An API ID is letters and digits only.
        /// </summary>
        public static bool IsValidId(string id)
        {
            return id != null && Regex.IsMatch(id, "^[a-zA-Z0-9]+$");
        }

        /// <summary>
        /// An API key is a non-empty hex string of whole bytes.
        /// </summary>
        public static bool IsValidHexBinary(string key)
        {
            return !string.IsNullOrEmpty(key) && key.Length % 2 == 0 && Regex.IsMatch(key, "^[0-9a-fA-F]+$");
        }

        public static class HmacSha256
        {
            public static string CalculateAuthorizationHeader(string id, string key, string hostName, string uriString, string urlParams, string httpMethod)
            {
                string ts = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
                string nonce = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
                byte[] signingKey = HMACSHA256.HashData(Convert.FromHexString(key), Encoding.UTF8.GetBytes(nonce + ":" + ts));
                string data = string.Format("id={0}&host={1}&url={2}{3}&method={4}", id, hostName, uriString, urlParams, httpMethod);
                string sig = Convert.ToHexStringLower(HMACSHA256.HashData(signingKey, Encoding.UTF8.GetBytes(data)));
                return string.Format("{0} id={1},ts={2},nonce={3},sig={4}", SCHEME, id, ts, nonce, sig);
            }
        }
    }
}
