/*
 * Draws the shared eraser icon, stretched to the control's explicit Width and Height, or at
 * natural size when either is unset.
 */
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.Resources
{
    /// <summary>
    /// 橡皮 View
    /// </summary>
    public class EraserView : FrameworkElement
    {
        /// <inheritdoc />
        protected override int VisualChildrenCount { get; }

        /// <summary>
        /// 橡皮的 DrawingVisual
        /// </summary>
        protected static DrawingVisual DrawingVisual => CornerRadiusRectangleEraserViewBuilder.GetEraserDrawingVisual();

        /// <inheritdoc />
        protected override void OnRender(DrawingContext drawingContext)
        {
            var drawingBounds = DrawingVisual.DescendantBounds;
            var controlWidth = Width;
            var controlHeight = Height;

            var scaleTransform = new ScaleTransform();
            // Width and Height stay NaN until set explicitly, so an element without both draws the
            // icon unscaled.
            if (double.IsNaN(controlWidth) || double.IsNaN(controlHeight))
            {
                scaleTransform.ScaleX = 1;
                scaleTransform.ScaleY = 1;
            }
            else
            {
                // Scales each axis independently to fill the control. For example, a 60-wide
                // control over 30-wide bounds gives ScaleX 2. The aspect ratio is kept only if
                // Width/Height matches that of the bounds.
                scaleTransform.ScaleX = controlWidth / drawingBounds.Width;
                scaleTransform.ScaleY = controlHeight / drawingBounds.Height;
            }

            drawingContext.PushTransform(scaleTransform);
            drawingContext.DrawDrawing(DrawingVisual.Drawing);
            drawingContext.Pop();
        }

        /// <inheritdoc />
        protected override Visual GetVisualChild(int index)
        {
            return DrawingVisual;
        }
    }
}
