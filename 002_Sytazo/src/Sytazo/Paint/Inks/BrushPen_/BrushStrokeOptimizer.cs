/*
 * Turns a WPF ink stroke into a brush-like stroke by rewriting the pressure of every point it
 * receives. The constructor resets the stroke's existing points to a fixed low pressure and gives
 * the stroke an elliptical, rotated tip of reduced size. Add smooths each new pressure over a
 * rolling window, inverts it so firmer input yields a smaller factor, and blends it with nearby
 * recent points. Once, after about 30 points or 30 units of travel, the head is reshaped into a
 * ramp. Complete tapers the tail and reshapes the head of short strokes. The expected order is the
 * constructor, then Add for each point, then Complete once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.BrushPen_
{
	internal class BrushStrokeOptimizer
	{
		public BrushStrokeOptimizer(Stroke stroke)
		{
			this.Stroke = stroke;
			// The points are copied to an array before the collection is replaced. The new points
			// keep only their positions, and every pressure becomes FirstPointPressureFactor
			// (0.2).
			StylusPoint[] stylusPoints = stroke.StylusPoints.ToArray ();
			stroke.StylusPoints = new StylusPointCollection (stylusPoints.Select (x => new StylusPoint (x.X, x.Y, FirstPointPressureFactor)));

			// 应用铅笔上下圆锥形的笔头形状
			Matrix stylusTipTransform = new Matrix ();
			stylusTipTransform.Scale (0.5, 1);
			Random random = new Random ();
			// NextDouble is in [0, 1), so the extra angle is in [-15, 0) and the tip is rotated
			// between -60 and -45 degrees, a little differently for each stroke.
			stylusTipTransform.Rotate (-45 + 15 * (random.NextDouble () - 1));
			this.Stroke.DrawingAttributes.StylusTip = StylusTip.Ellipse;
			this.Stroke.DrawingAttributes.StylusTipTransform = stylusTipTransform;
			// The size is halved and then padded by 3. For example, a width of 10 becomes 5 and
			// then 8, so thin pens keep a visible minimum.
			this.Stroke.DrawingAttributes.Width *= 0.5;
			this.Stroke.DrawingAttributes.Width += 3;
			this.Stroke.DrawingAttributes.Height *= 0.5;
			this.Stroke.DrawingAttributes.Height += 3;
		}

		public Stroke Stroke { get; private set; }

		public IEnumerable<StylusPoint> Add(StylusPointCollection stylusPoints)
		{
			return stylusPoints.Select (Add).ToArray ();
		}

		public StylusPoint Add(StylusPoint stylusPoint)
		{
			double pressureFactor = stylusPoint.PressureFactor;
			Point stylusPointPoint = stylusPoint.ToPoint ();
			// Last() needs the stroke to hold at least one point, which the constructor's stroke
			// provides.
			Point previousPoint = this.Stroke.StylusPoints.Last().ToPoint ();

			// 偏移量
			Vector offset = new Vector ();
			// offset is a zero vector here, so contrastPoint is the incoming position.
			Point contrastPoint = stylusPointPoint + offset;

			// 均值计算压力因子
			this._queue.Enqueue(pressureFactor);
			// The current value is enqueued before trimming, so at most 29 values are averaged,
			// and the newest is always among them.
			if (this._queue.Count >= HistoryCount) {
				this._queue.Dequeue ();
			}

			// Worked example: a smoothed 0.5 gives 0.5^0.4 ≈ 0.758, then 0.3/0.758 ≈ 0.396, then
			// 0.346, then ≈ 0.363. An input of 0.01 reaches the 0.3 floor and ends near 0.9975. An
			// input of 1 gives 0.2625. Lighter pressure therefore draws wider, and the result
			// stays within [0.05, 1].
			pressureFactor = this._queue.Average() * RememberingFactor + pressureFactor * (1.0 - RememberingFactor);
			pressureFactor = Math.Pow(pressureFactor, PowFactor);
			pressureFactor = Math.Max(pressureFactor, MinFactor);
			pressureFactor = MinFactor / pressureFactor;
			pressureFactor -= 0.05;
			pressureFactor *= 1.05;
			pressureFactor = Math.Min(pressureFactor, 1);
			pressureFactor = Math.Max(pressureFactor, 0.05);

			// 将笔头有力的仅由第一个点处理
			Vector fixedDeviation = stylusPoint.ToPoint () - this.Stroke.StylusPoints[0].ToPoint ();

			// 按照指定点数量（或指定的长度）自动修正笔头粗细
			if (this.Stroke.StylusPoints.Count == HeadPointCount || fixedDeviation.Length > HeadPointCount) {
				this.AdjustHead (HeadPointCount, pressureFactor);
			}

			// 修改笔头倾斜度
			if (this.Stroke.StylusPoints.Count == ModifyStylusTipPointCount && fixedDeviation.X > 0 && (fixedDeviation.Y / fixedDeviation.X) > 0.15) {
				Matrix stylusTipTransform = new Matrix ();
				stylusTipTransform.Scale (0.5, 1);
				stylusTipTransform.Rotate (30);
				this.Stroke.DrawingAttributes.StylusTip = StylusTip.Ellipse;
				this.Stroke.DrawingAttributes.StylusTipTransform = stylusTipTransform;
			}

			// 驶入圆边
			double adjoinPressureFactor = pressureFactor;
			// GetAdjoinPoints is lazy, so it is evaluated twice here. The neighbour maximum is
			// never allowed below the current factor. Example: current 0.4 and neighbour maximum
			// 0.8 give 0.4*0.7 + 0.8*0.3 = 0.52.
			if (this.GetAdjoinPoints (stylusPoint).Any()) {
				adjoinPressureFactor = this.GetAdjoinPoints (stylusPoint).Max (x => x.PressureFactor);
				if (adjoinPressureFactor < pressureFactor) {
					adjoinPressureFactor = pressureFactor;
				}
			}
			stylusPoint = new StylusPoint (contrastPoint.X, contrastPoint.Y, (float)(pressureFactor * (1 - AdjoinRememberRatio) + adjoinPressureFactor * AdjoinRememberRatio));
			this.Stroke.StylusPoints.Add (stylusPoint);
			return stylusPoint;
		}

		public void Complete()
		{
			// 结束笔记的时候，由于实际笔头力度太大，容易出现结束处头部线条结束较为粗糙。
			// 使用静态频率按照相同比例缩小这个头尾的变化率
			this.AdjustRear ();
			// 若这个笔迹的长度非常短，以至于连0.4秒的笔记都不够（30个点位不够）
			// 修正笔头的粗细
			if (this.Stroke.StylusPoints.Count < HeadPointCount) {
				this.AdjustHead (this.Stroke.StylusPoints.Count);
			}
		}

		/// <summary>
		/// Rewrites the first pointCount pressures as a linear ramp, factor_i = (1 - i/n*0.5) *
		/// average * ratio, capped at 1. With jointFactor, the ratio cancels the average, so the
		/// ramp starts at 2*jointFactor and would reach jointFactor at i = n, joining the current
		/// pressure. Without it, the ramp runs from 1.8x the average down toward 0.9x.
		/// </summary>
		private void AdjustHead(int pointCount, double jointFactor = double.NaN)
		{
			if (this._done) {
				return;
			}
			this._done = true;

			// The count is clamped so Take and the write-back loop never exceed the stroke's
			// length.
			pointCount = Math.Min (pointCount, this.Stroke.StylusPoints.Count);
			StylusPoint[] start = this.Stroke.StylusPoints.Take (pointCount).ToArray ();
			float averageFactor = start.Average (x => x.PressureFactor);
			double decrement = 1 - GradientRatio;
			double ratio = jointFactor / averageFactor / decrement;
			// jointFactor defaults to NaN, which makes ratio NaN, so that case is replaced with
			// the fixed magnifying ratio.
			if (double.IsNaN (jointFactor)) {
				ratio = StrokeHeadMagnifyingRatio;
			}
			StylusPoint[] adjusted = start.Select ((p, i) => {
				double factor = (double) i / pointCount * GradientRatio;
				factor = -factor + 1;
				factor = factor * averageFactor * ratio;
				factor = Math.Min (factor, 1);
				return new StylusPoint (p.X, p.Y, (float) factor);
			}).ToArray ();
			for (int i = 0; i < adjusted.Length; i++) {
				this.Stroke.StylusPoints[i] = adjusted[i];
			}
		}

		/// <summary>
		/// Tapers the tail. The last 19 points are taken newest first, and a midpoint is inserted
		/// between each pair, giving 37 points. Pressure is scaled by i/19/2, so the newest point
		/// gets 0 and the oldest copy gets about 0.947 of its value. The copies are restored to
		/// drawing order, appended, and the originals removed. Strokes under 20 points are left
		/// alone.
		/// </summary>
		private void AdjustRear()
		{
			if (this.Stroke.StylusPoints.Count < RearPointCount) {
				return;
			}
			StylusPoint[] stylusPoints = this.Stroke.StylusPoints.Reverse ().Take (RearPointCount - 1).ToArray ();
			List<StylusPoint> addPoints = new List<StylusPoint> ();
			for (int i = 0; i < stylusPoints.Length - 1; i++) {
				StylusPoint stylusPoint = stylusPoints[i];
				StylusPoint nextStylusPoint = stylusPoints[i + 1];
				StylusPoint newStylusPoint = new StylusPoint ((stylusPoint.X + nextStylusPoint.X) / 2, (stylusPoint.Y + nextStylusPoint.Y) / 2, (stylusPoint.PressureFactor + nextStylusPoint.PressureFactor) / 2);
				addPoints.Add (stylusPoint);
				addPoints.Add (newStylusPoint);
			}
			addPoints.Add (stylusPoints.Last ());
			IEnumerable<StylusPoint> start = addPoints.Select ((p, i) => new StylusPoint (p.X, p.Y, p.PressureFactor * i / (RearPointCount - 1) / 2)).Reverse ();
			this.Stroke.StylusPoints.Add (new StylusPointCollection (start));
			foreach (StylusPoint stylusPoint in stylusPoints) {
				this.Stroke.StylusPoints.Remove (stylusPoint);
			}
		}

		/// <summary>
		/// The radius is 5 times the tip width. The search walks back from the newest point and
		/// stops at the first point outside the radius, so only a contiguous recent run counts.
		/// </summary>
		private IEnumerable<StylusPoint> GetAdjoinPoints(StylusPoint stylusPoint)
		{
			double radius = AdjoinRadiusRatio * this.Stroke.DrawingAttributes.Width;
			return this.Stroke.StylusPoints.Reverse ().TakeWhile (x => LengthBetween (x, stylusPoint) < radius);
		}

		private static double LengthBetween(StylusPoint leftPoint, StylusPoint rightPoint)
		{
			return (leftPoint.ToPoint () - rightPoint.ToPoint ()).Length;
		}

		private const double RememberingFactor = 0.95;
		private const int ModifyStylusTipPointCount = 17;
		private const int HistoryCount = 30;
		private const double PowFactor = 0.4;
		private const double MinFactor = 0.3;
		private const int HeadPointCount = 30;
		private const double StrokeHeadMagnifyingRatio = 1.8;
		private const int RearPointCount = 20;
		private const double GradientRatio = 0.5;
		private const double AdjoinRadiusRatio = 5;
		private const double AdjoinRememberRatio = 0.3;
		private const double DeflectingFactor = 100;
		private const float FirstPointPressureFactor = 0.2F;
		/// <summary>
		/// Set by the first AdjustHead call, so the head is reshaped at most once per optimizer.
		/// </summary>
		private bool _done;
		/// <summary>
		/// Holds the recent raw pressures for the rolling average in Add.
		/// </summary>
		private readonly Queue<double> _queue = new Queue<double> ();
	}
}
