/*
 * Turns a pen pressure factor into a width scale by delegating to StrokeNodeIterator's
 * normalization.
 */
using Sytazo.Internal.Ink;

namespace Sytazo.Paint.Inks.PointToGeometry
{
    internal class DefaultPressureFactorToScaleConverter : IPressureFactorToScaleConverter
    {
        public float PressureFactorToScalePressureFactor(float pressureFactor)
        {
            return StrokeNodeIterator.GetNormalizedPressureFactor(pressureFactor);
        }
    }
}
