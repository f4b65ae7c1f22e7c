/*
 * Installs two eraser callbacks on a board. One derives the eraser size from the contact size
 * reported by the first stylus point. The other treats a contact as an eraser gesture when that
 * point's reported width and height are both at least 500.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows;
using Sytazo.Windows.Input;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    public class HighPrecisionEraserSizeBoardInitializer : IPaintBoardInitializer
    {
        public void Initialize(Board board)
        {
            board.GetSettings<EraserGestureSettings>().GetEraserSizeAlgorithm = (arg, mode) =>
            {
                var size = mode.CurrentSlide.GetMonitor().PixelBounds.Size;
                var ratio = mode.CurrentSlide.GetScalingRatioToDevice();
                var point = arg.GetStylusPoints().First();
                if (point.HasProperty(StylusPointProperties.Width)
                    && point.HasProperty(StylusPointProperties.Height)
                    && point.HasProperty(StylusPointProperties.AzimuthOrientation))
                {
                    var widthInfo = point.Description.GetPropertyInfo(StylusPointProperties.Width);
                    // The reported width and height are taken as a share of their property
                    // maximum, scaled to the monitor's pixel size, then divided by the slide's
                    // scaling ratio.
                    var widthRatio = point.GetPropertyValue(StylusPointProperties.Width) * size.Width /
                                        widthInfo.Maximum / ratio.Width;
                    var heightInfo = point.Description.GetPropertyInfo(StylusPointProperties.Height);
                    var heightRatio =
                        point.GetPropertyValue(StylusPointProperties.Height) * size.Height / heightInfo.Maximum /
                                         ratio.Height;
                    var azimuthInfo = point.Description.GetPropertyInfo(StylusPointProperties.AzimuthOrientation);
                    var degree = (float) point.GetPropertyValue(StylusPointProperties.AzimuthOrientation) /
                                 azimuthInfo.Resolution;
                    // The contact rectangle is projected along the azimuth, so a rotated contact
                    // yields its enclosing width and height.
                    var w = Math.Abs(Math.Cos(degree) * widthRatio) + Math.Abs(Math.Sin(degree) * heightRatio);
                    var h = Math.Abs(Math.Cos(degree) * heightRatio) + Math.Abs(Math.Sin(degree) * widthRatio);
                    // The size is forced to a 1.5 height-to-width ratio based on the larger side:
                    // w 20 and h 20 give h 30, while w 10 and h 30 give w 20.
                    if (h < 1.5 * w)
                    {
                        h = 1.5 * w;
                    }
                    else
                    {
                        w = h / 1.5;
                    }

                    // Sizes narrower than the default, divided by the board's content scale, fall
                    // back to that scaled default.
                    var defaultSize = new Size(
                        EraserSettings.DefaultEraserSize.Width / board.ContentScaleX,
                        EraserSettings.DefaultEraserSize.Height / board.ContentScaleY);

                    if (w < defaultSize.Width)
                    {
                        return defaultSize;
                    }

                    return new Size(w, h);
                }

                // Without width, height and azimuth data, the unscaled default size is used.
                return EraserSettings.DefaultEraserSize;
            };

            board.GetSettings<EraserGestureSettings>().OnIsEraserGestureByInputArgs =
                (arg, slide) =>
                {
                    var point = arg.GetStylusPoints().First();
                    return point.HasProperty(StylusPointProperties.Width) &&
                           point.HasProperty(StylusPointProperties.Height) &&
                           point.GetPropertyValue(StylusPointProperties.Width) >= 500 &&
                           point.GetPropertyValue(StylusPointProperties.Height) >= 500;
                };
        }
    }
}
