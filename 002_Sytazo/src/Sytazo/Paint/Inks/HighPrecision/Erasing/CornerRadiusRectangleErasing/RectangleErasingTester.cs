/*
 * Tracks a rounded-rectangle eraser from one touch to the next and answers which points its swept
 * path covers. Each Move after the first joins the previous and current rectangles into a
 * twelve-vertex shape stored in _result, then clears the cached geometry. Before any join, hit
 * tests use the single last rectangle. Bounds and geometry are computed on demand and cached until
 * the next move.
 */
using Sytazo.Windows.Mathematics.Geometries;
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    class RectangleErasingTester : ErasingTesterBase, IErasingTester
    {
        /// <summary>
        /// Cached bounds; null means they must be recomputed. Cleared at the start of every Move.
        /// </summary>
        private Rect? _currentBounds;

        private 圆角矩形? _last圆角矩形;
        private 两个圆角矩形相连后所得的包含途径范围的图形信息? _result;
        private StreamGeometry? _resultGeometry;


        protected override bool CheckCanEraseTest()
        {
            // Erasing can be tested once any rectangle exists, whether joined or not.
            if (_result == null)
            {
                if (_last圆角矩形 == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        protected override bool CheckErasedPoint(Point point)
        {
            if (_result == null)
            {
                if (_last圆角矩形 == null)
                {
                    return false;
                }
                else
                {
                    return _last圆角矩形.Contains(point);
                }
            }
            else
            {
                return _result.Contains(point);
            }
        }

        public override void Move(in EraserTouchEventArgs eraserTouchEventArgs)
        {
            // Cleared before the early returns, so even a first or repeated touch drops stale
            // bounds.
            _currentBounds = null;

            if (_last圆角矩形 == null)
            {
                _last圆角矩形 = Create圆角矩形(eraserTouchEventArgs);
                return;
            }

            //防抖
            if (eraserTouchEventArgs.Position == _last圆角矩形.Position)
            {
                return;
            }

            var 当前矩形 = Create圆角矩形(eraserTouchEventArgs);
            var 当前矩形与上一次矩形相连能够完全覆盖运动轨迹包含的区域 = _last圆角矩形.与另一圆角矩形相连(当前矩形);
            DrawCore(当前矩形与上一次矩形相连能够完全覆盖运动轨迹包含的区域);
            _result = 当前矩形与上一次矩形相连能够完全覆盖运动轨迹包含的区域;
            _resultGeometry = null;
            // The new rectangle becomes the start of the next segment.
            _last圆角矩形 = 当前矩形;
        }

        private void DrawCore(DebuggablePathInfo path)
        {

        }

        protected override Rect GetCurrentBounds()
        {
            // Rect.Empty is not cached, so a later call checks again.
            if (_currentBounds == null)
            {
                if (_result != null)
                {
                    _currentBounds = _result.GetBounds();
                }
                else if (_last圆角矩形 != null)
                {
                    _currentBounds = _last圆角矩形.GetBounds();
                }
                else
                {
                    return Rect.Empty;
                }
            }

            return _currentBounds!.Value;
        }

        private static 圆角矩形 Create圆角矩形(EraserTouchEventArgs eraserTouchEventArgs)
        {
            // The corner radius is 5 divided by SlideScaleX; for example, a scale of 2 gives 2.5.
            var 圆角半径 = 5 / eraserTouchEventArgs.SlideScaleX;
            var 中心点 = new Point(eraserTouchEventArgs.X, eraserTouchEventArgs.Y);
            var 角度 = eraserTouchEventArgs.Rotation;
            return new 圆角矩形(eraserTouchEventArgs.Width, eraserTouchEventArgs.Height, 圆角半径, 中心点, 角度);
        }

        protected override Geometry GetEraserGeometry()
        {
            // Returns empty until a second touch forms a joined shape, although CheckErasedPoint
            // can already hit the lone rectangle.
            if (_result == null)
            {
                return Geometry.Empty;
            }

            if (_resultGeometry == null)
            {
                // Builds a filled, unstroked polygon through the twelve vertices, so 十二边形顶点 needs
                // at least twelve points. A filled figure is closed for filling even though
                // isClosed is false.
                _resultGeometry = new StreamGeometry();
                using (var context = _resultGeometry.Open())
                {
                    context.BeginFigure(_result.十二边形顶点[0], true, false);
                    context.LineTo(_result.十二边形顶点[1], false, false);
                    context.LineTo(_result.十二边形顶点[2], false, false);
                    context.LineTo(_result.十二边形顶点[3], false, false);
                    context.LineTo(_result.十二边形顶点[4], false, false);
                    context.LineTo(_result.十二边形顶点[5], false, false);
                    context.LineTo(_result.十二边形顶点[6], false, false);
                    context.LineTo(_result.十二边形顶点[7], false, false);
                    context.LineTo(_result.十二边形顶点[8], false, false);
                    context.LineTo(_result.十二边形顶点[9], false, false);
                    context.LineTo(_result.十二边形顶点[10], false, false);
                    context.LineTo(_result.十二边形顶点[11], false, false);
                }
            }

            return _resultGeometry;
        }
    }
}
