/*
 * Soft-pen writing mode for the mix mode, differing only in its dynamic renderer, which skips
 * eraser-gesture contacts.
 */
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 一键橡皮书写中的软笔输入模式类
    /// </summary>
    public class SoftPenInputFromBoardWritingModeForMixMode : SoftPenInputFromBoardWritingMode
    {
        #region private method

        /// <summary>
        /// 获取指定inkCanvas动态渲染器
        /// </summary>
        /// <param name="inkCanvas"></param>
        protected override HardPenInputFromBoardDynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            // The board supplies the renderer's eraser-gesture settings and slide.
            return new SoftPenInputFromBoardForMixModeDynamicRenderer(inkCanvas, GetBoard());
        }
        #endregion
    }
}
