/*
 * Picks which ink settings a magic-pen stroke uses for each pressed device, then creates the
 * dynamic ink from that choice. OnDeviceDown stores the choice in a field and CreateDynamicInk
 * reads it, so a device-down must come before ink is created for it.
 */
using System.Linq;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    /// <summary>
    /// 高精度双笔魔术笔模式，如果在手柄存在的时候将禁用触屏书写（也就是不会处理手指触笔输入）
    /// </summary>
    public class HighPrecisionDoublePenMagicPenMode : MagicPenMode
    {
        private readonly bool _handleFinger;

        /// <summary>
        /// Null until the first OnDeviceDown; it holds the settings for the most recent press only,
        /// shared by all devices.
        /// </summary>
        private InkBoardSettings _inkBoardSetting;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="handleFinger">指示此实例是否处理手指触笔输入，默认值为<c>False</c></param>
        public HighPrecisionDoublePenMagicPenMode(bool handleFinger = false)
            : base(new ModeSettings
            {
                IsElementInteractionEnabled = true,
                IsTouchCursorVisible = false,
            })
        {
            _handleFinger = handleFinger;
        }

        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            var board = GetBoard();

            // An event with Id -1 skips stylus classification and takes the board's general ink
            // settings.
            if (e.Id == -1)
            {
                _inkBoardSetting = board.GetSettings<InkBoardSettings>();
                return;
            }

            var firstPoint = e.GetStylusPoints().First();
            InkBoardSettings inkBoardSetting;
            // Classified by the first stylus point. Only ThickPen selects the thick pen settings;
            // ThinPen, SimulatePressure, Finger in either handleFinger case, and any other type
            // all end with the board's InkBoardSettings.
            switch (board.GetSettings<HighPrecisionDoublePenBoardSettings>().GetDoublePenInputTypeByStylusPointFunc(firstPoint))
            {
                case HighPrecisionDoublePenInputType.ThinPen:
                    inkBoardSetting = board.GetSettings<InkBoardSettings>();
                    break;
                case HighPrecisionDoublePenInputType.SimulatePressure:
                    inkBoardSetting = board.GetSettings<InkBoardSettings>();
                    break;
                case HighPrecisionDoublePenInputType.Finger:
                    if (_handleFinger)
                    {
                        inkBoardSetting = board.GetSettings<InkBoardSettings>();
                    }
                    else
                    {
                        goto default;
                    }
                    break;
                case HighPrecisionDoublePenInputType.ThickPen:
                    inkBoardSetting = board.GetSettings<HighPrecisionDoublePenBoardSettings>().ThickPenSetting;
                    break;
                default:
                    inkBoardSetting = board.GetSettings<InkBoardSettings>();
                    break;
            }
            _inkBoardSetting = inkBoardSetting;
        }

        protected override DynamicInk CreateDynamicInk()
        {
            return CreateDynamicInkBySetting(_inkBoardSetting);
        }
    }
}
