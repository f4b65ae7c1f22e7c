/*
 * Replaces the settings-based handler choice with one driven by the first stylus point's touch
 * classification. A large object, or a point missing the needed properties, gets a
 * rounded-rectangle eraser, and every other classification gets a circle eraser. Handlers are
 * cached per input id in the same way as the base class.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing;
using Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing;
using Sytazo.Windows.Input;
using System.Linq;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    /// <summary>
    /// 大面积物体或指压敏感模式操作。
    /// </summary>
    public class LargeObjectOrFingerSensitiveEraserModeOperation : HighPrecisionEraserModeOperation
    {
        /// <summary>
        /// 返回擦除处理器。
        /// </summary>
        /// <param name="e">路径对象。</param>
        /// <returns>擦除处理器。</returns>
        protected override IHighPrecisionEraserHandler 
            GetOrCreateEraserInkHandler(ModeInputEventArgs e)
        {
            // 调取正在擦除中路径擦除处理器
            if (!EraserInkHandlerList.TryGetValue(e.Id, out var eraseInkHandler))
            {
                // First() requires the event to carry at least one stylus point, and only that
                // first point decides the handler for the whole gesture.
                switch(HighPrecisionInputHelper.GetDoublePenInputTypeByStylusPointForFlagFrogTouchFrame(e.GetStylusPoints().First()))
                {
                    // Points without the needed properties are treated like large objects, so they
                    // get the rounded-rectangle eraser.
                    case HighPrecisionDoublePenInputType.MissingProperties:
                    case HighPrecisionDoublePenInputType.LargeObject:
                        eraseInkHandler = new CornerRadiusRectangleEraserHandler(e.Id, CurrentSlide, EraserSettings, GetBoard(), this.ErasingSynchronizer);
                        break;
                    default:
                        eraseInkHandler = new CircleEraserHandler(e.Id, CurrentSlide, EraserSettings, GetBoard(), this.ErasingSynchronizer);
                        break;
                }
                EraserInkHandlerList[e.Id] = eraseInkHandler;
            }

            return eraseInkHandler;
        }
    }
}
