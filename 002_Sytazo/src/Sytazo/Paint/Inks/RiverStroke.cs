/*
 * Renders a river as a main line through the points, with a thinner side tick at each point, all
 * on one side for the whole stroke. CheckDirection decides that side once per instance. It uses
 * static state left by an earlier stroke when IsDirectionInit is set, and otherwise the first
 * movement long enough to judge. Until the side is decided, ticks go on the positive-height side.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.DrawingProcessing;
using Sytazo.Extensions;
using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    ///     河流底层笔迹类
    /// </summary>
    public sealed class RiverStroke : RoadStrokeBase
    {
        #region private field

        //副笔形画笔
        private Pen _smallPen;

        //是否向下涂鸦，每条笔迹各自判定
        private bool? _isDown;

        //最近判定的方向，供同一笔迹后续分段沿用
        private static bool _lastIsDown;

        //线条画笔宽度
        private const int StrokeThickness = 4;

        //河道高度
        private const int RiverHeight = 10;

        //点集步长。与点集的绘制高度有关。
        private const int RiverStepLength = 10;

        //线条画笔颜色
        private readonly Color _color = Color.FromRgb(72, 210, 255);

        #endregion

        #region public field

        //方向是否判定
        public static bool IsDirectionInit = false;

        #endregion

        #region public method

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="stylusPoints">由用户笔迹产生的输入点集</param>
        /// <param name="scale"></param>
        public RiverStroke([NotNull] StylusPointCollection stylusPoints, double scale = 1) : base(stylusPoints, scale)
        {
            Scale = scale;
            InitialDrawingAttributes(_color, StrokeThickness * Scale);
            InitialDrawBehaviors();
        }

        #endregion

        #region override for layer process

        protected override void InitialDrawingAttributes(Color color, double width)
        {
            base.InitialDrawingAttributes(color, width);
            // Built after the base call, which supplies Brush. It is half the main width, so 2
            // against 4 at Scale 1.
            _smallPen = new Pen(Brush, width / 2);
        }

        protected override void InitialDrawBehaviors()
        {
            StepLength = (RiverStepLength * Scale);
            RoadHeight = (RiverHeight * Scale);
            DrawingAttributes.Width = 24 * Scale;
            DrawingAttributes.Height = 24 * Scale;
            PrePoint = new Point(double.NegativeInfinity, double.NegativeInfinity);
            DrawActions = new List<System.Action<DrawingContext, Point>>()
            {
                DrawAction
            };
        }

        /// <summary>
        /// Settles _isDown in this order: a value already held wins, then the shared static one,
        /// then the point's offset from PrePoint once that offset is at least StepLength / 2 long.
        /// A shorter offset leaves the side undecided until the next point.
        /// </summary>
        private void CheckDirection(Point point)
        {
            if (_isDown.HasValue)
            {
                return;
            }
            if (IsDirectionInit)
            {
                _isDown = _lastIsDown;
                return;
            }
            var direction = point.Subtract(PrePoint);
            if (direction.Length < StepLength / 2)
            {
                return;
            }
            // Leftward motion means down. At Scale 1, moving from (100, 0) to (94, 0) gives X = -6
            // and length 6 ≥ 5, so _isDown becomes true and later strokes copy it.
            _isDown = _lastIsDown = direction.X < 0;
            // This class only ever sets the public flag to true.
            IsDirectionInit = true;
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            PrePoint = new Point(double.NegativeInfinity, double.NegativeInfinity);
            foreach (StylusPoint stylusPoint in StylusPoints)
            {
                var pt = (Point)stylusPoint;
                if (CheckPoint(pt))
                {
                    CheckDirection(pt);
                    DrawPoint(drawingContext, pt);
                }
            }
        }

        #endregion

        /// <summary>
        ///     绘制每个点。
        /// </summary>
        /// <param name="drawingContext">绘图上下文</param>
        /// <param name="point">绘制点</param>
        private void DrawAction(DrawingContext drawingContext, Point point)
        {
            if (!CheckPoint(point))
            {
                return;
            }
            // Null or false both give +RoadHeight; only a decided down side flips the tick to
            // -RoadHeight.
            var height = _isDown == true ? -RoadHeight : RoadHeight;
            // The tick runs from point to a point computed by CalcEndVerticalPoint from PrePoint,
            // point and height.
            var childPt = PrePoint.CalcEndVerticalPoint(point, height);
            drawingContext.DrawLine(_smallPen, point, childPt);
            drawingContext.DrawLine(Pen, PrePoint, point);
            PrePoint = point;
        }
    }
}
