/*
 * Draws the leading tip of a stroke as a filled outline. The outline is rebuilt from the given
 * stylus points on each Redraw call, using the brush and drawing attributes fixed at construction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Internal.Ink;
using WpfDrawingAttributes = System.Windows.Ink.DrawingAttributes;

namespace Sytazo.Paint.Inks.Visual_
{
    /// <summary>
    /// 笔迹头部前景显示控件
    /// </summary>
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    public class StrokeTipVisual : DrawingVisual, IStrokeTipVisual
    {
        private readonly SolidColorBrush _brush;
        private readonly WpfDrawingAttributes _drawingAttributes;

        /// <summary>
        /// 使用指定的参数构造 <see cref="StrokeTipVisual"/> 实例
        /// </summary>
        /// <param name="brush">笔刷色彩</param>
        /// <param name="drawingAttributes">绘图附加属性</param>
        public StrokeTipVisual(SolidColorBrush brush, WpfDrawingAttributes drawingAttributes)
        {
            // Both references are kept as given and used by every later Redraw.
            Contract.Requires(brush != null);
            Contract.Requires(drawingAttributes != null);
            _brush = brush;
            _drawingAttributes = drawingAttributes;
        }

        /// <summary>
        /// 重绘笔迹的轮廓
        /// </summary>
        /// <param name="stylusPoints">笔迹点列</param>
        public void Redraw(StylusPointCollection stylusPoints)
        {
            Contract.Requires(stylusPoints != null);
            // The outline geometry comes from iterating stroke nodes built from the points and
            // attributes; the computed bounds are not used.
            StrokeRenderer.CalcGeometryAndBounds(StrokeNodeIterator.GetIterator(stylusPoints, _drawingAttributes), _drawingAttributes, false, out var geometry, out var bounds);
            // RenderOpen discards the previous content, so each call replaces the tip rather than
            // adding to it. The null pen means the outline is filled, not stroked.
            using (var dc = RenderOpen())
            {
                dc.DrawGeometry(_brush, null, geometry);
            }
        }
    }
}
