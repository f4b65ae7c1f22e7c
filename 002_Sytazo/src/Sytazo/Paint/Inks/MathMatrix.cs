/*
 * Computes the scale-then-translate matrix that maps one rectangle onto another; GeometryInk uses
 * it for bounds changes.
 */
using System.Windows;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 数学中仿射矩阵的扩展方法。
    /// </summary>
    internal static class MathMatrix
    {
        /// <summary>
        /// 获取从旧矩形变换的矩阵。
        /// </summary>
        public static System.Windows.Media.Matrix GetDeltaTransform(Rect newBounds, Rect oldBounds)
        {
            var matrix = new System.Windows.Media.Matrix();

            // When both widths are zero, 0/0 gives NaN and the scale stays 1; otherwise e.g. old
            // width 20 and new width 40 give a scale of 2.
            var scaleX = newBounds.Width / oldBounds.Width;
            if (double.IsNaN(scaleX)) scaleX = 1;

            var scaleY = newBounds.Height / oldBounds.Height;
            if (double.IsNaN(scaleY)) scaleY = 1;

            matrix.Scale(scaleX, scaleY);

            matrix.Translate(newBounds.X - oldBounds.X * scaleX, newBounds.Y - oldBounds.Y * scaleY);
            return matrix;
        }
    }
}
