/*
 * Checks that encode_data's decode undoes its encode for positive, negative and extreme values,
 * that encode changes each nonzero value tried, and that zero encodes and decodes to zero.
 */
using Xunit;

namespace Tests
{
    public class EncodeDataTests
    {
        readonly encode_data Beta = new encode_data();

        [Theory]
        [InlineData(1)]
        [InlineData(-250)]
        [InlineData(int.MaxValue)]
        [InlineData(-123456789)]
        public void Decode_gives_back_what_encode_made(int value)
        {
            Assert.Equal(value, Beta.decode(Beta.encode(value)));
            Assert.NotEqual(value, Beta.encode(value));
        }

        [Fact]
        public void Zero_stays_zero_so_a_fresh_install_shows_no_items()
        {
            Assert.Equal(0, Beta.encode(0));
            Assert.Equal(0, Beta.decode(0));
        }
    }
}
