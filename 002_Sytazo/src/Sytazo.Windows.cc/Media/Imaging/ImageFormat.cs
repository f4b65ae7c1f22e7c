/*
 * The image file formats a bitmap can be encoded to.
 */
namespace Sytazo.Windows.Media.Imaging
{
    /// <summary>
    /// An image encoding.
    /// </summary>
    public enum ImageFormat
    {
        /// <summary>PNG.</summary>
        Png,

        /// <summary>JPEG.</summary>
        Jpeg,

        /// <summary>BMP.</summary>
        Bmp,
    }
}
