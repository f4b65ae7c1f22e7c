/*
 * The system DPI as factors of 96.
 */
using Sytazo.Windows.Native.Win32;

namespace Sytazo.Windows.Dpi
{
    /// <summary>
    /// The system DPI scale (1.0 at 96 DPI, 1.5 at 144 DPI).
    /// </summary>
    public static class System
    {
        /// <summary>
        /// Gets the horizontal system DPI divided by 96.
        /// </summary>
        public static double FactorX { get; } = Gdi32.GetScreenDeviceCaps(Gdi32.LOGPIXELSX) / 96.0;

        /// <summary>
        /// Gets the vertical system DPI divided by 96.
        /// </summary>
        public static double FactorY { get; } = Gdi32.GetScreenDeviceCaps(Gdi32.LOGPIXELSY) / 96.0;
    }
}
