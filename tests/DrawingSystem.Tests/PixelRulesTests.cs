using DrawingSystem.Utils;
using Xunit;

namespace DrawingSystem.Tests
{
    /// <summary>
    /// The pixel rules that rotating an added image and the clipboard's DIB format rest on.
    /// </summary>
    public class PixelRulesTests
    {
        // Two BGRA pixels side by side: A (1,2,3,4) left, B (5,6,7,8) right.
        private static readonly byte[] TwoByOne = { 1, 2, 3, 4, 5, 6, 7, 8 };

        [Fact]
        public void RotateLeft_PutsTheRightPixelOnTop_AndRotateRightUndoesIt()
        {
            var left = RotationHelper.RotatePixelsLeft(TwoByOne, 2, 1);

            Assert.Equal(new byte[] { 5, 6, 7, 8, 1, 2, 3, 4 }, left);
            Assert.Equal(TwoByOne, RotationHelper.RotatePixelsRight(left, 1, 2));
        }

        [Fact]
        public void FlipVertically_ReversesTheRows()
        {
            // One pixel wide, two rows: the DIB stores rows bottom-up.
            Assert.Equal(new byte[] { 5, 6, 7, 8, 1, 2, 3, 4 }, PixelsHelper.FlipVertically(TwoByOne, 1, 2));
        }

        [Fact]
        public void HeaderFields_AreWrittenAndReadLowByteFirst()
        {
            var data = new byte[5];

            ArrayUtils.WriteIntToByteArray(data, 1, 4, true, 40);

            Assert.Equal(new byte[] { 0, 0x28, 0, 0, 0 }, data);
            Assert.Equal(40u, ArrayUtils.ReadIntFromByteArray(data, 1, 4, true));
        }
    }
}
