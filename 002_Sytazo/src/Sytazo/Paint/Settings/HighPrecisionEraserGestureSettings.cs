/*
 * Settings for the high-precision eraser: a mode check, a gesture test on raw stylus points and a
 * factory for the eraser mode.
 */
using Sytazo.Paint.Inks.HighPrecision.Erasing;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using System;
using System.Linq;
using System.Windows;
        using System.Windows.Input;

namespace Sytazo.Paint.Settings
{
    public class HighPrecisionEraserGestureSettings : BoardFilterSettings, IUpdateBoardSettings
    {
        public Predicate<Mode> OnCanErase { get; set; }

        /// <summary>根据输入参数判断是否是 High Precision Eraser 手势</summary>
        /// <remarks>输入参数是 <see cref="ModeInputEventArgs"/> 类型, 返回 true 即表示是 High Precision Eraser 手势</remarks>
        public Predicate<ModeInputEventArgs> IsEraserGesture { get; set; } = args =>
        {
            // Only the first stylus point of the input is examined, so later points cannot turn
            // the input into an eraser gesture.
            var stylusPoint = args.GetStylusPoints().FirstOrDefault();
            if (stylusPoint.HasProperty(StylusPointProperties.Width) &&
                stylusPoint.HasProperty(StylusPointProperties.Height))
            {
                var width = stylusPoint.GetPropertyValue(StylusPointProperties.Width);
                var height = stylusPoint.GetPropertyValue(StylusPointProperties.Height);
                // Both contact width and height must reach 500 in the stylus point's own units, so
                // 600 by 400 is rejected. A device that reports no width or height never counts.
                return width >= 500 && height >= 500;
            }

            return false;
        };

        public Func<HighPrecisionEraserMode> EraserModeCreator { get; set; }

        public void UpdateBoardSettings(BoardSettings boardSettings)
        {
        }
    }
}
