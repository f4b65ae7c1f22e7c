/*
 * Operating mode reported for input hardware: pen, multitouch or unknown. Unknown is the zero
 * default.
 */
namespace Sytazo.Paint.Inks.Hardware
{
    public enum EMRMode
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 笔输入
        /// </summary>
        Pen = 1,

        /// <summary>
        /// 多点触控
        /// </summary>
        Multitouch = 2
    }
}
