/*
 * Lets a string be tested against a regex with ==. After that test, the static D1..D9 properties
 * return capture groups one to nine of that match.
 */
namespace Lanralin.Core {
    using System.Text.RegularExpressions;

    /// <summary>
    /// a regex pattern: string == (rx)pattern matches the string
    /// and keeps the match, D1..D9 give its groups
    /// </summary>
    public class rx {
        /// <summary>
        /// This field is shared by all instances and replaced by every == or != call, so D1..D9
        /// reflect the most recent comparison.
        /// </summary>
        private static Match m_Match;
        private string Pattern;

        private rx(string pattern) {
            this.Pattern = pattern;
        }
        public static explicit operator rx(string pattern) {
            return new rx(pattern);
        }
        /// <summary>
        /// The string must be on the left, and a null string makes Regex.Match throw.
        /// </summary>
        public static bool operator ==(string s, rx r) {
            m_Match = Regex.Match(s, r.Pattern);
            return m_Match.Success;
        }
        public static bool operator !=(string s, rx r) {
            return !(s == r);
        }
        /// <summary>
        /// Before any comparison m_Match is null and these getters throw. A group number beyond the
        /// pattern's groups gives an empty string.
        /// </summary>
        public static string D1 { get { return m_Match.Groups[1].Value; } }
        public static string D2 { get { return m_Match.Groups[2].Value; } }
        public static string D3 { get { return m_Match.Groups[3].Value; } }
        public static string D4 { get { return m_Match.Groups[4].Value; } }
        public static string D5 { get { return m_Match.Groups[5].Value; } }
        public static string D6 { get { return m_Match.Groups[6].Value; } }
        public static string D7 { get { return m_Match.Groups[7].Value; } }
        public static string D8 { get { return m_Match.Groups[8].Value; } }
        public static string D9 { get { return m_Match.Groups[9].Value; } }
    }
}
