/*
 * Lists the image formats, PNG and JPG.
 */
namespace Galleto.Models.Settings
{
    public enum Extensions
    {
        /// <summary>
        /// Png is 0, so an unset value means PNG.
        /// </summary>
        Png,
        Jpg
    }
}
