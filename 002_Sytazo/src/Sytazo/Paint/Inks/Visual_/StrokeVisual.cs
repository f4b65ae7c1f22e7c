/*
 * Displays a stroke's body as a filled outline. Callers either pass stylus points to the
 * constructor or assign Stroke later, then call Redraw. Subclasses can set ShouldUseCustomRedraw
 * and override CustomRedraw to replace the default outline drawing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Internal.Ink;
using WpfDrawingAttributes = System.Windows.Ink.DrawingAttributes;

namespace Sytazo.Paint.Inks.Visual_
{
    /// <summary>
    /// 笔迹背景显示控件
    /// </summary>
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    public class StrokeVisual : DrawingVisual
    {
        private readonly SolidColorBrush _brush;
        private readonly WpfDrawingAttributes _drawingAttributes;

        /// <summary>
        /// 使用指定的参数构造 <see cref="StrokeVisual"/> 实例
        /// </summary>
        /// <param name="brush">笔刷色彩</param>
        /// <param name="drawingAttributes">绘图附加属性</param>
        public StrokeVisual(SolidColorBrush brush, WpfDrawingAttributes drawingAttributes)
        {
            Contract.Requires(brush != null);
            Contract.Requires(drawingAttributes != null);
            _brush = brush;
            _drawingAttributes = drawingAttributes;
        }

        /// <summary>
        /// 使用指定的参数构造 <see cref="StrokeVisual"/> 实例
        /// </summary>
        /// <param name="brush">笔刷色彩</param>
        /// <param name="drawingAttributes">绘图附加属性</param>
        /// <param name="stylusPointCollection">笔迹点列</param>
        public StrokeVisual(SolidColorBrush brush, WpfDrawingAttributes drawingAttributes, StylusPointCollection stylusPointCollection)
            : this(brush, drawingAttributes)
        {
            Contract.Requires(stylusPointCollection != null);
            // The new Stroke shares the drawing attributes held by this visual, so both describe
            // the same width and shape.
            Stroke = new Stroke(stylusPointCollection) { DrawingAttributes = _drawingAttributes };
        }

        /// <summary>
        /// 图形的实现对象
        /// </summary>
        public Stroke Stroke { get; set; }

        /// <summary>
        /// 重绘笔迹的轮廓
        /// </summary>
        public void Redraw()
        {
            // When the flag is set, the default drawing is skipped entirely, and nothing is
            // redrawn unless CustomRedraw is overridden, since the base version is empty.
            if (ShouldUseCustomRedraw)
            {
                CustomRedraw();
            }
            else
            {
                using (var dc = RenderOpen())
                {
                    // When the two-argument constructor was used, Stroke must be assigned before
                    // reaching here. The geometry uses the attributes given at construction, not
                    // those on Stroke, and the bounds are ignored.
                    StrokeRenderer.CalcGeometryAndBounds(StrokeNodeIterator.GetIterator(Stroke, _drawingAttributes), _drawingAttributes, false, out var geometry, out var bounds);
                    dc.DrawGeometry(_brush, null, geometry);
                }
            }
        }

        /// <summary>
        /// 自定义重绘笔迹的轮廓
        /// </summary>
        protected virtual void CustomRedraw()
        {
        }

        /// <summary>
        /// 指示是否使用自定义方式重绘笔迹的轮廓
        /// </summary>
        protected bool ShouldUseCustomRedraw { get; set; }
    }
}
