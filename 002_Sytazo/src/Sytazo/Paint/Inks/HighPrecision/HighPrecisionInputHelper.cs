/*
 * Sorts a stylus contact into an input type by the width and height it reports, then uses that
 * type to decide whether a stylus-down may start a manipulation. Only the exact square sizes 20,
 * 40, 80 and 100 map to named types. Anything at least 500 wide and over 500 tall is a large
 * object, and everything else is Unknown. The manipulation check runs the classifier on the first
 * stylus point only in smart mixed-input mode.
 */
using System.Linq;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.HighPrecision.Inking;

namespace Sytazo.Paint.Inks.HighPrecision
{
    public static class HighPrecisionInputHelper
    {
        /// <summary>
        /// 旗舰触摸框使用的输入类型辨认方法。
        /// </summary>
        /// <param name="stylusPoint"></param>
        /// <returns></returns>
        public static HighPrecisionDoublePenInputType GetDoublePenInputTypeByStylusPointForFlagFrogTouchFrame(System.Windows.Input.StylusPoint stylusPoint)
        {
            // 判断是否有宽高信息
            if (stylusPoint.Description?.HasProperty(System.Windows.Input.StylusPointProperties.Width) == true &&
                stylusPoint.Description?.HasProperty(System.Windows.Input.StylusPointProperties.Height) == true)
            {
                // Both properties were confirmed present first, so these reads don't hit an
                // unsupported property. A null Description fails that check and leads to
                // MissingProperties.
                var w = stylusPoint.GetPropertyValue(System.Windows.Input.StylusPointProperties.Width);
                var h = stylusPoint.GetPropertyValue(System.Windows.Input.StylusPointProperties.Height);
                
                HighPrecisionDoublePenInputType type;

                switch (w)
                {
                    // Each case needs both sides equal, so a 20 × 40 contact falls to default and
                    // becomes Unknown.
                    case 20 when h == 20:
                        type = HighPrecisionDoublePenInputType.ThinPen;
                        break;
                    case 40 when h == 40:
                        type = HighPrecisionDoublePenInputType.ThickPen;
                        break;
                    case 80 when h == 80:
                        type = HighPrecisionDoublePenInputType.Finger;
                        break;
                    case 100 when h == 100:
                        type = HighPrecisionDoublePenInputType.SimulatePressure;
                        break;
                    default:
                        // Both sides must reach 500, as the eraser-gesture check asks, so 500 × 500
                        // is LargeObject.
                        type = w >= 500 && h >= 500
                            ? HighPrecisionDoublePenInputType.LargeObject
                            : HighPrecisionDoublePenInputType.Unknown;
                        break;
                }
                
                return type;
            }
            
            return HighPrecisionDoublePenInputType.MissingProperties;
        }
        
        /// <summary>
        /// 旗舰触摸框图层工作时预定义是否接受 3 指平移的方法（前提是已经插入式子支持多指缩放和 3 指平移）。
        /// </summary>
        public static bool PredefinedCanManipulationFuncForFlagFrogTouchFrame(Slide slide, System.Windows.IInputElement element, System.Windows.Input.StylusDownEventArgs args)
        {
            if (slide.Parent is Board board)
            {
                // The && chain reads no stylus points unless the mode is smart. In smart mode, any
                // type but Finger, including MissingProperties, refuses manipulation.
                if (board.Mode is HighPrecisionMixInputMode mode && 
                    mode.IsSmartMode && 
                    GetDoublePenInputTypeByStylusPointForFlagFrogTouchFrame(args.GetStylusPoints(element).First()) != HighPrecisionDoublePenInputType.Finger)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
