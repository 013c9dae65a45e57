/*
 * Builds and reads a token that carries server, user, software, version, core, machine and expiry,
 * optionally signed. ToString joins the seven fields with "!" and, in secure mode, appends an SHA1
 * hex hash of the joined text plus the static PassKey and a random 24-character salt, followed by
 * that salt. TryParse splits a string back into fields, checks the hash through ValidatePassword
 * when asked, and reads the expiry against several accepted formats. PassKey must hold the same
 * value on both sides for hashes to match.
 */
namespace Lanralin.Core {
    using System;
    using System.Linq;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Web.Security;

    /// <summary>
    /// the token in order to connect with lanralin ws
    /// it's extracted from the token file
    /// </summary>
    public class CoreToken {
        /// <summary>
        /// Set only by TryParse: true when validation was requested and the hash field was not the
        /// "0000" placeholder.
        /// </summary>
        public bool Valid;
        public string ServerId = "";
        public string CoreId = "";
        public string UserId = "";
        public string Software = "";
        public string Version = "";
        public string Machine = "";
        public DateTime ExpiresAt = DateTime.MinValue;
        /// <summary>
        /// Shared secret appended before hashing; an empty value adds nothing, so ToString and
        /// ValidatePassword produce the same input either way.
        /// </summary>
        public static string PassKey = "";

        /// <summary>
        /// ToString writes only the first format; TryParse accepts any of the three.
        /// </summary>
        private static string[] DateFormats = new string[] {
                "yyyy-MM-dd HH:mm:ss",
                "yyyy/MM/dd HH:mm:ss.ff",
                "dd/MM/yyyy HH:mm:ss.ff",
        };

        public CoreToken() { }
        /// <summary>
        /// constructor with parameters, initializes all fields, except hmac
        /// </summary>
        public CoreToken(String server, String user, String core,
                           String software, String version, String machine,
                           DateTime expire) {
            this.ServerId = server;
            this.UserId = user;
            this.CoreId = core;
            this.Software = software;
            this.Version = version;
            this.Machine = machine;
            this.ExpiresAt = expire;
        }
        #region public
        /// <summary>
        /// convert to string
        /// </summary>
        /// <returns>
        /// string STR!USR!SOFT!VER!CORE!MACH!DATE!HASH
        /// </returns>
        public string ToString(bool secure) {
            // Placeholder hash used when secure is false; TryParse can let it through in
            // non-secure mode.
            string hashCode = "0000";
            string strExpireDate = this.ExpiresAt.ToString(DateFormats[0], CultureInfo.InvariantCulture);
            string main = string.Format("{0}!{1}!{2}!{3}!{4}!{5}!{6}",
                          this.ServerId,
                          this.UserId,
                          this.Software,
                          this.Version,
                          this.CoreId,
                          this.Machine,
                          strExpireDate
                         );
            if (secure) {
                // salt: base64 of the md5 of a new guid, 24 characters
                string salt = Convert.ToBase64String(MD5.Create().ComputeHash(Guid.NewGuid().ToByteArray()));
                // The 16-byte MD5 digest encodes to 24 Base64 characters, and ValidatePassword
                // relies on that length to split salt from hash; with the 40-character SHA1 hex
                // digest the hash field is 64 characters long.
                hashCode = FormsAuthentication.HashPasswordForStoringInConfigFile(
                    main + PassKey + salt, "SHA1") + salt;
            }
            return main + "!" + hashCode;
        }
        public static bool TryParse(string s, out CoreToken tok, bool secure, bool validate) {
            // Group 1 spans the first seven fields with their separators, which is the text that
            // was hashed; groups 2 to 8 are the fields; group 9 is everything after the eighth
            // separator, the hash field.
            string pattern = @"(([^-]*)-([^-]*)-([^-]*)-([^-]*)-([^-]*)-([^-]*)-([^-]*))-(.+)";
            // A "!" at index 0 is not counted, so such input keeps the "-" pattern.
            if (s.IndexOf("!") > 0) {  // is it format with '!' sep?
                pattern = pattern.Replace('-', '!'); 
            }
            tok = null;
            if (s != (rx)pattern) {
                Logger.WriteError("Error Parse Token \"{0}\"", s);
                return false;
            }

            string main = rx.D1;
            // tok is filled from here on, so a later false return leaves a partly set token in
            // tok.
            tok = new CoreToken();
            tok.ServerId = rx.D2;
            tok.UserId = rx.D3;
            tok.Software = rx.D4;
            tok.Version = rx.D5;
            tok.CoreId = rx.D6;
            tok.Machine = rx.D7;
            string strExpiresAt = rx.D8;
            string strPassword = rx.D9;
            // With validation on, a failed hash check rejects the token in secure mode; in
            // non-secure mode only the exact "0000" placeholder passes unchecked.
            if (validate && !ValidatePassword(main, strPassword)) {
                if (secure || strPassword != "0000") {
                    return false;
                }
                // happens only for non secure requests
            }
            // Example: validate true, secure false, hash "0000" gives a token returned with Valid
            // false.
            tok.Valid = validate && strPassword != "0000";
            // Parses straight into the field; a failure here returns false even after a passing
            // hash check.
            if (!DateTime.TryParseExact(
                    strExpiresAt,
                    DateFormats,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out tok.ExpiresAt)) {
                return false;
            }
            return true;
        }
        #endregion // public
        #region private
        /// <summary>
        /// Example: a 64-character hash field splits into a 40-character expected hash and a
        /// 24-character salt; the main text, PassKey and salt are joined, hashed with SHA1 and
        /// compared to the expected part.
        /// </summary>
        private static Boolean ValidatePassword(string password, string saltedHash) {
            // A field of 24 characters or fewer, such as "0000", has no room for a hash beside the
            // salt.
            if (saltedHash.Length <= 24) {
                return false;
            }
            var md5 = saltedHash.Substring(saltedHash.Length - 24);
            var correct = saltedHash.Substring(0, saltedHash.Length - 24);
            if (!string.IsNullOrEmpty(PassKey)) {
                password += PassKey;
            }
            var attempt = password + md5;
            var hashed = FormsAuthentication.HashPasswordForStoringInConfigFile(
                attempt, "SHA1");
            return correct.CompareTo(hashed) == 0;
        }
        #endregion
    }
}
