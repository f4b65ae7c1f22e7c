/*
 * Exposes mutable public static fields holding three pen widths and a default red color, which any
 * code can read or reassign.
 */
using System.Windows.Media;

namespace DesktopAnnotation
{
    public static class PenSettings
    {
        /// <summary>
        /// 细笔的宽度
        /// </summary>
        public static double PenLightWeight = 2;

        /// <summary>
        /// 笔的宽度
        /// </summary>
        public static double PenWeight = 4;

        /// <summary>
        /// 粗笔的宽度
        /// </summary>
        public static double PenBoldWeight = 8;
        
        /// <summary>
        /// 笔的颜色
        /// </summary>
        public static Color DefaultColor = Color.FromRgb(255, 18, 0);

        /// <summary>
        /// Built once from DefaultColor when the class initializes, so later changes to
        /// DefaultColor do not affect this brush.
        /// </summary>
        public static SolidColorBrush DefaultBrush = new SolidColorBrush(DefaultColor);
    }
}
