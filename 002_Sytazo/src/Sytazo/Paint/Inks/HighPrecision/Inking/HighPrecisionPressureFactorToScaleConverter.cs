/*
 * Shifts every pressure up by 0.001 before scaling, so a pressure of 0 still maps to 0.001.
 */
using Sytazo.Paint.Inks.PointToGeometry;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    internal class HighPrecisionPressureFactorToScaleConverter : IPressureFactorToScaleConverter
    {
        public float PressureFactorToScalePressureFactor(float stylusPointPressureFactor)
        {
            return stylusPointPressureFactor + 0.001f;
        }
    }
}
