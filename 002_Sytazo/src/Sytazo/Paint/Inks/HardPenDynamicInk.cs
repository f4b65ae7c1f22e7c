/*
 * Live ink for the thin pen that splits the preview into visuals of SegmentPointCount (20) points
 * each. This override redraws a visual only when that visual closes or the stroke ends.
 */
using System.Windows.Ink;
using System.Windows.Input;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    ///  细笔刷的动态墨水
    /// </summary>
    public class HardPenDynamicInk : SegmentedRenderingDynamicInk
    {
        public HardPenDynamicInk(System.Windows.UIElement adornedElement, InkBoardSettings state) 
            : this(adornedElement, DynamicInk.CreateDrawingAttributes(state))
        {

        }

        public HardPenDynamicInk(System.Windows.UIElement adornedElement, DrawingAttributes drawingAttributes) 
            : base(adornedElement, drawingAttributes)
        {
            this.SegmentPointCount = 20;
        }

        /// <inheritdoc />
        protected override void OnAppendPoint(StylusPoint point, bool isLastPoint)
        {
            // A full segment takes the incoming point before it closes, and the point is added
            // again to the new visual. Neighbouring segments therefore share one point and join
            // without a gap; for example, point 21 ends segment one and starts segment two.
            if (this.CurrentStrokeVisual.PointCount == this.SegmentPointCount)
            {
                this.CurrentStrokeVisual.Add(point);
                this.CurrentStrokeVisual.Redraw();

                CreateNewVisual();
            }
            this.Points.Add(point);
            this.CurrentStrokeVisual.Add(point);
            if (isLastPoint)
            {
                this.CurrentStrokeVisual.Redraw();
            }
            base.OnAppendPoint(point, isLastPoint);
        }
    }
}
