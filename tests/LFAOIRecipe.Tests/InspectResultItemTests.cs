/*
 * Checks how InspectResultItem turns its ErrorCodes into a pass flag and display texts. Null,
 * empty and all-zero codes pass, any nonzero code fails, and a code without a description reads as
 * unknown with its number.
 */
using LFAOIRecipe;
using Xunit;

namespace LFAOIRecipe.Tests
{
    public class InspectResultItemTests
    {
        [Theory]
        [InlineData(null)]
        [InlineData(new int[0])]
        public void NoCodes_PassWithNone(int[] codes)
        {
            var item = new InspectResultItem { ErrorCodes = codes };

            Assert.True(item.IsDetectOK());
            Assert.Equal(new[] { "None" }, item.ErrorTexts);
        }

        [Fact]
        public void AllZeros_PassWithOK()
        {
            // Three zero codes still collapse to a single "OK" text, unlike the mixed case below
            // where each code gets its own entry.
            var item = new InspectResultItem { ErrorCodes = new[] { 0, 0, 0 } };

            Assert.True(item.IsDetectOK());
            Assert.Equal(new[] { "OK" }, item.ErrorTexts);
        }

        [Fact]
        public void FailingCode_FailsWithItsText()
        {
            var item = new InspectResultItem { ErrorCodes = new[] { 0, 27 } };

            Assert.False(item.IsDetectOK());
            Assert.Equal(2, item.ErrorTexts.Length);
            // The text for a known code must equal InspectNode.DieErrorDescript's, and for 27 it
            // must mention a frame.
            Assert.Equal(InspectNode.DieErrorDescript(27), item.ErrorTexts[1]);
            Assert.Contains("frame", item.ErrorTexts[1], System.StringComparison.OrdinalIgnoreCase);
            Assert.Equal("OK", item.ErrorTexts[0]);
        }

        [Fact]
        public void UnknownCode_FailsAndSaysUnknown()
        {
            var item = new InspectResultItem { ErrorCodes = new[] { 77 } };

            Assert.False(item.IsDetectOK());
            Assert.Contains("Unknown", item.ErrorTexts[0]);
            Assert.Contains("77", item.ErrorTexts[0]);
        }
    }
}
