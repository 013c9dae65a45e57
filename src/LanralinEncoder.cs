/*
 * Hashes strings for the Lanralin service. Each input is prefixed with a secret and "@", hashed
 * with SHA1 over its UTF-8 bytes, and returned as uppercase hex. A lazily created singleton
 * exists, but the static methods do all the work, and IsDevVer recognizes a development version
 * string.
 */
namespace Lanralin.Core {
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// encode some string, it's specific for Lanralin ws
    /// </summary>
    public class LanralinEncoder {
        private LanralinEncoder() { }
        /// <summary>
        /// The class has no instance state; the shown methods are all static.
        /// </summary>
        private static LanralinEncoder m_Instance;
        public static LanralinEncoder Instance {
            get {
                if (m_Instance == null) {
                    m_Instance = new LanralinEncoder();
                }
                return m_Instance;
            }
        }
        #region privates
        private static string m_Secret = "<encoder-secret>";
        /// <summary>
        /// Null or empty input yields null, which EncodeString returns as is; a null or empty
        /// secret falls back to m_Secret.
        /// </summary>
        private static string GetFixedString(string s, string secret) {
            if (string.IsNullOrEmpty(s)) {
                return null;
            }
            if (string.IsNullOrEmpty(secret)) {
                secret = m_Secret;
            }
            return secret + '@' + s;
        }
        #endregion

        /// <summary>
        /// encode some string, for security
        /// </summary>
        public static string EncodeString(string s, string secret = null) {
            string fs = GetFixedString(s, secret);
            if (fs == null) {
                return null;
            }
            try {
                byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(fs);                
                byte[] bytesEncrypted;
                using (SHA1 sha = new SHA1CryptoServiceProvider()) {
                    bytesEncrypted = sha.ComputeHash(bytesToBeEncrypted);
                }
                var sb = new StringBuilder();
                // SHA1 gives 20 bytes, so the result is 40 uppercase hex characters; for example
                // byte 10 becomes "0A".
                foreach (var b in bytesEncrypted) {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            } catch (Exception e) {
                // A failure is logged and reported as null, the same result as empty input.
                Logger.WriteError("exception {0}: fail to encode string", e.Message);
                return null;
            }
        }
        /// <summary>
        /// development version, it bypasses security for testing
        /// </summary>
        public static bool IsDevVer(string ver) {
            // Plain text match only: "*" is not treated as a wildcard, so "0.0.1" returns false.
            return ver != null && ver == "0.0.*";
        }
    }
}
