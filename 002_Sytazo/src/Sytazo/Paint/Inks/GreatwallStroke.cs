/*
 * Renders a Great Wall style stroke from stylus points. Step length, wall height and a gray pen 2
 * units wide are derived from the scale at construction. Each redraw walks the points from a reset
 * PrePoint and passes accepted points to DrawPoint, which has two actions to work with: a plain
 * line and a three-segment wall outline. Both actions move PrePoint forward, so each segment
 * starts where the previous one ended.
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
    ///     长城底层笔迹类
    /// </summary>
    public sealed class GreatwallStroke : RoadStrokeBase
    {
        #region private field

        //线条画笔宽度
        private const int StrokeThickness = 2;

        //城墙高度
        private const int WallHeight = 10;

        //点集步长。与点集的绘制高度有关。
        private const int WallStepLength = 10;

        //长城颜色
        private readonly Color _color = Color.FromRgb(102, 102, 102);

        #endregion

        #region public method

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="stylusPoints">由用户笔迹产生的输入点集</param>
        /// <param name="scale"></param>
        public GreatwallStroke([NotNull] StylusPointCollection stylusPoints, double scale = 1) : base(stylusPoints, scale)
        {
            // Runs before InitialDrawBehaviors, which then overwrites DrawingAttributes.Width and
            // Height, so the 24 * Scale size set there is the one that stays. The pen width here
            // scales too, e.g. 3 at Scale 1.5.
            InitialDrawingAttributes(_color, StrokeThickness * scale);
            InitialDrawBehaviors();
        }

        #endregion

        #region override for layer process

        protected override void InitialDrawBehaviors()
        {
            // All lengths scale linearly: at Scale 1.5, StepLength and RoadHeight are 15 and the
            // attribute box is 36 by 36.
            StepLength = (WallStepLength * Scale);
            RoadHeight = (WallHeight * Scale);
            DrawingAttributes.Width = 24 * Scale;
            DrawingAttributes.Height = 24 * Scale;
            PrePoint = new Point(double.NegativeInfinity, double.NegativeInfinity);
            // These are the actions DrawPoint works from. Both return early on points CheckPoint
            // rejects and otherwise advance PrePoint.
            DrawActions = new List<System.Action<DrawingContext, Point>>()
            {
                DrawActionLine,
                DrawActionWall
            };
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            // Reset so every redraw starts from the same state instead of continuing from the last
            // point of the previous pass.
            PrePoint = new Point(double.NegativeInfinity, double.NegativeInfinity);
            foreach (StylusPoint stylusPoint in StylusPoints)
            {
                var pt = (Point)stylusPoint;
                if (CheckPoint(pt))
                {
                    DrawPoint(drawingContext, pt);
                }
            }
        }

        #endregion

        /// <summary>
        /// 砖头（仅画直线）
        /// </summary>
        private void DrawActionLine(DrawingContext drawingContext, Point point)
        {
            // A rejected point draws nothing and leaves PrePoint unchanged.
            if (!CheckPoint(point))
            {
                return;
            }
            drawingContext.DrawLine(Pen, PrePoint, point);
            PrePoint = point;
        }

        /// <summary>
        /// 城墙
        /// </summary>
        private void DrawActionWall(DrawingContext drawingContext, Point point)
        {
            if (!CheckPoint(point))
            {
                return;
            }
            // The wall is the path PrePoint → wallPoints[0] → wallPoints[1] → point, with the two
            // middle points computed from the segment and RoadHeight.
            var wallPoints = PrePoint.CalcBothUpPoints(point, RoadHeight);
            drawingContext.DrawLine(Pen, PrePoint, wallPoints[0]);
            drawingContext.DrawLine(Pen, wallPoints[0], wallPoints[1]);
            drawingContext.DrawLine(Pen, wallPoints[1], point);
            PrePoint = point;
        }
    }
}
