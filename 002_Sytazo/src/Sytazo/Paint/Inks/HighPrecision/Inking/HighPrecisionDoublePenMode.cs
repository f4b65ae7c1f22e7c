/*
 * A soft-pen writing mode that installs a renderer choosing thin or thick pen settings per stylus,
 * keeps the thick pen's ink scale tied to the board's content scale, and pushes general settings
 * to the renderer on Id -1 device-downs.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    /// <inheritdoc />
    /// <summary>
    /// 高精度双笔模式，但仅处理笔头，如果在手柄存在的时候将禁用触屏书写（也就是不会处理手指触笔输入）
    /// </summary>
    public class HighPrecisionDoublePenMode : SoftPenInputFromBoardWritingMode
    {
        private readonly bool _handleFinger;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="handleFinger">指示此实例是否处理手指触笔输入，默认值为<c>False</c></param>
        public HighPrecisionDoublePenMode(bool handleFinger = false)
            : base(new ModeSettings
            {
                IsElementInteractionEnabled = true,
                IsTouchCursorVisible = false
            })
        {
            _handleFinger = handleFinger;
        }


        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            if (e.Id == -1)
            {
                // The renderer receives the general ink settings before the base handling runs for
                // this event.
                var boardSettings = GetBoard().GetSettings<InkBoardSettings>();
                InkCanvas.DynamicRenderer.UpdateInkBoardSettings(boardSettings);
            }

            base.OnDeviceDown(e);
        }


        protected override HardPenInputFromBoardDynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            return new HighPrecisionDoublePenModeDynamicRenderer(inkCanvas, GetBoard(), _handleFinger);
        }


        protected override void UpdateInkBoardSettings()
        {
            var board = GetBoard();
            var doublePenBoardSettings = board.GetSettings<HighPrecisionDoublePenBoardSettings>();
            // Inverse of the content scale: ContentScale 2 gives InkScale 0.5. It is written
            // before the base update so that update sees the new value.
            doublePenBoardSettings.ThickPenSetting.InkScale = 1 / board.ContentScale;
            base.UpdateInkBoardSettings();
        }
    }
}
