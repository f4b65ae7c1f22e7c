/*
 * Derives pressure from a curve geometry. The writing mode delegates to an optional info object
 * and passes pressure through unchanged when none is set.
 */
using System.Windows;
using System.Windows.Media;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    public class SoftPenPressureFactorByGeometryInfo
    {
        public SoftPenPressureFactorByGeometryInfo(Geometry calculatePressureFactorGeometry, double minX, double maxX, double lineHeight = 400)
        {
            CalculatePressureFactorGeometry = calculatePressureFactorGeometry;
            LineHeight = lineHeight;
            MinX = minX;
            MaxX = maxX;
        }

        public Geometry CalculatePressureFactorGeometry { get; }

        public double LineHeight { get; }

        public double MinX { get; }

        public double MaxX { get; }

        public float ConvertPressureFactor(float originPressureFactor)
        {
            // Maps pressure onto x between MinX and MaxX and uses the first point found there.
            // With MinX 0 and MaxX 400, pressure 0.5 gives x 200, and a point with Y 100 on
            // LineHeight 400 yields (400 - 100) / 400 = 0.75. When no point is found, the result
            // is 0.
            var points = PointOnGeometryHelper.GetPointsOnPath((MaxX - MinX) * originPressureFactor + MinX, CalculatePressureFactorGeometry);
            double result = 0;
            if (points.Count > 0)
            {
                result = LineHeight - points[0].Y;
            }

            return (float)(result / LineHeight);
        }
    }

    public class SoftPenPressureFactorByGeometryWritingMode : HighPrecisionInputFromBoardWritingMode, IDynamicPressureFactorConverter
    {
        public SoftPenPressureFactorByGeometryInfo SoftPenPressureFactorByGeometryInfo { get; set; }
        public float ConvertPressureFactor(float originPressureFactor) => SoftPenPressureFactorByGeometryInfo?.ConvertPressureFactor(originPressureFactor) ?? originPressureFactor;
    }
}
