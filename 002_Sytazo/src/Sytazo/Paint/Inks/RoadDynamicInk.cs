/*
 * Shows a road-type stroke live while it is written and turns it into a static RoadInk when done.
 * Input is resampled into points StepLength * Scale apart. These feed a chain of RoadStrokeVisual
 * segments, and only the current segment is redrawn as it grows. AsStatic builds a stroke of the
 * recorded type from the resampled points, shifted so they are relative to a top-left location.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Ink;
using Sytazo.Linq;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;
using Walterlv.Diagnostics;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    ///     道路、铁路临摹书写笔迹类
    /// </summary>
    public class RoadDynamicInk : DynamicInk
    {
        #region private field

        private const int StepLength = 10; // 设备输入点的步长阀值
        private const int RoadHeight = 10; // 额外绘制矩形的高度

        /// <summary>
        /// Holds the last resampled point, not the last raw input point.
        /// </summary>
        private Point _prePoint; // 上一个点
        /// <summary>
        /// Every resampled point, kept for AsStatic.
        /// </summary>
        private readonly StylusPointCollection _drawPoints; //绘制点集合
        private readonly MagicStrokeInfo _strokeInfo; //临摹笔迹类，用于将笔迹交由底层绘制

        #endregion

        #region property area

        /// <summary>
        ///     用来获取该笔迹的类型
        /// </summary>
        public InkType StrokeType => _strokeInfo.StrokeType;

        #region 解决绘制最后一段笔迹丢失的问题

        /// <summary>
        ///     每段笔迹Visual包含的点数
        /// </summary>
        public int SegmentPointCount { get; set; } = 20;

        #endregion

        #endregion

        #region public method

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="adornedElement">要装饰的元素</param>
        /// <param name="state">画笔属性settings</param>
        /// <param name="info">笔迹的附加属性信息</param>
        public RoadDynamicInk(UIElement adornedElement, InkBoardSettings state, MagicStrokeInfo info) :
            base(adornedElement, CreateDrawingAttributes(state))
        {
            _strokeInfo = info;
            _drawPoints = new StylusPointCollection();
            CreateNewVisual();
        }

        /// <summary>
        ///     Gets the visual presentation of the ink object currently being collected.
        /// </summary>
        protected RoadStrokeVisual CurrentStrokeVisual { get; set; } //分段的笔迹Visual，用于分段刷新绘制

        /// <summary>
        ///     增加新的绘制笔迹Visual
        /// </summary>
        protected void CreateNewVisual()
        {
            CurrentStrokeVisual = new RoadStrokeVisual(_strokeInfo);
            AddVisual(CurrentStrokeVisual);
        }

        #endregion

        #region override for layer process

        protected override void OnAppendPoint(StylusPoint point, bool isLastPoint)
        {
            Points.Add(point);
            // This count is below 2 only for the first point, which is taken as is.
            if (Points.Count < 2)
            {
                _prePoint = (Point) point;
                _drawPoints.Add(point);
                CurrentStrokeVisual.Add(point);
            }
            else
            {
                var direction = Point.Subtract((Point) point, _prePoint);
                var distance = direction.Length;
                direction.Normalize();
                var stepLengthWithScale = StepLength * _strokeInfo.Scale;
                // Only whole steps are taken, and _prePoint moves by them, so the remainder
                // carries over. At Scale 1 from (0, 0), an input at (25, 0) yields (10, 0) and
                // (20, 0), leaving 5 for the next input.
                var stepCount = (int) (distance / stepLengthWithScale);
                for (var i = 1; i <= stepCount; i++)
                {
                    var calcedPoint = _prePoint + (direction * stepLengthWithScale);
                    var stylusPoint = new StylusPoint(calcedPoint.X, calcedPoint.Y, point.PressureFactor);
                    // A full segment also receives this point and is redrawn before a new segment
                    // starts with the same point, so adjacent segments share an endpoint and leave
                    // no gap.
                    if (CurrentStrokeVisual.PointCount == SegmentPointCount)
                    {
                        CurrentStrokeVisual.Add(stylusPoint);
                        CurrentStrokeVisual.Redraw();
                        CreateNewVisual();
                    }

                    _drawPoints.Add(stylusPoint);
                    CurrentStrokeVisual.Add(stylusPoint);
                    CurrentStrokeVisual.Redraw();
                    _prePoint = calcedPoint;
                }
            }

            base.OnAppendPoint(point, isLastPoint);
        }

        /// <inheritdoc />
        public override Element AsStatic()
        {
            // Location is the top-left of the resampled points' bounds after Expand with 12 *
            // Scale for each side. Each point is stored relative to it.
            var location = GetTopLeftPoint();
            var stylusPoints = new StylusPointCollection(_drawPoints.Select(point =>
                new StylusPoint(point.X - location.X, point.Y - location.Y, point.PressureFactor)
            ));

            // The recorded type must derive from RoadStrokeBase and take (StylusPointCollection,
            // double); otherwise creation or the cast throws.
            var stroke = (RoadStrokeBase) Activator.CreateInstance(_strokeInfo.Type, stylusPoints, _strokeInfo.Scale);
            stroke.StrokePointDetailsList = StrokePointDetailsList;

            return new RoadInk(stroke, _strokeInfo.StrokeType) {Location = location};
        }

        private Point GetTopLeftPoint()
        {
            var strokeBounds = Rect.Empty;
            // The lambda captures strokeBounds itself, so each Union on the struct accumulates
            // into this local.
            _drawPoints.ForEach(x => strokeBounds.Union(x.ToPoint()));
            var expand = 12 * _strokeInfo.Scale;
            return strokeBounds.Expand(expand, expand, expand, expand).TopLeft;
        }

        #endregion
    }
}
