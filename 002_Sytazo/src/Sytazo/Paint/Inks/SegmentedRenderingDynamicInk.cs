/*
 * Collects live pen input into one or more StrokeVisual children and, when finished, folds their
 * strokes into a single CombinedStroke that becomes a static element. The constructor adds the
 * first visual; CreateNewVisual starts another with the same drawing attributes, and AsStatic
 * reads them back in child order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 这个类的存在封装一些算法的复杂性，以确保自绘笔迹在真正固定下来之前与静态的笔迹在视觉上没有区别。
    /// </summary>
    public abstract class SegmentedRenderingDynamicInk : DynamicInk
    {
        /// <summary>
        /// Builds drawing attributes from the board settings and hands them to the other
        /// constructor.
        /// </summary>
        protected SegmentedRenderingDynamicInk(UIElement adornedElement, InkBoardSettings state)
            : this(adornedElement, CreateDrawingAttributes(state))
        {
        }

        protected SegmentedRenderingDynamicInk(UIElement adornedElement, DrawingAttributes drawingAttributes)
            : base(adornedElement, drawingAttributes)
        {
            // Not hit-test visible, so pointer hit tests pass through this overlay.
            IsHitTestVisible = false;
            CurrentStrokeVisual = new StrokeVisual(DrawingAttributes);
            AddVisual(CurrentStrokeVisual);

            // 设置分段点个数
            SegmentPointCount = 500;
        }

        protected virtual void CreateNewVisual()
        {
            CurrentStrokeVisual = new StrokeVisual(DrawingAttributes);
            AddVisual(CurrentStrokeVisual);
        }

        protected StrokeVisual CurrentStrokeVisual { get; set; }

        /// <summary>
        /// 默认分段点数目
        /// </summary>
        public int SegmentPointCount { get; set; }

        public override Element AsStatic()
        {
            var strokes = new List<Stroke>();
            var visualChildrenCount = VisualChildrenCount;
            for (var i = 0; i < visualChildrenCount; i++)
            {
                // Each child is cast, so every visual child is expected to be a StrokeVisual; the
                // null check covers only null children.
                var visual = (StrokeVisual) GetVisualChild(i);
                if (visual != null)
                {
                    if (IsPostOptimizationEnabled)
                    {
                        visual.Stroke.DrawingAttributes.FitToCurve = true;
                    }

                    strokes.Add(visual.Stroke);
                }
            }

            // Strokes keep visual-child order, and the per-point details list is carried onto the
            // combined stroke.
            var stroke = new CombinedStroke(strokes)
            {
                StrokePointDetailsList = StrokePointDetailsList
            };

            if (IsPostOptimizationEnabled)
            {
                stroke.DrawingAttributes.FitToCurve = true;
            }

            return ToInk(stroke);
        }

        /// <summary>
        /// Override to produce a different element type from the combined stroke.
        /// </summary>
        protected virtual Element ToInk(CombinedStroke stroke) => new Ink(stroke);
    }
}
