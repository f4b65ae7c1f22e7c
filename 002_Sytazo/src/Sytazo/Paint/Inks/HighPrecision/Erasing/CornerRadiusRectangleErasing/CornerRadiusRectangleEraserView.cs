/*
 * A rounded-rectangle eraser cursor whose look comes from CornerRadiusRectangleEraserViewBuilder.
 */
using Sytazo.Paint.Inks.Resources;
using Sytazo.Windows.Mathematics.Geometries;
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    class CornerRadiusRectangleEraserView : HighPrecisionEraserViewBase
    {
        public CornerRadiusRectangleEraserView() : base(CornerRadiusRectangleEraserViewBuilder.GetEraserDrawingVisual())
        {

        }

        public Geometry GetEraserViewGeometry()
        {
            // Builds an outline with 5-unit corners, turned by Rotation degrees about the
            // rectangle's centre, matching the cursor's placement.
            var rect = new Rect(X, Y, Width, Height);
            var geometry = new RectangleGeometry(rect, radiusX: 5, radiusY: 5);
            var center = (Point)rect.Center();
            geometry.Transform = new RotateTransform(Rotation, center.X, center.Y);
            return geometry;
        }
    }
}
