/*
 * Identifies the input source as one of two pens, touch, or other. Note that the zero default is
 * PenA, not Other.
 */
namespace Sytazo.Paint.Inks.Hardware
{
    public enum InputDevice
    {
        /// <summary>
        /// 笔A
        /// </summary>
        PenA = 0,

        /// <summary>
        /// 笔B
        /// </summary>
        PenB = 1,

        /// <summary>
        /// 触控
        /// </summary>
        Touch = 2,

        /// <summary>
        /// 无（默认值/未知）
        /// </summary>
        Other = 3
    }
}
