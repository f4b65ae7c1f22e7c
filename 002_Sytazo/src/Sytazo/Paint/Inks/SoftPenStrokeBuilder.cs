/*
 * Builds the soft-pen stroke point by point with a tapering tail: each new point enters at a tenth
 * of its pressure, and each later append raises the eight points before it one step, so a point
 * regains its full pressure once eight newer points follow it.
 */
using System;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    public class SoftPenStrokeBuilder
    {
        public Stroke BuildingStroke { get; private set; }
        
        // 翘头主要在 P(n + 1) 的压力值上产生变化（P(n) 压力为0.5f 的情况下），主要影响 P[n-8, n] 压力值
       public const int RearPointCount = 8;
       private const float FirstPointPressureFactor = 0.5f;
       public StylusPoint AddPoint(StylusPoint stylusPoint)
       {
           // The first call seeds the stroke with a copy of the point at pressure 0.5 and then
           // appends the point itself as well; index 0 is never rescaled.
           if (BuildingStroke == null)
           {
               BuildingStroke = CreateStroke(stylusPoint);
           }

           stylusPoint.PressureFactor /= Ratio(RearPointCount + 1);

           // At depth rear a point moves from p / Ratio(10 - rear) to p / Ratio(9 - rear), capped
           // at 1; with p = 0.5 it goes 0.05, 0.083, 0.1, 0.172, 0.217, 0.278, 0.333, 0.4, then
           // 0.5.
           for (var rear = 1; rear <= RearPointCount && BuildingStroke.StylusPoints.Count - rear >= 1; rear++)
           {
               var point = BuildingStroke.StylusPoints[BuildingStroke.StylusPoints.Count - rear];

               var pressureFactorPart1 = point.PressureFactor / Ratio(RearPointCount + 1 - rear);
               var pressureFactorPart2 = Ratio(RearPointCount + 2 - rear);

               var pressureFactor = pressureFactorPart1 * pressureFactorPart2;

               point.PressureFactor = Math.Min(pressureFactor, 1);

               BuildingStroke.StylusPoints[BuildingStroke.StylusPoints.Count - rear] = point;
           }
           BuildingStroke.StylusPoints.Add(stylusPoint);

           return stylusPoint;
       }

       public Color StrokeColor { get; set; }

       public double StrokeThickness { get; set; }

       public DrawingAttributes DrawingAttributes { get; set; }

       private Stroke CreateStroke(StylusPoint point)
        {
            var stylusPoint = new StylusPoint(point.X, point.Y, FirstPointPressureFactor);
            var stylusPoints = new StylusPointCollection {stylusPoint};
            return new Stroke(stylusPoints, DrawingAttributes);
        }
       
        public bool FitToCurve { get; set; }

        /// <summary>
        /// Levels 7 and 8 fall through to level - 2, so levels 1 to 9 give 1, 1.25, 1.5, 1.8, 2.3,
        /// 2.9, 5, 6, 10.
        /// </summary>
        private float Ratio(int level)
        {
            if (level == 1)
            {
                return 1.0f;
            }

            if (level == 2)
            {
                return 1.25f;
            }

            if (level == 3)
            {
                return 1.5f;
            }

            if (level == 4)
            {
                return 1.8f;
            }

            if (level == 5)
            {
                return 2.3f;
            }

            if (level == 6)
            {
                return 2.9f;
            }

            if (level == 9)
            {
                return 10;
            }

            return level - 2;
        }
    }
}
