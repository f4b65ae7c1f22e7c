/*
 * Computes the filled outline of a stroke, and optionally its bounds, from the points held by a
 * StrokeNodeIterator, through WPF's public Stroke.GetGeometry.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;

namespace Sytazo.Internal.Ink
{
    internal static class StrokeRenderer
    {
        /// <summary>
        /// 计算笔迹的轮廓几何，以及需要时的范围
        /// </summary>
        internal static void CalcGeometryAndBounds(StrokeNodeIterator iterator, DrawingAttributes drawingAttributes,
            bool calculateBounds, out Geometry geometry, out Rect bounds)
        {
            // The outline uses the attributes given here, not those stored on the stroke.
            geometry = iterator.Stroke?.GetGeometry(drawingAttributes) ?? Geometry.Empty;
            bounds = calculateBounds ? geometry.Bounds : Rect.Empty;
        }
    }
}
