/*
 * Renders a railway as a band of quadrilaterals along the stroke. Each segment joins the previous
 * edge points (_prePointUp, _prePointDown) to new edge points set RoadHeight / 2 to each side of
 * the current point. Front actions fill the band white and draw gray rails on its edges; back
 * actions fill and outline it in the gray base brush and pen. DrawCore resets PrePoint and the
 * edge state on every redraw, and EnsurePreSidePoints seeds the edges from the first accepted
 * point before DrawPoint uses them.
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
    ///     铁路底层笔迹类
    /// </summary>
    public sealed class RailwayStroke : RoadStrokeBase
    {
        #region private field

        //上一个点
        private Point _prePointUp;

        //上一个点
        private Point _prePointDown;

        //是否初始化首次两边的坐标
        private bool _isPreInitial;

        //线条画笔宽度
        private const int StrokeThickness = 2;

        //铁路高度
        private const int RailwayHeight = 10;

        //点集步长。与点集的绘制高度有关。
        private const int RailwayStepLength = 10;

        //前段背景色画刷和画笔
        private readonly Brush _frontBrush;

        /// <summary>
        /// Outline pen for the white fill, one unit wide at Scale 1.
        /// </summary>
        private readonly Pen _frontPen;

        //铁路颜色
        private readonly Color _backColor = Color.FromRgb(102, 102, 102);

        //颜色画笔
        private readonly Color _frontColor = Color.FromRgb(255, 255, 255);

        #endregion

        #region public method

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="stylusPoints">由用户笔迹产生的输入点集</param>
        /// <param name="scale"></param>
        public RailwayStroke([NotNull] StylusPointCollection stylusPoints, double scale = 1) : base(stylusPoints, scale)
        {
            _frontBrush = new SolidColorBrush(_frontColor);
            _frontPen = new Pen(_frontBrush, scale);
            InitialDrawingAttributes(_backColor, StrokeThickness * scale);
            InitialDrawBehaviors();
        }

        #endregion

        #region override for layer process

        protected override void InitialDrawBehaviors()
        {
            // At Scale 1 the band is 10 wide, 5 on each side of the centre line, and StepLength is
            // 10.
            StepLength = (RailwayStepLength * Scale);
            RoadHeight = (RailwayHeight * Scale);
            DrawingAttributes.Width = 24 * Scale;
            DrawingAttributes.Height = 24 * Scale;
            PrePoint = new Point(double.NegativeInfinity, double.NegativeInfinity);
            // Two front actions are followed by two back actions. Both kinds update PrePoint and
            // the two edge points identically, so they can follow one another in any order.
            DrawActions = new List<System.Action<DrawingContext, Point>>()
            {
                DrawActionFront,
                DrawActionFront,
                DrawActionBack,
                DrawActionBack
            };
        }

        /// <summary>
        /// Seeds the edge points once per redraw. The side points are computed from pt toward
        /// PrePoint, the reverse of the draw actions, and their indices are taken swapped.
        /// </summary>
        private void EnsurePreSidePoints(Point pt)
        {
            if (_isPreInitial)
            {
                return;
            }
            var sidePoints = pt.CalcEndSidePoints(PrePoint, RoadHeight / 2);
            _prePointUp = sidePoints[1];
            _prePointDown = sidePoints[0];
            _isPreInitial = true;
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            this.PrePoint = new Point(double.NegativeInfinity, double.NegativeInfinity);
            // Cleared so the edges are seeded again from this pass's first accepted point.
            _isPreInitial = false;
            foreach (StylusPoint stylusPoint in StylusPoints)
            {
                var pt = (Point)stylusPoint;
                if(CheckPoint(pt))
                {
                    EnsurePreSidePoints(pt);
                    DrawPoint(drawingContext, pt);
                }
            }
        }

        #endregion

        /// <summary>
        /// 前景色
        /// </summary>
        private void DrawActionFront(DrawingContext drawingContext, Point point)
        {
            if (!CheckPoint(point))
            {
                return;
            }
            var polygonPoints = PrePoint.CalcEndSidePoints(point, RoadHeight / 2);
            // The corners run previous-up, new-up, new-down, previous-down, tracing one closed
            // quadrilateral for this segment.
            var geometry = PointExtensions.GeneratePathGeometry(new[]
            {
                _prePointUp, polygonPoints[0], polygonPoints[1], _prePointDown
            });
            // The white fill is drawn first, then the two gray rails along the band edges on top
            // of it.
            drawingContext.DrawGeometry(_frontBrush, _frontPen, geometry);
            drawingContext.DrawLine(Pen, _prePointUp, polygonPoints[0]);
            drawingContext.DrawLine(Pen, _prePointDown, polygonPoints[1]);
            _prePointUp = polygonPoints[0];
            _prePointDown = polygonPoints[1];
            PrePoint = point;
        }

        /// <summary>
        /// 背景色
        /// </summary>
        private void DrawActionBack(DrawingContext drawingContext, Point point)
        {
            if (!CheckPoint(point))
            {
                return;
            }
            var polygonPoints = PrePoint.CalcEndSidePoints(point, RoadHeight / 2);
            var geometry = PointExtensions.GeneratePathGeometry(new[]
            {
                _prePointUp, polygonPoints[0], polygonPoints[1], _prePointDown
            });
            // Fills and outlines the segment in the base gray brush and pen, giving a solid gray
            // section.
            drawingContext.DrawGeometry(Brush, Pen, geometry);
            PrePoint = point;
            _prePointUp = polygonPoints[0];
            _prePointDown = polygonPoints[1];
        }
    }
}
