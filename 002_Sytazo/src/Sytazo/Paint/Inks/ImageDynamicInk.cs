/*
 * Live ink that stamps a bitmap along the pen path instead of drawing a line. Every pen point is
 * recorded, but a stamp is placed only once the path leaves the image-sized rectangle around the
 * previous stamp. The new stamp center is set about one image size further along, passed through
 * screen coordinates, drawn as its own DrawingVisual and remembered. AsStatic turns the remembered
 * centers into an ImageStroke relative to the top-left corner of all stamps, wrapped in an
 * ImageInk placed at that corner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Linq;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Mathematics.Geometries;
using LineSegment = Sytazo.Windows.Mathematics.Geometries.LineSegment;

namespace Sytazo.Paint.Inks
{
    public class ImageDynamicInk : DynamicInk
    {
        private readonly StylusPointCollection _drawPoints;
        private readonly BitmapImage _inkImage;
        private readonly double _strokeWidth;
        private readonly double _strokeHeight;
        /// <summary>
        /// Center of the last placed stamp; spacing is measured from it, not from the last pen
        /// point.
        /// </summary>
        private StylusPoint _beginPoint;

        /// <summary>
        /// 位图所占倍数
        /// </summary>
        private readonly double _bitmapScale;

        public ImageDynamicInk(UIElement adornedElement, InkBoardSettings state, double stateInkScale) : base(
            adornedElement, state)
        {
            IsHitTestVisible = false;

            _inkImage = state.InkImage;
            _bitmapScale = stateInkScale;
            // Stamp size in device-independent units; a 32-pixel-wide image at scale 1.5 is 48
            // wide.
            _strokeWidth = state.InkImage.PixelWidth * _bitmapScale;
            _strokeHeight = state.InkImage.PixelHeight * _bitmapScale;

            _drawPoints = new StylusPointCollection();
        }

        protected override void OnAppendPoint(StylusPoint point, bool isLastPoint)
        {
            Points.Add(point);

            // When no stamp is due, the method returns before base.OnAppendPoint, so the base only
            // sees points that placed a stamp.
            var nullableDrawPoint = this.CalculateDrawPoint(point);
            if (!nullableDrawPoint.HasValue)
                return;

            var topLeft = GetTopLeftPoint(nullableDrawPoint.Value.ToPoint());
            var drawPoint = new StylusPoint(topLeft.X, topLeft.Y);

            DrawPoint(drawPoint);
            _drawPoints.Add(drawPoint);

            _beginPoint = drawPoint;
            base.OnAppendPoint(point, isLastPoint);
        }

        [Pure]
        public override Element AsStatic()
        {
            // Stamp centers become offsets from the corner, and the ink is placed at that corner;
            // a corner of (90,45) turns center (100,50) into (10,5), and pressure is kept.
            var topLeft = GetTopLeftPoint();
            var imageStroke = new ImageStroke(new StylusPointCollection(_drawPoints.Select(
                    (StylusPoint point) => new StylusPoint(point.X - topLeft.X, point.Y - topLeft.Y, point.PressureFactor))),
                _inkImage, _bitmapScale)
            {
                StrokePointDetailsList = StrokePointDetailsList
            };

            return new ImageInk(imageStroke)
            {
                Location = topLeft
            };
        }

        private Point GetTopLeftPoint()
        {
            Rect strokeBounds = Rect.Empty;
            // The lambda captures the local rect itself, so each Union call grows the same value;
            // a single stamp yields a zero-size rect at its center.
            _drawPoints.ForEach(x => strokeBounds.Union(x.ToPoint()));
            var bounds = strokeBounds.Expand(_strokeWidth / 2, _strokeHeight / 2, _strokeWidth / 2, _strokeHeight / 2);
            return SnapsToDevicePixel(bounds.TopLeft);
        }

        /// <summary>
        /// 绘制点
        /// </summary>
        private void DrawPoint(StylusPoint point)
        {
            var pointDrawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = pointDrawingVisual.RenderOpen())
            {
                var imageRect = new Rect(point.X - _strokeWidth / 2, point.Y - _strokeHeight / 2, _strokeWidth,
                    _strokeHeight);
                drawingContext.DrawImage(_inkImage, imageRect);
            }
            AddVisual(pointDrawingVisual);
        }

        private StylusPoint? CalculateDrawPoint(StylusPoint point)
        {
            // While fewer than two pen points are recorded, the pen point itself becomes the
            // stamp, which starts the chain.
            if (Points.Count < 2)
                return point;

            var selfCentreRect = GetSelfCentreRect(_beginPoint, _strokeWidth, _strokeHeight);

            var drawPoint = LineSegmentIntersectsWithRect(new LineSegment(_beginPoint.ToPoint(), point.ToPoint()),
                selfCentreRect);

            // No crossing means the pen is still inside the previous stamp's rectangle, so nothing
            // is stamped yet.
            if (!drawPoint.HasValue)
                return null;

            // The new center lies beyond the crossing, about one image size from the previous
            // stamp; VectorPointTo holds the distance rule.
            return VectorPointTo(_beginPoint.ToPoint(), drawPoint.Value, Math.Max(_strokeWidth, _strokeHeight));
        }

        private Point GetTopLeftPoint(Point point)
        {
            var selfVector = new Vector(_strokeWidth / 2, _strokeHeight / 2);

            var startPoint = point - selfVector;
            // Moves the stamp's top-left corner through the screen round trip and then restores
            // the center from it.
            return SnapsToDevicePixel(startPoint) + selfVector;
        }

        private Point SnapsToDevicePixel(Point point)
        {
            // PointToScreen needs the element to be connected to a presentation source; otherwise
            // WPF throws InvalidOperationException.
            Point pointToScreen = AdornedElement.PointToScreen(point);
            return AdornedElement.PointFromScreen(pointToScreen);
        }

        private static StylusPoint VectorPointTo(Point a, Point b, double len)
        {
            var v = System.Windows.Point.Subtract(a, b);
            Point p;

            // Here v runs from the crossing back to the previous stamp. If the crossing is farther
            // than len/2, the result is exactly len away in its direction; otherwise the result is
            // the previous stamp mirrored through the crossing, at twice its distance. For a 20x20
            // image with the stamp at (0,0) and the crossing at (10,0): the length is 10, and 20
            // is not above 20, so the result is (20,0).
            if (v.Length * 2 > len)
            {
                v.Normalize();
                v = System.Windows.Vector.Multiply(v, len);
                p = System.Windows.Point.Subtract(a, v);
            }
            else
            {
                p = System.Windows.Point.Subtract(b, v);
            }
            return new StylusPoint(p.X, p.Y);
        }

        private static Rect GetSelfCentreRect(StylusPoint point, double width, double height) =>
            new Rect(point.X - width / 2, point.Y - height / 2, width, height);

        private static Point? LineSegmentIntersectsWithRect(LineSegment s, Rect rect)
        {
            if (!s.IsValid)
                return null;

            // Edges are tried in the order right, bottom, top, left, and the first crossing found
            // is returned.
            var lines = new List<LineSegment>
            {
                new LineSegment(rect.TopRight, rect.BottomRight),
                new LineSegment(rect.BottomRight, rect.BottomLeft),
                new LineSegment(rect.TopLeft, rect.TopRight),
                new LineSegment(rect.BottomLeft, rect.TopLeft)
            };
            foreach (var line in lines)
            {
                var intersect = LineSegment.Intersect(line, s);
                if (intersect != null)
                    return (Point)intersect;
            }
            return null;
        }
    }
}
