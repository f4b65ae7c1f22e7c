/*
 * Describes the eraser's on-screen box: its top-left X and Y, width, height, and a clockwise
 * rotation. Every value is settable, so a caller can move, resize or turn the eraser view in
 * place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    internal interface IEraserView
    {
        /// <summary>
        /// 左上角X
        /// </summary>
        double X { get; set; }

        /// <summary>
        /// 左上角Y
        /// </summary>
        double Y { get; set; }

        /// <summary>
        /// 顺时针旋转角度
        /// </summary>
        double Rotation { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        double Height { get; set; }
    }
}
