namespace DrawingSystem.Utils
{
    /// <summary>
    /// Reads and writes unsigned integers of 1 to 4 bytes inside a byte array, as the DIB header
    /// fields need.
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>
        /// Writes the low bytes of value at start. Little endian puts the lowest byte first: 0x0102
        /// in 2 bytes gives 02 01.
        /// </summary>
        public static void WriteIntToByteArray(byte[] data, int start, int bytes, bool littleEndian, uint value)
        {
            for (int i = 0; i < bytes; i++)
            {
                int index = littleEndian ? start + i : start + bytes - 1 - i;
                data[index] = (byte)(value >> (8 * i));
            }
        }

        public static uint ReadIntFromByteArray(byte[] data, int start, int bytes, bool littleEndian)
        {
            uint value = 0;
            for (int i = 0; i < bytes; i++)
            {
                int index = littleEndian ? start + i : start + bytes - 1 - i;
                value |= (uint)data[index] << (8 * i);
            }
            return value;
        }
    }
}
