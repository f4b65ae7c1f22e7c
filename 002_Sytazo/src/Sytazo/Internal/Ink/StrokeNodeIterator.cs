/*
 * Holds the stylus points of a stroke for StrokeRenderer. It stands for the node walk of WPF's
 * internal ink code: the outline itself comes from WPF's public Stroke.GetGeometry, and the drawing
 * attributes come with each StrokeRenderer.CalcGeometryAndBounds call.
 */
using System.Windows.Ink;
using System.Windows.Input;

namespace Sytazo.Internal.Ink
{
    internal class StrokeNodeIterator
    {
        /// <summary>
        /// 创建一个还没有点的迭代器
        /// </summary>
        internal StrokeNodeIterator(DrawingAttributes drawingAttributes)
        {
        }

        private StrokeNodeIterator(Stroke stroke)
        {
            Stroke = stroke;
        }

        /// <summary>
        /// 持有笔迹点的笔画，没有点时为 null
        /// </summary>
        internal Stroke Stroke { get; }

        internal static StrokeNodeIterator GetIterator(Stroke stroke, DrawingAttributes drawingAttributes)
        {
            return new StrokeNodeIterator(stroke);
        }

        internal static StrokeNodeIterator GetIterator(StylusPointCollection stylusPoints,
            DrawingAttributes drawingAttributes)
        {
            // The points are copied, because callers reuse their collection for the next redraw, and
            // the stroke keeps its own attributes, so that it does not hook the caller's shared ones.
            return new StrokeNodeIterator(new Stroke(stylusPoints.Clone()));
        }
    }
}
