/*
 * Turns touch contact size into pressure. Each point's contact width and height are converted to
 * pixels from the tablet's resolution and unit. The larger of the two is divided by a 140-pixel
 * reference and clamped to at most 1. The other helpers check whether the points carry a width
 * property, or any pressure other than the default 0.5.
 */
using System;
using System.Windows.Input;
using Sytazo.Paint.Framework.Settings;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 计算触摸宽带的辅助工具类
    /// </summary>
    public static class TouchAreaHelper
    {
        /// <summary>
        /// Contact size in pixels that maps to full pressure.
        /// </summary>
        public const double StandWidth = 140.0;
        /// <summary>
        /// 获取有压力值的StylusPoints集合
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static StylusPointCollection GetPressureStylusPoints(StylusPointCollection points)
        {
            // The output keeps the input description, so width, height and other properties
            // survive alongside the new pressure.
            var stylusPoints = new StylusPointCollection(points.Description);
            for (int i = 0; i < points.Count; i++)
            {
                var point = points[i];
                var widthInPixel =  GetStylusPointWidthOrHeight(point, true);
                var heightInPixel = GetStylusPointWidthOrHeight(point, false);
                // A 70 by 35 pixel contact gives 70 / 140 = 0.5, while a 200 pixel contact gives
                // about 1.43 and is clamped to 1.
                var factor = (float)(widthInPixel > heightInPixel ? widthInPixel / StandWidth : heightInPixel / StandWidth);
                if (factor > 1.0f)
                {
                    factor = 1.0f;
                }
                // A negative value becomes a tiny positive number, while exactly 0, as for a point
                // without size data, passes through unchanged.
                if (factor< 0.0f )
                {
                    factor = 0.00001f;
                }
                // StylusPoint is a struct, so this sets pressure on a copy and leaves the input
                // collection unchanged.
                point.PressureFactor = factor;
                stylusPoints.Add(point);
            }
            return stylusPoints;
        }

        /// <summary>
        /// 触摸点是否有面积信息
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static bool HasTouchAreaInfo(StylusPointCollection points)
        {
            // Checks only the description for a width property; no point is inspected and height
            // is not required.
            return points.Description.HasProperty(StylusPointProperties.Width);
        }

        /// <summary>
        /// 有是否有压力信息
        /// </summary>
        ///<param name="points"></param>
        /// <returns></returns>
        public static bool HasPressureInfo(StylusPointCollection points)
        {
            foreach (StylusPoint point in points)
            {
                // WPF reports 0.5 when a device gives no pressure, so any point differing from it
                // by more than 1e-5 counts as real pressure; an empty collection returns false.
                if (Math.Abs(point.PressureFactor - 0.5) > 0.00001)
                {
                    return true;
                }
            }

            return false;
        }

        public static double GetStylusPointWidthOrHeight(StylusPoint stylusPoint, bool isWidth)
        {
            var propertyWidthOrHeight = isWidth ? StylusPointProperties.Width : StylusPointProperties.Height;

            // Stays 0 when the point lacks the property, and is reset to 0 when the resolution is
            // zero.
            double pointWidthOrHeightInPixel = 0;
            if (stylusPoint.HasProperty(propertyWidthOrHeight))
            {
                pointWidthOrHeightInPixel = stylusPoint.GetPropertyValue(propertyWidthOrHeight);

                // First, normalize the property to pixels, from whatever resolution it has from its tablet
                StylusPointPropertyInfo propertyInfo;
                propertyInfo = stylusPoint.Description.GetPropertyInfo(propertyWidthOrHeight);

                if (!AreClose(propertyInfo.Resolution, 0.0))
                {
                    // Raw value over resolution gives the physical size; 300 raw units at 1000 per
                    // inch is 0.3 inch, and times 96 that is 28.8 pixels.
                    pointWidthOrHeightInPixel /= propertyInfo.Resolution;
                }
                else
                {
                    pointWidthOrHeightInPixel = 0;
                }

                // Second, convert to pixels
                if (propertyInfo.Unit == StylusPointPropertyUnit.Centimeters)

                {
                    // Centimetres are turned into inches before the 96-per-inch scaling.
                    pointWidthOrHeightInPixel /= 2.54;
                }
                pointWidthOrHeightInPixel = pointWidthOrHeightInPixel * 96;
            }

            return pointWidthOrHeightInPixel;
        }

        static bool AreClose(double value1, double value2)
        {
            // Exact equality returns early, which also covers equal infinities.
            if (value1 == value2)
            {
                return true;
            }

            // code from Microsoft textbox implementation
            var tolerance = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131E-16;
            // The tolerance is about ten double-epsilon steps, grown with the values' size;
            // against 0.0 it is about 2.2e-15, so a resolution within that counts as zero.
            var delta = value1 - value2;
            return (-tolerance < delta) && (tolerance > delta);
        }
    }
}
