using System.Linq;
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

        [Theory]
        [InlineData(true, new byte[] { 0x28, 0x00, 0x00, 0x00 })]
        [InlineData(false, new byte[] { 0x00, 0x00, 0x00, 0x28 })]
        public void HeaderFields_AreWrittenAndReadInTheirByteOrder(bool littleEndian, byte[] expected)
        {
            var data = new byte[6];

            ArrayUtils.WriteIntToByteArray(data, 1, 4, littleEndian, 40);

            Assert.Equal(expected, data.Skip(1).Take(4));
            Assert.Equal(40u, ArrayUtils.ReadIntFromByteArray(data, 1, 4, littleEndian));
            Assert.Equal(0, data[0] + data[5]);
        }
    }
}
