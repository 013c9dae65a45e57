/*
 * Checks CoreToken's text round trip: the exact plain format, the dash format, rejection of
 * malformed text, and how the secure form depends on the pass key and on unchanged text.
 */
namespace Lanralin.Core.Tests {
    using System;
    using Xunit;

    public class CoreTokenTests {
        private static CoreToken NewToken() {
            return new CoreToken("SRV", "USR", "CORE", "SOFT", "VER", "MACH", new DateTime(2027, 3, 4, 5, 6, 7));
        }

        [Fact]
        public void PlainStringRoundTrips() {
            string text = NewToken().ToString(false);
            // Fields appear as server, user, software, version, core, machine, then the expiry as
            // yyyy-MM-dd HH:mm:ss and a 0000 field. This order differs from the constructor's.
            Assert.Equal("SRV!USR!SOFT!VER!CORE!MACH!2027-03-04 05:06:07!0000", text);

            CoreToken tok;
            Assert.True(CoreToken.TryParse(text, out tok, false, false));
            Assert.Equal(new[] { "SRV", "USR", "SOFT", "VER", "CORE", "MACH" },
                new[] { tok.ServerId, tok.UserId, tok.Software, tok.Version, tok.CoreId, tok.Machine });
            Assert.Equal(new DateTime(2027, 3, 4, 5, 6, 7), tok.ExpiresAt);
            Assert.False(tok.Valid);
        }

        [Fact]
        public void ParsesDashFormAndRefusesBadText() {
            CoreToken tok;
            // Dashes also separate fields, and the date reads day/month/year with a fraction, so
            // 04/03/2027 05:06:07.50 becomes 4 March 2027 with 500 ms.
            Assert.True(CoreToken.TryParse("SRV-USR-SOFT-VER-CORE-MACH-04/03/2027 05:06:07.50-0000", out tok, false, false));
            Assert.Equal("MACH", tok.Machine);
            Assert.Equal(new DateTime(2027, 3, 4, 5, 6, 7, 500), tok.ExpiresAt);

            Assert.False(CoreToken.TryParse("SRV!USR!SOFT", out tok, false, false));
            // A failed parse leaves the out token null.
            Assert.Null(tok);
            Assert.False(CoreToken.TryParse("SRV!USR!SOFT!VER!CORE!MACH!2027.03.04!0000", out tok, false, false));
        }

        [Fact]
        public void PlainHashIsRefusedOnlyWhenSecure() {
            string text = NewToken().ToString(false);
            CoreToken tok;
            // The plain form is refused when the third argument is true, but accepted with only
            // the fourth set, and then it is not Valid.
            Assert.False(CoreToken.TryParse(text, out tok, true, true));
            Assert.True(CoreToken.TryParse(text, out tok, false, true));
            Assert.False(tok.Valid);
        }

        [Fact]
        public void SecureStringIsCheckedWithPassKey() {
            // PassKey is static, so it is restored in finally to leave other tests unaffected.
            string saved = CoreToken.PassKey;
            try {
                CoreToken.PassKey = "key";
                string text = NewToken().ToString(true);
                // Two secure strings for the same token differ, so the secure form varies per
                // call.
                Assert.NotEqual(text, NewToken().ToString(true));

                CoreToken tok;
                Assert.True(CoreToken.TryParse(text, out tok, true, true));
                Assert.True(tok.Valid);
                Assert.Equal("USR", tok.UserId);
                Assert.Equal(new DateTime(2027, 3, 4, 5, 6, 7), tok.ExpiresAt);

                Assert.False(CoreToken.TryParse(text.Replace("USR", "USX"), out tok, true, true));
                CoreToken.PassKey = "other";
                Assert.False(CoreToken.TryParse(text, out tok, true, true));
            } finally {
                CoreToken.PassKey = saved;
            }
        }
    }
}
