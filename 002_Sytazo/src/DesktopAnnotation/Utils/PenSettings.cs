/*
 * Shared pen defaults: three stroke widths, each double the one before, plus a default color and
 * brush.
 */
using System.Windows.Media;

namespace DesktopAnnotation.Utils
{
    /// <summary>
    /// 墨迹设置
    /// </summary>
    public static class PenSettings
    {
        public static double PenLightWeight = 2;

        public static double PenWeight = 4;

        public static double PenBoldWeight = 8;

        /// <summary>
        /// Default color for the pen stroke
        /// </summary>
        public static Color DefaultColor = Color.FromRgb(255, 18, 0); //#FF1200

        /// <summary>
        /// Built once from DefaultColor when the class initialises. Assigning DefaultColor later
        /// does not change this brush.
        /// </summary>
        public static SolidColorBrush DefaultBrush = new SolidColorBrush(DefaultColor);
    }
}
