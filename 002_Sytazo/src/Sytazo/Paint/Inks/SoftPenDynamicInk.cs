/*
 * Renders a soft-pen stroke as a chain of StrokeVisual segments while it is drawn. Each incoming
 * point goes to both the current visual and a SoftPenStrokeBuilder, whose tapered pressures are
 * synced back into the visual, and the pen tip is reshaped to a slanted ellipse. A new segment
 * begins once a visual holds SegmentPointCount plus the builder's rear points.
 */
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using Sytazo.Paint.Settings;
#pragma warning disable 618

namespace Sytazo.Paint.Inks
{
    public class SoftPenDynamicInk: SegmentedRenderingDynamicInk
    {
        public SoftPenStrokeBuilder SoftPenStrokeBuilder { get; private set; }
        
        /// <summary>
        /// Pen width and height are both InkThickness times InkScale; thickness 4 at scale 1.5
        /// gives 6.
        /// </summary>
        public SoftPenDynamicInk(UIElement adornedElement, InkBoardSettings state)
            : this(adornedElement, new DrawingAttributes
            {
                Color = state.InkColor,
                Width = state.InkThickness * state.InkScale,
                Height = state.InkThickness * state.InkScale,
                FitToCurve = false
            })
        {
        }

        public SoftPenDynamicInk(UIElement adornedElement, DrawingAttributes drawingAttributes)
            : base(adornedElement, drawingAttributes)
        {
            IsHitTestVisible = false;
            SegmentPointCount = 20;

            drawingAttributes.FitToCurve = false;
            // The tip is first scaled to 60% width, then rotated by -52.5 degrees.
            var transformMatrix = new System.Windows.Media.Matrix();
            transformMatrix.Scale(0.6, 1);
            transformMatrix.Rotate(-52.5);
            drawingAttributes.StylusTipTransform = transformMatrix;
            SoftPenStrokeBuilder = new SoftPenStrokeBuilder {StrokeThickness = drawingAttributes.Width, StrokeColor = drawingAttributes.Color, DrawingAttributes = drawingAttributes};

        }
        
        protected override void OnAppendPoint(StylusPoint point, bool isLastPoint)
        {
            // 添加新的Visual
            if (CurrentStrokeVisual.PointCount == SegmentPointCount + SoftPenStrokeBuilder.RearPointCount)
            {
                CreateNewVisual();
            }

            Points.Add(point);
            CurrentStrokeVisual.Add(point);
            SoftPenStrokeBuilder.FitToCurve = !IsBezierInterpolationEnabled;
            SoftPenStrokeBuilder.AddPoint(point);
            // The builder has just rescaled its last points, so the visual is synced from the
            // builder's stroke rather than from the raw point alone.
            CurrentStrokeVisual.SyncPoints(SoftPenStrokeBuilder.BuildingStroke, SoftPenStrokeBuilder.RearPointCount, 0);

            // 重制整个渲染
            if (isLastPoint)
            {
                CurrentStrokeVisual.Redraw();
            }

            base.OnAppendPoint(point, isLastPoint);
        }

        /// <summary>
        /// 创建一个新的绘制段。
        /// </summary>
        protected override void CreateNewVisual()
        {
            // The new segment starts at index SegmentPointCount - 1, so from 28 points it takes
            // indices 19 to 27 and shares point 19 with the old one.
            Stroke lastSegmentClone = new Stroke(
                  new StylusPointCollection(CurrentStrokeVisual.Stroke.StylusPoints.Skip(SegmentPointCount - 1))
                , DrawingAttributes
            );
            
            // 将翘头隐去
            for (var i = 0; i < SoftPenStrokeBuilder.RearPointCount; i++)
            {
                CurrentStrokeVisual.Stroke.StylusPoints.RemoveAt(CurrentStrokeVisual.Stroke.StylusPoints.Count - 1);
            }
            CurrentStrokeVisual.Redraw();

            // 准备
            CurrentStrokeVisual = new StrokeVisual(DrawingAttributes)
            {
                Stroke = lastSegmentClone
            };
            AddVisual(CurrentStrokeVisual);
            CurrentStrokeVisual.Redraw();
        }
    }
}
