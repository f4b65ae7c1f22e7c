/*
 * Draws a live preview of a brush stroke while the pen moves. Each point gets its pressure from
 * the shared PressureFactor store and is collected into InkPoints. The point is then passed
 * through a BrushStrokeOptimizer, and only the newest segment is drawn as its own DrawingVisual in
 * the canvas's touch ink container. OnDown starts a fresh point list, OnMove skips every fifth
 * moved point, and OnUp appends the last points and drops the optimizer so the next stroke builds
 * a new one.
 */
using System;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.BrushPen_
{
	[Obsolete ("En3的软笔，没有完全实现")]
	internal class BrushStrokePenDynamicRenderer : DynamicRenderer
	{
		private const int FrameCount = 5;

		public BrushStrokePenDynamicRenderer(InkCanvas inkCanvas)
			: base(inkCanvas)
		{
		}

		protected StylusPointCollection InkPoints { get; private set; }

		protected override void OnDown(StylusPointCollectionInfo stylusPointCollectionInfo)
		{
			this.InkPoints = new StylusPointCollection (stylusPointCollectionInfo.StylusPoints.Description);
			foreach (StylusPoint stylusPoint in stylusPointCollectionInfo.StylusPoints) {
				this.OnAppendInkPoint (stylusPoint, stylusPointCollectionInfo.StrokeInfo.FillSolidColorBrush, stylusPointCollectionInfo.StrokeInfo.DrawingAttributes);
			}
		}

		protected override void OnMove(StylusPointCollectionInfo stylusPointCollectionInfo)
		{
			foreach (StylusPoint stylusPoint in stylusPointCollectionInfo.StylusPoints) {
				this._movePointCount++;
				// The counter is a field, so every fifth moved point is skipped counting across
				// OnMove calls, not only within one batch.
				if (this._movePointCount == FrameCount) {
					this._movePointCount = 0;
					continue;
				}
				this.OnAppendInkPoint (stylusPoint, stylusPointCollectionInfo.StrokeInfo.FillSolidColorBrush, stylusPointCollectionInfo.StrokeInfo.DrawingAttributes);
			}
		}

		protected override void OnUp(StylusPointCollectionInfo stylusPointCollectionInfo)
		{
			foreach (StylusPoint stylusPoint in stylusPointCollectionInfo.StylusPoints) {
				this.OnAppendInkPoint (stylusPoint, stylusPointCollectionInfo.StrokeInfo.FillSolidColorBrush, stylusPointCollectionInfo.StrokeInfo.DrawingAttributes);
			}
			this.Optimizer = null;
		}

		public BrushStrokeOptimizer Optimizer { get; set; }

		private int _movePointCount;

		protected void OnAppendInkPoint(StylusPoint point, SolidColorBrush strokeInfoFillSolidColorBrush, DrawingAttributes strokeInfoDrawingAttributes)
		{
			// The device's own pressure is replaced by the averaged value from PressureFactor.
			point.PressureFactor = PressureFactor.Current;
			this.InkPoints.Add (point);

			// A stroke needs two points before an optimizer is built.
			if (this.InkPoints.Count < 2) {
				return;
			}

			// The second point creates the optimizer from both collected points. That point is
			// already in the stroke, so it is not passed to Add.
			if (this.Optimizer == null) {
				Stroke stroke = new Stroke (new StylusPointCollection (this.InkPoints)) { DrawingAttributes = strokeInfoDrawingAttributes };
				this.Optimizer = new BrushStrokeOptimizer (stroke);
				return;
			}

			DrawingVisual visual = new DrawingVisual ();
			DrawingContext visualRenderer = visual.RenderOpen ();
			// Skipping to startIndex - 1 keeps the previous last point, so the drawn segment
			// connects to what is already on screen. Earlier points rewritten by AdjustHead are
			// not redrawn.
			int startIndex = this.Optimizer.Stroke.StylusPoints.Count;
			this.Optimizer.Add (point);
			Stroke segmentStroke = new Stroke (new StylusPointCollection (this.Optimizer.Stroke.StylusPoints.Skip (startIndex - 1)), this.Optimizer.Stroke.DrawingAttributes);
			Geometry geometry = segmentStroke.GetGeometry ();
			visualRenderer.DrawGeometry (strokeInfoFillSolidColorBrush, null, geometry);

			visualRenderer.Close ();

			this.AddVisual (visual);
		}

		private void AddVisual(DrawingVisual visual)
		{
			this.InkCanvas.InkFromTouchContainerVisual.Children.Add (visual);
		}
	}
}
