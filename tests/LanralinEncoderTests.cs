/*
 * Pins LanralinEncoder's string encoding and development-version check.
 */
namespace Lanralin.Core.Tests {
    using Xunit;

    public class LanralinEncoderTests {
        [Fact]
        public void EncodesAsHexSha1OfSecretAtString() {
            // printf 'k@hello' | sha1sum
            Assert.Equal("CB7D3613AD25D26C8E037B3629133652EF744071", LanralinEncoder.EncodeString("hello", "k"));
            // Null and empty input give null rather than a hash.
            Assert.Null(LanralinEncoder.EncodeString(null, "k"));
            Assert.Null(LanralinEncoder.EncodeString("", "k"));
        }

        [Fact]
        public void TellsDevelopmentVersion() {
            // 0.0.* counts as a development version, 0.0.1 does not, and null gives false instead
            // of throwing.
            Assert.True(LanralinEncoder.IsDevVer("0.0.*"));
            Assert.False(LanralinEncoder.IsDevVer("0.0.1"));
            Assert.False(LanralinEncoder.IsDevVer(null));
        }
    }
}
