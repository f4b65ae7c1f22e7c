/*
 * Board initializer that turns gesture erasing off: the eraser size no longer follows the touch
 * area, and no input counts as an eraser gesture.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    /// <summary>
    /// 通用的禁用橡皮擦手势画板初始器
    /// </summary>
    public class DisableEraserGestureBoardInitializer : IPaintBoardInitializer
    {
        /// <see cref="IPaintBoardInitializer.Initialize"/>
        public void Initialize(Board board)
        {
            var eraserGestureSettings = board.GetSettings<EraserGestureSettings>();
            eraserGestureSettings.AdjustEraserSizeByTouchArea = false;
            // Both arguments are ignored, so every input gets EraserSettings.DefaultEraserSize.
            eraserGestureSettings.GetEraserSizeAlgorithm =
                (_, _) => EraserSettings.DefaultEraserSize;
            eraserGestureSettings.OnIsEraserGestureByInputArgs = (_, slide) => false; // 永远不响应手势橡皮擦
        }
    }
}
