/*
 * Holds a uint enum of Win32 MapVirtualKey translation modes and a four-byte pixel struct.
 */
using System.Windows;
using System.Windows.Media;


namespace DrawingSystem.Utils {
    #region Windows Drawing
    public enum MapType : uint {
        MAPVK_VK_TO_VSC = 0x0,
        MAPVK_VSC_TO_VK = 0x1,
        MAPVK_VK_TO_CHAR = 0x2,
        MAPVK_VSC_TO_VK_EX = 0x3,
    }

    /// <summary>
    /// Sequential field order lays bytes out as Blue, Green, Red, Alpha.
    /// </summary>
    public struct PixelColor {
        public byte Blue;
        public byte Green;
        public byte Red;
        public byte Alpha;
    }
    #endregion
}
