/*
 * Board initializer for generation-6 and compatible touch devices. It sizes the eraser from the
 * touch contact and limits which contacts count as an eraser gesture. Both delegates read only the
 * first stylus point of the input, and First throws on an empty point collection. A contact
 * without Width and Height properties gets the default eraser size and is never treated as a
 * gesture.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    /// <summary>
    /// 第 6 代以及之后的兼容设备的橡皮擦尺寸计算器
    /// </summary>
    public class Generation6OrCompatibleDeviceEraserSizeBoardInitializer : IPaintBoardInitializer
    {
        /// <see cref="IPaintBoardInitializer.Initialize"/>
        public void Initialize(Board board)
        {
            var eraserGestureSettings = board.GetSettings<EraserGestureSettings>();
            eraserGestureSettings.GetEraserSizeAlgorithm = (arg, mode) =>
            {
                Size? GetEraserSizeByDpi()
                {
                    var displaySize = mode.CurrentSlide.GetMonitor().PixelBounds.Size;
                    var scalingRatio = mode.CurrentSlide.GetScalingRatioToDevice();

                    // Each side of the contact is the first point's Width or Height value,
                    // multiplied by the display's pixel size, divided by the property's maximum,
                    // and then divided by the slide's scaling ratio. For example, a width of 100
                    // with maximum 1000 on a 1920-pixel-wide display at ratio 1 gives 192.
                    var stylusPoint = arg.GetStylusPoints().First();
                    if (stylusPoint.HasProperty(StylusPointProperties.Width) &&
                        stylusPoint.HasProperty(StylusPointProperties.Height))
                    {
                        var widthInfo = stylusPoint.Description.GetPropertyInfo(StylusPointProperties.Width);
                        var eraserHorizontalWidth = stylusPoint.GetPropertyValue(StylusPointProperties.Width) *
                                                    displaySize.Width / widthInfo.Maximum / scalingRatio.Width;
                        var heightInfo = stylusPoint.Description.GetPropertyInfo(StylusPointProperties.Height);
                        var eraserVerticalHeight = stylusPoint.GetPropertyValue(StylusPointProperties.Height) *
                                                   displaySize.Height / heightInfo.Maximum / scalingRatio.Height;

                        // The box is then enlarged in its smaller direction to a 1.5
                        // height-to-width ratio: 20 by 20 becomes 20 by 30, and 20 by 45 becomes
                        // 30 by 45.
                        double eraserWidth = eraserHorizontalWidth, eraserHeight = eraserVerticalHeight;
                        // 保持高为宽的 1.5 倍
                        if (eraserHeight < 1.5 * eraserWidth)
                        {
                            eraserHeight = 1.5 * eraserWidth;
                        }
                        else
                        {
                            eraserWidth = eraserHeight / 1.5;
                        }

                        // 限制最小尺寸
                        var defaultSize = new Size(
                            EraserSettings.DefaultEraserSize.Width / board.ContentScaleX,
                            EraserSettings.DefaultEraserSize.Height / board.ContentScaleY
                        );

                        // Only the width is compared. A contact narrower than the default width
                        // divided by ContentScaleX returns the whole scaled default size; for
                        // example, at ContentScaleX 2 the threshold is half the default width.
                        if (eraserWidth < defaultSize.Width)
                        {
                            return defaultSize;
                        }

                        // 返回决策后尺寸
                        return new Size(eraserWidth, eraserHeight);
                    }

                    // 获取不到数据时返回默认擦除尺寸
                    return EraserSettings.DefaultEraserSize;
                }

                return GetEraserSizeByDpi();
            };

            // 需要给予是否能作为橡皮擦手势的限制，缩小范围
            eraserGestureSettings.OnIsEraserGestureByInputArgs = (arg, _) =>
            {
                var stylusPoint = arg.GetStylusPoints().First();
                if (stylusPoint.HasProperty(StylusPointProperties.Width) &&
                    stylusPoint.HasProperty(StylusPointProperties.Height))
                {
                    var widthInfo = stylusPoint.Description.GetPropertyInfo(StylusPointProperties.Width);
                    var heightInfo = stylusPoint.Description.GetPropertyInfo(StylusPointProperties.Height);

                    // The check applies only when both properties are reported in centimeters;
                    // other units never count as a gesture.
                    if (widthInfo.Unit == StylusPointPropertyUnit.Centimeters &&
                        heightInfo.Unit == StylusPointPropertyUnit.Centimeters)
                    {
                        // 宽和高均达到阈值时视为橡皮擦手势
                        const int sizeChecker = 5;
                        // Dividing the value by Resolution gives centimeters, so both sides must
                        // be at least 5 cm. With a resolution of 100, a width value of 600 is 6 cm
                        // and passes, while 400 is 4 cm and fails.
                        if (stylusPoint.GetPropertyValue(StylusPointProperties.Width) / widthInfo.Resolution >= sizeChecker &&
                            stylusPoint.GetPropertyValue(StylusPointProperties.Height) / heightInfo.Resolution >= sizeChecker)
                        {
                            return true;
                        }

                        return false;
                    }
                }

                return false;
            };
        }
    }
}
