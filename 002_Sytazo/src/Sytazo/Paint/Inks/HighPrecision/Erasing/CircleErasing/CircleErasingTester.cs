/*
 * Decides which points a circular eraser covers by sweeping a circle from the previous touch to
 * the current one. Each Move from the base tester turns a touch into a circle of radius Width / 2.
 * The first touch only records a circle; later touches build a 两圆轨迹 joining the previous and
 * current circles. Hit tests, bounds and geometry read that track, or fall back to the lone first
 * circle. The union geometry is built on demand and cached until the next move.
 */
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing
{
    class CircleErasingTester : ErasingTesterBase, IErasingTester
    {
        private Point _currentPoint;
        private Point _lastPoint;
        private Geometry? _resultGeometry;

        /// <summary>
        /// Reuses the radius from the last call, or 75 if there has been none.
        /// </summary>
        public void Move(Point point)
        {
            Move(point, 半径);
        }

        public void Move(Point point, double 半径 = 75)
        {
            _currentPoint = point;
            this.半径 = 半径;

            this.当前落点的圆 = new 圆(_currentPoint, 半径);
            // Builds the track against the circle stored by SetLastPoint, so SetLastPoint must run
            // first or 前一个落点圆 is null.
            当前轨迹线 = 前一个落点圆.求两圆轨迹线(当前落点的圆);

            // Drops the cached union so GetEraserGeometry rebuilds it for the new track.
            _resultGeometry = null;
        }
        public void Move(double 半径)
        {
            Move(_currentPoint, 半径);
        }
        private 圆 当前落点的圆 { get; set; }

        public bool HitTest(Point point)
        {
            // 当前轨迹线 还没有初始化之前
            if (当前轨迹线 == null)
            {
                // Before a second touch, only the first circle can erase; with no touch at all,
                // nothing is hit.
                return 前一个落点圆 != null && 前一个落点圆.Contains(point);
            }

            if (当前轨迹线.Contains(point))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 当前点所形成的两圆轨迹线的并集（是两圆和一个矩形形成的并集图形）
        /// </summary>
        private 两圆轨迹? 当前轨迹线 { get; set; }

        public Geometry GetCurrentGeometry()
        {
            // Assumes a track exists. Returns only the quadrilateral between the circles, not the
            // circles themselves.
            var 轨迹 = 当前轨迹线!;

            return new PathGeometry(new[]
            {
                new PathFigure(轨迹.四边形的点集[0], new[] { new PolyLineSegment(轨迹.四边形的点集, true) }, true),
            });
        }

        public void SetLastPoint(Point point, double 半径 = 75)
        {
            _lastPoint = point;
            前一个落点圆 = new 圆(_lastPoint, 半径);
        }

        private 圆 前一个落点圆 { get; set; }

        private EraserTouchEventArgs? LastEraserTouchEventArgs { get; set; }

        public override void Move(in EraserTouchEventArgs eraserTouchEventArgs)
        {
            if (LastEraserTouchEventArgs != null)
            {
                // An event equal to the previous one leaves the track and the cache untouched.
                if (LastEraserTouchEventArgs.Value.Equals(eraserTouchEventArgs))
                {
                    return;
                }
                // The previous event becomes the start circle and the new one the end circle.
                // Example: widths 20 then 30 give radii 10 and 15.
                SetLastPoint(LastEraserTouchEventArgs.Value.Position, LastEraserTouchEventArgs.Value.Width / 2);
            }
            else
            {
                // First event only: with no segment yet, just the start circle is stored.
                SetLastPoint(eraserTouchEventArgs.Position, eraserTouchEventArgs.Width / 2);
                LastEraserTouchEventArgs = eraserTouchEventArgs;
                return;
            }

            LastEraserTouchEventArgs = eraserTouchEventArgs;
            Move(eraserTouchEventArgs.Position, eraserTouchEventArgs.Width / 2);
        }

        protected override bool CheckErasedPoint(Point point)
        {
            return HitTest(point);
        }

        protected override Rect GetCurrentBounds()
        {
            if (当前轨迹线 == null)
            {
                if (前一个落点圆 != null)
                {
                    return 前一个落点圆.Bounds;
                }
                else
                {
                    return Rect.Empty;
                }
            }

            return 当前轨迹线.GetBounds();
        }

        protected override bool CheckCanEraseTest()
        {
            if (当前轨迹线 == null && 前一个落点圆 == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        protected override Geometry GetEraserGeometry()
        {
            if (当前轨迹线 == null)
            {
                return Geometry.Empty;
            }

            if (_resultGeometry == null)
            {
                StreamGeometry quadrilateral = new StreamGeometry();
                using (var context = quadrilateral.Open())
                {
                    context.BeginFigure(当前轨迹线.四边形的点集[0], true, false);
                    context.LineTo(当前轨迹线.四边形的点集[1], false, false);
                    context.LineTo(当前轨迹线.四边形的点集[2], false, false);
                    context.LineTo(当前轨迹线.四边形的点集[3], false, false);
                }

                // Each part is flattened to polygons at 0.05 relative tolerance before Combine.
                // The union of circle, quadrilateral and circle covers the whole swept path.
                var g1 = new EllipseGeometry(当前轨迹线.圆1.Bounds).GetFlattenedPathGeometry(0.05, ToleranceType.Relative);
                var g2 = new EllipseGeometry(当前轨迹线.圆2.Bounds).GetFlattenedPathGeometry(0.05, ToleranceType.Relative);

                _resultGeometry = Geometry.Combine(g1,
                    Geometry.Combine(quadrilateral.GetFlattenedPathGeometry(0.05, ToleranceType.Relative),
                        g2, GeometryCombineMode.Union, Transform.Identity),
                    GeometryCombineMode.Union, Transform.Identity);
            }

            return _resultGeometry;
        }

        private double 半径 { get; set; } = 75;
    }
}
