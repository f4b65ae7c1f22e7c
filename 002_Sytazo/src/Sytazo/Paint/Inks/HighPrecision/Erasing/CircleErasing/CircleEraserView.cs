/*
 * Draws the circular eraser cursor once and gives the same frozen DrawingVisual to every
 * CircleEraserView through a Lazy.
 */
using Sytazo.Windows.Media;
using System;
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing
{
    /// <summary>
    /// 圆形橡皮擦的图元
    /// </summary>
    class CircleEraserView : HighPrecisionEraserViewBase, IEraserView
    {
        /// <summary>
        /// All instances share one visual; Lazy's default thread-safety mode builds it only once,
        /// even if several threads touch it first.
        /// </summary>
        public CircleEraserView() : base(LazyCircleEraserDrawingVisual.Value)
        {
        }

        /// <summary>
        /// 创建圆形橡皮擦鼠标样式的视觉元素
        /// </summary>
        /// <returns>圆形橡皮擦鼠标样式的视觉元素</returns>
        private static DrawingVisual CreateCircleEraserDrawingVisual()
        {
            var visual = new DrawingVisual();
            // The using block closes the render context, which commits the drawing to the visual.
            using (var context = visual.RenderOpen())
            {
                var drawing = new DrawingGroup();
                // Outer disc: a 39-unit rounded rectangle with radius 19.5 is a full circle.
                // Placed at offset 0.5, its 1-unit stroke, half inside and half outside, spans
                // exactly 0 to 40 on each axis.
                drawing.Children.Add(new GeometryDrawing
                {
                    Brush = BrushCreator.GetOrCreate("#FFF2EEEB"),
                    Pen = new Pen(new SolidColorBrush(new Color
                    {
                        A = 255,
                        R = 0,
                        B = 0,
                        G = 0,
                    })
                    {
                        // Black at 0.15 opacity gives a faint outline.
                        Opacity = 0.15
                    }, 1)
                    {
                        StartLineCap = PenLineCap.Flat,
                        EndLineCap = PenLineCap.Flat,
                        LineJoin = PenLineJoin.Miter
                    },
                    Geometry = new RectangleGeometry
                    {
                        Rect = new Rect(0.5d, 0.5d, 39d, 39d),
                        RadiusX = 19.5d,
                        RadiusY = 19.5d
                    }
                });
                // Two 4 by 20 bars with 2-unit corners, at x 12 and x 24, sit symmetric about the
                // centre x 20 and span y 10 to 30 around the centre y 20.
                drawing.Children.Add(new GeometryDrawing
                {
                    Brush = BrushCreator.GetOrCreate("#FFD1CFCD"),
                    Geometry = new RectangleGeometry
                    {
                        Rect = new Rect(12d, 10d, 4d, 20d),
                        RadiusX = 2d,
                        RadiusY = 2d
                    }
                });
                drawing.Children.Add(new GeometryDrawing
                {
                    Brush = BrushCreator.GetOrCreate("#FFD1CFCD"),
                    Geometry = new RectangleGeometry
                    {
                        Rect = new Rect(24d, 10d, 4d, 20d),
                        RadiusX = 2d,
                        RadiusY = 2d
                    }
                });

                // Frozen so the drawing cannot change after it is shared by every view.
                drawing.Freeze();
                context.DrawDrawing(drawing);
            }

            return visual;
        }

        /// <summary>
        /// 惰性对象，用于保存圆形橡皮擦鼠标样式的视觉元素
        /// </summary>
        private static Lazy<DrawingVisual> LazyCircleEraserDrawingVisual { get; } = new Lazy<DrawingVisual>(CreateCircleEraserDrawingVisual);
    }
}
